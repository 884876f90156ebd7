/*
 * Shares one UdpClient per local port among several logical endpoints. AddUdpClient binds a client
 * on IPAddress.Any at the endpoint's port the first time that port is seen, and afterwards only
 * registers further endpoints on the same client. RemoveUdpClient unregisters an endpoint and
 * closes any client left with none. StartReceive keeps at most one asynchronous receive per client
 * and hands the same UdpClientRecv to every caller until it completes; ReceiveCallBack then fills
 * it and pulses every registered IPEndPoint object, so waiters use Monitor.Wait on their own
 * endpoint instance.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Net.NetworkInformation;

namespace ZalraTec
{
    static class UdpService
    {
        /// <summary>
        /// Every method that reads or changes this list holds threadLock.
        /// </summary>
        private static List<UdpClientInfo> udpClientList = new List<UdpClientInfo>();
        private static object threadLock = new object();
        /// <summary>
        /// One delegate instance is reused for every BeginReceive.
        /// </summary>
        private static AsyncCallback receiveCallBack = new AsyncCallback(ReceiveCallBack);

        private class UdpClientInfo
        {
            private UdpClient _udpClient = null;
            public List<IPEndPoint> ipEndPointList = new List<IPEndPoint>();
            /// <summary>
            /// Non-null while a receive is outstanding on this client; ReceiveCallBack clears it
            /// when the datagram arrives.
            /// </summary>
            public UdpClientRecv tmpRecv;
            public UdpClientInfo(UdpClient udpClient)
            {
                if (udpClient != null)
                {
                    _udpClient = udpClient;
                }
                else
                {
                    throw new ArgumentNullException("UdpService.UdpClientInfo point", "UdpClient is null");
                }
            }
            public UdpClient UdpClient
            {
                get
                {
                    return _udpClient;
                }
            }
            public int IPEndPointCount
            {
                get
                {
                    return ipEndPointList.Count;
                }
            }
            public bool IsPortExsit(IPEndPoint point)
            {
                foreach (IPEndPoint endPoint in ipEndPointList)
                {
                    if (endPoint.Port == point.Port)
                    {
                        return true;
                    }
                }
                return false;
            }

            public bool IsIPEndPointExsit(IPEndPoint point)
            {
                foreach (IPEndPoint endPoint in ipEndPointList)
                {
                    // IPEndPoint does not overload ==, so this is reference equality: callers must
                    // pass the same instance they registered, and an equal-valued new IPEndPoint
                    // does not match.
                    if (endPoint == point)
                    {
                        return true;
                    }
                }
                return false;
            }
            public void AddIPEndPoint(IPEndPoint point)
            {
                ipEndPointList.Add(point);
            }
            public void RemoveIPEndPoint(IPEndPoint point)
            {
                // Removes the first reference-equal entry; returning right after Remove keeps the
                // foreach from continuing over a changed list.
                foreach (IPEndPoint endPoint in ipEndPointList)
                {
                    if (endPoint == point)
                    {
                        ipEndPointList.Remove(endPoint);
                        return;
                    }
                }
            }
        }

        public class UdpClientRecv
        {
            public IPEndPoint ipEndPoint;
            public byte[] data;
        };

        private class UdpClientCallbackInfo
        {
            public UdpClientInfo info;
            public UdpClientRecv recv;
            public UdpClientCallbackInfo(UdpClientInfo info, UdpClientRecv recv)
            {
                this.info = info;
                this.recv = recv;
            }
        }


        public static UdpClient AddUdpClient(IPEndPoint point)
        {
            lock (threadLock)
            {
                if (point == null)
                {
                    throw new ArgumentNullException("UdpService.AddUdpClient point", "IPEndPoint is null");
                }

                //查看是否存在该UDP客户端
                foreach (UdpClientInfo clientInfo in udpClientList)
                {
                    if (clientInfo.IsPortExsit(point))
                    {
                        clientInfo.AddIPEndPoint(point);
                        return clientInfo.UdpClient;
                    }
                }

                // The socket is bound on all local addresses at that port, whatever address the
                // endpoint carries.
                IPEndPoint localPoint = new IPEndPoint(IPAddress.Any, point.Port);

                //创建新客户端
                UdpClient client;

                try
                {
                    // If the port is already taken, the SocketException is printed and rethrown,
                    // and the list is left unchanged.
                    client = new UdpClient(localPoint);
                }
                catch (SocketException ex)
                {
                    Console.WriteLine(ex.ToString());
                    throw ex;
                }

                //List加入新客户端
                UdpClientInfo info = new UdpClientInfo(client);
                info.AddIPEndPoint(point);
                udpClientList.Add(info);

                return client;
            }
        }

        /// <summary>
        /// 检查某端口号是否被占用
        /// </summary>
        /// <param name="port">端口号</param>
        /// <returns></returns>
        private static bool PortInUse(int port)
        {
            // Scans all active UDP listeners on the machine, on any address, for this port number.
            bool inUse = false;
            IPGlobalProperties ipProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] ipEndPoints = ipProperties.GetActiveUdpListeners();
            foreach (IPEndPoint endPoint in ipEndPoints)
            {
                if (endPoint.Port == port)
                {
                    inUse = true;
                    break;
                }
            }
            return inUse;
        }

        public static void RemoveUdpClient(IPEndPoint point)
        {
            lock (threadLock)
            {
                foreach (UdpClientInfo info in udpClientList)
                {
                    // The endpoint is pulsed once for every client in the list, whether or not
                    // that client holds it, so a thread waiting on it wakes before it is
                    // unregistered.
                    lock (point)
                    {
                        Monitor.Pulse(point);
                    }
                    info.RemoveIPEndPoint(point);
                }

                for (int i = 0; i < udpClientList.Count; i++)
                {
                    // Clients with no endpoints left are closed and dropped; RemoveAt(i--) keeps
                    // the index on the element that shifted into place.
                    if (udpClientList[i].IPEndPointCount == 0)
                    {
                        int port = ((IPEndPoint)udpClientList[i].UdpClient.Client.LocalEndPoint).Port;
                        // Locking the UdpClient, as ReceiveCallBack does, keeps Close from running
                        // in the middle of an EndReceive.
                        lock (udpClientList[i].UdpClient)
                        {
                            udpClientList[i].UdpClient.Close();

                            // Polls up to 100 times at 10 ms (about one second) until the port
                            // leaves the listener table, so a later bind to the same port can
                            // succeed.
                            for (int wait = 0; wait < 100 && PortInUse(port); wait++)
                            {
                                Thread.Sleep(10);
                            }
                        }
                        udpClientList.RemoveAt(i--);
                    }
                }
            }
        }

        private static void ReceiveCallBack(IAsyncResult ar)
        {
            if (ar.IsCompleted)
            {
                UdpClientCallbackInfo info = ((UdpClientCallbackInfo)ar.AsyncState);
                // Cleared before EndReceive so the next StartReceive begins a fresh receive;
                // earlier callers still hold the old recv object.
                info.info.tmpRecv = null;

                try
                {
                    lock (info.info.UdpClient)
                    {
                        if (info.info.UdpClient.Client != null)
                        {
                            // Fills the shared recv object with the datagram and its sender, then
                            // wakes every endpoint registered on this client.
                            info.recv.data = info.info.UdpClient.EndReceive(ar, ref info.recv.ipEndPoint);

                            foreach (IPEndPoint endPoint in info.info.ipEndPointList)
                            {
                                lock (endPoint)
                                {
                                    Monitor.Pulse(endPoint);
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Any exception, such as one from a receive on a closed socket, is only
                    // printed; recv.data then stays null.
                    Console.WriteLine("EndReceive Error");
                }

            }
        }

        public static UdpClientRecv StartReceive(IPEndPoint point)
        {
            lock (threadLock)
            {
                foreach (UdpClientInfo info in udpClientList)
                {
                    if (info.IsIPEndPointExsit(point))
                    {
                        // Only one receive is outstanding per client, so concurrent callers for
                        // endpoints on that client get the same object and see the same datagram.
                        if (info.tmpRecv == null)
                        {
                            UdpClientRecv recv = new UdpClientRecv();//如果我们有这个，当OUT时才释放资源，因为其他地方还引用
                            UdpClientCallbackInfo callbackInfo = new UdpClientCallbackInfo(info, recv);
                            info.tmpRecv = recv;
                            info.UdpClient.BeginReceive(receiveCallBack, callbackInfo);
                            return recv;
                        }
                        else
                        {
                            return info.tmpRecv;
                        }
                    }
                }
                // Returns null when the endpoint instance was never registered.
                return null;
            }
        }

        public static void StartSend(IPEndPoint localPoint, IPEndPoint dstPoint, byte[] data)
        {
            lock (threadLock)
            {
                foreach (UdpClientInfo info in udpClientList)
                {
                    if (info.IsIPEndPointExsit(localPoint))
                    {
                        // Sends without a completion callback; if the local endpoint is not
                        // registered, nothing is sent and no error is raised.
                        info.UdpClient.BeginSend(data, data.Length, dstPoint, null, null);
                        return;
                    }
                }
            }
        }
    }
}

/*
 * Runs a text request/answer exchange over CommandClient on port 8300 to ask a peer about a
 * resource (logo, screen saver or main background). ResourceAsk sends a null-terminated UTF-8
 * command "CID:n ResourceType:name" and records a ResourceState under a new process-wide CID.
 * Receive reads answers, matches them to a pending state by CID, fills in file id, path, format,
 * resolution and maximum size, and returns the state as Prepare. ResourceSendState replies Start,
 * NoSupport or Busy and stops tracking that state. A 50 ms timer pulses stateList so a background
 * thread wakes and purges states older than five seconds; every access to stateList holds its
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;

namespace ZalraTec
{
    //cid命令分配
    public class ResourceClient
    {
        #region 属性/字段定义
        /// <summary>
        /// Protocol command codes: ResourceAskCommand is what ResourceAsk sends, ResourceAskAnswer
        /// is the only command Receive accepts, and ResourceStaAnswer is what both
        /// ResourceSendState overloads send.
        /// </summary>
        private const int ResourceAskCommand = 0x2010;
        private const int ResourceAskAnswer = 0x2090;
        private const int ResourceStaAnswer = 0x2011;

        /// <summary>
        /// The counter is static, so every ResourceClient instance draws CIDs from one sequence
        /// starting at 1. cidLock makes reading and incrementing a single step.
        /// </summary>
        private static int cid = 1;
        private static object cidLock = new object();

        public enum ResourceType
        {
            /// <summary>
            /// Member names go on the wire as text through Enum.GetName, so renaming a member
            /// changes the ResourceType value peers receive.
            /// </summary>
            Logo = 0,
            ScreenSaver,
            MainBackground
        }

        public enum ResourceStateType
        {
            /// <summary>
            /// These names are likewise sent as the text after "Answer:", and each of them ends
            /// tracking of the state it answers.
            /// </summary>
            Start = 0,
            NoSupport,
            Busy
        }

        public class ResourceState
        {
            /// <summary>
            /// Of these values, this class itself sets only Ask (in ResourceAsk) and Prepare (in
            /// Receive).
            /// </summary>
            public enum StateType
            {
                Ask = 0,
                Prepare,
                Start,
                Suspend,
                Finlish
            }
            public enum ResourceFormat
            {
                JPEG_YUV422 = 0
            }
            /// <summary>
            /// Set once, when the object is created, in UTC ticks. ResourceStaThread removes the
            /// state once 5000 ms have passed since then, whatever its State is.
            /// </summary>
            public long startTick = DateTime.UtcNow.Ticks;
            private IPEndPoint dstEndPoint;
            private StateType state;
            private ResourceType resourceType;
            /// <summary>
            /// Per-request id matched by GetStateByCid; it is separate from the outer class's
            /// static cid counter.
            /// </summary>
            private int cid;
            private int fileId;
            private string filePath;
            private int sizeMax;
            /// <summary>
            /// Six-byte peer address saved by ResourceAsk and reused by the state-based
            /// ResourceSendState for replies.
            /// </summary>
            public byte[] dstAddr;
            private ResourceFormat format;
            public struct ResolutionStruct
            {
                public int w;
                public int h;
            }
            /// <summary>
            /// A public struct field rather than a property, so Receive can assign Resolution.w and
            /// Resolution.h in place.
            /// </summary>
            public ResolutionStruct Resolution;
            public IPEndPoint DstEndPoint
            {
                get
                {
                    return dstEndPoint;
                }
                set
                {
                    dstEndPoint = value;
                }
            }
            public StateType State
            {
                get
                {
                    return state;
                }
                set
                {
                    state = value;
                }
            }
            public ResourceType ResourceType
            {
                get
                {
                    return resourceType;
                }
                set
                {
                    resourceType = value;
                }
            }
            public int CID
            {
                get
                {
                    return cid;
                }
                set
                {
                    cid = value;
                }
            }
            public int FileId
            {
                get
                {
                    return fileId;
                }
                set
                {
                    fileId = value;
                }
            }
            public string FilePath
            {
                get
                {
                    return filePath;
                }
                set
                {
                    filePath = value;
                }
            }
            public int SizeMax
            {
                get
                {
                    return sizeMax;
                }
                set
                {
                    sizeMax = value;
                }
            }
            public ResourceFormat Format
            {
                get
                {
                    return format;
                }
                set
                {
                    format = value;
                }
            }
            public ResourceState()
            {
                Resolution = new ResolutionStruct();
            }
        }

        /// <summary>
        /// Owns the port-8300 socket; created in the constructor and closed by Close.
        /// </summary>
        public CommandClient commandClient;

        private Timer sendTimer;
        private Thread staThread;
        private bool isClose = false;
        #endregion

        #region 构造/析构函数
        /// <summary>
        /// 资源客户端构造
        /// </summary>
        /// <param name="publicHead">协议公共头</param>
        /// <param name="localAddr">本机地址</param>
        public ResourceClient(byte[] publicHead, byte[] localAddr)
        {
            //参数有效性check
            if (publicHead == null)
            {
                throw new ArgumentNullException("ResourceClient publicHead", "publicHead is null");
            }
            // The protocol header must be exactly 10 bytes and the local address exactly 6 bytes;
            // other lengths throw ProtocalException before any socket is opened.
            if (publicHead.Length != 10)
            {
                throw new ProtocalException("new ResourceClient ,publicHead length error");
            }
            if (localAddr == null)
            {
                throw new ArgumentNullException("ResourceClient localAddr", "localAddr is null");
            }
            if (localAddr.Length != 6)
            {
                throw new ProtocalException("ResourceClient ,localAddr length error");
            }

            try
            {
                // Binds the command channel on port 8300 with the given header and sets this
                // node's 6-byte address.
                commandClient = new CommandClient(8300, publicHead);
                commandClient.SetLocalAddr(localAddr);
            }
            catch (SocketException ex)
            {
                throw ex;
            }

            //Send线程
            sendTimer = new Timer(new TimerCallback(ResourceStaTimer));
            // Fires immediately and then every 50 ms; the callback only pulses stateList, which is
            // what lets ResourceStaThread run its purge.
            sendTimer.Change(0, 50);

            //取文件状态线程
            staThread = new Thread(new ThreadStart(ResourceStaThread));
            // A background thread, so it never keeps the process alive on its own.
            staThread.IsBackground = true;
            staThread.Start();
        }

        public void Close()
        {
            // Order matters: isClose is set before the final pulse. The waiter blocks in
            // Monitor.Wait until it is pulsed, so this last pulse, sent after the timer stops, is
            // what wakes it to see isClose and leave its loop.
            commandClient.Close();
            isClose = true;

            sendTimer.Dispose();
            lock (stateList) { Monitor.Pulse(stateList); }
        }
        #endregion

        #region 成员函数定义

        public void ResourceAsk(IPEndPoint dstPoint, byte[] dstAddr, ResourceType type)
        {
            //参数有效性check
            if (dstPoint == null)
            {
                throw new ArgumentNullException("ResourceAsk dstPoint", "dstPoint is null");
            }
            if (dstAddr == null)
            {
                throw new ArgumentNullException("ResourceAsk dstAddr", "dstAddr is null");
            }
            if (dstAddr.Length != 6)
            {
                throw new ProtocalException("ResourceAsk ,dstAddr length error");
            }
            ResourceState state = new ResourceState();
            //构建Ask命令
            //format CID:n ResourceType:(ResourceType)
            string CmdStr = "CID:";
            // Reading and incrementing under one lock gives concurrent asks distinct CIDs; for
            // example, with cid at 7 this sends "CID:7 ..." and the next ask gets 8.
            lock (cidLock)
            {
                CmdStr += cid;
                state.CID = cid++;
            }
            CmdStr += " ";
            CmdStr += "ResourceType:";
            CmdStr += Enum.GetName(typeof(ResourceType), type);

            // The Unicode-to-UTF8 conversion yields the string's UTF-8 bytes, then one zero byte
            // is appended; "CID:7 ResourceType:Logo" is 23 bytes, so 24 are sent.
            byte[] cmdByte = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, Encoding.Unicode.GetBytes(CmdStr));
            byte[] sendByte = new byte[cmdByte.Length + 1];
            Array.Copy(cmdByte, sendByte, cmdByte.Length);
            sendByte[cmdByte.Length] = 0; //结束符

            // The state is recorded only after Send returns, so if Send throws, nothing is added
            // to stateList.
            commandClient.Send(dstPoint, dstAddr, ResourceAskCommand, sendByte);
            state.State = ResourceState.StateType.Ask;
            state.DstEndPoint = dstPoint;
            state.dstAddr = dstAddr;
            lock (stateList)
            {
                stateList.Add(state);
            }
        }

        public void ResourceSendState(IPEndPoint dstPoint, byte[] dstAddr, int cid, ResourceStateType staType)
        {
            //参数有效性check
            if (dstPoint == null)
            {
                throw new ArgumentNullException("ResourceSendState dstPoint", "dstPoint is null");
            }
            if (dstAddr == null)
            {
                throw new ArgumentNullException("ResourceSendState dstAddr", "dstAddr is null");
            }
            if (dstAddr.Length != 6)
            {
                throw new ProtocalException("ResourceSendState ,dstAddr length error");
            }

            // Replies only while the CID is still tracked; an unknown or already purged CID sends
            // nothing and returns silently.
            ResourceState state = GetStateByCid(cid);
            if (state != null)
            {
                string recvStr = "CID:";
                recvStr += cid;
                recvStr += " ";
                recvStr += "Answer:";
                recvStr += Enum.GetName(typeof(ResourceStateType), staType);
                byte[] recvByte = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, Encoding.Unicode.GetBytes(recvStr));
                byte[] sendByte = new byte[recvByte.Length + 1];
                Array.Copy(recvByte, sendByte, recvByte.Length);
                sendByte[recvByte.Length] = 0; //结束符
                commandClient.SendOne(dstPoint, dstAddr, ResourceStaAnswer, sendByte);
                // This test covers all three ResourceStateType values, so any reply removes the
                // state from tracking.
                if (staType == ResourceStateType.Busy || staType == ResourceStateType.NoSupport || staType == ResourceStateType.Start)
                {
                    lock (stateList)
                    {
                        stateList.Remove(state);
                    }
                }
            }

        }

        /// <summary>
        /// Sends to the endpoint and address stored in the state itself, even if the state is no
        /// longer in stateList; the Remove below then has no effect.
        /// </summary>
        public void ResourceSendState(ResourceState sta, ResourceStateType staType)
        {
            if (sta == null)
            {
                throw new ArgumentNullException("ResourceSendState sta", "sta is null");
            }
            //format CID ANSWER
            string recvStr = "CID:";
            recvStr += sta.CID;
            recvStr += " ";
            recvStr += "Answer:";
            recvStr += Enum.GetName(typeof(ResourceStateType), staType);

            byte[] recvByte = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, Encoding.Unicode.GetBytes(recvStr));
            byte[] sendByte = new byte[recvByte.Length + 1];
            Array.Copy(recvByte, sendByte, recvByte.Length);
            sendByte[recvByte.Length] = 0; //结束符

            commandClient.SendOne(sta.DstEndPoint, sta.dstAddr, ResourceStaAnswer, sendByte);
            if (staType == ResourceStateType.Busy || staType == ResourceStateType.NoSupport || staType == ResourceStateType.Start)
            {
                lock (stateList)
                {
                    stateList.Remove(sta);
                }
            }
        }
        /// <summary>
        /// Linear search that returns the first state with this CID. Monitor locks are re-entrant,
        /// so it is also called from code already holding stateList.
        /// </summary>
        private ResourceState GetStateByCid(int cid)
        {
            lock (stateList)
            {
                foreach (ResourceState state in stateList)
                {
                    if (state.CID == cid)
                    {
                        return state;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Splits at the first colon only, upper-casing the key and keeping the value as is;
        /// "filepath:c:\a.jpg" gives ["FILEPATH", "c:\a.jpg"]. It returns null when there is no
        /// colon or the colon is the first character.
        /// </summary>
        public static string[] GetSplitString(string str)
        {
            string[] strArray = new string[2];
            int index = str.IndexOf(":");
            if (index <= 0)
            {
                return null;
            }

            strArray[0] = str.Substring(0, index).ToUpper();
            strArray[1] = str.Substring(index + 1, str.Length - index - 1);
            return strArray;
        }
        public ResourceState Receive()
        {
            // Passed by ref, so CommandClient.Receive may overwrite it with the sender's endpoint.
            IPEndPoint receivePoint = new IPEndPoint(IPAddress.Any, 8300);
            while (true)
            {
                CommandClient.Package recvPacket;
                // A null packet from CommandClient ends the call with null.
                recvPacket = commandClient.Receive(ref receivePoint);

                if (recvPacket == null)
                {
                    return null;
                }

                // Only answers to a resource ask are parsed; a packet with any other command falls
                // through and ends the call with null.
                if (recvPacket.Command == ResourceAskAnswer)
                {
                    try
                    {
                        //从命令包中解析信息
                        //cmd format:CID:n FORMAT:JPEG;YUV422 RESOLUTION:1024;720 FILEPATH:c:\\screenSaver.jpg FILEID:1 SIZEMAX:1024
                        string cmdStr = Encoding.UTF8.GetString(recvPacket.Data);
                        // Tokens are split on single spaces, so a value containing a space is
                        // broken up, and any piece without a colon is skipped by GetSplitString.
                        string[] strArrayAll = cmdStr.Split(' ');

                        ResourceState sta = null;
                        int cid;
                        // The first pass only finds the tracked state by CID, with the last CID
                        // token winning. A packet with no CID, or an unknown one, is dropped and
                        // the loop waits for the next packet.
                        for(int i = 0; i < strArrayAll.Length; i++)
                        {
                            string[] strArray = GetSplitString(strArrayAll[i]);
                            if(null == strArray)
                            {
                                continue;
                            }
                            if(strArray[0] == "CID")
                            {
                                cid = Convert.ToInt32(strArray[1]);
                                sta = GetStateByCid(cid);
                            }
                        }

                        if (sta == null)
                        {
                            continue;
                        }

                        bool parseFlag = false;
                        for (int index = 0; index < strArrayAll.Length; index++)
                        {
                            string[] strArray = GetSplitString(strArrayAll[index]);
                            if(null == strArray)
                            {
                                continue;
                            }

                            // The second pass fills the state field by field; keys this switch
                            // does not list are ignored.
                            switch (strArray[0])
                            {
                                case "CID":
                                    sta.CID = Convert.ToInt32(strArray[1]);
                                    break;
                                
                                case "FILEID":
                                    sta.FileId = Convert.ToInt32(strArray[1]);
                                    break;

                                case "FILEPATH":
                                    sta.FilePath = strArray[1];
                                    break;

                                case "FORMAT":
                                    // Only the exact text "JPEG;YUV422" is accepted. Anything else
                                    // replies NoSupport, which removes the state, and the packet
                                    // is then skipped.
                                    switch (strArray[1])
                                    {
                                        case "JPEG;YUV422":
                                            sta.Format = ResourceState.ResourceFormat.JPEG_YUV422;
                                            break;

                                        default:
                                            ResourceSendState(sta.DstEndPoint, sta.dstAddr, sta.CID, ResourceStateType.NoSupport);
                                            parseFlag = true;
                                            break;
                                    }
                                    break;

                                case "RESOLUTION":
                                    // For example, "1024;720" gives w=1024 and h=720. Any other
                                    // number of parts skips the packet without a reply, so the
                                    // state stays pending until it ages out.
                                    string[] resolution = strArray[1].Trim().Split(';');
                                    if (resolution.Length != 2)
                                    {
                                        parseFlag = true;
                                        break;
                                    }
                                    // Non-numeric values throw FormatException, which the catch
                                    // logs before waiting for the next packet; fields already
                                    // assigned from this packet keep their new values.
                                    sta.Resolution.w = Convert.ToInt32(resolution[0]);
                                    sta.Resolution.h = Convert.ToInt32(resolution[1]);
                                    break;

                                case "SIZEMAX":
                                    sta.SizeMax = Convert.ToInt32(strArray[1]);
                                    break;
                            }
                        }

                        if (parseFlag)
                        {
                            continue;
                        }
                        // The returned state stays in stateList. The caller must answer it through
                        // ResourceSendState before the 5-second purge removes it.
                        sta.State = ResourceState.StateType.Prepare;

                        return sta;
                    }
                    catch (Exception ex)
                    {
                        ManagerCenter.IO.LogWrite.Add_log_unusual("public ResourceState Receive()异常" + ex.ToString());
                        continue;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// 等待其他核回应发送资源的线程
        /// </summary>
        private void ResourceStaThread()
        {
            // Each pass runs once per pulse, normally every 50 ms from the timer, and finally on
            // the pulse from Close.
            while (!isClose)
            {
                lock (stateList)
                {

                    // Wait releases the stateList lock while blocked and takes it back before the
                    // scan, so ResourceAsk and Receive can use the list in between.
                    Monitor.Wait(stateList);
                    for (int i = 0; i < stateList.Count; i++)
                    {
                        // 5000 ms equals 50,000,000 ticks; an older state is removed whether or
                        // not it was answered.
                        if (DateTime.UtcNow.Ticks - stateList[i].startTick >= 5000 * TimeSpan.TicksPerMillisecond)
                        {
                            stateList.RemoveAt(i);
                            i--;//移除后i需要处理1回，不然会漏掉下一个
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 定时器函数
        /// </summary>
        /// <param name="state">参数，this</param>
        private void ResourceStaTimer(object state)
        {
            // Runs on a thread-pool thread and exists only to wake ResourceStaThread.
            lock (stateList)
            {
                Monitor.Pulse(stateList);
            }
        }

        #endregion

        /// <summary>
        /// Although it is declared last, the field initializer runs before the constructor body, so
        /// the timer and thread started there always find a list to lock.
        /// </summary>
        private List<ResourceState> stateList = new List<ResourceState>();
    }
}

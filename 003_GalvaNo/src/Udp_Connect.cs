/*
 * Wraps one UdpClient bound to a local address and port, and runs three activities on it. A
 * receive thread hands each datagram to udp_recv_delegate. A send thread drains a queue of
 * one-shot packets. A System.Timers.Timer resends scheduled packets. Scheduled packets live in
 * send_buff, and send_list holds those due at the next timer firing; get_nextpack finds the
 * smallest remaining wait and the timer is armed for it. A pack's waited time is its timecount
 * plus the stopwatch reading, so methods that add, remove or retime a pack mid-wait account for
 * the stopwatch before rearming the timer. send_locker guards the scheduled lists,
 * instant_send_locker the one-shot queue and server_locker the socket.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Diagnostics;

public class Udp_Connect
{
        /// <summary>
        /// One queued datagram and its schedule: it is due once timecount reaches timemap. It fires
        /// sendtime times in all, and sendcount counts the firings so far.
        /// </summary>
        public class Udp_Pack
        {
            public int pack_id;
            public string destip;
            public int port;
            public int sendtime;
            public int sendcount;
            /// <summary>
            /// Period used after the first firing; timer_Elapsed copies it into timemap and zeroes
            /// timecount.
            /// </summary>
            public int timemap_val;
            public int timemap;
            /// <summary>
            /// Milliseconds already counted toward timemap since the pack was last reset. It can
            /// start negative when a pack joins mid-wait.
            /// </summary>
            public int timecount;
            public string magic;
            /// <summary>
            /// Private copy of the caller's bytes, of which the first length bytes are sent.
            /// </summary>
            public byte[] buff;
            public int length;
            public Udp_Pack_Delegate udp_pack_delegate;
            /// <summary>
            /// Invoked once per firing, after the send if there is one, with the number of firings
            /// so far.
            /// </summary>
            public void udp_pack_deal()
            {
                if (udp_pack_delegate != null)
                {
                    udp_pack_delegate(sendcount);
                }
            }
        }
        private string localip;
        private int Port;
        /// <summary>
        /// Receives the pack's sendcount at each firing, not its sendtime, despite the parameter
        /// name.
        /// </summary>
        public delegate void Udp_Pack_Delegate(int sendtime);
        /// <summary>
        /// Called on the receive thread with the sender's address, the datagram, its length and
        /// this instance's local port.
        /// </summary>
        public delegate void Udp_Recv_Delegate(string destip, byte[] buff, int len, int port);
        /// <summary>
        /// Static, so one lock serialises socket use across every Udp_Connect instance, not just
        /// this one.
        /// </summary>
        private static object server_locker = new object();
        private UdpClient server;
        /// <summary>
        /// Every scheduled pack that still has firings left.
        /// </summary>
        private List<Udp_Pack> send_buff;
        /// <summary>
        /// Subset of send_buff with the smallest remaining wait (timemap - timecount); these packs
        /// all fire at the next timer tick.
        /// </summary>
        private List<Udp_Pack> send_list;
        /// <summary>
        /// FIFO of one-shot packets drained by udp_send; not touched by the timer.
        /// </summary>
        private List<Udp_Pack> instant_send_list;
        private int pack_cumulative;                                         // pack累计
        public Udp_Recv_Delegate udp_recv_delegate;                    // UDP接收回调处理函数
        private Thread recv_thread;                                       // UDP接收线程
        private Thread instant_send_Thread;  // 实时发送线程
        private bool recv_flag;                                           // UDP接收处理标志
        private System.Timers.Timer timer;                                // 计数器
        private object send_locker = new object();
        private object instant_send_locker = new object();
        /// <summary>
        /// Wakes the receive thread out of its paused state; set by start_recv.
        /// </summary>
        AutoResetEvent recvEvent = new AutoResetEvent(false);
        /// <summary>
        /// Wakes udp_send when a one-shot packet is queued, or when close needs the thread to see
        /// open_flag false.
        /// </summary>
        AutoResetEvent sendEvent = new AutoResetEvent(false);
        /// <summary>
        /// timer_Elapsed adds this to every pack's timecount, so it must match the Interval the
        /// timer was last started with.
        /// </summary>
        private int next_timerval;                                        // 下一次等待时间
        /// <summary>
        /// Measures milliseconds since the timer was last armed, so a mid-wait change can tell how
        /// much of next_timerval has passed.
        /// </summary>
        private Stopwatch stopwatch;                                      // 秒表
        private bool open_flag;                                           // UDP开启标志
        /// <summary>
        /// Binds the socket before anything else. A bind failure under the update flag ends the
        /// process, and otherwise the exception is rethrown to the caller.
        /// </summary>
        public Udp_Connect(string ip, int port)
        {
            localip = ip;
            Port = port;
            IPEndPoint ipep = new IPEndPoint(IPAddress.Parse(localip), port);
            try
            {
                server = new UdpClient(ipep);
            }
            catch (SocketException se)
            {
                // With the update flag set, a port already in use ends the process after printing
                // the update error.
                if(ManagerCenter.Config.PCUpdateFlag)
                {
                    VS802_Update.Cls.Common.PrintUpdateErrorByPort();
                    Environment.Exit(0);
                }
                else
                {
                    Console.Write("端口监听失败，可能已经被别的应用程序所占用!");
                    throw se;
                }

            }
            catch (Exception ex)
            {
                // For other bind errors under the update flag, construction goes on with server
                // still null, and the send and receive paths skip work while it is null.
                if (ManagerCenter.Config.PCUpdateFlag)
                {
                    VS802_Update.Cls.Common.PrintUpdateErrorByPort();
                }
                else
                {
                    Console.Write("端口监听失败，可能已经被别的应用程序所占用!");
                    throw ex;
                }
            }
            // Set before the threads start, because both loops exit as soon as they see it false.
            open_flag = true;
            send_buff = new List<Udp_Pack>();
            send_list = new List<Udp_Pack>();
            this.instant_send_list = new List<Udp_Pack>();
            pack_cumulative = 0;
            recv_flag = false;
            // recv_flag is still false, so this thread prints and parks on recvEvent until
            // start_recv is called.
            recv_thread = new Thread(new ThreadStart(udp_recv_deal));//udp接收线程，recv_thread.Start()
            recv_thread.Start();
            this.instant_send_Thread = new Thread(new ThreadStart(udp_send));// 实时发送线程
            this.instant_send_Thread.Start();
            // Created stopped; the first creat_udp_pack call with a schedule sets its Interval and
            // starts it.
            timer = new System.Timers.Timer();
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.Stop();
            stopwatch = new Stopwatch();
        }

        /// <summary>
        /// Stops the loops and releases the socket; the instance is not reusable afterwards.
        /// </summary>
        public void close()
        {
            open_flag = false;
            timer.Close();
            stopwatch.Stop();
            // Wakes udp_send if it is waiting, so its loop re-checks open_flag and exits.
            sendEvent.Set();
            // The receive thread may be blocked inside Receive, where open_flag alone would not
            // reach it.
            recv_thread.Abort();
            // Nulling under server_locker makes any later send from the timer or send thread skip
            // rather than use a closed socket.
            lock (server_locker)
            {
                server.Close();
                server = null;
            }
        }

        /* clean_sendbuff
         *      清空缓冲区
         */
        public void clean_sendbuff()
        {
            // Drops every scheduled pack without calling its delegate. With send_buff empty, the
            // next scheduled creat_udp_pack takes its empty-buffer branch and rearms from scratch.
            Console.Write("clean_sendbuff....\n");
            // remove_pack calls this while already holding send_locker; C# locks are re-entrant on
            // the same thread, so this does not block.
            lock (send_locker)
            {
                send_buff.Clear();
                send_list.Clear();
                timer.Stop();
                stopwatch.Stop();
            }
        }

        private int search_by_pack_id(int pack_id)
        {
            // Linear scan; callers must hold send_locker. Returns -1 when no pack has the id.
            for (int i = 0; i < send_buff.Count; i++)
            {
                if (send_buff[i].pack_id == pack_id)
                {
                    return i;
                }
            }
            return -1;
        }

        private int search_by_magic(string dest_ip, string magic)
        {
            // Returns the first pack matching both destination and magic, or -1; callers must hold
            // send_locker.
            for (int i = 0; i < send_buff.Count; i++)
            {
                if (send_buff[i].destip == dest_ip && send_buff[i].magic == magic)
                {
                    return i;
                }
            }
            return -1;
        }

        /* remove_pack
         *      清除pack
         */
        public bool remove_pack(int pack_id)
        {
            // Removes one scheduled pack without firing its delegate. The timer is rearmed only
            // when the removed pack was the last one due at the next tick.
            int index;
            lock (send_locker)
            {
                index = search_by_pack_id(pack_id);
                if (index != -1)
                {
                    // Removed from send_list first because index refers to send_buff and is no
                    // longer valid after RemoveAt.
                    send_list.Remove(send_buff[index]);
                    send_buff.RemoveAt(index);
                    if (send_buff.Count == 0)
                    {
                        clean_sendbuff();
                    }
                    else
                    {
                        // If other packs still share the pending tick, the running timer stays
                        // valid and nothing is rearmed.
                        if (send_list.Count == 0)
                        {
                            timer.Stop();
                            stopwatch.Stop();
                            Console.Write("remove_pack pack poor:" + stopwatch.ElapsedMilliseconds + '\n');

                            for (int i = 0; i < send_buff.Count; i++)
                            {
                                // Credits every remaining pack with the time waited so far,
                                // because the timer for the old wait is being dropped.
                                send_buff[i].timecount += (int)(stopwatch.ElapsedMilliseconds);
                            }
                            get_nextpack();
                            // Example: the old wait was 500 ms and 200 ms had passed. A pack with
                            // timemap 400 and timecount 0 now has timecount 200, so the timer is
                            // rearmed for 200 ms.
                            next_timerval = send_list[0].timemap - send_list[0].timecount;
                            timer.Interval = next_timerval;
                            Console.Write("remove_pack by pack_id: next_time_val = " + next_timerval + '\n');
                            stopwatch.Reset();
                            stopwatch.Start();
                            timer.Start();
                        }
                    }
                    return true;
                }
            }
            return false;
        }
        public bool remove_pack(string magic)
        {
            // Removes every scheduled pack with this magic, regardless of destination, and returns
            // true if any was removed.
            bool ret = false;
            lock (send_locker)
            {
                for (int i = 0; i < send_buff.Count; i++) // datasheet的方式删除需要发送的包
                {
                    if (send_buff[i].magic == magic)
                    {
                        send_list.Remove(send_buff[i]);
                        send_buff.RemoveAt(i);
                        // After i++ the scan restarts at 0, so indices shifted by RemoveAt cannot
                        // skip a match.
                        i = -1;//从新循环
                        ret = true;
                    }
                }
                // This check runs even when nothing matched, so an already empty buffer is cleared
                // again.
                if (send_buff.Count == 0)
                {
                    clean_sendbuff();
                }
                else
                {
                    if (send_list.Count == 0)
                    {
                        timer.Stop();
                        stopwatch.Stop();
                        Console.Write("remove_pack pack poor:" + stopwatch.ElapsedMilliseconds + '\n');

                        for (int i = 0; i < send_buff.Count; i++)
                        {
                            send_buff[i].timecount += (int)(stopwatch.ElapsedMilliseconds);
                        }
                        get_nextpack();
                        next_timerval = send_list[0].timemap - send_list[0].timecount;
                        timer.Interval = next_timerval;
                        Console.Write("remove_pack by magic: next_time_val = " + next_timerval + '\n');
                        stopwatch.Reset();
                        stopwatch.Start();
                        timer.Start();
                    }
                }
            }
            return ret;
        }
        public bool remove_pack(string dest_ip, string magic)
        {
            // Same as the magic-only overload, but a pack must match both destination and magic to
            // be removed.
            bool ret = false;
            lock (send_locker)
            {
                for (int i = 0; i < send_buff.Count; i++)// datasheet的方式删除需要发送的包
                {
                    if (send_buff[i].magic == magic && send_buff[i].destip == dest_ip)
                    {
                        send_list.Remove(send_buff[i]);
                        send_buff.RemoveAt(i);
                        i = -1;//从新循环
                        ret = true;
                    }
                }
                if (send_buff.Count == 0)
                {
                    clean_sendbuff();
                }
                else
                {
                    if (send_list.Count == 0)
                    {
                        timer.Stop();
                        stopwatch.Stop();
                        Console.Write("remove_pack pack poor:" + stopwatch.ElapsedMilliseconds + '\n');

                        for (int i = 0; i < send_buff.Count; i++)
                        {
                            send_buff[i].timecount += (int)(stopwatch.ElapsedMilliseconds);
                        }
                        get_nextpack();
                        next_timerval = send_list[0].timemap - send_list[0].timecount;
                        timer.Interval = next_timerval;
                        Console.Write("remove_pack by magic: next_time_val = " + next_timerval + '\n');
                        stopwatch.Reset();
                        stopwatch.Start();
                        timer.Start();
                    }
                }
            }
            return ret;
        }

        /* set_pack_timemap
         *      设置发送周期
         */
        public bool set_pack_timemap(int pack_id, int timemap)
        {
            // The period ends up in Timer.Interval, which must be positive, so 0 or less becomes 1
            // ms.
            if (timemap <= 0)
            {
                timemap = 1;
            }
            int index;
            lock (send_locker)
            {
                // Restarts the pack's schedule: it becomes due timemap ms from now, and every
                // later period becomes timemap as well.
                index = search_by_pack_id(pack_id);
                if (index != -1)
                {
                    timer.Stop();
                    stopwatch.Stop();
                    Console.Write("set_pack_timemap poor:" + stopwatch.ElapsedMilliseconds + '\n');
                    // Other packs are credited with the elapsed wait as in remove_pack. The
                    // retimed pack instead restarts from zero.
                    for (int i = 0; i < send_buff.Count; i++)
                    {
                        if (i != index)
                        {
                            send_buff[i].timecount += (int)(stopwatch.ElapsedMilliseconds);
                        }
                        else
                        {
                            send_buff[i].timemap_val = timemap;
                            send_buff[i].timemap = timemap;
                            send_buff[i].timecount = 0;
                        }
                    }
                    // Needed even if the pack was not due next, because its new period may now be
                    // the shortest.
                    get_nextpack();
                    next_timerval = send_list[0].timemap - send_list[0].timecount;
                    timer.Interval = next_timerval;
                    Console.Write("set_pack_timemap: next_time_val = " + next_timerval + '\n');
                    stopwatch.Reset();
                    stopwatch.Start();
                    timer.Start();
                    return true;
                }
            }
            return false;
        }
        public bool set_pack_timemap(string dest_ip, string magic, int timemap)
        {
            // Works like the pack_id overload, but retimes only the first pack found with this
            // destination and magic.
            if (timemap <= 0)
            {
                timemap = 1;
            }
            int index;
            lock (send_locker)
            {
                index = search_by_magic(dest_ip, magic);
                if (index != -1)
                {
                    timer.Stop();
                    stopwatch.Stop();
                    Console.Write("set_pack_timemap poor:" + stopwatch.ElapsedMilliseconds + '\n');
                    for (int i = 0; i < send_buff.Count; i++)
                    {
                        if (i != index)
                        {
                            send_buff[i].timecount += (int)(stopwatch.ElapsedMilliseconds);
                        }
                        else
                        {
                            send_buff[i].timemap_val = timemap;
                            send_buff[i].timemap = timemap;
                            send_buff[i].timecount = 0;
                        }
                    }
                    get_nextpack();
                    next_timerval = send_list[0].timemap - send_list[0].timecount;
                    timer.Interval = next_timerval;
                    Console.Write("set_pack_timemap: next_time_val = " + next_timerval + '\n');
                    timer.Start();
                    stopwatch.Reset();
                    stopwatch.Start();
                    return true;
                }
            }
            return false;
        }

        /* set_pack_delegate
         *      更新委托
         */
        public bool set_pack_delegate(int pack_id, Udp_Pack_Delegate fun)
        {
            // Replaces the whole delegate chain of the pack; passing null means later firings call
            // nothing.
            int index;
            lock (send_locker)
            {
                index = search_by_pack_id(pack_id);
                if (index != -1)
                {
                    send_buff[index].udp_pack_delegate = fun;
                    return true;
                }
            }
            return false;
        }

        /* add_pack_delegate
         *      添加委托
         */
        public bool add_pack_delegate(int pack_id, Udp_Pack_Delegate fun)
        {
            // Combines fun into the existing chain, so both old and new handlers run at each
            // firing.
            int index;
            lock (send_locker)
            {
                index = search_by_pack_id(pack_id);
                if (index != -1)
                {
                    send_buff[index].udp_pack_delegate += fun;
                    return true;
                }
            }
            return false;
        }

        /* remove_pack_delegate
         *      删除委托
         */
        public bool remove_pack_delegate(int pack_id, Udp_Pack_Delegate fun)
        {
            // Removes the last matching entry of fun from the chain; the call still returns true
            // if fun was not in it.
            int index;
            lock (send_locker)
            {
                index = search_by_pack_id(pack_id);
                if (index != -1)
                {
                    send_buff[index].udp_pack_delegate -= fun;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Queues a pack that fires sendtime times, first after timemap ms and then every
        /// timemap_val ms. It is sent at every firing but the last, whose delegate call alone tells
        /// the caller that the wait for a reply is over. Both periods are raised to at least 1
        /// because they end up in Timer.Interval, which must be positive. Returns the new pack_id.
        /// </summary>
        public int creat_udp_pack(string destip, int port, byte[] buff, int len, int sendtime, int timemap, int timemap_val, Udp_Pack_Delegate fun, string magic)
        {
            if (timemap <= 0)
            {
                timemap = 1;
            }
            if (timemap_val <= 0)
            {
                timemap_val = 1;
            }
            // Reads send_buff.Count outside send_locker, so the printed count is only a snapshot.
            Console.WriteLine("creat_udp_pack: " + send_buff.Count);
            long poor;
            Udp_Pack pack = new Udp_Pack();
            pack.destip = destip;
            pack.port = port;
            pack.sendtime = sendtime;
            pack.sendcount = 0;//发送次数
            pack.timemap = timemap;
            pack.timemap_val = timemap_val;
            pack.timecount = 0;
            pack.udp_pack_delegate = fun;//发送需要有的操作
            pack.magic = magic;
            pack.length = len;
            // The bytes are copied, so the caller may reuse buff once this returns.
            pack.buff = new byte[len];
            Array.Copy(buff,0,pack.buff,0,len);
            // Shared counter with the one-shot queue, so ids are unique across both. Increment
            // minus one makes the first id 0.
            pack.pack_id = Interlocked.Increment(ref pack_cumulative) - 1;
            lock (send_locker)
            {
                // A wait is already running: poor is how much of it has passed, and next_timerval
                // - poor is what remains.
                if (send_buff.Count > 0)
                {
                    stopwatch.Stop();
                    poor = stopwatch.ElapsedMilliseconds;
                    Console.Write("stopwatch value:" + poor + '\n');
                    // Example: next_timerval 500, poor 200, so 300 ms remain. A new pack with
                    // timemap 100 becomes the only due pack, and the timer is rearmed for 100 ms
                    // after the others are credited with 200.
                    if (pack.timemap < (next_timerval - poor))
                    {
                        timer.Stop();
                       
                        for (int i = 0; i < send_buff.Count; i++)
                        {
                            send_buff[i].timecount += (int)poor;
                        }
                        send_buff.Add(pack);
                        send_list.Clear();
                        send_list.Add(pack);
                        next_timerval = pack.timemap;
                        timer.Interval = next_timerval;
                        timer.Start();
                        stopwatch.Reset();
                        stopwatch.Start();
                        Console.Write("CREAT: 1 next_timerval  = " + next_timerval + '\n');
                    }
                    else if (pack.timemap == (next_timerval - poor))
                    {
                        send_buff.Add(pack);
                        send_list.Add(pack);
                        stopwatch.Start();
                        Console.Write("CREAT: 2 next_timerval  = " + (next_timerval - poor) + '\n');
                    }
                    else
                    {
                        // Example: next_timerval 500, poor 200, timemap 400. timecount becomes
                        // -200, and the tick adds 500 to give 300, which is exactly the time since
                        // creation. It then has 100 ms left.
                        pack.timecount = -(int)poor;
                        send_buff.Add(pack);
                        stopwatch.Start();
                        Console.Write("CREAT: 3 pack poor  = " + pack.timecount + '\n');
                    }
                }
                else
                {
                    // Nothing is scheduled yet, so the pack alone sets the timer and the stopwatch
                    // starts from zero.
                    next_timerval = pack.timemap;
                    send_buff.Add(pack);
                    send_list.Clear();
                    send_list.Add(pack);
                    timer.Interval = next_timerval;
                    timer.Start();
                    stopwatch.Reset();
                    stopwatch.Start();
                    Console.Write("CREAT: 4 next_timerval  = " + next_timerval + '\n');
                }
            }
            return pack.pack_id;
        }
        public int creat_udp_pack_new1115(string destip,byte[] dest_addr, int port, byte[] buff, int len, int sendtime, int timemap, int timemap_val, Udp_Pack_Delegate fun, string magic)
        {
            // Schedules a pack exactly as the creat_udp_pack overload with the same schedule
            // parameters does, and returns its pack_id.
            if (timemap <= 0)
            {
                timemap = 1;
            }
            if (timemap_val <= 0)
            {
                timemap_val = 1;
            }
            Console.WriteLine("creat_udp_pack: " + send_buff.Count);
            long poor;
            Udp_Pack pack = new Udp_Pack();
            pack.destip = destip;
            pack.port = port;
            pack.sendtime = sendtime;
            pack.sendcount = 0;//发送次数
            pack.timemap = timemap;
            pack.timemap_val = timemap_val;
            pack.timecount = 0;
            pack.udp_pack_delegate = fun;//发送需要有的操作
            pack.magic = magic;
            pack.length = len;
            pack.buff = new byte[len];
            Array.Copy(buff, 0, pack.buff, 0, len);
            pack.pack_id = Interlocked.Increment(ref pack_cumulative) - 1;
            lock (send_locker)
            {
                if (send_buff.Count > 0)
                {
                    stopwatch.Stop();
                    poor = stopwatch.ElapsedMilliseconds;
                    Console.Write("stopwatch value:" + poor + '\n');
                    if (pack.timemap < (next_timerval - poor))
                    {
                        timer.Stop();

                        for (int i = 0; i < send_buff.Count; i++)
                        {
                            send_buff[i].timecount += (int)poor;
                        }
                        send_buff.Add(pack);
                        send_list.Clear();
                        send_list.Add(pack);
                        next_timerval = pack.timemap;
                        timer.Interval = next_timerval;
                        timer.Start();
                        stopwatch.Reset();
                        stopwatch.Start();
                        Console.Write("CREAT: 1 next_timerval  = " + next_timerval + '\n');
                    }
                    else if (pack.timemap == (next_timerval - poor))
                    {
                        send_buff.Add(pack);
                        send_list.Add(pack);
                        stopwatch.Start();
                        Console.Write("CREAT: 2 next_timerval  = " + (next_timerval - poor) + '\n');
                    }
                    else
                    {
                        pack.timecount = -(int)poor;
                        send_buff.Add(pack);
                        stopwatch.Start();
                        Console.Write("CREAT: 3 pack poor  = " + pack.timecount + '\n');
                    }
                }
                else
                {
                    next_timerval = pack.timemap;
                    send_buff.Add(pack);
                    send_list.Clear();
                    send_list.Add(pack);
                    timer.Interval = next_timerval;
                    timer.Start();
                    stopwatch.Reset();
                    stopwatch.Start();
                    Console.Write("CREAT: 4 next_timerval  = " + next_timerval + '\n');
                }
            }
            return pack.pack_id;
        }
        /* start_recv
         *      开启udp_recv_mode
         */
        public void start_recv()
        {
            // Sets the flag before signalling, so the woken receive thread passes its check and
            // goes on to receive.
            if (!recv_flag)
            {
                recv_flag = true;
                recvEvent.Set();
            }
        }

        /* stop_recv
         *      关闭udp_recv_mode
         */
        public void stop_recv()
        {
            // Takes effect only after the current blocking Receive returns. That datagram is still
            // delivered, and the thread then parks on recvEvent.
            if (recv_flag)
            {
                recv_flag = false;
            }
        }

        /* udp_recv_deal
         *      接收处理函数
         */
        private void udp_recv_deal()
        {
            // Receive loop; it exits when open_flag is false at the top of an iteration.
            int len = 0;
            String remoteip = "";
            IPEndPoint ipep = new IPEndPoint(IPAddress.Any, Port);
            while (open_flag)
            {
                // recvEvent is auto-reset, so each start_recv releases one wait.
                if (!recv_flag)
                {
                    Console.Write("stop recv...\n");
                    recvEvent.WaitOne();
                }
                try
                {
                    if (server != null)
                    {
                        // Blocks until a datagram arrives. ipep is overwritten with the sender's
                        // endpoint, so remoteip reflects that sender.
                        byte[] recv_buff = server.Receive(ref ipep);
                        len = recv_buff.Length;
                        remoteip = ipep.Address.ToString();
                        if (recv_buff != null && len > 0)
                        {
                            udp_recv_delegate(remoteip, recv_buff, len,Port);
                        }
                    }
                }
                catch (SocketException)
                {
                    // A socket error skips that datagram and the loop keeps receiving.
                    Console.Write("udp receive erro！");
                }
            }
        }

        /* creat_udp_pack
         *      创建缓冲区
         */
        public int creat_udp_pack(string destip, int port, byte[] buff, int len)
        {
            // Queues a packet for one immediate send on the udp_send thread, with no schedule,
            // delegate or magic, and returns its pack_id.
            Udp_Pack pack = new Udp_Pack();
            pack.destip = destip;
            pack.port = port;
            pack.sendtime = 1;
            pack.sendcount = 0;//发送次数
            pack.timemap = 0;
            pack.timemap_val = 0;
            pack.timecount = 0;
            pack.udp_pack_delegate = null;//发送需要有的操作
            pack.magic = null;
            pack.length = len;
            pack.buff = new byte[len];
            Array.Copy(buff, 0, pack.buff, 0, len);
            pack.pack_id = Interlocked.Increment(ref pack_cumulative) - 1;
            lock (instant_send_locker)
            {
                instant_send_list.Add(pack);
                // Signalled under the lock right after the add, so udp_send cannot miss a packet
                // that is queued just before it waits.
                sendEvent.Set();
            }
            return pack.pack_id;
        }
        public int creat_udp_pack_new1115(string destip, byte[] dest_addr, int port, byte[] buff, int len)
        {
            // Same as the one-shot creat_udp_pack: queues one immediate send and returns its
            // pack_id.
            Udp_Pack pack = new Udp_Pack();
            pack.destip = destip;
            pack.port = port;
            pack.sendtime = 1;
            pack.sendcount = 0;//发送次数
            pack.timemap = 0;
            pack.timemap_val = 0;
            pack.timecount = 0;
            pack.udp_pack_delegate = null;//发送需要有的操作
            pack.magic = null;
            pack.length = len;
            pack.buff = new byte[len];
            Array.Copy(buff, 0, pack.buff, 0, len);
            pack.pack_id = Interlocked.Increment(ref pack_cumulative) - 1;
            lock (instant_send_locker)
            {
                instant_send_list.Add(pack);
                sendEvent.Set();
            }
            return pack.pack_id;
        }

        /*udp_send
         *      实时发送函数
         */
        private void udp_send()
        {
            // Sends queued one-shot packets in order, one per loop, until close clears open_flag.
            while (open_flag)
            {
                // Count is read without the lock. Only this thread removes entries, so a nonzero
                // count stays nonzero until the RemoveAt below.
                if (instant_send_list.Count > 0)
                {
                    try
                    {
                        IPAddress destip = IPAddress.Parse(instant_send_list[0].destip);
                        IPEndPoint ipend = new IPEndPoint(destip, instant_send_list[0].port);
                        // Lock order is instant_send_locker then server_locker. No other code
                        // takes them in the reverse order.
                        lock (instant_send_locker)
                        {
                            lock (server_locker)
                            {
                                if (server != null)
                                {
                                   
                                    server.Send(instant_send_list[0].buff, instant_send_list[0].length, ipend);
                                }
                            }
                            // The entry leaves the queue only after the send, whether or not the
                            // socket was still open.
                            instant_send_list.RemoveAt(0);

                       }
                    }
                    catch (Exception)
                    {
                        // A destination that is no IP address or a failed send drops the entry
                        // alone, so the send thread and the process go on.
                        Console.Write("udp send erro！");
                        lock (instant_send_locker)
                        {
                            instant_send_list.RemoveAt(0);
                        }
                    }
                }
                else
                {
                    // Set by the one-shot creat_udp_pack or by close. A signal given while the
                    // queue was non-empty lets one later wait return at once, and the loop then
                    // re-checks.
                    sendEvent.WaitOne();
                }
            }
        }
        /* get_nextpack
         *      得到下一个pack
         */
        private void get_nextpack()
        {
            // Fills send_list with every pack that ties for the smallest remaining wait. Example:
            // remaining waits 300, 100 and 100 give a send_list of the last two. Callers must
            // ensure send_buff is not empty.
            send_list.Clear();
            // Seeding from send_buff[0] leaves send_list empty when the first pack is the
            // smallest. The loop then re-adds that pack at i = 0 through the equality branch.
            int nexttime = send_buff[0].timemap - send_buff[0].timecount;
            for (int i = 0; i < send_buff.Count; i++)
            {
                if ((send_buff[i].timemap - send_buff[i].timecount) < nexttime)
                {
                    nexttime = send_buff[i].timemap - send_buff[i].timecount;
                    send_list.Clear();
                    send_list.Add(send_buff[i]);
                }
                else if ((send_buff[i].timemap - send_buff[i].timecount) == nexttime)
                {
                    send_list.Add(send_buff[i]);
                }
            }
            Console.Write("send_list count = " + send_list.Count + '\n');
        }

        /* timer_Elapsed
         *      时间回调函数
         */
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // AutoReset is left at its default, so the timer is stopped here and restarted only
            // after the next interval is known.
            timer.Stop();
            IPAddress destip;
            IPEndPoint ipend;
            List<Udp_Pack> resend_buff = new List<Udp_Pack>();
            lock (send_locker)
            {
                for (int i = 0; i < send_buff.Count; i++)
                {
                    // Every pack has now waited the full interval the timer was armed with.
                    send_buff[i].timecount += next_timerval;
                }
                for (int i = 0; i < send_list.Count; i++)
                {
                    send_list[i].sendcount++;
                    resend_buff.Add(send_list[i]);
                    // Packs on their last firing leave send_buff. Others restart their wait with
                    // the repeat period.
                    if (send_list[i].sendcount >= send_list[i].sendtime)
                    {
                        send_buff.Remove(send_list[i]);
                        Console.Write("remove pack " +send_list[i].pack_id+ "  ,send success\n");
                    }
                    else
                    {
                        send_list[i].timemap = send_list[i].timemap_val;
                        send_list[i].timecount = 0;
                    }
                }
                // Rearms for the next smallest wait; if nothing is left, the timer stays stopped
                // until a new pack is created.
                if (send_buff.Count > 0)
                {
                    get_nextpack();
                    next_timerval = send_list[0].timemap - send_list[0].timecount;
                    timer.Interval = next_timerval;
                    Console.Write("TIMER DEAL：next_time_val = " + next_timerval + '\n');
                    timer.Start();
                    stopwatch.Reset();
                    stopwatch.Start();

                }
                else
                {
                    timer.Stop();
                    Console.Write("udp缓冲区为null！");
                }
            }
            // Sends and delegate calls run outside send_locker, so handlers may call back into
            // remove_pack or creat_udp_pack without deadlocking.
            for (int i = 0; i < resend_buff.Count; i++)
            {
                destip = IPAddress.Parse(resend_buff[i].destip);
                ipend = new IPEndPoint(destip, resend_buff[i].port);
                // Firings before the last are sent. Example: with sendtime 3, sendcount 1 and 2
                // send, and sendcount 3 only calls the delegate.
                if (resend_buff[i].sendcount < resend_buff[i].sendtime)
                {
                    lock (server_locker)
                    {
                        if (server != null)
                        {
                            Console.WriteLine("udp send...\n");
                            server.Send(resend_buff[i].buff, resend_buff[i].length, ipend);
                        }
                    }
                    resend_buff[i].udp_pack_deal();

                }
                else
                {
                    // The last firing sends nothing and only tells the caller, through the
                    // delegate, that the schedule is over.
                    resend_buff[i].udp_pack_deal();
                }
            }
        }
}

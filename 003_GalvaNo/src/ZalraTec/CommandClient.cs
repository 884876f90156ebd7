/*
 * Frames command packets with a fixed 42-byte header, sends them over UDP through UdpService, and
 * resends them until a matching reply arrives or the send limit is reached. SendUdp builds each
 * frame with GetUdpPackArray and CommandHead, sends it once at once, and queues it in sendList
 * only when more than one send is requested. A 50 ms timer pulses sendList to wake a background
 * thread, which resends due entries and drops them after their last send. Receive parses an
 * incoming frame, checks its public head and cipher, removes the pending entry it answers, and
 * returns the payload as a Package. SetLocalAddr must be called before Send or SendOne, and Close
 * stops the timer and signals the sender thread to leave its loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace ZalraTec
{
    public class CommandClient
    {
        UdpClient udpClinet = null;
        IPEndPoint ipEndPoint = null;
        /// <summary>
        /// Private 10-byte copy of the constructor argument; every received header must match it
        /// byte for byte, and it is written into every outgoing header.
        /// </summary>
        byte[] publicHead = new byte[10];
        /// <summary>
        /// Six-byte source address used by Send and SendOne; both throw until SetLocalAddr has
        /// stored one.
        /// </summary>
        byte[] localAddr=null; 
        Timer sendTimer;
        /// <summary>
        /// Read by the sender thread only after each wake-up, so the thread leaves its loop on the
        /// first pulse after Close sets it.
        /// </summary>
        bool IsClientClose = false ;
        /// <summary>
        /// Pending frames awaiting resend, shared by SendUdp, Receive and the sender thread; it is
        /// also the monitor the timer and Close pulse, so every access stays under lock(sendList).
        /// </summary>
        List<SendPackage> sendList = new List<SendPackage>();
        Thread threadSender;

        /// <summary>
        /// Rejects a null head or one that is not exactly 10 bytes before any socket is opened,
        /// then binds on all local addresses at the given port.
        /// </summary>
        public CommandClient(int port,byte[] publicHead)
        {
            if (publicHead == null)
            {
                throw new ArgumentNullException("CommandClient publicHead", "publicHead is null");
            }
            if (publicHead.Length != 10)
            {
                throw new ProtocalException("new CommandClient ,publicHead length error");
            }
            IPEndPoint iep = new IPEndPoint(IPAddress.Any , port);
            try
            {
                udpClinet = UdpService.AddUdpClient(iep);
                ipEndPoint = iep;
                // The bytes are copied, so later changes to the caller's array do not alter the
                // header this client checks and sends.
                Array.Copy(publicHead,this.publicHead,10);
                sendTimer = new Timer(CommandSendTimer );
                //setp2: 为处理缓存池创建时间（用以每隔50ms检查池中是否有要重发的包），
                sendTimer.Change(0,50); 
                //setp1: 开创处理缓存池包线程，
                threadSender  = new Thread(CommandSendThread);
                // A background thread does not keep the process alive if Close is never called.
                threadSender.IsBackground = true;
                threadSender.Start();
            }
            catch (SocketException e)
            {
                throw e;
            }
        }

        public void Close()
        {
            // ipEndPoint is the same monitor Receive waits on, so removing the client is
            // serialized with a receive in progress.
            lock(ipEndPoint){
                UdpService.RemoveUdpClient(ipEndPoint);
            }
            // Disposing the timer ends the periodic pulses; the single Pulse below then wakes the
            // sender thread so it can see IsClientClose.
            sendTimer.Dispose();
             IsClientClose = true; 
            lock (sendList) { Monitor.Pulse(sendList); }
        }

        /// <summary>
        /// Blocks until a datagram is signalled, then returns its payload, or null when the frame
        /// is rejected. point is updated only when a Package is returned.
        /// </summary>
        public Package Receive(ref IPEndPoint point)
        {
            while (true)
            {
                UdpService.UdpClientRecv recv;
                lock (ipEndPoint)
                {
                    recv = UdpService.StartReceive(ipEndPoint);
                    // Wait releases the lock on ipEndPoint and returns only after that object is
                    // pulsed; recv holds whatever StartReceive gave for this wait.
                    Monitor.Wait(ipEndPoint);
                }
                if ((recv != null) && (recv.data != null))
                {
                    CommandHead header = new CommandHead(recv.data);
                    // result works inversely: true means the frame is rejected, false means it
                    // passed every check so far.
                    bool result = false;
                    //检查headerLen　
                    if (header.isHeadBulidByDat == false)
                    {
                        result = true;
                    }
                    Package newPack = null;
                    if (result == false)
                    {
                        //检查PublicHead
                        for (int i = 0; i < 10; i++)
                        {
                            if (header.PublicHead[i] != publicHead[i])
                            {
                                result = true;
                                break;
                            }
                        }
                        //检查cipher
                        byte[] cipher = CommandHead.GetCipher(header.randomCode);
                        for (int i = 0; i < 8; i++)
                        {
                            if (header.cipher[i] != cipher[i])
                            {
                                result = true;
                                break;
                            }
                        }
                        // A reply answers a queued frame when its function byte is equal and its
                        // command byte is the sent CommandCode plus 128; for example a sent
                        // command 0x0301 is answered by bytes 0x03 and 0x81. Only the first
                        // matching autoStop entry is removed, and the break is required because
                        // removing inside foreach would make the next iteration throw. This
                        // happens before the length check, so a reply with a short payload still
                        // stops resending.
                        if (result == false) lock(sendList) {
                            foreach (var item in sendList)
                            {
                                if (item.FunCode == header.commandCode[0] &&
                                    item.CommandCode+128 == header.commandCode[1] &&
                                    item.autoStop)
                                {
                                    sendList.Remove(item);
                                    break;
                                }
                            }
                        }
                        //检查dataLen
                        if (header.dataLen > recv.data.Length - header.headerLen)
                        {
                            result = true;
                        }
                        else
                        {
                            byte[] newData = new byte[header.dataLen];
                            Array.Copy(recv.data,header.headerLen,newData,0,header.dataLen );
                            newPack = new Package(newData, header.commandCode[0], header.commandCode[1]);
                            newPack.DstAddr = header.dstAddr;
                            newPack.SrcAddr = header.srcAddr;
                            point = recv.ipEndPoint;
                        }
                    }
                    if (result == false)
                    {
                        return newPack;
                    }
                    return null;
                }
                else
                {
                     ManagerCenter.IO.LogWrite.Add_log_unusual("异常：if (recv != null && recv.data != null)不成立造成返回为null");
                     return null;
                }
            }
        }

        /// <summary>
        /// Runs until Close; each pass waits for a pulse and then walks sendList to resend due
        /// frames.
        /// </summary>
        void CommandSendThread()
        {
            int i;
            byte[] pack;

            while(IsClientClose == false){
                lock(sendList)
                {
                    Monitor.Wait(sendList);
                    for (i = 0; i < sendList.Count; i++)
                    {
                        // A frame is due when whole elapsed intervals reach reSendCount. With
                        // Send's 300 ms span and reSendCount starting at 1, resends happen once
                        // 300 ms and 600 ms have passed, checked at the 50 ms timer rate; after
                        // the 600 ms send the count reaches 3 and the entry is removed.
                        if (((DateTime.UtcNow.Ticks - sendList[i].ticks) / sendList[i].reSendSpanTicks)
                            >= sendList[i].reSendCount)
                        {
                            // A stored buffer is resent byte for byte; otherwise the frame is
                            // rebuilt, which gives it a fresh random code and cipher.
                            if (sendList[i].packBuffer != null)
                            {
                                UdpService.StartSend(ipEndPoint, sendList[i].dstPoint, sendList[i].packBuffer);
                            }
                            else
                            {
                                pack = GetUdpPackArray(sendList[i]);
                                UdpService.StartSend(ipEndPoint, sendList[i].dstPoint, pack);
                            }
                            sendList[i].reSendCount ++;
                            if (sendList[i].reSendCount >= sendList[i].reSendTimes)
                            {
                                sendList.RemoveAt(i);
                                // Stepping back after RemoveAt keeps the element that slid into
                                // position i from being skipped.
                                i--;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 发送定时器回调。
        /// </summary>
        void CommandSendTimer(object state)
        {
            // Only wakes the sender thread; the resend decision is made there under the same lock.
            lock (sendList) { Monitor.Pulse(sendList); }
        }

        /// <summary>
        /// Builds the wire frame: 42-byte header followed by Data, with dataLen 0 and no payload
        /// when Data is null.
        /// </summary>
        byte[] GetUdpPackArray(SendPackage sendPackage)
        {
            CommandHead cmdHead = new CommandHead ();
            cmdHead.PublicHead = publicHead ;
            cmdHead.srcAddr = sendPackage.SrcAddr;
            cmdHead.dstAddr = sendPackage.DstAddr;
            // Only the low byte of each code is kept, matching the two single-byte fields of the
            // header.
            cmdHead.commandCode[0] = (byte)sendPackage.FunCode ;
            cmdHead.commandCode[1] = (byte)sendPackage.CommandCode ;
            if(sendPackage.Data == null){
                cmdHead.dataLen = 0 ;
            }else{
                cmdHead.dataLen = sendPackage.Data.Length ;
            }

            // Every read of udpHeadByte generates a new random code and matching cipher.
            byte[] head = cmdHead.udpHeadByte;
            byte[] buffer= new byte[cmdHead.headerLen + cmdHead.dataLen] ;
            Array.Copy(head, 0, buffer, 0, cmdHead.headerLen);
            if (sendPackage.Data != null)
            {
                Array.Copy(sendPackage.Data, 0, buffer, cmdHead.headerLen, sendPackage.Data.Length);
            }

            return buffer ;
        }

        /// <summary>
        /// Sends the frame immediately, then queues it only if reSendTimes is above 1. reSendSpan
        /// is in milliseconds and is turned into 100 ns ticks, so 300 becomes 3,000,000.
        /// </summary>
        void SendUdp(IPEndPoint dstPoint, byte[] srcAddr, byte[] dstAddr, int command, byte[] data, int reSendTimes, int reSendSpan, bool autoStop, bool bufferEnable)
        {
            if ((dstPoint == null) || (srcAddr == null) || (dstAddr == null))
            {
                throw new ArgumentNullException("SendUdp", "arg is null");
            }
            // The command is split into its high byte as FunCode and low byte as CommandCode;
            // 0x1234 becomes 0x12 and 0x34.
            SendPackage sendPackage = new SendPackage(data, command >> 8, command & 0xff);
            sendPackage.SrcAddr = srcAddr;
            sendPackage.DstAddr = dstAddr;
            sendPackage.dstPoint = dstPoint;
            sendPackage.reSendTimes = reSendTimes;
            // Starts at 1 because the immediate send below counts as the first of reSendTimes.
            sendPackage.reSendCount = 1;
            sendPackage.reSendSpanTicks = reSendSpan*1000*10;
            sendPackage.autoStop = autoStop;

            byte[] buffer= GetUdpPackArray(sendPackage) ;

            UdpService.StartSend(ipEndPoint, dstPoint, buffer );
            if(reSendTimes > 1 ){
                // The interval clock starts after the first send, so later resends are measured
                // from this moment.
                sendPackage.ticks = DateTime.UtcNow.Ticks ;
                if (bufferEnable)
                {
                    sendPackage.packBuffer = buffer ;
                }
                lock (sendList) { sendList.Add(sendPackage); }
            }
        }

        /// <summary>
        /// 发送一个数据包，最多共发送３次（间隔３００ms)，直到接收到回复。
        /// </summary>
        public void Send(IPEndPoint dstPoint, byte[] dstAddr, int command, byte[] data)
        {
            if (localAddr == null)
            {
                throw new ArgumentNullException("Send localAddr", "localAddr is null");
            }
            if (localAddr.Length != 6)
            {
                throw new ProtocalException("Send ,localAddr length error");
            }
            // Three sends at 300 ms spacing; a matching reply removes the frame early since
            // autoStop is true.
            SendUdp(dstPoint, localAddr, dstAddr, command, data, 3, 300, true, true);
        }

        /// <summary>
        /// 与Send相比（共发送3次），本方法只发送１次。
        /// </summary>
        public void SendOne(IPEndPoint dstPoint, byte[] dstAddr, int command, byte[] data)
        {
            if (localAddr == null)
            {
                throw new ArgumentNullException("Send localAddr", "localAddr is null");
            }
            if (localAddr.Length != 6)
            {
                throw new ProtocalException("Send ,localAddr length error");
            }
            // With one send the frame is never queued, so no resend happens and no reply can
            // cancel anything.
            SendUdp(dstPoint, localAddr, dstAddr, command, data, 1, 300, true, true);
        }

        public void SetLocalAddr(byte[] localAddr)
        {
            if (localAddr == null)
            {
                throw new ArgumentNullException("SetLocalAddr localAddr", "localAddr is null");
            }
            if (localAddr.Length != 6)
            {
                throw new ProtocalException("SetLocalAddr ,localAddr length error");
            }
            // The array is stored by reference; later changes by the caller change the source
            // address of later frames.
            this.localAddr = localAddr;
        }

        public class Package
        {
            int funCode;
            int commandCode;
            byte[] data;
            /// <summary>
            /// 高类型（如BMU)＋低命令（升级命令，下载软件命令...)
            /// </summary>
            public int Command
            {
                // Recombines the two codes, function code in the high byte; FunCode 3 and
                // CommandCode 1 give 0x0301.
                get { return (funCode << 8) + commandCode; }
            }
            public int FunCode
            {
                get { return funCode; }
            }
            public int CommandCode
            {
                get { return commandCode; }
            }
            public byte[] Data
            {
                get { return data; }
            }
            public byte[] SrcAddr = null;
            public byte[] DstAddr = null;

            public Package(byte[] data, int funCode, int commandCode)
            {
                this.funCode = funCode;
                this.commandCode = commandCode;
                this.data = data;
            }
        }

        /// <summary>
        /// Adds the per-frame resend state that the sender thread reads and updates under the
        /// sendList lock.
        /// </summary>
        class SendPackage : Package
        {
            public IPEndPoint dstPoint;
            public int reSendTimes;
            public int reSendCount;
            public int reSendSpanTicks;
            public bool autoStop;
            public byte[] packBuffer = null;
            /// <summary>
            /// UTC ticks at the first send; elapsed time for the resend rule is measured from here.
            /// </summary>
            public long ticks;

            public SendPackage(byte[] data, int funCode, int commandCode)
                : base(data, funCode, commandCode)
            {
            }
        }

        /// <summary>
        /// Header layout in wire order: public head 10, destination address 6, source address 6,
        /// random code 8, cipher 8, command 2, data length 2, for 42 bytes.
        /// </summary>
        class CommandHead
        {
            public static string FactoryNum = "JALRATIX&DRAVEVIO\0";
            public byte[] PublicHead = new byte[] { 0x47, 0x56 , 0x53 , 0x47 , 0x56, 0x53, 0xa5,0xa5,0xa5,0xa5};
            /// <summary>
            /// True only when the instance was filled from a datagram of at least headerLen bytes.
            /// </summary>
            public bool isHeadBulidByDat = false ;
            public byte[] srcAddr = new byte[] {0,0, 0,0,0,0 };
            public byte[] dstAddr = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };

            /// <summary>
            /// Command bytes are high byte first, unlike dataLen below.
            /// </summary>
            public int command {
                get { return (commandCode[0] << 8) + commandCode[1]; }
                set { commandCode[0] = (byte)(value >> 8); commandCode[1] = (byte)value; }
            }
            public byte[] commandCode = new byte[2];
            public byte[] randomCode = new byte[8]; 
            public byte[] cipher = new byte[8];

            /// <summary>
            /// Fills the instance's own randomCode with values from 0 to 49 and returns that same
            /// array.
            /// </summary>
            private byte[] BulidRandomCode()
            {
                Random rd = new Random();
                for (int i = 0; i < randomCode.Length; i++)
                {
                    randomCode[i] = (byte)rd.Next(0, 50);
                }
                return randomCode;
            }

            /// <summary>
            /// 将随机数左移一位后与厂商码逆序逐字节异或，生成cipher
            /// </summary>
            private byte[] BulidCipher()
            {
                byte[] factoryNumBytes = new byte[8];
                factoryNumBytes= Encoding.ASCII.GetBytes(FactoryNum);
                for (int i = 0; i < 8; i++)
                {
                    // Random values stay below 50, so the shift stays below 100 and fits in a byte
                    // before the XOR.
                    cipher[i] = (byte)((randomCode[i] << 1) ^ (factoryNumBytes[7 - i]));
                }
                return cipher;
            }

            /// <summary>
            /// Same formula as BulidCipher, but takes the code as an argument and returns a new
            /// array, so Receive can check a parsed header. Received codes can be any byte, and the
            /// byte cast keeps only the low 8 bits of the shift.
            /// </summary>
            public static byte[] GetCipher(byte[] randomCode)
            {
                byte[] factoryNumBytes = new byte[8];
                byte[] newCipher = new byte[8];
                factoryNumBytes = Encoding.ASCII.GetBytes(FactoryNum);
                for (int i = 0; i < 8; i++)
                {
                    newCipher[i] = (byte)((randomCode[i] << 1) ^ (factoryNumBytes[7 - i]));
                }
                return newCipher;
            }

            byte[] datLen = new byte[2] ;
            /// <summary>
            /// 数据域（data)长度 <br/>
            /// 与commandCode不同的是,command是将两个字节合在一起。
            /// </summary>
            public int dataLen {
                // Low byte first: a length of 300 is stored as 0x2C then 0x01.
                get { return (datLen[1] << 8) + datLen[0]; }
                set { datLen[0] = (byte)value; datLen[1] = (byte)(value >> 8); }
            }
            
            /// <summary>
            /// 取UDP包头的长度。 <br/>
            /// 42,因为公共头＋源地址＋目的地址＋随机数＋密钥＋命令码＋数据长度，总共是42.
            /// </summary>
            public int headerLen { get { return PublicHead.Length + srcAddr.Length + dstAddr.Length + randomCode.Length + cipher.Length + commandCode.Length + datLen.Length; } }
            
            /// <summary>
            /// 取UDP包头的数组buffer,通过构造函数new CommandHead来构建，
            /// 使用前请确认已经设置好了command、dataLen、SrcAddr、DstAddr, PublicHead.
            /// </summary>
            public byte[] udpHeadByte {
                get {
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    if (isHeadBulidByDat == true)
                    {
                        ms.Write(PublicHead, 0, PublicHead.Length);
                    }
                    else
                    {
                        ms.Write(PublicHead, 0, PublicHead.Length);
                    }
                    ms.Write(dstAddr, 0, dstAddr.Length);
                    ms.Write(srcAddr, 0, srcAddr.Length);
                    // The random code must be written before the cipher, because BulidCipher reads
                    // the randomCode just filled.
                    ms.Write(BulidRandomCode(), 0, randomCode.Length);
                    ms.Write(BulidCipher(), 0, cipher.Length);
                    ms.Write(commandCode, 0, commandCode.Length);
                    ms.Write(datLen, 0, datLen.Length);
                    return ms.ToArray();
                }
            }

            /// <summary>
            /// new CommandHead 从一个udp包里来分析这个命令头，以供后面分析处理
            /// </summary>
            public CommandHead(byte[] dat )
            {
                // A shorter array leaves all defaults in place and isHeadBulidByDat false, which
                // Receive treats as a rejected frame.
                if (dat.Length >= this.headerLen)
                {
                    int currIdx = 0 ;
                    Array.Copy(dat, currIdx, PublicHead, 0, PublicHead.Length);
                    currIdx += PublicHead.Length; 
                    Array.Copy(dat, currIdx, dstAddr, 0, dstAddr.Length);
                    currIdx += dstAddr.Length; 
                    Array.Copy(dat, currIdx, srcAddr, 0, srcAddr.Length);
                    currIdx += srcAddr.Length; 
                    Array.Copy(dat, currIdx, randomCode, 0, randomCode.Length);
                    currIdx += randomCode.Length;
                    Array.Copy(dat, currIdx, cipher , 0, cipher.Length);
                    currIdx += cipher.Length; 
                    Array.Copy(dat, currIdx, commandCode, 0, commandCode.Length);
                    currIdx += commandCode.Length;
                    Array.Copy(dat, currIdx, datLen, 0, datLen.Length);
                    currIdx += datLen.Length;
                    isHeadBulidByDat = true ;
                }
            }
            /// <summary>
            /// Used for outgoing headers; fields keep their defaults, a destination of all 0xff
            /// bytes, until the caller sets them.
            /// </summary>
            public CommandHead()
            {
            }
        }
    }
}

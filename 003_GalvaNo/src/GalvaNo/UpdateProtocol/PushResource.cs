/*
 * Builds the text messages of a resource exchange and sends packets through a shared Udp_Connect.
 * ResourceAsk numbers each request from a process-wide counter, records a ResourceState in
 * stateList, and sends with a callback that drops that state after the fourth send. GetStateByCid
 * finds a pending request again, and the ResourceSendState overloads build the answer text,
 * dropping the state when the answer ends the exchange. Send wraps arbitrary data in a CommandHead
 * header from the local address, which SetLocalAddr must set first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using ZalraTec;
using VS802_Update.Cls;
using ResourceType = ZalraTec.ResourceClient.ResourceType;

namespace GalvaNo.UpdateProtocol
{
    public class PushResource
    {
        /// <summary>
        /// Guards the read-and-increment of cid, which is static and therefore shared by every
        /// instance.
        /// </summary>
        private static Object cidLock = new Object();
        public static int cid = 1;
        /// <summary>
        /// Holds pending requests. Every access below locks the list object itself.
        /// </summary>
        private List<ResourceState> stateList = new List<ResourceState>();
        private Udp_Connect udp_connect = null;
         /// <summary>
         /// Taken from ManagerCenter.Header.PublicHead when the instance is created, and placed at
         /// the front of every header GetUdpPackArray builds.
         /// </summary>
         byte[] publicHead = ManagerCenter.Header.PublicHead;
        public byte[] SrcAddr;
        private byte[] localAddr = null;

        public PushResource(Udp_Connect udp_connect)
        {
            this.udp_connect = udp_connect;
        }

        public static string[] GetSplitString(string str)
        {
            string[] strArray = new string[2];
            // Splits at the first colon and upper-cases the key: "cid:12" gives {"CID", "12"} and
            // "a:b:c" gives {"A", "b:c"}. A missing colon, or one at position 0, returns null.
            int index = str.IndexOf(":");
            if (index <= 0)
            {
                return null;
            }
            else
            {
                strArray[0] = str.Substring(0, index).ToUpper();
                strArray[1] = str.Substring(index + 1, str.Length - index - 1);
                return strArray;
            }
        }

        public byte[] ResourceAsk(IPEndPoint dstPoint, DEVICE_BASE_INFO device_base_info, ResourceType type)
        {
            byte[] dstAddr = device_base_info.dest_addr;
            DEVICE_BASE_INFO temp_base_info = device_base_info;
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
            // The number is read and incremented under one lock, so concurrent requests get
            // distinct CIDs. With cid at 5 the text starts "CID:5" and the next request gets 6.
            ResourceState sta = new ResourceState();
            string sendStr = "CID:";
            lock (cidLock)
            {
                sendStr += cid.ToString();
                sta.CID = cid++;
            }
            sendStr += " ";
            sendStr += "ResourceType:";
            // If type is not a defined member, GetName returns null and nothing is appended after
            // "ResourceType:".
            sendStr += Enum.GetName(typeof(ResourceType), type);
            // The message is UTF-8 followed by one zero byte, so the buffer is one byte longer
            // than the encoded text.
            byte[] strBytes = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, Encoding.Unicode.GetBytes(sendStr));
            byte[] sendByte = new byte[strBytes.Length + 1]; /*0 Enter*/
            Array.Copy(strBytes, sendByte, strBytes.Length);
            sendByte[strBytes.Length] = 0;
            sta.State = ResourceState.StateType.Ask;
            sta.DstEndPoint = dstPoint;
            sta.dstAddr = dstAddr;
            // The state is listed before the packet reaches udp_connect, so GetStateByCid can find
            // it from then on.
            lock (stateList)
            {
                stateList.Add(sta);
            }
            byte[] dat = sendByte;

            ManagerCenter.Header commHead = new ManagerCenter.Header();
            // The length argument adds 42, the size CommandHead.headerLen gives for default
            // fields, to the payload length. The header bytes are then followed by the message in
            // tempBytes.
            byte[] headBytes = commHead.CommonDataHead(temp_base_info.dest_addr, 0x20, 0x10, (short)(dat.Length + 42));
            byte[] tempBytes = new byte[dat.Length + headBytes.Length];
            Array.Copy(headBytes, 0, tempBytes, 0, headBytes.Length);
            Array.Copy(dat, 0, tempBytes, headBytes.Length, dat.Length);

            // The lambda captures sta, so this packet's callback removes exactly this request's
            // state. The returned bytes are the whole packet.
            udp_connect.creat_udp_pack_new1115(temp_base_info.dest_ip, temp_base_info.dest_addr, 8300, tempBytes, tempBytes.Length, 4, 1, 500, new Udp_Connect.Udp_Pack_Delegate(sendtime => update_Protocol_Ask_Delegate(sendtime, sta)), Build_Pack_Magic("ResourceAsk", temp_base_info.dest_ip));
            return tempBytes;     
        }

        /// <summary>
        /// Callback Function
        /// </summary>
        private void update_Protocol_Ask_Delegate(int sendtime, ResourceState sta)
        {
            // Sends 1 to 3 leave the request pending. At 4 its state is removed, after which
            // GetStateByCid no longer finds that CID.
            switch (sendtime)
            {
                case 1:
                case 2:
                case 3:
                    break;
                case 4:
                    lock (stateList)
                    {
                        stateList.Remove(sta);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 根据标志符识别是应答哪一条指令
        /// </summary>
        public string Build_Pack_Magic(string cmd_str, string dest_ip)
        {
            // Joins the command text, the current static cid and the destination IP: "ResourceAsk"
            // with cid 6 gives "ResourceAsk6" followed by dest_ip.
            string CMD_Magic_Str = cmd_str;
            CMD_Magic_Str += cid.ToString();
            CMD_Magic_Str += dest_ip;
            return CMD_Magic_Str;
        }

        /// <summary>
        /// search state by cid
        /// </summary>
        public ResourceState GetStateByCid(int cid)
        {
            // A linear scan under the list lock that returns the first match. It returns null when
            // the CID was never asked or its state has been removed.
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
        /// answer resource ask
        /// </summary>
        public byte[] ResourceSendState(IPEndPoint dstPoint, byte[] dstAddr, int cid, ResourceStateType staType)
        {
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
            // Only a pending CID yields bytes; an unknown one returns null and nothing is removed.
            // This builds the answer but does not send it.
            ResourceState sta = GetStateByCid(cid);
            if (sta != null)
            {
                string sendStr = "CID:";
                sendStr += cid.ToString();
                sendStr += " ";
                sendStr += "Answer:";
                sendStr += Enum.GetName(typeof(ResourceStateType), staType);
                byte[] strBytes = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, Encoding.Unicode.GetBytes(sendStr));
                byte[] sendByte = new byte[strBytes.Length + 1]; /*0 Enter*/
                Array.Copy(strBytes, sendByte, strBytes.Length);
                sendByte[strBytes.Length] = 0;

                // These are all three defined answer values, so any recognised answer ends the
                // request, and a second answer for the same CID returns null.
                if (staType == ResourceStateType.Busy || staType == ResourceStateType.NoSupport || staType == ResourceStateType.Start)
                {
                    lock (stateList)
                    {
                        stateList.Remove(sta);
                    }
                }

                return sendByte;
                
            }
            else
            return null;
        }
        public byte[] ResourceSendState( ResourceState sta, ResourceStateType staType)
        {
            if (sta == null)
            {
                throw new ArgumentNullException("ResourceSendState sta", "sta is null");
            }
            string sendStr = "CID:";
            sendStr += sta.CID.ToString();
            sendStr += " ";
            sendStr += "Answer:";
            sendStr += Enum.GetName(typeof(ResourceStateType), staType);
            byte[] strBytes = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, Encoding.Unicode.GetBytes(sendStr));
            byte[] sendByte = new byte[strBytes.Length + 1]; /*0 Enter*/
            Array.Copy(strBytes, sendByte, strBytes.Length);
            sendByte[strBytes.Length] = 0;

            // Removing a state that is no longer listed does nothing, so this overload still
            // builds an answer for a request that was already dropped.
            if (staType == ResourceStateType.Busy || staType == ResourceStateType.NoSupport || staType == ResourceStateType.Start)
            {
                lock (stateList)
                {
                    stateList.Remove(sta);
                }
            }

            return sendByte;
        }
        public void Send(IPEndPoint dstPoint, byte[] dstAddr, int command, byte[] data)
        {
            // SetLocalAddr must have been called before Send, or this throws.
            if (localAddr == null)
            {
                throw new ArgumentNullException("Send localAddr", "localAddr is null");
            }
            if (localAddr.Length != 6)
            {
                throw new ProtocalException("Send ,localAddr length error");
            }
            SendUdp(dstPoint, localAddr, dstAddr, command, data, 3, 300, true, true);
        }
        private void SendUdp(IPEndPoint dstPoint, byte[] srcAddr, byte[] dstAddr, int command, byte[] data, int reSendTimes, int reSendSpan, bool autoStop, bool bufferEnable)
        {
            if ((dstPoint == null) || (srcAddr == null) || (dstAddr == null))
            {
                throw new ArgumentNullException("SendUdp", "arg is null");
            }
            // The command is passed as its high and low bytes, so 0x0102 becomes 1 and 2. The span
            // is multiplied by 10,000, so 300 becomes 3,000,000, which is 300 ms in 100-nanosecond
            // ticks.
            SendPackage package = new SendPackage(data, command >> 8, command & 0xff);
            package.SrcAddr = srcAddr;
            package.DstAddr = dstAddr;
            package.dstPoint = dstPoint;
            package.reSendCount = 1;
            package.reSendSpanTicks = reSendSpan * 1000 * 10;
            package.autoStop = autoStop;
            // The packet is the CommandHead header followed by data, sent to the endpoint's
            // address and port.
            byte[] pack = GetUdpPackArray(package);
            udp_connect.creat_udp_pack(dstPoint.Address.ToString(), dstPoint.Port, pack, pack.Length);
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
            // The array is kept by reference, so later changes to the caller's array change the
            // source address of later sends.
            this.localAddr = localAddr;
        }
        private byte[] GetUdpPackArray(SendPackage sendPackage)
        {
            CommandHead udpHead = new CommandHead();

            // headerLen is computed from the arrays assigned here, so a publicHead or address of
            // another length shifts where the data starts.
            udpHead.PublicHead = publicHead;
            udpHead.srcAddr = sendPackage.SrcAddr;
            udpHead.dstAddr = sendPackage.DstAddr;
            udpHead.commandCode[0] = (byte)sendPackage.FunCode;
            udpHead.commandCode[1] = (byte)sendPackage.CommandCode;
            if (sendPackage.Data == null)
            {
                udpHead.dataLen = 0;
            }
            else
            {
                // Null data gives a header-only packet with length 0. With default field sizes,
                // 100 data bytes give a 42 + 100 = 142 byte packet.
                udpHead.dataLen = sendPackage.Data.Length;
            }
            // Each read of udpHeadByte generates a new random code and cipher, so it is read only
            // once here.
            byte[] udpHeadBytes = udpHead.udpHeadByte;
            byte[] sendByte = new byte[udpHead.headerLen + udpHead.dataLen];
            Array.Copy(udpHeadBytes, 0, sendByte, 0, udpHead.headerLen);
            if (sendPackage.Data != null)
            {
                Array.Copy(sendPackage.Data, 0, sendByte, udpHead.headerLen, sendPackage.Data.Length);
            }
            return sendByte;
        }
        public enum ResourceStateType
        {
            Start,
            NoSupport,
            Busy,
        }
    }
}

// 设备替身：扮演一台对讲设备，供升级工具（GalvaNo）使用。
// Device stand-in: plays one intercom device on UDP 16802, written as the counterpart of the tool's
// VS802_Update.Protocol, UpdateManage, DeviceTask and FileTask. It answers the search, protocol, update start/end and
// developer asks and takes files as a device does; on UDP 8300 it answers resource asks (PushResource,
// ZalraTec.ResourceClient) and takes their state answers. Every answer comes from what it received and from its
// settings: device.txt beside it, then each argument (Key=Value, or a file of such lines).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ManagerCenter;
using VS802_Update;

namespace DeviceStub
{
    class Program
    {
        private const int COMMON_PORT = 16802;
        private const int RESOURCE_PORT = 8300;
        private static Dictionary<string, string> settings = new Dictionary<string, string>();
        private static byte[] addr = new byte[6];       //设备硬件地址
        private static UdpClient udp;
        private static bool update_ok = false;          //升级开始后的文件都已收好
        private static Dictionary<string, int> data_ports = new Dictionary<string, int>();  //cid+fid -> 数据端口

        static void Main(string[] args)
        {
            string file = AppDomain.CurrentDomain.BaseDirectory + "device.txt";
            if (File.Exists(file))
            {
                load(file);
            }
            foreach (string arg in args)
            {
                load(arg);
            }
            for (int i = 0; i < 6; i++)
            {
                addr[i] = Convert.ToByte(settings["Addr"].Substring(i * 2, 2), 16);
            }
            udp = new UdpClient(new IPEndPoint(IPAddress.Any, COMMON_PORT));
            UdpClient res = new UdpClient(new IPEndPoint(IPAddress.Any, RESOURCE_PORT));
            new Thread(() => resource(res)) { IsBackground = true }.Start();
            Console.WriteLine("ready " + settings["Model"] + " " + settings["Addr"]);
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] ask = udp.Receive(ref from);
                if (ask.Length >= 8)
                {
                    deal(ask, from);
                }
            }
        }

        private static void load(string arg)
        {
            foreach (string line in arg.Contains("=") ? new string[] { arg } : File.ReadAllLines(arg))
            {
                int i = line.IndexOf('=');
                if (i > 0)
                {
                    settings[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
                }
            }
        }

        private static void deal(byte[] ask, IPEndPoint from)
        {
            switch ((Protocol.FUNC_CODE)ask[4])
            {
                case Protocol.FUNC_CODE.FUNC_UPDATE_MANAGE:
                    switch ((Protocol.UPDATE_MANAGE_COMMON)ask[5])
                    {
                        case Protocol.UPDATE_MANAGE_COMMON.CMD_SEARCH_ASK:
                            search(ask, from);
                            break;
                        case Protocol.UPDATE_MANAGE_COMMON.CMD_UPDATE_START_ASK:
                            if (ask.Length > 80 && key_ok(ask))
                            {
                                update_ok = text(ask, 30, 50) == settings["Model"];
                                Console.WriteLine("update start " + (update_ok ? "accepted" : "refused"));
                                send(answer(ask, 80, Protocol.UPDATE_MANAGE_COMMON.CMD_UPDATE_START_REPLY, (byte)(update_ok ? 1 : 0)), from);
                            }
                            break;
                        case Protocol.UPDATE_MANAGE_COMMON.CMD_UPDATE_END_ASK:
                            if (ask.Length > 80 && key_ok(ask))
                            {
                                bool ok = update_ok && ask[80] == (byte)Protocol.UPDATE_FLAG.UPDATE_FLAG_OK;
                                if (ok && text(ask, 81, ask.Length - 81) != "")
                                {
                                    settings[Protocol.SDP_SOFTWARE] = text(ask, 81, ask.Length - 81);   //升级后报告新版本
                                }
                                update_ok = false;
                                Console.WriteLine("update end " + (ok ? "ok" : "fail"));
                                send(answer(ask, 80, Protocol.UPDATE_MANAGE_COMMON.CMD_UPDATE_END_REPLY, (byte)(ok ? 1 : 0)), from);
                            }
                            break;
                        case Protocol.UPDATE_MANAGE_COMMON.CMD_UPDATE_DEVELOPER_ASK:
                            if (ask.Length > 80 && key_ok(ask) && to_me(ask, 24))
                            {
                                string sdp_info = text(ask, 81, ask.Length - 81);
                                bool ok = sdp_info.Contains("Account=" + settings["Account"] + "\n") && sdp_info.Contains("Password=" + settings["Password"] + "\n");
                                Console.WriteLine("developer " + (ask[80] == (byte)Protocol.DEVELOPER_CONTROL.DEVELOPER_ENTER ? "enter " : "exit ") + (ok ? "ok" : "refused"));
                                send(answer(ask, 80, Protocol.UPDATE_MANAGE_COMMON.CMD_UPDATE_DEVELOPER_REPLY, (byte)(ok ? 1 : 0)), from);
                            }
                            break;
                    }
                    break;
                case Protocol.FUNC_CODE.FUNC_PROTOCOL_DETECT:
                    if (ask[5] == (byte)Protocol.PROTOCOL_DETECT_COMMON.CMD_PROTOCOL_ASK)
                    {
                        send(answer(ask, 8, Protocol.PROTOCOL_DETECT_COMMON.CMD_PROTOCOL_REPLY, sdp("Pack_Size", "Time_Out", "Resend_Delay", "Concurrency")), from);
                    }
                    break;
                case Protocol.FUNC_CODE.FUNC_FILE_TRANSFER:
                    if (ask[5] == (byte)Protocol.FILE_TRANSFER_COMMON.CMD_FILE_STAR_ASK && ask.Length > 33 && key_ok(ask))
                    {
                        file_start(ask, from);
                    }
                    break;
            }
        }

        //搜索：地址为广播或本机，且型号、安全码与设置相符时才回复
        private static void search(byte[] ask, IPEndPoint from)
        {
            string filter = text(ask, 64, ask.Length - 64);
            if (to_me(ask, 8) && text(ask, 14, 50) == settings["Model"] && filter.Contains("SecCode=" + settings["SecCode"] + "\n"))
            {
                byte[] reply = answer(ask, 64, Protocol.UPDATE_MANAGE_COMMON.CMD_SEARCH_REPLY,
                    sdp(Protocol.SDP_HARDWARE, Protocol.SDP_SOFTWARE, Protocol.SDP_MCU, Protocol.SDP_MAC));
                Array.Copy(addr, 0, reply, 8, 6);
                send(reply, from);
                Console.WriteLine("search answered " + from.Address);
            }
        }

        //地址的每个字节为本机地址或0xFF（任意）
        private static bool to_me(byte[] ask, int at)
        {
            bool me = true;
            for (int i = 0; i < 6; i++)
            {
                me &= ask[at + i] == addr[i] || ask[at + i] == 0xFF;
            }
            return me;
        }

        //资源配置协议：42字节包头（公共包头、目的、源、随机码、密文、命令、数据长度），密文用设置中的某个厂家码，
        //回复用请求所用的那个；资源请求按类型的设置（FILEID FILEPATH RESOLUTION SIZEMAX）回复0x2090
        private static void resource(UdpClient res)
        {
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] ask = res.Receive(ref from);
                string key = ask.Length < 42 || !ask.Take(10).SequenceEqual(Header.PublicHead) ? null
                    : settings["Factory"].Split(',').FirstOrDefault(k => cipher(ask, k).SequenceEqual(ask.Skip(30).Take(8)));
                if (key == null)
                {
                    continue;
                }
                string data = text(ask, 42, BitConverter.ToUInt16(ask, 40));
                Dictionary<string, string> items = data.Split(' ').Where(i => i.Contains(":")).ToDictionary(i => i.Remove(i.IndexOf(':')).ToUpper(), i => i.Substring(i.IndexOf(':') + 1));
                int command = (ask[38] << 8) + ask[39];
                Console.WriteLine("resource " + command.ToString("X") + " " + data);
                string type;
                if (command == 0x2010 && items.TryGetValue("RESOURCETYPE", out type) && settings.ContainsKey(type))
                {
                    string[] r = settings[type].Split(' ');
                    byte[] reply = Encoding.ASCII.GetBytes(string.Format("CID:{0} FORMAT:{1} RESOLUTION:{2} FILEPATH:{3} FILEID:{4} SIZEMAX:{5}\0",
                        items["CID"], settings["Format"], r[2], r[1], r[0], r[3]));
                    byte[] pack = new byte[42 + reply.Length];
                    new Random().NextBytes(pack);   //随机码
                    Header.PublicHead.CopyTo(pack, 0);
                    Array.Copy(ask, 16, pack, 10, 6);
                    addr.CopyTo(pack, 16);
                    cipher(pack, key).CopyTo(pack, 30);
                    pack[38] = 0x20;
                    pack[39] = 0x90;
                    BitConverter.GetBytes((ushort)reply.Length).CopyTo(pack, 40);
                    reply.CopyTo(pack, 42);
                    res.Send(pack, pack.Length, from);
                }
            }
        }

        //随机码左移一位，与厂家码逆序逐字节异或
        private static byte[] cipher(byte[] pack, string key)
        {
            byte[] factory = Encoding.ASCII.GetBytes(key.PadRight(8, '\0'));
            byte[] c = new byte[8];
            for (int i = 0; i < 8; i++)
            {
                c[i] = (byte)((pack[22 + i] << 1) ^ factory[7 - i]);
            }
            return c;
        }

        //文件开始：分配数据端口，再按块向工具要数据
        private static void file_start(byte[] ask, IPEndPoint from)
        {
            string id = BitConverter.ToString(ask, 0, 4) + BitConverter.ToString(ask, 24, 2);
            lock (data_ports)
            {
                if (!data_ports.ContainsKey(id))    //重发的开始请求回复同一个端口
                {
                    UdpClient data = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
                    data_ports[id] = ((IPEndPoint)data.Client.LocalEndPoint).Port;
                    byte[] cid = new byte[4];
                    byte[] fid = new byte[2];
                    Array.Copy(ask, 0, cid, 0, 4);
                    Array.Copy(ask, 24, fid, 0, 2);
                    IPEndPoint tool = new IPEndPoint(from.Address, BitConverter.ToUInt16(ask, 27));
                    uint len = BitConverter.ToUInt32(ask, 29);
                    string name = text(ask, 33, ask.Length - 33);
                    new Thread(() => receive_file(cid, fid, len, name, data, tool)) { IsBackground = true }.Start();
                }
                int port = data_ports[id];
                send(answer(ask, 26, Protocol.FILE_TRANSFER_COMMON.CMD_FILE_STAR_REPLY, (byte)port, (byte)(port >> 8), (byte)Protocol.FILE_FLAG.FILE_FLAG_OK), from);
            }
        }

        private static void receive_file(byte[] cid, byte[] fid, uint len, string name, UdpClient data, IPEndPoint tool)
        {
            byte[] file = new byte[len];
            uint offset = 0;
            byte flag = (byte)Protocol.FILE_FLAG.FILE_FLAG_OK;
            while (flag == (byte)Protocol.FILE_FLAG.FILE_FLAG_OK && offset < len)
            {
                byte[] reply = data_ask(cid, fid, offset, data, tool);
                uint n = reply == null ? 0 : Math.Min(BitConverter.ToUInt32(reply, 15), len - offset);
                flag = n == 0 ? (byte)Protocol.FILE_FLAG.FILE_FLAG_ERRO : reply[10];
                if (n > 0)
                {
                    Array.Copy(reply, 19, file, offset, n);
                }
                offset += n;
            }
            if (flag == (byte)Protocol.FILE_FLAG.FILE_FLAG_OK && settings["Past_End"] == "1")
            {
                //Past_End=1：收完后再要一次文件末尾之后的数据，看工具怎样回答
                byte[] reply = data_ask(cid, fid, len + 1, data, tool);
                flag = reply == null ? (byte)Protocol.FILE_FLAG.FILE_FLAG_ERRO : reply[10];
                Console.WriteLine("past end flag " + flag);
            }
            data.Close();
            if (flag == (byte)Protocol.FILE_FLAG.FILE_FLAG_OK)
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings["Root"], name.Replace(':', '/').TrimStart('/'));
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, file);
            }
            else
            {
                update_ok = false;
            }
            Console.WriteLine((flag == (byte)Protocol.FILE_FLAG.FILE_FLAG_OK ? "stored " : "failed ") + name + " " + len);
            Protocol.SEND_BUFF end = Protocol.Creat_FileEndAsk_Pack(cid, fid, (Protocol.FILE_FLAG)flag, Protocol.FILE_CHECK_TYPE.TYPE_NONE, new byte[4]);
            udp.Send(end.buff, end.len, tool);
        }

        //数据请求：fid、文件偏移；无应答时每Resend_Delay重发，直到Time_Out
        private static byte[] data_ask(byte[] cid, byte[] fid, uint offset, UdpClient data, IPEndPoint tool)
        {
            byte[] ask = new byte[14];
            Array.Copy(cid, 0, ask, 0, 4);
            ask[4] = (byte)Protocol.FUNC_CODE.FUNC_FILE_TRANSFER;
            ask[5] = (byte)Protocol.FILE_TRANSFER_COMMON.CMD_FILE_DATA_ASK;
            ask[6] = (byte)ask.Length;
            Array.Copy(fid, 0, ask, 8, 2);
            BitConverter.GetBytes(offset).CopyTo(ask, 10);
            int resend_delay = int.Parse(settings["Resend_Delay"]);
            data.Client.ReceiveTimeout = resend_delay;
            for (int t = 0; t * resend_delay < int.Parse(settings["Time_Out"]); t++)
            {
                data.Send(ask, ask.Length, tool);
                try
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] reply = data.Receive(ref from);
                    if (reply.Length >= 19 && reply[5] == (byte)Protocol.FILE_TRANSFER_COMMON.CMD_FILE_DATA_REPLY && BitConverter.ToUInt32(reply, 11) == offset)
                    {
                        return reply;
                    }
                }
                catch (SocketException)
                {
                }
            }
            return null;
        }

        //厂家密钥验证
        private static bool key_ok(byte[] ask)
        {
            byte[] random = new byte[8];
            Array.Copy(ask, 8, random, 0, 8);
            byte[] cipher = Protocol.UDP_Encrypt(random);
            for (int i = 0; i < 8; i++)
            {
                if (ask[16 + i] != cipher[i])
                {
                    return false;
                }
            }
            return true;
        }

        //回复：沿用请求的前keep个字节（cid、功能码……），换上回复命令，接上tail，写长度
        private static byte[] answer(byte[] ask, int keep, Enum cmd, params byte[] tail)
        {
            byte[] reply = new byte[keep + tail.Length];
            Array.Copy(ask, 0, reply, 0, keep);
            reply[5] = Convert.ToByte(cmd);
            tail.CopyTo(reply, keep);
            BitConverter.GetBytes((ushort)reply.Length).CopyTo(reply, 6);
            return reply;
        }

        private static void send(byte[] buff, IPEndPoint to)
        {
            udp.Send(buff, buff.Length, to);
        }

        private static byte[] sdp(params string[] keys)
        {
            string str = "";
            foreach (string key in keys)
            {
                str += key + "=" + settings[key] + "\n";
            }
            return Encoding.ASCII.GetBytes(str + "\0");
        }

        private static string text(byte[] buff, int offset, int max)
        {
            int end = offset;
            while (end < buff.Length && end < offset + max && buff[end] != 0)
            {
                end++;
            }
            return Encoding.ASCII.GetString(buff, offset, end - offset);
        }
    }
}

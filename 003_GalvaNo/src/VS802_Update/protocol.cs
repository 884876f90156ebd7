/*
 * Defines the codes of a UDP update protocol and builds its request and reply packets as byte
 * arrays. Every builder fills a 1500-byte SEND_BUFF in the same order: 4 bytes of cid, a function
 * code, a command code, two length bytes left blank, then the command's fields. It finishes by
 * writing the total length into bytes 6 and 7. Most builders also put an 8-byte random value and
 * its UDP_Encrypt form right after this header. Numbers come from BitConverter, so they follow
 * host byte order, and strings are ASCII with a closing zero byte.
 */
using System;
using System.Text;

namespace VS802_Update
{    
    public class Protocol
    {
        /// <summary>
        /// Packet being built: buff is always 1500 bytes, and len counts how many leading bytes are
        /// filled and meant to be sent.
        /// </summary>
        public class SEND_BUFF
        {
            public byte[] buff;
            public UInt16 len;          
        }

        /// <summary>
        /// Byte 4 of every packet; it decides which command enum below applies to byte 5.
        /// </summary>
        public enum FUNC_CODE
        {
            FUNC_UPDATE_MANAGE =0x01,
            FUNC_PROTOCOL_DETECT =0x02,
            FUNC_FILE_MANAGE =0x03,
            FUNC_FILE_TRANSFER =0x04,
        }

        /// <summary>
        /// Each reply code is its ask code with the high bit set, as CMD_VERSION_ASK 0x02 pairs
        /// with CMD_VERSION_REPLY 0x82; the file and protocol enums follow the same rule.
        /// </summary>
        public enum UPDATE_MANAGE_COMMON
        {
            CMD_SEARCH_ASK = 0x01,
            CMD_VERSION_ASK = 0x02,
            CMD_RELEASE_UPDATE = 0x03,
            CMD_UPDATE_INFO_ASK = 0x04,
            CMD_UPDATE_START_ASK = 0x05,
            CMD_UPDATE_END_ASK = 0x06,
            CMD_UPDATE_DEVELOPER_ASK = 0x07,
            CMD_SEARCH_REPLY = 0x81,
            CMD_VERSION_REPLY = 0x82,

            CMD_UPDATE_INFO_REPLY = 0x84,
            CMD_UPDATE_START_REPLY = 0x85,
            CMD_UPDATE_END_REPLY = 0x86,

            CMD_UPDATE_DEVELOPER_REPLY = 0x87,
        }

        public enum PROTOCOL_DETECT_COMMON
        {
            CMD_PROTOCOL_ASK = 0x01,
            CMD_PROTOCOL_REPLY = 0x81,
        }

        public enum FILE_MANAGE_COMMON
        {
            CMD_FILE_LIST_ASK = 0x01,
            CMD_FILE_DELETE_ASK = 0x02,
            CMD_FILE_NEW_ASK = 0x03,
            CMD_FILE_LIST_REPLY = 0x81,
            CMD_FILE_DELETE_REPLY = 0x82,
            CMD_FILE_NEW_REPLY = 0x83,
        }

        public enum FILE_TRANSFER_COMMON
        {
            CMD_FILE_STAR_ASK = 0x01,
            CMD_FILE_END_ASK = 0x02,
            CMD_FILE_DATA_ASK = 0x03,
            CMD_FILE_STAR_REPLY = 0x81,
            CMD_FILE_END_REPLY = 0x82,
            CMD_FILE_DATA_REPLY = 0x83,
        }

        public enum DEVELOPER_CONTROL
        {
            DEVELOPER_EXITS = 0x00,
            DEVELOPER_ENTER = 0x01,
        }

        public enum FILE_TRANSFER_TYPE
        {
            TYPE_DOWMLOAD = 0x00,
            TYPE_UPLOAD = 0x01,

        }

        public enum FILE_FLAG
        {
            FILE_FLAG_ERRO = 0x00,
            FILE_FLAG_OK = 0x01,
        }

        public enum FILE_CHECK_TYPE
        {
           TYPE_NONE = 0x00,
        }


        public enum UPDATE_FLAG
        {
            UPDATE_FLAG_OK = 0x00,
            UPDATE_FLAG_ERRO = 0x01,

        }

        /// <summary>
        /// Members without an initializer count on from the one before, so DEV_GUARD is 0x12 and
        /// DEV_DOORSTATION is 0x32.
        /// </summary>
        public enum DEV_TYPE
        {
	        DEV_PC=0x11, //17
            DEV_GUARD,//18
            DEV_PERIMETERGATE,//19
            DEV_CARD ,//20
            DEV_IPCAMERA,//21
            DEV_POWER,//22
            DEV_GUARDUNIT=0x31,
	        DEV_DOORSTATION,//50
	        DEV_CARDUNIT=0x34, //52
	        DEV_ELEVATOR ,//53
	        DEV_POWERUINT, //54     
	        DEV_INDOOESTATION=0x61, //97
            DEV_MINIOS=0x62,
	        DEV_ALL=0xff
        }
        

       public const string SDP_HARDWARE ="Hardware";
       public const string SDP_SOFTWARE = "Software";
       public const string SDP_MCU = "MCU";
       public const string SDP_MAC = "MAC";

        //厂家密钥验证
       public static byte[] FactoryNum = ASCIIEncoding.ASCII.GetBytes("FACTKEY\0");
       /// <summary>
       /// Makes the 8-byte check value sent after each random number. Byte i is the input byte
       /// shifted left one bit and cut to 8 bits, then XORed with FactoryNum read backwards. For
       /// input 0x81 the shift gives 0x102, which becomes 0x02 before the XOR. RamdomNum needs at
       /// least 8 bytes. Because the top bit is dropped, inputs that differ only there give the
       /// same output.
       /// </summary>
       public static byte[] UDP_Encrypt(byte[] RamdomNum)
       {
           byte[] Out_Num=new byte[8];
           for (byte i = 0; i < 8; i++)
           {
               Out_Num[i] = (byte)((RamdomNum[i] << 1) ^ FactoryNum[7 - i]);
           }
           
           return Out_Num;
       }

        //文件创建协议包
        public static SEND_BUFF Creat_FileStartAsk_Pack(byte[] cid,byte[] fid,FILE_TRANSFER_TYPE type,UInt16 port,UInt32 file_len,String file_name)
        {
            // The last two GUID groups hold 4 and 12 hex digits, 16 in all, which parse into
            // exactly one UInt64 for the random field.
            String[] GUID=Guid.NewGuid().ToString().Split('-');
            UInt64 Random_Num = UInt64.Parse(GUID[3]+GUID[4], System.Globalization.NumberStyles.AllowHexSpecifier);

              SEND_BUFF Out_Buff=new SEND_BUFF();
              Out_Buff.buff = new byte[1500];
              Out_Buff.len=0;

              Array.Copy(cid, 0, Out_Buff.buff, 0, 4);
              Out_Buff.len+=4;

              Out_Buff.buff[Out_Buff.len++]=(byte)FUNC_CODE.FUNC_FILE_TRANSFER;
              Out_Buff.buff[Out_Buff.len++]=(byte)FILE_TRANSFER_COMMON.CMD_FILE_STAR_ASK;
              // Skips bytes 6 and 7, which hold the packet length and can only be filled once
              // every field is written.
              Out_Buff.len+=2;
              // The random value goes out both as it is and through UDP_Encrypt, so the receiver
              // gets the pair.
              byte[] guild = BitConverter.GetBytes(Random_Num);
              Array.Copy(guild, 0, Out_Buff.buff, Out_Buff.len, 8);
              Out_Buff.len += 8;
              byte[] Encrypt_buff = UDP_Encrypt(guild);
              Array.Copy(Encrypt_buff, 0, Out_Buff.buff, Out_Buff.len, 8);
              Out_Buff.len += 8;

              // After the 24-byte header come a 2-byte fid, the type, a 2-byte port and a 4-byte
              // length, 33 bytes in all. A 5-character name plus its zero byte then brings the
              // length to 39.
              Array.Copy(fid, 0, Out_Buff.buff, Out_Buff.len, 2);
              Out_Buff.len += 2;
              Out_Buff.buff[Out_Buff.len++] = (byte)type;
             
              byte[] port_buff = BitConverter.GetBytes(port);
              Array.Copy(port_buff, 0, Out_Buff.buff, Out_Buff.len, 2);
              Out_Buff.len += 2;
              byte[] file_len_buff = BitConverter.GetBytes(file_len);
              Array.Copy(file_len_buff, 0, Out_Buff.buff, Out_Buff.len, 4);
              Out_Buff.len += 4;

              // ASCII encoding turns any non-ASCII character into a question mark, so names must
              // be plain ASCII to arrive intact.
              file_name = file_name + '\0';
              byte[] file_name_buff = ASCIIEncoding.ASCII.GetBytes(file_name);
              Array.Copy(file_name_buff, 0, Out_Buff.buff, Out_Buff.len, file_name_buff.Length);
              Out_Buff.len += (UInt16)file_name_buff.Length;

              // The stored length covers the whole packet, cid included, and is written low byte
              // first on a little-endian host.
              byte[] len_buff = BitConverter.GetBytes(Out_Buff.len);
              Out_Buff.buff[6] = len_buff[0];
              Out_Buff.buff[7] = len_buff[1];

             return Out_Buff;
        }

        //文件结束创建协议包
        public static SEND_BUFF Creat_FileEndAsk_Pack(byte[] cid, byte[] fid,FILE_FLAG flag,FILE_CHECK_TYPE check_type,byte[] check_code)
        {
            // Same header as the start packet, followed by fid, flag, check type and 4 bytes of
            // check_code, 32 bytes in all. check_code must hold at least 4 bytes.
            String[] GUID = Guid.NewGuid().ToString().Split('-');
            UInt64 Random_Num = UInt64.Parse(GUID[3] + GUID[4], System.Globalization.NumberStyles.AllowHexSpecifier);

            SEND_BUFF Out_Buff = new SEND_BUFF();
            Out_Buff.buff = new byte[1500];
            Out_Buff.len = 0;

            Array.Copy(cid, 0, Out_Buff.buff, 0, 4);
            Out_Buff.len += 4;

            Out_Buff.buff[Out_Buff.len++] = (byte)FUNC_CODE.FUNC_FILE_TRANSFER;
            Out_Buff.buff[Out_Buff.len++] = (byte)FILE_TRANSFER_COMMON.CMD_FILE_END_ASK;
            Out_Buff.len += 2;
            byte[] guild = BitConverter.GetBytes(Random_Num);
            Array.Copy(guild, 0, Out_Buff.buff, Out_Buff.len , 8);
            Out_Buff.len += 8;
            byte[] Encrypt_buff = UDP_Encrypt(guild);
            Array.Copy(Encrypt_buff, 0, Out_Buff.buff, Out_Buff.len, 8);
            Out_Buff.len += 8;

            Array.Copy(fid, 0, Out_Buff.buff, Out_Buff.len, 2);
            Out_Buff.len += 2;
            Out_Buff.buff[Out_Buff.len++] = (byte)flag;
            Out_Buff.buff[Out_Buff.len++] = (byte)check_type;

            Array.Copy(check_code, 0, Out_Buff.buff, Out_Buff.len, 4);
            Out_Buff.len += 4;

            byte[] len_buff = BitConverter.GetBytes(Out_Buff.len);
            Out_Buff.buff[6] = len_buff[0];
            Out_Buff.buff[7] = len_buff[1];

            return Out_Buff;
        }

        //文件结束回复协议包
        public static SEND_BUFF Creat_FileEndReply_Pack(byte[] cid, byte[] fid, FILE_FLAG flag, FILE_CHECK_TYPE check_type, byte[] check_code,String info)
        {
            // Layout of Creat_FileEndAsk_Pack with the reply command, plus info and its zero byte
            // after the 32 fixed bytes; info "OK" gives 35.
            String[] GUID = Guid.NewGuid().ToString().Split('-');
            UInt64 Random_Num = UInt64.Parse(GUID[3] + GUID[4], System.Globalization.NumberStyles.AllowHexSpecifier);

            SEND_BUFF Out_Buff = new SEND_BUFF();
            Out_Buff.buff = new byte[1500];
            Out_Buff.len = 0;

            Array.Copy(cid, 0, Out_Buff.buff, 0, 4);
            Out_Buff.len += 4;

            Out_Buff.buff[Out_Buff.len++] = (byte)FUNC_CODE.FUNC_FILE_TRANSFER;
            Out_Buff.buff[Out_Buff.len++] = (byte)(FILE_TRANSFER_COMMON.CMD_FILE_END_REPLY);
            Out_Buff.len += 2;
            byte[] guild = BitConverter.GetBytes(Random_Num);
            Array.Copy(guild, 0, Out_Buff.buff, Out_Buff.len, 8);
            Out_Buff.len += 8;
            byte[] Encrypt_buff = UDP_Encrypt(guild);
            Array.Copy(Encrypt_buff, 0, Out_Buff.buff, Out_Buff.len, 8);
            Out_Buff.len += 8;

            Array.Copy(fid, 0, Out_Buff.buff, Out_Buff.len, 2);
            Out_Buff.len += 2;
            Out_Buff.buff[Out_Buff.len++] = (byte)flag;
            Out_Buff.buff[Out_Buff.len++] = (byte)check_type;

            Array.Copy(check_code, 0, Out_Buff.buff, Out_Buff.len, 4);
            Out_Buff.len += 4;

            info = info + '\0';
            byte[] info_buff = ASCIIEncoding.ASCII.GetBytes(info);
            Array.Copy(info_buff, 0, Out_Buff.buff, Out_Buff.len, info_buff.Length);
            Out_Buff.len += (UInt16)info_buff.Length;

            byte[] len_buff = BitConverter.GetBytes(Out_Buff.len);
            Out_Buff.buff[6] = len_buff[0];
            Out_Buff.buff[7] = len_buff[1];

            return Out_Buff;
        }

        //文件数据回复协议包
        public static SEND_BUFF Creat_FileDataReply_Pack(byte[] cid, byte[] fid, FILE_FLAG flag, UInt32 file_offset,UInt32 data_len,byte[] data)
        {
            // Data replies carry no random value: the 8-byte header, fid, flag, a 4-byte offset
            // and a 4-byte data_len make 19 bytes before the data.
            SEND_BUFF Out_Buff = new SEND_BUFF();
            Out_Buff.buff = new byte[1500];
            Out_Buff.len = 0;

            Array.Copy(cid, 0, Out_Buff.buff, 0, 4);
            Out_Buff.len += 4;

            Out_Buff.buff[Out_Buff.len++] = (byte)FUNC_CODE.FUNC_FILE_TRANSFER;
            Out_Buff.buff[Out_Buff.len++] = (byte)(FILE_TRANSFER_COMMON.CMD_FILE_DATA_REPLY);
            Out_Buff.len += 2;


            Array.Copy(fid, 0, Out_Buff.buff, Out_Buff.len, 2);
            Out_Buff.len += 2;

            Out_Buff.buff[Out_Buff.len++] = (byte)flag;
          

            byte[] off_buff = BitConverter.GetBytes(file_offset);
            Array.Copy(off_buff, 0, Out_Buff.buff, Out_Buff.len, 4);
            Out_Buff.len += 4;
            byte[] len_buff = BitConverter.GetBytes(data_len);
            Array.Copy(len_buff, 0, Out_Buff.buff, Out_Buff.len, 4);
            Out_Buff.len += 4;

            // With null data or zero data_len the packet stays at 19 bytes, though data_len is
            // still written. Otherwise data_len bytes are copied, so 1024 gives 1043; data_len can
            // be at most 1481 to fit the 1500-byte buffer.
            if (data != null && data_len != 0)
            {
                Array.Copy(data, 0, Out_Buff.buff, Out_Buff.len, data_len);
                Out_Buff.len += (UInt16)data_len;
            }

            len_buff = BitConverter.GetBytes(Out_Buff.len);
            Out_Buff.buff[6] = len_buff[0];
            Out_Buff.buff[7] = len_buff[1];

            return Out_Buff; 
        }

        //升级服务器版本查询包
        public static SEND_BUFF Creat_UpdateProtocolAsk_Pack(byte[] cid,String sdp_info)
        {
            // Shortest request: the 8-byte header and sdp_info with its zero byte, with no random
            // value.
            SEND_BUFF Out_Buff = new SEND_BUFF();
            Out_Buff.buff = new byte[1500];
            Out_Buff.len = 0;

            Array.Copy(cid, 0, Out_Buff.buff, 0, 4);
            Out_Buff.len += 4;

            Out_Buff.buff[Out_Buff.len++] = (byte)FUNC_CODE.FUNC_PROTOCOL_DETECT;
            Out_Buff.buff[Out_Buff.len++] = (byte)(PROTOCOL_DETECT_COMMON.CMD_PROTOCOL_ASK);
            Out_Buff.len += 2;


            sdp_info = sdp_info + '\0';
            byte[] info_buff = ASCIIEncoding.ASCII.GetBytes(sdp_info);

            Array.Copy(info_buff, 0, Out_Buff.buff, Out_Buff.len, info_buff.Length);
            Out_Buff.len += (UInt16)info_buff.Length;

            byte[] len_buff = BitConverter.GetBytes(Out_Buff.len);
            Out_Buff.buff[6] = len_buff[0];
            Out_Buff.buff[7] = len_buff[1];

            return Out_Buff; 
       
        }

        //升级启动协议包
        public static SEND_BUFF Creat_UpdateStartAsk_Pack(byte[] cid,byte[] dest_addr,String dev_model,String version)
        {
            // Fixed part is the 24-byte header, 6 bytes of dest_addr and the 50-byte model field.
            // A version "1.0" (4 bytes with its zero) therefore gives length 84.
            String[] GUID = Guid.NewGuid().ToString().Split('-');
            UInt64 Random_Num = UInt64.Parse(GUID[3] + GUID[4], System.Globalization.NumberStyles.AllowHexSpecifier);

            SEND_BUFF Out_Buff = new SEND_BUFF();
            Out_Buff.buff = new byte[1500];
            Out_Buff.len = 0;

            Array.Copy(cid, 0, Out_Buff.buff, 0, 4);
            Out_Buff.len += 4;

            Out_Buff.buff[Out_Buff.len++] = (byte)FUNC_CODE.FUNC_UPDATE_MANAGE;
            Out_Buff.buff[Out_Buff.len++] = (byte)(UPDATE_MANAGE_COMMON.CMD_UPDATE_START_ASK);
            Out_Buff.len += 2;

            byte[] guild = BitConverter.GetBytes(Random_Num);
            Array.Copy(guild, 0, Out_Buff.buff, Out_Buff.len, 8);
            Out_Buff.len += 8;

            byte[] Encrypt_buff = UDP_Encrypt(guild);
            Array.Copy(Encrypt_buff, 0, Out_Buff.buff, Out_Buff.len, 8);
            Out_Buff.len += 8;

            // dest_addr must hold at least 6 bytes; exactly 6 are copied.
            Array.Copy(dest_addr, 0, Out_Buff.buff, Out_Buff.len, 6);
            Out_Buff.len += 6;

            dev_model = dev_model + '\0';
            byte[] model_buff = ASCIIEncoding.ASCII.GetBytes(dev_model);
            Array.Copy(model_buff, 0, Out_Buff.buff, Out_Buff.len, model_buff.Length);
            // The model field is fixed at 50 bytes: len moves by 50 whatever the string length,
            // and unused bytes stay zero from the new array. A model of 50 or more characters runs
            // into bytes that the next field then overwrites.
            Out_Buff.len += 50;


            version = version + '\0';
            byte[] version_buff = ASCIIEncoding.ASCII.GetBytes(version);
            Array.Copy(version_buff, 0, Out_Buff.buff, Out_Buff.len, version_buff.Length);
            Out_Buff.len += (UInt16)version_buff.Length;

            byte[] len_buff = BitConverter.GetBytes(Out_Buff.len);
            Out_Buff.buff[6] = len_buff[0];
            Out_Buff.buff[7] = len_buff[1];

            return Out_Buff; 
        }

        //升级结束协议包
        public static SEND_BUFF Creat_UpdateEndAsk_Pack(byte[] cid, byte[] dest_addr, String dev_model,UPDATE_FLAG flag, String version)
        {
            // Same layout as the start packet, with a one-byte flag between the model field and
            // the version, so version "1.0" gives 85.
            String[] GUID = Guid.NewGuid().ToString().Split('-');
            UInt64 Random_Num = UInt64.Parse(GUID[3] + GUID[4], System.Globalization.NumberStyles.AllowHexSpecifier);

            SEND_BUFF Out_Buff = new SEND_BUFF();
            Out_Buff.buff = new byte[1500];
            Out_Buff.len = 0;

            Array.Copy(cid, 0, Out_Buff.buff, 0, 4);
            Out_Buff.len += 4;

            Out_Buff.buff[Out_Buff.len++] = (byte)FUNC_CODE.FUNC_UPDATE_MANAGE;
            Out_Buff.buff[Out_Buff.len++] = (byte)(UPDATE_MANAGE_COMMON.CMD_UPDATE_END_ASK);
            Out_Buff.len += 2;

            byte[] guild = BitConverter.GetBytes(Random_Num);
            Array.Copy(guild, 0, Out_Buff.buff, Out_Buff.len, 8);
            Out_Buff.len += 8;

            byte[] Encrypt_buff = UDP_Encrypt(guild);
            Array.Copy(Encrypt_buff, 0, Out_Buff.buff, Out_Buff.len, 8);
            Out_Buff.len += 8;

            Array.Copy(dest_addr, 0, Out_Buff.buff, Out_Buff.len, 6);
            Out_Buff.len += 6;

            dev_model = dev_model + '\0';
            byte[] model_buff = ASCIIEncoding.ASCII.GetBytes(dev_model);
            Array.Copy(model_buff, 0, Out_Buff.buff, Out_Buff.len, model_buff.Length);
            Out_Buff.len += 50;

            // The flag sits at offset 80, after 24 header bytes, 6 address bytes and the 50-byte
            // model field.
            Out_Buff.buff[Out_Buff.len++] = (byte)flag;

            version = version + '\0';
            byte[] version_buff = ASCIIEncoding.ASCII.GetBytes(version);
            Array.Copy(version_buff, 0, Out_Buff.buff, Out_Buff.len, version_buff.Length);
            Out_Buff.len += (UInt16)version_buff.Length;

            byte[] len_buff = BitConverter.GetBytes(Out_Buff.len);
            Out_Buff.buff[6] = len_buff[0];
            Out_Buff.buff[7] = len_buff[1];

            return Out_Buff; 
        }

        //设备查询包
        public static SEND_BUFF Creat_DeviceSearch_Pack(byte[] cid, byte[] dest_addr, String dev_model,String filter_string)
        {
            // Search requests carry no random value: the 8-byte header, 6 bytes of dest_addr, the
            // 50-byte model field, then the filter string. A filter "A" gives 66 bytes.
            SEND_BUFF Out_Buff = new SEND_BUFF();
            Out_Buff.buff = new byte[1500];
            Out_Buff.len = 0;

            Array.Copy(cid, 0, Out_Buff.buff, 0, 4);
            Out_Buff.len += 4;

            Out_Buff.buff[Out_Buff.len++] = (byte)FUNC_CODE.FUNC_UPDATE_MANAGE;
            Out_Buff.buff[Out_Buff.len++] = (byte)(UPDATE_MANAGE_COMMON.CMD_SEARCH_ASK);
            Out_Buff.len += 2;

            Array.Copy(dest_addr, 0, Out_Buff.buff, Out_Buff.len, 6);
            Out_Buff.len += 6;

            dev_model = dev_model + '\0';
            byte[] model_buff = ASCIIEncoding.ASCII.GetBytes(dev_model);
            Array.Copy(model_buff, 0, Out_Buff.buff, Out_Buff.len, model_buff.Length);
            Out_Buff.len += 50;

            filter_string = filter_string + '\0';
            byte[] filter_buff = ASCIIEncoding.ASCII.GetBytes(filter_string);
            Array.Copy(filter_buff, 0, Out_Buff.buff, Out_Buff.len, filter_buff.Length);
            Out_Buff.len += (UInt16)filter_buff.Length;

            byte[] len_buff = BitConverter.GetBytes(Out_Buff.len);
            Out_Buff.buff[6] = len_buff[0];
            Out_Buff.buff[7] = len_buff[1];

            return Out_Buff; 
        }

        //更新设备进入升级模式或者退出升级模式
        public static SEND_BUFF Creat_UpdateDeveloperAsk_Pack(byte[] cid, byte[] dest_addr, String dev_model, DEVELOPER_CONTROL type, String sdp_info)
        {
            // Layout of Creat_UpdateEndAsk_Pack, with a DEVELOPER_CONTROL byte where the flag was
            // and sdp_info where the version was.
            String[] GUID = Guid.NewGuid().ToString().Split('-');
            UInt64 Random_Num = UInt64.Parse(GUID[3] + GUID[4], System.Globalization.NumberStyles.AllowHexSpecifier);

            SEND_BUFF Out_Buff = new SEND_BUFF();
            Out_Buff.buff = new byte[1500];
            Out_Buff.len = 0;

            Array.Copy(cid, 0, Out_Buff.buff, 0, 4);
            Out_Buff.len += 4;

            Out_Buff.buff[Out_Buff.len++] = (byte)FUNC_CODE.FUNC_UPDATE_MANAGE;
            Out_Buff.buff[Out_Buff.len++] = (byte)(UPDATE_MANAGE_COMMON.CMD_UPDATE_DEVELOPER_ASK);
            Out_Buff.len += 2;

            byte[] guild = BitConverter.GetBytes(Random_Num);
            Array.Copy(guild, 0, Out_Buff.buff, Out_Buff.len, 8);
            Out_Buff.len += 8;

            byte[] Encrypt_buff = UDP_Encrypt(guild);
            Array.Copy(Encrypt_buff, 0, Out_Buff.buff, Out_Buff.len, 8);
            Out_Buff.len += 8;

            Array.Copy(dest_addr, 0, Out_Buff.buff, Out_Buff.len, 6);
            Out_Buff.len += 6;

            dev_model = dev_model + '\0';
            byte[] model_buff = ASCIIEncoding.ASCII.GetBytes(dev_model);
            Array.Copy(model_buff, 0, Out_Buff.buff, Out_Buff.len, model_buff.Length);
            Out_Buff.len += 50;

            // Whether to enter or leave the mode is one byte at offset 80, just after the model
            // field.
            Out_Buff.buff[Out_Buff.len++] = (byte)type;

            sdp_info = sdp_info + '\0';
            byte[] info_buff = ASCIIEncoding.ASCII.GetBytes(sdp_info);
            Array.Copy(info_buff, 0, Out_Buff.buff, Out_Buff.len, info_buff.Length);
            Out_Buff.len += (UInt16)info_buff.Length;

            byte[] len_buff = BitConverter.GetBytes(Out_Buff.len);
            Out_Buff.buff[6] = len_buff[0];
            Out_Buff.buff[7] = len_buff[1];

            return Out_Buff; 
        }

    }
}

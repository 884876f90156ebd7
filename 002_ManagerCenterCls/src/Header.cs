/*
 * Converts device IDs to IPv4 bytes and builds the fixed 42-byte header for packets sent to
 * devices. The two BCD helpers handle the packed-decimal ID digits. CommonDataHead fills the
 * header from the shared prefix, a per-call random code and the factory string.
 */
using System;
using System.Text;

namespace ManagerCenter
{
    /// <summary>
    /// 设备ID与IP的转换，以及发往设备的数据包头
    /// </summary>
    public class Header
    {
        /// <summary>
        /// 公共包头
        /// </summary>
        public static byte[] PublicHead = new byte[10] { 0x47, 0x56, 0x53, 0x47, 0x56, 0x53, 0xa5, 0xa5, 0xa5, 0xa5 };

        /// <summary>
        /// 厂家码，与 GalvaNo.UpdateProtocol.CommandHead.FactoryNum 相同
        /// </summary>
        private static string FactoryNum = "XXX&YYY\0";

        /// <summary>
        /// 十进制转BCD码，例如 12 转为 0x12
        /// </summary>
        public static Int16 IntToBCD(Int16 value)
        {
            // To turn 12 into 0x12, the first pass ORs 2 at shift 0 and the second ORs 1 at shift
            // 4. A value of 0 or below skips the loop and returns 0.
            int result = 0;
            for (int shift = 0; value > 0; shift += 4)
            {
                result |= (value % 10) << shift;
                value /= 10;
            }
            return (Int16)result;
        }

        /// <summary>
        /// 设备ID转IP。ID为：类型、BCD栋号、BCD单元号、BCD楼层、BCD楼层内房号、No5。
        /// 原有的打包方式未知，这里采用简单的方式：10.栋.(单元*16+No5).(楼层*10+房号)。
        /// 仅当单元号和No5小于16、房号不大于9、楼层*10+房号不大于255（楼层不大于24，25层房号不大于5）时，
        /// 不同的装置得到不同的地址，并可由 Device.strIPtoEquip 还原。
        /// </summary>
        public static byte[] Change_IDToIP(byte[] id)
        {
            // ID bytes {type, 0x03, 0x02, 0x05, 0x02, 5} give 10.3.37.52. id[0] is not read, and
            // each sum is cut to its low byte.
            return new byte[4]
            {
                10,
                (byte)BCDToInt(id[1]),
                (byte)(BCDToInt(id[2]) * 16 + id[5]),
                (byte)(BCDToInt(id[3]) * 10 + BCDToInt(id[4]))
            };
        }

        private static int BCDToInt(byte bcd)
        {
            // 0x25 gives 2*10+5 = 25; nibbles above 9 are not checked.
            return (bcd >> 4) * 10 + (bcd & 0x0F);
        }

        /// <summary>
        /// 42字节的数据包头：公共包头、目的地址、源地址、随机码、密文、命令（funCode、commandCode）、数据长度（totalLen - 42，低字节在前）
        /// </summary>
        public byte[] CommonDataHead(byte[] dest_addr, int funCode, int commandCode, short totalLen)
        {
            byte[] head = new byte[42];
            byte[] randomCode = new byte[8];
            byte[] factoryNumBytes = Encoding.ASCII.GetBytes(FactoryNum);
            new Random().NextBytes(randomCode);
            Array.Copy(PublicHead, 0, head, 0, 10);
            Array.Copy(dest_addr, 0, head, 10, 6);
            Array.Copy(randomCode, 0, head, 22, 8);
            for (int i = 0; i < 8; i++)
            {
                // Each random byte is shifted left, cut to a byte and XORed with the factory bytes
                // taken in reverse order. FactoryNum must therefore encode to at least 8 bytes.
                head[30 + i] = (byte)((randomCode[i] << 1) ^ factoryNumBytes[7 - i]);
            }
            head[38] = (byte)funCode;
            head[39] = (byte)commandCode;
            // Gives the length of the data after the header, low byte first: a totalLen of 50
            // gives 8 and 0.
            head[40] = (byte)(totalLen - 42);
            head[41] = (byte)((totalLen - 42) >> 8);
            return head;
        }
    }
}

/*
 * Builds and parses the update protocol's fixed header: a ten-byte leading block, six-byte
 * destination and source addresses, an eight-byte random code, an eight-byte cipher derived from
 * that code, a two-byte command and a two-byte data length. Each read of udpHeadByte writes the
 * fields in that order and makes a new random code and cipher. The byte-array constructor reads a
 * received header back in the same order.
 */
using System;
using System.Text;
using System.IO;


namespace GalvaNo.UpdateProtocol
{
    public class CommandHead
    {
        //添加命令
        public int command
        {
            // The command is stored big-endian in commandCode, so {0x01, 0x02} reads as 0x0102 =
            // 258. The setter keeps only the low 16 bits of value and writes the high byte first.
            get { return (this.commandCode[0] << 8) + this.commandCode[1]; }
            set
            {
                this.commandCode[0] = (byte)(value >> 8);
                this.commandCode[1] = (byte)value;
            }
        }

        //产生随机数
        private byte[] BulidRandomCode()
        {
            // Each random byte is in 0..49. The bytes go into the randomCode field itself, so
            // BulidCipher, called right after this in udpHeadByte, reads the same code.
            Random rd = new Random();
            for (int i = 0; i < this.randomCode.Length; i++)
            {
                this.randomCode[i] = (byte)rd.Next(0, 50);
            }
            return this.randomCode;
        }

        /// <summary>
        /// XORs each random byte, doubled by the shift, with the FactoryNum byte at the mirrored
        /// position: randomCode[0] = 3 becomes 6 XOR factoryNumBytes[7]. FactoryNum must encode to
        /// at least eight ASCII bytes or the indexing throws.
        /// </summary>
        private byte[] BulidCipher()
        {
            byte[] factoryNumBytes = new byte[8];
            factoryNumBytes = Encoding.ASCII.GetBytes(FactoryNum);
            for (int i = 0; i < 8; i++)
            {
                this.cipher[i] = (byte)((this.randomCode[i] << 1) ^ (factoryNumBytes[7 - i]));
            }
            return this.cipher;
        }

        /// <summary>
        /// Computes the same bytes as BulidCipher from a caller-supplied code, so the cipher for a
        /// received randomCode can be recomputed without an instance. randomCode needs at least
        /// eight bytes.
        /// </summary>
        public static byte[] GetCipher(byte[] randomCode)
        {
            byte[] factoryNumBytes = new byte[8];
            factoryNumBytes = Encoding.ASCII.GetBytes(FactoryNum);
            byte[] cipher = new byte[8];
            for (int i = 0; i < 8; i++)
            {
                cipher[i] = (byte)((randomCode[i] << 1) ^ (factoryNumBytes[7 - i]));
            }
            return cipher;
        }

        /// <summary>
        /// These arrays are public and can be replaced. headerLen and the parsing constructor
        /// follow whatever lengths they currently have.
        /// </summary>
        public byte[] PublicHead = new byte[10] { 0x47, 0x56, 0x53, 0x47, 0x56, 0x53, 0xa5, 0xa5, 0xa5, 0xa5 };
        public bool isHeadBulidByDat = false;
        public byte[] srcAddr = new byte[6];
        public byte[] dstAddr = new byte[6] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
        public byte[] commandCode = new byte[2];
        public byte[] randomCode = new byte[8];
        public byte[] cipher = new byte[8];
        byte[] datLen = new byte[2];

        /// <summary>
        /// 数据长 
        /// </summary>
        public int dataLen
        {
            // Unlike command, the length is little-endian: 300 is stored as {0x2C, 0x01} and read
            // back as (0x01 << 8) + 0x2C.
            get { return (this.datLen[1] << 8) + this.datLen[0]; }
            set
            {
                this.datLen[0] = (byte)value;
                this.datLen[1] = (byte)(value >> 8);
            }
        }

        public int headerLen
        {
            get
            {
                // With the default array sizes this is 10 + 6 + 6 + 8 + 8 + 2 + 2 = 42 bytes.
                return this.PublicHead.Length + this.srcAddr.Length + this.dstAddr.Length
                    + this.randomCode.Length + this.cipher.Length + this.commandCode.Length + this.datLen.Length;
            }
        }
       
        public byte[]  udpHeadByte
        {
            get 
            {
                // The destination is written before the source. Every read regenerates randomCode
                // and cipher, so two reads return different bytes.
                MemoryStream mstream = new MemoryStream();
                if (isHeadBulidByDat == true)
                {
                    mstream.Write(this.PublicHead, 0, this.PublicHead.Length);
                }
                else
                {
                    mstream.Write(this.PublicHead, 0, this.PublicHead.Length);
                }               
                mstream.Write(this.dstAddr, 0, this.dstAddr.Length);
                mstream.Write(this.srcAddr, 0, this.srcAddr.Length);
                mstream.Write(this.BulidRandomCode(), 0, this.randomCode.Length);
                mstream.Write(this.BulidCipher(), 0, this.cipher.Length);
                mstream.Write(this.commandCode, 0, this.commandCode.Length);
                mstream.Write(this.datLen, 0, this.datLen.Length);
                return mstream.ToArray();
            }
        }

        public static string FactoryNum = "XXX&YYY\0";
        /// <summary>
        /// 解析收到的数据
        /// </summary>
        public CommandHead(byte[] dat)
        {
            // Shorter input leaves every field at its default and isHeadBulidByDat false. Bytes
            // are copied into the existing arrays, so their lengths decide each field's width, and
            // anything after the header is ignored.
            if (dat.Length >= this.headerLen)
            {
                int i = 0;
                Array.Copy(dat, i, PublicHead, 0, PublicHead.Length);
                i += PublicHead.Length;
                Array.Copy(dat, i, dstAddr, 0, dstAddr.Length);
                i += dstAddr.Length;
                Array.Copy(dat, i,srcAddr,0, srcAddr.Length);
                i += srcAddr.Length;
                Array.Copy(dat, i, randomCode, 0, randomCode.Length);
                i += randomCode.Length;
                Array.Copy(dat, i, cipher, 0, cipher.Length);
                i += cipher.Length;
                Array.Copy(dat, i, commandCode, 0, commandCode.Length);
                i += commandCode.Length;
                Array.Copy(dat, i, datLen, 0, datLen.Length);
                i+=datLen.Length;
                isHeadBulidByDat = true;
            }
        }
        public CommandHead(){ }
    }
}

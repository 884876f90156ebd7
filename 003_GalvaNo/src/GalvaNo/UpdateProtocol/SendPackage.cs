/*
 * Extends Package with public fields for an IP endpoint, resend settings, a stop flag, a buffer
 * and ticks.
 */
using System.Net;
using ZalraTec;


namespace GalvaNo.UpdateProtocol
{
    internal class SendPackage : Package
    {
        public IPEndPoint dstPoint;
        public int reSendTimes;
        public int reSendCount;
        public int reSendSpanTicks;
        public bool autoStop;
        public byte[] packBuffer;
        public long ticks;

        /// <summary>
        /// Only passes data and both codes to the base, so every field here starts as null, zero or
        /// false.
        /// </summary>
        public SendPackage(byte[] data, int funCode, int commandCode)
            : base(data, funCode, commandCode)
        {

        }
    }
}

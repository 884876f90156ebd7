/*
 * Checks that Udp_Connect.creat_udp_pack sends to a loopback peer, and that a pack addressed by
 * host name is dropped while the next pack still goes out.
 */
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Tests
{
    // Udp_Connect's instant sends on loopback
    public class UdpConnectTests
    {
        [Fact]
        public void InstantPackToANameIsDropped_TheNextIsStillSent()
        {
            Udp_Connect udp = new Udp_Connect("127.0.0.1", 18320);
            using (UdpClient peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 18321)))
            {
                peer.Client.ReceiveTimeout = 5000;
                udp.creat_udp_pack("localhost", 18321, new byte[] { 1 }, 1);
                udp.creat_udp_pack("127.0.0.1", 18321, new byte[] { 2 }, 1);
                IPEndPoint from = null;
                // Only the second byte arrives; with a 5 s timeout, Receive throws instead of
                // hanging.
                Assert.Equal(new byte[] { 2 }, peer.Receive(ref from));
            }
            udp.close();
        }
    }
}

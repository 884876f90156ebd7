/*
 * Tests the tool's resource push to a device on port 8300, developer-mode control,
 * ZalraTec.ResourceClient and CommandClient, and JpegConvert. Push subscribes to the manager's
 * resource event, sets MainForm.current_device and sends ResourceAsk; when the device answers,
 * MainForm.push_resource sends the picture and completes the returned task. Picture writes a noise
 * PNG to shrink, and Jpeg reads a result back as {width, height, byte length, 1 if JPEG}. The
 * tests compare every item but the length and check the length against a range. Ends reads a
 * private Thread field by reflection to see whether a closed object's worker stopped.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalvaNo;
using GalvaNo.UpdateProtocol;
using ManagerCenter;
using ResConvert;
using VS802_Update;
using VS802_Update.Cls;
using Xunit;
using ZalraTec;

namespace Tests
{
    // Developer mode, resource push (port 8300) and ZalraTec.ResourceClient against the device stand-in; JpegConvert
    public partial class DeviceTests
    {
        static readonly byte[] Addr = { 0x61, 0x01, 0x02, 0x02, 0x01, 0x00 };     // the stand-in's Addr in device.txt
        static readonly IPEndPoint DevResource = new IPEndPoint(IPAddress.Parse(Dev ?? "0.0.0.0"), 8300);
        ResourceClient client;

        // a picture of noise, large before it is shrunk
        string Picture(int w, int h)
        {
            Directory.CreateDirectory(root);
            string path = Path.Combine(root, "picture.png");
            using (Bitmap b = new Bitmap(w, h, PixelFormat.Format24bppRgb))
            {
                BitmapData d = b.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, b.PixelFormat);
                // Stride covers the padding of each row, so all stride*h bytes are filled; a 24bpp
                // row of 1600 pixels takes 4800 bytes and one of 100 pixels takes 300.
                Marshal.Copy(Bytes(d.Stride * h), 0, d.Scan0, d.Stride * h);
                // The bits are unlocked before Save, which needs the bitmap unlocked.
                b.UnlockBits(d);
                b.Save(path, ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// The using block disposes the image, so Image.FromFile lets go of the file once the four
        /// values are read.
        /// </summary>
        static int[] Jpeg(string path)
        {
            using (Image image = Image.FromFile(path))
                return new[] { image.Width, image.Height, (int)new FileInfo(path).Length, image.RawFormat.Equals(ImageFormat.Jpeg) ? 1 : 0 };
        }

        static bool Ends(object owner, string thread)
        {
            // Join(2000) returns false if the thread is still running after 2 seconds; a wrong
            // field name makes GetField return null and the call throw.
            return ((Thread)owner.GetType().GetField(thread, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner)).Join(2000);
        }

        // runs what it is given at once, and keeps what that throws
        class Catching : SynchronizationContext
        {
            public Exception thrown;
            public readonly ManualResetEventSlim ended = new ManualResetEventSlim();
            /// <summary>
            /// Post runs the callback at once on the posting thread and stores its exception, so an
            /// async void method that fails under this context records the error instead of
            /// crashing the process.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { try { d(state); } catch (Exception e) { thrown = e; } }
            /// <summary>
            /// An async void method started under this context reports its end here, whether it
            /// finished or threw.
            /// </summary>
            public override void OperationCompleted() { ended.Set(); }
        }

        bool Developer(string password, byte[] addr, Protocol.DEVELOPER_CONTROL type)
        {
            var done = new TaskCompletionSource<bool>();
            // The call must return true, meaning the request went out; the callback counts only an
            // ok answer of the same control type.
            Assert.True(manage.Developer_Control("admin", password, "VS802", Dev, addr, type, (ip, a, t, ok) => done.TrySetResult(ok && t == type)));
            return Await(done);
        }

        // as the window does: ask, and on the device's answer push the picture by MainForm.push_resource
        TaskCompletionSource<bool> Push(ResourceClient.ResourceType type, string picture)
        {
            var done = new TaskCompletionSource<bool>();
            // The handler is added before the ask, so an early answer is not missed; it is never
            // removed, and progress reports are ignored.
            manage.event_rec_resource += (ip, buff, len, sta) =>
                MainForm.push_resource(manage, ip, sta, picture, (d, r) => done.TrySetResult(r == Protocol.FILE_FLAG.FILE_FLAG_OK), (d, p) => { });
            MainForm.current_device = new DEVICE_BASE_INFO { dest_ip = Dev, dest_addr = Addr };
            manage.push.ResourceAsk(DevResource, MainForm.current_device, type);
            // The task is returned unawaited, so a test that expects no push can simply drop it.
            return done;
        }

        [Fact]
        public void G5_DeveloperModeNeedsTheRightPassword_AnAskNoDeviceAnswersFailsAndFreesTheNext()
        {
            Start();
            // Addressed to another device address, the request gets no matching answer, so it
            // fails without blocking the requests after it.
            Assert.False(Developer("888888", new byte[6], Protocol.DEVELOPER_CONTROL.DEVELOPER_ENTER));
            Assert.True(Developer("888888", Addr, Protocol.DEVELOPER_CONTROL.DEVELOPER_ENTER));
            Assert.False(Developer("888", Addr, Protocol.DEVELOPER_CONTROL.DEVELOPER_EXITS));
            // Only the two addressed requests leave developer lines in the log: the wrong password
            // on exit is refused.
            Until(() => Lines().Where(l => l.StartsWith("developer")).SequenceEqual(new[] { "developer enter ok", "developer exit refused" }));
        }

        [Fact]
        public void G6_PushedPictureArrivesUnderFilePathAsAJpegOfTheAskedSizeUnderSizeMax()
        {
            // The device asks for a 480x272 picture of at most 30000 bytes under 1:res/saver.jpg,
            // which lands at root/1/res/saver.jpg.
            Start("ScreenSaver=2 1:res/saver.jpg 480;272 30000");
            Assert.True(Await(Push(ResourceClient.ResourceType.ScreenSaver, Picture(1600, 1200))));
            int[] jpeg = Jpeg(root + "/1/res/saver.jpg");
            // Index 2, the file length, is skipped here and range-checked below.
            Assert.Equal(new[] { 480, 272, 1 }, jpeg.Where((v, i) => i != 2));
            Assert.InRange(jpeg[2], 1, 30000);
            Assert.Contains(Lines(), l => l.StartsWith("resource 2011 CID:") && l.EndsWith(" Answer:Start"));
        }

        [Fact]
        public void G6_AnAskNobodyAnswersDropsItsOwnStateNotTheOneAskedAfterIt()
        {
            Udp_Connect udp = new Udp_Connect("127.0.0.1", 18310);     // asks go to 127.0.0.1:8300, where nobody listens
            PushResource push = new PushResource(udp);
            DEVICE_BASE_INFO device = new DEVICE_BASE_INFO { dest_ip = "127.0.0.1", dest_addr = Addr };
            // cid is read before asking: the first ask should take this value and the second first
            // + 1.
            int first = PushResource.cid;
            push.ResourceAsk(new IPEndPoint(IPAddress.Loopback, 8300), device, ResourceClient.ResourceType.Logo);
            Thread.Sleep(1000);
            push.ResourceAsk(new IPEndPoint(IPAddress.Loopback, 8300), device, ResourceClient.ResourceType.Logo);
            Thread.Sleep(1000);     // the first has timed out (1.5 s), the second waits until 2.5 s
            udp.close();
            // The timed-out state is gone while the later one, still waiting, is kept.
            Assert.Null(push.GetStateByCid(first));
            Assert.NotNull(push.GetStateByCid(first + 1));
        }

        [Fact]
        public void UnsupportedFormatIsAnsweredNoSupportAndNothingSent_PushResourceSendReachesTheDevice()
        {
            Start("Format=YUV420");
            // The device supports only YUV420, so it answers NoSupport and no picture should
            // follow.
            Push(ResourceClient.ResourceType.Logo, Picture(100, 100));
            Until(() => Lines().Any(l => l.StartsWith("resource 2011 CID:") && l.EndsWith(" Answer:NoSupport")));
            // After one second, a late Start answer or a stored file would already show in the
            // log.
            Thread.Sleep(1000);
            Assert.DoesNotContain(Lines(), l => l.EndsWith("Answer:Start") || l.StartsWith("stored"));

            manage.push.SetLocalAddr(new byte[6]);
            // A raw 0x2010 packet with a NUL-terminated ASCII body goes straight to port 8300; the
            // device logs the body without the NUL.
            manage.push.Send(DevResource, Addr, 0x2010, Encoding.ASCII.GetBytes("CID:99 ResourceType:Logo\0"));
            Until(() => Lines().Contains("resource 2010 CID:99 ResourceType:Logo"));
        }

        [Fact]
        public void G8_ResourceClientTakesAnswersInItsOwnCipherOnly_AndAnswersWithTheStateCommand()
        {
            Start();
            manage.udp_connect.close();     // ResourceClient binds 8300 itself
            manage.udp_connect2.close();
            manage = null;
            client = new ResourceClient(Header.PublicHead, new byte[6]);
            // first in the queue: an answer to the coming ask (its first CID) in the tool's cipher, not the client's
            byte[] data = Encoding.ASCII.GetBytes("CID:1 FORMAT:JPEG;YUV422 RESOLUTION:8;8 FILEPATH:x FILEID:1 SIZEMAX:9\0");
            // The length field counts the body plus 42 header bytes, and the header comes from a
            // default Header rather than PublicHead.
            byte[] wrong = new Header().CommonDataHead(new byte[6], 0x20, 0x90, (short)(data.Length + 42)).Concat(data).ToArray();
            // GALVA_TOOL_IP must be set, or IPAddress.Parse gets null and throws.
            new UdpClient().Send(wrong, wrong.Length, new IPEndPoint(IPAddress.Parse(Environment.GetEnvironmentVariable("GALVA_TOOL_IP")), 8300));
            client.ResourceAsk(DevResource, Addr, ResourceClient.ResourceType.Logo);
            // The packet in the wrong cipher is read first and gives null rather than a state.
            Assert.Null(client.Receive());

            // The next Receive is the device's real answer, with the values the device sends for
            // Logo.
            ResourceClient.ResourceState sta = client.Receive();
            Assert.Equal(new object[] { 1, "1:res/logo.jpg", 1, 240, 80, 20000 },
                new object[] { sta.CID, sta.FilePath, sta.FileId, sta.Resolution.w, sta.Resolution.h, sta.SizeMax });
            // Answering Busy by CID must reach the device as a 2011 state command.
            client.ResourceSendState(DevResource, Addr, sta.CID, ResourceClient.ResourceStateType.Busy);
            Until(() => Lines().Contains("resource 2011 CID:1 Answer:Busy"));
        }

        [Fact]
        public void G8_CommandClientReceivesPacketAfterPacket()
        {
            CommandClient commands = new CommandClient(18330, Header.PublicHead);
            using (UdpClient peer = new UdpClient())
            {
                IPEndPoint from = null;
                int n = 0;
                // Each round sends one 42-byte packet and then receives it, 10000 times; n is
                // shared, so a hang shows how far it got.
                Thread reading = new Thread(() =>
                {
                    for (; n < 10000; n++)
                    {
                        peer.Send(new byte[42], 42, new IPEndPoint(IPAddress.Loopback, 18330));
                        commands.Receive(ref from);
                    }
                }) { IsBackground = true };
                reading.Start();
                // The thread is a background one, so a Receive that never returns fails the join
                // after 10 s without keeping the process alive.
                Assert.True(reading.Join(10000), "no receive after packet " + n);
            }
            commands.Close();
        }

        [Fact]
        public void G8_ClosedResourceClientEndsItsThreads_AlsoWhileAnotherSocketListensOnItsPort()
        {
            using (new UdpClient(new IPEndPoint(IPAddress.Loopback, 8300)))
            {
                client = new ResourceClient(Header.PublicHead, new byte[6]);
                // Close runs on its own thread while another socket holds port 8300, so a Close
                // that hangs fails after 5 s.
                Thread closing = new Thread(client.Close) { IsBackground = true };
                closing.Start();
                Assert.True(closing.Join(5000));
            }
            // Because of &&, the command client's sender is checked only after the state thread
            // has ended.
            Assert.True(Ends(client, "staThread") && Ends(client.commandClient, "threadSender"));
            client = null;
        }

        [Fact]
        public void G9_SaveToJpegAsyncBringsALargePictureUnderTheLimitThenCallsItsFinishHandler()
        {
            string picture = Picture(2000, 1500);
            var done = new TaskCompletionSource<Stream>();
            // The handler is static and set before the call; it should receive the very stream
            // passed in.
            JpegConvert.convertJpegFinishHandler = s => done.TrySetResult(s);
            using (FileStream fs = File.Create(root + "/out.jpg"))
            {
                JpegConvert.SaveToJpegAsync(picture, fs, 1024, 768, 150000);
                Assert.Same(fs, Await(done));
            }
            int[] jpeg = Jpeg(root + "/out.jpg");
            Assert.Equal(new[] { 1024, 768, 1 }, jpeg.Where((v, i) => i != 2));
            // A length of at least half the 150000 limit shows the picture was brought just under
            // the limit rather than far below it.
            Assert.InRange(jpeg[2], 75000, 150000);

            // no picture there: nothing is thrown past the method, and the finish handler is not called
            bool finished = false;
            JpegConvert.convertJpegFinishHandler = s => finished = true;
            Catching context = new Catching();
            SynchronizationContext old = SynchronizationContext.Current;
            // Catching is current when SaveToJpegAsync starts, so an async void body takes it as
            // its context.
            SynchronizationContext.SetSynchronizationContext(context);
            using (FileStream fs = File.Create(root + "/none.jpg"))
            {
                JpegConvert.SaveToJpegAsync(root + "/none.png", fs, 10, 10, 1000);
                // The old context comes back right after the call, before waiting, so the rest of
                // this thread does not run under Catching.
                SynchronizationContext.SetSynchronizationContext(old);
                Assert.True(context.ended.Wait(10000));
            }
            Assert.Null(context.thrown);
            Assert.False(finished);
        }
    }
}

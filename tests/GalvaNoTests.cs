/*
 * Tests the GalvaNo main window and the update protocol header. The first test starts the program
 * through its entry point. A one-shot Application.Idle handler inspects the first open form: it
 * collects the texts of its controls and checks through the kernel's UDP table that ports 16802
 * and 8300 are bound. It then closes the form. A second window is built in launch mode and closed
 * through its private FormClosed handler. After that, both ports must be free. The second test
 * builds a header with Header.CommonDataHead and parses it back with CommandHead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GalvaNo.UpdateProtocol;
using ManagerCenter;
using Xunit;

namespace Tests
{
    public class GalvaNoTests
    {
        // Mono binds with SO_REUSEADDR, so a second bind proves nothing: read the kernel's socket table
        static bool Bound(int port)
        {
            // The kernel lists each socket as hex address:port, with the loopback address in the
            // byte order used here. For example, port 8300 becomes "0100007F:206C". Contains
            // searches the whole file, not one column.
            return File.ReadAllText("/proc/net/udp").Contains(string.Format("0100007F:{0:X4}", port));
        }

        static IEnumerable<Control> All(Control c)
        {
            // Flattens the control tree depth first, with each control before its own children;
            // the root itself is not included.
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        [Fact]
        public void G1_MainWindowStartsOnLoopbackAndClosesCleanly()
        {
            // Set before the entry point runs, so the window should bind and show the loopback
            // address that the test checks at the end.
            Config.localIp = "127.0.0.1";
            List<string> texts = new List<string>();
            bool bound = false;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                // Unsubscribes first so that later idle events do not collect again or close a
                // second window.
                Application.Idle -= idle;
                Form form = Application.OpenForms[0];
                texts = All(form).Where(c => c is ButtonBase || c is Label || c is GroupBox).Select(c => c.Text).ToList();
                texts.Add(form.Text);
                // Read while the window is still open; the checks after the close expect both
                // ports to be released.
                bound = Bound(16802) && Bound(8300);
                form.Close();
            };
            Application.Idle += idle;
            // The handler is registered before this call, so it fires on the first idle event of
            // whatever message loop the entry point runs.
            typeof(GalvaNo.MainForm).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });

            // launch mode's language 0 builds the window with the English texts
            Config.PCUpdateFlag = true;
            Config.UpadateLanguage_type = 0;
            using (GalvaNo.MainForm launch = new GalvaNo.MainForm())
            {
                // Reset right after construction, so only the constructor sees launch mode and
                // later tests start in normal mode.
                Config.PCUpdateFlag = false;
                Assert.Contains("Search", All(launch).Select(c => c.Text));
                // This window is never shown, so it is never closed through the UI; invoking its
                // FormClosed handler directly gives the same release of ports, with the form as
                // sender and null event args.
                typeof(GalvaNo.MainForm).GetMethod("MainForm_FormClosed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(launch, new object[] { launch, null });
            }

            Assert.True(bound);
            Assert.False(Bound(16802) || Bound(8300));
            Assert.Contains("搜索", texts);
            Assert.Contains(texts, t => t.Contains("127.0.0.1"));
            // Every collected text, including the window title, must be non-empty and must not
            // start with "No id:".
            Assert.All(texts, t => Assert.False(string.IsNullOrEmpty(t) || t.StartsWith("No id:"), t));
        }

        [Fact]
        public void CommonDataHeadIsParsedBackByCommandHead()
        {
            byte[] addr = { 1, 2, 3, 4, 5, 6 };
            // The last argument is 42 + 9 = 51. The parser is expected to report a data length of
            // 9, so it subtracts 42 from the stored total.
            byte[] head = new Header().CommonDataHead(addr, 0x20, 0x11, 42 + 9);
            CommandHead parsed = new CommandHead(head);
            Assert.True(parsed.isHeadBulidByDat);
            Assert.Equal(Header.PublicHead, parsed.PublicHead);
            Assert.Equal(addr, parsed.dstAddr);
            // The two command bytes 0x20 and 0x11 read back as one value, with the first byte
            // high: 0x2011.
            Assert.Equal(0x2011, parsed.command);
            Assert.Equal(9, parsed.dataLen);
            Assert.Equal(CommandHead.GetCipher(parsed.randomCode), parsed.cipher);
            // A 41-byte array is expected not to be recognised as a header built from data.
            Assert.False(new CommandHead(new byte[41]).isHeadBulidByDat);
        }
    }
}

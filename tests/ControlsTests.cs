/*
 * Drives MyPage, MyDateTimePicker, RSImage and RSDevice as a user would. Child reads a private
 * child-control field by name, and Raise calls that child's protected On… method, which fires its
 * event to subscribers. Map tests use a blank 800x600 PNG with one Monitor marker with UID "A",
 * placed by rates in 1/10000ths of the image. Every test builds its own controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GarmeRix;
using ManagerCenter.Cls;
using ManagerCenter.Cls.MyControl;
using Xunit;

namespace Tests
{
    /// <summary>
    /// M14: the controls driven through their own child controls' events, as a click or key would.
    /// </summary>
    public class ControlsTests
    {
        /// <summary>
        /// Reads a private instance field by its exact name; if there is no such field, GetField
        /// returns null and the call throws, which fails the test.
        /// </summary>
        static T Child<T>(object control, string field)
        {
            return (T)control.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
        }

        /// <summary>
        /// Calls the protected On… method with the given arguments, firing the event just as a
        /// click or key press would.
        /// </summary>
        static void Raise(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        static string MapFile()
        {
            // The file name is fixed, so each call overwrites the same blank 800x600 image.
            string file = Path.Combine(Path.GetTempPath(), "controls_map_800x600.png");
            using (Bitmap bmp = new Bitmap(800, 600))
            {
                bmp.Save(file);
            }
            return file;
        }

        static RSImage MapWithMarker()
        {
            RSImage map = new RSImage { ImageFile = MapFile() };
            // At rates 2500 and 5000 the marker sits a quarter of the way across and halfway down
            // the image.
            RSDevice marker = new RSDevice(0) { DeviceType = DeviceType.Monitor, Tag = new Monitor { UID = "A", RateWidth = 2500, RateHeight = 5000 } };
            map.CTRAdd(marker);
            return map;
        }

        [Fact]
        public void M14_MyPage_PagesFromRecords_GotoAndArrowsRaiseOnlyOnChange()
        {
            MyPage pager = new MyPage { Numperpage = 10 };
            List<int> raised = new List<int>();
            pager.GotoEventWith += (p, page) => raised.Add(page);
            // At 10 per page, 0 records still give 1 page, 20 give 2, and 21 round up to 3.
            pager.totalrecord = 0;
            Assert.Equal(1, pager.totalpage);
            pager.totalrecord = 20;
            Assert.Equal(2, pager.totalpage);
            pager.totalrecord = 21;
            Assert.Equal(3, pager.totalpage);

            TextBox box = Child<TextBox>(pager, "searchtextBox");
            // Non-numeric text, page 0 and page 4 (beyond the 3 pages) are each expected to empty
            // the box without raising GotoEventWith.
            foreach (string text in new[] { "abc", "0", "4" })
            {
                box.Text = text;
                Raise(Child<Button>(pager, "btn_goto"), "OnClick", EventArgs.Empty);
                Assert.Equal("", box.Text);
            }
            Assert.Empty(raised);
            box.Text = "2";
            Raise(Child<Button>(pager, "btn_goto"), "OnClick", EventArgs.Empty);
            Assert.Equal(2, pager.currentpage);

            // first, first again, previous on page 1, next, last, next on the last page
            foreach (string arrow in new[] { "pic_firstpage", "pic_firstpage", "pic_prepage", "pic_nextpage", "pic_lastpage", "pic_nextpage" })
            {
                Raise(Child<PictureBox>(pager, arrow), "OnClick", EventArgs.Empty);
            }
            // Only changes raise: goto gives 2, first gives 1, the repeated first and previous on
            // page 1 give nothing, next gives 2, last gives 3, and next on page 3 gives nothing.
            Assert.Equal(new[] { 2, 1, 2, 3 }, raised);
            Assert.Equal(3, pager.currentpage);
            Assert.NotNull(Child<PictureBox>(pager, "pic_nextpage").Image);
        }

        [Fact]
        public void MyDateTimePicker_BackspaceClearsAndPickedDateIsTheValue()
        {
            MyDateTimePicker picker = new MyDateTimePicker { Value = new DateTime(2020, 1, 2) };
            TextBox box = Child<TextBox>(picker, "birthtextBox2");
            // '\b' is backspace; it is expected to clear both the nullable Value and the text.
            Raise(box, "OnKeyPress", new KeyPressEventArgs('\b'));
            Assert.Null(picker.Value);
            Assert.Equal("", box.Text);

            // Setting the inner DateTimePicker counts as a pick, and the text shows it as
            // yyyy-MM-dd.
            Child<DateTimePicker>(picker, "dateTimePicker1").Value = new DateTime(2021, 3, 4);
            Assert.Equal(new DateTime(2021, 3, 4), picker.Value.Value.Date);
            Assert.Equal("2021-03-04", box.Text);
            // A backspace followed by another key is expected to leave the picked date in Value.
            Raise(box, "OnKeyPress", new KeyPressEventArgs('\b'));
            Raise(box, "OnKeyPress", new KeyPressEventArgs('x'));
            Assert.Equal(new DateTime(2021, 3, 4), picker.Value.Value.Date);
        }

        [Fact]
        public void RSImage_MarkersFollowRatesOnZoom_FillProperSetsZoomStep_SetCenter()
        {
            RSImage map = MapWithMarker();
            Control marker = map.PicBox.Controls[0];
            // Zoom is in tenths: 15 scales 800x600 to 1200x900, and the marker goes to 2500/10000
            // of 1200 = 300 and 5000/10000 of 900 = 450.
            map.Zoom = 15;
            Assert.Equal(new Size(1200, 900), map.PicBox.Size);
            Assert.Equal(new Point(300, 450), marker.Location);

            map.SetCenter("A");
            Panel panel = Child<Panel>(map, "panel1");
            // Centring on UID "A" shifts Local so that the marker's point lands in the middle of
            // the panel.
            Assert.Equal(new Point(panel.Width / 2 - 300, panel.Height / 2 - 450), map.Local);

            // the 800 wide image shrinks to the panel (about 300 wide), shown as step 3 (value/10)
            map.FillProper();
            // Step 3 means a scale from 0.3 up to just under 0.4, so the panel is 240 to 319 wide;
            // the marker at a quarter of the width and half the height shows the image stretched
            // to fill the whole panel.
            Assert.InRange(panel.Width, 240, 319);
            Assert.Equal(3, map.Zoom);
            Assert.Equal(new Point(panel.Width / 4, panel.Height / 2), marker.Location);
        }

        [Fact]
        public void RSImage_FitAndActualSizeWithASchemeMarker()
        {
            RSImage map = MapWithMarker();
            // A second marker whose Tag is a Scheme rather than a Monitor, at the centre of the
            // image.
            map.CTRAdd(new RSDevice(0) { Tag = new Scheme { RateWidth = 5000, RateHeight = 5000 } });
            map.Zoom = 15;
            map.SetCenter("A");
            map.FillProper();
            // After FillProper the image starts at the panel's origin and the label shows the
            // panel size; after FillActual it shows the image's own 800x600.
            Assert.Equal(new Point(0, 0), map.Local);
            Panel panel = Child<Panel>(map, "panel1");
            Assert.Equal("W:" + panel.Width + ",H:" + panel.Height, Child<Label>(map, "lblPostion").Text);
            map.FillActual();
            Assert.Equal("W:800,H:600", Child<Label>(map, "lblPostion").Text);
        }

        [Fact]
        public void RSImage_ZoomStillWorksAfterAZoomBeforeAnyImage()
        {
            // Two ways to zoom before any image is loaded: a trackbar scroll and FillImage. After
            // either, a later Zoom = 15 must still give 1200x900.
            foreach (Action<RSImage> early in new Action<RSImage>[] { m => Raise(Child<TrackBar>(m, "trackBar1"), "OnScroll", EventArgs.Empty), m => m.FillImage(100, 100) })
            {
                RSImage map = new RSImage();
                early(map);
                map.ImageFile = MapFile();
                map.Zoom = 15;
                Assert.Equal(new Size(1200, 900), map.PicBox.Size);
            }
        }

        [Fact]
        public void RSDevice_TitleDoubleClickCyclesLayoutUnlessLocked()
        {
            RSDevice device = new RSDevice(0);
            int clicks = 0;
            device.Title_Click += (s, e) => clicks++;
            Label title = Child<Label>(device, "lblTitle");
            List<int> layouts = new List<int>();
            for (int i = 0; i < 4; i++)
            {
                Raise(title, "OnDoubleClick", EventArgs.Empty);
                layouts.Add(device.CDispModule);
            }
            // Four double-clicks cycle CDispModule through 1, 2 and 3 and back to 0, the layout
            // that is 100x32.
            Assert.Equal(new[] { 1, 2, 3, 0 }, layouts);
            Assert.Equal(new Size(100, 32), device.Size);

            PictureBox icon = Child<PictureBox>(device, "picBox");
            device.Locked = true;
            // While Locked, the layout stays at 0 and a left-button move leaves Location at (0,0),
            // while the Title_Click count reaches five, the number of double-clicks so far.
            Raise(title, "OnDoubleClick", EventArgs.Empty);
            Raise(icon, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 10, 10, 0));
            Assert.Equal(0, device.CDispModule);
            Assert.Equal(new Point(0, 0), device.Location);
            Assert.Equal(5, clicks);
            device.Locked = false;
            // Unlocked, the same left-button move at (10,10) takes the device from (0,0) to
            // (10,10).
            Raise(icon, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 10, 10, 0));
            Assert.Equal(new Point(10, 10), device.Location);
        }
    }
}

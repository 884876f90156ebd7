/*
 * Shows an image inside panel1 by painting it, stretched, onto the inner panel picBox, so picBox's
 * size is the zoom: trackBar1's value divided by 10 is the scale, with 10 meaning 1:1. Dragging
 * with the left button pans picBox within panel1, and FillImage keeps the point under the cursor
 * fixed as the size changes. RSDevice children of picBox are placed from the RateWidth and
 * RateHeight of the Scheme or Monitor in their Tag, as parts per 10000 of picBox's current size,
 * so each resize needs them repositioned. Drag events on panel1 are passed on to ImgDragEnter and
 * ImgDragDrop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using ManagerCenter.Cls;
namespace GarmeRix
{
    public partial class RSImage : UserControl
    {
        private string _ImageFile = "";
        Image Img;
        /// <summary>
        /// x and y hold the mouse-down point in picBox coordinates, the anchor for dragging.
        /// </summary>
        int x;
        int y;
        /// <summary>
        /// X and Y hold the last cursor position over picBox; FillImage overwrites them with the
        /// current one.
        /// </summary>
        int X = 0;
        int Y = 0;
        int _ZoomMax = 230;
        public delegate void DragEventHandler(object sender, DragEventArgs e);
        public event DragEventHandler ImgDragEnter = null;
        public event DragEventHandler ImgDragDrop = null;
        DateTime ScrollTime = DateTime.Now;
        bool Filling = false;
        /// <summary>
        /// Runing blocks reentry into both FillImage overloads while one is working.
        /// </summary>
        bool Runing = false;
        /// <summary>
        /// While this is false, trackBar1_Scroll skips its refill; FillProper clears it around its
        /// own write of trackBar1.Value.
        /// </summary>
        bool ScrollNo = true;
        public RSImage()
        {
            InitializeComponent();
        }
        public string ImageFile
        {
            get { return _ImageFile; }
            set
            {
                _ImageFile = value;
                // An empty name, or a path with no file behind it, only updates the stored name,
                // and the previous image stays shown.
                if (_ImageFile.Length > 0)
                {
                    if (System.IO.File.Exists(_ImageFile))
                    {
                        // Image.FromFile keeps the file open until the image is disposed, so the
                        // one it replaces is disposed here and the current one with the control.
                        // picBox takes the 1:1 size first because FillImage treats the current
                        // size as the size before zooming.
                        Image old = Img;
                        Img = Image.FromFile(_ImageFile);
                        if (old != null) old.Dispose();
                        picBox.Width = Img.Width;
                        picBox.Height = Img.Height;
                        FillImage();
                    }
                }
            }
        }
        private void panel1_DragDrop(object sender, DragEventArgs e)
        {
            if (ImgDragDrop != null) ImgDragDrop(sender, e);
        }

        private void panel1_DragEnter(object sender, DragEventArgs e)
        {
            if (ImgDragEnter != null) ImgDragEnter(sender, e);
        }
        public int PaddingLeft
        {
            get
            {
                // Screen X of picBox's left edge: panel1's origin converted to screen coordinates,
                // plus picBox's offset inside panel1, which goes negative when picBox is panned
                // left.
                return this.PointToScreen(panel1.Location).X + picBox.Location.X;
            }
        }
        public int PaddingTop
        {
            get
            {
                return this.PointToScreen(panel1.Location).Y + picBox.Location.Y;
            }
        }
        public Panel PicBox
        {
            get { return picBox; }
        }
        public int Zoom
        {
            get
            {
                return trackBar1.Value;
            }
            set
            {
                // Only values above Maximum are clamped. A value below the Minimum of 1 reaches
                // TrackBar.Value, which throws ArgumentOutOfRangeException. Unlike a scroll, this
                // path does not call ReBindCtr.
                if (value > trackBar1.Maximum) trackBar1.Value = trackBar1.Maximum;
                else trackBar1.Value = value;
                if (Img != null) FillImage();
            }
        }

        private void picBox_MouseDown(object sender, MouseEventArgs e)
        {
            x = e.X;
            y = e.Y;
        }
        public int ZoomMax
        {
            get
            { return _ZoomMax; }
            set { _ZoomMax = value; }
        }

        private void picBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The new top-left is the old one moved by how far the cursor has gone from the
                // mouse-down point.
                int locationX = picBox.Location.X + e.X - x;
                int locationY = picBox.Location.Y + e.Y - y;
                // Clamps so picBox leaves no gap inside panel1. With panel1 267 wide and picBox
                // 500, locationX stays within -233..0. When picBox is narrower than panel1, the
                // lower bound is positive and the next check pins it to 0.
                if (locationX < panel1.Width - picBox.Width)
                    locationX = panel1.Width - picBox.Width;
                if (locationX > 0)
                    locationX = 0;
                if (locationY < panel1.Height - picBox.Height)
                    locationY = panel1.Height - picBox.Height;
                if (locationY > 0)
                    locationY = 0;
                picBox.Location = new Point(locationX, locationY);
            }
            X = e.X;
            Y = e.Y;
        }



        private void picBox_DoubleClick(object sender, EventArgs e)
        {
            trackBar1.Focus();
        }

        public Point Local
        {
            get
            { return picBox.Location; }
            set { picBox.Location = value; }
        }
        public void FillImage()
        {
            // A call made while another is running returns at once.
            if (Runing) return;
            Runing = true;
            try
            {
                if (Img == null)
                {
                    Runing = false;
                    return;
                }
                int zoom = trackBar1.Value;
                int oldWidth = picBox.Width;
                int oldHeight = picBox.Height;
                Point location = picBox.Location;
                // The scale is zoom/10: an 800-wide image at value 15 becomes 1200 wide, and at
                // value 1 it becomes 80.
                picBox.Width = Convert.ToInt32(Img.Width * (Convert.ToSingle(zoom) / 10.0F));
                picBox.Height = Convert.ToInt32(Img.Height * (Convert.ToSingle(zoom) / 10.0F));
                // Cursor position relative to picBox, which has not moved yet, so this is the
                // point that was under the cursor before the resize.
                X = picBox.PointToClient(Control.MousePosition).X;
                Y = picBox.PointToClient(Control.MousePosition).Y;
                // When the cursor is past picBox's top-left, the shift is the growth times the
                // cursor's share of the old size. Old width 800, new 1200 and X 400 give 400*0.5 =
                // 200, so location.X drops by 200 and the pixel under the cursor stays put.
                // Otherwise half the growth is taken off, which keeps the centre fixed.
                if (X > 0 && Y > 0)
                {
                    location.X = location.X - Convert.ToInt32((picBox.Width - oldWidth) * (Convert.ToSingle(X) / Convert.ToSingle(oldWidth)));
                    location.Y = location.Y - Convert.ToInt32((picBox.Height - oldHeight) * (Convert.ToSingle(Y) / Convert.ToSingle(oldHeight)));
                }
                else
                {
                    location.X = location.X - (picBox.Width - oldWidth) / 2;
                    location.Y = location.Y - (picBox.Height - oldHeight) / 2;
                }
                picBox.Location = location;
                // Only RSDevice children are moved, and their Tag is read as a Scheme: RateWidth
                // 5000 on a 1200-wide picBox puts the marker at X 600.
                for (int i = 0; i < picBox.Controls.Count; i++)
                {
                    if (picBox.Controls[i] is RSDevice)
                    {
                        RSDevice ctr = (RSDevice)picBox.Controls[i];
                        Scheme scheme = (Scheme)ctr.Tag;
                        Point position = new Point();
                        position.X = picBox.Width * scheme.RateWidth / 10000;
                        position.Y = picBox.Height * scheme.RateHeight / 10000;
                        ctr.SetLocation(position);
                    }
                }
                lblPostion.Text = "W:" + picBox.Width.ToString() + ",H:" + picBox.Height.ToString();
            }
            catch
            {
            }
            // Cleared after the catch, so an exception inside does not leave FillImage blocked.
            Runing = false;
        }
        public void FillImage(int Width,int Height)
        {
            if (Runing) return;
            Runing = true;
            try
            {
                if (Img == null)
                {
                    Runing = false;
                    return;
                }
                // Sets the exact size given, without keeping the aspect ratio or the cursor
                // anchor, then returns picBox to the top-left of panel1; trackBar1 is left
                // unchanged.
                picBox.Width = Width;
                picBox.Height = Height;
                for (int i = 0; i < picBox.Controls.Count; i++)
                {
                    if (picBox.Controls[i] is RSDevice)
                    {
                        RSDevice ctr = (RSDevice)picBox.Controls[i];
                        Scheme scheme = (Scheme)ctr.Tag;
                        Point position = new Point();
                        position.X = picBox.Width * scheme.RateWidth / 10000;
                        position.Y = picBox.Height * scheme.RateHeight / 10000;
                        ctr.SetLocation(position);
                    }
                }
                picBox.Location =new Point(0,0);
                lblPostion.Text = "W:" + picBox.Width.ToString() + ",H:" + picBox.Height.ToString();
            }
            catch
            {
            }
            Runing = false;
        }
        public void SetCenter(string UID)
        {
            // Hidden while the markers and picBox are moved, so the steps are not drawn one by
            // one.
            this.Visible = false;
            for (int i = 0; i < picBox.Controls.Count; i++)
            {
                if (picBox.Controls[i] is RSDevice)
                {
                    RSDevice ctr = (RSDevice)picBox.Controls[i];
                    if (ctr.DeviceType == DeviceType.Monitor)
                    {
                        Monitor monitor = (Monitor)ctr.Tag;
                        // Puts the matching monitor's point at the centre of panel1. A marker at
                        // (600, 300) in a 267 by 261 panel gives picBox the location (-467, -170),
                        // with no clamping to the panel edges.
                        if (monitor.UID == UID)
                        {
                            Point position = new Point();
                            position.X = picBox.Width * monitor.RateWidth / 10000;
                            position.Y = picBox.Height * monitor.RateHeight / 10000;
                            picBox.Location = new Point(position.X * -1 + panel1.Width / 2, position.Y * -1 + panel1.Height / 2);
                            ctr.Animal();
                        }
                        // Every Monitor marker is made visible, whether it matches or not.
                        if (!ctr.Visible)
                        {
                            ctr.Visible = true;
                        }
                    }
                }
            }
            this.Visible = true;
        }
        public void ReDraw(Graphics g)
        {
            if (Img != null)
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // The image is drawn stretched to picBox's size, which is how the zoom shows;
                // picBox_Paint calls this on each repaint.
                g.DrawImage(Img, 0, 0, picBox.Width, picBox.Height);
            }
        }
        public void LoadDefault()
        {
            // Centres picBox in panel1; a picBox larger than panel1 gets a negative location.
            picBox.Location = new Point((panel1.Width - picBox.Width) / 2, (panel1.Height - picBox.Height) / 2);
        }

        private void trackBar1_Scroll(object sender, EventArgs e)
        {

            if (ScrollNo)
            {
                // Resizes first, then ReBindCtr places Monitor markers from their Monitor tag as
                // well as the scheme markers.
                FillImage();
                ReBindCtr();
            }
        }
        public void CTRClear()
        {
            // Backwards, since Dispose takes the marker out of picBox.Controls.
            for (int i = picBox.Controls.Count - 1; i >= 0; i--)
            {
                if (picBox.Controls[i] is RSDevice)
                {
                    RSDevice ctr = (RSDevice)picBox.Controls[i];
                    ctr.Dispose();
                }
            }
            // Clear then removes whatever non-RSDevice children are left.
            picBox.Controls.Clear();
        }
        public void CTRAdd(Control ctl)
        {
            picBox.Controls.Add(ctl);
        }
        public void ReBindCtr()
        {
            // Each child of picBox is cast to RSDevice without a type check, so this expects every
            // child to be an RSDevice.
            for (int i = 0; i < picBox.Controls.Count; i++)
            {                
                RSDevice ctr = (RSDevice)picBox.Controls[i];
                // The Tag's type follows DeviceType: Monitor for monitors and Scheme for
                // everything else, both read as parts per 10000 of picBox's size.
                if (ctr.DeviceType == DeviceType.Monitor)
                {
                    Monitor monitor = (Monitor)ctr.Tag;
                    Point position = new Point();
                    position.X = monitor.RateWidth * picBox.Width / 10000;
                    position.Y = monitor.RateHeight * picBox.Height / 10000;
                    ctr.SetLocation(position);
                }
                else
                {
                    Scheme scheme = (Scheme)ctr.Tag;
                    Point position = new Point();
                    position.X = scheme.RateWidth * picBox.Width / 10000;
                    position.Y = scheme.RateHeight * picBox.Height / 10000;
                    ctr.SetLocation(position);
                }
            }
            // Refresh repaints picBox and its markers right away.
            picBox.Refresh();
        }
        public void FillProper()
        {
            // Stretches picBox to exactly fill panel1, so the image's aspect ratio can change.
            FillImage(panel1.Width, panel1.Height);
            // Panel 267 and image 800 give 3, the 30% step below the fitted size. Any result of 0
            // becomes 1.
            int zoom = panel1.Width * 10 / Img.Width;
            if (zoom == 0) zoom = 1;
            // Keeps trackBar1_Scroll from refilling while the slider is set to match the fitted
            // size, with the value capped at Maximum, 15.
            ScrollNo = false;
            if (zoom > trackBar1.Maximum) zoom = trackBar1.Maximum;
            trackBar1.Value = zoom;
            ScrollNo = true;
            ReBindCtr();
        }
        public void FillActual()
        {
            if (Img == null)
            {
                return;
            }
            // Shows the image at 1:1 from the top-left; trackBar1 keeps whatever value it had.
            picBox.Location = new Point(0, 0);
            FillImage(Img.Width, Img.Height);
            ReBindCtr();
        }
        private void timer1_Tick(object sender, EventArgs e)
        {
        }

        private void picBox_MouseUp(object sender, MouseEventArgs e)
        {
        }

        private void picBox_Paint(object sender, PaintEventArgs e)
        {
            ReDraw(e.Graphics);
        }
    }
}

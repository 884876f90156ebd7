/*
 * Draws a movable device marker made of a 32x32 picture box and a title label, and lets a
 * container place, drag, relayout and flash it. The constructor builds both child controls and
 * calls LoadModule, which arranges the icon and title in one of four layouts around the stored
 * anchor point CLocaltion. Dragging the picture box and calling SetLocation both move the control
 * and overwrite CLocaltion, so later layout changes start from the last placed position.
 * Double-clicking the title cycles the layout unless Locked is set. Animal starts the designer's
 * 500 ms timer, whose ticks alternate the title background between RoyalBlue and LColor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace GarmeRix
{
    /// <summary>
    /// 通用设备控件
    /// </summary>

    public partial class RSDevice : UserControl
    {
        /// <summary>
        ///  自定义点击事件委托
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ClickEventHandler(object sender, EventArgs e);
        /// <summary>
        /// 自定义MouseUp事件委托
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void MouseUpEventHandler(object sender, MouseEventArgs e);
        /// <summary>
        /// 自定义事件--设备单击
        /// </summary>
        public event MouseUpEventHandler Device_MouseUp;
        /// <summary>
        /// 自定义事件--设备双击
        /// </summary>
        public event ClickEventHandler Device_Click;
        /// <summary>
        /// 自定义事件--标题双击
        /// </summary>
        public event ClickEventHandler Title_Click;
        /// <summary>
        /// 自定义事件--标题单击
        /// </summary>
        public event ClickEventHandler Link_Click;
        /// <summary>
        /// 定位图片文件全名
        /// </summary>
        public string ImageFile
        {
            get { return _ImageFile; }
            // A non-empty path loads the image into the picture box when the file exists and
            // otherwise shows a message box; an empty string is stored without touching the
            // current image.
            set
            {
                _ImageFile = value;
                if (_ImageFile.Length > 0)
                {
                    if (File.Exists(_ImageFile))
                    {
                        picBox.Load(_ImageFile);
                    }
                    else
                    {
                        MessageBox.Show("图标文件不存在！\n" + _ImageFile);
                    }
                }
            }
        }
        /// <summary>
        /// 设备标题
        /// </summary>
        public string Title
        {
            set { lblTitle.Text = value; }
        }
        /// <summary>
        /// 图标背景颜色
        /// </summary>
        public Color PColor
        {
            get { return picBox.BackColor; }
            set { picBox.BackColor = value; }
        }
        /// <summary>
        /// 闪烁时的标题颜色
        /// </summary>
        public Color LColor
        {
            get { return _LColor; }
            set { _LColor = value; }
        }
        /// <summary>
        /// 显示或隐藏标题
        /// </summary>
        public bool ShowTitle
        {
            // Only false has an effect: the icon moves to the top-left, the title is hidden, the
            // control shrinks to 32x32, and the title text set so far becomes the icon's tooltip.
            set
            {
                if (value == true)
                {
                }
                else
                {
                    picBox.Location = new Point(0, 0);
                    lblTitle.Visible = false;
                    this.Width = 32;
                    this.Height = 32;
                    toolTip1.SetToolTip(picBox, lblTitle.Text);
                }
            }
        }
        /// <summary>
        /// 模块显示
        /// </summary>
        /// <param name="DispModule"></param>
        public void LoadModule(int DispModule)
        {
            // Stores the mode before laying out so lblTitle_DoubleClick can step on from it;
            // values other than 0 to 3 are stored but change no layout.
            CDispModule = DispModule;
            // Each mode puts the 32x32 icon and a 68-pixel title side by side, so the control is
            // 100x32 when horizontal and 32x100 when vertical.
            if (DispModule == 0)
            {
                this.lblTitle.TextAlign = ContentAlignment.MiddleCenter;
                this.picBox.Location = new Point(0, 0);
                this.lblTitle.Location = new Point(32, 0);
                this.lblTitle.Size = new Size(68, 32);
                this.Height = 32;
                this.Width = 100;
                this.Location = CLocaltion;
            }
            else if (DispModule == 1)
            {
                this.picBox.Location = new Point(0, 0);
                this.lblTitle.TextAlign = ContentAlignment.MiddleCenter;
                this.lblTitle.Location = new Point(0, 32);
                this.lblTitle.Size = new Size(32, 68);
                this.lblTitle.Name = "lblTitle";
                this.Height = 100;
                this.Width = 32;
                this.Location = CLocaltion;
            }
            else if (DispModule == 2)
            {
                // In mode 2 the title is left of the icon and CLocaltion becomes the control's
                // top-right corner: with CLocaltion at (200, 50) the control goes to (100, 50).
                this.picBox.Location = new Point(68, 0);
                this.lblTitle.TextAlign = ContentAlignment.MiddleCenter;
                this.lblTitle.Location = new Point(0, 0);
                this.lblTitle.Size = new Size(68, 32);
                this.lblTitle.Name = "lblTitle";
                this.Height = 32;
                this.Width = 100;
                this.Location = new Point(CLocaltion.X - this.Width, CLocaltion.Y);
            }
            else if (DispModule == 3)
            {
                // In mode 3 the title is above the icon and CLocaltion becomes the bottom-left
                // corner: with CLocaltion at (200, 150) the control goes to (200, 50).
                this.picBox.Location = new Point(0, 68);
                this.lblTitle.TextAlign = ContentAlignment.MiddleCenter;
                this.lblTitle.Location = new Point(0, 0);
                this.lblTitle.Size = new Size(32, 68);
                this.lblTitle.Name = "lblTitle";
                this.Height = 100;
                this.Width = 32;
                this.Location = new Point(CLocaltion.X, CLocaltion.Y - this.Height);
            }
        }

        private PictureBox picBox;
        private Label lblTitle;
        /// <summary>
        /// 鼠标按下时的坐标
        /// </summary>
        private int x;
        /// <summary>
        /// Together with x, this is the point inside the picture box where the mouse was pressed,
        /// which picBox_MouseMove uses as the drag offset.
        /// </summary>
        private int y;
        private string _ImageFile = "";     //图片文件名
        private Color _LColor = Color.Red;  //闪烁颜色
        /// <summary>
        /// 锁定定位
        /// </summary>
        public bool Locked = false;
        /// <summary>
        /// 设备类型 定义值不限 用户自定义 用于分类显示设备类型
        /// </summary>
        public int DeviceType = 0;
        /// <summary>
        /// 当前显示模块 0 标题-设备横向  1 标题-设备纵向 2 设备-标题横向 3 设备-标题纵向
        /// </summary>
        public int CDispModule = 0;
        /// <summary>
        /// 当前坐标
        /// </summary>
        Point CLocaltion = new Point();
        /// <summary>
        /// 闪烁计数器
        /// </summary>
        int AnimalCount = 0;
        /// <summary>
        /// 闪烁滞延时间
        /// </summary>
        int DalayTime = 6;

        /// <summary>
        /// Builds the child controls by hand after InitializeComponent and applies DispModule.
        /// CLocaltion starts from the initial Location, so with Location (0, 0) mode 2 places the
        /// control at (-100, 0) until SetLocation is called.
        /// </summary>
        public RSDevice(int DispModule)
        {
            InitializeComponent();
            CLocaltion = this.Location;
            #region 设备图标
            this.picBox = new PictureBox();
            this.lblTitle = new Label();
            //
            // picBox
            //
            this.picBox.BackColor = Color.White;
            this.picBox.BackgroundImageLayout = ImageLayout.Stretch;
            this.picBox.Cursor = Cursors.Hand;
            this.picBox.BorderStyle = BorderStyle.FixedSingle;
            this.picBox.Name = "picBox";
            this.picBox.Size = new Size(32, 32);
            this.picBox.SizeMode = PictureBoxSizeMode.CenterImage;
            this.picBox.TabIndex = 1;
            this.picBox.TabStop = false;
            this.picBox.DoubleClick += new EventHandler(this.picBox_DoubleClick);
            this.picBox.MouseMove += new MouseEventHandler(this.picBox_MouseMove);
            this.picBox.Click += new EventHandler(this.picBox_Click);
            this.picBox.MouseDown += new MouseEventHandler(this.picBox_MouseDown);
            this.picBox.MouseUp += new MouseEventHandler(this.picBox_MouseUp);
            //
            // lblTitle
            //
            this.lblTitle.BackColor = Color.RoyalBlue;
            this.lblTitle.ForeColor = Color.White;
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.TabIndex = 2;
            this.lblTitle.Text = "XX001";
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.lblTitle.DoubleClick += new EventHandler(this.lblTitle_DoubleClick);
            this.lblTitle.Click += new EventHandler(this.lblTitle_Click);
            #endregion
            CDispModule = DispModule;
            // Layout runs before the children are added to Controls; their positions and sizes are
            // kept until they are added.
            LoadModule(CDispModule);
            this.Controls.Add(lblTitle);
            this.Controls.Add(this.picBox);
        }
        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picBox_MouseDown(object sender, MouseEventArgs e)
        {
            x = e.X;
            y = e.Y;
        }

        private void picBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (Locked)
                return;
            if (e.Button == MouseButtons.Left)
            {
                // Moves the control by how far the pointer has moved from the press point: pressed
                // at (10, 10) and now at (15, 12), the control shifts by (5, 2). Because the
                // picture box moves with the control, the offset stays valid through the drag.
                SetLocation(new Point(this.Location.X + e.X - x, this.Location.Y + e.Y - y));
            }
        }
       
        private void picBox_MouseUp(object sender, MouseEventArgs e)
        {
            // The sender is the inner picture box, not this control; the same holds for the other
            // events raised below, where the sender is the picture box or the title label.
            if (Device_MouseUp != null)
                Device_MouseUp(sender, e);
        }

        private void lblTitle_Click(object sender, EventArgs e)
        {
            if (Link_Click != null)
                Link_Click(sender, e);
        }

        private void RSDevice_Load(object sender, EventArgs e)
        {
        }

        private void picBox_Click(object sender, EventArgs e)
        {

        }

        private void lblTitle_DoubleClick(object sender, EventArgs e)
        {
            if (!Locked)
            {
                // Cycles the layout 0, 1, 2, 3, 0 around the unchanged CLocaltion; Title_Click is
                // raised whether or not the control is locked.
                CDispModule++;
                if (CDispModule > 3)
                    CDispModule = 0;
                LoadModule(CDispModule);
            }
            //调用双击事件
            if (Title_Click != null)
                Title_Click(sender, e);
        }
        private void picBox_DoubleClick(object sender, EventArgs e)
        {
            //调用双击事件
            if (Device_Click != null)
                Device_Click(sender, e);
        }
        /// <summary>
        /// 设定控件在窗体中的位置
        /// </summary>
        /// <param name="loction"></param>
        public void SetLocation(Point loction)
        {
            // Also updating CLocaltion keeps the next LoadModule from snapping the control back to
            // an older anchor.
            this.Location = loction;
            CLocaltion = loction;
        }
        /// <summary>
        /// 定位闪烁
        /// </summary>
        public void Animal()
        {
            Animal(6);
        }
        /// <summary>
        /// 定位闪烁
        /// </summary>
        /// <param name="dalay"></param>
        public void Animal(int dalay)
        {
            // Setting a new delay while the timer runs keeps the current AnimalCount, so the flash
            // ends once the count reaches the new value.
            DalayTime = dalay;
            timer1.Enabled = true;
            timer1.Start();
        }
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Each 500 ms tick swaps the title background between RoyalBlue and LColor.
            if (lblTitle.BackColor == Color.RoyalBlue)

            {
                lblTitle.BackColor = _LColor;
            }
            else
            {
                lblTitle.BackColor = Color.RoyalBlue;
            }
            AnimalCount++;
            // After DalayTime ticks the timer stops, the counter resets for the next Animal call,
            // and the title returns to RoyalBlue. The default of 6 ticks gives three flashes over
            // three seconds, and a delay of 0 or 1 ends on the first tick.
            if (AnimalCount >= DalayTime)
            {
                AnimalCount = 0;
                timer1.Stop();
                lblTitle.BackColor = Color.RoyalBlue;
            }

        }
    }
}

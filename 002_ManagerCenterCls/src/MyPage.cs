/*
 * Shows a paging bar with first, previous, next and last icons, a current-of-total page readout
 * and a go-to box, and reports page changes to the host through events. The host sets Numperpage
 * and then totalrecord, or sets totalpage directly, and calls Init to load localized texts and lay
 * out the row. Each page or count setter updates its label and reruns UserControl1_SizeChanged,
 * which chains the controls left to right so the row reflows as the numbers change width. Icon
 * clicks and the go-to button move currentpage within 1..totalpage and then raise GotoEvent and
 * GotoEventWith.
 */
using System;
using System.Windows.Forms;
using ResxEdit;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// 基本页数控件，包含第一页、上一页、下一页、最末页
    /// 必须通过属性设置来加载数据；
    /// </summary>
    public partial class MyPage : UserControl
    {
        #region  委托、事件声明
        /// <summary>
        /// 翻页事件（已过时）
        /// </summary>
        [Obsolete("Obsolete,Please use GotoEventWith!")]
        public event EventHandler GotoEvent;
        /// <summary>
        /// Raised with this control and the new page number; GotoEvent instead receives the page
        /// number as its sender.
        /// </summary>
        public event Action<MyPage, int> GotoEventWith;
        #endregion

        #region  属性
        private int _currentpage = 1;
        private int _totalpage = 1;
        private int _totalrecord = 0;
        /// <summary>
        /// Holds the page last accepted by the go-to button or set by the host; null shows an empty
        /// box.
        /// </summary>
        private int? _searchpage = null;
        private int _Numperpage = 100;//每页个数
        /// <summary>
        /// 当前页
        /// CurrentPage
        /// </summary>
        [System.ComponentModel.Category("数据文本框"), System.ComponentModel.Description("当前页"), System.ComponentModel.Browsable(true)]
        public int currentpage
        {
            // Rejects pages outside 1..totalpage, so totalpage must be set before a larger current
            // page.
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("value", "参数值不能小于1");
                }
                if (value > totalpage)
                {
                    throw new ArgumentOutOfRangeException("value", "参数值不能大于totalpage");
                }
                this._currentpage = value;
                label_currentpage.Text = _currentpage.ToString();
                UserControl1_SizeChanged(this, null);
            }
            get { return _currentpage; }
        }
        /// <summary>
        /// 总页数
        /// </summary>
        [System.ComponentModel.Category("数据文本框"), System.ComponentModel.Description("总页数"), System.ComponentModel.Browsable(true)]
        public int totalpage
        {
            // Lowering totalpage does not change currentpage, which can then exceed the total.
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("value", "参数值不能小于1");
                }
                this._totalpage = value;
                label_totalpage.Text = _totalpage.ToString();
                UserControl1_SizeChanged(this, null);
            }
            get { return _totalpage; }
        }
        /// <summary>
        /// 记录总数量
        /// totalrecord
        /// </summary>
        [System.ComponentModel.Category("数据文本框"), System.ComponentModel.Description("总记录数"), System.ComponentModel.Browsable(true)]
        public int totalrecord
        {
            set
            {
                this._totalrecord = value;
                // Rounds the record count up to whole pages using Numperpage as it is now: 250
                // records at 100 per page give 2 + 1 = 3 pages, 200 give 2, and 0 gives 1.
                // Changing Numperpage later does not recompute the total.
                int temptotalpage = 1;
                if (_totalrecord == 0)
                {
                    temptotalpage = 1;
                }
                else if ((_totalrecord % Numperpage) == 0)
                {
                    temptotalpage = _totalrecord / Numperpage;
                }
                else
                {
                    temptotalpage = (_totalrecord / Numperpage) + 1;
                }
                totalpage = temptotalpage;
                label_totalpage.Text = _totalpage.ToString();
                UserControl1_SizeChanged(this, null);
            }
            get { return _totalrecord; }
        }

        /// <summary>
        /// 搜索页面
        /// </summary>
        [System.ComponentModel.Category("数据文本框"), System.ComponentModel.Description("搜索页面"), System.ComponentModel.Browsable(true)]
        public int? searchpage
        {
            set
            {
                _searchpage = value;
                searchtextBox.Text = _searchpage.HasValue ? _searchpage.Value.ToString() : string.Empty;
            }
            get
            {
                if (_searchpage.HasValue)
                {
                    return _searchpage.Value;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// 每页个数
        /// Numperpage
        /// </summary>
        [System.ComponentModel.Category("数据文本框"), System.ComponentModel.Description("每页显示个数"), System.ComponentModel.Browsable(true)]
        public int Numperpage
        {
            set
            {
                _Numperpage = value;
            }
            get { return _Numperpage; }
        }
        /// <summary>
        /// Passes each default Chinese text to Lang.ReadResxBystrCommentOfCN and shows the returned
        /// text; it runs only from Init, so the constructor keeps the designer texts.
        /// </summary>
        private void SetResourceCulture()
        {
            label_the.Text = Lang.ReadResxBystrCommentOfCN("第");
            label_str_page_total.Text = Lang.ReadResxBystrCommentOfCN("页 / 共");
            label_page.Text = Lang.ReadResxBystrCommentOfCN("页");
            btn_goto.Text = Lang.ReadResxBystrCommentOfCN("转到");
        }
        #endregion
        public MyPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 尺寸设置按钮位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UserControl1_SizeChanged(object sender, EventArgs e)
        {
            // Chains the controls left to right from pic_firstpage, each placed after the previous
            // one's width plus a 5 or 10 pixel gap, with small vertical shifts to line up labels
            // and icons. The AutoSize number labels change width as digits are added, which is why
            // the setters rerun this.
            pic_prepage.Location = new System.Drawing.Point(pic_firstpage.Location.X + pic_firstpage.Width + 5, pic_firstpage.Location.Y);
            label_the.Location = new System.Drawing.Point(pic_prepage.Location.X + pic_prepage.Width + 5, pic_prepage.Location.Y + 1);
            label_currentpage.Location = new System.Drawing.Point(label_the.Location.X + label_the.Width, label_the.Location.Y);
            label_str_page_total.Location = new System.Drawing.Point(label_currentpage.Location.X + label_currentpage.Width, label_currentpage.Location.Y);
            label_totalpage.Location = new System.Drawing.Point(label_str_page_total.Location.X + label_str_page_total.Width, label_str_page_total.Location.Y);
            label_page.Location = new System.Drawing.Point(label_totalpage.Location.X + label_totalpage.Width, label_totalpage.Location.Y);
            pic_nextpage.Location = new System.Drawing.Point(label_page.Location.X + label_page.Width + 5, label_page.Location.Y - 1);
            pic_lastpage.Location = new System.Drawing.Point(pic_nextpage.Location.X + pic_nextpage.Width + 5, pic_nextpage.Location.Y);
            searchtextBox.Location = new System.Drawing.Point(pic_lastpage.Location.X + pic_lastpage.Width + 10, pic_lastpage.Location.Y - 4);
            btn_goto.Location = new System.Drawing.Point(searchtextBox.Location.X + searchtextBox.Width + 10, searchtextBox.Location.Y);
        }

        private void btn_goto_Click(object sender, EventArgs e)
        {
            int tempcurrentpage;
            // Text that is not a number, or lies outside 1..totalpage, clears the box and raises
            // no event.
            if (int.TryParse(searchtextBox.Text, out tempcurrentpage))
            {
                if (tempcurrentpage > this.totalpage || tempcurrentpage < 1)
                {
                    searchtextBox.Text = string.Empty;
                    return;
                }
                // Unlike the icons, this raises the events even when the page typed is already
                // current.
                this.searchpage = tempcurrentpage;
                this.currentpage = this.searchpage.Value;
                if (GotoEvent != null)
                {
                    GotoEvent(this.searchpage, null);
                }
                if (GotoEventWith != null)
                {
                    GotoEventWith(this, this.currentpage);
                }
            }
            else
            {
                searchtextBox.Text = string.Empty;
            }
        }
        /// <summary>
        /// 初始化控件
        /// </summary>
        public void Init()
        {
            // Localizes before laying out, since the new texts change the label widths the layout
            // uses.
            SetResourceCulture();
            UserControl1_SizeChanged(null, null);
        }

        private void page_Click(object sender, EventArgs e)//单击翻页图标时的处理函数
        {
            // Saved so the events below fire only when the page actually changed; for example,
            // clicking First on page 1 does nothing.
            int tempcurrentpage = this.currentpage;
            #region 设置当前页
            if (sender == pic_firstpage)
            {
                this.currentpage = 1;
            }
            else if (sender == pic_prepage)
            {
                // The pre-decrement runs the setter once and the assignment runs it again with the
                // same value; on page 3 both leave page 2, and on page 1 the page stays 1.
                this.currentpage = this.currentpage <= 1 ? 1 : --this.currentpage;
            }
            else if (sender == pic_nextpage)
            {
                // On the last page the page stays at totalpage, so the setter's range check is
                // never hit.
                this.currentpage = this.currentpage >= totalpage ? totalpage : ++this.currentpage;
            }
            else if (sender == pic_lastpage)
            {
                this.currentpage = totalpage;
            }
            #endregion
            if (this.currentpage == tempcurrentpage)
            {
                return;
            }
            if (GotoEvent != null)
            {
                // The obsolete event receives the page number, boxed, as its sender, with null
                // arguments.
                GotoEvent(this.currentpage, null);
            }
            if (GotoEventWith != null)
            {
                GotoEventWith(this, this.currentpage);
            }
        }
    }

}

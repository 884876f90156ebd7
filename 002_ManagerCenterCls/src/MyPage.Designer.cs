namespace ManagerCenter.Cls
{
    partial class MyPage
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyPage));
            this.btn_goto = new System.Windows.Forms.Button();
            this.searchtextBox = new System.Windows.Forms.TextBox();
            this.label_page = new System.Windows.Forms.Label();
            this.label_totalpage = new System.Windows.Forms.Label();
            this.label_str_page_total = new System.Windows.Forms.Label();
            this.label_currentpage = new System.Windows.Forms.Label();
            this.label_the = new System.Windows.Forms.Label();
            this.pic_nextpage = new System.Windows.Forms.PictureBox();
            this.pic_prepage = new System.Windows.Forms.PictureBox();
            this.pic_lastpage = new System.Windows.Forms.PictureBox();
            this.pic_firstpage = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pic_nextpage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_prepage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_lastpage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_firstpage)).BeginInit();
            this.SuspendLayout();
            // 
            // btn_goto
            // 
            this.btn_goto.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btn_goto.AutoSize = true;
            this.btn_goto.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_goto.Location = new System.Drawing.Point(299, 3);
            this.btn_goto.Name = "btn_goto";
            this.btn_goto.Size = new System.Drawing.Size(49, 23);
            this.btn_goto.TabIndex = 267;
            this.btn_goto.Text = "转到";
            this.btn_goto.UseVisualStyleBackColor = true;
            this.btn_goto.Click += new System.EventHandler(this.btn_goto_Click);
            // 
            // searchtextBox
            // 
            this.searchtextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.searchtextBox.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.searchtextBox.Location = new System.Drawing.Point(245, 5);
            this.searchtextBox.Name = "searchtextBox";
            this.searchtextBox.Size = new System.Drawing.Size(48, 21);
            this.searchtextBox.TabIndex = 266;
            // 
            // label_page
            // 
            this.label_page.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_page.AutoSize = true;
            this.label_page.Location = new System.Drawing.Point(173, 9);
            this.label_page.Name = "label_page";
            this.label_page.Size = new System.Drawing.Size(17, 12);
            this.label_page.TabIndex = 265;
            this.label_page.Text = "页";
            // 
            // label_totalpage
            // 
            this.label_totalpage.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_totalpage.AutoSize = true;
            this.label_totalpage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.label_totalpage.Location = new System.Drawing.Point(155, 9);
            this.label_totalpage.Name = "label_totalpage";
            this.label_totalpage.Size = new System.Drawing.Size(11, 12);
            this.label_totalpage.TabIndex = 264;
            this.label_totalpage.Text = "1";
            // 
            // label_str_page_total
            // 
            this.label_str_page_total.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_str_page_total.AutoSize = true;
            this.label_str_page_total.Location = new System.Drawing.Point(95, 9);
            this.label_str_page_total.Name = "label_str_page_total";
            this.label_str_page_total.Size = new System.Drawing.Size(47, 12);
            this.label_str_page_total.TabIndex = 261;
            this.label_str_page_total.Text = "页 / 共";
            // 
            // label_currentpage
            // 
            this.label_currentpage.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_currentpage.AutoSize = true;
            this.label_currentpage.ForeColor = System.Drawing.Color.Red;
            this.label_currentpage.Location = new System.Drawing.Point(76, 9);
            this.label_currentpage.Name = "label_currentpage";
            this.label_currentpage.Size = new System.Drawing.Size(11, 12);
            this.label_currentpage.TabIndex = 260;
            this.label_currentpage.Text = "1";
            // 
            // label_the
            // 
            this.label_the.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_the.AutoSize = true;
            this.label_the.Location = new System.Drawing.Point(60, 9);
            this.label_the.Name = "label_the";
            this.label_the.Size = new System.Drawing.Size(17, 12);
            this.label_the.TabIndex = 258;
            this.label_the.Text = "第";
            // 
            // pic_nextpage
            // 
            this.pic_nextpage.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.pic_nextpage.Image = ((System.Drawing.Image)(resources.GetObject("pic_nextpage.Image")));
            this.pic_nextpage.Location = new System.Drawing.Point(197, 7);
            this.pic_nextpage.Name = "pic_nextpage";
            this.pic_nextpage.Size = new System.Drawing.Size(16, 16);
            this.pic_nextpage.TabIndex = 263;
            this.pic_nextpage.TabStop = false;
            this.pic_nextpage.Click += new System.EventHandler(this.page_Click);
            // 
            // pic_prepage
            // 
            this.pic_prepage.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.pic_prepage.Image = ((System.Drawing.Image)(resources.GetObject("pic_prepage.Image")));
            this.pic_prepage.Location = new System.Drawing.Point(42, 7);
            this.pic_prepage.Name = "pic_prepage";
            this.pic_prepage.Size = new System.Drawing.Size(16, 16);
            this.pic_prepage.TabIndex = 262;
            this.pic_prepage.TabStop = false;
            this.pic_prepage.Click += new System.EventHandler(this.page_Click);
            // 
            // pic_lastpage
            // 
            this.pic_lastpage.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.pic_lastpage.Image = ((System.Drawing.Image)(resources.GetObject("pic_lastpage.Image")));
            this.pic_lastpage.Location = new System.Drawing.Point(221, 7);
            this.pic_lastpage.Name = "pic_lastpage";
            this.pic_lastpage.Size = new System.Drawing.Size(16, 16);
            this.pic_lastpage.TabIndex = 259;
            this.pic_lastpage.TabStop = false;
            this.pic_lastpage.Click += new System.EventHandler(this.page_Click);
            // 
            // pic_firstpage
            // 
            this.pic_firstpage.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.pic_firstpage.Image = ((System.Drawing.Image)(resources.GetObject("pic_firstpage.Image")));
            this.pic_firstpage.Location = new System.Drawing.Point(17, 7);
            this.pic_firstpage.Name = "pic_firstpage";
            this.pic_firstpage.Size = new System.Drawing.Size(16, 16);
            this.pic_firstpage.TabIndex = 257;
            this.pic_firstpage.TabStop = false;
            this.pic_firstpage.Click += new System.EventHandler(this.page_Click);
            // 
            // MyPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btn_goto);
            this.Controls.Add(this.searchtextBox);
            this.Controls.Add(this.label_page);
            this.Controls.Add(this.label_totalpage);
            this.Controls.Add(this.label_str_page_total);
            this.Controls.Add(this.label_currentpage);
            this.Controls.Add(this.label_the);
            this.Controls.Add(this.pic_nextpage);
            this.Controls.Add(this.pic_prepage);
            this.Controls.Add(this.pic_lastpage);
            this.Controls.Add(this.pic_firstpage);
            this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "MyPage";
            this.Size = new System.Drawing.Size(368, 29);
            ((System.ComponentModel.ISupportInitialize)(this.pic_nextpage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_prepage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_lastpage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_firstpage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btn_goto;
        private System.Windows.Forms.TextBox searchtextBox;
        private System.Windows.Forms.Label label_page;
        private System.Windows.Forms.Label label_totalpage;
        private System.Windows.Forms.Label label_str_page_total;
        private System.Windows.Forms.Label label_currentpage;
        private System.Windows.Forms.Label label_the;
        private System.Windows.Forms.PictureBox pic_nextpage;
        private System.Windows.Forms.PictureBox pic_prepage;
        private System.Windows.Forms.PictureBox pic_lastpage;
        private System.Windows.Forms.PictureBox pic_firstpage;
    }
}

namespace ManagerCenter.Cls.MyControl
{
    partial class MyDateTimePicker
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
            this.birthtextBox2 = new System.Windows.Forms.TextBox();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.SuspendLayout();
            // 
            // birthtextBox2
            // 
            this.birthtextBox2.BackColor = System.Drawing.SystemColors.Window;
            this.birthtextBox2.Location = new System.Drawing.Point(0, 0);
            this.birthtextBox2.Name = "birthtextBox2";
            this.birthtextBox2.ReadOnly = true;
            this.birthtextBox2.Size = new System.Drawing.Size(90, 21);
            this.birthtextBox2.TabIndex = 5;
            this.birthtextBox2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.birthtextBox2_KeyPress);
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePicker1.Location = new System.Drawing.Point(0, 0);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new System.Drawing.Size(118, 21);
            this.dateTimePicker1.TabIndex = 6;
            this.dateTimePicker1.ValueChanged += new System.EventHandler(this.dateTimePicker1_ValueChanged);
            // 
            // MyDateTimePicker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.birthtextBox2);
            this.Controls.Add(this.dateTimePicker1);
            this.Name = "MyDateTimePicker";
            this.Size = new System.Drawing.Size(170, 21);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox birthtextBox2;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
    }
}

/*
 * Date input that can also hold no date: a read-only text box shows the date as yyyy-MM-dd or
 * stays blank, while the DateTimePicker beside it supplies the chosen values. Setting Value only
 * redraws the text and never moves the picker.
 */
using System;
using System.Windows.Forms;

namespace ManagerCenter.Cls.MyControl
{
    /// <summary>
    /// 自定义DateTimePicker
    /// </summary>
    public partial class MyDateTimePicker : UserControl
    {
        private DateTime? _Value;

        public MyDateTimePicker()
        {
            InitializeComponent();
        }

        public DateTime? Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                this._Value = value;
                this.update(this._Value);
            }
        }

        private void update(DateTime? value)
        {
            if (value == null)
            {
                this.birthtextBox2.Text = string.Empty;
            }
            else
            {
                this.birthtextBox2.Text = value.Value.ToString("yyyy-MM-dd");
            }
        }

        private void birthtextBox2_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Backspace (character 8) clears both the text and the value; any other key copies the
            // picker's current date into the box and into the value.
            if (e.KeyChar == 8)//Backspace           
            {
                this.birthtextBox2.Text = string.Empty;
                this._Value = null;
            }
            else
            {
                this.birthtextBox2.Text = this.dateTimePicker1.Value.ToString("yyyy-MM-dd");
                this._Value = this.dateTimePicker1.Value;
            }
        }

        /// <summary>
        /// Every picker change overwrites the nullable value, so picking a date always undoes an
        /// earlier clear.
        /// </summary>
        private void dateTimePicker1_ValueChanged(object sender, EventArgs e)
        {
            this.birthtextBox2.Text = this.dateTimePicker1.Value.ToString("yyyy-MM-dd");
            this._Value = this.dateTimePicker1.Value;
        }
    }
}

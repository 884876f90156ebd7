namespace GalvaNo
{
    partial class MainForm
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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox_search = new System.Windows.Forms.GroupBox();
            this.label_sec_code = new System.Windows.Forms.Label();
            this.txt_sec_code = new System.Windows.Forms.TextBox();
            this.label_dev_model = new System.Windows.Forms.Label();
            this.txt_dev_model = new System.Windows.Forms.TextBox();
            this.btn_search = new System.Windows.Forms.Button();
            this.btn_stop = new System.Windows.Forms.Button();
            this.groupBox_update = new System.Windows.Forms.GroupBox();
            this.label_version = new System.Windows.Forms.Label();
            this.txt_version = new System.Windows.Forms.TextBox();
            this.btn_update = new System.Windows.Forms.Button();
            this.label_package = new System.Windows.Forms.Label();
            this.txt_package = new System.Windows.Forms.TextBox();
            this.btn_package = new System.Windows.Forms.Button();
            this.groupBox_file = new System.Windows.Forms.GroupBox();
            this.label_file = new System.Windows.Forms.Label();
            this.txt_file = new System.Windows.Forms.TextBox();
            this.btn_file = new System.Windows.Forms.Button();
            this.label_dest_file = new System.Windows.Forms.Label();
            this.txt_dest_file = new System.Windows.Forms.TextBox();
            this.btn_send_file = new System.Windows.Forms.Button();
            this.groupBox_developer = new System.Windows.Forms.GroupBox();
            this.label_account = new System.Windows.Forms.Label();
            this.txt_account = new System.Windows.Forms.TextBox();
            this.btn_dev_enter = new System.Windows.Forms.Button();
            this.label_password = new System.Windows.Forms.Label();
            this.txt_password = new System.Windows.Forms.TextBox();
            this.btn_dev_exit = new System.Windows.Forms.Button();
            this.groupBox_push = new System.Windows.Forms.GroupBox();
            this.label_image = new System.Windows.Forms.Label();
            this.txt_image = new System.Windows.Forms.TextBox();
            this.btn_image = new System.Windows.Forms.Button();
            this.comboBox_resource = new System.Windows.Forms.ComboBox();
            this.btn_push = new System.Windows.Forms.Button();
            this.listView_device = new System.Windows.Forms.ListView();
            this.col_ip = new System.Windows.Forms.ColumnHeader();
            this.col_addr = new System.Windows.Forms.ColumnHeader();
            this.col_model = new System.Windows.Forms.ColumnHeader();
            this.col_software = new System.Windows.Forms.ColumnHeader();
            this.col_hardware = new System.Windows.Forms.ColumnHeader();
            this.col_mcu = new System.Windows.Forms.ColumnHeader();
            this.col_mac = new System.Windows.Forms.ColumnHeader();
            this.col_result = new System.Windows.Forms.ColumnHeader();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.label_state = new System.Windows.Forms.Label();
            this.groupBox_search.SuspendLayout();
            this.groupBox_update.SuspendLayout();
            this.groupBox_file.SuspendLayout();
            this.groupBox_developer.SuspendLayout();
            this.groupBox_push.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_search
            // 
            this.groupBox_search.Controls.Add(this.label_sec_code);
            this.groupBox_search.Controls.Add(this.txt_sec_code);
            this.groupBox_search.Controls.Add(this.label_dev_model);
            this.groupBox_search.Controls.Add(this.txt_dev_model);
            this.groupBox_search.Controls.Add(this.btn_search);
            this.groupBox_search.Controls.Add(this.btn_stop);
            this.groupBox_search.Location = new System.Drawing.Point(12, 12);
            this.groupBox_search.Name = "groupBox_search";
            this.groupBox_search.Size = new System.Drawing.Size(796, 52);
            this.groupBox_search.TabIndex = 0;
            this.groupBox_search.TabStop = false;
            this.groupBox_search.Text = ResourceCulture.GetString("groupBox_search");
            // 
            // label_sec_code
            // 
            this.label_sec_code.AutoSize = true;
            this.label_sec_code.Location = new System.Drawing.Point(10, 24);
            this.label_sec_code.Name = "label_sec_code";
            this.label_sec_code.TabIndex = 0;
            this.label_sec_code.Text = ResourceCulture.GetString("label_sec_code");
            // 
            // txt_sec_code
            // 
            this.txt_sec_code.Location = new System.Drawing.Point(70, 20);
            this.txt_sec_code.Name = "txt_sec_code";
            this.txt_sec_code.Size = new System.Drawing.Size(110, 21);
            this.txt_sec_code.TabIndex = 1;
            // 
            // label_dev_model
            // 
            this.label_dev_model.AutoSize = true;
            this.label_dev_model.Location = new System.Drawing.Point(200, 24);
            this.label_dev_model.Name = "label_dev_model";
            this.label_dev_model.TabIndex = 2;
            this.label_dev_model.Text = ResourceCulture.GetString("label_dev_model");
            // 
            // txt_dev_model
            // 
            this.txt_dev_model.Location = new System.Drawing.Point(270, 20);
            this.txt_dev_model.Name = "txt_dev_model";
            this.txt_dev_model.Size = new System.Drawing.Size(110, 21);
            this.txt_dev_model.TabIndex = 3;
            // 
            // btn_search
            // 
            this.btn_search.Location = new System.Drawing.Point(400, 18);
            this.btn_search.Name = "btn_search";
            this.btn_search.Size = new System.Drawing.Size(75, 25);
            this.btn_search.TabIndex = 4;
            this.btn_search.Text = ResourceCulture.GetString("btn_search");
            this.btn_search.UseVisualStyleBackColor = true;
            this.btn_search.Click += new System.EventHandler(this.btn_search_Click);
            // 
            // btn_stop
            // 
            this.btn_stop.Location = new System.Drawing.Point(485, 18);
            this.btn_stop.Name = "btn_stop";
            this.btn_stop.Size = new System.Drawing.Size(75, 25);
            this.btn_stop.TabIndex = 5;
            this.btn_stop.Text = ResourceCulture.GetString("btn_stop");
            this.btn_stop.UseVisualStyleBackColor = true;
            this.btn_stop.Click += new System.EventHandler(this.btn_stop_Click);
            // 
            // groupBox_update
            // 
            this.groupBox_update.Controls.Add(this.label_version);
            this.groupBox_update.Controls.Add(this.txt_version);
            this.groupBox_update.Controls.Add(this.btn_update);
            this.groupBox_update.Controls.Add(this.label_package);
            this.groupBox_update.Controls.Add(this.txt_package);
            this.groupBox_update.Controls.Add(this.btn_package);
            this.groupBox_update.Location = new System.Drawing.Point(12, 280);
            this.groupBox_update.Name = "groupBox_update";
            this.groupBox_update.Size = new System.Drawing.Size(390, 85);
            this.groupBox_update.TabIndex = 1;
            this.groupBox_update.TabStop = false;
            this.groupBox_update.Text = ResourceCulture.GetString("groupBox_update");
            // 
            // label_version
            // 
            this.label_version.AutoSize = true;
            this.label_version.Location = new System.Drawing.Point(10, 24);
            this.label_version.Name = "label_version";
            this.label_version.TabIndex = 0;
            this.label_version.Text = ResourceCulture.GetString("label_version");
            // 
            // txt_version
            // 
            this.txt_version.Location = new System.Drawing.Point(70, 20);
            this.txt_version.Name = "txt_version";
            this.txt_version.Size = new System.Drawing.Size(150, 21);
            this.txt_version.TabIndex = 1;
            // 
            // btn_update
            // 
            this.btn_update.Location = new System.Drawing.Point(230, 18);
            this.btn_update.Name = "btn_update";
            this.btn_update.Size = new System.Drawing.Size(150, 25);
            this.btn_update.TabIndex = 2;
            this.btn_update.Text = ResourceCulture.GetString("btn_update");
            this.btn_update.UseVisualStyleBackColor = true;
            this.btn_update.Click += new System.EventHandler(this.btn_update_Click);
            // 
            // label_package
            // 
            this.label_package.AutoSize = true;
            this.label_package.Location = new System.Drawing.Point(10, 54);
            this.label_package.Name = "label_package";
            this.label_package.TabIndex = 3;
            this.label_package.Text = ResourceCulture.GetString("label_package");
            // 
            // txt_package
            // 
            this.txt_package.Location = new System.Drawing.Point(70, 50);
            this.txt_package.Name = "txt_package";
            this.txt_package.Size = new System.Drawing.Size(270, 21);
            this.txt_package.TabIndex = 4;
            // 
            // btn_package
            // 
            this.btn_package.Location = new System.Drawing.Point(346, 48);
            this.btn_package.Name = "btn_package";
            this.btn_package.Size = new System.Drawing.Size(35, 25);
            this.btn_package.TabIndex = 5;
            this.btn_package.Tag = this.txt_package;
            this.btn_package.Text = ResourceCulture.GetString("btn_browse");
            this.btn_package.UseVisualStyleBackColor = true;
            this.btn_package.Click += new System.EventHandler(this.btn_browse_Click);
            // 
            // groupBox_file
            // 
            this.groupBox_file.Controls.Add(this.label_file);
            this.groupBox_file.Controls.Add(this.txt_file);
            this.groupBox_file.Controls.Add(this.btn_file);
            this.groupBox_file.Controls.Add(this.label_dest_file);
            this.groupBox_file.Controls.Add(this.txt_dest_file);
            this.groupBox_file.Controls.Add(this.btn_send_file);
            this.groupBox_file.Location = new System.Drawing.Point(418, 280);
            this.groupBox_file.Name = "groupBox_file";
            this.groupBox_file.Size = new System.Drawing.Size(390, 85);
            this.groupBox_file.TabIndex = 2;
            this.groupBox_file.TabStop = false;
            this.groupBox_file.Text = ResourceCulture.GetString("groupBox_file");
            // 
            // label_file
            // 
            this.label_file.AutoSize = true;
            this.label_file.Location = new System.Drawing.Point(10, 24);
            this.label_file.Name = "label_file";
            this.label_file.TabIndex = 0;
            this.label_file.Text = ResourceCulture.GetString("label_file");
            // 
            // txt_file
            // 
            this.txt_file.Location = new System.Drawing.Point(80, 20);
            this.txt_file.Name = "txt_file";
            this.txt_file.Size = new System.Drawing.Size(260, 21);
            this.txt_file.TabIndex = 1;
            // 
            // btn_file
            // 
            this.btn_file.Location = new System.Drawing.Point(346, 18);
            this.btn_file.Name = "btn_file";
            this.btn_file.Size = new System.Drawing.Size(35, 25);
            this.btn_file.TabIndex = 2;
            this.btn_file.Tag = this.txt_file;
            this.btn_file.Text = ResourceCulture.GetString("btn_browse");
            this.btn_file.UseVisualStyleBackColor = true;
            this.btn_file.Click += new System.EventHandler(this.btn_browse_Click);
            // 
            // label_dest_file
            // 
            this.label_dest_file.AutoSize = true;
            this.label_dest_file.Location = new System.Drawing.Point(10, 54);
            this.label_dest_file.Name = "label_dest_file";
            this.label_dest_file.TabIndex = 3;
            this.label_dest_file.Text = ResourceCulture.GetString("label_dest_file");
            // 
            // txt_dest_file
            // 
            this.txt_dest_file.Location = new System.Drawing.Point(80, 50);
            this.txt_dest_file.Name = "txt_dest_file";
            this.txt_dest_file.Size = new System.Drawing.Size(220, 21);
            this.txt_dest_file.TabIndex = 4;
            // 
            // btn_send_file
            // 
            this.btn_send_file.Location = new System.Drawing.Point(306, 48);
            this.btn_send_file.Name = "btn_send_file";
            this.btn_send_file.Size = new System.Drawing.Size(75, 25);
            this.btn_send_file.TabIndex = 5;
            this.btn_send_file.Text = ResourceCulture.GetString("btn_send_file");
            this.btn_send_file.UseVisualStyleBackColor = true;
            this.btn_send_file.Click += new System.EventHandler(this.btn_send_file_Click);
            // 
            // groupBox_developer
            // 
            this.groupBox_developer.Controls.Add(this.label_account);
            this.groupBox_developer.Controls.Add(this.txt_account);
            this.groupBox_developer.Controls.Add(this.btn_dev_enter);
            this.groupBox_developer.Controls.Add(this.label_password);
            this.groupBox_developer.Controls.Add(this.txt_password);
            this.groupBox_developer.Controls.Add(this.btn_dev_exit);
            this.groupBox_developer.Location = new System.Drawing.Point(12, 372);
            this.groupBox_developer.Name = "groupBox_developer";
            this.groupBox_developer.Size = new System.Drawing.Size(390, 85);
            this.groupBox_developer.TabIndex = 3;
            this.groupBox_developer.TabStop = false;
            this.groupBox_developer.Text = ResourceCulture.GetString("groupBox_developer");
            // 
            // label_account
            // 
            this.label_account.AutoSize = true;
            this.label_account.Location = new System.Drawing.Point(10, 24);
            this.label_account.Name = "label_account";
            this.label_account.TabIndex = 0;
            this.label_account.Text = ResourceCulture.GetString("label_account");
            // 
            // txt_account
            // 
            this.txt_account.Location = new System.Drawing.Point(70, 20);
            this.txt_account.Name = "txt_account";
            this.txt_account.Size = new System.Drawing.Size(150, 21);
            this.txt_account.TabIndex = 1;
            // 
            // btn_dev_enter
            // 
            this.btn_dev_enter.Location = new System.Drawing.Point(230, 18);
            this.btn_dev_enter.Name = "btn_dev_enter";
            this.btn_dev_enter.Size = new System.Drawing.Size(75, 25);
            this.btn_dev_enter.TabIndex = 2;
            this.btn_dev_enter.Text = ResourceCulture.GetString("btn_dev_enter");
            this.btn_dev_enter.UseVisualStyleBackColor = true;
            this.btn_dev_enter.Click += new System.EventHandler(this.btn_developer_Click);
            // 
            // label_password
            // 
            this.label_password.AutoSize = true;
            this.label_password.Location = new System.Drawing.Point(10, 54);
            this.label_password.Name = "label_password";
            this.label_password.TabIndex = 3;
            this.label_password.Text = ResourceCulture.GetString("label_password");
            // 
            // txt_password
            // 
            this.txt_password.Location = new System.Drawing.Point(70, 50);
            this.txt_password.Name = "txt_password";
            this.txt_password.PasswordChar = '*';
            this.txt_password.Size = new System.Drawing.Size(150, 21);
            this.txt_password.TabIndex = 4;
            // 
            // btn_dev_exit
            // 
            this.btn_dev_exit.Location = new System.Drawing.Point(230, 48);
            this.btn_dev_exit.Name = "btn_dev_exit";
            this.btn_dev_exit.Size = new System.Drawing.Size(75, 25);
            this.btn_dev_exit.TabIndex = 5;
            this.btn_dev_exit.Text = ResourceCulture.GetString("btn_dev_exit");
            this.btn_dev_exit.UseVisualStyleBackColor = true;
            this.btn_dev_exit.Click += new System.EventHandler(this.btn_developer_Click);
            // 
            // groupBox_push
            // 
            this.groupBox_push.Controls.Add(this.label_image);
            this.groupBox_push.Controls.Add(this.txt_image);
            this.groupBox_push.Controls.Add(this.btn_image);
            this.groupBox_push.Controls.Add(this.comboBox_resource);
            this.groupBox_push.Controls.Add(this.btn_push);
            this.groupBox_push.Location = new System.Drawing.Point(418, 372);
            this.groupBox_push.Name = "groupBox_push";
            this.groupBox_push.Size = new System.Drawing.Size(390, 85);
            this.groupBox_push.TabIndex = 4;
            this.groupBox_push.TabStop = false;
            this.groupBox_push.Text = ResourceCulture.GetString("groupBox_push");
            // 
            // label_image
            // 
            this.label_image.AutoSize = true;
            this.label_image.Location = new System.Drawing.Point(10, 24);
            this.label_image.Name = "label_image";
            this.label_image.TabIndex = 0;
            this.label_image.Text = ResourceCulture.GetString("label_image");
            // 
            // txt_image
            // 
            this.txt_image.Location = new System.Drawing.Point(80, 20);
            this.txt_image.Name = "txt_image";
            this.txt_image.Size = new System.Drawing.Size(260, 21);
            this.txt_image.TabIndex = 1;
            // 
            // btn_image
            // 
            this.btn_image.Location = new System.Drawing.Point(346, 18);
            this.btn_image.Name = "btn_image";
            this.btn_image.Size = new System.Drawing.Size(35, 25);
            this.btn_image.TabIndex = 2;
            this.btn_image.Tag = this.txt_image;
            this.btn_image.Text = ResourceCulture.GetString("btn_browse");
            this.btn_image.UseVisualStyleBackColor = true;
            this.btn_image.Click += new System.EventHandler(this.btn_browse_Click);
            // 
            // comboBox_resource
            // 
            this.comboBox_resource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_resource.FormattingEnabled = true;
            this.comboBox_resource.Items.AddRange(new object[] {
            ResourceCulture.GetString("Logo"),
            ResourceCulture.GetString("ScreenSaver"),
            ResourceCulture.GetString("MainBackground")});
            this.comboBox_resource.Location = new System.Drawing.Point(80, 50);
            this.comboBox_resource.Name = "comboBox_resource";
            this.comboBox_resource.Size = new System.Drawing.Size(150, 20);
            this.comboBox_resource.TabIndex = 3;
            // 
            // btn_push
            // 
            this.btn_push.Location = new System.Drawing.Point(306, 48);
            this.btn_push.Name = "btn_push";
            this.btn_push.Size = new System.Drawing.Size(75, 25);
            this.btn_push.TabIndex = 4;
            this.btn_push.Text = ResourceCulture.GetString("btn_push");
            this.btn_push.UseVisualStyleBackColor = true;
            this.btn_push.Click += new System.EventHandler(this.btn_push_Click);
            // 
            // listView_device
            // 
            this.listView_device.CheckBoxes = true;
            this.listView_device.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.col_ip,
            this.col_addr,
            this.col_model,
            this.col_software,
            this.col_hardware,
            this.col_mcu,
            this.col_mac,
            this.col_result});
            this.listView_device.FullRowSelect = true;
            this.listView_device.HideSelection = false;
            this.listView_device.Location = new System.Drawing.Point(12, 72);
            this.listView_device.MultiSelect = false;
            this.listView_device.Name = "listView_device";
            this.listView_device.Size = new System.Drawing.Size(796, 200);
            this.listView_device.TabIndex = 5;
            this.listView_device.UseCompatibleStateImageBehavior = false;
            this.listView_device.View = System.Windows.Forms.View.Details;
            this.listView_device.SelectedIndexChanged += new System.EventHandler(this.listView_device_SelectedIndexChanged);
            // 
            // col_ip
            // 
            this.col_ip.Text = ResourceCulture.GetString("col_ip");
            this.col_ip.Width = 110;
            // 
            // col_addr
            // 
            this.col_addr.Text = ResourceCulture.GetString("col_addr");
            this.col_addr.Width = 110;
            // 
            // col_model
            // 
            this.col_model.Text = ResourceCulture.GetString("col_model");
            this.col_model.Width = 90;
            // 
            // col_software
            // 
            this.col_software.Text = ResourceCulture.GetString("col_software");
            this.col_software.Width = 100;
            // 
            // col_hardware
            // 
            this.col_hardware.Text = ResourceCulture.GetString("col_hardware");
            this.col_hardware.Width = 90;
            // 
            // col_mcu
            // 
            this.col_mcu.Text = ResourceCulture.GetString("col_mcu");
            this.col_mcu.Width = 80;
            // 
            // col_mac
            // 
            this.col_mac.Text = ResourceCulture.GetString("col_mac");
            this.col_mac.Width = 130;
            // 
            // col_result
            // 
            this.col_result.Text = ResourceCulture.GetString("col_result");
            this.col_result.Width = 70;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 466);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(796, 20);
            this.progressBar.TabIndex = 6;
            // 
            // label_state
            // 
            this.label_state.AutoSize = true;
            this.label_state.Location = new System.Drawing.Point(12, 494);
            this.label_state.Name = "label_state";
            this.label_state.TabIndex = 7;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(820, 520);
            this.Controls.Add(this.label_state);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.listView_device);
            this.Controls.Add(this.groupBox_push);
            this.Controls.Add(this.groupBox_developer);
            this.Controls.Add(this.groupBox_file);
            this.Controls.Add(this.groupBox_update);
            this.Controls.Add(this.groupBox_search);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = ResourceCulture.GetString("MainForm");
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.groupBox_search.ResumeLayout(false);
            this.groupBox_search.PerformLayout();
            this.groupBox_update.ResumeLayout(false);
            this.groupBox_update.PerformLayout();
            this.groupBox_file.ResumeLayout(false);
            this.groupBox_file.PerformLayout();
            this.groupBox_developer.ResumeLayout(false);
            this.groupBox_developer.PerformLayout();
            this.groupBox_push.ResumeLayout(false);
            this.groupBox_push.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox_search;
        private System.Windows.Forms.Label label_sec_code;
        private System.Windows.Forms.TextBox txt_sec_code;
        private System.Windows.Forms.Label label_dev_model;
        private System.Windows.Forms.TextBox txt_dev_model;
        private System.Windows.Forms.Button btn_search;
        private System.Windows.Forms.Button btn_stop;
        private System.Windows.Forms.GroupBox groupBox_update;
        private System.Windows.Forms.Label label_version;
        private System.Windows.Forms.TextBox txt_version;
        private System.Windows.Forms.Button btn_update;
        private System.Windows.Forms.Label label_package;
        private System.Windows.Forms.TextBox txt_package;
        private System.Windows.Forms.Button btn_package;
        private System.Windows.Forms.GroupBox groupBox_file;
        private System.Windows.Forms.Label label_file;
        private System.Windows.Forms.TextBox txt_file;
        private System.Windows.Forms.Button btn_file;
        private System.Windows.Forms.Label label_dest_file;
        private System.Windows.Forms.TextBox txt_dest_file;
        private System.Windows.Forms.Button btn_send_file;
        private System.Windows.Forms.GroupBox groupBox_developer;
        private System.Windows.Forms.Label label_account;
        private System.Windows.Forms.TextBox txt_account;
        private System.Windows.Forms.Button btn_dev_enter;
        private System.Windows.Forms.Label label_password;
        private System.Windows.Forms.TextBox txt_password;
        private System.Windows.Forms.Button btn_dev_exit;
        private System.Windows.Forms.GroupBox groupBox_push;
        private System.Windows.Forms.Label label_image;
        private System.Windows.Forms.TextBox txt_image;
        private System.Windows.Forms.Button btn_image;
        private System.Windows.Forms.ComboBox comboBox_resource;
        private System.Windows.Forms.Button btn_push;
        private System.Windows.Forms.ListView listView_device;
        private System.Windows.Forms.ColumnHeader col_ip;
        private System.Windows.Forms.ColumnHeader col_addr;
        private System.Windows.Forms.ColumnHeader col_model;
        private System.Windows.Forms.ColumnHeader col_software;
        private System.Windows.Forms.ColumnHeader col_hardware;
        private System.Windows.Forms.ColumnHeader col_mcu;
        private System.Windows.Forms.ColumnHeader col_mac;
        private System.Windows.Forms.ColumnHeader col_result;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label label_state;
    }
}

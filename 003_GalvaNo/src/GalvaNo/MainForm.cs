/*
 * A Windows Forms window that finds devices on the local network and works on them through one
 * UpdateManage built from the local IP. It can batch-upgrade devices from a zip package, send a
 * single file, switch developer mode and push an image resource. Button handlers start an
 * operation with callbacks, and callbacks marshal back through BeginInvoke before touching
 * controls. A push takes two steps: the click sends a resource request, and the device's reply
 * arrives through event_rec_resource, which converts the image and sends it. With
 * Config.PCUpdateFlag set, the form works through the devices listed in Config once it is shown,
 * prints success and fail counts to standard output and exits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using ManagerCenter;
using ManagerCenter.Cls;
using ResConvert;
using VS802_Update;
using VS802_Update.Cls;
using GalvaNo.UpdateProtocol;
using ResourceType = ZalraTec.ResourceClient.ResourceType;

namespace GalvaNo
{
    public partial class MainForm : Form
    {
        public static bool update_cancel_flag = false;          //停止搜索标志
        /// <summary>
        /// Set by row selection and by launch_push. While it is null, the send-file, developer and
        /// push handlers do nothing.
        /// </summary>
        public static DEVICE_BASE_INFO current_device = null;   //列表中选中的设备
        private UpdateManage update_manage;
        /// <summary>
        /// Kept from the push click until rec_resource runs, because the device's reply arrives
        /// later on another call.
        /// </summary>
        private string push_image;                              //要推送的图片

        public MainForm()
        {
            // Interactive runs always use zh-CN; only unattended runs take the language from
            // Config. The culture is set before any GetString call below.
            ResourceCulture.SetCurrentCulture(Config.PCUpdateFlag ? launch_culture() : "zh-CN");
            InitializeComponent();
            // Gives the combo box a valid index so btn_push_Click never casts -1 to ResourceType.
            comboBox_resource.SelectedIndex = 0;
            string local_ip = get_local_ip();
            update_manage = new UpdateManage(local_ip);
            update_manage.group_Device_Search_finesh += group_Device_Search_finesh;
            update_manage.event_rec_resource += rec_resource;
            label_state.Text = string.Format(ResourceCulture.GetString("state_ready"), local_ip);
            if (Config.PCUpdateFlag)
            {
                // Hooked to Shown rather than run here, so the window handle exists before Invoke
                // and BeginInvoke are used.
                Shown += launch_start;
            }
        }

        //本机ip：管理中心指定的，否则取本机的第一个IPv4地址
        public static string get_local_ip()
        {
            if (!string.IsNullOrEmpty(Config.localIp))
            {
                return Config.localIp;
            }
            foreach (IPAddress a in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (a.AddressFamily == AddressFamily.InterNetwork)
                {
                    return a.ToString();
                }
            }
            return IPAddress.Loopback.ToString();
        }

        //字节转十六进制文本，写日志用
        public static string bytetostring(byte[] buff)
        {
            // Formats the whole buffer; a null buffer throws on buff.Length.
            return UpdateManage.ByteToString(buff, buff.Length);
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            update_manage.udp_connect.close();
            update_manage.udp_connect2.close();
        }

        #region 界面显示
        private void show_state(string text)
        {
            // BeginInvoke posts the update without waiting, so callback threads are not blocked by
            // the UI thread.
            BeginInvoke(new Action(() => { label_state.Text = text; }));
        }

        private void show_progress(int progress)
        {
            // Caps the value at 100, so 120 shows as 100.
            BeginInvoke(new Action(() => { progressBar.Value = Math.Min(progress, 100); }));
        }

        private void show_device_list(List<DEVICE_BASE_INFO> list)
        {
            // Copies the list before posting, so later changes by the caller don't affect the
            // deferred loop.
            DEVICE_BASE_INFO[] devices = list.ToArray();
            BeginInvoke(new Action(() =>
            {
                listView_device.Items.Clear();
                foreach (DEVICE_BASE_INFO dev in devices)
                {
                    // The eighth, empty column is the result column that update_finish fills
                    // through SubItems[7].
                    ListViewItem item = new ListViewItem(new string[] { dev.dest_ip, UpdateManage.ToHexString(dev.dest_addr, 6), dev.dev_model,
                        dev.software_version, dev.hardware_version, dev.mcu_version, dev.mac, "" });
                    // The device object rides in Tag and is read back on selection and when
                    // building the upgrade list.
                    item.Tag = dev;
                    listView_device.Items.Add(item);
                }
            }));
        }

        private void listView_device_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView_device.SelectedItems.Count > 0)
            {
                // Clearing the selection keeps the previously selected device in current_device.
                current_device = (DEVICE_BASE_INFO)listView_device.SelectedItems[0].Tag;
            }
        }

        private void btn_browse_Click(object sender, EventArgs e)
        {
            // Each browse button's Tag holds its target TextBox, so one handler serves them all.
            OpenFileDialog dialog = new OpenFileDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                ((TextBox)((Button)sender).Tag).Text = dialog.FileName;
            }
        }
        #endregion

        #region 设备搜索
        //搜索列表：每种设备类型一个地址，其余字节0xFF表示该类型的全部设备
        public static List<UpdateManage.DEVICE_ADDR> search_list()
        {
            List<UpdateManage.DEVICE_ADDR> list = new List<UpdateManage.DEVICE_ADDR>();
            foreach (Protocol.DEV_TYPE type in Enum.GetValues(typeof(Protocol.DEV_TYPE)))
            {
                if (type != Protocol.DEV_TYPE.DEV_PC && type != Protocol.DEV_TYPE.DEV_ALL)
                {
                    UpdateManage.DEVICE_ADDR addr = new UpdateManage.DEVICE_ADDR();
                    // The first byte is the device type and the five 0xFF bytes match every device
                    // of it; a type valued 3 gives 03 FF FF FF FF FF.
                    addr.addr = new byte[] { (byte)type, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
                    list.Add(addr);
                }
            }
            return list;
        }

        private void btn_search_Click(object sender, EventArgs e)
        {
            listView_device.Items.Clear();
            // The status text changes only if search_device accepts the request.
            if (update_manage.search_device(txt_sec_code.Text, txt_dev_model.Text, search_list(), show_progress, device_search_finish))
            {
                label_state.Text = ResourceCulture.GetString("state_searching");
            }
        }

        private void btn_stop_Click(object sender, EventArgs e)
        {
            update_cancel_flag = true;
            update_manage.search_stop();
        }

        /// <summary>
        /// Each group result redraws the whole list from the list passed in.
        /// </summary>
        private void group_Device_Search_finesh(UpdateManage.DEVICE_ADDR dev_adr, List<DEVICE_BASE_INFO> list)
        {
            show_device_list(list);
        }

        private void device_search_finish(List<DEVICE_BASE_INFO> list)
        {
            show_device_list(list);
            show_state(string.Format(ResourceCulture.GetString("state_search_finish"), list.Count));
        }
        #endregion

        #region 批量升级
        private void btn_update_Click(object sender, EventArgs e)
        {
            List<DEVICE_INFO> list = new List<DEVICE_INFO>();
            foreach (ListViewItem item in listView_device.CheckedItems)
            {
                DEVICE_BASE_INFO dev = (DEVICE_BASE_INFO)item.Tag;
                // All checked devices get the same target version from txt_version.
                list.Add(new DEVICE_INFO { dest_ip = dev.dest_ip, dest_addr = dev.dest_addr, dev_model = dev.dev_model, sec_code = dev.sec_code, version = txt_version.Text });
            }
            // Returns before unpack_package when nothing is checked or an upgrade is running, so
            // the extracted folders are left as they are.
            if (list.Count == 0 || update_manage.update_flag)
            {
                return;
            }
            try
            {
                unpack_package(txt_package.Text);
            }
            catch (Exception ex)
            {
                // Extraction errors end the click here and show their message as the status.
                label_state.Text = ex.Message;
                return;
            }
            if (update_manage.update_device(list, update_finish, show_progress))
            {
                label_state.Text = ResourceCulture.GetString("state_updating");
            }
        }

        //升级包为zip：loader目录下的文件解压到temp\loader，其余的解压到temp\files
        public static void unpack_package(string package)
        {
            // Both folders are deleted first, so files from an earlier package can't mix with the
            // new one.
            foreach (string dir in new string[] { DeviceTask.file_path1, DeviceTask.file_path2 })
            {
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
            ZipFile.ExtractToDirectory(package, DeviceTask.file_path2);
            // The check appends "loader" directly to file_path2 and so relies on that path ending
            // in a separator. The move destination has its trailing backslash trimmed.
            if (Directory.Exists(DeviceTask.file_path2 + "loader"))
            {
                Directory.Move(DeviceTask.file_path2 + "loader", DeviceTask.file_path1.TrimEnd('\\'));
            }
            // Makes sure file_path1 exists even when the package has no loader folder; after a
            // move it already exists.
            Directory.CreateDirectory(DeviceTask.file_path1);
        }

        private void update_finish(List<DEVICE_INFO> list, int success_count, int fail_count)
        {
            BeginInvoke(new Action(() =>
            {
                foreach (ListViewItem item in listView_device.Items)
                {
                    // Results are matched to rows by IP in the first column, so rows sharing an IP
                    // all get the first matching result.
                    DEVICE_INFO info = list.Find(d => d.dest_ip == item.Text);
                    if (info != null)
                    {
                        item.SubItems[7].Text = ResourceCulture.GetString(info.result ? "success" : "fail");
                    }
                }
                label_state.Text = string.Format(ResourceCulture.GetString("state_update_finish"), success_count, fail_count);
            }));
        }
        #endregion

        #region 发送文件
        private void btn_send_file_Click(object sender, EventArgs e)
        {
            // With no device selected, the short-circuit skips the transfer entirely.
            if (current_device != null && update_manage.file_transfer(txt_file.Text, txt_dest_file.Text, Protocol.FILE_TRANSFER_TYPE.TYPE_DOWMLOAD,
                current_device.dest_ip, file_finish, file_progress))
            {
                label_state.Text = ResourceCulture.GetString("state_sending");
            }
        }

        private void file_finish(FileTask.FILE_TASK_DESC task_desc, Protocol.FILE_FLAG result)
        {
            show_state(task_desc.file_name + " " + ResourceCulture.GetString(result == Protocol.FILE_FLAG.FILE_FLAG_OK ? "success" : "fail"));
            // Shared by manual sends and pushes. It records the result and signals launch_push. In
            // interactive use nothing waits, and the signal stays set until launch_push resets it.
            launch_push_ok = result == Protocol.FILE_FLAG.FILE_FLAG_OK;
            launch_push_done.Set();
        }

        private void file_progress(FileTask.FILE_TASK_DESC task_desc, int progress)
        {
            show_progress(progress);
        }
        #endregion

        #region 开发者模式
        private void btn_developer_Click(object sender, EventArgs e)
        {
            // One handler serves both buttons; any sender other than btn_dev_enter means exit.
            Protocol.DEVELOPER_CONTROL type = sender == btn_dev_enter ? Protocol.DEVELOPER_CONTROL.DEVELOPER_ENTER : Protocol.DEVELOPER_CONTROL.DEVELOPER_EXITS;
            if (current_device != null)
            {
                update_manage.Developer_Control(txt_account.Text, txt_password.Text, current_device.dev_model, current_device.dest_ip, current_device.dest_addr, type, developer_result);
            }
        }

        private void developer_result(string dest_ip, byte[] dest_addr, Protocol.DEVELOPER_CONTROL type, bool result)
        {
            // Reuses the button and group captions as words in the status message.
            string text = ResourceCulture.GetString(type == Protocol.DEVELOPER_CONTROL.DEVELOPER_ENTER ? "btn_dev_enter" : "btn_dev_exit");
            show_state(dest_ip + " " + ResourceCulture.GetString("groupBox_developer") + " " + text + " " + ResourceCulture.GetString(result ? "success" : "fail"));
        }
        #endregion

        #region 推送图片
        private void btn_push_Click(object sender, EventArgs e)
        {
            if (current_device != null)
            {
                push_image = txt_image.Text;
                // The combo box index is cast straight to ResourceType, so the item order must
                // follow the enum's values. The request goes to port 8300 on the device.
                update_manage.push.ResourceAsk(new IPEndPoint(IPAddress.Parse(current_device.dest_ip), 8300), current_device, (ResourceType)comboBox_resource.SelectedIndex);
                label_state.Text = ResourceCulture.GetString("state_pushing");
            }
        }

        private void rec_resource(string destip, byte[] buff, int len, ResourceState sta)
        {
            try
            {
                // Runs from the manager's event, so conversion or send errors are shown as status
                // instead of propagating.
                push_resource(update_manage, destip, sta, push_image, file_finish, file_progress);
            }
            catch (Exception ex)
            {
                show_state(ex.Message);
            }
        }

        //设备回复了分辨率、大小和路径：转换图片，回复开始，再发送文件
        public static void push_resource(UpdateManage update_manage, string destip, ResourceState sta, string image,
            FileTask.FileTask_Finish_CallBack finish, FileTask.FileTask_Progress_CallBack progress)
        {
            MemoryStream ms = new MemoryStream();
            // Converts the image to JPEG in memory at the resolution and maximum size the device
            // reported.
            JpegConvert.SaveToJpeg(image, ms, sta.Resolution.w, sta.Resolution.h, sta.SizeMax);
            byte[] state = update_manage.push.ResourceSendState(sta, PushResource.ResourceStateType.Start);
            // The header's length field is the state payload's length plus 42.
            byte[] head = new Header().CommonDataHead(sta.dstAddr, 0x20, 0x11, (short)(state.Length + 42));
            byte[] sendbuf = new byte[head.Length + state.Length];
            Array.Copy(head, 0, sendbuf, 0, head.Length);
            Array.Copy(state, 0, sendbuf, head.Length, state.Length);
            // The start state goes out over udp_connect2 to port 8300 before file_transfer begins.
            update_manage.udp_connect2.creat_udp_pack_new1115(destip, sta.dstAddr, 8300, sendbuf, sendbuf.Length);
            // Sends the JPEG bytes from memory to the file path the device gave, reporting through
            // the same finish and progress callbacks as a manual send.
            update_manage.file_transfer(sta.FilePath, ms.ToArray(), (uint)ms.Length, Protocol.FILE_TRANSFER_TYPE.TYPE_DOWMLOAD, destip, finish, progress);
        }
        #endregion

        #region 管理中心带参数启动
        /// <summary>
        /// Time limit in milliseconds, so each device gets up to 30 seconds.
        /// </summary>
        private const int LAUNCH_PUSH_TIMEOUT = 30000;          //推送一台设备最长等待时间
        private AutoResetEvent launch_push_done = new AutoResetEvent(false);
        /// <summary>
        /// Written by file_finish on the callback thread and read by the push worker after its
        /// wait.
        /// </summary>
        private bool launch_push_ok;

        //语言同Lang.languageflag：1中文，2繁体，3西班牙文，其余英文
        private static string launch_culture()
        {
            string[] cultures = { "en-US", "zh-CN", "zh-TW", "es-ES" };
            int lang = Config.UpadateLanguage_type;
            // Index 2 gives zh-TW, while 0, negative values and 4 or more give en-US.
            return lang > 0 && lang < cultures.Length ? cultures[lang] : cultures[0];
        }

        //不等点击：升级或推送管理中心下发的设备，结果写到标准输出后退出
        private void launch_start(object sender, EventArgs e)
        {
            // Only IP, address and model come from Config, so the other columns show blank.
            List<DEVICE_BASE_INFO> devices = Config.Updatelist.ConvertAll(d => new DEVICE_BASE_INFO { dest_ip = d.ip, dest_addr = d.addr, dev_model = d.model });
            show_device_list(devices);
            // A software upgrade starts from the UI thread. Other types run on a worker, because
            // launch_push blocks on waits and calls Invoke.
            if (Config.UpadateUpgrade_type == (int)RecordType.UpgradeType.SOFTWARE)
            {
                launch_update(devices);
            }
            else
            {
                // A background thread, so it does not keep the process alive once Exit runs.
                new Thread(() => launch_push(devices)) { IsBackground = true }.Start();
            }
        }

        private void launch_update(List<DEVICE_BASE_INFO> devices)
        {
            List<DEVICE_INFO> list = new List<DEVICE_INFO>();
            try
            {
                // Any failure reading the version file or unpacking clears the list, so the whole
                // batch counts as failed.
                string version = File.ReadAllText(Config.UpadateVersion_file).Trim();
                foreach (DEVICE_BASE_INFO dev in devices)
                {
                    list.Add(new DEVICE_INFO { dest_ip = dev.dest_ip, dest_addr = dev.dest_addr, dev_model = dev.dev_model, version = version });
                }
                unpack_package(Config.UpadateFilePath);
            }
            catch (Exception ex)
            {
                label_state.Text = ex.Message;
                list.Clear();
            }
            if (list.Count == 0)
            {
                // Reports zero successes and every device as failed, which also exits the process.
                launch_report(0, devices.Count);
                return;
            }
            // The completion callback first marks results in the list, then reports and exits.
            update_manage.update_device(list, (l, success_count, fail_count) =>
            {
                update_finish(l, success_count, fail_count);
                launch_report(success_count, fail_count);
            }, show_progress);
            label_state.Text = ResourceCulture.GetString("state_updating");
        }

        //一台一台地走窗口的推送，文件发送结束或超时后再推下一台
        private void launch_push(List<DEVICE_BASE_INFO> devices)
        {
            int success_count = 0;
            ResourceType type = Config.UpadateUpgrade_type == (int)RecordType.UpgradeType.LOGO ? ResourceType.Logo : ResourceType.MainBackground;
            foreach (DEVICE_BASE_INFO dev in devices)
            {
                // Reset per device, so a leftover signal or result from an earlier device or
                // manual send is not counted.
                launch_push_ok = false;
                launch_push_done.Reset();
                // Invoke waits until the click has run with these values, reusing the interactive
                // path that reads txt_image and the combo box.
                Invoke(new Action(() =>
                {
                    current_device = dev;
                    txt_image.Text = Config.UpadateFilePath;
                    comboBox_resource.SelectedIndex = (int)type;
                    btn_push_Click(btn_push, EventArgs.Empty);
                }));
                // If the device never replies or the send outlasts 30 seconds, launch_push_ok
                // stays false and the device counts as failed.
                launch_push_done.WaitOne(LAUNCH_PUSH_TIMEOUT);
                if (launch_push_ok)
                {
                    success_count++;
                }
            }
            // Failures are the devices that did not succeed: 3 devices with 2 successes report 1
            // failure.
            launch_report(success_count, devices.Count - success_count);
        }

        //结果单独一行，格式同UpdateError:N：成功台数、失败台数
        private void launch_report(int success_count, int fail_count)
        {
            BeginInvoke(new Action(() =>
            {
                // The blank line first puts the result on a line of its own; 2 successes and 1
                // failure print "UpdateSuccess:2 UpdateFail:1".
                Console.WriteLine();
                Console.WriteLine(string.Format("UpdateSuccess:{0} UpdateFail:{1}", success_count, fail_count));
                // Exits with code 0 whatever the counts are.
                Environment.Exit(0);
            }));
        }
        #endregion
    }
}

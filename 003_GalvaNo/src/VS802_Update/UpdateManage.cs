/*
 * Manages device discovery, batch firmware updates, single file transfers, developer-mode requests
 * and resource-configuration replies over two UDP sockets: udp_connect on COMMON_PORT for update
 * and file traffic, and udp_connect2 on port 8300 for the resource protocol. Both sockets hand
 * every packet to Udp_Recv_Deal. Udp_Recv_Deal copies the packet into RevInfoQueue and signals one
 * background thread. That thread runs DealMesInfo, which drains the queue in arrival order and
 * picks a parser by the port the packet came in on. The parsers read the 4-byte cid at the front
 * of each packet and route the message to the matching DeviceTask or FileTask. Search, update and
 * developer requests each keep their own state fields and a busy flag that allows one run of each
 * at a time.
 */
using System;
using VS802_Update.Cls;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using GalvaNo;
using ManagerCenter;
using ManagerCenter.IO;

namespace VS802_Update
{
    /// <summary>
    /// Each instance owns both sockets, the receive queue and the worker thread. Every request it
    /// sends gets a fresh cid, and that cid is the only key used to match replies back to the
    /// request.
    /// </summary>
    public class UpdateManage
    {	

        /// <summary>
        /// Six-byte hardware address of a device to search for. search_device sends one search
        /// request per entry in the list, in list order.
        /// </summary>
        public class DEVICE_ADDR
        {
            public byte[] addr = new byte[6];
            
        }
        /// <summary>
        /// Pairs a standalone FileTask with the caller's callbacks. The task itself is registered
        /// with UpdateManage's FileTask_Finish_CallBack and FileTask_Progress_CallBack. Those look
        /// the entry up by cid and forward to the callbacks stored here.
        /// </summary>
        public class FILE_TASK_INFO
        {
            public FileTask task = null;
            public FileTask.FileTask_Finish_CallBack finish_callback = null;
            public FileTask.FileTask_Progress_CallBack progress_callback = null;
        }
        /// <summary>
        /// Carries one received search reply to a thread-pool worker, because QueueUserWorkItem
        /// passes only a single object to deal_search.
        /// </summary>
        public class MyObject
        {
            public string destip;
            public byte[] buff;
            public int len;
        }
        
        /// <summary>
        /// Every search request goes to the limited broadcast address. The hardware address being
        /// searched travels inside the packet built by Protocol.Creat_DeviceSearch_Pack.
        /// </summary>
        private const string BROCAST_IP = "255.255.255.255";
        /// <summary>
        /// This value is used for both the local and the remote port of update, developer and file
        /// traffic. DealMesInfo also uses it to tell these packets apart from resource-protocol
        /// packets.
        /// </summary>
        private const int COMMON_PORT = 16802;  //升级协议端口默认16802
        public UpdateManage.Device_Search_Finish_Delegate device_search_deal = null;         //设备搜索结束回调函数
        public UpdateManage.Device_Search_Progress_Delegate device_search_progress = null;   //设备搜索进度回调函数

        /// <summary>
        /// update_device sets this to the caller's own list object. State, result, progress, cid
        /// and try_count are therefore written into the caller's DEVICE_INFO objects.
        /// </summary>
        private List<DEVICE_INFO> device_info_list = new List<DEVICE_INFO>();       //记录升级设备列表
        /// <summary>
        /// Holds only the update tasks that are running now. DeviceTask_Finish_CallBack removes a
        /// task when it ends, and toggle_device_update keeps the count at or below
        /// UPDATE_DEVICE_MAX.
        /// </summary>
        public List<DeviceTask> device_task_list = new List<DeviceTask>();   //记录当前的所有升级任务
        public UpdateManage.Update_Finish_Delegate update_finish_deal = null;   //升级结束回调函数 
        public UpdateManage.Update_Progress_Delegate update_progress_deal = null; //升级进度回调函数
        /// <summary>
        /// device_finish_lock guards starting and ending device tasks. Progress reports take a
        /// separate lock, so a progress callback never waits for a finish callback or the reverse.
        /// </summary>
        private object device_finish_lock = new object();           //升级完成锁
        private object device_progress_lock = new object();         //升级进度锁
        private int UPDATE_DEVICE_MAX = 50;           //允许同时升级的设备数量，默认50
        public bool update_flag = false;                     //升级标志
        /// <summary>
        /// Worked case with the value 1: the first failed attempt raises try_count to 1, and 1 &lt;
        /// 1 is false, so the device ends as failed with no retry. With 3, a device could be
        /// attempted up to three times.
        /// </summary>
        private int UPDATE_TRY_MAX = 1;                 //可重试次数,可根据重试次数判断升级是否成功
        //设备搜索参数
        public bool search_flag = false;        //设备搜索标志
        /// <summary>
        /// deal_search fills this list on thread-pool threads while holding
        /// lock_device_search_list. The same list object is passed to the search callbacks and the
        /// group event.
        /// </summary>
        public List<DEVICE_BASE_INFO> device_search_list = new List<DEVICE_BASE_INFO>(); //搜索结果
        private readonly object lock_device_search_list = new object();
        public string local_ip;        //pc 机使用的ip
        public Udp_Connect udp_connect=null;  //升级协议使用的udp socket
        public Udp_Connect udp_connect2;  //资源配置协议使用的udp socket，一些向下发给设备的信息（如心跳、拔插等等）需要通过资源配置协议的socket发送
        public List<DEVICE_ADDR> sear_addr_list;              //需要搜索的地址列表，组播、广播地址不需要写出来，程序会从设备申请地址中提取
        /// <summary>
        /// Index into sear_addr_list. search_device sets it to 0, and only
        /// Device_Search_Ask_Delegate advances it.
        /// </summary>
        public int current_search_addr;    //当前正在搜索发送的地址编号
        public string search_sec_code;          //当前正在搜索的安全码
        public string search_dev_modle;         //当前正在搜索的设备型号
        /// <summary>
        /// deal_search logs and drops any reply whose first 4 bytes differ from this value, so
        /// replies to an earlier search are not mixed in.
        /// </summary>
        public byte[] search_cid;              //搜索使用的cid，搜索结果的cid必须与search_cid一致
        //开启开发者模式参数
        private byte[] developer_cid;           //开发者控制的cid
        private byte[] developer_dest_addr;     //被控设备的硬件地址
        private Protocol.DEVELOPER_CONTROL developer_type;   //被控设备是开启开发者模式还是关闭开发者模式
        UpdateManage.Device_Developer_Delegate developer_callback;              //开启开发者模式的结果回调函数
        /// <summary>
        /// Allows one developer request at a time. Either the matching reply in Udp_file_Recv_deal
        /// or the final send callback in Device_Developer_Ask_Delegate clears it.
        /// </summary>
        private bool developer_flag = false;                       //开启开发者模式的过程标志
        private string developer_model = "";
        private string developer_dest_ip = "";
        /// <summary>
        /// Runs DealMesInfo. It is marked background, so it does not keep the process alive once
        /// the foreground threads have ended.
        /// </summary>
        public Thread DealRevMesInfo = null;
        private string dstPath;
        private System.IO.MemoryStream ms = null;
        /**************************文件传输参数*/
        private List<FILE_TASK_INFO> file_task_list = new List<FILE_TASK_INFO>();
        private object file_task_lock = new object();

        /**************************接收资源配置协议回复******/
        public GalvaNo.UpdateProtocol.PushResource push = null;
        /// <summary>
        /// The consumer thread is started before the sockets begin receiving, so Udp_Recv_Deal has
        /// a thread ready to drain what it queues. Both sockets share Udp_Recv_Deal, and the port
        /// stored with each packet tells DealMesInfo which parser to use.
        /// </summary>
        public UpdateManage(string local_ip)
        {
            DealRevMesInfo = new Thread(new ThreadStart(DealMesInfo))
            {
                IsBackground = true
            };
            DealRevMesInfo.Start();
            this.local_ip = local_ip;
            udp_connect = new Udp_Connect(local_ip, COMMON_PORT);
            udp_connect.udp_recv_delegate = new Udp_Connect.Udp_Recv_Delegate(this.Udp_Recv_Deal);
            udp_connect.start_recv();
            udp_connect2 = new Udp_Connect(local_ip, 8300);
            udp_connect2.udp_recv_delegate = new Udp_Connect.Udp_Recv_Delegate(this.Udp_Recv_Deal);
            udp_connect2.start_recv();
            push = new GalvaNo.UpdateProtocol.PushResource(udp_connect2);

        }
        //设置本地使用监听的端口
        public void set_local_ip(string ip)
        {
            // The constructor always creates both sockets, so when udp_connect is non-null
            // udp_connect2 is too. Both are closed before new ones are bound on the new address.
            if (udp_connect != null)
            {
                udp_connect.close();
                udp_connect2.close();
            }
            local_ip = ip;
            udp_connect = new Udp_Connect(local_ip, COMMON_PORT);
            udp_connect.udp_recv_delegate = new Udp_Connect.Udp_Recv_Delegate(this.Udp_Recv_Deal);
            udp_connect.start_recv();
            udp_connect2 = new Udp_Connect(local_ip, 8300);
            udp_connect2.udp_recv_delegate = new Udp_Connect.Udp_Recv_Delegate(this.Udp_Recv_Deal);
            udp_connect2.start_recv();
            // push is rebuilt because the old PushResource was bound to the udp_connect2 that was
            // just closed.
            push = new GalvaNo.UpdateProtocol.PushResource(udp_connect2);
        }
        /********************************设备搜索接口****************/
        //开启设备搜索，sec_code为安全码，dev_model为设备型号
        public bool search_device(string sec_code, string dev_modle, List<DEVICE_ADDR> list, UpdateManage.Device_Search_Progress_Delegate progress_callback, UpdateManage.Device_Search_Finish_Delegate finish_callback)
        {
            // Returns false if a search is already running or the address list is empty. Only the
            // first address is sent here, and each later address is chained from
            // Device_Search_Ask_Delegate.
            if (search_flag == false && list.Count > 0)
            {
                search_flag = true;
                device_search_list.Clear();
                current_search_addr = 0;
                sear_addr_list = list;
                search_dev_modle = dev_modle;
                search_sec_code = sec_code;
                device_search_progress = progress_callback;
                device_search_deal = finish_callback;
                // A new cid for each search lets deal_search reject late replies to a previous
                // search.
                search_cid = Get_Cid();
                //打印搜索列表
                sear_addr_list_printf(sear_addr_list);
                // The same filter text, "SecCode=" plus the code and a newline, goes with every
                // address of this search.
                string filter_string = "SecCode=" + search_sec_code + "\n";
                // Clears the shared cancel flag. Device_Search_Ask_Delegate checks it between
                // addresses to end a search early.
                MainForm.update_cancel_flag = false;
                Send_Device_Search_Ask(search_cid, sear_addr_list[current_search_addr].addr, search_dev_modle, filter_string);
                return true;
            }
            else
                return false;
        }
        //停止搜索设备
        public void search_stop()
        {
            // Clearing the flag sends nothing. The finish callback fires when the request in
            // flight reaches its final send callback and finds the flag false.
            if(search_flag == true)
            {
                search_flag = false;
            }
        }
        public static void sear_addr_list_printf(List<DEVICE_ADDR> list)
        {
            Console.WriteLine("Search Addr List:");
            for (int i = 0; i < list.Count; i++)
            {
                // Prints the six bytes in decimal and separated by spaces, for example "addr:0 0 0
                // 0 0 1".
                Console.WriteLine("addr:" + list[i].addr[0] + " " + list[i].addr[1] + " " + list[i].addr[2]
                    + " " + list[i].addr[3] + " " + list[i].addr[4] + " " + list[i].addr[5]);
            }
        }
        //处理搜索结果
        private void deal_device_search()
        {
            // The 500 ms sleep runs on whatever thread invoked the send callback, so that thread
            // is held up too. Replies that arrive during the wait are still added to
            // device_search_list.
            if (device_search_deal != null)
            {
                //防止有些设备比较慢，搜索结果还在路上，稍微等等，或许应该起个定时器啥的，
                //不过这种功能可以到应用程序里面实现，这里就没去做啦
                Thread.Sleep(500);
                // The live list is passed, not a copy, so deal_search can still add devices after
                // the callback has started.
                device_search_deal.Invoke(device_search_list);
            }
        }

        /*搜索-组内单个设备搜索结束委托*/
        public delegate void delegate_group_Device_Search_finesh(UpdateManage.DEVICE_ADDR dev_adr, List<DEVICE_BASE_INFO> list);
        /// <summary>
        /// Raised once per searched address. It carries that address and the whole accumulated
        /// result list, which includes devices found for earlier addresses.
        /// </summary>
        public event delegate_group_Device_Search_finesh group_Device_Search_finesh;
        /*搜索-组内单个设备回调函数*/
        private void Device_Search_Ask_Delegate(int sendtime)
        {
            // sendtime is the send count reported by Udp_Connect. Send_Device_Search_Ask asks for
            // 3 sends, and only the callback for count 3 moves the search on. Counts 1 and 2 are
            // ignored.
            switch (sendtime)
            {
                case 1:break;
                case 2:break;
                case 3:
                    if (search_flag == true)
                    {
                        group_Device_Search_finesh.Invoke(sear_addr_list[current_search_addr],device_search_list);
                        current_search_addr++;
                        if (device_search_progress != null)
                        {
                            // Worked case: with 4 addresses, finishing the first reports 1*100/4 =
                            // 25 and finishing the last reports 100. Integer division rounds down,
                            // so with 3 addresses the first reports 33.
                            device_search_progress.Invoke(current_search_addr * 100 / sear_addr_list.Count);
                        }
                        if (current_search_addr < sear_addr_list.Count)
                        {   
                            // Cancelling is checked only after an address completes, so the
                            // request already in flight always runs through its three sends.
                            if (MainForm.update_cancel_flag)
                            {
                                deal_device_search();
                                search_flag = false;
                            }
                            else
                            {
                                string filter_string = "SecCode=" + search_sec_code + "\n";
                                Send_Device_Search_Ask(search_cid, sear_addr_list[current_search_addr].addr, search_dev_modle, filter_string);
                            }
                        }
                        else
                        {
                            deal_device_search();
                            search_flag = false;
                        }
                    }
                    else
                    {
                        // Reached after search_stop. Results are reported once, and search_flag is
                        // already false.
                        deal_device_search();
                    }
                    break;
            }
        }
        /*搜索-组内单个设备*/
        private void Send_Device_Search_Ask(byte[] cid, byte[] dest_addr, string dev_model, string filter_string) //发送问询请求
        {
            // The request goes out on udp_connect with the tag "DeviceSearch", and its send
            // callbacks come back to Device_Search_Ask_Delegate.
            Protocol.SEND_BUFF sendbuff = Protocol.Creat_DeviceSearch_Pack(cid, dest_addr, dev_model, filter_string);
            udp_connect.creat_udp_pack(BROCAST_IP, COMMON_PORT, sendbuff.buff, (int)sendbuff.len, 3, 1, 500, new Udp_Connect.Udp_Pack_Delegate(this.Device_Search_Ask_Delegate), "DeviceSearch");
        }
        /********************开启开发者模式流程*********************/
        public bool Developer_Control(string account, string password, string dev_model, string dest_ip, byte[] dest_addr, Protocol.DEVELOPER_CONTROL type, Device_Developer_Delegate callback)
        {
            // Refuses to start while a developer request is pending or when there is no target
            // address. In either case the callback is never called.
            if (developer_flag == true || dest_addr == null)
            {
                return false;
            }
            // A new cid is the key that Udp_file_Recv_deal compares against developer_cid when the
            // reply arrives.
            developer_cid = Get_Cid();
            developer_model = dev_model;
            developer_dest_ip = dest_ip;
            developer_dest_addr = dest_addr;
            developer_type = type;
            developer_callback = callback;
            developer_flag = true;
            // The account and password travel as the text body built by build_developer_sdp, sent
            // to the single dest_ip rather than broadcast.
            Send_Developer_Ask(developer_dest_ip, developer_cid, developer_dest_addr, developer_model, developer_type, build_developer_sdp(account,password));
            return true;
        }
        public string build_developer_sdp(string account, string password)
        {
            string sdp_info = "";
            sdp_info += "Account=" + account + "\n";
            sdp_info += "Password=" + password + "\n";
            // The body is one key=value pair per line followed by a NUL character. For account "a"
            // and password "b" it is "Account=a\nPassword=b\n\0".
            sdp_info += '\0';
            return sdp_info;
        }
        /*回调函数*/
        private void Device_Developer_Ask_Delegate(int sendtime)
        {
            // Send_Developer_Ask asks for 4 sends. Reaching count 4 with the request still pending
            // is reported as a failure. When the reply arrives first, Udp_file_Recv_deal removes
            // the pending "DeveloperAsk" pack, so this case does not fire for it.
            switch (sendtime)
            {
                case 1: break;
                case 2: break;
                case 3: break;
                case 4:
                    developer_flag = false;
                    if (developer_callback != null)
                    {
                        developer_callback.Invoke(developer_dest_ip, developer_dest_addr, developer_type,false);
                    }
                    break;
            }

        }
        private void Send_Developer_Ask(string dest_ip, byte[] cid, byte[] dest_addr, string dev_model, Protocol.DEVELOPER_CONTROL type, string sdp_info) //发送问询请求
        {
            Protocol.SEND_BUFF sendbuff = Protocol.Creat_UpdateDeveloperAsk_Pack(cid, dest_addr, dev_model, type, sdp_info);
            // Unicast to the device's IP on COMMON_PORT, tagged "DeveloperAsk" so the reply
            // handler can remove it by that tag.
            udp_connect.creat_udp_pack(dest_ip, COMMON_PORT, sendbuff.buff, (int)sendbuff.len, 4, 1, 500, new Udp_Connect.Udp_Pack_Delegate(this.Device_Developer_Ask_Delegate), "DeveloperAsk");
        }

        /**************文件传输接口*******************************/
        //单个文件传输，异步
        //source_file需要传送的文件句柄
        //dest_file文件在设备存储的位置
        //dest_ip目标地址
        //finish_callback回调函数
        //progress_callback进度回调函数
        public bool file_transfer(string source_file, string dest_file, Protocol.FILE_TRANSFER_TYPE type, string dest_ip,
            FileTask.FileTask_Finish_CallBack finish_callback, FileTask.FileTask_Progress_CallBack progress_callback)
        {
            // Returns true once the task has started, not when it completes; the outcome comes
            // later through finish_callback. Validation, cid and fid assignment, buffer creation
            // and registration all happen before the start.
            FileTask.FILE_TASK_DESC task_desc = new FileTask.FILE_TASK_DESC();
            if (type == Protocol.FILE_TRANSFER_TYPE.TYPE_DOWMLOAD)
            {
                try
                {
                    System.IO.FileInfo file = new System.IO.FileInfo(source_file);
                    // The length comes from the file on disk. Any exception while reading it, such
                    // as a missing file, is logged and returns false.
                    task_desc.file_len = (uint)file.Length;
                }
                catch (System.Exception e)
                {
                    Console.WriteLine("get file len erro," + source_file + "Exception:" + e.ToString());
                    return false;
                }       //获取文件大小

            }
            else
            {
                // Only TYPE_DOWMLOAD is accepted. Every other type returns false without creating
                // anything.
                Console.WriteLine("sorry, it is unsupport now!");
                return false;
            }
            byte[] cid = Get_Cid();
            // The cid must be unique across both device tasks and standalone file tasks, because
            // Udp_file_Recv_deal routes replies by cid and checks device tasks first.
            while (search_device_task_list(cid) != -1 || search_file_task_list(cid) != -1)  //检查cid是否已经重复
            {
                cid = Get_Cid();
            }
            task_desc.cid = cid;      //分配cid，必须将cid写入到协议头中，否则收到回复后无法找到请求对应的cid，框架会报错
            byte[] fid = Get_fid();
            // fid uniqueness is checked only against standalone file tasks.
            while (search_file_task_list3(fid) != -1)  //检查fid是否已经重复
            {
                fid = Get_fid();
            }
            task_desc.fid = fid;    //给任务传进文件ID，必须将fid写入到协议头中，否则框架将不会回复
            task_desc.dest_ip = dest_ip; //写传进来的目的IP地址
            task_desc.local_port = COMMON_PORT; //这些端口都是随便填一个大于1024的，只要两头能够一致即可
            task_desc.dest_port = COMMON_PORT;
            task_desc.type = type; //只能写上传文件，也就是先填下载
            task_desc.local_file_name = source_file;  //写入本地文件名
            task_desc.file_name = dest_file;       //写入远端文件名，这个必须写成绝对路径形式，比如/systemdata/ini/xxxxx
            task_desc.check_type = Protocol.FILE_CHECK_TYPE.TYPE_NONE;  //不进行md5校验，设备那边字段保留，现在也没有编写md5校验子进程，所以不能使用
            // Creates a buffer for the local file before the task uses it.
            // FileTask_Finish_CallBack releases it through remove_file_buff once no task still
            // refers to the file name.
            Fs_agency.creat_file_buff(source_file);
            // The task is given UpdateManage's own callbacks, not the caller's. Those callbacks
            // look up the FILE_TASK_INFO by cid and forward the call.
            FileTask task = new FileTask(task_desc, udp_connect, true, FileTask_Finish_CallBack, FileTask_Progress_CallBack);    //创建一个文件传输任务
            FILE_TASK_INFO task_info = new FILE_TASK_INFO();                                   //添加到任务列表
            task_info.task = task;
            task_info.finish_callback = finish_callback;
            task_info.progress_callback = progress_callback;
            // The entry is added before File_Task_Start, so replies and callbacks that arrive as
            // soon as the task starts can find it by cid.
            lock (file_task_lock)
            {
                file_task_list.Add(task_info);
            }
            task.File_Task_Start();                                                           //启动这个文件传输任务
            return true;
        }
        //单个文件传输，异步
        //dest_file文件在设备存储的位置
        //file_data文件数据缓存
        //file_len文件长度
        //dest_ip目标地址
        //finish_callback回调函数
        //progress_callback进度回调函数
        public bool file_transfer(string dest_file, byte[] file_data,uint file_len, Protocol.FILE_TRANSFER_TYPE type, string dest_ip,
            FileTask.FileTask_Finish_CallBack finish_callback, FileTask.FileTask_Progress_CallBack progress_callback)
        {
            FileTask.FILE_TASK_DESC task_desc = new FileTask.FILE_TASK_DESC();
            if (type == Protocol.FILE_TRANSFER_TYPE.TYPE_DOWMLOAD)
            {
                // A null buffer or zero length is refused before any cid, fid or buffer is
                // allocated.
                if (file_data == null || file_len == 0)
                {
                    return false;
                }
            }else{
                Console.WriteLine("sorry, it is unsupport now!");
                return false;
            }
            byte[] cid = Get_Cid();
            while (search_device_task_list(cid) != -1 || search_file_task_list(cid) != -1)  //检查cid是否已经重复
            {
                cid = Get_Cid();
            }
            task_desc.cid = cid;      //分配cid，必须将cid写入到协议头中，否则收到回复后无法找到请求对应的cid，框架会报错
            byte[] fid = Get_fid();
            while (search_file_task_list3(fid) != -1)  //检查fid是否已经重复
            {
                fid = Get_fid();
            }
            task_desc.fid = fid;    //给任务传进文件ID，必须将fid写入到协议头中，否则框架将不会回复
            task_desc.dest_ip = dest_ip; //写传进来的目的IP地址
            task_desc.local_port = COMMON_PORT; //这些端口都是随便填一个大于1024的，只要两头能够一致即可
            task_desc.dest_port = COMMON_PORT;
            task_desc.type = type; //目前只支持下载文件
            task_desc.file_len = file_len;
            task_desc.file_name = dest_file;       //写入远端文件名，这个必须写成绝对路径形式，比如/systemdata/ini/xxxxx
            task_desc.check_type = Protocol.FILE_CHECK_TYPE.TYPE_NONE;  //不进行md5校验，设备那边字段保留，现在也没有编写md5校验子进程，所以不能使用
            // Fs_agency returns the name under which the data is buffered, and an empty name is
            // treated as failure. The name becomes local_file_name, which later decides when the
            // buffer can be released.
            task_desc.local_file_name =  Fs_agency.creat_file_buff(file_data, file_len);
            if (task_desc.local_file_name == "")
            {
                return false;
            }
            FileTask task = new FileTask(task_desc, udp_connect, true, FileTask_Finish_CallBack, FileTask_Progress_CallBack);    //创建一个文件传输任务
            FILE_TASK_INFO task_info = new FILE_TASK_INFO();                                   //添加到任务列表
            task_info.task = task;
            task_info.finish_callback = finish_callback;
            task_info.progress_callback = progress_callback;
            lock (file_task_lock)
            {
                file_task_list.Add(task_info);
            }
            task.File_Task_Start();                                                           //启动这个文件传输任务
            return true;
        }

        //文件传输完成回调一定要填，虽然框架里面有强制回调，但强制回调只做了释放Socket和记录了日志，里面并没有去清理文件传输的任务队列和关闭文件
        public void FileTask_Finish_CallBack(FileTask.FILE_TASK_DESC task_desc, Protocol.FILE_FLAG result)
        {
            // The caller's callback runs while the entry is still in file_task_list. The entry is
            // then removed before remove_file_buff runs, so this finished task no longer counts as
            // a user of its own file.
            lock (file_task_lock)
            {
                FILE_TASK_INFO task_info = search_file_task_list2(task_desc.cid);
                if (task_info != null)
                {
                    if (task_info.finish_callback != null)
                    {
                        task_info.finish_callback.Invoke(task_desc, result);
                    }
                    string file_name = task_desc.local_file_name;
                    file_task_list.Remove(task_info);
                    remove_file_buff(file_name);

                }
            }
        }
        //文件传输进度回调函数可以填也可以为空
        public void FileTask_Progress_CallBack(FileTask.FILE_TASK_DESC task_desc, int progress)
        {
            lock (file_task_lock)
            {
                // Progress is forwarded only for entries still in the list. A cid that is unknown
                // or already finished is ignored.
                FILE_TASK_INFO task_info = search_file_task_list2(task_desc.cid);
                if (task_info != null)
                {
                    if (task_info.progress_callback != null)
                    {
                        task_info.progress_callback.Invoke(task_desc, progress);
                    }
                }
            }
        }
        /***************升级设备接口*******************/
        //批量升级设备
        //dev_info_list需要进行升级的设备列表
        //update_finish_deal批量升级完成后回调函数
        //update_progress_deal批量升级进度回调函数
        public bool update_device(List<DEVICE_INFO> dev_info_list, Update_Finish_Delegate update_finish_deal, Update_Progress_Delegate update_progress_deal)
        {
            // Returns false while a batch is running or when the list is empty. Otherwise the
            // batch starts at once and the return does not wait for it.
            if (update_flag == false && dev_info_list.Count > 0)
            {
                update_flag = true;
                device_info_list = dev_info_list;
                this.update_finish_deal = update_finish_deal;
                this.update_progress_deal = update_progress_deal;
                // Resets every device to PRE_UPDATE with zero progress and tries, so results from
                // an earlier batch on the same objects do not carry over.
                device_info_preinit(device_info_list);
                // File buffers for everything under both DeviceTask paths are created once per
                // batch. They are released when the last device finishes.
                Fs_agency.creat_file_buff_list(DeviceTask.get_all_files(DeviceTask.file_path1));
                Fs_agency.creat_file_buff_list(DeviceTask.get_all_files(DeviceTask.file_path2));
                toggle_device_update();

                return true;
            }
            else
                return false;
        }
        //升级设备列表预加载
        private void device_info_preinit(List<DEVICE_INFO> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Every device uses COMMON_PORT as its local port, which DealMesInfo relies on to
                // route the replies to the update parser.
                list[i].local_port = COMMON_PORT;
                list[i].stat = DEVICE_STATE.PRE_UPDATE;
                list[i].result = false;
                list[i].progress = 0;
                list[i].try_count = 0;
            }
        }
        //开启升级列表中闲置的设备
        private int toggle_device_update()
        {
            // Starts tasks for waiting devices until the running count reaches UPDATE_DEVICE_MAX
            // or no PRE_UPDATE device is left. Both callers ignore the return value.
            DEVICE_INFO dev_info;
            DeviceTask.DEVICE_TASK_DESC task_desc;
            DeviceTask task;
            //首先加锁防止重入
            lock (device_finish_lock)
            {
                //如果闲置设备数量大于0
                if (get_idel_device_count() > 0)
                {
                    //如果当前在升级的设备小于允许在升级的设备，则创建升级任务
                    while (device_task_list.Count < UPDATE_DEVICE_MAX)
                    {
                        dev_info = get_next_device();
                        if (dev_info == null)
                        {
                            // The waiting devices ran out before the slots were full.
                            return 0;
                        }
                        // Moving the device out of PRE_UPDATE stops get_next_device from returning
                        // it again on the next pass of the loop.
                        dev_info.stat = DEVICE_STATE.INIT;
                        dev_info.progress = 0;
                        task_desc = new DeviceTask.DEVICE_TASK_DESC();
                        //分配cid
                        dev_info.cid = Get_Cid();
                        // A device gets a new cid on every attempt, including retries. It is
                        // checked only against running device tasks.
                        while (search_device_task_list(dev_info.cid) != -1)  //检查cid是否已经重复
                        {
                            dev_info.cid = Get_Cid();
                        }
                        task_desc.cid = dev_info.cid;
                        //分配目标地址
                        task_desc.dest_addr = dev_info.dest_addr;
                        task_desc.dest_ip = dev_info.dest_ip;
                        task_desc.local_port = dev_info.local_port;
                        task_desc.version = dev_info.version;
                        task_desc.dev_model = dev_info.dev_model;
                        task_desc.sec_code = dev_info.sec_code;
                        task_desc.dest_port = UpdateManage.COMMON_PORT;
                        task_desc.check_type = Protocol.FILE_CHECK_TYPE.TYPE_NONE;       //不使用md5
                        // The task is added to device_task_list right after construction.
                        // Udp_file_Recv_deal and the finish callback find it there by cid.
                        task = new DeviceTask(task_desc, udp_connect, DeviceTask_Finish_CallBack, DeviceTask_Progress_CallBack, true);  //注册回调函数并启动升级任务
                        device_task_list.Add(task);
                    }
                    return 0;
                }
                else
                {
                    //没有闲置设备预升级，但设备列表中有闲置设备仍在升级，等待所有设备升级结束，不需要做下一步的工作
                    return -1;
                }
            }
        }
        //定制设备升级完成回调函数，所有设备的回调均指向这里，为了防止重入必须加锁
        private void DeviceTask_Finish_CallBack(DeviceTask.DEVICE_TASK_DESC task_desc, Protocol.UPDATE_FLAG result)
        {
            // Both the task and the device info are looked up by cid. An unknown cid is logged and
            // returns without changing any counts, states or slots.
            lock (device_finish_lock)
            {
                DeviceTask devicetask = search_device_task_list2(task_desc.cid);
                if (devicetask == null)
                {
                    Console.WriteLine("Unknow device task, cid: " + ByteToString(task_desc.cid, 4));
                    return;
                }
                DEVICE_INFO info = search_device_info_list2(task_desc.cid);
                if(info == null)
                {
                    Console.WriteLine("Unknow device info, cid: " + ByteToString(task_desc.cid, 4));
                    return;
                }
                // try_count counts every finished attempt, successful or not, and is compared
                // against UPDATE_TRY_MAX below.
                info.try_count++;
                if (result == Protocol.UPDATE_FLAG.UPDATE_FLAG_OK)
                {
                    info.stat = DEVICE_STATE.UPDATE_ENDED;//升级完毕
                    info.result = true;
                }
                else
                {
                    if (info.try_count < UPDATE_TRY_MAX)
                    {
                        // Putting the device back in PRE_UPDATE makes toggle_device_update pick it
                        // up again with a fresh cid.
                        info.stat = DEVICE_STATE.PRE_UPDATE;//重试
                        info.result = false;
                    }
                    else
                    {
                        info.stat = DEVICE_STATE.UPDATE_ENDED;//异常，升级失败
                        info.result = false;
                    }
                }
                // The finished task is removed before the counts are checked, so its slot is free
                // when toggle_device_update runs below.
                device_task_list.Remove(devicetask);
                // The batch is finished only when every device is UPDATE_ENDED. Devices waiting in
                // PRE_UPDATE, including retries, and devices still running in INIT count as
                // unfinished.
                if (get_unfinish_device_count() == 0)//如果所有设备都升级完毕
                {
                    device_info_list_printf(device_info_list);
                    //关闭所有的与升级相关的文件句柄
                    remove_file_buff_list(DeviceTask.get_all_files(DeviceTask.file_path1));
                    remove_file_buff_list(DeviceTask.get_all_files(DeviceTask.file_path2));
                    // update_flag is cleared before the finish callback, so that callback may
                    // start a new batch with update_device.
                    update_flag = false;
                    if (update_finish_deal != null)//如果设置有回调函数
                    {
                        // The failure count is the total minus the successes. For example, 10
                        // devices with 7 results true are reported as (list, 7, 3).
                        update_finish_deal.Invoke(device_info_list, get_success_device_count(), device_info_list.Count - get_success_device_count());
                    }
                }
                else
                {
                    toggle_device_update();
                }
            }
        }
        //升级进度回调函数，注意计算进度的时候使用的是每个设备的升级进度的平均值，而不是接收了多少数据、应该发送多少数据计算出来的
        private void DeviceTask_Progress_CallBack(DeviceTask.DEVICE_TASK_DESC task_desc, int progress)
        {
            lock (device_progress_lock)
            {
                DEVICE_INFO info = search_device_info_list2(task_desc.cid);
                if (info == null)
                {
                    Console.WriteLine("Unknow device info, cid: " + ByteToString(task_desc.cid, 4));
                    return;
                }
                // Values above 100 are capped, so one device cannot push the average past 100.
                if (progress > 100)
                {
                    progress = 100;
                }
                info.progress = progress;
                if (update_progress_deal != null)
                {
                    // The reported value is the average over the whole list, not only the running
                    // devices. Devices not yet started count as 0.
                    update_progress_deal.Invoke(calculate_update_progress());
                }
            }
        }
        //计算当前设备总的升级进度
        private int calculate_update_progress()
        {
            int total_progress = 0;
            for (int i = 0; i < device_info_list.Count; i++)
            {
                total_progress += device_info_list[i].progress;
            }
            // Worked case: three devices at 100, 50 and 0 give 150*100/300 = 50. Integer division
            // rounds down, so 100, 100 and 0 give 66.
            return total_progress * 100 / (device_info_list.Count * 100);
        }


        //去掉一个file buffer缓冲
        public bool remove_file_buff(string file_name)
        {
            // Releases the buffer only when no standalone file task and no device task still
            // refers to the file. Returns false, and keeps the buffer, while one does.
            for (int i = 0; i < file_task_list.Count; i++)
            {
                if (file_task_list[i].task.task_desc.local_file_name == file_name)
                {
                    return false;
                }
            }
            for (int i = 0; i < device_task_list.Count; i++)
            {
                if (device_task_list[i].check_file(file_name))
                {
                    return false;
                }
            }
            Fs_agency.remove_file_buff(file_name);
            return true;
        }
        //去掉一个文件列表
        public bool remove_file_buff_list(List<string> file_list)
        {
            // Applies the same in-use check to each file separately and releases only the unused
            // ones. The return is always true.
            for (int i = 0; i < file_list.Count; i++)
            {
                bool flag = false;
                for (int j = 0; j < file_task_list.Count; j++)
                {
                    if (file_task_list[j].task.task_desc.local_file_name == file_list[i])
                    {
                        flag = true;
                        break;
                    }
                }
                if (flag == false)
                {
                    for (int j = 0; j < device_task_list.Count; j++)
                    {
                        if (device_task_list[j].check_file(file_list[i]))
                        {
                            flag = true;
                            break;
                        }
                    }
                }
                if (flag == false)
                {
                    Fs_agency.remove_file_buff(file_list[i]);
                }
            }

            return true;
        }
        //设置能同时升级的设备的数量，要求在没有开启升级流程（没有并发文件传输任务）之前设置
        //可根据具体情况手动设置
        public bool set_device_max(int max_count)
        {
            // Zero and negative values are refused. The new limit only affects tasks that
            // toggle_device_update starts afterwards, and running tasks are untouched.
            if (max_count > 0)
            {
                UPDATE_DEVICE_MAX = max_count;
                return true;
            }
            else
                return false;
        }
        #region 资源配置协议设置设备参数
        private void deal_search(object obj)
        {
            // Runs on a thread-pool thread, so several replies can be handled at once. That is why
            // the result list is locked.
            MyObject reply = obj as MyObject;
            string destip = reply.destip;
            byte[] buff = reply.buff;
            int len = reply.len;

            byte[] cid = new byte[4];//cid        
            byte[] dest_port = new byte[2];//目的端口

            // The first 4 bytes of a search reply hold the cid of the request it answers.
            Array.Copy(buff, 0, cid, 0, 4);

            if (Equals(cid, search_cid, 4))
            {
                lock (lock_device_search_list)
                {
                    // Devices are deduplicated by source IP. The first reply from an IP is kept
                    // and later replies from it are ignored.
                    if (device_base_info_search(destip) == null)
                    {
                        DEVICE_BASE_INFO dev_info_tem = new DEVICE_BASE_INFO();

                        // The key=value text runs from byte offset 64 to len. The device's 6-byte
                        // hardware address is taken from offsets 8 through 13.
                        byte[] sdp_buf = new byte[len - 64];
                        Array.Copy(buff, 64, sdp_buf, 0, len - 64);
                        string sdp_info = Encoding.ASCII.GetString(sdp_buf);
                        dev_info_tem.dest_addr = new byte[6];
                        Array.Copy(buff, 8, dev_info_tem.dest_addr, 0, 6);
                        dev_info_tem.hardware_version = Get_SDP_value(sdp_info, "Hardware");
                        dev_info_tem.software_version = Get_SDP_value(sdp_info, "Software");
                        dev_info_tem.mcu_version = Get_SDP_value(sdp_info, "MCU");
                        dev_info_tem.dest_ip = destip;
                        dev_info_tem.mac = Get_SDP_value(sdp_info, "MAC");
                        // The security code and model are copied from the current search, not read
                        // from the reply.
                        dev_info_tem.sec_code = search_sec_code;
                        dev_info_tem.dev_model = search_dev_modle;
                        device_search_list.Add(dev_info_tem);
                    }
                }
            }
            else
            {
                // A reply with the wrong cid is only logged. Nothing is added and no callback
                // fires.
                LogWrite.Add_log_unusual(String.Format("CID不匹配，(Equals(cid, search_cid, 4)),cid={0},search_cid={1}",
                    MainForm.bytetostring(cid), MainForm.bytetostring(search_cid)));
            }
        }
        public event rec_resource_delegate event_rec_resource;
        private void Udp_file_Recv_deal_Resource(string destip, byte[] buff, int len)
        {
            // Resource-protocol packets from port 8300 pass straight through to the parser below.
            updateManage_rec_resource(destip, buff, len);
        }
        private void updateManage_rec_resource(string destip, byte[] buff, int len)
        {
            // flag set to true means the packet is rejected. Each later check runs only if every
            // earlier one passed.
            bool flag = false;
            //1、寻找标头
            GalvaNo.UpdateProtocol.CommandHead header = new GalvaNo.UpdateProtocol.CommandHead(buff);
            // Rejects packets from which CommandHead could not build a header.
            if (!header.isHeadBulidByDat)
                flag = true;
            //2、数据匹配
            GalvaNo.UpdateProtocol.Package package = null;
            if (!flag)//2.1 cmd 匹配
            {
                //匹配公共数据包头
                if (!flag)
                    for (int i = 0; i < 10; ++i)
                    {
                        // The first 10 bytes of the public head must equal Header.PublicHead.
                        if (header.PublicHead[i] != Header.PublicHead[i])
                        {
                            flag = true;
                            break;
                        }
                    }
                //匹配随机码
                if (!flag)
                {
                    // The 8-byte cipher in the header must equal the one GetCipher derives from
                    // the header's own random code.
                    byte[] cipher = GalvaNo.UpdateProtocol.CommandHead.GetCipher(header.randomCode);
                    for (int i = 0; i < 8; ++i)
                    {
                        if (header.cipher[i] != cipher[i])
                        {
                            flag = true;
                            break;
                        }
                    }
                }


                if (!flag)
                {
                    // Any packet that passes the header checks removes the pending "ResourceAsk"
                    // pack for this IP, even before its command code is checked.
                    udp_connect2.remove_pack(destip, push.Build_Pack_Magic("ResourceAsk", destip));
                }

                // The lengths are cast to long so their sum cannot overflow int before the
                // comparison. For example, a 20-byte header with 100 bytes of data needs at least
                // 120 bytes both received and in the buffer.
                if (!flag && header.headerLen >= 0 && header.dataLen >= 0
                    && (long)header.headerLen + header.dataLen <= Math.Min(len, buff.Length))
                {
                    byte[] data = new byte[header.dataLen];
                    Array.Copy(buff, header.headerLen, data, 0, header.dataLen);
                    package = new GalvaNo.UpdateProtocol.Package(data, header.commandCode[0], header.commandCode[1]);
                    package.DstAddr = header.dstAddr;
                    package.SrcAddr = header.srcAddr;
                }
            }
            GalvaNo.UpdateProtocol.ResourceState sta = null;
            // Only a package with command 8336 is parsed. Any other command leaves sta null, and
            // no event is raised.
            if (package != null)
            {
                //包类型检查
                if (package.Command == 8336)
                {
                    //包格式检查
                    try
                    {
                        // The payload is ASCII with space-separated items. GetSplitString turns
                        // each item into a key and a value, and items it returns null for are
                        // skipped.
                        string dataStr = Encoding.ASCII.GetString(package.Data).ToString();
                        //消息拆分
                        string[] split = dataStr.Split(new char[] { ' ' });
                        //消息匹配
                        foreach (var item in split)
                        {
                            string[] key_value = GalvaNo.UpdateProtocol.PushResource.GetSplitString(item);
                            if (key_value != null)
                            {
                                if (key_value[0] == "CID")
                                {
                                    // The CID value is decimal. If several CID items appear, the
                                    // state for the last one is used.
                                    int cid = Convert.ToInt32(key_value[1]);

                                    sta = push.GetStateByCid(cid);
                                }
                            }
                        }

                        // A missing CID, or one push does not know, ends here without raising an
                        // event.
                        if (sta == null)
                        {
                            //失败-没有CID
                        }
                        else
                        {
                            // format_false marks the reply as unusable, but parsing of the
                            // remaining items still continues.
                            bool format_false = false;

                            //CID匹配-属于该次进程采集到的信息都添加进去
                            foreach (var item in split)
                            {
                                string[] key_value = GalvaNo.UpdateProtocol.PushResource.GetSplitString(item);
                                if (key_value != null)
                                {
                                    switch (key_value[0])
                                    {
                                        case "CID":
                                            sta.CID = Convert.ToInt32(key_value[1]);
                                            break;
                                        case "FILEID":
                                            sta.FileId = Convert.ToInt32(key_value[1]);
                                            break;
                                        case "FILEPATH":
                                            sta.FilePath = key_value[1].ToString();
                                            break;
                                        case "FORMAT":
                                            // Only "JPEG;YUV422" is accepted. Any other format
                                            // sends a NoSupport state back to the device on port
                                            // 8300 and marks the reply unusable.
                                            switch (key_value[1])
                                            {
                                                case "JPEG;YUV422":
                                                    sta.Format = GalvaNo.UpdateProtocol.ResourceState.ResourceFormat.JPEG_YUV422;
                                                    break;
                                                default:
                                                    //重新匹配格式
                                                    #region 发送重新匹配格式的命令

                                                    Header common_header = new Header();

                                                    //由于监视设备强制要求要两种格式中的其中一种，所以关闭资源格式
                                                    byte[] tempSdpBufReset = push.ResourceSendState(sta.DstEndPoint, sta.dstAddr, sta.CID, GalvaNo.UpdateProtocol.PushResource.ResourceStateType.NoSupport);
                                                    // The built header is copied first and the state
                                                    // payload second, into one buffer sent to the
                                                    // device's IP and address.
                                                    byte[] headReset = common_header.CommonDataHead(sta.dstAddr, 32, 17, (short)(tempSdpBufReset.Length + 42));
                                                    byte[] sendbufReset = new byte[tempSdpBufReset.Length + headReset.Length];
                                                    Array.Copy(headReset, 0, sendbufReset, 0, headReset.Length);
                                                    Array.Copy(tempSdpBufReset, 0, sendbufReset, headReset.Length, tempSdpBufReset.Length);

                                                    udp_connect2.creat_udp_pack_new1115(destip, sta.dstAddr, 8300, sendbufReset, sendbufReset.Length);
                                                    #endregion
                                                    format_false = true;
                                                    break;
                                            }
                                            break;
                                        case "RESOLUTION":
                                            // The resolution is "w;h", so "1280;720" gives w 1280
                                            // and h 720. Any other number of parts marks the reply
                                            // unusable, and a non-numeric part throws into the
                                            // catch below.
                                            string[] resolution = key_value[1].Trim().Split(new char[] { ';' });
                                            if (resolution.Length == 2)
                                            {
                                                sta.Resolution.w = Convert.ToInt32(resolution[0]);
                                                sta.Resolution.h = Convert.ToInt32(resolution[1]);
                                            }
                                            else
                                            {
                                                format_false = true;
                                            }
                                            break;
                                        case "SIZEMAX":
                                            sta.SizeMax = Convert.ToInt32(key_value[1]);
                                            break;
                                    }
                                }
                            }
                            // Prepare is set on the state object that push holds, even when the
                            // local sta is then nulled. Nulling only stops the event from being
                            // raised.
                            sta.State = GalvaNo.UpdateProtocol.ResourceState.StateType.Prepare;
                            if (format_false)
                            {
                                sta = null;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception while parsing, such as a bad number in Convert.ToInt32, is
                        // logged and suppresses the event.
                        LogWrite.Add_log_unusual("public ResourceState Receive()异常" + ex.ToString());
                        sta = null;
                    }
                }
                else
                {
                    sta = null;
                }
            }
            if (sta != null)
            {
                if (event_rec_resource != null)
                {
                    // Subscribers receive the raw packet together with the filled state object.
                    event_rec_resource.Invoke(destip, buff, len, sta);
                }
            }
        }
        #endregion
        //UDP接受到数据包后会将包头中的cid取出来给解析函数使用，来定位是哪一个会话的回复
        private void Udp_file_Recv_deal(string destip, byte[] buff, int len)
        {
            // Packet layout used for routing: bytes 0 to 3 are the cid, byte 4 is the function
            // code and byte 5 is the command.
            byte[] cid = new byte[4];//cid
            byte[] fid = new byte[2];//文件号
            //提取ID
            if (buff[4] == (byte)Protocol.FUNC_CODE.FUNC_UPDATE_MANAGE && buff[5] == (byte)Protocol.UPDATE_MANAGE_COMMON.CMD_SEARCH_REPLY)
            {
                // Search replies are handed to the thread pool, so a burst of replies does not
                // hold up the single queue thread.
                ThreadPool.QueueUserWorkItem(new WaitCallback(deal_search), new MyObject() { destip = destip, buff = buff, len = len }); 
            }
            else
            {
                // Other packets become a device-task message and a file-task message, filled in
                // only as far as each function code needs.
                DeviceTask.DEVICE_TASK_MSG dev_msg = new DeviceTask.DEVICE_TASK_MSG();
                FileTask.FILE_TASK_MSG msg = new FileTask.FILE_TASK_MSG();
                switch ((Protocol.FUNC_CODE)buff[4])
                {
                    case Protocol.FUNC_CODE.FUNC_UPDATE_MANAGE:
                        switch ((Protocol.UPDATE_MANAGE_COMMON)buff[5])
                        {
                            case Protocol.UPDATE_MANAGE_COMMON.CMD_SEARCH_REPLY:
                                break;
                            case Protocol.UPDATE_MANAGE_COMMON.CMD_UPDATE_DEVELOPER_REPLY:
                                Array.Copy(buff, 0, cid, 0, 4);
                                // A developer reply is accepted only when both its cid and its
                                // source IP match the pending request. Any other developer reply
                                // is dropped.
                                if (Equals(cid, developer_cid, 4))
                                {
                                    if (developer_dest_ip == destip)
                                    {
                                        udp_connect.remove_pack(developer_dest_ip, "DeveloperAsk");
                                        developer_flag = false;
                                        if (developer_callback != null)
                                        {
                                            // The byte at offset 80 of the reply decides the
                                            // result: 0 reports false, and any other value reports
                                            // true.
                                            if (buff[80] == 0)
                                            {
                                                developer_callback.Invoke(developer_dest_ip, developer_dest_addr, developer_type, false);
                                            }
                                            else
                                            {
                                                developer_callback.Invoke(developer_dest_ip, developer_dest_addr, developer_type, true);
                                            }
                                        }
                                    }
                                }
                                return;
                            case Protocol.UPDATE_MANAGE_COMMON.CMD_UPDATE_START_ASK:
                                dev_msg.msg = DeviceTask.DEVICE_TASK_MSG_VAL.MSG_UPDATE_START_ASK;
                                break;
                            case Protocol.UPDATE_MANAGE_COMMON.CMD_UPDATE_START_REPLY:
                                dev_msg.msg = DeviceTask.DEVICE_TASK_MSG_VAL.MSG_UPDATE_START_REPLY;
                                break;
                            case Protocol.UPDATE_MANAGE_COMMON.CMD_UPDATE_END_ASK:
                                dev_msg.msg = DeviceTask.DEVICE_TASK_MSG_VAL.MSG_UPDATE_END_ASK;
                                break;
                            case Protocol.UPDATE_MANAGE_COMMON.CMD_UPDATE_END_REPLY:
                                dev_msg.msg = DeviceTask.DEVICE_TASK_MSG_VAL.MSG_UPDATE_END_REPLY;
                                break;
                            default:
                                // Commands not listed are ignored.
                                return;
                        }
                        Array.Copy(buff, 0, cid, 0, 4);
                        dev_msg.argc = buff;
                        dev_msg.dest_ip = destip;
                        // The message goes only to a running device task with this cid. If none is
                        // running, the packet is dropped.
                        DeviceTask device_task = search_device_task_list2(cid);
                        if (device_task != null)
                        {
                            device_task.send_msg(dev_msg);
                        }
                        break;
                    case Protocol.FUNC_CODE.FUNC_PROTOCOL_DETECT:
                        switch ((Protocol.PROTOCOL_DETECT_COMMON)buff[5])
                        {
                            // Protocol-detect packets may belong to a device task or to a
                            // standalone file task. Device tasks are checked first, and the file
                            // list only when no device task has the cid.
                            case Protocol.PROTOCOL_DETECT_COMMON.CMD_PROTOCOL_ASK:
                                dev_msg.msg = DeviceTask.DEVICE_TASK_MSG_VAL.MSG_UPDATE_PROTOCOL_ASK;
                                msg.msg = FileTask.FILE_TASK_MSG_VAL.MSG_PROTOCOL_ASK;
                                break;
                            case Protocol.PROTOCOL_DETECT_COMMON.CMD_PROTOCOL_REPLY:
                                dev_msg.msg = DeviceTask.DEVICE_TASK_MSG_VAL.MSG_UPDATE_PROTOCOL_REPLY;
                                msg.msg = FileTask.FILE_TASK_MSG_VAL.MSG_PROTOCOL_REPLY;
                                break;
                            default:
                                return;
                        }
                        Array.Copy(buff, 0, cid, 0, 4);
                        dev_msg.argc = buff;
                        dev_msg.dest_ip = destip;
                        device_task = search_device_task_list2(cid);
                        if (device_task != null)
                        {
                            device_task.send_msg(dev_msg);
                        }
                        else
                        {
                            FILE_TASK_INFO task_info = search_file_task_list2(cid);
                            if (task_info != null)
                            {
                                msg.argc = buff;
                                msg.dest_ip = destip;
                                task_info.task.send_msg(msg);
                            }
                        }
                        break;
                    case Protocol.FUNC_CODE.FUNC_FILE_TRANSFER:
                        switch ((Protocol.FILE_TRANSFER_COMMON)buff[5])
                        {
                            case Protocol.FILE_TRANSFER_COMMON.CMD_FILE_STAR_ASK:
                                msg.msg = FileTask.FILE_TASK_MSG_VAL.MSG_FILE_START_ASK;
                                // The fid is read from offset 24 for start and end messages, and
                                // from offset 8 for data messages.
                                Array.Copy(buff, 24, fid, 0, 2);
                                break;
                            case Protocol.FILE_TRANSFER_COMMON.CMD_FILE_STAR_REPLY:
                                msg.msg = FileTask.FILE_TASK_MSG_VAL.MSG_FILE_START_REPLY;
                                Array.Copy(buff, 24, fid, 0, 2);
                                break;
                            case Protocol.FILE_TRANSFER_COMMON.CMD_FILE_END_ASK:
                                msg.msg = FileTask.FILE_TASK_MSG_VAL.MSG_FILE_END_ASK;
                                Array.Copy(buff, 24, fid, 0, 2);
                                break;
                            case Protocol.FILE_TRANSFER_COMMON.CMD_FILE_END_REPLY:
                                msg.msg = FileTask.FILE_TASK_MSG_VAL.MSG_FILE_END_REPLY;
                                Array.Copy(buff, 24, fid, 0, 2);
                                break;
                            case Protocol.FILE_TRANSFER_COMMON.CMD_FILE_DATA_ASK:
                                msg.msg = FileTask.FILE_TASK_MSG_VAL.MSG_FILE_DATA_ASK;
                                Array.Copy(buff, 8, fid, 0, 2);
                                break;
                            case Protocol.FILE_TRANSFER_COMMON.CMD_FILE_DATA_REPLY:
                                msg.msg = FileTask.FILE_TASK_MSG_VAL.MSG_FILE_DATA_REPLY;
                                Array.Copy(buff, 8, fid, 0, 2);
                                break;
                            default:
                                return;
                        }
                        Array.Copy(buff, 0, cid, 0, 4);
                        msg.argc = buff;
                        msg.dest_ip = destip;
                        device_task = search_device_task_list2(cid);
                        if (device_task != null)
                        {
                            // Inside a device task, the file is found by fid. A standalone
                            // transfer is found by cid alone.
                            FileTask filetask = device_task.search_file_task_list2(fid);
                            if (filetask != null)
                            {
                                filetask.send_msg(msg);
                            }
                        }
                        else
                        {
                            FILE_TASK_INFO task_info = search_file_task_list2(cid);
                            if (task_info != null)
                            {
                                task_info.task.send_msg(msg);
                            }
                        }
                        break;
                    case Protocol.FUNC_CODE.FUNC_FILE_MANAGE:
                        // File-management packets are accepted but not acted on.
                        break;
                }
                return;
            }
        }
        /**************************************
         * 接收到的数据处理中心
         **************************************/
        private Mutex mutex_RevInfoQueue = new Mutex();
        /// <summary>
        /// Both socket callbacks add to this queue and DealMesInfo removes from it. Add and
        /// RemoveAt each run under mutex_RevInfoQueue.
        /// </summary>
        public List<MesInfo> RevInfoQueue = new List<MesInfo>();
        /// <summary>
        /// Auto-reset means one Set releases one WaitOne and then resets. A Set with no thread
        /// waiting stays signalled until the next WaitOne.
        /// </summary>
        public AutoResetEvent autoreset = new AutoResetEvent(false);
        public void Udp_Recv_Deal(string remotip, byte[] buff, int len, int port)
        {
            // Clone gives the queue its own array, so the queued packet keeps its contents even if
            // the socket later reuses its receive buffer.
            MesInfo mes_info = new MesInfo
            {//向回调函数传递远程地址和收到的数据。
                data = (byte[])buff.Clone(),
                remoteIP = remotip,
                port = port,
                len = len
            };

            mutex_RevInfoQueue.WaitOne();
            RevInfoQueue.Add(mes_info);
            mutex_RevInfoQueue.ReleaseMutex();
            autoreset.Set();
        }
        //消息处理线程
        private void DealMesInfo()
        {
            // The loop never ends. The thread stops only because it is a background thread when
            // the process exits.
            while (true)
            {
                // The thread waits only when the queue is empty. A packet queued while a pass is
                // running leaves the event set, so the next wait returns at once.
                if (RevInfoQueue.Count == 0)
                {
                    autoreset.WaitOne();
                }
                // The count is taken once per pass, and packets that arrive during the pass are
                // handled in the next one. Each step reads index 0 and removes it only after
                // handling, which keeps arrival order.
                int number = RevInfoQueue.Count;
                for (int i = 0; i < number; ++i)
                {
                    if (RevInfoQueue[0] != null)
                    {
                        // The port picks the parser: COMMON_PORT goes to update and file handling,
                        // 8300 goes to resource handling, and packets from any other port are only
                        // removed.
                        if (RevInfoQueue[0].port == COMMON_PORT)
                        {
                            Udp_file_Recv_deal(RevInfoQueue[0].remoteIP, RevInfoQueue[0].data, RevInfoQueue[0].len);
                        }
                        else if (RevInfoQueue[0].port == 8300)
                        {
                            Udp_file_Recv_deal_Resource(RevInfoQueue[0].remoteIP, RevInfoQueue[0].data, RevInfoQueue[0].len);
                        }
                    }
                    mutex_RevInfoQueue.WaitOne();
                    RevInfoQueue.RemoveAt(0);
                    mutex_RevInfoQueue.ReleaseMutex();
                }
            }
        }

        
        /// <summary>
        /// One queued packet: the sender's IP, a private copy of the bytes, the received length and
        /// the port it arrived on.
        /// </summary>
        public class MesInfo
        {
            public string remoteIP;
            public byte[] data;
            public int port;
            public int len;
        }
        /// <summary>
        /// Callback signatures used by the developer, search, update and resource flows above.
        /// </summary>
        public delegate void Device_Developer_Delegate(string dest_ip, byte[] dest_addr, Protocol.DEVELOPER_CONTROL type, bool result);
        public delegate void Device_Search_Finish_Delegate(List<DEVICE_BASE_INFO> dev_info_list);
        public delegate void Device_Search_Progress_Delegate(int progress);
        public delegate void Update_Finish_Delegate(List<DEVICE_INFO> dev_info_list, int success_count, int fail_count);
        public delegate void Update_Progress_Delegate(int progress);
        public delegate void delegate_deal_search(UpdateManage.MyObject reply);
        public delegate void rec_resource_delegate(string destip, byte[] buff, int len, GalvaNo.UpdateProtocol.ResourceState sta);
        //查找搜索到的某个设备的信息在设备列表里是否已经存在，不存在则返回null
        public DEVICE_BASE_INFO device_base_info_search(string dest_ip)
        {
            // Linear search by IP that returns the first match. deal_search calls it while holding
            // lock_device_search_list.
            for (int i = 0; i < device_search_list.Count; i++)
            {
                if (device_search_list[i].dest_ip == dest_ip)
                {
                    return device_search_list[i];
                }
            }
            return null;
        }
        //打印搜索出来的设备信息
        public static void device_search_list_printf(List<DEVICE_BASE_INFO> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Console.WriteLine("Device base info:" + i);
                // Addresses are printed as continuous uppercase hex, for example "000000000001".
                Console.WriteLine("dest_addr:" + ToHexString(list[i].dest_addr, 6));
                Console.WriteLine("dest_ip:" + list[i].dest_ip);
                Console.WriteLine("dev_model:" + list[i].dev_model);
                Console.WriteLine("sec_code:" + list[i].sec_code);
                Console.WriteLine("software_version:" + list[i].software_version);
                Console.WriteLine("hardware_version:" + list[i].hardware_version);
                Console.WriteLine("mcu_version:" + list[i].mcu_version);
                Console.WriteLine("mac:" + list[i].mac);
            }
        }

        public static void device_info_list_printf(List<DEVICE_INFO> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Console.WriteLine("Device :" + i);
                Console.WriteLine("cid:" + ToHexString(list[i].cid, 4));
                Console.WriteLine("dest_addr:" + ToHexString(list[i].dest_addr, 6));
                Console.WriteLine("dest_ip:" + list[i].dest_ip);
                Console.WriteLine("dev_model:" + list[i].dev_model);
                Console.WriteLine("sec_code:" + list[i].sec_code);
                Console.WriteLine("version:" + list[i].version);
                Console.WriteLine("local_port:" + list[i].local_port);
                Console.WriteLine("stat:" + list[i].stat);
                Console.WriteLine("result:" + list[i].result);
                Console.WriteLine("try_count:" + list[i].try_count);
            }
        }
        /// <summary>
        /// Formats the first len bytes as uppercase hex, each followed by a space, so {0x0A, 0xFF}
        /// becomes "0A FF ". The array must hold at least len bytes.
        /// </summary>
        public static string ByteToString(byte[] InBytes, int len)
        {
            string StringOut = "";
            for (int i = 0; i < len; i++)
            {
                StringOut = StringOut + String.Format("{0:X2} ", InBytes[i]);
            }
            return StringOut;
        }
        /// <summary>
        /// Same as ByteToString but without spaces, so {0x0A, 0xFF} becomes "0AFF". A null array
        /// gives an empty string.
        /// </summary>
        public static string ToHexString(byte[] bytes, int len)
        {
            string hexString = string.Empty;
            if (bytes != null)
            {
                StringBuilder strB = new StringBuilder();
                for (int i = 0; i < len; i++)
                {
                    strB.Append(bytes[i].ToString("X2"));
                }
                hexString = strB.ToString();
            }
            return hexString;
        }
        private DEVICE_INFO get_next_device()
        {
            // Returns the first PRE_UPDATE device in list order. Devices therefore start in list
            // order, and a retried device waits until the loop reaches it again.
            for (int i = 0; i < device_info_list.Count; i++)
            {
                if (device_info_list[i].stat == DEVICE_STATE.PRE_UPDATE)
                {
                    return device_info_list[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Counts devices waiting to start, including retries sent back to PRE_UPDATE.
        /// </summary>
        public int get_idel_device_count()
        {
            int count = 0;
            for (int i = 0; i < device_info_list.Count; i++)
            {
                if (device_info_list[i].stat == DEVICE_STATE.PRE_UPDATE)
                {
                    count++;
                }
            }
            return count;
        }
        /// <summary>
        /// Counts every device not yet UPDATE_ENDED, both waiting and running.
        /// </summary>
        public int get_unfinish_device_count()
        {
            int count = 0;
            for (int i = 0; i < device_info_list.Count; i++)
            {
                if (device_info_list[i].stat != DEVICE_STATE.UPDATE_ENDED)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Counts devices whose last attempt succeeded.
        /// </summary>
        public int get_success_device_count()
        {
            int count = 0;
            for (int i = 0; i < device_info_list.Count; i++)
            {
                if (device_info_list[i].result == true)
                {
                    count++;
                }
            }
            return count;
        }
        //十六进制字符串转c#byte数组
        //参数：要转换的字符串如："1F2F3A2A"
        private static byte[] strToToHexByte(string hexString)
        {
            // Spaces are removed first, then each pair of characters is parsed as one hex byte, so
            // "1F 2F3A" gives {0x1F, 0x2F, 0x3A}. An odd-length string gets a trailing space
            // appended before the pairing.
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
            {
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            }
            return returnBytes;
        }
        //如果找到，返回DEVICE_INFO在device_info_list里的下标,没有找到，则返回-1

        public int search_device_info_list(byte[] cid)
        {
            // Cids are compared on their first 4 bytes. This returns the index of the first match,
            // or -1.
            for (int i = 0; i < device_info_list.Count; i++)
            {
                if ((device_info_list[i].cid[0] == cid[0])
                    && (device_info_list[i].cid[1] == cid[1])
                    && (device_info_list[i].cid[2] == cid[2])
                    && (device_info_list[i].cid[3] == cid[3]))
                {
                    return i;
                }
            }
            return -1;
        }
        public DEVICE_INFO search_device_info_list2(byte[] cid)
        {
            for (int i = 0; i < device_info_list.Count; i++)
            {
                if ((device_info_list[i].cid[0] == cid[0])
                    && (device_info_list[i].cid[1] == cid[1])
                    && (device_info_list[i].cid[2] == cid[2])
                    && (device_info_list[i].cid[3] == cid[3]))
                {
                    return device_info_list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Matches running device tasks by the cid in devic_desc. The update flow uses it to keep
        /// cids unique, and the index is not used further.
        /// </summary>
        public int search_device_task_list(byte[] cid)
        {
            for (int i = 0; i < device_task_list.Count; i++)
            {
                if ((device_task_list[i].devic_desc.cid[0] == cid[0])
                    && (device_task_list[i].devic_desc.cid[1] == cid[1])
                    && (device_task_list[i].devic_desc.cid[2] == cid[2])
                    && (device_task_list[i].devic_desc.cid[3] == cid[3]))
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Same comparison as above but returns the task itself. Udp_file_Recv_deal and
        /// DeviceTask_Finish_CallBack use it to route by cid.
        /// </summary>
        public DeviceTask search_device_task_list2(byte[] cid)
        {
            for (int i = 0; i < device_task_list.Count; i++)
            {
                if ((device_task_list[i].devic_desc.cid[0] == cid[0])
                    && (device_task_list[i].devic_desc.cid[1] == cid[1])
                    && (device_task_list[i].devic_desc.cid[2] == cid[2])
                    && (device_task_list[i].devic_desc.cid[3] == cid[3]))
                {
                    return device_task_list[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Matches standalone file tasks by cid. file_transfer uses it to keep new cids unique.
        /// </summary>
        public int search_file_task_list(byte[] cid)
        {
            for (int i = 0; i < file_task_list.Count; i++)
            {
                if ((file_task_list[i].task.task_desc.cid[0] == cid[0])
                    && (file_task_list[i].task.task_desc.cid[1] == cid[1])
                    && (file_task_list[i].task.task_desc.cid[2] == cid[2])
                    && (file_task_list[i].task.task_desc.cid[3] == cid[3]))
                {
                    return i;
                }
            }
            return -1;
        }
        public FILE_TASK_INFO search_file_task_list2(byte[] cid)
        {
            for (int i = 0; i < file_task_list.Count; i++)
            {
                if ((file_task_list[i].task.task_desc.cid[0] == cid[0])
                    && (file_task_list[i].task.task_desc.cid[1] == cid[1])
                    && (file_task_list[i].task.task_desc.cid[2] == cid[2])
                    && (file_task_list[i].task.task_desc.cid[3] == cid[3]))
                {
                    return file_task_list[i];
                }
            }
            return null;
        }
        /// <summary>
        /// fids are 2 bytes. This matches the first two bytes against standalone file tasks only.
        /// </summary>
        public int search_file_task_list3(byte[] fid)
        {
            for (int i = 0; i < file_task_list.Count; i++)
            {
                if ((file_task_list[i].task.task_desc.fid[0] == fid[0])
                    && (file_task_list[i].task.task_desc.fid[1] == fid[1]))
                {
                    return i;
                }
            }
            return -1;
        }
        public FILE_TASK_INFO search_file_task_list4(byte[] fid)
        {
            for (int i = 0; i < file_task_list.Count; i++)
            {
                if ((file_task_list[i].task.task_desc.fid[0] == fid[0])
                    && (file_task_list[i].task.task_desc.fid[1] == fid[1]))
                {
                    return file_task_list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Compares only the first len bytes, and both arrays must hold at least that many. For
        /// example, {1,2,3} and {1,2,9} are equal when len is 2.
        /// </summary>
        public bool Equals(byte[] b1, byte[] b2, int len)
        {
            for (int i = 0; i < len; i++)
                if (b1[i] != b2[i])
                    return false;
            return true;
        }
        //用于申请一个随机生成的唯一ID
        public byte[] Get_Cid()//申请CID
        {
            // Takes the first group of a new GUID, 8 hex digits, as a uint and returns its 4 bytes
            // in machine byte order. For example, "1a2b3c4d" becomes 0x1A2B3C4D, which is {0x4D,
            // 0x3C, 0x2B, 0x1A} on a little-endian machine.
            string[] arr_guid = Guid.NewGuid().ToString().Split('-');
            uint temp = UInt32.Parse(arr_guid[0], System.Globalization.NumberStyles.AllowHexSpecifier);
            return BitConverter.GetBytes(temp);// BitConverter是将其它类型转换成byte()
        }
        //用于申请一个随机生成的唯一ID
        public byte[] Get_fid()
        {
            // Takes the second GUID group, 4 hex digits, as a ushort and returns 2 bytes. For
            // example, "1a2b" becomes {0x2B, 0x1A} on a little-endian machine.
            string[] arr_guid = Guid.NewGuid().ToString().Split('-');
            ushort temp = ushort.Parse(arr_guid[1], System.Globalization.NumberStyles.AllowHexSpecifier);
            return BitConverter.GetBytes(temp);// BitConverter是将其它类型转换成byte[]
        }
        //搜索结果处理函数
        private string Get_SDP_value(string src_str, string search_str)
        {
            // Returns the text after the first '=' on the first line that contains the key
            // anywhere. For example, "Software=1.2\n" with key "Software" gives "1.2", and a
            // missing key gives "". A value that itself holds '=' is cut at that '='.
            if (src_str.Contains(search_str))
            {
                string[] lines = src_str.Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    if (lines[i].Contains(search_str))
                    {
                        System.Text.RegularExpressions.Regex reEqual = new System.Text.RegularExpressions.Regex("=");
                        string[] key_value = reEqual.Split(lines[i]);
                        return key_value[1];
                    }
                }
                return "";
            }
            else
            {
                return "";
            }
        }
    }
}

/*
 * Runs one device's update over UDP as a state machine whose messages are handled in order on a
 * single background worker thread. The constructor builds two file lists from the loader and files
 * folders; starting sends a protocol ask carrying transfer parameters, and replies or resend
 * timeouts come back as queued messages for Device_Task_Msg_deal. A protocol reply narrows the
 * parameters and leads to a start ask. A positive start reply begins step 1, which sends loader
 * files one at a time, then step 2, which sends the other files up to task_max at once, each
 * through its own FileTask. File finish callbacks start further files or send the end ask; the end
 * reply, a timeout or a destroy reports the result through the finish callback and stops the
 * worker, with task_state and file_task_list kept under file_task_lock.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.IO;
using VS802_Update.Cls;
using System.Text.RegularExpressions;

namespace VS802_Update
{
    /*
     *升级任务:
     *1.发送升级协商下发传场协议参数
     *2.发送升级开始询问下发升级的设备信息
     *3.开始执行升级 
     *4.发送升级结束询问
     *5.升级结束采集升级文件的结果信息, 升级结束信息 
     */

    public class DeviceTask
    {
        /// <summary>
        /// Folder scanned once by the constructor into file_info_list1; its files are sent first,
        /// one at a time, and its full path is also stripped from local names to build device-side
        /// names.
        /// </summary>
        public static string file_path1 = Environment.CurrentDirectory + "\\temp\\loader\\";
        /// <summary>
        /// Folder scanned once into file_info_list2; its files are sent in step 2 with up to
        /// task_max transfers running together.
        /// </summary>
        public static string file_path2 = Environment.CurrentDirectory + "\\temp\\files\\";
        /// <summary>
        /// Wakes the worker when a message is queued; destroy disposes it and sets it to null,
        /// after which queued messages are no longer signalled.
        /// </summary>
        private AutoResetEvent autoreset = new AutoResetEvent(false);
        /// <summary>
        /// The worker handles the head entry while it is still in the list and removes it only
        /// afterwards, so anything queued during handling goes behind it.
        /// </summary>
        private List<DEVICE_TASK_MSG> Device_Task_Queue = new List<DEVICE_TASK_MSG>();//发往device的消息队列：要发给device的协议
        /// <summary>
        /// Set only by destroy; the worker checks it before waiting and between messages, and
        /// returns once it is seen.
        /// </summary>
        private bool update_finish = false;
        /// <summary>
        /// When true the constructor starts the worker and sends the protocol ask; otherwise
        /// Device_Task_Start does both.
        /// </summary>
        private bool start_flag = false;
        /// <summary>
        /// FileTasks currently running; the finish callback removes each one, and
        /// toggle_file_transfer fills free slots up to 1 in step 1 or task_max in step 2.
        /// </summary>
        private List<FileTask> file_task_list = new List<FileTask>();
        private List<FILE_INFO> file_info_list1 = new List<FILE_INFO>();
        private List<FILE_INFO> file_info_list2 = new List<FILE_INFO>();
        public DEVICE_TASK_DESC devic_desc;
        private Udp_Connect udp_connect;
        /// <summary>
        /// Starts as OK and is only ever set to ERRO, by a failed start reply, a timeout, an end
        /// reply with a zero byte, a destroy or a file that used up its tries; it goes out in the
        /// end ask and the finish callback.
        /// </summary>
        private Protocol.UPDATE_FLAG task_result;
        private DEVICE_TASK_STATE task_state;
        /// <summary>
        /// Defaults for this and the next four fields are copied into the descriptor by
        /// device_task_desc_preinit only where the caller left the field at zero.
        /// </summary>
        public uint TIMEOUT_MAX = 5000;
        public uint RESEND_DELAY = 500;
        public uint BLOCK_SIZE = 1024;
        public uint TASK_MAX = 20;
        public uint TRY_COUNT_MAX = 1;
        private DeviceTask_Progress_CallBack device_progress_callback;
        private DeviceTask_Finish_CallBack device_finish_callback;
        private object file_task_lock = new object();
        /// <summary>
        /// A lock of its own, so progress reports never wait for file_task_lock, which the finish
        /// path holds while starting new transfers.
        /// </summary>
        private object file_task_process_lock = new object();	
        /// <summary>
        /// Created in the constructor either way, but started exactly once, by the constructor or
        /// by Device_Task_Start depending on start_flag.
        /// </summary>
        private Thread update_thread;


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="devic_desc"></param>
        /// <param name="udp_con"></param>
        /// <param name="finish_callback"></param>
        /// <param name="progress_callback"></param>
        /// <param name="start_flag"></param>
        public DeviceTask(DEVICE_TASK_DESC devic_desc,
                            Udp_Connect udp_con,
                            DeviceTask_Finish_CallBack finish_callback,
                            DeviceTask_Progress_CallBack progress_callback,
                            bool start_flag)
        {
            this.devic_desc = devic_desc;
            this.udp_connect = udp_con;
            this.start_flag = start_flag;
            device_finish_callback = finish_callback;
            device_progress_callback = progress_callback;
            task_result = Protocol.UPDATE_FLAG.UPDATE_FLAG_OK;
            // DEVICE_TASK_DESC is a class, so the defaults are written into the caller's own
            // descriptor object and it sees them too.
            device_task_desc_preinit(devic_desc);
            device_task_desc_printf(devic_desc);

            // Directory.GetFileSystemEntries throws if a folder is missing, so both folders must
            // exist before construction; files added later are not picked up.
            creat_file_info_list(get_all_files(file_path1), file_info_list1);
            creat_file_info_list(get_all_files(file_path2), file_info_list2);

            // Standby is the state a destroy request finds if the task has not been started yet.
            set_task_stat(DEVICE_TASK_STATE.STA_NORMOAL_STANDBY);

            update_thread = new Thread(device_update);
            update_thread.IsBackground = true;
            update_thread.Priority = ThreadPriority.Highest;
            if (start_flag)
            {
                update_thread.Start();
                // The state is set before the ask goes out so that the protocol reply, checked
                // against STA_WAIT_PROTOCOL_REPLY by the worker, is accepted.
                set_task_stat(DEVICE_TASK_STATE.STA_WAIT_PROTOCOL_REPLY);
                Send_Update_Protocol_Ask(build_sdp_info());
            }

        }


        /// <summary>
        /// 设备任务信息初始化
        /// </summary>
        /// <param name="desc"></param>
        public void device_task_desc_preinit(DEVICE_TASK_DESC desc)
        {
            // Each zero field takes the class default and any non-zero value is kept, e.g.
            // block_size 0 becomes 1024 while 512 stays 512; check_type is forced to TYPE_NONE
            // whatever was passed.
            if (desc.block_size == 0)
            {
                desc.block_size = BLOCK_SIZE;
            }
            if (desc.resend_delay == 0)
            {
                desc.resend_delay = RESEND_DELAY;
            }
            if (desc.task_max == 0)
            {
                desc.task_max = TASK_MAX;
            }
            if (desc.time_out == 0)
            {
                desc.time_out = TIMEOUT_MAX;
            }
            if (desc.try_count == 0)
            {
                desc.try_count = TRY_COUNT_MAX;
            }
            desc.check_type = Protocol.FILE_CHECK_TYPE.TYPE_NONE;
        }


        /// <summary>
        /// Starts FileTasks for idle files of the current step's list until the running count
        /// reaches its limit, returning 0, or -1 outside the two update steps or when no file is
        /// idle. Example with task_max 3, one task running and five idle files: two more are
        /// started. The worker and the finish callback already hold file_task_lock when calling,
        /// and Monitor locks are reentrant, so the nested lock does not block them.
        /// </summary>
        private int toggle_file_transfer()
        {
            List<FILE_INFO> list;
            uint count;

            /*1.检查是否可以开启新的文件传输*/
            lock (file_task_lock)
            {
                if (task_state == DEVICE_TASK_STATE.STA_UPDATING_STEP1)
                {
                    list = file_info_list1;
                    // Loader files go one at a time, while step 2 uses the negotiated concurrency.
                    count = 1;
                }
                else if (task_state == DEVICE_TASK_STATE.STA_UPDATING_STEP2)
                {
                    list = file_info_list2;
                    count = devic_desc.task_max;
                }
                else
                {
                    return -1;
                }


                // A part with no file is passed over: without loader files the update goes on to
                // the other files, without those to the end ask.
                if (list.Count == 0)
                {
                    if (list == file_info_list1)
                    {
                        set_task_stat(DEVICE_TASK_STATE.STA_UPDATING_STEP2);
                        // The state now reads step 2, so this single recursive call checks
                        // file_info_list2 and either starts its files or sends the end ask.
                        return toggle_file_transfer();
                    }
                    set_task_stat(DEVICE_TASK_STATE.STA_WAIT_END_REPLY);
                    Send_Update_End_Ask();
                    return 0;
                }

                // With nothing idle, e.g. all files running or finished, nothing is started here;
                // the finish callback decides when to change step.
                if (this.get_idel_file_count(list) <= 0)
                {
                    return -1;
                }

                while (file_task_list.Count < count)
                {
                    // Fewer idle files than free slots ends the loop early with a null here.
                    FILE_INFO file_info = get_next_file(list);
                    if (file_info == null)
                    {
                        return 0;
                    }

                    // Marking the file before the task starts keeps get_next_file from handing the
                    // same file out again on the next pass of this loop.
                    file_info.stat = FILE_TASK_STATE.STA_TRANSFERING;
                    file_info.progress = 0;//进度置为0
                    FileTask.FILE_TASK_DESC file_task_desc = new FileTask.FILE_TASK_DESC();
                    byte[] fid = this.Get_fid();

                    // A fid holds only 16 random bits, so each new one is checked against running
                    // tasks and the files of both lists, finished ones too, and redrawn on a collision.
                    while (this.search_file_task_list(fid) != -1 || search_file_info_list(fid, file_info_list1) != -1
                        || search_file_info_list(fid, file_info_list2) != -1)
                    {
                        fid = this.Get_fid();
                    }
                    // The fid is stored on the file so the finish and progress callbacks, which
                    // only carry the task descriptor, can find the file by those two bytes; a
                    // retried file gets a new fid.
                    file_info.fid = fid;
                    file_task_desc.cid = devic_desc.cid;
                    file_task_desc.fid = file_info.fid;
                    file_task_desc.file_len = file_info.file_len;
                    file_task_desc.local_file_name = file_info.local_file_name;
                    file_task_desc.file_name = file_info.file_name;
                    file_task_desc.dest_ip = devic_desc.dest_ip;
                    file_task_desc.dest_port = devic_desc.dest_port;
                    file_task_desc.check_type = devic_desc.check_type;
                    file_task_desc.local_port = devic_desc.local_port;
                    file_task_desc.resend_delay = devic_desc.resend_delay;
                    file_task_desc.time_out = devic_desc.time_out;
                    file_task_desc.block_size = devic_desc.block_size;
                    file_task_desc.type = Protocol.FILE_TRANSFER_TYPE.TYPE_DOWMLOAD;
                    FileTask file_task = new FileTask(file_task_desc
                                                        , udp_connect
                                                        , false
                                                        , new FileTask.FileTask_Finish_CallBack(FileTask_Finish_CallBack)
                                                        , new FileTask.FileTask_Progress_CallBack(FileTask_Progress_CallBack));
                    file_task.File_Task_Start();
                    file_task_list.Add(file_task);
                } 
                return 0; 
            }
        }


        /// <summary>
        /// 打印设备信息
        /// </summary>
        /// <param name="desc"></param>
        public void device_task_desc_printf(DEVICE_TASK_DESC desc)
        {
            // Called at construction and again after the protocol reply, so the log shows the
            // parameters before and after negotiation.
            Console.WriteLine("DEVICE TASK DESC:");
            // Only the first four bytes of cid and six of dest_addr are shown, matching the array
            // sizes DEVICE_TASK_DESC creates.
            Console.WriteLine("cid: " + ByteToString(desc.cid, 4));
            Console.WriteLine("dest_addr: " + ByteToString(desc.dest_addr, 6));
            Console.WriteLine("dest_ip: " + desc.dest_ip);
            Console.WriteLine("dest_port: " + desc.dest_port);
            Console.WriteLine("local_port: " + desc.local_port);
            Console.WriteLine("sec_code: " + desc.sec_code);
            Console.WriteLine("dev_model: " + desc.dev_model);
            Console.WriteLine("version: " + desc.version);
            Console.WriteLine("block_size: " + desc.block_size);
            Console.WriteLine("time_out: " + desc.time_out);
            Console.WriteLine("task_max: " + desc.task_max);
            Console.WriteLine("resend_delay: " + desc.resend_delay);
            Console.WriteLine("try_count: " + desc.try_count);
            Console.WriteLine("check_type: " + desc.check_type);
        }



        /// <summary>
        /// device内部发送消息
        /// </summary>
        /// <param name="msg"></param>
        public void send_msg(DEVICE_TASK_MSG msg)
        {
            // Messages are appended here from other threads, such as the UDP and file-task
            // callbacks, and the worker thread removes them, both under the queue's lock; a message
            // that comes after destroy is dropped.
            lock (Device_Task_Queue)
            {
                Device_Task_Queue.Add(msg);
                if (autoreset != null)
                    autoreset.Set();
            }
        }


        /// <summary>
        /// Does nothing when start_flag was true, since the constructor has already started the
        /// thread and Thread.Start throws if called a second time.
        /// </summary>
        private void Device_Task_Start()
        {
            if (!start_flag)
            {
                update_thread.Start();
                set_task_stat(DEVICE_TASK_STATE.STA_WAIT_PROTOCOL_REPLY);
                Send_Update_Protocol_Ask(build_sdp_info());
                
            }
        }

        /// <summary>
        /// 设备销毁
        /// </summary>
        public void Device_Task_Destroy()
        {
            // Teardown is queued rather than done here, so it runs on the worker in order with
            // other messages, and its effect depends on the state at that moment.
            DEVICE_TASK_MSG msg = new DEVICE_TASK_MSG();
            msg.msg = DEVICE_TASK_MSG_VAL.MSG_UPDATE_DESTORY;
            send_msg(msg);
        }

        /// <summary>
        /// 字节数组转换成字符串
        /// </summary>
        /// <param name="InBytes"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static string ByteToString(byte[] InBytes, int len)
        {
            // Writes each byte as two upper-case hex digits followed by a space, e.g. {0x0A, 0xFF}
            // with len 2 gives "0A FF "; len must not exceed the array length.
            String SReturnBytes = "";

            for (int i = 0; i < len; i++)
            {
                SReturnBytes += String.Format("{0:X2} ", InBytes[i]);
            }
            return SReturnBytes;
        }

        /// <summary>
        /// 构造唯一性 Magic
        /// </summary>
        /// <param name="cmd_str"></param>
        /// <returns></returns>
        private string Build_Pack_Magic(string cmd_str)
        {
            // The same key is given to creat_udp_pack when an ask is sent and to remove_pack when
            // its reply or a destroy arrives, so the key must be rebuilt identically, e.g.
            // "ProtocolAsk" followed by the cid hex and the destination IP.
            string Magic = cmd_str;

            Magic += ByteToString(devic_desc.cid, 4);
            Magic += devic_desc.dest_ip;
            return Magic;
        }


        /// <summary>
        /// 升级协商流程
        /// </summary>
        /// <param name="sendtime"></param>
        private void Update_Protocol_Ask_Delegate(int sendtime)
        {
            // Queues the timeout only when sendtime equals the 4 passed to creat_udp_pack for this
            // ask; other values do nothing.
            if (sendtime == 4)
            {
                DEVICE_TASK_MSG msg = new DEVICE_TASK_MSG();
                msg.msg = DEVICE_TASK_MSG_VAL.MSG_UPDATE_PROTOCOL_TIMEOUT;
                send_msg(msg);
            }
        }


        /// <summary>
        /// Same pattern as the protocol ask callback, queuing the start timeout when sendtime
        /// reaches 4.
        /// </summary>
        private void Update_Start_Ask_Delegate(int sendtime)
        {
            if (sendtime == 4)
            {
                DEVICE_TASK_MSG msg = new DEVICE_TASK_MSG();
                msg.msg = DEVICE_TASK_MSG_VAL.MSG_UPDATE_START_TIMEOUT;
                send_msg(msg);
            }
        }

        /// <summary>
        /// Same pattern again, queuing the end timeout when sendtime reaches 4.
        /// </summary>
        private void Update_End_Ask_Delegate(int sendtime)
        {
            if (sendtime == 4)
            {
                DEVICE_TASK_MSG msg = new DEVICE_TASK_MSG();
                msg.msg = DEVICE_TASK_MSG_VAL.MSG_UPDATE_END_TIMEOUT;
                send_msg(msg);
            }
        }

        /// <summary>
        /// The text from build_sdp_info travels in the ask, and resends are spaced by the
        /// resend_delay in effect before negotiation.
        /// </summary>
        private void Send_Update_Protocol_Ask(string sdp_info)
        {
            Protocol.SEND_BUFF sendbuff = Protocol.Creat_UpdateProtocolAsk_Pack(devic_desc.cid, sdp_info);
            udp_connect.creat_udp_pack(devic_desc.dest_ip,
                                        (int)devic_desc.dest_port,
                                        sendbuff.buff,
                                        (int)sendbuff.len,
                                        4, 1, (int)devic_desc.resend_delay,
                                        new Udp_Connect.Udp_Pack_Delegate(this.Update_Protocol_Ask_Delegate),
                                        Build_Pack_Magic("ProtocolAsk"));
        }
        /// <summary>
        /// Sent only after the protocol reply, so it uses the negotiated resend_delay.
        /// </summary>
        private void Send_Update_Start_Ask()
        {
            Protocol.SEND_BUFF sendbuff = Protocol.Creat_UpdateStartAsk_Pack(devic_desc.cid, devic_desc.dest_addr, devic_desc.dev_model, devic_desc.version);
            udp_connect.creat_udp_pack(devic_desc.dest_ip,
                                        (int)devic_desc.dest_port,
                                        sendbuff.buff,
                                        (int)sendbuff.len,
                                        4, 1, (int)devic_desc.resend_delay,
                                        new Udp_Connect.Udp_Pack_Delegate(this.Update_Start_Ask_Delegate),
                                        Build_Pack_Magic("UpdateStartAsk"));
        }

        /// <summary>
        /// task_result is read at this call, so every failure must be recorded before the end ask
        /// is sent.
        /// </summary>
        private void Send_Update_End_Ask()
        {
            Protocol.SEND_BUFF sendbuff = Protocol.Creat_UpdateEndAsk_Pack(devic_desc.cid, devic_desc.dest_addr, devic_desc.dev_model, task_result, devic_desc.version);
            udp_connect.creat_udp_pack(devic_desc.dest_ip,
                                        (int)devic_desc.dest_port,
                                        sendbuff.buff,
                                        (int)sendbuff.len,
                                        4, 1, (int)devic_desc.resend_delay,
                                        new Udp_Connect.Udp_Pack_Delegate(this.Update_End_Ask_Delegate),
                                        Build_Pack_Magic("UpdateEndAsk"));
        }

        /// <summary>
        /// 设备销毁
        /// </summary>
        private void destroy()
        {
            // The flag is set before the event is signalled, so a waiting worker wakes, sees the
            // flag and exits. After that the event is disposed and set to null under the queue's
            // lock, so a later send_msg finds it gone.
            update_finish = true;
            lock (Device_Task_Queue)
            {
                if (autoreset != null)
                {
                    autoreset.Set();
                    autoreset.Dispose();
                    autoreset = null;
                }
            }
        }

        /// <summary>
        /// 设备任务状态
        /// </summary>
        /// <param name="stat"></param>
        public void set_task_stat(DEVICE_TASK_STATE stat)
        {
            // The worker and the file finish callback change state while holding file_task_lock;
            // the field itself has no lock of its own.
            task_state = stat;
        }

        public DEVICE_TASK_STATE get_task_stat()
        {
            return task_state;
        }


        /// <summary>
        /// Worker loop: returns once update_finish is set, sleeps on the event while the queue is
        /// empty, then drains the queue one message at a time, checking the flag before each one.
        /// </summary>
        private void device_update()
        {
            while (true)
            {
                if (update_finish)
                    return;

                if (Device_Task_Queue.Count == 0)
                {
                    // After destroy the event is null, but the flag check at the top of the loop
                    // returns first.
                    autoreset.WaitOne(); //线程挂起
                }

                while (Device_Task_Queue.Count > 0)
                {
                    if (update_finish)
                    {
                        break;
                    }

                    DEVICE_TASK_MSG head;
                    lock (Device_Task_Queue)
                        head = Device_Task_Queue[0];
                    if (head != null)
                    {
                        // The file-task lock is the one the file finish callback holds, so the
                        // two threads never change task_state or send the end ask at once.
                        lock (file_task_lock)
                            Device_Task_Msg_deal(head);
                    }
                    lock (Device_Task_Queue)
                        Device_Task_Queue.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// 设备消息处理函数
        /// </summary>
        /// <param name="revmsg"></param>
        private void Device_Task_Msg_deal(DEVICE_TASK_MSG revmsg)
        {
            // Each case acts only when the state matches the step it answers, so a late reply or a
            // timeout for an earlier step is ignored.
            switch (revmsg.msg)
            {
                case DEVICE_TASK_MSG_VAL.MSG_UPDATE_START_REPLY:

                    if (get_task_stat() == DEVICE_TASK_STATE.STA_WAIT_START_REPLY)
                    {
                        // Removing the pending packet stops its resends, so no start timeout
                        // follows this reply.
                        udp_connect.remove_pack(devic_desc.dest_ip, Build_Pack_Magic("UpdateStartAsk"));
                        // Byte 80 of the reply decides: 1 starts step 1, any other value records
                        // an error and goes straight to the end ask.
                        if (revmsg.argc[80] == 1)
                        {
                            set_task_stat(DEVICE_TASK_STATE.STA_UPDATING_STEP1);
                            toggle_file_transfer();
                        }
                        else
                        {
                            task_result = Protocol.UPDATE_FLAG.UPDATE_FLAG_ERRO;
                            set_task_stat(DEVICE_TASK_STATE.STA_WAIT_END_REPLY);
                            Send_Update_End_Ask();
                        }
                    }
                    break;
                case DEVICE_TASK_MSG_VAL.MSG_UPDATE_START_TIMEOUT:

                    // A start timeout still sends the end ask with the error result, unlike a
                    // protocol timeout, which ends without one.
                    if (get_task_stat() == DEVICE_TASK_STATE.STA_WAIT_START_REPLY)
                    {
                        task_result = Protocol.UPDATE_FLAG.UPDATE_FLAG_ERRO;
                        set_task_stat(DEVICE_TASK_STATE.STA_WAIT_END_REPLY);
                        Send_Update_End_Ask();
                    }
                    break;
                case DEVICE_TASK_MSG_VAL.MSG_UPDATE_PROTOCOL_REPLY:
                    if (get_task_stat() == DEVICE_TASK_STATE.STA_WAIT_PROTOCOL_REPLY)
                    {
                        udp_connect.remove_pack(devic_desc.dest_ip, Build_Pack_Magic("ProtocolAsk"));
                        // The reply's text after its 8-byte head is searched line by line, so the
                        // SDP keys must match the names used in build_sdp_info.
                        string stdp = Encoding.ASCII.GetString(revmsg.argc, 8, revmsg.argc.Length - 8);
                        // Time_out and resend_delay are raised to the device's value when it is
                        // larger, while block_size and task_max are lowered when it is smaller.
                        // Example: local block_size 1024 and Pack_Size=512 gives 512; local
                        // time_out 5000 and Time_Out=3000 keeps 5000. A value that is not a number
                        // makes Convert.ToUInt32 throw.
                        string tmp_time_out = Get_SDP_value(stdp, "Time_Out");

                        if (tmp_time_out != "")
                        {
                            if (devic_desc.time_out < Convert.ToUInt32(tmp_time_out))  //设备的缺省time_out
                            {
                                devic_desc.time_out = Convert.ToUInt32(tmp_time_out);
                            }
                        }
                        string tmp_resend_delay = Get_SDP_value(stdp, "Resend_Delay");
                        if (tmp_resend_delay != "")
                        {
                            if (devic_desc.resend_delay < Convert.ToUInt32(tmp_resend_delay))//设备的缺省resend_delay
                            {
                                devic_desc.resend_delay = Convert.ToUInt32(tmp_resend_delay);
                            }
                        }
                        string tmp_block_size = Get_SDP_value(stdp, "Pack_Size");
                        if (tmp_block_size != "")
                        {
                            if (devic_desc.block_size > Convert.ToUInt32(tmp_block_size))//设备的缺省block_size
                            {
                                devic_desc.block_size = Convert.ToUInt32(tmp_block_size);
                            }
                        }
                        string tmp_task_max = Get_SDP_value(stdp, "Concurrency");
                        if (tmp_task_max != "")
                        {
                            if (devic_desc.task_max > Convert.ToUInt32(tmp_task_max))//设备的缺省task_max
                            {
                                devic_desc.task_max = Convert.ToUInt32(tmp_task_max);
                            }
                        }
                        device_task_desc_printf(devic_desc);
                        set_task_stat(DEVICE_TASK_STATE.STA_WAIT_START_REPLY);
                        Send_Update_Start_Ask();

                    }
                    break;

                case DEVICE_TASK_MSG_VAL.MSG_UPDATE_PROTOCOL_TIMEOUT:
                    // No end ask follows a protocol timeout; the result is reported at once and
                    // the worker stops.
                    if (get_task_stat() == DEVICE_TASK_STATE.STA_WAIT_PROTOCOL_REPLY)
                    {
                        task_result = Protocol.UPDATE_FLAG.UPDATE_FLAG_ERRO;
                        set_task_stat(DEVICE_TASK_STATE.STA_NORMOAL_STANDBY);
                        if (device_finish_callback != null)
                        {
                            device_finish_callback(devic_desc, task_result);
                        }
                        destroy();
                    }
                    break;
                case DEVICE_TASK_MSG_VAL.MSG_UPDATE_END_REPLY:
                    if (get_task_stat() == DEVICE_TASK_STATE.STA_WAIT_END_REPLY)
                    {
                        udp_connect.remove_pack(devic_desc.dest_ip, Build_Pack_Magic("UpdateEndAsk"));
                        // A zero at byte 80 marks the update as failed; any other value leaves
                        // task_result as it was, which may already be an error.
                        if (revmsg.argc[80] == 0)
                        {
                            Console.WriteLine("device mean erro!");
                            task_result = Protocol.UPDATE_FLAG.UPDATE_FLAG_ERRO;
                        }
                        // The finish callback runs on the worker thread while file_task_lock is
                        // held.
                        if (device_finish_callback != null)
                        {
                            device_finish_callback(devic_desc, task_result);
                        }
                        destroy();
                    }

                    break;
                case DEVICE_TASK_MSG_VAL.MSG_UPDATE_END_TIMEOUT:
                    if (get_task_stat() == DEVICE_TASK_STATE.STA_WAIT_END_REPLY)
                    {
                        task_result = Protocol.UPDATE_FLAG.UPDATE_FLAG_ERRO;
                        set_task_stat(DEVICE_TASK_STATE.STA_NORMOAL_STANDBY);
                        if (device_finish_callback != null)
                        {
                            device_finish_callback(devic_desc, task_result);
                        }
                        destroy();
                    }
                    break;

                case DEVICE_TASK_MSG_VAL.MSG_UPDATE_DESTORY:
                    // In STA_UPDATE_EXIT there is no case, so a repeated destroy is ignored while
                    // running transfers are torn down.
                    switch (get_task_stat())
                    {
                        case DEVICE_TASK_STATE.STA_NORMOAL_STANDBY:
                            // The task never started, so the error is reported directly with no
                            // packet to remove.
                            task_result = Protocol.UPDATE_FLAG.UPDATE_FLAG_ERRO;
                            if (device_finish_callback != null)
                            {
                                device_finish_callback(devic_desc, task_result);
                            }
                            destroy();
                            break;

                        case DEVICE_TASK_STATE.STA_WAIT_PROTOCOL_REPLY:
                            udp_connect.remove_pack(devic_desc.dest_ip, Build_Pack_Magic("ProtocolAsk"));
                            task_result = Protocol.UPDATE_FLAG.UPDATE_FLAG_ERRO;
                            set_task_stat(DEVICE_TASK_STATE.STA_NORMOAL_STANDBY);
                            if (device_finish_callback != null)
                            {
                                device_finish_callback(devic_desc, task_result);
                            }
                            destroy();
                            break;

                        // Destroying while the start ask is pending still tells the device the
                        // update is ending, with an error result, since no file was sent.
                        case DEVICE_TASK_STATE.STA_WAIT_START_REPLY:
                            udp_connect.remove_pack(devic_desc.dest_ip, Build_Pack_Magic("UpdateStartAsk"));
                            task_result = Protocol.UPDATE_FLAG.UPDATE_FLAG_ERRO;
                            set_task_stat(DEVICE_TASK_STATE.STA_WAIT_END_REPLY);
                            Send_Update_End_Ask();
                            break;

                        // The result already recorded is reported unchanged, without waiting for
                        // the device's end reply.
                        case DEVICE_TASK_STATE.STA_WAIT_END_REPLY:
                            udp_connect.remove_pack(devic_desc.dest_ip, Build_Pack_Magic("UpdateEndAsk"));
                            set_task_stat(DEVICE_TASK_STATE.STA_NORMOAL_STANDBY);
                            if (device_finish_callback != null)
                            {
                                device_finish_callback(devic_desc, task_result);
                            }
                            destroy();
                            break;

                        case DEVICE_TASK_STATE.STA_UPDATING_STEP2:
                        case DEVICE_TASK_STATE.STA_UPDATING_STEP1:
                            // With transfers running the state becomes STA_UPDATE_EXIT and each
                            // FileTask is destroyed; the finish callback then sends the end ask
                            // when the last one is removed.
                            if (file_task_list.Count > 0)
                            {
                                set_task_stat(DEVICE_TASK_STATE.STA_UPDATE_EXIT);
                                Destory_All_FileTask();
                            }
                            else
                            {
                                set_task_stat(DEVICE_TASK_STATE.STA_WAIT_END_REPLY);
                                Send_Update_End_Ask();
                            }
                            break;
                    }
                    break;

                default:
                    break;
            }

        }

        /// <summary>
        /// 销毁所有文件传输任务
        /// </summary>
        private void Destory_All_FileTask()
        {
            // Entries stay in file_task_list here; each is removed by the finish callback when its
            // task reports.
            for (int i=0;i<file_task_list.Count;i++)
            {
                file_task_list[i].File_Task_Destroy();
            }
        }

        /// <summary>
        /// 文件完成回调函数，该函数完成处理日志信息，核对逻辑是否继续传输文件
        /// </summary>
        /// <param name="task_desc"></param>
        /// <param name="result"></param>
        private void FileTask_Finish_CallBack(FileTask.FILE_TASK_DESC task_desc, Protocol.FILE_FLAG result)
        {

            // Shares file_task_lock with the worker, so file completion and message handling never
            // change state or start transfers at the same time.
            lock (file_task_lock)
            {
                // A finish for a fid no longer in file_task_list is logged and ignored.
                FileTask task = search_file_task_list2(task_desc.fid);
                if (task == null)
                {
                    Console.WriteLine("Unknow file task, fid:" + task_desc.fid.ToString());
                    return;
                }

                // The fid is looked up in the loader list first, then in the other list.
                FILE_INFO file_info = search_file_info_list2(task_desc.fid, file_info_list1);
                if (file_info == null)
                {
                    file_info = search_file_info_list2(task_desc.fid, file_info_list2);
                }
                if (file_info == null)
                {
                    Console.WriteLine("Unknow file info, fid:" + ByteToString(task_desc.fid,2) + "file_name:" + task_desc.file_name);
                    return;
                }

                if (result == Protocol.FILE_FLAG.FILE_FLAG_OK)
                {
                    Console.WriteLine("file " + file_info.file_name + " transfer success, fid: " + ByteToString(file_info.fid, 2) + "try count: " + file_info.try_count);
                    file_info.stat = FILE_TASK_STATE.STA_FINISHED;
                    file_info.result = true;
                    file_task_list.Remove(task);
                }
                else
                {
                    // Each failure counts against devic_desc.try_count; with the default of 1 the
                    // first failure already reaches the limit, so there is no retry.
                    file_info.try_count++;
                    Console.WriteLine("file " + file_info.file_name + " transfer fail, fid: " + ByteToString(file_info.fid, 2) + "try count: " + file_info.try_count);
                    if (file_info.try_count >= devic_desc.try_count)
                    {
                        file_info.stat = FILE_TASK_STATE.STA_FINISHED;
                        file_info.result = false;
                        file_task_list.Remove(task);
                        task_result = Protocol.UPDATE_FLAG.UPDATE_FLAG_ERRO;
                        if (get_task_stat() != DEVICE_TASK_STATE.STA_UPDATE_EXIT)
                        {
                            // Failing a file ends the whole update: the destroy message is handled
                            // later by the worker, which stops the other transfers or sends the
                            // end ask; in STA_UPDATE_EXIT that teardown is already under way, so
                            // the flow falls through to the last-task check instead.
                            Device_Task_Destroy();
                            return;
                        }
                    }
                    else
                    {
                        // Below the limit the file goes back to idle and is started again by
                        // toggle_file_transfer with a new fid.
                        file_info.stat = FILE_TASK_STATE.STA_IDEL;
                        file_info.result = false;
                        file_task_list.Remove(task);
                    }
                }

                /*1.检查设备是否是退出状态，是的话的检查是否是最后一个文件*/
                if (get_task_stat() == DEVICE_TASK_STATE.STA_UPDATE_EXIT)
                {
                    // Only the last task to finish during teardown sends the end ask.
                    if (file_task_list.Count == 0)
                    {
                        set_task_stat(DEVICE_TASK_STATE.STA_WAIT_END_REPLY);
                        Send_Update_End_Ask();
                    }
                }
                /*2.非退出状态继续开启新的下载文件任务*/
                else
                {
                    //1阶段情况
                    if (get_task_stat() == DEVICE_TASK_STATE.STA_UPDATING_STEP1)
                    {
                        // The unfinished count includes running files, so step 2 starts only after
                        // every loader file has finished, whether it succeeded or not.
                        if (get_unfinish_file_count(file_info_list1) == 0)
                        {
                            set_task_stat(DEVICE_TASK_STATE.STA_UPDATING_STEP2);
                            toggle_file_transfer();
                        }
                        else
                        {
                            toggle_file_transfer();
                        }

                    }
                    //2阶段情况        
                    else if (get_task_stat() == DEVICE_TASK_STATE.STA_UPDATING_STEP2)
                    {
                        // Step 2 ends when every file in the second list is finished, whatever its
                        // result.
                        if (get_unfinish_file_count(file_info_list2) == 0)
                        {
                            set_task_stat(DEVICE_TASK_STATE.STA_WAIT_END_REPLY);
                            Send_Update_End_Ask();
                        }
                        else
                        {
                            toggle_file_transfer();
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 进度条回调
        /// </summary>
        /// <param name="task_desc"></param>
        /// <param name="progress"></param>
        private void FileTask_Progress_CallBack(FileTask.FILE_TASK_DESC task_desc, int progress)
        {
            // Looks up the file by fid in either list, stores its clamped progress and reports the
            // device-wide figure.
            lock (file_task_process_lock)
            {
                FILE_INFO info = search_file_info_list2(task_desc.fid, file_info_list1);
                if (info == null)
                {
                    info = search_file_info_list2(task_desc.fid, file_info_list2);
                }
                if (info == null)
                {
                    Console.WriteLine("Unknow device info, fid: " + ByteToString(task_desc.fid, 2));
                    return;
                }
                // Values above 100 are capped, so one file never counts for more than 100 in the
                // total.
                if (progress > 100)
                {
                    progress = 100;
                }
                info.progress = progress;
                if (device_progress_callback != null)
                {
                    device_progress_callback(devic_desc, calculate_device_progress());
                }

            }
        }


        /// <summary>
        /// 计算设备任务进度条
        /// </summary>
        /// <returns></returns>
        private int calculate_device_progress()
        {

            // Averages per-file progress over both lists with integer division, e.g. three files
            // at 100, 50 and 0 give 150 * 100 / 300 = 50.
            int sum_progress = 0;
            for (int i = 0; i < file_info_list1.Count; i++)
            {
                sum_progress += file_info_list1[i].progress;
            }

            for (int i = 0; i < file_info_list2.Count; i++)
            {
                sum_progress += file_info_list2[i].progress;
            }
            return sum_progress * 100 / ((file_info_list1.Count + file_info_list2.Count) * 100);
        }


        /// <summary>
        /// 构造升级传输参数
        /// </summary>
        /// <returns></returns>
        private string build_sdp_info()
        {
            // Builds one key=value line per parameter, each ended by '\n' and the whole ended by a
            // NUL character, e.g. "Pack_Size=1024\n".
            string str = "";
            str += "Mode=UDP\n";
            str += "Protocol=Custom\n";
            str += "Pack_Size=" + devic_desc.block_size.ToString() + "\n";
            str += "Time_Out=" + devic_desc.time_out.ToString() + "\n";
            str += "Resend_Delay=" + devic_desc.resend_delay.ToString() + "\n";
            str += "Concurrency=" + devic_desc.task_max.ToString() + "\n";
            str += "\0";

            return str;
        }



        /// <summary>
        /// 通过pc工具目录下，devic文件夹和files文件夹下的文件名来创建list链表
        /// </summary>
        /// <param name="file_name_arg"></param>
        /// <param name="list"></param>
        private void creat_file_info_list(List<string> file_name_arg, List<FILE_INFO> list)
        {
            // Builds each device-side name from the local path: the folder prefix is stripped,
            // backslashes become slashes, and the first slash becomes a colon. Example:
            // files\1\app.bin gives "1:app.bin", files\1\sub\a.bin gives "1:sub/a.bin", and
            // boot.bin directly in the folder gives "0:boot.bin".
            for (int i = 0; i < file_name_arg.Count; i++)
            {
                FILE_INFO file_info = new FILE_INFO();
                file_info.local_file_name = file_name_arg[i];
                string temp_name = file_info.local_file_name.Replace(Path.GetFullPath(file_path1), "");
                temp_name = temp_name.Replace(Path.GetFullPath(file_path2), "");
                temp_name = temp_name.Replace("\\", "/");
                if (temp_name.IndexOf('/') == -1)
                {
                    file_info.file_name = "0:" + temp_name;
                }
                else
                {
                    file_info.file_name = new StringBuilder(temp_name).Replace("/", ":", temp_name.IndexOf('/'), 1).ToString();
                }
                FileInfo fInfo = new FileInfo(file_info.local_file_name);
                // The length is taken when the list is built, and that value is what the FileTask
                // is given.
                file_info.file_len = (uint)fInfo.Length;
                file_info.progress = 0;
                list.Add(file_info);
            }
        }


        /// <summary>
        /// 获取目录底下所有的文件名
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public static List<string> get_all_files(string dir)//总的组成文件全路径集合
        {
            // Walks the folder recursively and returns full paths of all files in the order
            // GetFileSystemEntries gives them; subfolders with no files and no folders are
            // skipped.
            List<string> result = new List<string>();
            string[] entries = Directory.GetFileSystemEntries(dir); //获取目录底下的文件、文件夹，到一个数组
            for (int i = 0; i < entries.Length; i++)
            {
                string fileOrDirPath = entries[i];
                if (File.Exists(fileOrDirPath))
                {
                    FileInfo fInfo = new FileInfo(fileOrDirPath);
                    // The attributes are tested by their text; setting Normal clears read-only
                    // along with every other attribute of that file.
                    if (fInfo.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fInfo.Attributes = FileAttributes.Normal;//去掉只读属性

                    result.Add(fInfo.FullName);
                }
                else
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(fileOrDirPath);
                    if (dirInfo.GetFiles().Length != 0 || dirInfo.GetDirectories().Length != 0)
                    {
                        List<string> temp_result = get_all_files(dirInfo.FullName);   //递归获取文件全路径
                        result.AddRange(temp_result);   //加到总的组成文件全路径
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 打印链表信息
        /// </summary>
        /// <param name="list"></param>
        public void file_info_list_printf(List<FILE_INFO> list)
        {
            // Dumps each file's name, length, current fid, state, result and try count to the
            // console.
            for (int i = 0; i < list.Count; i++)
            {
                Console.WriteLine("file :" + i);
                Console.WriteLine("file_name:" + list[i].file_name);
                Console.WriteLine("file_len:" + list[i].file_len);
                Console.WriteLine("fid:" + ByteToString(list[i].fid, 2));
                Console.WriteLine("stat:" + list[i].stat);
                Console.WriteLine("result:" + list[i].result);
                Console.WriteLine("try_count:" + list[i].try_count);
            }
        }


        /// <summary>
        /// 返回链表中的成功数
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public int get_success_count_from_file_info_list(List<FILE_INFO> list)
        {
            // Counts files whose last transfer succeeded; running and idle files have result
            // false.
            int success_count = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].result)
                {
                    success_count += 1;
                }
            }
            return success_count;
        }

        private static byte[] strToToHexByte(string hexString)
        {
            // Spaces are removed and each pair of hex digits becomes one byte, e.g. "0A FF" gives
            // {0x0A, 0xFF}.
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);

            return returnBytes;
        }

        /// <summary>
        /// 在链表中查找相应fid的file_info
        /// </summary>
        /// <param name="fid"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public int search_file_info_list(byte[] fid, List<FILE_INFO> list)
        {
            // Matches only the first two fid bytes and returns the list index, or -1 when none
            // match.
            for (int i = 0; i < list.Count; i++)
            {
                if ((list[i].fid[0] == fid[0]) && (list[i].fid[1] == fid[1]))
                {
                    return i;
                }
            }
            return -1;

        }

        /// <summary>
        /// Same two-byte match as search_file_info_list, but returns the entry itself or null.
        /// </summary>
        public FILE_INFO search_file_info_list2(byte[] fid, List<FILE_INFO> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if ((list[i].fid[0] == fid[0]) && (list[i].fid[1] == fid[1]))
                {
                    return list[i];
                }
            }
            return null;

        }
        /// <summary>
        /// 文件传输任务链表中，查找相应 fid 的文件传输任务
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        public int search_file_task_list(byte[] fid)
        {
            // Used while drawing a fid to make sure no running task already holds it.
            for (int i = 0; i < file_task_list.Count; i++)
            {
                if ((file_task_list[i].task_desc.fid[0] == fid[0]) && (file_task_list[i].task_desc.fid[1] == fid[1]))
                {
                    return i;
                }
            }
            return -1;
        }

        public FileTask search_file_task_list2(byte[] fid)
        {
            for (int i = 0; i < file_task_list.Count; i++)
            {
                if ((file_task_list[i].task_desc.fid[0] == fid[0]) && (file_task_list[i].task_desc.fid[1] == fid[1]))
                {
                    return file_task_list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Exact, case-sensitive comparison of the full local path against both lists.
        /// </summary>
        public bool check_file(string file_name)
        {
            for (int i = 0; i < file_info_list1.Count; i++)
            {
                if (file_info_list1[i].local_file_name == file_name)
                {
                    return true;
                }
            }
            for (int i = 0; i < file_info_list2.Count; i++)
            {
                if (file_info_list2[i].local_file_name == file_name)
                {
                    return true;
                }
            }
            return false;
        }

        public static string ToHexString(byte[] bytes) // 0xae00cf => "AE00CF"
        {
            // Null gives an empty string; unlike ByteToString there are no separators between
            // bytes.
            string hexString = string.Empty;
            if (bytes != null)
            {
                StringBuilder strB = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    strB.Append(bytes[i].ToString("X2"));
                }
                hexString = strB.ToString();
            }
            return hexString;
        }
        /// <summary>
        /// 比较两个字节数组指定长度是否相同
        /// </summary>
        /// <param name="b1"></param>
        ///  <param name="b2"></param>
        ///  <param name="len"></param>
        /// <returns></returns>
        private bool Equals(byte[] b1, byte[] b2, int len)
        {
            // Compares the first len bytes; both arrays must hold at least len bytes.
            for (int i = 0; i < len; i++)
                if (b1[i] != b2[i])
                    return false;
            return true;
        }


        /// <summary>
        /// 获取list中尚未完成的文件数量
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private int get_unfinish_file_count(List<FILE_INFO> list)
        {
            // Counts idle and transferring files alike, so a list is done only when every file is
            // finished.
            int count = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].stat != FILE_TASK_STATE.STA_FINISHED)
                {
                    count++;
                }
            }
            return count;
        }
        /// <summary>
        /// 获取下一个空闲文件
        /// </summary>
        /// <returns></returns>
        private FILE_INFO get_next_file(List<FILE_INFO> list)
        {
            // Returns the first idle file in list order, so files start in scan order and a failed
            // file set back to idle is taken before files never started, which lie later in the
            // list.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].stat == FILE_TASK_STATE.STA_IDEL)
                {
                    return list[i];
                }
            }
            return null;
        }


        /// <summary>
        /// Lets toggle_file_transfer stop early when no file is waiting.
        /// </summary>
        private int get_idel_file_count(List<FILE_INFO> list)
        {
            int count = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].stat == FILE_TASK_STATE.STA_IDEL)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 用于生成派发给每个文件下载任务的标识
        /// </summary>
        public byte[] Get_fid()
        {
            // The second dash-separated group of a GUID string is four hex digits, parsed as a
            // ushort and returned as two bytes in machine byte order, e.g. "1a2b" gives {0x2B,
            // 0x1A} on a little-endian machine.
            string[] GuidStrings = Guid.NewGuid().ToString().Split(new char[] { '-' });
            ushort codeNumber = ushort.Parse(GuidStrings[1], System.Globalization.NumberStyles.AllowHexSpecifier);
            return BitConverter.GetBytes(codeNumber);
        }
        /// <summary>
        /// 从SDP信息里读取参数设置,e.g.读取升级信息里读取Resend_Delay参数
        /// </summary>
        /// <param name="src_str"></param>
        /// <param name="search_str"></param>
        /// <returns></returns>
        private string Get_SDP_value(string src_str, string search_str)
        {
            // Splits on '\n' and takes the first line containing the key as a substring, returning
            // the text between its first and second '='; each matching line must hold an '=', and
            // a missing key gives "".
            if (src_str.Contains(search_str))
            {
                string[] sdp_info = src_str.Split((char)0XA);
                for (int i = 0; i < sdp_info.Length; i++)
                {
                    if (sdp_info[i].Contains(search_str))
                    {
                        Regex RegexObj = new Regex("=");
                        string[] tmp_result = RegexObj.Split(sdp_info[i]);
                        return tmp_result[1];
                    }
                }
                return "";
            }
            else
            {
                return "";
            }

        }


        /// <summary>
        /// 设备任务定义结构体
        /// </summary>
        public class DEVICE_TASK_DESC
        {
            /// <summary>
            /// Zero in a numeric field below means unset; device_task_desc_preinit fills it in and
            /// the protocol reply may then narrow it.
            /// </summary>
            public byte[] cid = new byte[4];              //为devic的ID 
            public byte[] dest_addr = new byte[6];        //为devic的机身码
            public string dest_ip;//must
            public ushort dest_port;//must
            public ushort local_port;
            public string sec_code;
            public string dev_model;//must
            public string version;//must
            /// <summary>
            /// Block size for every FileTask; it can only go down during negotiation.
            /// </summary>
            public uint block_size = 0;
            public Protocol.FILE_CHECK_TYPE check_type = Protocol.FILE_CHECK_TYPE.TYPE_NONE;
            /// <summary>
            /// Timeout and resend delay can only go up during negotiation.
            /// </summary>
            public uint time_out = 0;
            public uint resend_delay = 0;
            public uint task_max = 0;//可以同时下载的文件任务
            /// <summary>
            /// Number of failed attempts at which a file is given up and the update is failed.
            /// </summary>
            public uint try_count = 0;//接收端文件传输错误的限度
        }

        /// <summary>
        /// State for one file to send, shared by the two lists, the callbacks and the progress
        /// calculation.
        /// </summary>
        public class FILE_INFO
        {
            /// <summary>
            /// Full local path as returned by get_all_files; file_name below is the device-side
            /// name built from it.
            /// </summary>
            public string local_file_name;
            public string file_name;                  //文件名全路径
            public uint file_len;                     //文件长度
            /// <summary>
            /// Kept between 0 and 100 by the progress callback and reset to 0 each time the file
            /// starts.
            /// </summary>
            public int progress;                      //发送进度
            /// <summary>
            /// Replaced by a fresh two-byte fid each time the file starts, and used to match
            /// callbacks to this file.
            /// </summary>
            public byte[] fid = new byte[2];
            public bool result = false;               //文件传输是否成功
            public FILE_TASK_STATE stat = FILE_TASK_STATE.STA_IDEL;
            /// <summary>
            /// Failed attempts so far, compared against the descriptor's try_count.
            /// </summary>
            public int try_count = 0;
        }

        /// <summary>
        /// 设备任务消息类
        /// </summary>
        public class DEVICE_TASK_MSG
        {
            /// <summary>
            /// The handlers read argc as raw reply bytes, byte 80 for the start and end replies and
            /// the text after the first 8 bytes for the protocol reply; dest_ip and dest_port are
            /// not read here.
            /// </summary>
            public DEVICE_TASK_MSG_VAL msg;
            public byte[] argc;
            public string dest_ip;
            public string dest_port;
        }

        



        /// <summary>
        /// 设备任务消息枚举
        /// </summary>
        public enum DEVICE_TASK_MSG_VAL
        {
            /// <summary>
            /// The ask values have no case in Device_Task_Msg_deal and fall to its default branch.
            /// </summary>
            MSG_UPDATE_START_ASK = 0,
            MSG_UPDATE_START_REPLY,
            MSG_UPDATE_START_TIMEOUT,
            MSG_UPDATE_END_ASK,
            MSG_UPDATE_END_REPLY,
            MSG_UPDATE_END_TIMEOUT,
            MSG_UPDATE_PROTOCOL_ASK,
            MSG_UPDATE_PROTOCOL_REPLY,
            MSG_UPDATE_PROTOCOL_TIMEOUT,
            MSG_UPDATE_DESTORY
        }
        /// <summary>
        /// 设备任务状态枚举
        /// </summary>
        public enum DEVICE_TASK_STATE
        {
            /// <summary>
            /// Normal flow: standby, wait protocol reply, wait start reply, step 1, step 2, wait
            /// end reply; STA_UPDATE_EXIT is used only while running transfers are being torn down.
            /// </summary>
            STA_NORMOAL_STANDBY = 0,
            STA_WAIT_PROTOCOL_REPLY,
            STA_WAIT_START_REPLY,
            STA_UPDATING_STEP1,
            STA_UPDATING_STEP2,
            STA_UPDATE_EXIT,
            STA_WAIT_END_REPLY
        }
        /// <summary>
        /// Called on the worker thread right before destroy stops it, with the descriptor holding
        /// the negotiated values.
        /// </summary>
        public delegate void DeviceTask_Finish_CallBack(DEVICE_TASK_DESC task_desc, Protocol.UPDATE_FLAG result);
        /// <summary>
        /// Called on the thread that reports file progress, under file_task_process_lock, with a
        /// device-wide value from 0 to 100.
        /// </summary>
        public delegate void DeviceTask_Progress_CallBack(DEVICE_TASK_DESC task_desc, int progress);
        public enum FILE_TASK_STATE
        {
            /// <summary>
            /// A file goes from idle to transferring to finished, or back to idle after a failure
            /// that is still below the try limit.
            /// </summary>
            STA_IDEL = 0,
            STA_TRANSFERING,
            STA_FINISHED
        }

    }
}

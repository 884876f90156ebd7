/*
 * Runs one file upload to a device over UDP as a state machine driven by messages. The constructor
 * starts a background worker that drains a FIFO of FILE_TASK_MSG items, and File_Task_Msg_deal
 * handles each item on that one thread. The timeout timer, the retransmission callbacks and
 * outside callers reach the worker only by queuing messages through send_msg. File_Task_Start is
 * the exception: it runs on the caller's thread and sends either a protocol probe, whose reply
 * negotiates timing and block size, or the start request directly. A successful start reply gives
 * the device's data port, and each later data request is answered with a slice of the local file
 * until an end exchange or a timeout reports task_result to the finish callback and tears the
 * worker down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Timers;



namespace VS802_Update
{
    /// <summary>
    /// An instance serves a single transfer: start_flag stops a second File_Task_Start, and once
    /// destroy runs the timer is disposed and the worker thread has returned.
    /// </summary>
    public class FileTask
    {
        /// <summary>
        /// Shared with the caller and changed here: preinit fills in defaults, the protocol reply
        /// may raise time_out and resend_delay and lower block_size, and the start reply sets
        /// dest_data_port; this same object is handed to both callbacks.
        /// </summary>
        public  FILE_TASK_DESC task_desc;                                  
        private Udp_Connect udp_connect;//udp连接指针
        /// <summary>
        /// Starts as FILE_FLAG_OK and is only ever changed to FILE_FLAG_ERRO; it is sent to the
        /// device in the end ask and end reply packets and given to the finish callback.
        /// </summary>
        private Protocol.FILE_FLAG task_result;//任务结果
        /// <summary>
        /// Written by File_Task_Start on the caller's thread and by the worker; each handler in
        /// File_Task_Msg_deal checks it first, so a reply or timeout that comes in the wrong phase
        /// is logged or ignored.
        /// </summary>
        private FILE_TASK_STATE task_state;//任务状态
        /// <summary>
        /// Inactivity timer for the transfer phase; each data request re-arms it, so it fires only
        /// when the device sends no request for time_out milliseconds.
        /// </summary>
        private System.Timers.Timer aTimer;//超时定时器
        /// <summary>
        /// These three defaults are copied into task_desc by file_task_desc_preinit, and only where
        /// the descriptor holds 0; changing them after construction has no effect on this task.
        /// </summary>
        public  uint TIMEOUT_MAX = 5000; //传输的超时时间
        public  uint RESEND_DELAY = 500; //报文重传间隔，默认500ms
        public uint BLOCK_SIZE = 1024;//默认1024

        /// <summary>
        /// Wakes the worker when send_msg adds a message; destroy sets it to null, so later
        /// send_msg calls no longer signal.
        /// </summary>
        private AutoResetEvent autoreset ;//task信号句柄
        /// <summary>
        /// Pending messages in arrival order; the list also serves as the lock object for adds,
        /// reads, removals and the teardown of autoreset.
        /// </summary>
        private List<FILE_TASK_MSG> File_task_Queue;//任务消息
        private FileTask_Finish_CallBack file_task_finish_deal; //文件任务结束回调
        private FileTask_Progress_CallBack file_task_progress_deal;//文件任务进度回调

        private Thread File_transfer_thread;//文件传输线程
        /// <summary>
        /// Set by destroy; the worker checks it before each wait and each message, and returns once
        /// it is true.
        /// </summary>
        private bool update_finish=false;//文件更新完成
        /// <summary>
        /// Makes File_Task_Start take effect once per instance.
        /// </summary>
        private bool start_flag = false;//开始标志
        /// <summary>
        /// 消息结构体
        /// </summary>
        public class FILE_TASK_MSG
        {
            public FILE_TASK_MSG_VAL msg;
            /// <summary>
            /// Raw received packet bytes, read at fixed offsets: from 8 for the SDP text, 10 to 13
            /// for the data offset, and 26 to 28 for start reply and end request fields.
            /// </summary>
            public byte[] argc;
            public string dest_ip;//设备IP
            public string dest_port;//设备port
        }
        //文件任务传输方式描述
        public class FILE_TASK_DESC
        {
            public string dest_ip;//服务器ip
            public UInt16 dest_port;//服务器port
            /// <summary>
            /// Built from bytes 26 (low) and 27 (high) of a successful start reply; data replies go
            /// to this port, while the control packets keep using dest_port.
            /// </summary>
            public UInt16 dest_data_port;//服务器数据端口，通过开始包会获取到新的数据通道
            public UInt16 local_port;//本地绑定的端口
            public string local_file_name;//文件名字
            public string file_name;//文件名字
            /// <summary>
            /// Used for the offset check, the length of the last block and the progress figure.
            /// </summary>
            public UInt32 file_len;//文件长度
            public Protocol.FILE_TRANSFER_TYPE type;//文件传输类型
            /// <summary>
            /// A value of 0 means BLOCK_SIZE is used; protocol negotiation can lower it.
            /// </summary>
            public UInt32 block_size;//包大小
            /// <summary>
            /// Set to TYPE_NONE by file_task_desc_preinit whatever the caller supplied.
            /// </summary>
            public Protocol.FILE_CHECK_TYPE check_type;//校验方式
            /// <summary>
            /// Milliseconds, used directly as the timer Interval.
            /// </summary>
            public UInt32 time_out; //传输的超时时间
            public UInt32 resend_delay; //报文重传间隔
            /// <summary>
            /// 内容显示
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return string.Format("dest_ip={0},time_out={1},resend_delay={2},cid={3},fid={4}", dest_ip, time_out, resend_delay, GalvaNo.MainForm.bytetostring(cid), GalvaNo.MainForm.bytetostring(fid));
            }
            /// <summary>
            /// cid must hold at least 4 bytes and fid at least 2, because ByteToString reads
            /// exactly that many in Build_Pack_Magic and file_task_desc_printf and would throw on
            /// shorter arrays.
            /// </summary>
            public byte[] cid = new byte[4];//cid
            public byte[] fid = new byte[2];//文件id
            public byte[] check_code = new byte[4];//文件校验码
        }

        //消息
        //0 文件开始请求
        //1 文件开始应答
        //2 开始包时间溢出
        //3 文件结束请求
        //4 文件结束应答
        //5 文件结束超时
        //6 文件数据请求
        //7 文件数据应答
        //8 文件数据超时
        //9 文件任务销毁
        //10 协议探测请求
        //11 协议探测应答
        //12 协议探测时间溢出

        public enum FILE_TASK_MSG_VAL : int
        {
            /// <summary>
            /// The timeout values are posted from inside this class: the three ASK delegates post
            /// the start, end and protocol timeouts, and the timer posts the data timeout. Values
            /// with no case in File_Task_Msg_deal, such as MSG_FILE_START_ASK, fall to its default
            /// and are dropped.
            /// </summary>
            MSG_FILE_START_ASK = 0,
            MSG_FILE_START_REPLY,
            MSG_FILE_START_TIMEOUT,
            MSG_FILE_END_ASK,
            MSG_FILE_END_REPLY,
            MSG_FILE_END_TIMEOUT,
            MSG_FILE_DATA_ASK,
            MSG_FILE_DATA_REPLY,
            MSG_FILE_DATA_TIMEOUT,
            MSG_FILE_TASK_DESTORY,
            MSG_PROTOCOL_ASK,
            MSG_PROTOCOL_REPLY,
            MSG_PROTOCOL_TIMEOUT,
        };

        /// <summary>
        /// 文件任务状态码说明
        /// </summary>
        public enum FILE_TASK_STATE 
        {
            /// <summary>
            /// Standby is both the state before File_Task_Start and the state every finished path
            /// sets after destroy.
            /// </summary>
            STA_NORMOAL_STANDBY = 0,//正常待机
            STA_WAIT_START_REPLY,//状态已发送开始帧，等待开始应答
            STA_TRANSFERING,//状态文件数据传输中
            STA_WAIT_END_REPLY,//状态已发送结束包，等待结束应答
            STA_WAIT_PROTOCOL_REPLY,//状态已发送协议包，等待协议应答
        }
        //文件任务结束回调函数声明
        public delegate void FileTask_Finish_CallBack(FILE_TASK_DESC task_desc, Protocol.FILE_FLAG result);
        //文件任务进度回调函数声明
        public delegate void FileTask_Progress_CallBack(FILE_TASK_DESC task_desc, int progress);
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="task_desc">任务描述信息</param>
        /// <param name="udp_con">udp通信通道</param>
        /// <param name="finish_callback">文件任务完成回调函数</param>
        /// <param name="progress_callback">文件任务进度回调函数</param>
        public FileTask(FILE_TASK_DESC task_desc, Udp_Connect udp_con,bool protocol_flag, FileTask_Finish_CallBack finish_callback, FileTask_Progress_CallBack progress_callback)
        {
            this.task_desc = task_desc;
            udp_connect = udp_con;
            this.file_task_finish_deal = finish_callback;
            this.file_task_progress_deal = progress_callback;
            this.protocol_flag = protocol_flag;//标志方式是否为自定义协议，如果是，应该先做协议探头
            // Must run before aTimer.Interval is read below, so that a time_out of 0 has already
            // become TIMEOUT_MAX; System.Timers.Timer rejects an interval of zero or less.
            file_task_desc_preinit(task_desc);
            File_task_Queue = new List<FILE_TASK_MSG>();
            autoreset = new AutoResetEvent(false);
            aTimer = new System.Timers.Timer();//定时器
            //设置方法
            aTimer.Elapsed += new ElapsedEventHandler(Time_out_Deal);
            //设置属性
            aTimer.Interval = task_desc.time_out;
            // One shot per arming: Start_timer or Reset_timer must enable it again.
            aTimer.AutoReset = false;

            task_result = Protocol.FILE_FLAG.FILE_FLAG_OK;
            set_task_stat(FILE_TASK_STATE.STA_NORMOAL_STANDBY);

            // The worker starts at construction, before File_Task_Start, and blocks on autoreset
            // until a message arrives; as a background thread it does not keep the process alive.
            File_transfer_thread = new Thread(new ThreadStart(file_queue_deal));
            File_transfer_thread.IsBackground = true;
            File_transfer_thread.Priority = ThreadPriority.AboveNormal;
            File_transfer_thread.Start();
        }
        /// <summary>
        /// 设置参数的默认值
        /// </summary>
        /// <param name="desc">任务描述</param>
        public void file_task_desc_preinit(FILE_TASK_DESC desc)
        {
            // Example: a descriptor with block_size 0, resend_delay 0 and time_out 3000 leaves
            // with 1024, 500 and 3000.
            if (desc.block_size == 0)
                desc.block_size = BLOCK_SIZE;
            if (desc.resend_delay == 0)
                desc.resend_delay = RESEND_DELAY;
            if (desc.time_out == 0)
                desc.time_out = TIMEOUT_MAX;
            desc.check_type = Protocol.FILE_CHECK_TYPE.TYPE_NONE;
        }
        //字节转字符串            
        public string ByteToString(byte[] InBytes, int len)
        {
            // Each byte becomes two upper-case hex digits plus a space, so {0x0A, 0xFF} with len 2
            // gives "0A FF ", trailing space included.
            string StringOut = ""; for (int i = 0; i < len; i++)
            {
                StringOut = StringOut + String.Format("{0:X2} ", InBytes[i]);
            }
            return StringOut;
        }
        /// <summary>
        /// 构造发送的检索密匙
        /// </summary>
        /// <param name="cmd_str"></param>
        /// <returns></returns>
        private string Build_Pack_Magic(string cmd_str)
        {
            // Key that identifies one retransmitting packet inside udp_connect; remove_pack can
            // only cancel it if the identical string is rebuilt, so cid, fid and dest_ip must not
            // change between sending and removing. Example: "FileStartAsk" with cid 01 02 03 04
            // and fid 00 07 gives "FileStartAsk01 02 03 04 00 07 " followed by dest_ip.
            string magic_str = cmd_str;
            magic_str += ByteToString(task_desc.cid, 4);//4
            magic_str += ByteToString(task_desc.fid, 2);//2
            magic_str += task_desc.dest_ip; 

            return magic_str;
        }

        /// <summary>
        /// udp发送回调函数-用于显示异常消息,协议探跳--自定义模式
        /// </summary>
        /// <param name="sendtime">发送的次数</param>
        private void File_Protocol_Ask_Delegate(int sendtime)
        {
            // Retransmission callback for the probe, called with a send count on a thread chosen
            // by udp_connect. Counts 1 to 3 do nothing; count 4 queues MSG_PROTOCOL_TIMEOUT, so
            // the state change itself happens on the worker.
            switch (sendtime)
            {
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    FILE_TASK_MSG msg = new FILE_TASK_MSG();
                    msg.msg = FILE_TASK_MSG_VAL.MSG_PROTOCOL_TIMEOUT;
                    send_msg(msg);
                    break;
            }
        }

        /// <summary>
        /// udp发送回调函数-用于显示异常消息
        /// </summary>
        /// <param name="sendtime">发送的次数</param>
        private void File_Start_Ask_Delegate(int sendtime)
        {
            // Same pattern as the probe callback: count 4 queues MSG_FILE_START_TIMEOUT, which the
            // worker acts on only while still in STA_WAIT_START_REPLY.
            switch (sendtime)
            {
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    FILE_TASK_MSG msg = new FILE_TASK_MSG();
                    msg.msg = FILE_TASK_MSG_VAL.MSG_FILE_START_TIMEOUT;
                    send_msg(msg);
                    break;
            }
        }
        /// <summary>
        /// udp发送回调函数-用于显示异常消息
        /// </summary>
        /// <param name="sendtime">发送的次数</param>
        private void File_End_Ask_Delegate(int sendtime)
        {
            // Count 4 queues MSG_FILE_END_TIMEOUT, which finishes the task with an error if no end
            // reply has arrived.
            switch (sendtime)
            {
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    FILE_TASK_MSG msg = new FILE_TASK_MSG();
                    msg.msg = FILE_TASK_MSG_VAL.MSG_FILE_END_TIMEOUT;
                    send_msg(msg);
                    break;
            }

        }
        /// <summary>
        /// 发送协议探测请求
        /// </summary>
        private void Send_File_Protocol_Ask(string sdp_info)
        {
            // Sent to the control port under the key "ProtocolAsk"; it stays pending in
            // udp_connect until the MSG_PROTOCOL_REPLY handler removes it.
            Protocol.SEND_BUFF pack = Protocol.Creat_UpdateProtocolAsk_Pack(task_desc.cid, sdp_info);
            udp_connect.creat_udp_pack(task_desc.dest_ip, (int)task_desc.dest_port, pack.buff, (int)pack.len, 4, 1, (int)task_desc.resend_delay, File_Protocol_Ask_Delegate, Build_Pack_Magic("ProtocolAsk"));
        }
        /// <summary>
        /// 发送文件开始请求
        /// </summary>
        private void Send_File_Start_Ask()
        {
            // Carries local_port, file_len, file_name and type; its key "FileStartAsk" is removed
            // by the start reply, by the device's end request or by a destroy request.
            Protocol.SEND_BUFF pack = Protocol.Creat_FileStartAsk_Pack(task_desc.cid, task_desc.fid, task_desc.type, task_desc.local_port, task_desc.file_len, task_desc.file_name);
            udp_connect.creat_udp_pack(task_desc.dest_ip, (int)task_desc.dest_port, pack.buff, (int)pack.len, 4, 1, (int)task_desc.resend_delay, File_Start_Ask_Delegate, Build_Pack_Magic("FileStartAsk"));
        }

        /// <summary>
        /// 发送文件结束请求
        /// </summary>
        private void Send_File_End_Ask()
        {
            // Carries the current task_result; on the timeout and destroy paths that call it,
            // task_result has just been set to ERRO.
            Protocol.SEND_BUFF pack = Protocol.Creat_FileEndAsk_Pack(task_desc.cid, task_desc.fid, task_result, task_desc.check_type, task_desc.check_code);
            udp_connect.creat_udp_pack(task_desc.dest_ip, (int)task_desc.dest_port, pack.buff, (int)pack.len, 4, 1, (int)task_desc.resend_delay, File_End_Ask_Delegate, Build_Pack_Magic("FileEndAsk"));
        }
        /// <summary>
        /// 发送文结束应答
        /// </summary>
        private void Send_File_End_Reply(string info)
        {
            // Uses the overload with no callback and no key, so remove_pack has nothing to cancel
            // for it later.
            Protocol.SEND_BUFF pack = Protocol.Creat_FileEndReply_Pack(task_desc.cid, task_desc.fid, task_result, task_desc.check_type, task_desc.check_code, info);
            udp_connect.creat_udp_pack(task_desc.dest_ip, (int)task_desc.dest_port, pack.buff, (int)pack.len);

        }

        /// <summary>
        /// 发送文件数据应答
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="file_offset"></param>
        /// <param name="data"></param>
        /// <param name="len"></param>
        private void Send_File_Data_Reply(Protocol.FILE_FLAG flag, UInt32 file_offset, byte[] data, UInt32 len)
        {
            // Sent to dest_data_port rather than dest_port; the error replies pass null data with
            // length 0.
            Protocol.SEND_BUFF pack = Protocol.Creat_FileDataReply_Pack(task_desc.cid, task_desc.fid, flag, file_offset, len, data);
            udp_connect.creat_udp_pack(task_desc.dest_ip, (int)task_desc.dest_data_port, pack.buff, (int)pack.len);
        }

        /// <summary>
        /// 开始文件任务，内部自己创建文件发送线程，发送结束后自销毁
        /// </summary>
        public void File_Task_Start()
        {
            if (!start_flag)
            {
                start_flag = true; /*兼容不同ip的多次重传启动*/
                if (protocol_flag)//先做协议探跳
                {
                    // The state is set before the packet goes out, so a reply handled quickly on
                    // the worker already finds the state it checks for.
                    set_task_stat(FILE_TASK_STATE.STA_WAIT_PROTOCOL_REPLY);
                    Send_File_Protocol_Ask(build_sdp_info());
                }
                else//直接无协议传输
                {
                    set_task_stat(FILE_TASK_STATE.STA_WAIT_START_REPLY);
                    Send_File_Start_Ask();
                }
            }
        }


        private string build_sdp_info()
        {
            // With default values the result is
            // "Mode=UDP\nProtocol=Custom\nPack_Size=1024\nTime_Out=5000\nResend_Delay=500\nConcurrency=10\n"
            // followed by a NUL; the reply is read back with Get_SDP_value in the same key=value
            // form.
            string sdp_info = "";//build的协议
            sdp_info += "Mode=UDP\n";//字符串组合
            sdp_info += "Protocol=Custom\n";//字符串组合
            sdp_info += "Pack_Size=" + task_desc.block_size.ToString() + "\n";//字符串组合
            sdp_info += "Time_Out=" +  task_desc.time_out.ToString() + "\n";//字符串组合
            sdp_info += "Resend_Delay=" +  task_desc.resend_delay.ToString() + "\n";//字符串组合
            sdp_info += "Concurrency=10\n";//字符串组合
            sdp_info += "\0";
            return sdp_info;//返回协议
        }

        /// <summary>
        /// 打印任务描述表参数
        /// </summary>
        public void file_task_desc_printf(FILE_TASK_DESC desc)
        {
            // Called after protocol negotiation, so it prints the values actually used for the
            // transfer.
            Console.WriteLine("FILE_TASK_DESC:");
            Console.WriteLine("cid: " + ByteToString(desc.cid, 4));
            Console.WriteLine("dest_ip: " + desc.dest_ip);
            Console.WriteLine("dest_port: " + desc.dest_port);
            Console.WriteLine("dest_data_port: " + desc.dest_data_port);
            Console.WriteLine("local_port: " + desc.local_port);
            Console.WriteLine("block_size: " + desc.block_size);
            Console.WriteLine("time_out: " + desc.time_out);
            Console.WriteLine("resend_delay: " + desc.resend_delay);
            Console.WriteLine("check_type: " + desc.check_type);
        }
        /// <summary>
        /// 启动超时定时器
        /// </summary>
        public void Start_timer()
        {
            // Keeps whatever Interval was last set, either at construction or by Reset_timer.
            aTimer.Enabled = true;
        }
        /// <summary>
        /// 停止超时定时器
        /// </summary>
        public void Stop_timer()
        {
            aTimer.Enabled = false;
        }
        /// <summary>
        /// 重启超时定时器
        /// </summary>
        public void Reset_timer()
        {
            // Disabling first restarts the countdown from zero; reading task_desc.time_out again
            // picks up a value raised during negotiation.
            aTimer.Enabled = false;
            aTimer.Interval = task_desc.time_out;
            aTimer.Enabled = true;
        }
        /// <summary>
        /// 超时定时回调函数，统一发送给发送消息让数据处理线程处理
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void Time_out_Deal(object source, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread and only queues; the worker acts on it only in
            // STA_TRANSFERING, so a fire that comes after the transfer ended is ignored.
            FILE_TASK_MSG msg = new FILE_TASK_MSG();
            msg.msg = FILE_TASK_MSG_VAL.MSG_FILE_DATA_TIMEOUT;
            send_msg(msg);
        }
        /// <summary>
        /// 销毁整个升级任务
        /// </summary>
        public void File_Task_Destroy()
        {
            // Only queues the request; what it does (finish at once, send an end ask, or nothing)
            // depends on the state the worker sees.
            FILE_TASK_MSG msg = new FILE_TASK_MSG();
            msg.msg = FILE_TASK_MSG_VAL.MSG_FILE_TASK_DESTORY;
            send_msg(msg);
        }


        /// <summary>
        /// 升级消息数据处理线程销毁
        /// </summary>
        private void destroy()
        {
            // The flag is set first so the worker returns instead of waiting again; destroy is
            // normally called on the worker itself, from a handler.
            update_finish = true;

            aTimer.Close();
            aTimer.Dispose();
            // Taking the queue lock means send_msg cannot call Set on the event while it is being
            // disposed.
            lock (File_task_Queue)
            {
                if (autoreset != null)
                {
                    // Wakes the worker if it is blocked in WaitOne, so it can see update_finish
                    // and return.
                    autoreset.Set(); //让线程退出
                    autoreset.Dispose();
                    autoreset = null;
                }
            }
            
        }
        /// <summary>
        /// 设置传输状态
        /// </summary>
        public void set_task_stat(FILE_TASK_STATE stat)
        {
            task_state = stat;
        }
        /// <summary>
        /// 获取传输状态
        /// </summary>
        public FILE_TASK_STATE get_task_stat()
        {
            return task_state;
        }
        /// <summary>
        /// 其他线程发送消息
        /// </summary>
        /// <param name="msg"></param>
        public void send_msg(FILE_TASK_MSG msg)
        {
            // The queue is changed under its own lock; a message that comes after destroy is dropped.
            lock (File_task_Queue)
            {
                // Appended at the end while the worker removes from index 0, so messages are
                // handled in arrival order.
                File_task_Queue.Add(msg);
                if (autoreset != null)
                    autoreset.Set();
            }
        }
        /// <summary>
        /// 文件队列中的消息处理
        /// </summary>
        private void file_queue_deal()
        {
            // Each pass sleeps only when the queue is empty; a Set that happened while messages
            // were being handled lets the next WaitOne return at once, so an item added meanwhile
            // is still processed.
            while (true)
            {
                if (update_finish)
                    return;
                if (File_task_Queue.Count == 0)//消息队列空，等匹配
                    autoreset.WaitOne();
                while (File_task_Queue.Count > 0)
                {
                    if (update_finish)
                        break;
                    FILE_TASK_MSG head;
                    // The head is read under the lock but handled outside it, so handlers and
                    // other threads can still call send_msg; it stays at index 0 until its
                    // handling is done.
                    lock (File_task_Queue)
                        head = File_task_Queue[0];
                    if (head != null)
                    {
                        File_Task_Msg_deal(head);//处理发送过来的任务
                    }
                    lock (File_task_Queue)
                        File_task_Queue.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Sum of the lengths served, capped at file_len; a repeated request for the same offset
        /// adds its length again, and the cap keeps the total at file_len at most.
        /// </summary>
        private UInt32 transfer_len = 0;//文件传输的长度
        /// <summary>
        /// Bytes served since the last progress callback; reset to 0 each time the callback fires.
        /// </summary>
        private UInt32 transfer_len_tmp = 0;//文件传输的长度-用于进度计算

        /// <summary>
        /// Set from the constructor argument; when true, File_Task_Start sends a protocol probe
        /// before the start request.
        /// </summary>
        private bool protocol_flag = false;
        /// <summary>
        /// 计算进度
        /// </summary>
        private int calculate_file_progress()
        {
            // An empty file reports 100 rather than dividing by zero.
            if (task_desc.file_len == 0)
                return 100;
            // The product is computed in UInt64 so transfer_len * 100 cannot overflow for files
            // above 42,949,672 bytes; example: 1500 of 3000 bytes gives 150000 / 3000 = 50.
            return (int)(((UInt64)transfer_len * 100) / task_desc.file_len);
        }
        /// <summary>
        /// 获取报文的参数
        /// </summary>
        private string Get_SDP_value(string src_str,string search_str)
        {
            // Takes the first '\n'-separated line that contains search_str anywhere and returns
            // the text between its first and second '='. Example: "Pack_Size=512" gives "512". A
            // line without '=' or a missing key gives "", which the callers treat as absent.
            if (src_str.Contains(search_str))
            {
                string[] strs = src_str.Split('\n');
                for (int i = 0; i < strs.Length; i++)
                {
                    if (strs[i].Contains(search_str))
                    {
                        Regex reg = new Regex("=");
                        string[] newstrs = reg.Split(strs[i]);
                        return newstrs.Length > 1 ? newstrs[1] : "";
                    }
                }
                return "";
            }
            else
                return "";
        }

        /// <summary>
        /// 文件任务消息分发处理
        /// </summary>
        /// <param name="revmsg"></param>
        private void File_Task_Msg_deal(FILE_TASK_MSG revmsg)
        {
            // Runs only on the worker thread; each case checks task_state before acting, so
            // duplicate or late messages are logged or ignored.
            switch (revmsg.msg)
            {
                case FILE_TASK_MSG_VAL.MSG_PROTOCOL_REPLY:
                    {
                        if (get_task_stat() == FILE_TASK_STATE.STA_WAIT_PROTOCOL_REPLY)
                        {
                            // Removed only in the expected state, because the reply is what stops
                            // the probe from being resent.
                            udp_connect.remove_pack(task_desc.dest_ip, Build_Pack_Magic("ProtocolAsk"));//将发送的udp包移除，否则会一直重传
                            //解析packarg（8字节包头之后）
                            string pack_arg_string = Encoding.ASCII.GetString(revmsg.argc, 8, revmsg.argc.Length - 8);
                            string Time_Out_val = Get_SDP_value(pack_arg_string, "Time_Out");
                            UInt32 sdp_num;
                            // Time_Out and Resend_Delay keep the larger of the two sides' values,
                            // and Pack_Size keeps the smaller. Example: local 5000/500/1024 with a
                            // reply of Time_Out=8000, Resend_Delay=300, Pack_Size=512 gives
                            // 8000/500/512. The int.MaxValue bound matters because resend_delay is
                            // cast to int and time_out becomes the timer interval.
                            if (Time_Out_val != "" && UInt32.TryParse(Time_Out_val, out sdp_num) && sdp_num <= int.MaxValue)
                            {
                                if (task_desc.time_out < sdp_num)//以双方最大值作为配置参数
                                    task_desc.time_out = sdp_num;
                            }
                            string Resend_Delay_val = Get_SDP_value(pack_arg_string, "Resend_Delay");
                            if (Resend_Delay_val != "" && UInt32.TryParse(Resend_Delay_val, out sdp_num) && sdp_num <= int.MaxValue)
                            {
                                if (task_desc.resend_delay < sdp_num)//以双方最大值作为配置参数
                                    task_desc.resend_delay = sdp_num;
                            }
                            string Pack_Size_val = Get_SDP_value(pack_arg_string, "Pack_Size");
                            // A Pack_Size of 0 is skipped, so block_size can never be negotiated
                            // down to zero.
                            if (Pack_Size_val != "" && UInt32.TryParse(Pack_Size_val, out sdp_num) && sdp_num > 0)
                            {
                                if (task_desc.block_size > sdp_num)//以双方最小值作为配置参数
                                    task_desc.block_size = sdp_num;
                            }
                            file_task_desc_printf(task_desc);
                            set_task_stat(FILE_TASK_STATE.STA_WAIT_START_REPLY);
                            // The start request goes out with the negotiated values, because
                            // task_desc now holds them.
                            Send_File_Start_Ask();//发送文件开始请求
                        }
                        else
                            ManagerCenter.IO.LogWrite.Add_log_unusual(string.Format("异常：收到设备revmsg.dest_ip={0}的协议探测应答，但当前任务状态不对，导致无法发送开始开始命令,get_task_stat()={1}", revmsg.dest_ip, get_task_stat()));
                    }
                    break;
                case FILE_TASK_MSG_VAL.MSG_PROTOCOL_TIMEOUT:
                    ManagerCenter.IO.LogWrite.Add_log_unusual(string.Format("异常：设备revmsg.dest_ip={0}的协议探测指令超时", revmsg.dest_ip));
                    if (get_task_stat() == FILE_TASK_STATE.STA_WAIT_PROTOCOL_REPLY)
                    {
                        // A probe timeout finishes the task at once with an error; unlike the
                        // start and data timeouts, no end ask is sent.
                        task_result = Protocol.FILE_FLAG.FILE_FLAG_ERRO;
                        if (file_task_finish_deal != null)
                            file_task_finish_deal(task_desc, task_result);
                        destroy();
                        set_task_stat(FILE_TASK_STATE.STA_NORMOAL_STANDBY);
                    }
                    else
                        ManagerCenter.IO.LogWrite.Add_log_unusual(string.Format("异常：设备revmsg.dest_ip={0}的协议探测指令超时,get_task_stat()={1}", revmsg.dest_ip, get_task_stat()));
                    break;
                case FILE_TASK_MSG_VAL.MSG_FILE_START_REPLY:
                    {
                        // A length above 28 is required because byte 28 holds the result flag and
                        // bytes 26 and 27 the data port.
                        if (revmsg.argc == null || revmsg.argc.Length <= 28)
                        {
                            ManagerCenter.IO.LogWrite.Add_log_unusual(string.Format("异常：收到设备revmsg.dest_ip={0}的文件开始指令应答长度不足,get_task_stat()={1}", revmsg.dest_ip, get_task_stat()));
                            break;
                        }
                        if (get_task_stat() == FILE_TASK_STATE.STA_WAIT_START_REPLY)//状态机对比
                        {
                            //移除自动重传的任务
                            udp_connect.remove_pack(task_desc.dest_ip, Build_Pack_Magic("FileStartAsk"));//将发送的udp包移除，否则会一直重传
                            // Only 0x01 counts as success; any other value finishes the task with
                            // an error, without sending an end ask.
                            if (revmsg.argc[28] == 0x01)
                            {
                                // Little-endian assembly of the port: byte 27 is shifted into the
                                // high byte and byte 26 is ORed in as the low byte. Example: byte
                                // 26 = 0x90 and byte 27 = 0x1F give 0x1F90 = 8080.
                                task_desc.dest_data_port = (UInt16)revmsg.argc[27];
                                task_desc.dest_data_port = (UInt16)(task_desc.dest_data_port << 8);
                                task_desc.dest_data_port |= (UInt16)revmsg.argc[26];
                                // The inactivity timer starts only here, so the earlier phases are
                                // timed only by the retransmission callbacks.
                                Start_timer();//启动定时器,用于守时监测传输的超时
                                set_task_stat(FILE_TASK_STATE.STA_TRANSFERING);
                            }
                            else//发送失败
                            {
                                ManagerCenter.IO.LogWrite.Add_log_unusual(string.Format("异常：收到设备revmsg.dest_ip={0}的文件开始指令应答的结果异常，revmsg.argc[28] == 0x01不成立导致升级异常,get_task_stat()={1}，revmsg.argc[28]={2}", revmsg.dest_ip, get_task_stat(),revmsg.argc[28]));
                                task_result = Protocol.FILE_FLAG.FILE_FLAG_ERRO;
                                if (file_task_finish_deal != null)
                                    file_task_finish_deal(task_desc, task_result);//回调发送失败
                                else
                                    ManagerCenter.IO.LogWrite.Add_log_unusual(string.Format("异常：收到设备revmsg.dest_ip={0}的文件开始指令应答的结果，但file_task_finish_deal为null导致出错,get_task_stat()={1}", revmsg.dest_ip, get_task_stat()));
                                destroy();//销毁消息队列
                                set_task_stat(FILE_TASK_STATE.STA_NORMOAL_STANDBY);//设置状态为正常待机
                            }
                        }
                        else
                            ManagerCenter.IO.LogWrite.Add_log_unusual(string.Format("异常：收到设备revmsg.dest_ip={0}的文件开始指令应答的结果，但当前任务状态不对，,get_task_stat()={1}", revmsg.dest_ip, get_task_stat()));
                    }
                    break;
                case FILE_TASK_MSG_VAL.MSG_FILE_START_TIMEOUT:
                    // A start timeout does not finish the task directly: it moves to
                    // STA_WAIT_END_REPLY and sends an end ask, so the end reply or the end timeout
                    // delivers the callback. The log line below runs in every state.
                    if (get_task_stat() == FILE_TASK_STATE.STA_WAIT_START_REPLY)
                    {
                        task_result = Protocol.FILE_FLAG.FILE_FLAG_ERRO;
                        set_task_stat(FILE_TASK_STATE.STA_WAIT_END_REPLY);
                        Send_File_End_Ask();
                    }
                    ManagerCenter.IO.LogWrite.Add_log_unusual(string.Format("异常：设备revmsg.dest_ip={0}的文件开始指令超时,get_task_stat()={1}", revmsg.dest_ip, get_task_stat()));
                    break;
                case FILE_TASK_MSG_VAL.MSG_FILE_DATA_ASK:
                    {
                        // At least 14 bytes are needed because the offset is read from bytes 10 to
                        // 13.
                        if (revmsg.argc == null || revmsg.argc.Length < 14)
                        {
                            ManagerCenter.IO.LogWrite.Add_log_unusual(string.Format("异常：收到设备revmsg.dest_ip={0}的文件数据请求长度不足,get_task_stat()={1}", revmsg.dest_ip, get_task_stat()));
                            break;
                        }
                        if (get_task_stat() == FILE_TASK_STATE.STA_TRANSFERING)//状态机对比
                        {
                            //重设超时定时器
                            Reset_timer();
                            // BitConverter reads the bytes in the machine's byte order.
                            UInt32 file_offset = BitConverter.ToUInt32(revmsg.argc, 10);
                            // Used only in the else branch, where file_offset <= file_len, so
                            // there it is the number of bytes left.
                            UInt32 data_need_length = task_desc.file_len - file_offset;
                            if (file_offset > task_desc.file_len)//偏移大于大文件长度
                            {
                                Send_File_Data_Reply(Protocol.FILE_FLAG.FILE_FLAG_ERRO, file_offset, null, 0);//发送错误数据包
                                ManagerCenter.IO.LogWrite.Add_log_unusual(string.Format("收到数据：收到设备revmsg.dest_ip={0}的0403数据包请求，file_offset={1} > task_desc.file_len={2}导致出错返回 ,get_task_stat()={3}", revmsg.dest_ip, file_offset, task_desc.file_len, get_task_stat()));
                            }
                            else
                            {
                                // Example with file_len 3000 and block_size 1024: offset 0 serves
                                // 1024 bytes, offset 2048 serves 952, and offset 3000 serves 0.
                                if (data_need_length > task_desc.block_size)//需要的数据长度大于块
                                {
                                    data_need_length = task_desc.block_size;
                                }
                                if (data_need_length > (task_desc.file_len - file_offset))//超过剩余长度
                                {
                                    data_need_length = (task_desc.file_len - file_offset);
                                }
                                transfer_len += data_need_length;
                                transfer_len_tmp += data_need_length;//当前新
                                if (transfer_len > task_desc.file_len)//超过总长度
                                {
                                    transfer_len = task_desc.file_len;
                                }
                                // With 1024-byte blocks the callback fires on every fourth
                                // request, and always once transfer_len reaches file_len, so the
                                // caller sees 100.
                                if (file_task_progress_deal != null && (transfer_len_tmp >= 4096 || transfer_len == task_desc.file_len))//当前新增的长度达4k一次回调进度
                                {
                                    transfer_len_tmp = 0;
                                    file_task_progress_deal(task_desc, calculate_file_progress());//回调进度函数
                                }
                                byte[] data_buff = Fs_agency.get_file_data(task_desc.local_file_name, file_offset, data_need_length);//获取数据
                                // A null buffer from Fs_agency is answered with an error reply;
                                // progress has already been counted for this request.
                                if (data_buff == null)
                                {
                                    Send_File_Data_Reply(Protocol.FILE_FLAG.FILE_FLAG_ERRO, file_offset, null, 0);//发送错误数据包
                                    ManagerCenter.IO.LogWrite.Add_log_unusual(string.Format("收到数据：收到设备revmsg.dest_ip={0}的0403数据包请求，file_offset={1} ; task_desc.file_len={2},buff为null导致PC发送错误标志 ,get_task_stat()={3}", revmsg.dest_ip, file_offset, task_desc.file_len, get_task_stat()));

                                }
                                else
                                    Send_File_Data_Reply(Protocol.FILE_FLAG.FILE_FLAG_OK, file_offset, data_buff, data_need_length);
                            }
                        }
                        else
                            ManagerCenter.IO.LogWrite.Add_log_unusual(string.Format("异常：收到设备revmsg.dest_ip={0}的文件数据请求，但当前任务状态不对,get_task_stat()={1}", revmsg.dest_ip, get_task_stat()));
                    }
                    break;
                case FILE_TASK_MSG_VAL.MSG_FILE_DATA_TIMEOUT:
                    // Reached only when no data request came within time_out; the end ask reports
                    // ERRO to the device, and the end reply or end timeout finishes the task.
                    if (get_task_stat() == FILE_TASK_STATE.STA_TRANSFERING)
                    {
                        Console.WriteLine(task_desc.file_name + " 传输超时，已传输长度：" + transfer_len + "/" + task_desc.file_len);
                        task_result = Protocol.FILE_FLAG.FILE_FLAG_ERRO;
                        set_task_stat(FILE_TASK_STATE.STA_WAIT_END_REPLY);
                        Send_File_End_Ask();
                    }
                    break;
                case FILE_TASK_MSG_VAL.MSG_FILE_END_ASK:
                    {
                        ManagerCenter.IO.LogWrite.Add_log_unusual(string.Format("收到数据：收到设备revmsg.dest_ip={0}结束命令0401数据包请求，get_task_stat()={1}", revmsg.dest_ip, get_task_stat()));
                        // The device may end the transfer in any state; each case cancels whatever
                        // packet is still being resent and decides task_result.
                        switch (get_task_stat())
                        {
                            case FILE_TASK_STATE.STA_NORMOAL_STANDBY:
                                task_result = Protocol.FILE_FLAG.FILE_FLAG_ERRO;
                                break;
                            case FILE_TASK_STATE.STA_WAIT_START_REPLY:
                                udp_connect.remove_pack(task_desc.dest_ip, Build_Pack_Magic("FileStartAsk"));
                                task_result = Protocol.FILE_FLAG.FILE_FLAG_ERRO;
                                break;
                            case FILE_TASK_STATE.STA_TRANSFERING:
                                Stop_timer();
                                // In these two states a nonzero byte 26 leaves task_result as it
                                // was, while a short packet or a zero byte marks the transfer as
                                // failed.
                                if (revmsg.argc == null || revmsg.argc.Length <= 26 || revmsg.argc[26] == 0)
                                    task_result = Protocol.FILE_FLAG.FILE_FLAG_ERRO;
                                break;
                            case FILE_TASK_STATE.STA_WAIT_END_REPLY:
                                udp_connect.remove_pack(task_desc.dest_ip, Build_Pack_Magic("FileEndAsk"));
                                if (revmsg.argc == null || revmsg.argc.Length <= 26 || revmsg.argc[26] == 0)
                                    task_result = Protocol.FILE_FLAG.FILE_FLAG_ERRO;
                                break;
                            default:
                                ManagerCenter.IO.LogWrite.Add_log_unusual(string.Format("异常：收到设备revmsg.dest_ip={0}结束命令0401数据包请求，状态get_task_stat()={1}", revmsg.dest_ip, get_task_stat()));
                                break;
                        }
                        // The reply, the callback and destroy follow in every state, so a device
                        // end request always finishes the task.
                        Send_File_End_Reply("null");
                        if (file_task_finish_deal != null)
                            file_task_finish_deal(task_desc, task_result);//回调传输结果
                        else
                            ManagerCenter.IO.LogWrite.Add_log_unusual(string.Format("异常：收到设备结束命令0401数据包请求，FileTask_Finish_CallBack file_task_finish_deal为null", revmsg.dest_ip));
                        /*销毁*/
                        destroy();
                        set_task_stat(FILE_TASK_STATE.STA_NORMOAL_STANDBY);
                    }
                    break;
                case FILE_TASK_MSG_VAL.MSG_FILE_END_REPLY:
                    // The end reply only finishes the task while an end ask is outstanding;
                    // task_result keeps whatever the earlier path set.
                    if (get_task_stat() == FILE_TASK_STATE.STA_WAIT_END_REPLY)
                    {
                        udp_connect.remove_pack(task_desc.dest_ip, Build_Pack_Magic("FileEndAsk"));
                        //销毁
                        if (file_task_finish_deal != null)
                            file_task_finish_deal(task_desc, task_result);//回调

                        destroy();
                        set_task_stat(FILE_TASK_STATE.STA_NORMOAL_STANDBY);
                    }
                    break;

                case FILE_TASK_MSG_VAL.MSG_FILE_END_TIMEOUT:
                    // Finishes with an error when the device never answered the end ask.
                    if (get_task_stat() == FILE_TASK_STATE.STA_WAIT_END_REPLY)
                    {
                        task_result = Protocol.FILE_FLAG.FILE_FLAG_ERRO;
                        if (file_task_finish_deal != null)
                            file_task_finish_deal(task_desc, task_result);//回调

                        destroy();
                        set_task_stat(FILE_TASK_STATE.STA_NORMOAL_STANDBY);
                    }
                    break;
                case FILE_TASK_MSG_VAL.MSG_FILE_TASK_DESTORY:
                    // STA_WAIT_PROTOCOL_REPLY has no case here, so a destroy request in that state
                    // is ignored, and the probe reply or timeout decides the outcome.
                    switch (get_task_stat())
                    {
                        // Before File_Task_Start nothing has been sent, so the task finishes at
                        // once with an error.
                        case FILE_TASK_STATE.STA_NORMOAL_STANDBY:
                            task_result = Protocol.FILE_FLAG.FILE_FLAG_ERRO;
                            if (file_task_finish_deal != null)
                                file_task_finish_deal(task_desc, task_result);//回调
                            destroy();
                            break;

                        case FILE_TASK_STATE.STA_WAIT_START_REPLY:
                            {
                                task_result = Protocol.FILE_FLAG.FILE_FLAG_ERRO;
                                //停可能发送的自动重传消息队列
                                udp_connect.remove_pack(task_desc.dest_ip, Build_Pack_Magic("FileStartAsk"));
                                set_task_stat(FILE_TASK_STATE.STA_WAIT_END_REPLY);
                                Send_File_End_Ask();
                            }
                            break;
                        // The timer is stopped so a data timeout cannot send a second end ask
                        // while this one is waiting.
                        case FILE_TASK_STATE.STA_TRANSFERING:
                            {
                                task_result = Protocol.FILE_FLAG.FILE_FLAG_ERRO;
                                Stop_timer();
                                set_task_stat(FILE_TASK_STATE.STA_WAIT_END_REPLY);
                                Send_File_End_Ask();
                            }
                            break;
                        case FILE_TASK_STATE.STA_WAIT_END_REPLY://此状态下的销毁不做操作，等待结束应答或超时
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}

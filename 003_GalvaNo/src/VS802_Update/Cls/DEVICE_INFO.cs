/*
 * Device records: DEVICE_BASE_INFO holds what a search reports, and DEVICE_INFO adds per-device
 * update state, starting in PRE_UPDATE with result false and progress and try_count at zero.
 */
namespace VS802_Update.Cls
{
    //搜索到的设备信息
    public class DEVICE_BASE_INFO
    {
        public string dest_ip;              //设备ip
        public byte[] dest_addr;            //设备硬件地址
        public string dev_model;            //设备型号
        public string sec_code;             //安全码
        public string software_version;     //软件版本
        public string hardware_version;     //硬件版本
        public string mcu_version;          //MCU版本
        public string mac;
    }

    //升级设备信息
    public class DEVICE_INFO : DEVICE_BASE_INFO
    {
        /// <summary>
        /// Four zero bytes until something fills them.
        /// </summary>
        public byte[] cid = new byte[4];
        public string version;              //升级版本
        public ushort local_port;
        public DEVICE_STATE stat = DEVICE_STATE.PRE_UPDATE;
        public bool result = false;         //升级是否成功
        public int progress;                //升级进度
        public int try_count;
    }

    //设备升级状态
    public enum DEVICE_STATE
    {
        /// <summary>
        /// The values count up from 0, so INIT is 1 and UPDATE_ENDED is 2.
        /// </summary>
        PRE_UPDATE = 0,     //等待升级
        INIT,               //正在升级
        UPDATE_ENDED,       //升级结束
    }
}

/*
 * Serializable record of one device to update: IP, hardware address and model.
 */
using System;

namespace VS802_Update.Cls
{
    //管理中心下发的升级设备，data\updatelist.bin
    [Serializable]
    public class Equipment
    {
        public string ip;
        public byte[] addr;
        public string model;
    }
}

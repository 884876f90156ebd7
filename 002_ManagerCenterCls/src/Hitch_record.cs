/*
 * Holds one fault record in private fields behind pass-through properties, with no checks. The
 * reporting device and the faulty device are kept as two separate strings.
 */
using System;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// 故障记录
    /// </summary>
    public class Hitch_record
    {
        /// <summary>
        /// 编号
        /// </summary>
        private int id;

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// 上报装置
        /// </summary>
        private string equipment;

        public string EQUIPMENT
        {
            get { return equipment; }
            set { equipment = value; }
        }

        /// <summary>
        /// 故障装置
        /// </summary>
        private string hitch_equipment;

        /// <summary>
        /// Set separately from EQUIPMENT; nothing here keeps the two in step or requires them to
        /// differ.
        /// </summary>
        public string HITCH_EQUIPMENT
        {
            get { return hitch_equipment; }
            set { hitch_equipment = value; }
        }

        /// <summary>
        /// 第五位地址
        /// </summary>
        private int no5;

        public int No5
        {
            get { return no5; }
            set { no5 = value; }
        }

        /// <summary>
        /// 故障类型
        /// </summary>
        private int hitch_type;

        /// <summary>
        /// Plain int code; its values are not defined in this class.
        /// </summary>
        public int HITCH_TYPE
        {
            get { return hitch_type; }
            set { hitch_type = value; }
        }

        /// <summary>
        /// 故障时间
        /// </summary>
        private DateTime hitch_time;

        /// <summary>
        /// Not nullable, so a new record holds DateTime.MinValue until set.
        /// </summary>
        public DateTime HITCH_TIME
        {
            get { return hitch_time; }
            set { hitch_time = value; }
        }
    }
}

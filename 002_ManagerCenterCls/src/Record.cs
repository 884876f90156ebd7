/*
 * Holds one event record in private fields behind pass-through properties. The class is
 * [Serializable], so binary serialization stores these private field names, and renaming one stops
 * earlier stored data from reading back.
 */
using System;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// 事件记录
    /// </summary>
    [Serializable]
    public class Record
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
        /// 事件类型
        /// </summary>
        private int event_type;

        /// <summary>
        /// Event_Type and Operate_Type are plain int codes whose values are not defined here.
        /// </summary>
        public int Event_Type
        {
            get { return event_type; }
            set { event_type = value; }
        }

        /// <summary>
        /// 操作类型
        /// </summary>
        private int operate_type;

        public int Operate_Type
        {
            get { return operate_type; }
            set { operate_type = value; }
        }

        /// <summary>
        /// 装置号
        /// </summary>
        private string number;

        /// <summary>
        /// Stored as a string, so leading zeros are kept.
        /// </summary>
        public string Number
        {
            get { return number; }
            set { number = value; }
        }

        /// <summary>
        /// 内容
        /// </summary>
        private string comment;

        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// 有效期
        /// </summary>
        private DateTime? validity;

        /// <summary>
        /// Nullable, so a record can carry no validity time; it stays null until set.
        /// </summary>
        public DateTime? Validity
        {
            get { return validity; }
            set { validity = value; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        private int? state;

        /// <summary>
        /// Nullable here, unlike Card.State, which is a plain int.
        /// </summary>
        public int? State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// 操作账户
        /// </summary>
        private string accountname;

        public string AccountName
        {
            get { return accountname; }
            set { accountname = value; }
        }

        /// <summary>
        /// 记录时间
        /// </summary>
        private DateTime recordtime;

        /// <summary>
        /// Not nullable, so a new record holds DateTime.MinValue until set.
        /// </summary>
        public DateTime RecordTime
        {
            get { return recordtime; }
            set { recordtime = value; }
        }
    }
}

/*
 * Holds one card's data in private fields behind public properties that read and write them
 * unchanged, with no validation or conversion. Value-type fields start at 0 and strings at null.
 */
using System;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// 卡
    /// </summary>
    public class Card
    {
        /// <summary>
        /// 卡内序号
        /// </summary>
        private int sequence;

        public int Sequence
        {
            get { return sequence; }
            set { sequence = value; }
        }

        /// <summary>
        /// 卡号
        /// </summary>
        private string card_number;

        /// <summary>
        /// Stored exactly as given; no format or length check is made here.
        /// </summary>
        public string CARD_NUMBER
        {
            get { return card_number; }
            set { card_number = value; }
        }

        /// <summary>
        /// 卡所属
        /// </summary>
        private string card_belong;

        public string CARD_BELONG
        {
            get { return card_belong; }
            set { card_belong = value; }
        }

        /// <summary>
        /// 卡类型
        /// </summary>
        private int card_type;

        public int CARD_TYPE
        {
            get { return card_type; }
            set { card_type = value; }
        }

        /// <summary>
        /// 有效期
        /// </summary>
        private DateTime? valid_time;

        /// <summary>
        /// Nullable, so a card can hold no validity time; a new Card starts with null here.
        /// </summary>
        public DateTime? VALID_TIME
        {
            get { return valid_time; }
            set { valid_time = value; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        private int state;

        /// <summary>
        /// Plain int; the meanings of its values are not defined in this class.
        /// </summary>
        public int State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// 提醒
        /// </summary>
        private int? _reminder;

        /// <summary>
        /// Nullable like person_id below, so it stays null until assigned, unlike the int fields,
        /// which start at 0.
        /// </summary>
        public int? reminder
        {
            get { return _reminder; }
            set { _reminder = value; }
        }

        /// <summary>
        /// 人员ID
        /// </summary>
        private int? _person_id;

        public int? person_id
        {
            get { return _person_id; }
            set { _person_id = value; }
        }
    }
}

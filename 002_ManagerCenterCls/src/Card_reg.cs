/*
 * Holds one card registration record in private fields behind pass-through properties. The class
 * is [Serializable], so binary serialization stores the private field names, and renaming a field
 * stops earlier stored data from reading back.
 */
using System;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// 卡注册
    /// </summary>
    [Serializable]
    public class Card_reg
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

        public string CARD_NUMBER
        {
            get { return card_number; }
            set { card_number = value; }
        }

        /// <summary>
        /// 注册设备
        /// </summary>
        private string reg_equip;

        public string REG_EQUIP
        {
            get { return reg_equip; }
            set { reg_equip = value; }
        }

        /// <summary>
        /// 是否注册
        /// </summary>
        private int is_regist;

        /// <summary>
        /// Kept as an int, not a bool. No range is enforced, so any value can be stored.
        /// </summary>
        public int IS_REGIST
        {
            get { return is_regist; }
            set { is_regist = value; }
        }

        /// <summary>
        /// 电梯
        /// </summary>
        private string _lift;

        /// <summary>
        /// Lower-case property over _lift; the string is stored as given.
        /// </summary>
        public string lift
        {
            get { return _lift; }
            set { _lift = value; }
        }
    }
}

namespace ManagerCenter.Cls
{
    /// <summary>
    /// 设备在线状态
    /// </summary>
    public class Equipment_online
    {
        /// <summary>
        /// 装置号
        /// </summary>
        private string equipment;

        /// <summary>
        /// The equipment number is kept as text, in the same form as Equipment.EQUIP_NUMBER.
        /// </summary>
        public string EQUIPMENT
        {
            get { return equipment; }
            set { equipment = value; }
        }

        /// <summary>
        /// 检测序号
        /// </summary>
        private int checksqe;

        /// <summary>
        /// A plain counter value; no range is checked.
        /// </summary>
        public int CHECKSQE
        {
            get { return checksqe; }
            set { checksqe = value; }
        }

        /// <summary>
        /// 上次状态
        /// </summary>
        private int prestate;

        /// <summary>
        /// Kept apart from NOWSTATE. Neither is updated from the other here.
        /// </summary>
        public int PRESTATE
        {
            get { return prestate; }
            set { prestate = value; }
        }

        /// <summary>
        /// 当前状态
        /// </summary>
        private int nowstate;

        public int NOWSTATE
        {
            get { return nowstate; }
            set { nowstate = value; }
        }

        /// <summary>
        /// 标志
        /// </summary>
        private int? flag;

        /// <summary>
        /// Null means no flag is stored.
        /// </summary>
        public int? FLAG
        {
            get { return flag; }
            set { flag = value; }
        }

        /// <summary>
        /// 第五位地址
        /// </summary>
        private int no5;

        /// <summary>
        /// Kept beside the equipment number, as in Equipment.No5 and Hitch_record.No5.
        /// </summary>
        public int No5
        {
            get { return no5; }
            set { no5 = value; }
        }
    }
}

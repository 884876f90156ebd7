/*
 * Holds one device record as plain settable fields: name, IP, MAC, position, area, counters and
 * version values. It also has read-only properties that parse EQUIP_NUMBER each time they are
 * read. EQUIP_NUMBER must be set before Type, Build, Unit, Num or EType is read, because none of
 * them stores its own value. The static GetType turns a numeric type code, from either Device.Type
 * or Equipment_Type, into a display label.
 */
using ManagerCenter.Data;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// 装置。EQUIP_NUMBER 为类型2位、栋2位、单元2位、房号4位，Type、Build、Unit、Num 由其数字得出
    /// </summary>
    public class Equipment
    {
        /// <summary>
        /// 装置类型
        /// </summary>
        public enum Equipment_Type
        {
            OS = 50,            //门口机
            Unit_Head = 52,     //单元刷卡头
            Lift = 53,          //电梯联动模块
            Unit_Power = 54,    //单元电源
            IS = 97,            //室内机
            MiniOS = 98         //小门口机
        }

        /// <summary>
        /// 装置类型的显示名称
        /// </summary>
        public static string GetType(int type)
        {
            // C# does not allow two case labels with the same value, so no Device.Type constant
            // used here can equal an Equipment_Type member. Any other code falls to the default
            // label.
            switch (type)
            {
                // Each label's Chinese text is passed to ResxEdit.Lang.ReadResxBystrCommentOfCN,
                // and whatever that returns is the result.
                case (int)Device.Type.DEV_GUARD: return ResxEdit.Lang.ReadResxBystrCommentOfCN("管理机");
                case (int)Device.Type.DEV_PERIMETERGATE: return ResxEdit.Lang.ReadResxBystrCommentOfCN("围墙机");
                case (int)Device.Type.DEV_CARD: return ResxEdit.Lang.ReadResxBystrCommentOfCN("联网刷卡头");
                case (int)Device.Type.DEV_POWER: return ResxEdit.Lang.ReadResxBystrCommentOfCN("联网电源");
                case (int)Equipment_Type.OS: return ResxEdit.Lang.ReadResxBystrCommentOfCN("门口机");
                case (int)Equipment_Type.Unit_Head: return ResxEdit.Lang.ReadResxBystrCommentOfCN("单元刷卡头");
                case (int)Equipment_Type.Lift: return ResxEdit.Lang.ReadResxBystrCommentOfCN("电梯联动模块");
                case (int)Equipment_Type.Unit_Power: return ResxEdit.Lang.ReadResxBystrCommentOfCN("单元电源");
                case (int)Equipment_Type.IS: return ResxEdit.Lang.ReadResxBystrCommentOfCN("室内机");
                case (int)Equipment_Type.MiniOS: return ResxEdit.Lang.ReadResxBystrCommentOfCN("小门口机");
                default: return ResxEdit.Lang.ReadResxBystrCommentOfCN("未知");
            }
        }

        /// <summary>
        /// 类型（装置号前2位）
        /// </summary>
        public int Type
        {
            // Uses the first two characters, so "5001020101" gives 50. A null number, one shorter
            // than two characters, or non-digit text throws instead of giving a default.
            get { return int.Parse(equip_number.Substring(0, 2)); }
        }

        public Equipment_Type EType
        {
            // The cast does no range check, so a Type of 12 gives an Equipment_Type value that
            // matches no named member.
            get { return (Equipment_Type)Type; }
        }

        /// <summary>
        /// 栋号（第3、4位）
        /// </summary>
        public int Build
        {
            // Numbers shorter than four characters give 0 instead of throwing. "5001020101" gives
            // 1.
            get { return equip_number.Length >= 4 ? int.Parse(equip_number.Substring(2, 2)) : 0; }
        }

        /// <summary>
        /// 单元号（第5、6位）
        /// </summary>
        public int Unit
        {
            // The same guard at six characters: "5001020101" gives 2 and "97012" gives 0.
            get { return equip_number.Length >= 6 ? int.Parse(equip_number.Substring(4, 2)) : 0; }
        }

        /// <summary>
        /// 房号（第7位起）；较短的装置号为类型之后的数字
        /// </summary>
        public int Num
        {
            // Beyond six characters, everything from the seventh is used, so "5001020101" gives
            // 101. Otherwise everything after the type is parsed: "97012" gives 12, and the
            // six-character "500102" gives 102, reading the same digits Build and Unit read.
            get { return int.Parse(equip_number.Length > 6 ? equip_number.Substring(6) : equip_number.Substring(2)); }
        }

        private string mark;

        public string Mark
        {
            get { return mark; }
            set { mark = value; }
        }

        /// <summary>
        /// 装置号
        /// </summary>
        private string equip_number;

        public string EQUIP_NUMBER
        {
            get { return equip_number; }
            set { equip_number = value; }
        }

        private string name;

        public string NAME
        {
            get { return name; }
            set { name = value; }
        }

        private string ip;

        public string IP
        {
            get { return ip; }
            set { ip = value; }
        }

        /// <summary>
        /// Nullable, so a record can have no position; POSITION_Y works the same way.
        /// </summary>
        private int? position_x;

        public int? POSITION_X
        {
            get { return position_x; }
            set { position_x = value; }
        }

        private int? position_y;

        public int? POSITION_Y
        {
            get { return position_y; }
            set { position_y = value; }
        }

        private string area_id;

        public string AREA_ID
        {
            get { return area_id; }
            set { area_id = value; }
        }

        private string mac;

        public string MAC
        {
            get { return mac; }
            set { mac = value; }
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

        private int equip_total;

        public int Equip_Total
        {
            get { return equip_total; }
            set { equip_total = value; }
        }

        /// <summary>
        /// Only stored values: nothing in this class compares FaceVersion with DevFaceVersion or
        /// PersonVersion with DevPersonVersion.
        /// </summary>
        private int faceversion;

        public int FaceVersion
        {
            get { return faceversion; }
            set { faceversion = value; }
        }

        private int devfaceversion;

        public int DevFaceVersion
        {
            get { return devfaceversion; }
            set { devfaceversion = value; }
        }

        private int personversion;

        public int PersonVersion
        {
            get { return personversion; }
            set { personversion = value; }
        }

        private int devpersonversion;

        public int DevPersonVersion
        {
            get { return devpersonversion; }
            set { devpersonversion = value; }
        }
    }
}

/*
 * Wraps a device type code, and converts an indoor station's IP address back into an Equipment
 * whose number and No5 are rebuilt from the address octets.
 */
using ManagerCenter.Cls;

namespace ManagerCenter.Data
{
    /// <summary>
    /// 设备类型
    /// </summary>
    public class Device
    {
        /// <summary>
        /// 设备类型码，与 VS802_Update.Protocol.DEV_TYPE 相同
        /// </summary>
        public enum Type
        {
            DEV_PC = 0x11,
            /// <summary>
            /// Implicit values follow 0x11, running from DEV_GUARD at 0x12 through DEV_POWER at
            /// 0x16.
            /// </summary>
            DEV_GUARD,
            DEV_PERIMETERGATE,
            DEV_CARD,
            DEV_IPCAMERA,
            DEV_POWER,
            DEV_GUARDUNIT = 0x31,
            DEV_DOORSTATION,
            DEV_CARDUNIT = 0x34,
            /// <summary>
            /// 0x33 is skipped; DEV_ELEVATOR is 0x35 and DEV_POWERUINT is 0x36.
            /// </summary>
            DEV_ELEVATOR,
            DEV_POWERUINT,
            DEV_INDOOESTATION = 0x61,
            DEV_MINIOS = 0x62
        }

        private Type type;

        public Device(Type type)
        {
            this.type = type;
        }

        public Device(int type)
        {
            // Any int is cast without a check, so an undefined code is kept as it is.
            this.type = (Type)type;
        }

        /// <summary>
        /// 栋单元设备（0x31及以上），其装置号含栋号和单元号
        /// </summary>
        public bool IsUnitDevice()
        {
            // Compares the raw code, so 0x61 and 0x62 also count.
            return (int)type >= 0x31;
        }

        /// <summary>
        /// 由IP还原室内机装置：10.栋.(单元*16+No5).(楼层*10+房号)。仅在 Header.Change_IDToIP 所述的范围内
        /// （单元号和No5小于16、房号不大于9、楼层*10+房号不大于255）为其逆过程。
        /// </summary>
        public static Equipment strIPtoEquip(string ip)
        {
            string[] parts = ip.Split('.');
            int build = int.Parse(parts[1]);
            int unitNo5 = int.Parse(parts[2]);
            int room = int.Parse(parts[3]);
            return new Equipment()
            {
                EQUIP_NUMBER = ((int)Equipment.Equipment_Type.IS).ToString("D2") + build.ToString("D2") + (unitNo5 / 16).ToString("D2")
                    + (room / 10 * 100 + room % 10).ToString("D4"),
                IP = ip,
                No5 = unitNo5 % 16
            };
        }
    }
}

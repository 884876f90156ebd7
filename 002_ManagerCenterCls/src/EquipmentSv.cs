/*
 * Reads and writes rows of the MySQL equipment table and derives dotted IP strings from equipment
 * numbers. Text values are passed through EscapeSql before being formatted into SQL, and
 * statements run through MySQL.QueryMySql, MySQL.OperateMySql or ServiceWrap.Get. ADD, ADDMulSimu
 * and Modify compute a numeric Mark from EQUIP_NUMBER and No5. AddIS and AddOS fill IP through
 * GetIPByNumber before calling ADD. GetEquipmentByDr turns a DataRow into an Equipment, and
 * GetNormalBUDname builds a display name whose layout depends on the number's length and type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ManagerCenter.Data;
using ManagerCenter.Cls;
using ManagerCenter.IO;
using Reasee.Data;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// Rows are told apart by EQUIP_NUMBER together with No5, yet several updates and deletes match
    /// on EQUIP_NUMBER alone and so touch every No5 row under that number.
    /// </summary>
    public class EquipmentSv : ITable<Equipment>
    {
        /// <summary>
        /// Escapes characters that are special inside MySQL string literals. A null input returns
        /// null, which string.Format then writes as nothing, so a null text value lands in the SQL
        /// as '' rather than NULL.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
            {
                return null;
            }
            return MySql.Data.MySqlClient.MySqlHelper.EscapeString(value);
        }

        /// <summary>
        /// 返回 IP 因为在数据库里不存储IP只存储了必要的设备ID，所以在程序调用时，要做一个转换。
        /// </summary>
        /// <param name="equipment"></param>
        /// <returns></returns>
        public static Equipment Equipment_Modify(Equipment equipment)
        {
            // Any exception, including one raised while computing the IP, makes the method return
            // null, so callers must handle a null result.
            try
            {
                if (equipment.EType == Equipment.Equipment_Type.IS)
                {
                    string ip = GetIPByNumber(equipment);
                    // Only the fields listed here are copied into the new object; others such as
                    // Mark, the version numbers and Equip_Total are not carried over.
                    return new Equipment()
                    {
                        EQUIP_NUMBER = equipment.EQUIP_NUMBER,
                        NAME = equipment.NAME,
                        IP = ip,
                        POSITION_X = equipment.POSITION_X,
                        POSITION_Y = equipment.POSITION_Y,
                        AREA_ID = equipment.AREA_ID,
                        MAC = equipment.MAC,
                        No5 = equipment.No5
                    };
                }
                else
                {
                    // Other types come back as the same instance, unchanged, with whatever IP they
                    // already hold.
                    return equipment;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }



        /// <summary>
        /// Builds a six-byte ID from the equipment's Type, Build, Unit and Num, hands it to
        /// Header.Change_IDToIP and joins the four returned bytes into a dotted string. Types not
        /// listed are logged and give null.
        /// </summary>
        public static string GetIPByNumber(Equipment equipment)
        {

            string ip;
            byte[] bIDb;
            byte[] bIP;

            switch (equipment.EType)
            {
                case Equipment.Equipment_Type.IS:

                    // Bytes one to four pass through Header.IntToBCD; Num is split into hundreds
                    // and remainder, so Num 201 gives 2 and 1 before conversion.
                    bIDb = new byte[6];
                    bIP = new byte[4];

                    bIDb[0] = (byte)equipment.Type;
                    bIDb[1] = Convert.ToByte(Header.IntToBCD((Int16)equipment.Build));
                    bIDb[2] = Convert.ToByte(Header.IntToBCD((Int16)equipment.Unit));
                    bIDb[3] = Convert.ToByte(Header.IntToBCD((Int16)(equipment.Num / 100)));
                    bIDb[4] = Convert.ToByte(Header.IntToBCD((Int16)(equipment.Num % 100)));
                    // Only the IS case puts No5 into the last byte, so for IS devices No5 takes
                    // part in the ID passed to Change_IDToIP.
                    bIDb[5] = (byte)equipment.No5;
                    //此处的查找是基于搜索的唯一性，而不是真实的唯一性；
                    //当然，采集器每块板子的设备号添加一个二进制数序列号即可使两者相同
                    bIP = Header.Change_IDToIP(bIDb);
                    // Each byte is written in decimal with dots between, so bytes 192, 168, 1, 5
                    // give 192.168.1.5.
                    ip = bIP[0].ToString() + "." + bIP[1].ToString() + "." + bIP[2].ToString() + "." + bIP[3].ToString();
                    return ip;
                case Equipment.Equipment_Type.OS:
                case Equipment.Equipment_Type.Unit_Head:
                case Equipment.Equipment_Type.Lift:
                case Equipment.Equipment_Type.Unit_Power:
                case Equipment.Equipment_Type.MiniOS:


                    //以下的设备类型，没有必要计算全部字段，因为已经各自唯一
                    bIDb = new byte[6];
                    bIP = new byte[4];
                    bIDb[0] = (byte)equipment.Type;
                    bIDb[1] = Convert.ToByte(Header.IntToBCD((Int16)equipment.Build));
                    bIDb[2] = Convert.ToByte(Header.IntToBCD((Int16)equipment.Unit));
                    bIDb[3] = Convert.ToByte(Header.IntToBCD((Int16)(equipment.Num / 100)));
                    bIDb[4] = Convert.ToByte(Header.IntToBCD((Int16)(equipment.Num % 100)));
                    // These types use a fixed last byte of 1, so No5 has no effect on the ID they
                    // pass in.
                    bIDb[5] = 1;
                    bIP = Header.Change_IDToIP(bIDb);
                    ip = bIP[0].ToString() + "." + bIP[1].ToString() + "." + bIP[2].ToString() + "." + bIP[3].ToString();
                    return ip;
                default:

                    // Logs the equipment number so the unsupported type can be traced; the caller
                    // receives null.
                    LogWrite.Add_log_unusual(string.Format("equipment转换成设备失败，equipment={0}", equipment.EQUIP_NUMBER));

                    return null;
            }

        }

        /// <summary>
        /// 根据传入的参数，返回所指定设备类型的设备集
        /// </summary>
        /// <param name="itype"></param>
        /// <returns></returns>
        public static DataSet GetDataSet(int itype)
        {
            // The type is padded to two digits, so 5 gives the pattern 05%; rows whose third to
            // sixth characters are 0000 are left out.
            string strSql = "select * from equipment where equip_number like '{0}%' and equip_number not like '__0000%' order by equip_number";
            strSql = string.Format(strSql, itype.ToString("D2"));

            // Returns the raw DataSet from QueryMySql without mapping the rows to Equipment
            // objects.
            return MySQL.QueryMySql(strSql);


        }

        /// <summary>
        /// 全部栋单元的装置，不包括设备信息
        /// </summary>
        /// <returns></returns>
        public static List<Equipment> GetListByTypeAndBU(Device.Type type, int build, int unit)
        {
            // Type, build and unit are each padded to two digits, so type 97, build 1, unit 2
            // gives the prefix 970102; the doubled % matches the same as a single one. Rows with a
            // null IP are skipped.
            string sql = "select * from equipment where EQUIP_NUMBER like '{0}{1}{2}%%' and IP is not null  order by EQUIP_NUMBER,No5";
            sql = string.Format(sql, ((int)type).ToString("D2"), build.ToString("D2"), unit.ToString("D2"));
            return ServiceWrap.Get<EquipmentSv, Equipment>(sql);
        }

        /// <summary>
        /// 根据相似装置号获取一系列的装置集
        /// </summary>
        /// <returns></returns>
        public List<Equipment> GetListLikeEquipment(string likeEquipment)
        {
            // The argument is used as the whole LIKE pattern; EscapeSql does not escape % or _, so
            // the caller's wildcards take effect.
            string sql = "select * from equipment where EQUIP_NUMBER like '{0}' and IP is not null order by EQUIP_NUMBER,No5";
            sql = string.Format(sql, EscapeSql(likeEquipment));
            return ServiceWrap.Get<EquipmentSv, Equipment>(sql);
        }

        /// <summary>
        /// 根据装置号获取一系列的装置的IP
        /// </summary>
        /// <returns></returns>
        public static List<Equipment> GetListByNumber(string equipment)
        {

            // Exact match on the number; results are still split by No5 and leave out rows without
            // an IP.
            string sql = "select * from equipment where EQUIP_NUMBER ='{0}' and IP is not null  order by EQUIP_NUMBER,No5";
            sql = string.Format(sql, EscapeSql(equipment));
            return ServiceWrap.Get<EquipmentSv, Equipment>(sql);
        }

        /// <summary>
        /// 不限制
        /// 根据装置号获取一系列的装置的IP
        /// </summary>
        /// <returns></returns>
        public static List<Equipment> GetListNotLimitByNumber(string equipment)
        {

            // Same as GetListByNumber but keeps rows whose IP is null.
            string sql = "select * from equipment where EQUIP_NUMBER ='{0}'  order by EQUIP_NUMBER,No5";
            sql = string.Format(sql, EscapeSql(equipment));
            return ServiceWrap.Get<EquipmentSv, Equipment>(sql);
        }

        /// <summary>
        /// 根据装置号获取一系列的装置的IP----整个全部
        /// </summary>
        /// <returns></returns>
        public static List<Equipment> GetListAll()
        {

            // Returns every row, ordered by number then No5, with no filter.
            string sql = "select * from equipment order by EQUIP_NUMBER,No5";
            return ServiceWrap.Get<EquipmentSv, Equipment>(sql);
        }

        /// <summary>
        /// 获得全部的装置集
        /// </summary>
        /// <returns></returns>
        public List<Equipment> GetList()
        {
            // Instance counterpart of GetListAll, running the same query.
            string sql = "select * from equipment order by EQUIP_NUMBER,No5";
            return ServiceWrap.Get<EquipmentSv, Equipment>(sql);
        }

        public List<Equipment> GetListIsDev()
        {
            // The pattern matches only numbers of exactly ten characters ending in 0000, so only
            // those are left out; numbers of any other length are always returned.
            string sql = "select * from equipment where EQUIP_NUMBER not like '______0000' order by EQUIP_NUMBER,No5";
            return ServiceWrap.Get<EquipmentSv, Equipment>(sql);
        }


        /// <summary>
        /// 更新相应设备ID的
        /// </summary>
        /// <returns></returns>
        public bool UpdateDevIP(Equipment equip)
        {
            // Sets IP on every row with this number, whatever its No5. The result of OperateMySql
            // is not checked, so true is returned even if the update fails.
            string sql = string.Format("update equipment set IP='{0}' where EQUIP_NUMBER='{1}' ", EscapeSql(equip.IP), EscapeSql(equip.EQUIP_NUMBER));
            MySQL.OperateMySql(sql);
            return true;
        }

        public bool UpdateDevID(Equipment equip, string old_EquipNume)
        {
            // Renames every row carrying old_EquipNume; Mark is not recomputed, so it still holds
            // the value built from the old number.
            string sql = string.Format("update equipment set EQUIP_NUMBER='{0}' where EQUIP_NUMBER='{1}' ", EscapeSql(equip.EQUIP_NUMBER), EscapeSql(old_EquipNume));
            MySQL.OperateMySql(sql);
            return true;
        }

        /// <summary>
        /// 更新相应设备备注的
        /// </summary>
        /// <param name="equip"></param>
        /// <returns></returns>
        public bool UpdateDevMark(Equipment equip)
        {
            // A null Mark is written as an empty string, not SQL NULL, because EscapeSql returns
            // null and string.Format writes it as nothing.
            string sql = string.Format("update equipment set Mark='{0}' where EQUIP_NUMBER='{1}' ", EscapeSql(equip.Mark), EscapeSql(equip.EQUIP_NUMBER));
            MySQL.OperateMySql(sql);
            return true;
        }

        /// <summary>
        /// 更新相应设备数据版本的
        /// </summary>
        /// <param name="equip"></param>
        /// <returns></returns>
        public bool UpdateDevFaceVersion(Equipment equip)
        {
            // Applies to every No5 row of the number and returns true whatever OperateMySql
            // reports.
            string sql = string.Format("update equipment set DevFaceVersion='{0}' where EQUIP_NUMBER='{1}' ", equip.DevFaceVersion, EscapeSql(equip.EQUIP_NUMBER));
            MySQL.OperateMySql(sql);
            return true;
        }

        /// <summary>
        /// 更新相应设备名称的
        /// </summary>
        /// <param name="equip"></param>
        /// <returns></returns>
        public bool UpdateDevName(Equipment equip)
        {
            // As with Mark, a null NAME is stored as an empty string.
            string sql = string.Format("update equipment set Name='{0}' where EQUIP_NUMBER='{1}' ", EscapeSql(equip.NAME), EscapeSql(equip.EQUIP_NUMBER));
            MySQL.OperateMySql(sql);
            return true;
        }

        /// <summary>
        /// 更新数据版本
        /// </summary>
        /// <param name="equip"></param>
        /// <returns></returns>
        public bool UpdateFaceVersion(Equipment equip)
        {
            // Updates all No5 rows of the number; the version is written as formatted by
            // string.Format.
            string sql = string.Format("update equipment set FaceVersion='{0}' where EQUIP_NUMBER='{1}' ", equip.FaceVersion, EscapeSql(equip.EQUIP_NUMBER));
            MySQL.OperateMySql(sql);
            return true;
        }

        /// <summary>
        /// 更新个人版本
        /// </summary>
        /// <param name="equip"></param>
        /// <returns></returns>
        public bool UpdatePersonVersion(Equipment equip)
        {
            // Same pattern as UpdateFaceVersion for the PersonVersion column.
            string sql = string.Format("update equipment set PersonVersion='{0}' where EQUIP_NUMBER='{1}' ", equip.PersonVersion, EscapeSql(equip.EQUIP_NUMBER));
            MySQL.OperateMySql(sql);
            return true;
        }

        /// <summary>
        /// 添加一条装置记录
        /// </summary>
        /// <param name="equipment"></param>
        /// <returns></returns>
        public static bool ADD(Equipment equipment)
        {
            // UInt64.Parse throws on any non-digit, so EQUIP_NUMBER must be all digits and No5
            // must not be negative in every branch.
            UInt64 Mark = 0;
            // For a 10-character number, Mark is the number followed by No5, as in Modify.
            if (equipment.EQUIP_NUMBER.Length == 10)
            {
                // For example 9701020201 with No5 1 gives Mark 970102020101.
                Mark = UInt64.Parse(equipment.EQUIP_NUMBER + equipment.No5.ToString("D2"));
            }

            //添加此项原因的解释：
            //2013－11－11：
            //Mark以前的存储方式为xxxx……（1005等网关号）
            //这次的修改让Mark变为xxxx［类型2位］0000［AD地址2位］……
            //以前的方式忽略了AD（地址）的考虑，因为出现了不同AD地址同一装置重复的现象 当然也就出现了搜索设备方面的重复设备ID报码
            else if (equipment.EQUIP_NUMBER.Length == 12)
            {
                // A twelve-character number is stored as Mark unchanged, and No5 does not enter
                // it.
                Mark = UInt64.Parse(equipment.EQUIP_NUMBER);
            }
            else
            {
                // EQUIP_NUMBER must be at least 6 characters, or Substring throws. For example,
                // 970102 with No5 3 gives Mark 970102000003.
                Mark = UInt64.Parse(equipment.EQUIP_NUMBER.Substring(0, 2) + equipment.EQUIP_NUMBER.Substring(2, 4) + "0000" + equipment.No5.ToString("D2"));
            }

            // Text columns become SQL NULL when null and quoted escaped strings otherwise;
            // POSITION_X and POSITION_Y go in unquoted, and No5 is always written.
            string strSql = string.Format("insert into equipment(Mark,EQUIP_NUMBER,NAME,IP,POSITION_X,POSITION_Y,AREA_ID,MAC,No5) values({0},'{1}',{2},{3},{4},{5},{6},{7},{8}) "
                                                      , Mark
                                                      , EscapeSql(equipment.EQUIP_NUMBER)
                                                      , equipment.NAME == null ? "null" : string.Format("'{0}'", EscapeSql(equipment.NAME))
                                                      , equipment.IP == null ? "null" : string.Format("'{0}'", EscapeSql(equipment.IP))
                                                      , !equipment.POSITION_X.HasValue ? "null" : string.Format("{0}", equipment.POSITION_X)
                                                      , !equipment.POSITION_Y.HasValue ? "null" : string.Format("{0}", equipment.POSITION_Y)
                                                      , equipment.AREA_ID == null ? "null" : string.Format("'{0}'", EscapeSql(equipment.AREA_ID))
                                                      , equipment.MAC == null ? "null" : string.Format("'{0}'", EscapeSql(equipment.MAC))
                                                      , equipment.No5);

            // The result of OperateMySql is not checked; the method returns true regardless.
            MySQL.OperateMySql(strSql);
            return true;
        }

        /// <summary>
        /// 性能测试生成或测试使用――多行信息
        /// </summary>
        /// <param name="equipment"></param>
        /// <returns></returns>
        public static string ADDMulSimu(Equipment equipment)
        {
            UInt64 Mark = 0;
            if (equipment.EQUIP_NUMBER.Length == 10)
            {
                Mark = UInt64.Parse(equipment.EQUIP_NUMBER + equipment.No5.ToString("D2"));
            }
            else
            {
                // Any length other than ten lands here, including twelve; 0000 is placed after the
                // two-digit type, so 970102 with No5 3 gives 970000010203.
                Mark = UInt64.Parse(equipment.EQUIP_NUMBER.Substring(0, 2) + "0000" + equipment.EQUIP_NUMBER.Substring(2, 4) + equipment.No5.ToString("D2"));
            }

            // Builds one parenthesised VALUES tuple in the same column order as ADD's insert, for
            // a caller to join into a multi-row insert; nothing is executed here.
            string strSql = string.Format("({0},'{1}',{2},{3},{4},{5},{6},{7},{8}) "
                                                      , Mark
                                                      , EscapeSql(equipment.EQUIP_NUMBER)
                                                      , equipment.NAME == null ? "null" : string.Format("'{0}'", EscapeSql(equipment.NAME))
                                                      , equipment.IP == null ? "null" : string.Format("'{0}'", EscapeSql(equipment.IP))
                                                      , !equipment.POSITION_X.HasValue ? "null" : string.Format("{0}", equipment.POSITION_X)
                                                      , !equipment.POSITION_Y.HasValue ? "null" : string.Format("{0}", equipment.POSITION_Y)
                                                      , equipment.AREA_ID == null ? "null" : string.Format("'{0}'", EscapeSql(equipment.AREA_ID))
                                                      , equipment.MAC == null ? "null" : string.Format("'{0}'", EscapeSql(equipment.MAC))
                                                      , equipment.No5);
            return strSql;
        }

        /// <summary>
        /// 添加强电装置“比如97类型，per：01栋，01单元，room：0201”
        /// </summary>
        /// <param name="build"></param>
        /// <param name="unit"></param>
        /// <param name="room"></param>
        public static void AddIS(int build, int unit, int room, int No5)
        {
            Equipment equip = new Equipment();
            // Type, build and unit padded to two digits and room to four make a ten-character
            // number, so ADD takes its first Mark branch.
            equip.EQUIP_NUMBER = ((int)Equipment.Equipment_Type.IS).ToString("D2")
            + build.ToString("D2") + unit.ToString("D2") + room.ToString("D4");
            equip.No5 = No5;
            // IP is filled before ADD so the insert stores the computed address instead of NULL.
            equip.IP = GetIPByNumber(equip);
            ADD(equip);
        }

        /// <summary>
        /// 添加门口机装置。
        /// </summary>
        /// <param name="build"></param>
        /// <param name="unit"></param>
        /// <param name="room"></param>
        public static void AddOS(int build, int unit, int room)
        {
            Equipment equip = new Equipment();
            equip.EQUIP_NUMBER = ((int)Equipment.Equipment_Type.OS).ToString("D2")
            + build.ToString("D2") + unit.ToString("D2") + room.ToString("D4");
            // No5 is fixed at 0, so the Mark ends in 00.
            equip.No5 = 0;
            equip.IP = GetIPByNumber(equip);
            ADD(equip);
        }

        /// <summary>
        /// 添加装置（导出接口调用重载）
        /// </summary>
        /// <param name="equip_number"></param>
        public static bool AddByNum(string equip_number)
        {
            // Only the number is set, so NAME, IP, AREA_ID and MAC are inserted as NULL and No5
            // keeps the Equipment default.
            return ADD(new Equipment() { EQUIP_NUMBER=equip_number});
        }

        public static bool AddByNumAndIP(string equip_number, string ip)
        {
            // Device.strIPtoEquip is used only to take No5 from the IP; a null result would throw
            // when No5 is read.
            Equipment equipment = Device.strIPtoEquip(ip);
            return ADD(new Equipment() { EQUIP_NUMBER = equip_number, IP = ip, No5 = equipment.No5 });
        }


        public static bool Modify(Equipment equipment)
        {
            UInt64 Mark = 0;
            if (equipment.EQUIP_NUMBER.Length == 10)
            {
                // Mark follows the same rules as ADDMulSimu: ten characters get No5 appended, any
                // other length is rebuilt from the first six characters with 0000 after the type.
                Mark = UInt64.Parse(equipment.EQUIP_NUMBER + equipment.No5.ToString("D2"));
            }
            else
            {
                Mark = UInt64.Parse(equipment.EQUIP_NUMBER.Substring(0, 2) + "0000" + equipment.EQUIP_NUMBER.Substring(2, 4) + equipment.No5.ToString("D2"));
            }
            // Only rows whose IP matches are changed; a null or empty IP matches rows where IP is
            // NULL, so an Equipment read back by GetEquipmentByDr, whose null IP became an empty
            // string, still finds its row.
            string strSql = string.Format("update equipment set Mark={0},No5={1} where EQUIP_NUMBER='{2}' {3}",
                                                      Mark,
                                                      equipment.No5,
                                                      EscapeSql(equipment.EQUIP_NUMBER),
                                                         string.IsNullOrEmpty(equipment.IP) ? " And IP is null" : string.Format(" And IP='{0}'", EscapeSql(equipment.IP)));


            MySQL.OperateMySql(strSql);
            return true;
        }


        /// <summary>
        /// 删除一条设备记录
        /// </summary>
        /// <param name="equipment"></param>
        /// <param name="No5"></param>
        /// <returns></returns>
        public static bool DelByEquipAndNo5(string equipment, int No5)
        {
            // Deletes only the row with this number and No5, leaving other No5 rows of the same
            // number.
            string sql = "delete from equipment where EQUIP_NUMBER='{0}' And No5={1}";
            sql = string.Format(sql, EscapeSql(equipment), No5);
            MySQL.OperateMySql(sql);
            return true;
        }

        /// <summary>
        /// 删除一条设备记录
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool Del(Equipment obj)
        {
            // A null record returns false without touching the database; otherwise the row with
            // this number and No5 is deleted.
            if (obj == null) return false;
            string sql = "delete from equipment where EQUIP_NUMBER='{0}' And No5={1}";
            sql = string.Format(sql, EscapeSql(obj.EQUIP_NUMBER), obj.No5);
            MySQL.OperateMySql(sql);
            return true;
        }

        /// <summary>
        /// 删除多条设备记录
        /// </summary>
        /// <param name="equipnumber"></param>
        /// <returns></returns>
        public static bool DelByEquipnumber(string equipnumber)
        {
            // Removes every No5 row under the number.
            string sql = "delete from equipment where EQUIP_NUMBER='{0}'";
            sql = string.Format(sql, EscapeSql(equipnumber));
            MySQL.OperateMySql(sql);
            return true;
        }



        /// <summary>
        /// 删除全部的装置信息
        /// </summary>
        /// <returns></returns>
        public static bool DelAll()
        {
            // Online rows for the deleted numbers remain until
            // Equipment_onlineSv.DelNotinEquipment or its DelAll runs.
            string sql = "delete from equipment";
            MySQL.OperateMySql(sql);
            return true;
        }

        //根据数据删除一栋四户本栋对应的所有主机
        public static bool DelByUB(string buildunit)
        {

            // The pattern is two wildcards, buildunit, then four wildcards, so a four-character
            // buildunit such as 0102 matches only ten-character numbers with that building and
            // unit in characters three to six, of any type.
            string sql = "delete from equipment where equip_number like '__{0}____'";

            sql = string.Format(sql, EscapeSql(buildunit));

            MySQL.OperateMySql(sql);
            return true;
        }

        /// <summary>
        /// 根据DATAROW获取对应的ID结构
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public Equipment GetEquipmentByDr(DataRow dr)
        {
            if (dr == null)
            {
                return null;
            }
            Equipment equip = new Equipment();

            // ToString turns a DBNull column into an empty string, so null Mark, NAME, IP and the
            // rest come back as empty strings, not null.
            equip.Mark = dr["Mark"].ToString();
            equip.EQUIP_NUMBER = dr["EQUIP_NUMBER"].ToString();
            equip.NAME = dr["NAME"].ToString();
            equip.IP = dr["IP"].ToString();
            equip.AREA_ID = dr["AREA_ID"].ToString();
            equip.MAC = dr["MAC"].ToString();
            // No5 must hold an integer; an empty or null value makes int.Parse throw, and that
            // exception is not caught.
            equip.No5 = int.Parse(dr["No5"].ToString());
            try
            {
                // equip_total is read only when the query returns it; a missing column throws and
                // is caught, so Equip_Total falls back to 1, the same as for a NULL value.
                if (dr["equip_total"] == DBNull.Value)
                {
                    equip.Equip_Total = 1;
                }
                else
                {
                    equip.Equip_Total = Convert.ToInt32(dr["equip_total"].ToString());
                }
            }
            catch (Exception)
            {
                equip.Equip_Total = 1;
            }
            try
            {
                // Both face versions share one try, so if FaceVersion fails to convert,
                // DevFaceVersion is not read and is left unset.
                equip.FaceVersion = Convert.ToInt32(dr["FaceVersion"].ToString());
                equip.DevFaceVersion = Convert.ToInt32(dr["DevFaceVersion"].ToString());
            }
            catch (Exception) { }
            try
            {
                // Person versions follow the same rule: a failure on PersonVersion leaves
                // DevPersonVersion unset.
                equip.PersonVersion = Convert.ToInt32(dr["PersonVersion"].ToString());
                equip.DevPersonVersion = Convert.ToInt32(dr["DevPersonVersion"].ToString());
            }
            catch (Exception) { }
            return equip;
        }

        /// <summary>
        /// 添加定义：1栋101-9010 ，其余：指挥中心01-02
        /// </summary>
        /// <param name="equip"></param>
        /// <returns></returns>
        public static string GetNormalBUDname(Equipment equip)
        {
            // Ten-character IS numbers show building, unit and resident number joined by words
            // looked up by their Chinese keys through ResxEdit; Num is padded to four digits, so
            // Num 201 shows as 0201.
            if (equip.EQUIP_NUMBER.Length == 10)
            {
                if (equip.Type == (int)Equipment.Equipment_Type.IS)
                {
                    return string.Format("{0}{1}{2:D1}{3}>>{4}{5:D4}"
                        , equip.Build
                        , ResxEdit.Lang.ReadResxBystrCommentOfCN("栋").Trim()
                        , equip.Unit
                        , ResxEdit.Lang.ReadResxBystrCommentOfCN("单元").Trim()
                        , ResxEdit.Lang.ReadResxBystrCommentOfCN("住户").Trim()
                        , equip.Num);
                }
                else
                {
                    // Other ten-character types show the type name, then Build padded to two
                    // digits, Unit and Num, so Build 1, Unit 2, Num 3 give 012-3 after the name.
                    return string.Format("{0} {1:D2}{2:D1}-{3}"
                   , Equipment.GetType(equip.Type).Trim()
                   , equip.Build
                   , equip.Unit
                   , equip.Num);
                }
            }
            else
            {
                // The format uses only arguments 0 and 3, so Build and Unit are passed but not
                // shown; Num 5 appears as 05.
                return string.Format("{0} {3}"
                    , Equipment.GetType(equip.Type).Trim()
                    , equip.Build
                    , equip.Unit
                    , equip.Num.ToString().PadLeft(2, '0'));

            }
        }

    }



}

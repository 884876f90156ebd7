/*
 * Reads and updates the equipment_online table, which keeps state rows for each number and No5
 * with PRESTATE, NOWSTATE, CHECKSQE and FLAG. Count methods return count(*) from the first cell,
 * or 0 when QueryMySql returns null; list methods map each row through GetEquipmentByDr and return
 * null in that case. Number patterns pick rows by length and position: ten-character numbers carry
 * build and unit in characters three to six, and Device.IsUnitDevice decides whether a type is
 * filtered by building and unit or taken as six-character numbers. Two methods compare this table
 * with equipment, finding or deleting rows present in one but not the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using  ManagerCenter.Data;
using Reasee.Data;

namespace ManagerCenter.Cls
{
    public class Equipment_onlineSv 
    {
        /// <summary>
        /// Returns null for null input, which string.Format then writes as an empty string inside
        /// the quotes.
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
        /// 获得在线数量
        /// </summary>
        public static int GetBUOnlineAcount(int buildno, int unitno)
        {
            // Build 3, unit 1 gives the pattern __0301%, counting ten-character numbers of any
            // type in that building and unit, leaving out those ending 0000, and only rows whose
            // nowstate is 1.
            string strSql = "select count(*) from equipment_online where length(equipment)=10 and equipment like '__{0}{1}%' and equipment not like '%0000'  and nowstate=1";
            strSql = string.Format(strSql, buildno.ToString("D2"), unitno.ToString("D2"));
            DataSet ds = MySQL.QueryMySql(strSql);
            if (ds != null)
            {
                // count(*) always yields one row, so Rows[0][0] exists whenever a DataSet is
                // returned.
                return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
            }
            else
                return 0;
        }

        public static int GetBUAllAcount(int buildno, int unitno)
        {
            // Same count as GetBUOnlineAcount without the nowstate filter, giving the total to set
            // the online count against.
            string strSql = "select count(*) from equipment_online where length(equipment)=10 and equipment like '__{0}{1}%' and equipment not like '%0000' ";
            strSql = string.Format(strSql, buildno.ToString("D2"), unitno.ToString("D2"));
            DataSet ds = MySQL.QueryMySql(strSql);
            if (ds != null)
            {
                return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
            }
            else
                return 0;
        }

        /// <summary>
        /// 根据Equipment 获得在线数量 （-----不报警）
        /// </summary>
        public static int GetAcountByEquip(Equipment equip)
        {
            // Counts rows for one number and No5; 0 means the device has no online row.
            string strSql = "select count(*) from equipment_online where equipment='{0}' And No5 ={1}";
            strSql = string.Format(strSql, EscapeSql(equip.EQUIP_NUMBER), equip.No5);
            DataSet ds = MySQL.QueryMySql(strSql);
            if (ds != null)
            {
                return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
            }
            else
                return 0;
        }

        //---------------------------------------根据装置型号值，栋，单元进行特定设备预置状态单元预置数据调取----------------------
        /// <summary>
        /// 根据装置型号值，获得设备预置信息
        /// </summary>
        public static List<Equipment_online> GetListByTypeAndBU(Device.Type type,int buildno=1,int unitno=1)
        {
            string strSql = string.Empty;

             Device device=   new Device(type);

            // Unit devices use type, build and unit as a prefix, so type 12, build 1, unit 2 gives
            // 120102%; other types match the type plus exactly four characters, and build and unit
            // are passed to Format but not used.
            if (device.IsUnitDevice() )
            {
                // Grouping by EQUIPMENT, No5 and nowstate returns one row per combination, so a
                // device appears more than once if its rows differ in nowstate.
                strSql = "select * from equipment_online where equipment like '{0}{1}{2}%' and equipment not like '%0000'  GROUP BY EQUIPMENT,No5,nowstate";
                strSql = string.Format(strSql, ((int)type).ToString("D2"), buildno.ToString("D2"), unitno.ToString("D2"));
            }
            else
            {
                strSql = "select * from equipment_online where equipment like '{0}____'  and equipment not like '%0000'  GROUP BY EQUIPMENT,No5,nowstate";
                strSql = string.Format(strSql, ((int)type).ToString("D2"), buildno.ToString("D2"), unitno.ToString("D2"));
            }

            DataSet ds = MySQL.QueryMySql(strSql);
            if (ds != null)
            {
                List<Equipment_online> equip_onlines = new List<Equipment_online>();
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    equip_onlines.Add(GetEquipmentByDr(dr));
                }
                return equip_onlines;
            }
            else
                return null;
        }

        /// <summary>
        /// 根据装置类型获得设备集合
        /// </summary>
        /// <returns></returns>
        public static List<Equipment_online> GetListByType(Equipment.Equipment_Type type)
        {
            // Only the two-digit type prefix is checked, so numbers of every length, including
            // those ending 0000, are returned.
            string strSql = "select * from equipment_online where equipment like '{0}%'";
            strSql = string.Format(strSql, ((int)type).ToString("D2"));
            DataSet ds = MySQL.QueryMySql(strSql);

            if (ds != null)
            {
                List<Equipment_online> lst = new List<Equipment_online>();
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    lst.Add(GetEquipmentByDr(dr));
                }
                return lst;
            }
            else
                return null;
        }

        /// <summary>
        /// 获得局域网类设备集合,这个集合是Equipment_online不是UDP
        /// </summary>
        /// <returns></returns>
        public static List<Equipment_online> GetLWListGroupByEquipment()
        {
            // Six-character numbers only, one row per number; MySQL takes the other columns from
            // one row of each group, so No5 and the states come from just one of them.
            string strSql = "select * from equipment_online where length(equipment)=6  group by equipment";
            DataSet ds = MySQL.QueryMySql(strSql);

            if (ds != null)
            {
                List<Equipment_online> lst = new List<Equipment_online>();
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    lst.Add(GetEquipmentByDr(dr));
                }
                return lst;
            }
            else
                return null;
        }

        /// <summary>
        /// 获得栋栋号被单元的集合
        /// </summary>
        /// <returns></returns>
        public static List<Equipment_online> GetBUListByBUGroupByEquipment(int buildno, int unitno)
        {
            // Exactly ten characters with build and unit in characters three to six, any type and
            // including 0000 rows, one row per number and No5.
            string strSql = "select * from equipment_online where equipment like'__{0}{1}____' group by equipment,No5";
            strSql = string.Format(strSql, buildno.ToString("D2"), unitno.ToString("D2"));
            DataSet ds = MySQL.QueryMySql(strSql);
            if (ds != null)
            {
                List<Equipment_online> lst = new List<Equipment_online>();
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    lst.Add(GetEquipmentByDr(dr));
                }
                return lst;
            }
            else
                return null;
        }




        /// <summary>
        /// 获得局域网类设备集合,这个集合是Equipment_online不是UDP
        /// </summary>
        /// <returns></returns>
        public static List<Equipment_online> GetLWList()
        {
            // Every six-character row, without grouping, so a number with several No5 rows appears
            // several times.
            string strSql = "select * from equipment_online where length(equipment)=6 ";
            DataSet ds = MySQL.QueryMySql(strSql);

            if (ds != null)
            {
                List<Equipment_online> lst = new List<Equipment_online>();
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    lst.Add(GetEquipmentByDr(dr));
                }
                return lst;
            }
            else
                return null;
        }
        /// <summary>
        /// 获得楼宇设备集合,这个集合是Equipment_online不是UDP
        /// </summary>
        /// <returns></returns>
        public static List<Equipment_online> GetBUList()
        {
            // Every ten-character row, 0000 rows included.
            string strSql = "select * from equipment_online where length(equipment)=10 ";
            DataSet ds = MySQL.QueryMySql(strSql);

            if (ds != null)
            {
                List<Equipment_online> lst = new List<Equipment_online>();
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    lst.Add(GetEquipmentByDr(dr));
                }
                return lst;
            }
            else
                return null;
        }

        /// <summary>
        /// 获得设备集合（不包括0000的信息）,这个集合是Equipment_online不是UDP
        /// </summary>
        /// <returns></returns>
        public static List<Equipment_online> GetList()
        {
            // Every row except numbers ending 0000, of any length.
            string strSql = "select * from equipment_online where equipment not like '%0000' ";
            DataSet ds = MySQL.QueryMySql(strSql);

            if (ds != null)
            {
                List<Equipment_online> lst = new List<Equipment_online>();
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    lst.Add(GetEquipmentByDr(dr));
                }
                return lst;
            }
            else
                return null;
        }


        /// <summary>
        ///  获得不在线的（上线信息缺失）不包括0000的信息
        /// </summary>
        /// <returns></returns>
        public static List<Equipment> GetEquipListWhereNotInEquipOnline()
        {
            // A number is excluded as soon as any online row carries it, whatever its No5; the
            // rows are read from equipment and returned as Equipment objects.
            string strSql = "select * from equipment where equip_number not in (select equipment from equipment_online) and equip_number not like '%0000' group by equip_number,No5";

            return ServiceWrap.Get<EquipmentSv, Equipment>(strSql);
        }


        /// <summary>
        /// 改变PRESTATE
        /// </summary>
        /// <returns></returns>
        public static bool ModByPrestate(Equipment_online equip, int state)
        {
            // Only the row with this number and No5 changes; the result is not checked and true is
            // returned.
            string strSql = "update equipment_online set prestate={0} where equipment='{1}' And No5={2}";
            strSql = string.Format(strSql, state, EscapeSql(equip.EQUIPMENT), equip.No5);
            MySQL.OperateMySql(strSql);
            return true;
        }

        /// <summary>
        /// 改变NOWSTATE -- 单元预置
        /// </summary>
        /// <returns></returns>
        public static bool ModByNowstateAndBU(int state, int itype, int buildno=1, int unitno=1)
        {
            string strSql = string.Empty;
            // The Device built from itype decides the pattern: unit devices match type, build and
            // unit as a prefix, such as 120102%, while others match the type plus four characters
            // and ignore build and unit.
            if (new Device( itype).IsUnitDevice() )
            {
                strSql = "update equipment_online set nowstate={0} where equipment like '{1}{2}{3}%'";
            }
            else
            {
                strSql = "update equipment_online set nowstate={0} where equipment like '{1}____'";
            }
            strSql = string.Format(strSql, state, itype.ToString("D2"), buildno.ToString("D2"), unitno.ToString("D2"));
            MySQL.OperateMySql(strSql);
            return true;
        }


        /// <summary>
        /// 改变NOWSTATE//
        /// </summary>
        /// <returns></returns>
        public static bool ModNowstateByEquip(Equipment equip, int state)
        {
            string strSql = string.Empty;
            // Takes the number from Equipment.EQUIP_NUMBER and changes only the row with that No5.
            strSql = "update equipment_online set nowstate={0} where equipment='{1}'  And No5 ={2}";
            strSql = string.Format(strSql, state, EscapeSql(equip.EQUIP_NUMBER), equip.No5);
            MySQL.OperateMySql(strSql);
            return true;
        }
        public static bool ModNowstateByEquiponline(Equipment_online equip, int state)
        {
            string strSql = string.Empty;
            // Same update as ModNowstateByEquip, with the number taken from
            // Equipment_online.EQUIPMENT.
            strSql = "update equipment_online set nowstate={0} where equipment='{1}'  And No5 ={2}";
            strSql = string.Format(strSql, state, EscapeSql(equip.EQUIPMENT), equip.No5);
            MySQL.OperateMySql(strSql);
            return true;
        }

        /// <summary>
        /// 增加记录
        /// </summary>
        /// <returns></returns>
        public static bool Add(Equipment_online equip_online)
        {
            string strSql = "insert into equipment_online(EQUIPMENT,CHECKSQE,PRESTATE,NOWSTATE,FLAG,No5)";
            strSql += " values('{0}',{1},{2},{3},{4},{5})";
            // FLAG is written as NULL when it has no value; CHECKSQE, the states and No5 go in
            // unquoted.
            strSql = string.Format(strSql, EscapeSql(equip_online.EQUIPMENT), equip_online.CHECKSQE, equip_online.PRESTATE, equip_online.NOWSTATE,
                !equip_online.FLAG.HasValue ? "null" : equip_online.FLAG.ToString(), equip_online.No5);
            MySQL.OperateMySql(strSql);
            return true;
        }

        /// <summary>
        /// 删除不在装置表中的在线记录
        /// </summary>
        /// <returns></returns>
        public static bool DelNotinEquipment()
        {
            // Matches on the number only, so an online row survives while any equipment row
            // carries its number, whatever the No5.
            string sql = "delete from equipment_online where equipment not in (select equip_number from equipment)";
            MySQL.OperateMySql(sql);
            return true;
        }


        /// <summary>
        /// 删除全部的在线信息
        /// </summary>
        /// <returns></returns>
        public static bool DelAll()
        {
            // truncate empties the whole table in one statement rather than deleting rows one by
            // one.
            string sql = "truncate equipment_online";
            MySQL.OperateMySql(sql);
            return true;
        }

        /// <summary>
        /// 根据DATAROW获取对应的ID结构
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static Equipment_online GetEquipmentByDr(DataRow dr)
        {
            if (dr == null)
            {
                return null;
            }

            Equipment_online equip_online = new Equipment_online();

            equip_online.EQUIPMENT = dr["EQUIPMENT"].ToString();
            // CHECKSQE, PRESTATE, NOWSTATE and No5 must hold integers; an empty value makes
            // int.Parse throw, and that exception is not caught.
            equip_online.CHECKSQE = int.Parse(dr["CHECKSQE"].ToString());
            equip_online.PRESTATE = int.Parse(dr["PRESTATE"].ToString());
            equip_online.NOWSTATE = int.Parse(dr["NOWSTATE"].ToString());

            // A NULL FLAG reads as an empty string through ToString and is mapped back to a null
            // FLAG.
            if (string.IsNullOrEmpty(dr["FLAG"].ToString()))
            {
                equip_online.FLAG = null;
            }
            else
            {
                equip_online.FLAG = int.Parse(dr["FLAG"].ToString());
            }
            equip_online.No5 = int.Parse(dr["No5"].ToString());

            return equip_online;
        }



    }

}

/*
 * Stores and reads fault records in hitch_record, where HITCH_TIME is kept as yyyyMMddHHmmss text
 * written by ADD and parsed back by GetEquipmentByDr. ADD first looks up the newest record for the
 * same HITCH_EQUIPMENT and No5 through GetListNewestByEquip and inserts only when there is none or
 * the fault type has changed. The paging queries skip ten-character numbers ending 0000, sort by
 * id with the newest first and can narrow the rows to those whose number contains a given
 * substring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using  ManagerCenter.Data;
using ManagerCenter.Cls;
using Reasee.Data;

namespace ManagerCenter.Cls
{
    public class Hitch_recordSv : ITable<Hitch_record>
    {
        private static string EscapeSql(string value)
        {
            if (value == null)
            {
                return null;
            }
            return MySql.Data.MySqlClient.MySqlHelper.EscapeString(value);
        }

        /// <summary>
        /// 根据DATAROW获取对应的ID结构
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public Hitch_record GetEquipmentByDr(DataRow dr)
        {
            if (dr == null)
            {
                return null;
            }
            // HITCH_TIME must be exactly in yyyyMMddHHmmss form or ParseExact throws; ID, No5 and
            // HITCH_TYPE must hold integers.
            return new Hitch_record()
            {
                ID = Convert.ToInt32(dr["ID"].ToString()),
                EQUIPMENT = dr["EQUIPMENT"].ToString(),
                HITCH_EQUIPMENT = dr["HITCH_EQUIPMENT"].ToString(),
                No5 = Convert.ToInt32(dr["No5"].ToString()),
                HITCH_TYPE = Convert.ToInt32(dr["HITCH_TYPE"].ToString()),
                HITCH_TIME = DateTime.ParseExact(dr["HITCH_TIME"].ToString(), "yyyyMMddHHmmss", null)
            };
        }

        public static int GetMinID()
        {
            // MIN over an empty table gives NULL, which reads as an empty string and returns 0; a
            // failed query also returns 0.
            string sql = "Select MIN(ID) from hitch_record";
            DataSet ds = MySQL.QueryMySql(sql);
            if (ds != null)
            {
                if (!string.IsNullOrEmpty(ds.Tables[0].Rows[0][0].ToString()))
                    return Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString());
                else
                    return 0;
            }
            else
                return 0;
        }

        /// <summary>
        /// 返回同一地点的最近一条记录
        /// </summary>
        /// <param name="equip"></param>
        /// <returns></returns>
        public static List<Hitch_record> GetListNewestByEquip(Equipment equip)
        {
            // Sorted newest first with limit 1, so the list holds at most one record, the one ADD
            // compares against.
            string sql = "Select * from hitch_record where HITCH_EQUIPMENT='{0}' And No5={1} order by HITCH_TIME desc limit 1";
            sql = string.Format(sql, EscapeSql(equip.EQUIP_NUMBER), equip.No5);
            return ServiceWrap.Get<Hitch_recordSv, Hitch_record>(sql);
        }

        /// <summary>
        /// 根据开始序列的值返回一系列的异常记录
        /// </summary>
        /// <param name="startposation"></param>
        /// <param name="pagesize"></param>
        /// <param name="searchequipnumber"></param>
        /// <returns></returns>
        public static List<Hitch_record> GetListByStart(int startposation, int pagesize, string searchequipnumber)
        {
            // LIMIT takes offset then count, so startposation 20 with pagesize 10 returns the 21st
            // to 30th rows counting down from the highest id; a search string is matched anywhere
            // in the number.
            string sql = "select * from Hitch_Record where Hitch_equipment not like '______0000' {2} order by id desc limit {0},{1}";
            sql = string.Format(sql, startposation, pagesize, string.IsNullOrEmpty(searchequipnumber) ? "" : string.Format(" And Hitch_equipment like '%{0}%'", EscapeSql(searchequipnumber)));
            return ServiceWrap.Get<Hitch_recordSv, Hitch_record>(sql);
        }
        /// <summary>
        ///  根据开始时间段返回一系列的异常记录  
        /// </summary>
        public static List<Hitch_record> GetListByStartAndTime(int startposation, int pagesize, DateTime stime, DateTime etime, string searchequipnumber)
        {
            // The optional number filter fills {4}, ahead of the time range, and paging works as
            // in GetListByStart.
            string sql = "select * from Hitch_Record where Hitch_equipment not like '______0000' {4} and Hitch_Time>={2} and Hitch_Time<={3}  order by id desc limit {0},{1}";
            // Both bounds are inclusive and compared as unquoted numbers, so the start day from
            // 000000 and the end day up to 235959 are taken whole.
            sql = string.Format(sql, startposation, pagesize, stime.ToString("yyyyMMdd000000"), etime.ToString("yyyyMMdd235959"), string.IsNullOrEmpty(searchequipnumber) ? "" : string.Format(" And Hitch_equipment like '%{0}%'", EscapeSql(searchequipnumber)));
            return ServiceWrap.Get<Hitch_recordSv, Hitch_record>(sql);
        }

        /// <summary>
        /// 获得全部记录
        /// </summary>
        /// <returns></returns>
        public List<Hitch_record> GetList()
        {
            string sql = "select * from hitch_record order by HITCH_TIME desc";
            return ServiceWrap.Get<Hitch_recordSv, Hitch_record>(sql);
        }


        /// <summary>
        /// 添加一条设备故障記錄，值得注意的是当原和故障信息两次报为同一个信息的时候，那么原信息变动的情况下才会记录。
        /// </summary>
        /// <returns></returns>
        public static bool ADD(Hitch_record obj)
        {
            List<Hitch_record> hitchs = GetListNewestByEquip(new Equipment() { EQUIP_NUMBER = obj.HITCH_EQUIPMENT, No5 = obj.No5 });
            // A record is inserted only when there is no history, or when the type differs from
            // the newest one. A repeated type is dropped and still returns true; a failed lookup or
            // insert returns false.
            if (hitchs != null && (hitchs.Count == 0 ||
                 (hitchs.Count > 0 && hitchs[0].HITCH_TYPE != obj.HITCH_TYPE)))//当原和故障信息两次报为同一个信息的时候，那么原信息变动的情况下才会记录。
            {
                // HITCH_TIME is written as yyyyMMddHHmmss text, the format GetEquipmentByDr
                // parses.
                string strSql = string.Format("insert into hitch_record(EQUIPMENT,HITCH_EQUIPMENT,No5,HITCH_TYPE,HITCH_TIME) values('{0}','{1}',{2},{3},'{4}') "
                                                          , EscapeSql(obj.EQUIPMENT)
                                                          , EscapeSql(obj.HITCH_EQUIPMENT)
                                                          , obj.No5
                                                          , obj.HITCH_TYPE
                                                          , obj.HITCH_TIME.ToString("yyyyMMddHHmmss"));
                // A result of -1 from OperateMySql is taken as failure; any other value counts as
                // success.
                return MySQL.OperateMySql(strSql) != -1;
            }
            return hitchs != null;
        }

        /// <summary>
        /// 删除一条故障记录
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static bool DelByID(int ID)
        {
            string strSql = "delete from hitch_record where ID={0}";
            strSql = string.Format(strSql, ID);
            // The delete runs through QueryMySql, so true only means a DataSet came back, not that
            // a row with this ID existed.
            DataSet ds_delete = MySQL.QueryMySql(strSql);

            return ds_delete != null ? true : false;
        }

        /// <summary>
        /// 删除一条故障记录
        /// </summary>
        public bool Del(Hitch_record obj)
        {
            // Same as DelByID using obj.ID; a null obj throws when ID is read.
            string strSql = "delete from hitch_record where ID={0}";
            strSql = string.Format(strSql, obj.ID);
            DataSet ds_delete = MySQL.QueryMySql(strSql);

            return ds_delete != null ? true : false;
        }
    }

}

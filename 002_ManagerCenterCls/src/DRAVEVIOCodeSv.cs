/*
 * Reads, adds and deletes rows of MySQL table code as DRAVEVIOCode objects. Queries go through the
 * inherited QueryMySql, which gets this service as its ITable because SetITable stores it there.
 * Each write opens a new DBHelper. Delete binds ID as a parameter, while the account filter and
 * the insert put text escaped by MySqlHelper.EscapeString straight into the SQL string.
 */
using System;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using System.Data;

namespace ManagerCenter.Cls
{
   public class DRAVEVIOCodeSv:ServiceBase<DRAVEVIOCode>,ITable<DRAVEVIOCode>
    {
         protected override void SetITable()
        {
            itable = this;
        }
         private static string Escape(string value)
         {
             // A null value stays null, and string.Format then writes it as empty text, so the SQL
             // receives ''.
             return value == null ? value : MySqlHelper.EscapeString(value);
         }
         public DRAVEVIOCode GetEquipmentByDr(DataRow dr)
         {
             return new DRAVEVIOCode()
             {
                 ID = Convert.ToInt32(dr["ID"].ToString()),
                 Account = dr["Account"].ToString(),
                 REGIST_KEY=dr["REGIST_KEY"].ToString()
             };
         }
         public bool Del(DRAVEVIOCode obj)
         {
             string sql = "delete from code where ID=@ID";
             MySqlParameter[] parms ={
                  new MySqlParameter("@ID",MySqlDbType.Int32,11)
             };
             parms[0].Value = obj.ID;
             DBHelper helor = new DBHelper();
             int i = helor.ExecuteCommand(sql, parms);
             // Only -1 from ExecuteCommand counts as failure, so deleting 0 rows still returns
             // true.
             return (i == -1 ? false : true);
         }
         public List<DRAVEVIOCode> GetList()
         {
             string sql = "select * from code";
             return QueryMySql(sql);
         }
         public List<DRAVEVIOCode> GetListByAccount(string Account)
         {
             string sql = "select * from code where Account='{0}'";
             sql = string.Format(sql, Escape(Account));
             return QueryMySql(sql);
         }
         public bool Add(DRAVEVIOCode obj)
         {
             string sql = "insert into code (Account,REGIST_KEY) values('{0}','{1}')";
             sql = string.Format(sql, Escape(obj.Account), Escape(obj.REGIST_KEY));
             DBHelper helor=new DBHelper();
             int i = helor.ExecuteCommand(sql);
             return (i == -1 ? false : true);
         }
    }
}

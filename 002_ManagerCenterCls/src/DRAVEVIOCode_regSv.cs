/*
 * Lists and deletes rows of MySQL table code_reg as DRAVEVIOCode_reg objects. It registers itself
 * as the ITable used by the inherited QueryMySql, and deletion runs on a new DBHelper with ID
 * bound as a parameter.
 */
using System;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using System.Data;

namespace ManagerCenter.Cls
{
   public class DRAVEVIOCode_regSv:ServiceBase<DRAVEVIOCode_reg>,ITable<DRAVEVIOCode_reg>
    {
         protected override void SetITable()
        {
            itable = this;
        }
         public DRAVEVIOCode_reg GetEquipmentByDr(DataRow dr)
         {
             return new DRAVEVIOCode_reg()
             {
                 ID = Convert.ToInt32(dr["ID"].ToString()),
                 USER = dr["USER"].ToString(),
                 Account=dr["Account"].ToString()
             };
         }
         public bool Del(DRAVEVIOCode_reg obj)
         {
             string sql = "delete from code_reg where ID=@ID";
             MySqlParameter[] parms ={
                  new MySqlParameter("@ID",MySqlDbType.Int32,11)
             };
             parms[0].Value = obj.ID;
             DBHelper helor = new DBHelper();
             int i = helor.ExecuteCommand(sql, parms);
             // -1 is the only result read as failure.
             return (i == -1 ? false : true);
         }
         public List<DRAVEVIOCode_reg> GetList()
         {
             string sql = "select * from code_reg";
             return QueryMySql(sql);
         }
    }
}

/*
 * Reads and writes name/value rows of MySQL table syspara as Syspara objects, with Name as the key
 * that every write and GetItemByName match on. Reads use the inherited QueryMySql with this
 * service as its ITable. Writes run on a new DBHelper, with values escaped by
 * MySqlHelper.EscapeString and placed into the SQL text.
 */
using System.Collections.Generic;
using System.Linq;
using MySql.Data.MySqlClient;
using System.Data;

namespace ManagerCenter.Cls
{
   public class SysparaSv:ServiceBase<Syspara>,ITable<Syspara>
    {
         protected override void SetITable()
        {
            itable = this;
        }
         private static string Escape(string value)
         {
             // A null value passes through and is formatted as an empty string in the SQL.
             return value == null ? value : MySqlHelper.EscapeString(value);
         }
         public Syspara GetEquipmentByDr(DataRow dr)
         {
             return new Syspara()
             {
                 Name = dr["Name"].ToString(),
                 Value = dr["Value"].ToString()
             };
         }
         public bool Del(Syspara obj)
         {
             string sql = "delete from syspara where Name='{0}'";
             sql = string.Format(sql, Escape(obj.Name));
             DBHelper helo = new DBHelper();
             int result = helo.ExecuteCommand(sql);
             // Every row with that Name is deleted, and only -1 counts as failure.
             return (result == -1 ? false : true);
         }
         public Syspara GetItemByName(string name)
         {
             string sql = string.Format("select * from syspara where Name='{0}'",Escape(name));
             List<Syspara> list= QueryMySql(sql);
             // Returns the first row, or default(Syspara) when no row has that name.
             return list.FirstOrDefault();
         }
         public List<Syspara> GetList()
         {
             string sql = "select * from syspara";
             return QueryMySql(sql);
         }
         public bool Add(Syspara obj)
         {
             string sql = "insert into syspara (Name,Value) values ('{0}','{1}')";
             sql = string.Format(sql, Escape(obj.Name), Escape(obj.Value));
             DBHelper helo = new DBHelper();
             int result = helo.ExecuteCommand(sql);
             return (result == -1 ? false : true);
         }
         public void Mod(Syspara obj)
         {
             // Name is used both to match and to set, so only Value changes; the command's result
             // is not returned.
             string sql = "update syspara set Name='{0}',Value='{1}' where Name='{0}'";
             sql = string.Format(sql, Escape(obj.Name), Escape(obj.Value));
             DBHelper helo = new DBHelper();
             helo.ExecuteCommand(sql);
         }
    }
}

/*
 * Maps rows of the manager table, joined to department, into Manager objects and writes changes
 * back through MySQL. Reads go through ServiceWrap.Get with SQL whose join and aliases supply the
 * DepartmentName and DEPARTMENT_ID columns that GetEquipmentByDr reads. Mod and Add send
 * parameterized commands through a fresh DBHelper. Del and the filtered queries instead format
 * values into the SQL text, escaping strings with Escape. No state is kept between calls; each
 * method builds its own SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using System.Data.Common;
using Reasee.Data;

namespace ManagerCenter.Cls
{
    public class ManagerSv : ITable<Manager>
    {
        #region 接口成员

        /// <summary>
        /// Builds a Manager from one row, or returns null for a null row. MANAGER_ID and NAME are
        /// read with no DBNull check, so the row must carry them; every other column maps DBNull to
        /// null. The row must also contain DepartmentName and DEPARTMENT_ID, which the joined
        /// queries in this class provide. A plain select from manager lacks them, and the DataRow
        /// indexer throws on a missing column.
        /// </summary>
        public Manager GetEquipmentByDr(DataRow dr)
        {
            if (dr == null)
                return null;
            else
            {
                Manager mymanager = new Manager();
                mymanager.MANAGER_ID = int.Parse(dr["MANAGER_ID"].ToString());
                mymanager.NAME = dr["NAME"].ToString();
                mymanager.SEX = (DBNull.Value == dr["SEX"]) ? null : dr["SEX"].ToString();
                mymanager.ACCOUNT_NAME = (DBNull.Value == dr["ACCOUNT_NAME"]) ? null : dr["ACCOUNT_NAME"].ToString();

                if (dr["BIRTH_DATE"] == DBNull.Value)
                {
                    mymanager.BIRTH_DATE = null;
                }
                else
                {
                    // Goes through the text form: the value's ToString is parsed back with
                    // DateTime.Parse under the same current culture.
                    mymanager.BIRTH_DATE = DateTime.Parse(dr["BIRTH_DATE"].ToString());
                }

                mymanager.CERTIFICATE = (DBNull.Value == dr["CERTIFICATE"]) ? null : dr["CERTIFICATE"].ToString();
                if (DBNull.Value == dr["DEPARTMENT"])
                {
                    mymanager.DEPARTMENT = null;
                }
                else
                {
                    mymanager.DEPARTMENT = int.Parse(dr["DEPARTMENT"].ToString());
                }
                
                mymanager.POSITION = (DBNull.Value == dr["POSITION"]) ? null : dr["POSITION"].ToString();
                mymanager.ADDRESS = (DBNull.Value == dr["ADDRESS"]) ? null : dr["ADDRESS"].ToString();
                mymanager.TELEPHONE = (DBNull.Value == dr["TELEPHONE"]) ? null : dr["TELEPHONE"].ToString();
                mymanager.MOBIPHONE = (DBNull.Value == dr["MOBIPHONE"]) ? null : dr["MOBIPHONE"].ToString();
                // The value is cast straight to byte[], so when not null the column must hold
                // binary data.
                mymanager.PICTURE = (dr["PICTURE"]==DBNull.Value)?null:((byte[])dr["PICTURE"]);
                mymanager.departmentName = (DBNull.Value == dr["DepartmentName"]) ? null : dr["DepartmentName"].ToString();
                // DEPARTMENT_ID comes from the department side of the join and is kept apart from
                // DEPARTMENT, the manager's own column.
                if (DBNull.Value == dr["DEPARTMENT_ID"])
                    mymanager.departmentID = null;
                else
                    mymanager.departmentID = int.Parse(dr["DEPARTMENT_ID"].ToString());

                return mymanager;
            }
        }

        /// <summary>
        /// 修改一个值男数据
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public bool Mod(Manager manager)
        {
            // Updates every column of the row whose MANAGER_ID equals manager.MANAGER_ID, using
            // named parameters.
            DBHelper helper = new DBHelper();

            string sql = "update manager set ";
            sql += "NAME=@NAME,";
            sql += "SEX=@SEX,";
            sql += "ACCOUNT_NAME=@ACCOUNT_NAME,";
            sql += "BIRTH_DATE=@BIRTH_DATE,";
            sql += "CERTIFICATE=@CERTIFICATE,";
            sql += "DEPARTMENT=@DEPARTMENT,";
            sql += "POSITION=@POSITION,";
            sql += "ADDRESS=@ADDRESS,";
            sql += "TELEPHONE=@TELEPHONE,";
            sql += "MOBIPHONE=@MOBIPHONE,";
            sql += "PICTURE=@PICTURE";
            sql += " where MANAGER_ID=@MANAGER_ID";
            // PICTURE must be non-null before the array is built, because its Length sizes the
            // blob parameter. A null picture is replaced on the caller's own object, so after the
            // call it holds an empty array.
            if (manager.PICTURE == null)
                manager.PICTURE = new byte[0];
            // Values are assigned by array index below, so this order must stay. Index 10 is
            // PICTURE, which gets its value through this constructor, and index 11 is MANAGER_ID.
            MySqlParameter[] mySqlParameter = new MySqlParameter[] 
                {
                    new MySqlParameter("@NAME",MySqlDbType.VarChar,20),
                    new MySqlParameter("@SEX",MySqlDbType.VarChar,20),
                    new MySqlParameter("@ACCOUNT_NAME",MySqlDbType.VarChar,20),
                    new MySqlParameter("@BIRTH_DATE",MySqlDbType.DateTime,0),
                    new MySqlParameter("@CERTIFICATE",MySqlDbType.VarChar,50),
                    new MySqlParameter("@DEPARTMENT",MySqlDbType.Int32,11),
                    new MySqlParameter("@POSITION",MySqlDbType.VarChar,50),
                    new MySqlParameter("@ADDRESS",MySqlDbType.VarChar,100),
                    new MySqlParameter("@TELEPHONE",MySqlDbType.VarChar,50),
                    new MySqlParameter("@MOBIPHONE",MySqlDbType.VarChar,50),
                    new MySqlParameter("@PICTURE",MySqlDbType.LongBlob,manager.PICTURE.Length,ParameterDirection.Input,false,0,0,null,DataRowVersion.Current,manager.PICTURE),
                    new MySqlParameter("@MANAGER_ID",MySqlDbType.Int32,11)

                };

            mySqlParameter[0].Value = manager.NAME;
            mySqlParameter[1].Value = manager.SEX;
            mySqlParameter[2].Value = manager.ACCOUNT_NAME;
            mySqlParameter[3].Value = manager.BIRTH_DATE;
            mySqlParameter[4].Value = manager.CERTIFICATE;
            mySqlParameter[5].Value = manager.DEPARTMENT;
            mySqlParameter[6].Value = manager.POSITION;
            mySqlParameter[7].Value = manager.ADDRESS;
            mySqlParameter[8].Value = manager.TELEPHONE;
            mySqlParameter[9].Value = manager.MOBIPHONE;
            mySqlParameter[11].Value = manager.MANAGER_ID;

            int count = helper.ExecuteCommand(sql, mySqlParameter);
            // Only -1 from ExecuteCommand counts as failure; any other count, including 0, gives
            // true.
            return ((count == -1) ? false : true);
        }

        /// <summary>
        /// 插入一个值男数据
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public bool Add(Manager manager)
        {
            // Inserts a new manager with the same columns as Mod except MANAGER_ID, which is
            // neither sent nor written back to the object.
            DBHelper helper=new DBHelper();

            string sql="insert into manager(NAME,SEX,ACCOUNT_NAME,BIRTH_DATE,CERTIFICATE,DEPARTMENT,POSITION,ADDRESS,TELEPHONE,MOBIPHONE,PICTURE) values";
            sql+="(@NAME,@SEX,@ACCOUNT_NAME,@BIRTH_DATE,@CERTIFICATE,@DEPARTMENT,@POSITION,@ADDRESS,@TELEPHONE,@MOBIPHONE,@PICTURE)";
            // Same null-picture substitution as in Mod, for the same reason; it also changes the
            // caller's object.
            if (manager.PICTURE == null)
                manager.PICTURE = new byte[0];
            // Eleven parameters, with PICTURE last at index 10; the index-based assignments below
            // rely on this order.
            MySqlParameter[] mySqlParameter = new MySqlParameter[]
                {
                    new MySqlParameter("@NAME",MySqlDbType.VarChar,20),
                    new MySqlParameter("@SEX",MySqlDbType.VarChar,20),
                    new MySqlParameter("@ACCOUNT_NAME",MySqlDbType.VarChar,20),
                    new MySqlParameter("@BIRTH_DATE",MySqlDbType.DateTime,0),
                    new MySqlParameter("@CERTIFICATE",MySqlDbType.VarChar,50),
                    new MySqlParameter("@DEPARTMENT",MySqlDbType.Int32,11),
                    new MySqlParameter("@POSITION",MySqlDbType.VarChar,50),
                    new MySqlParameter("@ADDRESS",MySqlDbType.VarChar,100),
                    new MySqlParameter("@TELEPHONE",MySqlDbType.VarChar,50),
                    new MySqlParameter("@MOBIPHONE",MySqlDbType.VarChar,50),
                    new MySqlParameter("@PICTURE",MySqlDbType.LongBlob,manager.PICTURE.Length,ParameterDirection.Input,false,0,0,null,DataRowVersion.Current,manager.PICTURE)

                };
            
            mySqlParameter[0].Value = manager.NAME;
            mySqlParameter[1].Value = manager.SEX;
            mySqlParameter[2].Value = manager.ACCOUNT_NAME;
            mySqlParameter[3].Value = manager.BIRTH_DATE;
            mySqlParameter[4].Value = manager.CERTIFICATE;
            mySqlParameter[5].Value = manager.DEPARTMENT;
            mySqlParameter[6].Value = manager.POSITION;
            mySqlParameter[7].Value = manager.ADDRESS;
            mySqlParameter[8].Value = manager.TELEPHONE;
            mySqlParameter[9].Value = manager.MOBIPHONE;

            int count = helper.ExecuteCommand(sql, mySqlParameter);

            // As in Mod, -1 is the only result treated as failure.
            return ((count == -1) ? false : true);
        }
        public bool Del(Manager obj)
        {
            // Deletes by id alone, with the integer formatted straight into the SQL. true is
            // returned whatever OperateMySql does.
            string sql = "delete from manager where MANAGER_ID={0}";
            sql = string.Format(sql, obj.MANAGER_ID);

            MySQL.OperateMySql(sql);
            return true;
        }

        /// <summary>
        /// 取得所有的管理员情况
        /// </summary>
        /// <returns></returns>
        public List<Manager> GetList()
        {
            // A comma join with the condition in WHERE acts as an inner join. Managers whose
            // DEPARTMENT is null, or matches no department row, are left out of the list.
            string sql = "select manager.*,department.DEPARTMENT_ID as DEPARTMENT_ID,department.NAME as DepartmentName from manager,department where manager.DEPARTMENT=department.department_id";
            return ServiceWrap.Get<ManagerSv, Manager>(sql);
        }


        /// <summary>
        /// 取得满足某个名称的管理员
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public List<Manager> GetListByName(string name)
        {
            // Exact match on NAME, with the escaped name placed inside single quotes.
            string sql = "select manager.*,department.DEPARTMENT_ID as DEPARTMENT_ID,department.NAME as DepartmentName from manager,department where manager.NAME='{0}' and manager.DEPARTMENT=department.department_id";
            sql = string.Format(sql, Escape(name));
            return ServiceWrap.Get<ManagerSv, Manager>(sql);
        }

        /// <summary>
        /// 取得满足某个ID的管理员
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public List<Manager> GetListByID(int ID)
        {
            string sql = "select manager.*,department.DEPARTMENT_ID as DEPARTMENT_ID,department.NAME as DepartmentName from manager,department where manager.MANAGER_ID={0} and manager.DEPARTMENT=department.department_id";
            // ID is an int, so it is formatted in without quotes or escaping.
            sql = string.Format(sql, ID);
            return ServiceWrap.Get<ManagerSv, Manager>(sql);
        }

        /// <summary>
        /// 按姓名和用户账号查询
        /// </summary>
        /// <param name="name"></param>
        /// <param name="account"></param>
        /// <returns></returns>
        public List<Manager> GetListByNameAndAccount(string name, string account)
        {
            string sql = "select manager.*,department.DEPARTMENT_ID as DEPARTMENT_ID,department.NAME as DepartmentName from manager,department where manager.NAME='{0}' {1} and manager.DEPARTMENT=department.department_id";
            // {1} becomes an extra condition on account_name. For name "a1" and account null or
            // "", the filter reads NAME='a1' and account_name is null. For account "u1" it reads
            // account_name='u1' instead.
            sql = string.Format(sql, Escape(name), string.IsNullOrEmpty(account)?string.Format(" and account_name is null "):string.Format(" and account_name='{0}' ",Escape(account)));
            return ServiceWrap.Get<ManagerSv, Manager>(sql);
        }

        #endregion
        
        /// <summary>
        /// 取得所有非超级管理员
        /// </summary>
        /// <returns></returns>
        public List<Manager> GetListNoSuper()
        {
            // manager_id 1 is the row the summary above calls the super administrator, and it is
            // always excluded. Managers without a matching department are also dropped by the
            // join.
            string sql = "select manager.*,department.DEPARTMENT_ID as DEPARTMENT_ID,department.NAME as DepartmentName from manager,department where manager_id !=1 and manager.DEPARTMENT=department.department_id";
            return ServiceWrap.Get<ManagerSv, Manager>(sql);
        }
        
        /// <summary>
        /// 取得所有满足关键字的非超级管理员
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<Manager> GetListNoSuperByKey(string key)
        {
            // The same escaped key fills all four {0} slots, so a manager matches if the key
            // appears anywhere in name, account_name, sex or position. For example, key "ad"
            // becomes like '%ad%' in each.
            string sql = "select manager.*,department.DEPARTMENT_ID as DEPARTMENT_ID,department.NAME as DepartmentName from Manager,department where manager_id !=1 and (manager.name like '%{0}%' or account_name like '%{0}%' or sex like '%{0}%' or position like '%{0}%') and manager.DEPARTMENT=department.department_id";
            sql = string.Format(sql, Escape(key));
            return ServiceWrap.Get<ManagerSv, Manager>(sql);
        }

        /// <summary>
        /// Returns null for null; otherwise returns MySqlHelper.EscapeString's result, which
        /// escapes quote and backslash characters so the value can sit inside a quoted SQL literal.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? null : MySql.Data.MySqlClient.MySqlHelper.EscapeString(value);
        }

    }
}

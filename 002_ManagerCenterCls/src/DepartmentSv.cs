/*
 * Reads and writes the Department table, mostly through static methods that select rows by
 * department name, with escaped names formatted into SQL. Queries go through ServiceWrap.Get, and
 * rows are mapped by this class's explicit ITable<Department>.GetEquipmentByDr. Only Mod reports
 * whether a row changed.
 */
using System.Collections.Generic;
using Reasee.Data;
using System.Data;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// 机构数据库操作类
    /// </summary>
    public class DepartmentSv : ITable<Department>
    {

        /// <summary>
        /// 获取所有机构
        /// </summary>
        /// <returns>返回机构列表</returns>
        public List<Department> GetList()
        {
            string sql = "select * from Department";
            return ServiceWrap.Get<DepartmentSv, Department>(sql);
        }

        /// <summary>
        /// 通过名字查找机构
        /// </summary>
        /// <param name="name">名字</param>
        /// <returns>返回机构列表</returns>
        public static List<Department> GetListByName(string name)
        {
            string sql = "select * from Department where name='{0}'";
            sql = string.Format(sql, DBHelper.Escape(name));
            return ServiceWrap.Get<DepartmentSv, Department>(sql);
        }

        /// <summary>
        /// 通过编号查找机构
        /// </summary>
        /// <param name="ID">编号</param>
        /// <returns>返回机构列表</returns>
        public static List<Department> GetListByID(int ID)
        {
            // ID is an int, so it is formatted into the SQL without quotes.
            string sql = "select * from Department where DEPARTMENT_ID={0}";
            sql = string.Format(sql, ID.ToString());
            return ServiceWrap.Get<DepartmentSv, Department>(sql);
        }

        /// <summary>
        /// 修改机构
        /// </summary>
        /// <param name="newdepartment">新机构</param>
        /// <param name="olddepartment">旧机构</param>
        /// <returns>true：修改成功 false：修改失败</returns>
        public static bool Mod(Department newdepartment, Department olddepartment)
        {
            // Rows are matched on the old name, so every department with that name is renamed. The
            // result is true only when OperateMySql reports more than zero.
            string sql = "update Department set name='{0}' where name='{1}'";
            sql = string.Format(sql, DBHelper.Escape(newdepartment.NAME), DBHelper.Escape(olddepartment.NAME));
            return MySQL.OperateMySql(sql) > 0;
        }

        /// <summary>
        /// 增加机构
        /// </summary>
        /// <param name="department">机构</param>
        /// <returns></returns>
        public static bool Add(Department department)
        {
            // Only NAME is inserted; DEPARTMENT_ID is left to the database.
            string sql = string.Format("insert into Department(NAME) values('{0}')", DBHelper.Escape(department.NAME));
            // Returns true whatever OperateMySql reports.
            MySQL.OperateMySql(sql);
            return true;
        }

        /// <summary>
        /// 通过名字删除机构
        /// </summary>
        /// <param name="name">名字</param>
        /// <returns>true：成功 false：失败</returns>
        public static bool DelByName(string name)
        {
            string sql = "delete from Department where name='{0}'";
            sql = string.Format(sql, DBHelper.Escape(name));
            MySQL.OperateMySql(sql);
            return true;
        }
        /// <summary>
        /// This explicit interface member is reachable only through an ITable&lt;Department&gt;
        /// reference. It deletes by name exactly as DelByName does.
        /// </summary>
        bool ITable<Department>.Del(Department obj)
        {
            string sql = "delete from Department where name='{0}'";
            sql = string.Format(sql, DBHelper.Escape(obj.NAME));
            MySQL.OperateMySql(sql);
            return true;
        }

        Department ITable<Department>.GetEquipmentByDr(DataRow dr)
        {
            // A null row yields null. A NULL DEPARTMENT_ID becomes an empty string, and int.Parse
            // then throws.
            if (dr == null) return null;
            return new Department
            {
                DEPARTMENT_ID = int.Parse(dr["DEPARTMENT_ID"].ToString()),
                NAME = dr["NAME"].ToString()
            };
        }
    }
}

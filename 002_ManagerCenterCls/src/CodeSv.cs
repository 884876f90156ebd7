/*
 * Reads and writes the code table of registration keys, using raw SQL through the MySQL helpers
 * and ServiceWrap.Get, which maps rows with GetEquipmentByDr. String inputs are escaped with
 * DBHelper.Escape before being formatted into SQL. The write methods discard the result of
 * MySQL.OperateMySql and return true, so a failed or zero-row statement is not reported.
 * GetListNotInCode_reg links this table to code_reg by REGIST_KEY.
 */
using System;
using System.Collections.Generic;
using Reasee.Data;
using System.Data;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// 产生注册号数据库操作类
    /// </summary>
    public class CodeSv : ITable<Code>
    {
        /// <summary>
        /// 得到产生注册号列表
        /// </summary>
        /// <returns>产生注册号列表</returns>
        public static DataSet List()
        {
            // Returns the raw DataSet rather than Code objects.
            string sql = "select * from code";
            DataSet ds = MySQL.QueryMySql(sql);
            return ds;
        }

        /// <summary>
        /// 获取总的数量
        /// </summary>
        /// <returns></returns>
        public static int  GetCount() 
        {
            string sql = "select count(*) from code";
            DataSet ds = MySQL.QueryMySql(sql);
            // A null DataSet or an empty first table yields 0.
            if (ds != null)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return int.Parse(ds.Tables[0].Rows[0][0].ToString());
                }
            }
            return 0;
        }
        #region 增删改查方法

        /// <summary>
        /// ID passes through ToString before Convert.ToInt32, so a NULL ID becomes an empty string
        /// and throws FormatException.
        /// </summary>
        public Code GetEquipmentByDr(DataRow dr)
        {
            return new Code
            {
                ID = Convert.ToInt32(dr["ID"].ToString()),
                REGIST_KEY = dr["REGIST_KEY"].ToString()
            };           
        }
        /// <summary>
        /// 删除产生注册号
        /// </summary>
        /// <param name="obj">产生注册号实体</param>
        /// <returns>true:删除成功 false:删除失败</returns>
        public bool Del(Code obj)
        {
            string sql = "delete from code where ID={0}";
            sql = string.Format(sql, obj.ID);
            MySQL.OperateMySql(sql);
            return true;
        }
      
        /// <summary>
        /// 得到产生注册号列表
        /// </summary>
        /// <returns>产生注册号列表</returns>
        public List<Code> GetList()
        {
            string sql = "select * from code";
            List<Code> cs = ServiceWrap.Get<CodeSv, Code>(sql);
            return cs;
        }

        /// <summary>
        /// 根据键值获取产生注册号列表
        /// </summary>
        /// <param name="key">键值</param>
        /// <returns>产生注册号列表</returns>
        public List<Code> GetListByRegistKey(string key)
        {
            string sql = "select * from code where REGIST_KEY='{0}'";
            sql = string.Format(sql, DBHelper.Escape(key));
            List<Code> cs = ServiceWrap.Get<CodeSv, Code>(sql);
            return cs;
        }

        /// <summary>
        /// 得到产生注册号列表
        /// </summary>
        /// <returns>产生注册号列表</returns>
        public List<Code> GetListNotInCode_reg()
        {
            // Returns keys that have no code_reg row with the same REGIST_KEY, that is, keys not
            // yet paired with a USER.
            string sql = "select * from code where not exists (select * from code_reg where code_reg.REGIST_KEY = code.REGIST_KEY)";
            List<Code> cs = ServiceWrap.Get<CodeSv, Code>(sql);
            return cs;
        }
    

        /// <summary>
        /// 根据注册号增加一个Code
        /// </summary>
        /// <param name="registkey">注册号</param>
        /// <returns>true:增加成功 false:增加失败</returns>
        public bool AddByRegistKey(string registkey)
        {
            string sql = "insert into code (REGIST_KEY) values('{0}')";
            sql = string.Format(sql, DBHelper.Escape(registkey));
            MySQL.OperateMySql(sql);
            return true;
        }

        /// <summary>
        /// 根据编号修改Code的 Registkey
        /// </summary>
        /// <param name="code">Code实体类</param>
        /// <param name="ID">数据库存储的ID</param>
        /// <returns>true：修改成功 false:修改失败</returns>
        public bool ModRegistKeyByID(Code code, int ID)
        {
            // The row is chosen by the ID argument, not by code.ID; only REGIST_KEY is taken from
            // code.
            string sql = "update code set REGIST_KEY='{0}' where ID={1}";
            sql = string.Format(sql, DBHelper.Escape(code.REGIST_KEY), ID);
            MySQL.OperateMySql(sql);
            return true;
        }
        #endregion
    }  
}

/*
 * Reads and writes code_reg rows, each pairing a USER code with a REGIST_KEY. It uses escaped
 * string SQL passed to MySQL.OperateMySql or to ServiceWrap.Get, which maps rows through
 * GetEquipmentByDr. Add, Del and DelByUser ignore the statement result and return true.
 * GetListLikeUser builds a fixed-width LIKE pattern over the USER code, and GetFullName hands that
 * code to AreaSv for display.
 */
using System;
using System.Collections.Generic;
using Reasee.Data;
using System.Data;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// 注册号数据库操作类
    /// </summary>
    [Serializable]
    public class Code_regSv : ITable<Code_reg>
    {
        /// <summary>
        /// 得到住户fullname
        /// </summary>
        /// <param name="code_reg"></param>
        /// <returns></returns>
        public string GetFullName(Code_reg code_reg)
        {
            // A new AreaSv is created on each call; the name lookup itself belongs to
            // AreaSv.GetuserfullnameBy.
            AreaSv arSv = new AreaSv();
            return arSv.GetuserfullnameBy(code_reg.USER);
        }
        #region 增删改查方法

        public Code_reg GetEquipmentByDr(DataRow dr)
        {
            // ID goes straight to Convert.ToInt32, which throws on a NULL column. USER and
            // REGIST_KEY become empty strings when NULL.
            return new Code_reg
            {
                ID = Convert.ToInt32(dr["ID"]),
                USER = dr["USER"].ToString(),
                REGIST_KEY = dr["REGIST_KEY"].ToString()
            };
        }
        /// <summary>
        /// 增加一个注册号
        /// </summary>
        /// <param name="obj">注册号实体</param>
        /// <returns>true：增加成功 false：增加失败</returns>
        public bool Add(Code_reg obj)
        {
            string sql = "insert into code_reg(USER,REGIST_KEY ) values('{0}','{1}')";
            sql = string.Format(sql, DBHelper.Escape(obj.USER), DBHelper.Escape(obj.REGIST_KEY));
            MySQL.OperateMySql(sql);            
            return true;
        }


        /// <summary>
        /// 删除指定的注册号
        /// </summary>
        /// <param name="obj">注册号实体</param>
        /// <returns>true：删除成功 false：删除失败</returns>
        public bool Del(Code_reg obj)
        {
            string sql = "delete from code_reg where ID={0}";
            sql = string.Format(sql, obj.ID);
            MySQL.OperateMySql(sql);
            return true;
        }

        /// <summary>
        /// 根据户号删除注册号
        /// </summary>
        /// <param name="user">户号</param>
        /// <returns>true：删除成功 false：删除失败</returns>
        public bool DelByUser(string user)
        {
            // Removes every registration row for that user, not just one.
            string sql = "delete from code_reg where USER='{0}'";
            sql = string.Format(sql, DBHelper.Escape(user));
            MySQL.OperateMySql(sql);
            return true;
        }

      

        /// <summary>
        /// 得到注册号列表
        /// </summary>
        /// <returns>注册号列表</returns>
        public List<Code_reg> GetList()
        {
            string sql = "select * from code_reg";
            List<Code_reg> rs = ServiceWrap.Get<Code_regSv, Code_reg>(sql);
            return rs;
        }

        /// <summary>
        /// 根据户号得到注册号列表
        /// </summary>
        /// <param name="user">户号</param>
        /// <returns>注册号列表</returns>
        public List<Code_reg> GetListByUser(string user)
        {
            string sql = "select * from code_reg where USER='{0}'";
            sql = string.Format(sql, DBHelper.Escape(user));
            List<Code_reg> rs = ServiceWrap.Get<Code_regSv, Code_reg>(sql);
            return rs;
        }

        /// <summary>
        /// 得到模糊搜索的列表
        /// </summary>
        /// <param name="buildno1"></param>
        /// <param name="unitno1"></param>
        /// <param name="userno1"></param>
        /// <returns></returns>
        public List<Code_reg> GetListLikeUser(string buildno1, string unitno1, string userno1)
        {
            // The pattern is "__" followed by the building, unit and user parts. An empty part
            // becomes "__", "__" or "____" so the width still matches, e.g. ("01", "", "0003")
            // gives "__01__0003". With no %, the whole USER must have exactly that length. Only ""
            // is widened; a null part is formatted as nothing and shortens the pattern.
            string sql = string.Format("select * from code_reg where USER like '__{0}{1}{2}'", buildno1 == "" ? "__" : DBHelper.Escape(buildno1),
             unitno1 == "" ? "__" : DBHelper.Escape(unitno1), userno1 == "" ? "____" : DBHelper.Escape(userno1));
            List<Code_reg> rs = ServiceWrap.Get<Code_regSv, Code_reg>(sql);
            return rs;
        }
        #endregion
    }
}

/*
 * Permission record with an id, level, parent id and Chinese and English names, plus static
 * helpers that turn query results into instances. GetList walks every row of a DataTable and hands
 * each one to GetByDr, so both use the same column mapping. The class is marked Serializable so
 * its instances can be serialized with their field values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// 权限类
    /// </summary>
    [Serializable]
    public class Authority
    {
        /// <summary>
        /// 权限ID
        /// </summary>
        private int authority_id;

        public int AUTHORITY_ID
        {
            get { return authority_id; }
            set { authority_id = value; }
        }

        /// <summary>
        /// 权限等级
        /// </summary>
        private int level;

        public int LEVEL
        {
            get { return level; }
            set { level = value; }
        }

        /// <summary>
        /// 父权限id
        /// </summary>
        private int fid;

        public int FID
        {
            get { return fid; }
            set { fid = value; }
        }

        /// <summary>
        /// 权限名称
        /// </summary>
        private string name;

        public string NAME
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// 英文名称
        /// </summary>
        private string en_name;

        public string EN_NAME
        {
            get { return en_name; }
            set { en_name = value; }
        }



        #region 以下2个方法，用于从查询结果中实例化各个实例



        /// <summary>
        /// 实例化类
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static Authority GetByDr(DataRow dr)
        {
            // A null row yields null rather than an instance. Numeric columns are parsed from
            // their string form, so a DBNull value becomes an empty string and int.Parse throws
            // FormatException.
            if (dr == null) { return null; }
            return new Authority
            {
                AUTHORITY_ID = int.Parse(dr["AUTHORITY_ID"].ToString()),
                LEVEL = int.Parse(dr["LEVEL"].ToString()),
                FID = int.Parse(dr["FID"].ToString()),
                NAME = dr["NAME"].ToString(),
                EN_NAME = dr["EN_NAME"].ToString()
            };
        }



        /// <summary>
        /// 返回对应List
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<Authority> GetList(DataTable dt)
        {
            // A null table gives an empty list, never null, and so does an empty table. Otherwise
            // the list has one entry per row, in row order.
            if (dt == null) { return new List<Authority>(); }
            List<Authority> list = new List<Authority>();
            Authority ethrity;
            foreach (DataRow dr in dt.Rows)
            {
                ethrity = new Authority();
                ethrity = GetByDr(dr);
                list.Add(ethrity);
            }
            return list;
        }



        #endregion

    }

}

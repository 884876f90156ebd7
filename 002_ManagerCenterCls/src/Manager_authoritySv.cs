/*
 * Reads, adds and deletes rows of manager_authority, which pairs an ACCOUNT with AUTHORITY_ID
 * values. Queries go through ServiceWrap.Get and writes through MySQL.OperateMySql. Strings are
 * escaped by Escape before being formatted into the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Reasee.Data;

namespace ManagerCenter.Cls
{
    [Serializable]
    public class Manager_authoritySv : ITable<Manager_authority>
    {
        #region 接口成员

        public List<Manager_authority> GetList()
        {
            string sql = "select * from manager_authority";
            return ServiceWrap.Get<Manager_authoritySv, Manager_authority>(sql);
        }


        /// <summary>
        /// group by AUTHORITY_ID returns one row per authority for the account, so an authority
        /// granted twice appears once.
        /// </summary>
        public List<Manager_authority> GetListByAccount(string account)
        {
            string sql = "select * from manager_authority where ACCOUNT='{0}' group by AUTHORITY_ID";
            sql = string.Format(sql, Escape(account));
            return ServiceWrap.Get<Manager_authoritySv, Manager_authority>(sql);
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through an
        /// ITable&lt;Manager_authority&gt; reference; ID, ACCOUNT and AUTHORITY_ID must all be
        /// present.
        /// </summary>
        Manager_authority ITable<Manager_authority>.GetEquipmentByDr(DataRow dr)
        {
            if (dr == null)
                return null;
            else

                return new Manager_authority()
                {
                    ID = int.Parse(dr["ID"].ToString()),
                    ACCOUNT = dr["ACCOUNT"].ToString(),

                    AUTHORITY_ID = int.Parse(dr["AUTHORITY_ID"].ToString())
                };


        }

        bool ITable<Manager_authority>.Del(Manager_authority obj)
        {
            string sql = "delete from manager_authority where ID={0}";
            sql = string.Format(sql, obj.ID);

            MySQL.OperateMySql(sql);
            return true;
        }
        /// <summary>
        /// Removes every grant of the account in one statement. Like Del and Add, it returns true
        /// without reading the outcome.
        /// </summary>
        public static bool DelByAccount(string account)
        {
            string sql = "delete from manager_authority where ACCOUNT='{0}'";
            sql = string.Format(sql, Escape(account));

            MySQL.OperateMySql(sql);
            return true;
        }

        public bool Add(Manager_authority obj)
        {
            // AUTHORITY_ID is written inside quotes as a string literal, and ID is not inserted.
            string sql = "insert into manager_authority(ACCOUNT,AUTHORITY_ID) values('{0}','{1}')";
            sql = string.Format(sql, Escape(obj.ACCOUNT),obj.AUTHORITY_ID);

            MySQL.OperateMySql(sql);
            return true;
        }

        #endregion

        private static string Escape(string value)
        {
            return value == null ? null : MySql.Data.MySqlClient.MySqlHelper.EscapeString(value);
        }
    }
}

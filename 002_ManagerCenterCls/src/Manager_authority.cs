/*
 * Links an account name to one authority ID under a record ID. The class is [Serializable], so
 * binary serialization depends on the private field names.
 */
using System;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// 账户权限
    /// </summary>
    [Serializable]
    public class Manager_authority
    {
        /// <summary>
        /// 编号
        /// </summary>
        private int id;

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// 账户
        /// </summary>
        private string account;

        public string ACCOUNT
        {
            get { return account; }
            set { account = value; }
        }

        /// <summary>
        /// 权限ID
        /// </summary>
        private int authority_id;

        /// <summary>
        /// Holds a single ID, so several authorities need several objects.
        /// </summary>
        public int AUTHORITY_ID
        {
            get { return authority_id; }
            set { authority_id = value; }
        }
    }
}

/*
 * Plain data holder pairing an account name with a password; both are settable strings with no
 * validation, and both start as null.
 */
namespace ManagerCenter.Cls
{
    public class Account
    {
        /// <summary>
        /// 账户
        /// </summary>
        private string account_name;

        public string ACCOUNT_NAME
        {
            get { return account_name; }
            set { account_name = value; }
        }
        /// <summary>
        /// 密码
        /// </summary>
        private string passwd;

        public string PASSWD
        {
            get { return passwd; }
            set { passwd = value; }
        }



    }
}

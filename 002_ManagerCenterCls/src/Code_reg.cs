/*
 * Links a household number to a registration key under a numeric ID, each held in a private field
 * behind a pass-through property.
 */
namespace ManagerCenter.Cls
{
    /// <summary>
    /// 注册号
    /// </summary>
    public class Code_reg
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
        /// 户号
        /// </summary>
        private string user;

        /// <summary>
        /// Stored as given, with no length or digit check.
        /// </summary>
        public string USER
        {
            get { return user; }
            set { user = value; }
        }

        /// <summary>
        /// 注册号
        /// </summary>
        private string regist_key;

        public string REGIST_KEY
        {
            get { return regist_key; }
            set { regist_key = value; }
        }
    }
}

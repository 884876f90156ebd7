/*
 * Pairs a numeric ID with a registration key string, both stored as given through pass-through
 * properties.
 */
namespace ManagerCenter.Cls
{
    /// <summary>
    /// 产生注册号
    /// </summary>
    public class Code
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
        /// 注册号
        /// </summary>
        private string regist_key;

        /// <summary>
        /// Null until set; no format check is made.
        /// </summary>
        public string REGIST_KEY
        {
            get { return regist_key; }
            set { regist_key = value; }
        }
    }
}

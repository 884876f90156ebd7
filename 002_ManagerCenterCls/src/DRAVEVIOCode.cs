/*
 * Carries one row of table code as DRAVEVIOCodeSv reads it. Filled is true only when ID is
 * positive, so a new instance, whose ID defaults to 0, reports false.
 */
namespace ManagerCenter.Cls
{
   public class DRAVEVIOCode
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _REGIST_KEY;
        public string Account
        {
            get;
            set;
        }
        public bool Filled
        {
            get
            {
                return ID > 0;
            }
        }
        public string REGIST_KEY
        {
            get { return _REGIST_KEY; }
            set { _REGIST_KEY = value; }
        }
    }
}

namespace ManagerCenter.Cls
{
   public class DRAVEVIOCode_reg
    {
        /// <summary>
        /// One row of table code_reg, as DRAVEVIOCode_regSv maps it.
        /// </summary>
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _USER;
        public string USER
        {
            get { return _USER; }
            set { _USER = value; }
        }
        public string Account
        {
            get;
            set;
        }
    }
}

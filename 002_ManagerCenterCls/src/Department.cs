/*
 * Plain data holder for a department: an integer id, which defaults to 0, and a name, which
 * defaults to null, with no validation in either setter.
 */
namespace ManagerCenter.Cls
{
    public class Department
    {
        /// <summary>
        /// 部门ID
        /// </summary>
        private int department_id;

        public int DEPARTMENT_ID
        {
            get { return department_id; }
            set { department_id = value; }
        }

        /// <summary>
        /// 部门名称
        /// </summary>
        private string name;

        public string NAME
        {
            get { return name; }
            set { name = value; }
        }
        
    }
}

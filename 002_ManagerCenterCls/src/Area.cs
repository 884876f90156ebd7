/*
 * Plain data holder for a region: a string id and a name, each kept in a backing field with no
 * checks.
 */
namespace ManagerCenter.Cls
{
    public class Area
    {
        /// <summary>
        /// 地区id
        /// </summary>
        private string area_id;

        public string AREA_ID
        {
            get { return area_id; }
            set { area_id = value; }
        }

        private string name;


        public string NAME
        {
            get { return name; }
            set { name = value; }
        }

    }
}

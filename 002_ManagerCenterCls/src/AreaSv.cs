/*
 * Turns a household number into a display name: an area name looked up from its building and unit
 * digits, followed by building, unit and resident labels.
 */
using System.Data;
using MySql.Data.MySqlClient;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// 地区数据库操作类
    /// </summary>
    public class AreaSv
    {
        /// <summary>
        /// 住户全名：户号第3至6位（栋单元）对应的8位地区名，再接栋单元和住户名，例如“A区1栋2单元>>住户0003”
        /// </summary>
        public string GetuserfullnameBy(string user)
        {
            // Characters 2 to 5 of the household number must equal the last four characters of an
            // 8-character area_id. For example, "0102" comes from "0101020003". MySQL SUBSTRING
            // counts from 1.
            DataTable dt = new DBHelper().GetDataSets("select NAME from area where length(area_id)=8 and SUBSTRING(area_id,5,4)=@BU",
                new MySqlParameter("@BU", user.Substring(2, 4)));
            string areaname = (dt != null && dt.Rows.Count > 0) ? dt.Rows[0]["NAME"].ToString() : string.Empty;
            // With "0101020003" this parses building 1, unit 2 and resident 3. If no area row is
            // found, the name starts with an empty string. A shorter string or non-digit
            // characters make Substring or int.Parse throw.
            return areaname + BuildUnid.GetBuildUnidName(int.Parse(user.Substring(2, 2)), int.Parse(user.Substring(4, 2))) + ">>"
                + BuildUnid.GetResidentName(int.Parse(user.Substring(6, 4)));
        }
    }
}

/*
 * Formats building-unit and resident labels from numbers, taking the localized words from
 * ResxEdit.Lang and trimming them.
 */
namespace ManagerCenter.Cls
{
    /// <summary>
    /// 栋单元与住户的显示名称，与 EquipmentSv.GetNormalBUDname 的写法相同
    /// </summary>
    public class BuildUnid
    {
        /// <summary>
        /// 例如“1栋2单元”
        /// </summary>
        public static string GetBuildUnidName(int build, int unit)
        {
            // D1 adds no padding, so building 1 and unit 2 give "1", the building word, "2" and
            // the unit word.
            return string.Format("{0}{1}{2:D1}{3}", build, ResxEdit.Lang.ReadResxBystrCommentOfCN("栋").Trim(),
                unit, ResxEdit.Lang.ReadResxBystrCommentOfCN("单元").Trim());
        }

        /// <summary>
        /// 例如“住户0003”
        /// </summary>
        public static string GetResidentName(int resident)
        {
            // D4 pads to four digits, so 3 becomes "0003"; values above 9999 keep all their
            // digits.
            return string.Format("{0}{1:D4}", ResxEdit.Lang.ReadResxBystrCommentOfCN("住户").Trim(), resident);
        }
    }
}

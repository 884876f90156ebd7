/*
 * Plain holder for one identifier and two string lists, exposed through unchecked get/set
 * properties.
 */
using System.Collections.Generic;

namespace ResxEdit
{
    public class DaoruObj
    {
        string id;
        /// <summary>
        /// Both lists start null because nothing creates them; assign them before use.
        /// </summary>
        List<string> lang;
        List<string> note;

        public string ID { get => id; set => id = value; }
        public List<string> Lang { get => lang; set => lang = value; }
        public List<string> Note { get => note; set => note = value; }
    }
}

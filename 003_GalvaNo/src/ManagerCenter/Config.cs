/*
 * Static settings shared by the whole process for an update run: program path, upgrade file,
 * version, type, language, local IP and devices. Only PCUpdateFlag (false) and the empty
 * Updatelist start with values.
 */
using System.Collections.Generic;

namespace ManagerCenter
{
    public class Config
    {
        public static string RootPath;                  //程序目录
        public static bool PCUpdateFlag = false;        //由管理中心带参数启动
        public static string UpadateFilePath;           //升级文件
        public static string UpadateVersion_file;       //版本文件
        public static int UpadateUpgrade_type;          //升级类型
        public static string localIp;                   //本机ip
        public static int UpadateLanguage_type;         //语言
        public static List<VS802_Update.Cls.Equipment> Updatelist = new List<VS802_Update.Cls.Equipment>();
    }
}

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ManagerCenter;
using ManagerCenter.IO;
using VS802_Update.Cls;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;

namespace GalvaNo
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Config.RootPath = AppDomain.CurrentDomain.BaseDirectory;
            LogWrite.enableflag = true;
            // Any argument at all selects upgrade mode, which then reads args[0] to args[4], so
            // fewer than five arguments throws IndexOutOfRangeException after the logging loop.
            if (args.Length != 0)
            {
                LogWrite.Add_log_upgrade(string.Format("AppDomain.CurrentDomain.BaseDirectory={0}", AppDomain.CurrentDomain.BaseDirectory));
               
                int i = 0;
                foreach (string item in args)
                {
                    LogWrite.Add_log_upgrade(string.Format("args[{0}]={1}", i++, item));
                }

                Config.PCUpdateFlag = true;
                // Every "&nbsp" in an argument becomes a space, so a value with spaces can arrive
                // as one token; for example "C:\My&nbspFiles" becomes "C:\My Files".
                Config.UpadateFilePath = args[0].Replace("&nbsp", " ");

                Config.UpadateVersion_file = args[1].Replace("&nbsp", " ");

                // int.Parse throws FormatException for a non-numeric upgrade or language type, and
                // nothing here catches it.
                Config.UpadateUpgrade_type = int.Parse(args[2].Replace("&nbsp", " "));


                Config.localIp = args[3].Replace("&nbsp", " ");
                Config.UpadateLanguage_type = int.Parse(args[4].Replace("&nbsp", " "));

                

                LogWrite.Add_log_upgrade(string.Format("ManagerCenter.Config.UpadateFilePath={0}", Config.UpadateFilePath));
                LogWrite.Add_log_upgrade(string.Format("ManagerCenter.Config.UpadateVersion_file={0}",Config.UpadateVersion_file));
                LogWrite.Add_log_upgrade(string.Format("ManagerCenter.Config.UpadateUpgrade_type={0}", Config.UpadateUpgrade_type));
                //读取通用升级的信息库

                FileStream fs;

                // The stream is opened outside the try, so a missing file throws out of Main.
                // Deserialization errors are only logged, and Config.Updatelist is then left
                // unassigned.
                fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "data\\updatelist.bin", FileMode.Open);
                try
                {
                    List<Equipment> list = (List<Equipment>)new BinaryFormatter().Deserialize(fs);

                    Config.Updatelist = list;

                    LogWrite.Add_log_upgrade("list.Count=" + list.Count.ToString());
                }
                catch (Exception ex)
                {
                    LogWrite.Add_log_upgrade(ex.ToString());
                }
                finally
                {
                    fs.Close();
                }

                // Every address of the local host name is compared, as text and ignoring case,
                // with the IP passed in args[3].
                IPAddress[] ipEntry = Dns.GetHostAddresses(Dns.GetHostName());

                bool found = false;
                foreach (IPAddress a in ipEntry)
                {
                    if (string.Compare(a.ToString(), Config.localIp, true) == 0)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    // "UpdateError:1" on standard output is the only failure signal; the exit code
                    // is 0.
                    Console.Write("UpdateError:1");
                    Environment.Exit(0);
                    System.Diagnostics.Process.GetCurrentProcess().Kill(); 
                }
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Text;
namespace ResxEdit
{
    /// <summary>
    /// Static holder for four resource files listed in config.txt; Init must run before any lookup
    /// or languageflag change, since both read the loaded files.
    /// </summary>
    public class Lang
    {
        /// <summary>
        /// 用于读取字符串的静态对象
        /// </summary>
        static ResxDemo resx_file1;
        static ResxDemo resx_file2;
        static ResxDemo resx_file3;
        static ResxDemo resx_file4;
        static string resx_file1name;
        static string resx_file2name;
        static string resx_file3name;
        static string resx_file4name;
        static string resx_file1header;
        static string resx_file2header;
        static string resx_file3header;
        static string resx_file4header;

        /// <summary>
        /// Set only through languageflag, which Init also applies to the files it loads.
        /// </summary>
        static ResxDemo resx_current;

        private static int _languageflag = 0;

        /// <summary>
        /// 当前对象属性，修改属性就可以重新加载界面上大部分字符
        /// </summary>
        public static int languageflag
        {
            get
            {
                return _languageflag;
            }

            // Flag 1 selects file 1, 2 selects file 3, 3 selects file 4, and any other value
            // including 0 selects file 2. Both caches are cleared so texts cached in the previous
            // language are not returned; each under its lookup's lock, after the file is switched.
            set
            {
                _languageflag = value;
                if (_languageflag == 3)
                {
                    resx_current = resx_file4;
                }
                else if (_languageflag == 2)
                {
                    resx_current = resx_file3;
                }
                else if (_languageflag == 1)
                {
                    resx_current = resx_file1;
                }
                else
                {
                    resx_current = resx_file2;
                }
                lock (KeyLock) DcBykey.Clear();
                lock (CnLock) DcByCn.Clear();
            }
        }

        /// <summary>
        /// 静态初始化方法
        /// </summary>
        public static void Init()
        {
            // AppPath must be set before the ResxDemo constructors run, because they build their
            // file path from it.
            ResxDemo.AppPath = Application.StartupPath;

            getresxfilename();
            resx_file1 = new ResxDemo(resx_file1name);
            resx_file2 = new ResxDemo(resx_file2name);
            resx_file3 = new ResxDemo(resx_file3name);
            resx_file4 = new ResxDemo(resx_file4name);
            languageflag = _languageflag;
        }

        /// <summary>
        /// Each config line is "header/filename" split on '/'; only the first four lines are used
        /// and extra lines are read but ignored. A line without '/' throws
        /// IndexOutOfRangeException, and fewer than four lines leave the later names null.
        /// </summary>
        private static void getresxfilename()
        {
            string path = Application.StartupPath + "\\config.txt";
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (StreamReader sr = new StreamReader(fs, Encoding.Default))
            {
                string line;
                int lineidx = 0;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] res = line.Split('/');
                    if (lineidx == 0)
                    {
                        resx_file1header = res[0];
                        resx_file1name = res[1];

                    }
                    if (lineidx == 1)
                    {
                        resx_file2header = res[0];
                        resx_file2name = res[1];
                    }
                    if (lineidx == 2)
                    {
                        resx_file3header = res[0];
                        resx_file3name = res[1];
                    }
                    if (lineidx == 3)
                    {
                        resx_file4header = res[0];
                        resx_file4name = res[1];
                    }
                    lineidx++;
                }
            }
        }

        /// <summary>
        /// Caches filled by the lookup methods below; they keep values from the current language
        /// and are emptied on every languageflag change.
        /// </summary>
        public static Dictionary<string, string> DcBykey = new Dictionary<string, string>();
        public static Dictionary<string, string> DcByCn = new Dictionary<string, string>();

        /// <summary>
        /// 用于读取中文字符串的简易方法（已做缓存处理）
        /// </summary>
        /// <param name="strComment"></param>
        /// <returns></returns>
        public static string ReadResxBystrCommentOfCN(string strComment)
        {
            // Checked, filled and read inside the lock, so that two threads missing together add
            // the key only once and no read meets a write or a clear.
            lock (CnLock)   //保证线程安全
            {
                if (!DcByCn.ContainsKey(strComment))   //防止并发多次
                {
                    // File 1 holds the base-language wording; the matching key is looked up in
                    // the current file. A miss caches the literal "not find content".
                    string str = ResxDemo.ReadResxBystrComment(resx_file1, resx_current, strComment);
                    DcByCn.Add(strComment, str);
                }
                return DcByCn[strComment];
            }
        }

        /// <summary>
        /// 用于读取中文字符串的简易方法
        /// </summary>
        /// <param name="strComment"></param>
        /// <returns></returns>
        public static List<string> ReadCurrentListBystrCommentOfCN(string strComment)
        {
            return ResxDemo.ReadCurrentListBystrComment(resx_file1, resx_current, strComment);
        }

        /// <summary>
        /// 用于读取中文字符串的简易方法
        /// </summary>
        /// <param name="strComment"></param>
        /// <returns></returns>
        public static List<string> ReadListBystrCommentOfCN(string strComment)
        {
            // Collects the base-language text plus its translations from files 2 and 3; file 4 is
            // not included.
            return ResxDemo.ReadResxBystrComment(resx_file1, resx_file2, resx_file3, strComment);
        }
        public static readonly object CnLock = new object();

        /// <summary>
        /// 用于读取字符串的简易方法（已做缓存处理）
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public static string ReadResxBystrKey(string strKey)
        {
            lock (KeyLock)   //保证线程安全
            {
                if (!DcBykey.ContainsKey(strKey))   //防止并发多次
                {
                    Language lang = resx_current.ReadResx(strKey);
                    // A missing key is cached as a marker text naming the key, so the caller
                    // always gets a string and never null.
                    string strresult = lang == null ? string.Format("not find strKey={0}", strKey) : lang.strValue;
                    DcBykey.Add(strKey, strresult);
                }
                return DcBykey[strKey];
            }
        }
        public static readonly object KeyLock = new object();
    }
}

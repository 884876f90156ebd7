/*
 * Runs ResxEdit on the console: it looks texts up under both language flags and lists every
 * translation of one Chinese text. It then edits a temporary copy of English.resx, saves it and
 * reads it back through a second ResxDemo. Lang.Init runs before any lookup, and ResxDemo.AppPath
 * is set to the temp folder before any ResxDemo is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ResxEdit;

namespace ResxEditExample
{
    /// <summary>
    /// Looks texts up in two languages, then edits, saves and reloads a copy of one .resx file.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            Lang.Init();
            // Flag 1 runs first, then 0, so the same four lookups print once under each flag.
            foreach (int flag in new[] { 1, 0 })
            {
                Lang.languageflag = flag;
                Console.WriteLine("languageflag={0}: key CartList_String4 = {1}; 删除 = {2}; 添加+人脸 = {3}",
                    flag, Lang.ReadResxBystrKey("CartList_String4"), Lang.ReadResxBystrCommentOfCN("删除"),
                    Lang.ReadResxBystrCommentOfCN("添加") + Lang.ReadResxBystrCommentOfCN("") + Lang.ReadResxBystrCommentOfCN("人脸"));
            }
            Console.WriteLine("translations of 删除: " + string.Join(", ", Lang.ReadListBystrCommentOfCN("删除")));

            string dir = Path.Combine(Path.GetTempPath(), "ResxEditExample");
            Directory.CreateDirectory(dir);
            // Overwrite is true, so every run starts from a fresh copy and the English.resx beside
            // the program is left as it was.
            File.Copy(Path.Combine(Application.StartupPath, "English.resx"), Path.Combine(dir, "edited.resx"), true);
            ResxDemo.AppPath = dir;
            ResxDemo resx = new ResxDemo("edited.resx");
            resx.AddResx(new Language { strKey = "Delete", strValue = "Remove", strComment = "changed" });
            // Each existing entry becomes a row with one value and one comment, and a new Imported
            // row is added after them.
            List<DaoruObj> rows = new List<DaoruObj>();
            foreach (Language item in resx.resxlist)
            {
                rows.Add(new DaoruObj { ID = item.strKey, Lang = new List<string> { item.strValue }, Note = new List<string> { item.strComment } });
            }
            rows.Add(new DaoruObj { ID = "Imported", Lang = new List<string> { "imported row" }, Note = new List<string> { "from DaoruObj" } });
            resx.SetData(rows, 0);
            Console.WriteLine("saved: " + resx.savedatatofile());

            // A new ResxDemo on the same file name shows what the save left in the file.
            ResxDemo reloaded = new ResxDemo("edited.resx");
            foreach (string key in new[] { "Delete", "Imported" })
            {
                Language lang = reloaded.ReadResx(key);
                Console.WriteLine("{0} = {1} ({2})", lang.strKey, lang.strValue, lang.strComment);
            }
            Console.WriteLine("entries: " + reloaded.resxlist.Count);
        }
    }
}

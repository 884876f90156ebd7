/*
 * Loads one .resx file into an in-memory list of Language entries (key, value, comment), lets
 * callers look up, replace or bulk-set entries, and writes the list back to the same path. An
 * instance reads its file when built with a name, or when Init runs after Resx_filename is set.
 * Either way, the path comes from the static AppPath, which must be assigned first. The static
 * helpers cross-reference loaded files: they find entries in the first file whose value equals the
 * given text, then return values from other files that share the same key.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Resources;

namespace ResxEdit
{
    public class Language
    {
        public string strKey;
        public string strValue;
        public string strComment;
    }

    public class ResxDemo
    {
        private string filename;
        public static string AppPath;
        public string Resx_filename { get; set; }//名字
        public string Resx_fileheader { get; set; }//头文件
        /// <summary>
        /// Holds only Language objects, which every loop here casts to; lookups scan it in order
        /// and stop at the first match.
        /// </summary>
        public ArrayList resxlist = new ArrayList(); //resx文件中的数据

        public ResxDemo(string str)
        {
            // A null AppPath makes the path start with a bare backslash, so AppPath must be set
            // before any instance is built.
            filename = AppPath + "\\" + str;
            readfiletodata();
        }
        public ResxDemo()
        {
        }

        /// <summary>
        /// Used after the parameterless constructor; Resx_filename must be assigned first.
        /// </summary>
        public void Init()
        {
            filename = AppPath + "\\" + Resx_filename;
            readfiletodata();
        }

        public void SetData(List<DaoruObj> list, int index)
        {
            // Replaces the whole list; index picks one column from each row's Lang and Note, so
            // both must have more than index elements.
            resxlist.Clear();
            foreach (DaoruObj item in list)
            {
                Language lang = new Language();
                lang.strKey = item.ID;
                lang.strValue = item.Lang[index];
                lang.strComment = item.Note[index];
                resxlist.Add(lang);
            }
        }

        private void readfiletodata()
        {
            // Referenced assembly names let GetValue resolve node types; the string cast then
            // throws for any node whose value is not a string.
            AssemblyName[] thisAssemblyNames = Assembly.GetExecutingAssembly().GetReferencedAssemblies();

            // UseResXDataNodes makes each entry value a ResXDataNode so its comment is kept.
            // Entries are appended to the list, so reading twice duplicates them.
            IDictionaryEnumerator enumerator = new ResXResourceReader(filename)
            { UseResXDataNodes = true }.GetEnumerator();
            while (enumerator.MoveNext())
            {
                DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
                ResXDataNode node = (ResXDataNode)entry.Value;
                Language lang = new Language();
                lang.strKey = node.Name;
                lang.strValue = (string)node.GetValue(thisAssemblyNames);
                lang.strComment = node.Comment;
                resxlist.Add(lang);
            }
        }

        /// <summary>
        /// Returns null when the key is absent; Lang.ReadResxBystrKey turns that into a "not find"
        /// message.
        /// </summary>
        public Language ReadResx(string id)
        {
            foreach (Language item in resxlist)
            {
                if (item.strKey == id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// An existing key is removed and the new entry appended, so it moves to the end; returning
        /// right away stops the loop over the changed list.
        /// </summary>
        public void AddResx(Language lg)
        {
            foreach (Language item in resxlist)
            {
                if (item.strKey == lg.strKey)
                {
                    resxlist.Remove(item);
                    resxlist.Add(lg);
                    return;
                }
            }
            resxlist.Add(lg);
        }
        public bool savedatatofile()
        {
            // Overwrites the file with every entry in list order.
            ResXResourceWriter resourceWriter = new ResXResourceWriter(filename);
            try
            {
                foreach (Language item in resxlist)
                {
                    ResXDataNode rNode = new ResXDataNode(item.strKey, item.strValue);
                    rNode.Comment = item.strComment;
                    resourceWriter.AddResource(rNode);
                }
                resourceWriter.Generate();
                resourceWriter.Close();
                return true;
            }
            catch (Exception)
            {
                // Any exception while adding nodes or generating yields false instead of
                // propagating.
                return false;
            }
            finally
            {
                if (resourceWriter != null)
                {
                    resourceWriter.Close();
                }
            }
        }

        /// <summary>
        /// 通过中文查找某个字符串
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string ReadResxBystrComment(ResxDemo resx1, ResxDemo resx2, string content)
        {
            // Matching is on resx1's values, and the key links to resx2. If resx2 lacks that key,
            // scanning goes on to later entries with the same value.
            foreach (Language item in resx1.resxlist)
            {
                if (item.strValue == content)
                {
                    foreach (Language item2 in resx2.resxlist)
                    {
                        if (item2.strKey == item.strKey)
                        {
                            return item2.strValue;
                        }
                    }
                }
            }
            return "not find content";
        }

        /// <summary>
        /// 通过中文查找某个字符串
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static List<string> ReadCurrentListBystrComment(ResxDemo resx1, ResxDemo resx2, string content)
        {
            // Collects distinct resx2 values for every resx1 entry whose value equals content;
            // empty when nothing matches.
            List<string> strlist = new List<string>();
            foreach (Language item in resx1.resxlist)
            {
                if (item.strValue == content)
                {
                    foreach (Language item2 in resx2.resxlist)
                    {
                        if (item2.strKey == item.strKey)
                        {
                            if (!strlist.Contains(item2.strValue))
                            {
                                strlist.Add(item2.strValue);
                            }
                        }
                    }
                }
            }
            return strlist;
        }

        /// <summary>
        /// 通过一个中文查出一个list
        /// </summary>
        /// <param name="content">中文名</param>
        /// <returns></returns>
        public static List<string> ReadResxBystrComment(ResxDemo resx1, ResxDemo resx2, ResxDemo resx3, string content)
        {
            // Example: content "A" under key k1, resx2 k1 "B", resx3 k1 "B" gives ["A","B"]; no
            // match gives an empty list.
            List<string> strlist = new List<string>();
            foreach (Language item in resx1.resxlist)
            {
                if (item.strValue == content)
                {
                    if (!strlist.Contains(item.strValue))
                    {
                        strlist.Add(item.strValue);
                    }
                    AddByLanguageMethod(resx2, strlist, item);
                    AddByLanguageMethod(resx3, strlist, item);
                }
            }
            return strlist;
        }

        private static void AddByLanguageMethod(ResxDemo resx, List<string> strlist, Language language)
        {
            foreach (Language item2 in resx.resxlist)
            {
                if (item2.strKey == language.strKey)
                {
                    // Empty or null values are skipped, so a missing translation adds no blank
                    // item.
                    if (!string.IsNullOrEmpty(item2.strValue) && !strlist.Contains(item2.strValue))
                    {
                        strlist.Add(item2.strValue);
                    }
                }
            }
        }
    }
}

/*
 * Keeps a process-wide, in-memory table of named byte buffers and serves byte ranges out of them.
 * Buffers come either from reading a whole file from disk or from registering a caller's array
 * under a generated unique name. All members are static and share one list guarded by one lock
 * object. Each creator looks the name up with get_file_buff_note first, so a name appears at most
 * once. Callers create a buffer, read slices with get_file_data, then remove or clear entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VS802_Update
{
    class Fs_agency
    {
        //buff存储和读写代理
        public class File_Buff_Note
        {
            /// <summary>
            /// Lookup key: a disk path for file-loaded entries, or a GUID name ending in .stream
            /// for registered arrays.
            /// </summary>
            public string file_name;
            public byte[] buff;
            /// <summary>
            /// Count of readable bytes; get_file_data checks ranges against this, not against
            /// buff.Length.
            /// </summary>
            public uint file_len;

        }

        private Fs_agency(){}

        //同步更新到文件名缓存器
        private static List<File_Buff_Note> file_buff_list = new List<File_Buff_Note>();
        /// <summary>
        /// Every member takes this lock before touching file_buff_list. get_file_buff_note also
        /// runs from inside other locked methods, which works because a C# lock can be re-entered
        /// by the same thread.
        /// </summary>
        private static Object file_buff_lock=new Object();

        /// <summary>
        /// Loads each listed file whole under one lock and skips names already present. On the
        /// first failure it returns false at once: notes added earlier in the call stay, and later
        /// names are not tried.
        /// </summary>
        public static bool creat_file_buff_list(List<string> file_names_list)
        {
            int i = 0;
            lock (file_buff_lock)
            {
                for (i = 0; i < file_names_list.Count; i++)
                {
                    File_Buff_Note note;

                    if (get_file_buff_note(file_names_list[i]) != null)
                    {
                        continue;
                    }

                    note = new File_Buff_Note();
                    try
                    {
                        note.file_name = file_names_list[i];
                        System.IO.FileInfo fi = new System.IO.FileInfo(note.file_name);
                        note.file_len = (UInt32)(fi.Length);
                        note.buff = new byte[note.file_len];  
                        using (System.IO.FileStream stream = new System.IO.FileStream(note.file_name, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                        {
                            stream.Read(note.buff, 0, (int)note.file_len);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("creat_file_buff_list erro, " + file_names_list[i]);
                        return false;
                    }
                    
                    file_buff_list.Add(note);                   
                }

                Console.WriteLine("file buff list count:" + file_buff_list.Count);
            }

            return true;

        }

        /// <summary>
        /// Single-file form of creat_file_buff_list: a name already loaded returns true without
        /// rereading, and a failed read returns false and adds nothing.
        /// </summary>
        public static bool creat_file_buff(String file_name)
        {
            lock (file_buff_lock)
            {
                if (get_file_buff_note(file_name) != null)
                {
                    return true;
                }

                File_Buff_Note note = new File_Buff_Note();
                try
                {
                    note.file_name = file_name;
                    System.IO.FileInfo fi = new System.IO.FileInfo(note.file_name);
                    note.file_len = (UInt32)(fi.Length);
                    note.buff = new byte[note.file_len];
                    using (System.IO.FileStream stream = new System.IO.FileStream(note.file_name, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        stream.Read(note.buff, 0, (int)note.file_len);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("creat_file_buff_list erro, " + file_name);
                    return false;
                }

                file_buff_list.Add(note);
                Console.WriteLine("file buff list count:" + file_buff_list.Count);

            }

            return true;
        }

        public  static String Get_file_name()
        {
            return Guid.NewGuid().ToString(); 
        }

        /// <summary>
        /// Registers a caller's array and returns its generated name, or an empty string for null
        /// buff or zero len. The array is kept by reference, so later writes by the caller show up
        /// in reads.
        /// </summary>
        public static String creat_file_buff(byte[] buff,UInt32 len)
        {

            lock (file_buff_lock)
            {
                if (buff == null || len==0)
                {
                    return "";
                }

                

                File_Buff_Note note = new File_Buff_Note();
                note.file_name = Get_file_name()+".stream";

                // Draws new GUID names until one is free.
                while (get_file_buff_note(note.file_name) != null)
                {
                    note.file_name = Get_file_name() + ".stream";         
                }
                Console.WriteLine("......................" + note.file_name);
                note.buff = buff;
                // len, not buff.Length, sets the readable size.
                note.file_len = len;

                file_buff_list.Add(note);
                Console.WriteLine("file buff list count:" + file_buff_list.Count);

                return  note.file_name;
            }

        }

        /// <summary>
        /// Exact, case-sensitive linear search; returns the shared note itself or null.
        /// </summary>
        public static File_Buff_Note get_file_buff_note(String file_name)
        {
            int i;
            lock (file_buff_lock)
            {

            
             for (i = 0; i < file_buff_list.Count; i++)
                {
                    if (file_buff_list[i].file_name == file_name)
                    {
                        return file_buff_list[i];
                    }
                }

                return null;
            }

        }

        /// <summary>
        /// Names not present are skipped, so duplicates in the list are harmless.
        /// </summary>
        public static void remove_file_buff_list(List<string> file_names_list)
        {
            int i = 0;
            lock (file_buff_lock)
            {

                for (i = 0; i < file_names_list.Count; i++)
                {
                    File_Buff_Note note;
                    note = get_file_buff_note(file_names_list[i]);
                    if (note != null)
                    {
                        file_buff_list.Remove(note);
                    }
                }
           
                Console.WriteLine("file buff list count:" + file_buff_list.Count);

            }

        }

        public static void remove_file_buff(String file_name)
        {
            lock (file_buff_lock)
            {
                    File_Buff_Note note;
                    note = get_file_buff_note(file_name);
                    if (note != null)
                    {
                        file_buff_list.Remove(note);
                    }
            
                Console.WriteLine("file buff list count:" + file_buff_list.Count);

            }

        }

        public static void file_buff_clear()
        {
            lock (file_buff_lock)
            {
                file_buff_list.Clear();
            }
        }

        /// <summary>
        /// Copies len bytes from offset into a new array. Returns null for an unknown name or a
        /// range past file_len: with file_len 100 and offset 90, len 10 succeeds and len 11 returns
        /// null.
        /// </summary>
        public static byte[] get_file_data(String file_name,UInt32 offset,UInt32 len)
        {
          

            lock (file_buff_lock)
            {

                for (int i = 0; i < file_buff_list.Count; i++)
                {
                    if (file_buff_list[i].file_name.Equals(file_name))
                    {
                        if (offset + len > file_buff_list[i].file_len)
                        {
                            return null;
                        }
                        byte[] data = new byte[len];
                        Array.Copy(file_buff_list[i].buff, offset, data, 0, len);
                        return data;                      
                    }
                }

                return null;
            }
        
        }

    }
}

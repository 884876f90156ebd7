/*
 * Tests ResxEdit's static Lang lookups by key and by Chinese wording across language files, and
 * ResxDemo's loading, editing, importing and saving of one resx file. The constructor runs before
 * each test, calling Lang.Init and resetting languageflag to 0, so every test starts in the
 * language of file 0. Lang's flag and caches and ResxDemo.AppPath are static, which is why the
 * assembly turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ResxEdit;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class ResxEditTests
    {
        public ResxEditTests()
        {
            Lang.Init();
            Lang.languageflag = 0;
        }

        [Fact]
        public void R1_ReadsTextByKeyInChosenLanguage()
        {
            Assert.Equal("Unassigned", Lang.ReadResxBystrKey("CartList_String4"));
            Lang.languageflag = 1;
            // Flag 1 selects the Chinese file for the same key.
            Assert.Equal("未分配", Lang.ReadResxBystrKey("CartList_String4"));
        }

        [Fact]
        public void R2_TranslatesBaseWordingAndListsTranslations()
        {
            Assert.Equal("Delete", Lang.ReadResxBystrCommentOfCN("删除"));
            // Empty wording gives a single space rather than an empty string.
            Assert.Equal(" ", Lang.ReadResxBystrCommentOfCN(""));
            Assert.Equal(new[] { "Delete" }, Lang.ReadCurrentListBystrCommentOfCN("删除"));
            // files 1, 2 and 3 only; an equal translation is listed once
            Assert.Equal(new[] { "删除", "Delete", "刪除" }, Lang.ReadListBystrCommentOfCN("删除"));
            Assert.Equal(new[] { "添加", "Add" }, Lang.ReadListBystrCommentOfCN("添加"));
        }

        [Fact]
        public void R3_EditsSavesAndReloadsOneResx()
        {
            string dir = Path.Combine(Path.GetTempPath(), "resxedit_" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // AppPath is static, so the copy is edited in a unique temp directory, leaving the
            // English.resx beside the program untouched.
            File.Copy(Path.Combine(Application.StartupPath, "English.resx"), Path.Combine(dir, "copy.resx"));
            ResxDemo.AppPath = dir;
            ResxDemo resx = new ResxDemo { Resx_filename = "copy.resx" };
            // Init runs after Resx_filename is set and loads that file from AppPath.
            resx.Init();
            resx.AddResx(new Language { strKey = "New_Key", strValue = "new value", strComment = "note" });
            Assert.True(resx.savedatatofile());
            ResxDemo reread = new ResxDemo("copy.resx");
            Assert.Equal("new value", reread.ReadResx("New_Key").strValue);
            Assert.Equal("note", reread.ReadResx("New_Key").strComment);
            // Entries that were already in the file survive the save.
            Assert.Equal("Delete", reread.ReadResx("Delete").strValue);

            List<DaoruObj> rows = new List<DaoruObj>
            {
                new DaoruObj { ID = "A", Lang = new List<string> { "甲", "a" }, Note = new List<string> { "", "first" } },
                new DaoruObj { ID = "B", Lang = new List<string> { "乙", "b" }, Note = new List<string> { "", "second" } },
            };
            // SetData takes item 1 of each row's Lang and Note and replaces the whole list, so
            // only A and B remain after reloading.
            reread.SetData(rows, 1);
            Assert.True(reread.savedatatofile());
            ResxDemo imported = new ResxDemo("copy.resx");
            Assert.Equal(new[] { "A:a:first", "B:b:second" },
                imported.resxlist.Cast<Language>().Select(l => l.strKey + ":" + l.strValue + ":" + l.strComment));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void LanguageflagSelectsFileAndEmptiesCaches()
        {
            // Flag 7 has no file of its own and reads as English, the same as flag 0.
            string[] expected = { "Delete", "删除", "刪除", "Eliminar", "Delete" };
            int[] flags = { 0, 1, 2, 3, 7 };
            for (int i = 0; i < flags.Length; i++)
            {
                Lang.languageflag = flags[i];
                // Setting the flag must empty both caches before any lookup in the new language.
                Assert.Empty(Lang.DcByCn);
                Assert.Empty(Lang.DcBykey);
                Assert.Equal(expected[i], Lang.ReadResxBystrCommentOfCN("删除"));
                Assert.Equal(expected[i], Lang.ReadResxBystrKey("Delete"));
            }
        }

        [Fact]
        public void LookupRightAfterInitReadsFileOfTheFlag()
        {
            // a domain of its own, where languageflag was never assigned
            AppDomain domain = AppDomain.CreateDomain("lang", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // A failing assert inside the other domain throws through DoCallBack, and finally
                // still unloads the domain.
                domain.DoCallBack(InitAndLookUp);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// It is static, so DoCallBack can run it in the other domain without carrying an instance
        /// there.
        /// </summary>
        static void InitAndLookUp()
        {
            Lang.Init();
            Assert.Equal("Delete", Lang.ReadResxBystrKey("Delete"));
            Assert.Equal("Delete", Lang.ReadResxBystrCommentOfCN("删除"));
        }

        [Fact]
        public void LookupsWhileAnotherThreadSetsTheFlag()
        {
            bool done = false;
            // Flag 7 reads the same as English, so every lookup still expects English while the
            // flag keeps being set and the caches emptied.
            Thread setter = new Thread(() => { while (!done) Lang.languageflag = 7; });
            setter.Start();
            try
            {
                for (int i = 0; i < 200000; i++)
                {
                    Assert.Equal("Delete", Lang.ReadResxBystrKey("Delete"));
                    Assert.Equal("Delete", Lang.ReadResxBystrCommentOfCN("删除"));
                }
            }
            finally
            {
                // done is set and the setter joined in finally, so the thread stops even when an
                // assert fails.
                done = true;
                setter.Join();
            }
        }

        [Fact]
        public void MissingKeyAndWordingGiveMarkerTexts()
        {
            Assert.Equal("not find strKey=No_Such_Key", Lang.ReadResxBystrKey("No_Such_Key"));
            Assert.Equal("not find content", Lang.ReadResxBystrCommentOfCN("没有这个词"));
            // A wording that is not found gives an empty list rather than a marker.
            Assert.Empty(Lang.ReadListBystrCommentOfCN("没有这个词"));
        }

        [Fact]
        public void AddResxReplacesEntryWithSameKey()
        {
            // AppPath is reset here because R3 points it at a temp directory.
            ResxDemo.AppPath = Application.StartupPath;
            ResxDemo resx = new ResxDemo("English.resx");
            int count = resx.resxlist.Count;
            resx.AddResx(new Language { strKey = "Delete", strValue = "Remove" });
            Assert.Equal(count, resx.resxlist.Count);
            Assert.Equal("Remove", resx.ReadResx("Delete").strValue);
            // The replacing entry is moved to the end of the list, as the same object ReadResx
            // returns, so the count does not change.
            Assert.Same(resx.ReadResx("Delete"), resx.resxlist[count - 1]);
        }
    }
}

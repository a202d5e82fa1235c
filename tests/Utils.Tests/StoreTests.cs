/*
 * Exercises the JSON-file stores against fresh temp folders: SectionDB with its validation, ResDB,
 * MediaDB, GdUrlDB, HCTemplateDB, the two DjyXtrPd stores, UrlDB, ZdyUrlDB and
 * Web_Content_Json_DB. Most tests write through one instance and read back through a new one on
 * the same folder, so results come from the files rather than memory. The checks cover id
 * numbering, what Add returns, GetIndex, deletion, swapping with EditUpOrDown, replacement with
 * AddFullList, and Clear.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Utils;
using Xunit;

namespace Utils.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// Only the path is built; ImageTests creates the folder itself, while the stores here
        /// receive it uncreated.
        /// </summary>
        internal static string NewDir()
        {
            return Path.Combine(Path.GetTempPath(), "utils-tests-" + Guid.NewGuid().ToString("N"));
        }

        private static string Join<T>(IEnumerable<T> list, Func<T, object> field)
        {
            return string.Join(",", list.Select(field));
        }

        /// <summary>
        /// Leaves id unset so the store assigns it.
        /// </summary>
        private static SectionModel Section(string name, string type = "t")
        {
            return new SectionModel { SectionName = name, SectionType = type };
        }

        [Fact]
        public void SectionDB_StoresValidatedEntriesAndReadsThemBack()
        {
            string dir = NewDir();
            SectionDB db = new SectionDB(dir);
            SectionModel m = Section("https://www.example.com/a/b");
            // VailSection cuts the address back to scheme and host with a trailing slash.
            Assert.Null(db.VailSection(m));
            Assert.Equal("https://www.example.com/", m.SectionName);
            // Add returns 0 and then 1, while the ids read back are 1 and 2.
            Assert.Equal(0, db.Add(m));
            Assert.Equal(1, db.Add(Section("example.org")));

            List<SectionModel> back = new SectionDB(dir).GetAllList();
            Assert.Equal("1,2", Join(back, a => a.id));
            Assert.Equal("https://www.example.com/,example.org", Join(back, a => a.SectionName));
        }

        [Fact]
        public void SectionDB_VailSectionRejectsBadAndRepeatedNamesAndNormalisesTheRest()
        {
            SectionDB db = new SectionDB(NewDir());
            // Each rule has its own message: an empty name; a numeric address and the next host
            // share a second one; a name without a dot gets a third.
            Assert.Contains("必需填写名称！", db.VailSection(Section("")));
            Assert.Contains("不能保存数字和临时域名！", db.VailSection(Section("http://10.1.2.3/x")));
            Assert.Contains("不能保存数字和临时域名！", db.VailSection(Section("d111.cloudfront.net")));
            Assert.Contains("该字符串不是域名！", db.VailSection(Section("localhost")));
            string msg = db.VailSection(Section(""));
            // The message sits under a heading and a data line, separated by CRLF.
            Assert.StartsWith("增加数据错误!\r\n数据：\r\n错误信息：必需填写名称！", msg);

            SectionModel bare = Section("example.org/path");
            // A name without a scheme stays without one, another scheme is kept, and in both cases
            // the path is cut back to a trailing slash.
            Assert.Null(db.VailSection(bare));
            Assert.Equal("example.org/", bare.SectionName);
            SectionModel scheme = Section("ftp://files.example.net");
            Assert.Null(db.VailSection(scheme));
            Assert.Equal("ftp://files.example.net/", scheme.SectionName);

            db.Add(Section("https://www.example.com/"));
            // Once a www host is stored, another host of the same domain counts as already
            // present, so repeats are found by domain.
            Assert.Contains("该记录已存在！", db.VailSection(Section("http://news.example.com/x")));
            // Passing false lets the numeric address through.
            Assert.Null(db.VailSection(Section("1.2.3.4"), false));
        }

        [Fact]
        public void SectionDB_EditAddListDeleteAndClear()
        {
            string dir = NewDir();
            SectionDB db = new SectionDB(dir);
            db.Add(Section("a.com"));
            // AddList numbers new entries after the last id and ignores the given 40; GetIndex
            // then reports 3.
            db.AddList(new List<SectionModel> { new SectionModel { id = 40, SectionName = "b.com" }, Section("c.com") });
            Assert.Equal("1,2,3", Join(db.GetAllList(), a => a.id));
            Assert.Equal(3, db.GetIndex());

            // Edit finds the entry by id and replaces its other fields.
            db.Edit(new SectionModel { id = 2, SectionName = "b2.com", SectionType = "x", SectionRemarks = "r" });
            SectionModel edited = new SectionDB(dir).GetAllList()[1];
            Assert.Equal("2 b2.com x r", edited.id + " " + edited.SectionName + " " + edited.SectionType + " " + edited.SectionRemarks);

            // AddFullList replaces the contents with the list as given, keeping duplicate and
            // unordered ids, and Del(7) then removes both 7s.
            db.AddFullList(new List<SectionModel> { new SectionModel { id = 7, SectionName = "d.com", SectionType = "y" }, new SectionModel { id = 7, SectionName = "e.com", SectionType = "y" }, new SectionModel { id = 5, SectionName = "f.com", SectionType = "z" } });
            Assert.Equal("7,7,5", Join(db.GetAllList(), a => a.id));
            db.Del(7);
            Assert.Equal("f.com", Join(db.GetAllList(), a => a.SectionName));

            db.AddList(new List<SectionModel> { Section("g.com", "z"), Section("h.com", "y") });
            // DelSZ deletes by type and returns how many entries went, 0 when none match.
            Assert.Equal(2, db.DelSZ("z"));
            Assert.Equal(0, db.DelSZ("none"));
            Assert.Equal("h.com", Join(db.GetAllList(), a => a.SectionName));
            db.Clear();
            // Clear empties the file and resets GetIndex to 0.
            Assert.Empty(new SectionDB(dir).GetAllList());
            Assert.Equal(0, db.GetIndex());
        }

        [Fact]
        public void SectionDB_ListsByTypeLeaveOutExtensionEntriesWhenUnfiltered()
        {
            SectionDB db = new SectionDB(NewDir());
            db.AddList(new List<SectionModel> { Section("a.com", "普通"), Section("b.com", "扩展-甲"), Section("c.com", "普通"), Section("d.com", "扩展-乙") });

            // Unfiltered GetRndList leaves out both 扩展 types, and its order is not relied on,
            // hence the OrderBy; given a type, it returns just that type.
            Assert.Equal("a.com,c.com", Join(db.GetRndList().OrderBy(a => a.id), a => a.SectionName));
            Assert.Equal("b.com", Join(db.GetRndList("扩展-甲"), a => a.SectionName));
            Assert.Equal("a.com,c.com", Join(db.GetListByFilter("普通"), a => a.SectionName));
            Assert.Equal("d.com", Join(db.GetAllKuoZhanList("扩展-乙"), a => a.SectionName));
            // The prefix argument makes no difference with these entries.
            Assert.Equal("d.com", Join(db.GetAllKuoZhanWithPrefixList("扩展-乙", "ignored"), a => a.SectionName));
            // isJdExist matches name and type together.
            Assert.True(db.isJdExist("b.com", "扩展-甲"));
            Assert.False(db.isJdExist("b.com", "普通"));
        }

        [Fact]
        public void ResDB_KeepsOneFilePerIndex()
        {
            string dir = NewDir();
            // The index picks the file, res1.JsonDB for 1, so a store with index 2 sees none of
            // these entries.
            ResDB db = new ResDB(dir, 1);
            Assert.Equal(0, db.Add(new ResModel { ResName = "a" }));
            Assert.Equal(1, db.Add(new ResModel { ResName = "b" }));
            // AddList numbers c as 3, not 9.
            db.AddList(new List<ResModel> { new ResModel { id = 9, ResName = "c" } });
            db.Del(2);
            // After id 2 is deleted, swapping 3 and 1 trades the names while the ids stay in
            // order, giving "1 c,3 a".
            db.EditUpOrDown(3, 1);

            List<ResModel> back = new ResDB(dir, 1).GetAllList();
            Assert.Equal("1 c,3 a", Join(back, a => a.id + " " + a.ResName));
            // GetIndex stays 3 with two entries left, so it follows the last id rather than the
            // count.
            Assert.Equal(3, new ResDB(dir, 1).GetIndex());
            ResDB other = new ResDB(dir, 2);
            Assert.Empty(other.GetAllList());
            // The path overload reads any file of the same shape.
            Assert.Equal("c,a", Join(other.GetAllList(dir + "\\res1.JsonDB"), a => a.ResName));

            db.AddFullList(new List<ResModel> { new ResModel { id = 5 }, new ResModel { id = 5 } });
            // Del removes both entries with id 5.
            db.Del(5);
            Assert.Empty(db.GetAllList());
            db.Add(new ResModel());
            db.Clear();
            Assert.Empty(new ResDB(dir, 1).GetAllList());
        }

        [Fact]
        public void MediaDB_AddsSwapsDeletesAndClears()
        {
            string dir = NewDir();
            MediaDB db = new MediaDB(dir);
            // Same numbering, swap and delete behaviour as ResDB, with one file per folder.
            Assert.Equal(0, db.Add(new MediaModel { MediaName = "a" }));
            db.AddList(new List<MediaModel> { new MediaModel { MediaName = "b" }, new MediaModel { MediaName = "c" } });
            db.Del(2);
            db.EditUpOrDown(3, 1);
            Assert.Equal("1 c,3 a", Join(new MediaDB(dir).GetAllList(), a => a.id + " " + a.MediaName));
            Assert.Equal(3, db.GetIndex());

            db.AddFullList(new List<MediaModel> { new MediaModel { id = 8, MediaName = "d" } });
            Assert.Equal("8 d", Join(db.GetAllList(), a => a.id + " " + a.MediaName));
            db.Clear();
            Assert.Empty(new MediaDB(dir).GetAllList());
        }

        [Fact]
        public void GdUrlDB_AddsSwapsDeletesAndClears()
        {
            string dir = NewDir();
            GdUrlDB db = new GdUrlDB(dir);
            Assert.Equal(0, db.Add(new GdUrlModel { _GdName = "a" }));
            db.AddList(new List<GdUrlModel> { new GdUrlModel { _GdName = "b" }, new GdUrlModel { _GdName = "c" } });
            db.Del(2);
            db.EditUpOrDown(3, 1);
            Assert.Equal("1 c,3 a", Join(new GdUrlDB(dir).GetAllList(), a => a._id + " " + a._GdName));
            Assert.Equal(3, db.GetIndex());

            db.AddFullList(new List<GdUrlModel> { new GdUrlModel { _id = 8, _GdName = "d" } });
            Assert.Equal("8 d", Join(db.GetAllList(), a => a._id + " " + a._GdName));
            db.Clear();
            Assert.Empty(new GdUrlDB(dir).GetAllList());
        }

        [Fact]
        public void HCTemplateDB_UpdatesTheLastRecordWithTheFileName()
        {
            string dir = NewDir();
            HCTemplateDB db = new HCTemplateDB(dir);
            Assert.Equal(0, db.Add(new HCTemplateModel { _fileName = "a.png" }));
            db.AddList(new List<HCTemplateModel> { new HCTemplateModel { _fileName = "b.png" }, new HCTemplateModel { _fileName = "b.png" } });
            // Update writes the eight values only into the last record named b.png; the earlier
            // b.png and a.png stay empty, giving ",,23456789".
            db.Update("b.png", "2", "3", "4", "5", "6", "7", "8", "9");

            List<HCTemplateModel> back = new HCTemplateDB(dir).GetAllList();
            Assert.Equal("1,2,3", Join(back, a => a.id));
            Assert.Equal(",,23456789", Join(back, a => a._hangshu + a._lieshu + a._juli + a._juli_V + a._yebianju_T + a._yebianju_D + a._yebianju_L + a._yebianju_R));
            Assert.Equal(3, db.GetIndex());

            db.Del(2);
            // Deleting leaves ids 1 and 3 unchanged.
            Assert.Equal("1,3", Join(db.GetAllList(), a => a.id));
            db.AddFullList(new List<HCTemplateModel> { new HCTemplateModel { id = 6, _fileName = "c.png" } });
            Assert.Equal("6", Join(db.GetAllList(), a => a.id));
            db.Clear();
            Assert.Empty(new HCTemplateDB(dir).GetAllList());
        }

        [Fact]
        public void DjyXtrPdSectionDB_AddsSwapsDeletesAndClears()
        {
            string dir = NewDir();
            DjyXtrPdSectionDB db = new DjyXtrPdSectionDB(dir);
            // These stores return 1 from the first Add, where the stores above return 0.
            Assert.Equal(1, db.Add(new DjyXtrPdSectionModel { _SectionName = "a" }));
            db.AddList(new List<DjyXtrPdSectionModel> { new DjyXtrPdSectionModel { _SectionName = "b" }, new DjyXtrPdSectionModel { _SectionName = "c" } });
            db.Del(2);
            db.EditUpOrDown(3, 1);
            Assert.Equal("1 c,3 a", Join(new DjyXtrPdSectionDB(dir).GetAllList(), a => a._id + " " + a._SectionName));
            Assert.Equal(3, db.GetIndex());

            db.AddFullList(new List<DjyXtrPdSectionModel> { new DjyXtrPdSectionModel { _id = 8, _SectionName = "d" } });
            Assert.Equal("8 d", Join(db.GetAllList(), a => a._id + " " + a._SectionName));
            db.Clear();
            Assert.Empty(new DjyXtrPdSectionDB(dir).GetAllList());
        }

        [Fact]
        public void DjyXtrPdUrlDB_AddsSwapsDeletesAndReadsAnotherFile()
        {
            string dir = NewDir();
            DjyXtrPdUrlDB db = new DjyXtrPdUrlDB(dir);
            Assert.Equal(1, db.Add(new DjyXtrPdUrlModel { _Name = "a" }));
            db.AddList(new List<DjyXtrPdUrlModel> { new DjyXtrPdUrlModel { _Name = "b" }, new DjyXtrPdUrlModel { _Name = "c" } });
            db.Del(2);
            db.EditUpOrDown(3, 1);
            Assert.Equal("1 c,3 a", Join(new DjyXtrPdUrlDB(dir).GetAllList(), a => a._id + " " + a._Name));
            Assert.Equal(3, db.GetIndex());

            string otherDir = NewDir();
            DjyXtrPdUrlDB other = new DjyXtrPdUrlDB(otherDir);
            other.AddFullList(new List<DjyXtrPdUrlModel> { new DjyXtrPdUrlModel { _id = 8, _Name = "d" } });
            // A store in another folder writes the file that the first store reads through the
            // path overload.
            Assert.Equal("8 d", Join(db.GetAllList(otherDir + "\\DjyXtrPdUrl.JsonDB"), a => a._id + " " + a._Name));
            db.Clear();
            Assert.Empty(new DjyXtrPdUrlDB(dir).GetAllList());
        }

        [Fact]
        public void UrlDB_KeepsHistoryAndDeletesOnlyOneMatch()
        {
            string dir = NewDir();
            UrlDB db = new UrlDB(dir);
            // UrlDB's Add also starts at 1, and the Date survives the trip through the file.
            Assert.Equal(1, db.Add(new HistoryRecord { Url = "http://a/", Date = new DateTime(2026, 1, 2) }));
            db.AddList(new List<HistoryRecord> { new HistoryRecord { Url = "http://b/" }, new HistoryRecord { Url = "http://c/" } });
            List<HistoryRecord> back = new UrlDB(dir).GetAllList();
            Assert.Equal("1 http://a/,2 http://b/,3 http://c/", Join(back, a => a.id + " " + a.Url));
            Assert.Equal(new DateTime(2026, 1, 2), back[0].Date);
            Assert.Equal(3, db.GetIndex());

            // Writing the file directly puts two entries with id 4 in place; Del removes just one
            // of them, y, and leaves x.
            UtilsTools.WriteTxtFile(dir + "\\hr.JsonDB", "[{\"id\":4,\"Url\":\"x\"},{\"id\":4,\"Url\":\"y\"}]");
            db.Del(4);
            Assert.Equal("x", Join(db.GetAllList(), a => a.Url));
            db.Clear();
            Assert.Empty(new UrlDB(dir).GetAllList());
        }

        [Fact]
        public void ZdyUrlDB_AddsDeletesAndReadsAnotherFile()
        {
            string dir = NewDir();
            ZdyUrlDB db = new ZdyUrlDB(dir);
            Assert.Equal(1, db.Add(new ZdyUrlModel { _ZdyUrlName = "a" }));
            db.AddList(new List<ZdyUrlModel> { new ZdyUrlModel { _ZdyUrlName = "b" }, new ZdyUrlModel { _ZdyUrlName = "c" } });
            // Deleting id 2 leaves ids 1 and 3, and GetIndex still reports 3.
            db.Del(2);
            Assert.Equal("1 a,3 c", Join(new ZdyUrlDB(dir).GetAllList(), a => a._id + " " + a._ZdyUrlName));
            Assert.Equal(3, db.GetIndex());

            string otherDir = NewDir();
            new ZdyUrlDB(otherDir).AddFullList(new List<ZdyUrlModel> { new ZdyUrlModel { _id = 8, _ZdyUrlName = "d" } });
            Assert.Equal("8 d", Join(db.GetAllList(otherDir + "\\ZdyUrl.JsonDB"), a => a._id + " " + a._ZdyUrlName));
            db.Clear();
            Assert.Empty(new ZdyUrlDB(dir).GetAllList());
        }

        [Fact]
        public void Web_Content_Json_DB_WritesTheSampleAsJsonpAndReplacesIt()
        {
            string dir = NewDir();
            Directory.CreateDirectory(dir);
            string old = Environment.CurrentDirectory;
            // Web_Content_Json_DB works under the current directory, so the test switches to the
            // temp folder and restores the old one in finally.
            Environment.CurrentDirectory = dir;
            try
            {
                // A new store writes a sample content.json, wrapped as a jsonpCallback call, into
                // a fixed subfolder.
                Web_Content_Json_DB db = new Web_Content_Json_DB();
                string file = Path.Combine(dir, "神州明见web版长效翻墙html网页", "bak", "content.json");
                string text = File.ReadAllText(file);
                Assert.StartsWith("jsonpCallback([", text);
                Assert.EndsWith("]);", text);
                List<Web_Content_Json_Model> sample = db.GetAllList();
                Assert.Equal("大栏目标题1,大栏目标题2", Join(sample, a => a.title));
                Assert.Equal("http://任意视频网址,本地网页文件名", Join(sample[1].list, a => a.url));

                // AddFullList replaces the sample, and a new instance reads back only this entry
                // with its nested list.
                db.AddFullList(new List<Web_Content_Json_Model> { new Web_Content_Json_Model { title = "t", css = "c", list = new List<Web_Content_Json_List_Model> { new Web_Content_Json_List_Model { title = "l", url = "u" } } } });
                List<Web_Content_Json_Model> back = new Web_Content_Json_DB().GetAllList();
                Assert.Equal("t c l u", back[0].title + " " + back[0].css + " " + back[0].list[0].title + " " + back[0].list[0].url);
                Assert.Single(back);
            }
            finally
            {
                Environment.CurrentDirectory = old;
            }
        }
    }
}

/*
 * Stores DjyXtrPdSectionModel records as one JSON array in a text file, and every operation reads
 * or rewrites the whole file. The constructor builds the full path and makes sure the folder and
 * file exist. Each change loads the list through GetAllList, edits it in memory, serialises it
 * with Json.NET and writes it back with UtilsTools.WriteTxtFile. New ids come from GetIndex as the
 * current maximum plus one. Add and EditUpOrDown re-sort by id before writing.
 */
using System.Collections.Generic;

using System.IO;
using Newtonsoft.Json;
using System;

namespace Utils
{
    /// <summary>
    /// 电教鱼协同研判情报警示数据库操作
    /// </summary>
    public class DjyXtrPdSectionDB
    {
        /// <summary>
        /// Holds only the file name, with a leading backslash, until the constructor prepends the
        /// folder by plain string concatenation; for example "D:\db" becomes
        /// "D:\db\DjyXtrPdSection.JsonDB".
        /// </summary>
        private string DBFile = "\\DjyXtrPdSection.JsonDB";
        public DjyXtrPdSectionDB(string dbPath)
        {
            if (!Directory.Exists(dbPath))
            {
                Directory.CreateDirectory(dbPath);
            }
            DBFile = dbPath + DBFile;
            if (!File.Exists(DBFile))
            {
                // The writer from CreateText is closed at once, so an empty file exists and is not
                // held open; GetAllList later reads an empty file as an empty list.
                File.CreateText(DBFile).Close();
            }
        }



        /// <summary>
        /// 增
        /// </summary>
        /// <param name="m"></param>
        /// <returns>返回ID号</returns>
        public int Add(DjyXtrPdSectionModel m)
        {
            // The new id is the current maximum plus 1, and that id is returned.
            int ix = GetIndex();
            // GetIndex reads the file itself, so Add reads it twice; with stored ids 1, 2 and 5
            // the new id is 6, and gaps left by deletes are never reused.
            m._id = ix + 1;
            //获取数据库全部数据
            List<DjyXtrPdSectionModel> ml = new List<DjyXtrPdSectionModel>();
            ml = GetAllList();
            ml.Add(m);
            //按索引排序
            ml.Sort(
              delegate (DjyXtrPdSectionModel a, DjyXtrPdSectionModel b)
              {
                  // Keeps the file in ascending id order; the new record has the largest id, so it
                  // ends up last.
                  return a._id.CompareTo(b._id);
              }
            );
            string json = null;
            json = JsonConvert.SerializeObject(ml);
            //写文本数据库
            UtilsTools.WriteTxtFile(DBFile, json);
            // The same id has also been written into the caller's object, which this method
            // changes in place.
            return m._id;
        }


        /// <summary>
        /// 增加一个清单
        /// </summary>
        /// <param name="lhr"></param>
        public void AddList(List<DjyXtrPdSectionModel> lhr)
        {
            //取当前最大ID号
            List<DjyXtrPdSectionModel> ml = new List<DjyXtrPdSectionModel>();
            ml = GetAllList();
            int ix = GetIndex();
            //更新ID号
            foreach (DjyXtrPdSectionModel m in lhr)
            {
                // Items get consecutive ids after the stored maximum: with maximum 4 and three
                // items, they get 5, 6 and 7. They are appended without sorting, so an ascending
                // file stays ascending.
                ix += 1;
                m._id = ix;
                ml.Add(m);
            }
            //格式转换
            string json = null;
            json = JsonConvert.SerializeObject(ml);
            //写入文本数据库
            UtilsTools.WriteTxtFile(DBFile, json);
        }


        /// <summary>
        /// 增加一个完整的清单
        /// </summary>
        /// <param name="lhr"></param>
        public void AddFullList(List<DjyXtrPdSectionModel> lhr)
        {
            //格式转换
            string json = null;
            // Replaces the file with the list exactly as given; ids are neither assigned nor
            // checked, so their order and uniqueness depend on the caller.
            json = JsonConvert.SerializeObject(lhr);
            //写入文本数据库
            UtilsTools.WriteTxtFile(DBFile, json);
        }



        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        public void Del(int id)
        {
            List<DjyXtrPdSectionModel> djyxtremodel = new List<DjyXtrPdSectionModel>();
            djyxtremodel = GetAllList();
            if (djyxtremodel == null)
            {
                djyxtremodel = new List<DjyXtrPdSectionModel>();
            }

            // Walking from the end lets records be removed without skipping the one that shifts
            // into a freed slot; every record with a matching id goes, and an unknown id rewrites
            // the file unchanged.
            for (int i = djyxtremodel.Count - 1; i >= 0; i--)
            {
                if (djyxtremodel[i]._id == id)
                {
                    djyxtremodel.Remove(djyxtremodel[i]);
                }
            }
            //格式转换
            string json = null;
            json = JsonConvert.SerializeObject(djyxtremodel);
            //写入文本数据库
            UtilsTools.WriteTxtFile(DBFile, json);
        }


        /// <summary>
        /// 清空文本数据库
        /// </summary>
        public void Clear()
        {
            // An empty file reads back as an empty list, so the next Add returns id 1.
            UtilsTools.WriteTxtFile(DBFile, "");
        }
        /// <summary>
        /// 查所有记录
        /// </summary>
        /// <returns></returns>
        public List<DjyXtrPdSectionModel> GetAllList()
        {
            List<DjyXtrPdSectionModel> djyxtremodel = new List<DjyXtrPdSectionModel>();
            //格式转换
            djyxtremodel = JsonConvert.DeserializeObject<List<DjyXtrPdSectionModel>>(UtilsTools.ReadTxtFile(DBFile));
            // 如果转换后为 null 则初始化。
            if (djyxtremodel == null)
            {
                djyxtremodel = new List<DjyXtrPdSectionModel>();
            }

            //注意记录为ID号升序排列
            return djyxtremodel;
        }
        /// <summary>
        /// 取记录中最大ID号
        /// </summary>
        /// <param name="ml"></param>
        /// <returns></returns>
        public int GetIndex(List<DjyXtrPdSectionModel> ml)
        {
            // A null or empty list gives 0, so the first record gets id 1; ids of 0 or below never
            // raise the result.
            if (ml == null) return 0;
            int i = 0;
            for (int j = 0; j < ml.Count; j++)
            {
                if (ml[j]._id > i)
                {
                    i = ml[j]._id;
                }
            }
            return i;
        }


        /// <summary>
        /// 取记录中最大ID号
        /// </summary>
        /// <returns></returns>
        public int GetIndex()
        {
            List<DjyXtrPdSectionModel> ml = new List<DjyXtrPdSectionModel>();
            ml = GetAllList();
            return GetIndex(ml);
        }
        /// <summary>
        /// 上下交换
        /// </summary>
        public void EditUpOrDown(int id_need_up, int id_need_down)
        {
            List<DjyXtrPdSectionModel> ml = new List<DjyXtrPdSectionModel>();
            ml = GetAllList();
            // Swaps the ids of two records through the temporary id 66666, so that one record is
            // not matched twice. For example, up=3 and down=2: record 2 becomes 66666, record 3
            // becomes 2, then the 66666 record becomes 3. Each loop stops at its first match.
            foreach (DjyXtrPdSectionModel a in ml)
            {
                if (a._id == id_need_down)
                {
                    a._id = 66666;
                    break;
                }
            }
            foreach (DjyXtrPdSectionModel a in ml)
            {
                if (a._id == id_need_up)
                {
                    a._id = id_need_down;
                    break;
                }
            }
            foreach (DjyXtrPdSectionModel a in ml)
            {
                if (a._id == 66666)
                {
                    a._id = id_need_up;
                    break;
                }
            }
            // Sorting after the swap moves the two records into each other's positions in the
            // file, which is how the up/down move becomes visible.
            ml.Sort(
            delegate (DjyXtrPdSectionModel a, DjyXtrPdSectionModel b)
            {
                return a._id.CompareTo(b._id);
            }
            );
            string json = null;
            json = JsonConvert.SerializeObject(ml);
            UtilsTools.WriteTxtFile(DBFile, json);
        }
    }
}

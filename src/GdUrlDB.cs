/*
 * Keeps GdUrlModel records as a single JSON array in GdUrl.JsonDB, creating the folder and an
 * empty file when they are missing. Each change loads the whole array through GetAllList, edits it
 * in memory and writes the full serialized array back. The instance holds only the file path
 * between calls. New ids come from GetIndex, which scans for the largest stored _id, and
 * EditUpOrDown reorders records by exchanging two ids and re-sorting.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Utils
{
    /// <summary>
    /// 高度模板数据库
    /// </summary>
    public class GdUrlDB
    {
        /// <summary>
        /// 数据库文件名
        /// </summary>
        private string DBFile = @"\GdUrl.JsonDB";

        /// <summary>
        /// 构造方法
        /// </summary>
        public GdUrlDB(string dbPath)
        {
            if (!System.IO.Directory.Exists(dbPath))//文件夹是否存在 
            {
                System.IO.Directory.CreateDirectory(dbPath);
            }
            DBFile = dbPath + DBFile;
            if (!System.IO.File.Exists(DBFile))//文件是否存在 
            {
                // The empty file created here deserializes to null, which GetAllList turns into an
                // empty list, so reads work before anything is saved.
                System.IO.File.CreateText(DBFile).Close();
            }
        }



        /// <summary>
        /// 添加项
        /// </summary>
        public int Add(GdUrlModel m)
        {
            // The new record gets one more than the current highest _id, e.g. highest 7 gives 8;
            // the method returns 7, the value before the increment, not the id just assigned.
            int index = GetIndex();
            m._id = index + 1;
            List<GdUrlModel> ml = new List<GdUrlModel>();
            ml = GetAllList();
            ml.Add(m);
            // Re-sorting by _id keeps the saved array in id order after the append.
            ml.Sort(new Comparison<GdUrlModel>((a, b) => a._id.CompareTo(b._id)));
            string jsonval = null;
            jsonval = Newtonsoft.Json.JsonConvert.SerializeObject(ml);
            UtilsTools.WriteTxtFile(DBFile, jsonval);

            return (index);
        }

        /// <summary>
        /// 添加列表
        /// </summary>
        public void AddList(List<GdUrlModel> lhr)
        {
            List<GdUrlModel> ml = new List<GdUrlModel>();
            ml = GetAllList();
            int index = GetIndex();
            // Ids continue from the stored maximum in input order, e.g. maximum 5 and two items
            // gives 6 and 7; the caller's objects are changed in place and the combined list is
            // not re-sorted.
            foreach (var a in lhr)
            {
                index += 1;
                a._id = index;
                ml.Add(a);
            }
            string jsonval = null;
            jsonval = Newtonsoft.Json.JsonConvert.SerializeObject(ml);
            UtilsTools.WriteTxtFile(DBFile, jsonval);
        }

        /// <summary>
        /// 添加列表
        /// </summary>
        public void AddFullList(List<GdUrlModel> lhr)
        {
            // Replaces the entire stored array with lhr exactly as given, without assigning or
            // checking ids.
            string jsonval = null;
            jsonval = Newtonsoft.Json.JsonConvert.SerializeObject(lhr);
            UtilsTools.WriteTxtFile(DBFile, jsonval);
        }

        /// <summary>
        /// 删除项
        /// </summary>
        public void Del(int id)
        {
            List<GdUrlModel> ml = GetAllList();
            if (ml == null)
            {
                ml = new List<GdUrlModel>();
            }
            // Walking from the end means a removal never shifts an element that is still to be
            // visited; every record carrying this _id is removed.
            for (int i = ml.Count - 1; i >= 0; i--)
            {
                if (ml[i]._id == id)
                {
                    ml.Remove(ml[i]);
                }
            }
            string jsonval = null;
            jsonval = Newtonsoft.Json.JsonConvert.SerializeObject(ml);
            UtilsTools.WriteTxtFile(DBFile, jsonval);
        }
        /// <summary>
        /// 清空数据库
        /// </summary>
        public void Clear()
        {
            // An empty file reads back as an empty list through the null fallback in GetAllList.
            UtilsTools.WriteTxtFile(DBFile, "");
        }







        /// <summary>
        /// 获得所有项
        /// </summary>
        public List<GdUrlModel> GetAllList()
        {
            List<GdUrlModel> ml = new List<GdUrlModel>();
            ml = Newtonsoft.Json.JsonConvert.DeserializeObject<List<GdUrlModel>>(UtilsTools.ReadTxtFile(DBFile));
            // A null result, as from an empty file, becomes an empty list, so callers never
            // receive null.
            if (ml == null)
            {
                ml = new List<GdUrlModel>();
            }

            return (ml);
        }

        /// <summary>
        /// Returns the largest _id, or 0 for a null or empty list or when no id is positive; e.g.
        /// ids 3, 7, 5 give 7.
        /// </summary>
        public int GetIndex(List<GdUrlModel> ml)
        {
            if (ml == null)
            {
                return (0);
            }
            int index = 0;
            for (int i = 0; i < ml.Count; i++)
            {
                if (ml[i]._id > index)
                {
                    index = ml[i]._id;
                }
            }
            return index;

        }


        /// <summary>
        /// Reads and parses the file on every call, so Add reads the file twice.
        /// </summary>
        public int GetIndex()
        {
            List<GdUrlModel> ml = new List<GdUrlModel>();
            ml = GetAllList();
            return (GetIndex(ml));
        }



        /// <summary>
        /// Swaps the _id values of two records, then sorts so they trade places. Trace with up=4,
        /// down=3: the record with 3 is parked at 66666, the record with 4 takes 3, and the parked
        /// record takes 4. If only one of the two ids exists, that record simply ends up with the
        /// other id.
        /// </summary>
        public void EditUpOrDown(int id_need_up, int id_need_down)
        {
            List<GdUrlModel> ml = new List<GdUrlModel>();
            ml = GetAllList();
            foreach (var a in ml)
            {
                if (a._id == id_need_down)
                {
                    a._id = 66666;
                    break;
                }
            }
            foreach (var a in ml)
            {
                if (a._id == id_need_up)
                {
                    a._id = id_need_down;
                    break;
                }
            }
            foreach (var a in ml)
            {
                if (a._id == 66666)
                {
                    a._id = id_need_up;
                    break;
                }
            }
            // Sorting turns the exchanged ids into exchanged positions in the saved array.
            ml.Sort(new Comparison<GdUrlModel>((a, b) => a._id.CompareTo(b._id)));
            string jsonval = null;
            jsonval = Newtonsoft.Json.JsonConvert.SerializeObject(ml);

            UtilsTools.WriteTxtFile(DBFile, jsonval);
        }
    }
}

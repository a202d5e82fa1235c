/*
 * Stores MediaModel records as one JSON array in Media.JsonDB, creating the folder and an empty
 * file if absent. Mutations follow a read-modify-write cycle: load everything through GetAllList,
 * change the in-memory list, and serialize the whole list back. GetIndex supplies the highest id
 * for numbering new entries, and EditUpOrDown moves a record by swapping ids and sorting.
 * GetAllList can also parse another file path without switching the store.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Utils
{
    /// <summary>
    /// 资源数据库
    /// </summary>
    public class MediaDB
    {
        /// <summary>
        /// 数据库文件名
        /// </summary>
        private string DBFile = @"\Media.JsonDB";

        /// <summary>
        /// 构造方法
        /// </summary>
        public MediaDB(string dbPath)
        {

            if (!System.IO.Directory.Exists(dbPath))//文件夹是否存在 
            {
                System.IO.Directory.CreateDirectory(dbPath);
            }
            DBFile = dbPath + DBFile;
            if (!System.IO.File.Exists(DBFile))//文件是否存在 
            {
                // Starting with an empty file is enough, since GetAllList maps its null parse
                // result to an empty list.
                System.IO.File.CreateText(DBFile).Close();
            }


        }

        public int Add(MediaModel m)
        {
            // Assigns one past the highest id, e.g. highest 10 gives 11, and returns 10, the
            // highest id before the addition.
            int index = GetIndex();
            m.id = index + 1;
            List<MediaModel> ml = new List<MediaModel>();
            ml = GetAllList();
            ml.Add(m);
            // Keeps the persisted array sorted by id after appending.
            ml.Sort(new Comparison<MediaModel>((a, b) => a.id.CompareTo(b.id)));
            string jsonval = null;
            jsonval = Newtonsoft.Json.JsonConvert.SerializeObject(ml);
            UtilsTools.WriteTxtFile(DBFile, jsonval);
            return (index);
        }

        /// <summary>
        /// 添加列表
        /// </summary>
        public void AddList(List<MediaModel> lhr)
        {
            List<MediaModel> ml = new List<MediaModel>();
            ml = GetAllList();
            int index = GetIndex();
            foreach (var a in lhr)
            {
                // Numbering continues from the stored maximum in the order of lhr, e.g. maximum 4
                // and two items gives 5 and 6; ids are written into the caller's objects and the
                // result is not sorted.
                index += 1;
                a.id = index;
                ml.Add(a);
            }
            string jsonval = null;
            jsonval = Newtonsoft.Json.JsonConvert.SerializeObject(ml);
            UtilsTools.WriteTxtFile(DBFile, jsonval);
        }

        /// <summary>
        /// 添加列表
        /// </summary>
        public void AddFullList(List<MediaModel> lhr)
        {
            string jsonval = null;
            // Replaces the stored array wholesale with lhr, ids and order untouched.
            jsonval = Newtonsoft.Json.JsonConvert.SerializeObject(lhr);
            UtilsTools.WriteTxtFile(DBFile, jsonval);
        }

        /// <summary>
        /// 删除项
        /// </summary>
        public void Del(int id)
        {
            List<MediaModel> ml = GetAllList();
            if (ml == null)
            {
                ml = new List<MediaModel>();
            }
            // Iterating backwards keeps removals from skipping entries; every record with the
            // given id is removed.
            for (int i = ml.Count - 1; i >= 0; i--)
            {
                if (ml[i].id == id)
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
            // Empties the file; later reads yield an empty list.
            UtilsTools.WriteTxtFile(DBFile, "");
        }

        /// <summary>
        /// 获得所有项
        /// </summary>
        public List<MediaModel> GetAllList(string filename = null)
        {
            List<MediaModel> ml = new List<MediaModel>();
            // A non-null filename parses that path instead of DBFile, without changing DBFile.
            // Every method in this class calls it without an argument, so all writes stay on
            // DBFile.
            if (filename != null)
                ml = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MediaModel>>(UtilsTools.ReadTxtFile(filename));
            else
                ml = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MediaModel>>(UtilsTools.ReadTxtFile(DBFile));
            // Null from an empty file becomes an empty list, so callers never receive null.
            if (ml == null)
            {
                ml = new List<MediaModel>();
            }

            return (ml);
        }

        /// <summary>
        /// Highest id present, or 0 for null, empty or all non-positive ids; e.g. ids 1, 6, 2 give
        /// 6.
        /// </summary>
        public int GetIndex(List<MediaModel> ml)
        {
            if (ml == null)
            {
                return (0);
            }
            int index = 0;
            for (int i = 0; i < ml.Count; i++)
            {
                if (ml[i].id > index)
                {
                    index = ml[i].id;
                }
            }
            return index;

        }


        public int GetIndex()
        {
            List<MediaModel> ml = new List<MediaModel>();
            ml = GetAllList();
            return (GetIndex(ml));
        }

        /// <summary>
        /// Exchanges the ids of two records and re-sorts so their positions swap. With up=6 and
        /// down=5: the record with 5 is parked at 66666, 6 becomes 5, and the parked record becomes
        /// 6. If only one id is present, that record just takes the other id.
        /// </summary>
        public void EditUpOrDown(int id_need_up, int id_need_down)
        {
            List<MediaModel> ml = new List<MediaModel>();
            ml = GetAllList();
            foreach (var a in ml)
            {
                if (a.id == id_need_down)
                {
                    a.id = 66666;
                    break;
                }
            }
            foreach (var a in ml)
            {
                if (a.id == id_need_up)
                {
                    a.id = id_need_down;
                    break;
                }
            }
            foreach (var a in ml)
            {
                if (a.id == 66666)
                {
                    a.id = id_need_up;
                    break;
                }
            }
            // The sort converts the id exchange into an exchange of positions in the saved file.
            ml.Sort(new Comparison<MediaModel>((a, b) => a.id.CompareTo(b.id)));
            string jsonval = null;
            jsonval = Newtonsoft.Json.JsonConvert.SerializeObject(ml);

            UtilsTools.WriteTxtFile(DBFile, jsonval);
        }
    }
}

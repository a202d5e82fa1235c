/*
 * Stores DjyXtrPdUrlModel records as one JSON array in a text file in the same way as the section
 * store. The constructor prepares the folder and file, and each change reads the whole list, edits
 * it and writes it back with Json.NET and UtilsTools. Ids are the stored maximum plus one. Unlike
 * the section store, GetAllList can also read another file of the same format.
 */
using System.Collections.Generic;

using System.IO;
using Newtonsoft.Json;
using System;

namespace Utils
{
    /// <summary>
    /// 网址首页连接数据库操作
    /// </summary>
    public class DjyXtrPdUrlDB
    {
        /// <summary>
        /// The folder is prepended by concatenation in the constructor, so after construction this
        /// is the full path, for example "D:\db\DjyXtrPdUrl.JsonDB".
        /// </summary>
        private string DBFile = "\\DjyXtrPdUrl.JsonDB";
        public DjyXtrPdUrlDB(string dbPath)
        {
            if (!Directory.Exists(dbPath))
            {
                Directory.CreateDirectory(dbPath);
            }
            DBFile = dbPath + DBFile;
            if (!File.Exists(DBFile))
            {
                // Closing the writer at once leaves an empty file that is not held open;
                // GetAllList turns the resulting empty read into an empty list.
                File.CreateText(DBFile).Close();
            }
        }



        /// <summary>
        /// 增
        /// </summary>
        /// <param name="m"></param>
        /// <returns>返回ID号</returns>
        public int Add(DjyXtrPdUrlModel m)
        {
            // The new id is the current maximum plus 1, and that id is returned.
            int ix = GetIndex();
            // With stored ids 2 and 7 the new record gets 8; ids freed by Del are not reused.
            m._id = ix + 1;
            //获取数据库全部数据
            List<DjyXtrPdUrlModel> ml = new List<DjyXtrPdUrlModel>();
            ml = GetAllList();
            ml.Add(m);
            //按索引排序
            ml.Sort(
              delegate (DjyXtrPdUrlModel a, DjyXtrPdUrlModel b)
              {
                  // Sorting by id keeps the file in ascending order; the new id is the largest, so
                  // the record goes last.
                  return a._id.CompareTo(b._id);
              }
            );
            string json = null;
            json = JsonConvert.SerializeObject(ml);
            //写文本数据库
            UtilsTools.WriteTxtFile(DBFile, json);
            // The id is also set on the caller's object.
            return m._id;
        }


        /// <summary>
        /// 增加一个清单
        /// </summary>
        /// <param name="lhr"></param>
        public void AddList(List<DjyXtrPdUrlModel> lhr)
        {
            //取当前最大ID号
            List<DjyXtrPdUrlModel> ml = new List<DjyXtrPdUrlModel>();
            ml = GetAllList();
            int ix = GetIndex();
            //更新ID号
            foreach (DjyXtrPdUrlModel m in lhr)
            {
                // Consecutive ids follow the stored maximum (maximum 3 and two items give 4 and
                // 5); the caller's objects are changed, and nothing is sorted because the new ids
                // are all larger.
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
        public void AddFullList(List<DjyXtrPdUrlModel> lhr)
        {
            //格式转换
            string json = null;
            // Overwrites the file with exactly this list, without assigning, checking or sorting
            // ids.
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
            List<DjyXtrPdUrlModel> djyxtremodel = new List<DjyXtrPdUrlModel>();
            djyxtremodel = GetAllList();
            if (djyxtremodel == null)
            {
                djyxtremodel = new List<DjyXtrPdUrlModel>();
            }

            // Iterating backwards keeps indexes valid while removing; every record with that id is
            // removed, and a missing id just rewrites the same content.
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
            // After clearing, GetAllList returns an empty list and the next Add gets id 1.
            UtilsTools.WriteTxtFile(DBFile, "");
        }
        /// <summary>
        /// 查所有记录
        /// </summary>
        /// <returns></returns>
        public List<DjyXtrPdUrlModel> GetAllList(string filename = null)
        {
            List<DjyXtrPdUrlModel> djyxtremodel = new List<DjyXtrPdUrlModel>();
            string content = null;
            // A non-null filename reads that file instead of DBFile, so a different file in this
            // format can be loaded; an empty or missing-content result still becomes an empty
            // list.
            if (filename != null)
            {
                content = UtilsTools.ReadTxtFile(filename);
            }
            else
            {
                content = UtilsTools.ReadTxtFile(DBFile);
            }
            //格式转换
            djyxtremodel = JsonConvert.DeserializeObject<List<DjyXtrPdUrlModel>>(content);
            // 如果转换后为 null 则初始化。
            if (djyxtremodel == null)
            {
                djyxtremodel = new List<DjyXtrPdUrlModel>();
            }

            //注意记录为ID号升序排列
            return djyxtremodel;
        }
        /// <summary>
        /// 取记录中最大ID号
        /// </summary>
        /// <param name="ml"></param>
        /// <returns></returns>
        public int GetIndex(List<DjyXtrPdUrlModel> ml)
        {
            // Null or empty input gives 0; only positive ids can raise the maximum.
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
            List<DjyXtrPdUrlModel> ml = new List<DjyXtrPdUrlModel>();
            ml = GetAllList();
            // Always reads DBFile, never an alternative file passed to GetAllList.
            return GetIndex(ml);
        }
        /// <summary>
        /// 上下交换
        /// </summary>
        public void EditUpOrDown(int id_need_up, int id_need_down)
        {
            List<DjyXtrPdUrlModel> ml = new List<DjyXtrPdUrlModel>();
            ml = GetAllList();
            // Swaps ids via the temporary id 66666: with up=5 and down=4, record 4 becomes 66666,
            // record 5 becomes 4, then record 66666 becomes 5. If id_need_down is absent, the
            // record with id_need_up simply takes id_need_down.
            foreach (DjyXtrPdUrlModel a in ml)
            {
                if (a._id == id_need_down)
                {
                    a._id = 66666;
                    break;
                }
            }
            foreach (DjyXtrPdUrlModel a in ml)
            {
                if (a._id == id_need_up)
                {
                    a._id = id_need_down;
                    break;
                }
            }
            foreach (DjyXtrPdUrlModel a in ml)
            {
                if (a._id == 66666)
                {
                    a._id = id_need_up;
                    break;
                }
            }
            // The sort turns the id swap into a swap of list positions before the file is
            // rewritten.
            ml.Sort(
            delegate (DjyXtrPdUrlModel a, DjyXtrPdUrlModel b)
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

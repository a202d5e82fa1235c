/*
 * Persists HCTemplateModel records as one JSON array in HCTemplate.JsonDB under the given folder,
 * which the constructor creates along with an empty file. Every mutating method loads the complete
 * array with GetAllList, changes it and writes the whole array back. New ids are one above the
 * largest stored id, found by GetIndex. Update locates a record by its _fileName instead of its id
 * and overwrites its eight other string fields in one step.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Utils
{
    /// <summary>
    /// 高度模板数据库
    /// </summary>
    public class HCTemplateDB
    {
        /// <summary>
        /// 数据库文件名
        /// </summary>
        private string DBFile = @"\HCTemplate.JsonDB";

        /// <summary>
        /// 构造方法
        /// </summary>
        public HCTemplateDB(string dbPath)
        {
            if (!System.IO.Directory.Exists(dbPath))//文件夹是否存在 
            {
                System.IO.Directory.CreateDirectory(dbPath);
            }
            DBFile = dbPath + DBFile;
            if (!System.IO.File.Exists(DBFile))//文件是否存在 
            {
                // The empty file reads back as an empty list, because GetAllList replaces the null
                // deserialization result.
                System.IO.File.CreateText(DBFile).Close();
            }
        }



        /// <summary>
        /// 添加项
        /// </summary>
        public int Add(HCTemplateModel m)
        {
            // The id is one above the current maximum, e.g. maximum 3 gives 4; the return value is
            // 3, the maximum before the add.
            int index = GetIndex();
            m.id = index + 1;
            List<HCTemplateModel> ml = new List<HCTemplateModel>();
            ml = GetAllList();
            ml.Add(m);
            // Sorting by id keeps the stored array ordered after the append.
            ml.Sort(new Comparison<HCTemplateModel>((a, b) => a.id.CompareTo(b.id)));
            string jsonval = null;
            jsonval = Newtonsoft.Json.JsonConvert.SerializeObject(ml);
            UtilsTools.WriteTxtFile(DBFile, jsonval);
            return (index);
        }

        /// <summary>
        /// 添加列表
        /// </summary>
        public void AddList(List<HCTemplateModel> lhr)
        {
            List<HCTemplateModel> ml = new List<HCTemplateModel>();
            ml = GetAllList();
            int index = GetIndex();
            foreach (var a in lhr)
            {
                // Ids are handed out consecutively from the stored maximum, e.g. maximum 2 and
                // three items gives 3, 4 and 5; the caller's objects are modified and the merged
                // list is saved without sorting.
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
        public void AddFullList(List<HCTemplateModel> lhr)
        {
            string jsonval = null;
            // Overwrites the whole store with lhr as passed, with no id assignment or ordering.
            jsonval = Newtonsoft.Json.JsonConvert.SerializeObject(lhr);
            UtilsTools.WriteTxtFile(DBFile, jsonval);
        }

        /// <summary>
        /// 删除项
        /// </summary>
        public void Del(int id)
        {
            List<HCTemplateModel> ml = GetAllList();
            if (ml == null)
            {
                ml = new List<HCTemplateModel>();
            }
            // The backward loop lets entries be removed without skipping the next one; all records
            // whose id equals the argument are dropped.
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
        /// 更新项
        /// </summary>
        public void Update(string filename, string hangshu, string lieshu, string juli, string juli_V, string yebianju_T, string yebianju_D,
            
            string yebianju_L, string yebianju_R)
        {
            // Records are matched on _fileName, not on id. The scan starts at the end and stops at
            // the first hit, so when names repeat only the last such record in the array is
            // changed.
            List<HCTemplateModel> ml = GetAllList();
            if (ml == null)
            {
                ml = new List<HCTemplateModel>();
            }
            for (int i = ml.Count - 1; i >= 0; i--)
            {
               
                if (ml[i]._fileName == filename)
                {
                    ml[i]._hangshu = hangshu;
                    ml[i]._lieshu = lieshu;
                    ml[i]._juli = juli;
                    ml[i]._juli_V = juli_V;
                    ml[i]._yebianju_T = yebianju_T;
                    ml[i]._yebianju_D = yebianju_D;
                    ml[i]._yebianju_L = yebianju_L;
                    ml[i]._yebianju_R = yebianju_R;
                    break;
                }

            }
            // The array is written back even when no _fileName matched, leaving the stored content
            // unchanged apart from being re-serialized.
            string jsonval = null;
            jsonval = Newtonsoft.Json.JsonConvert.SerializeObject(ml);
            UtilsTools.WriteTxtFile(DBFile, jsonval);
        }
        /// <summary>
        /// 清空数据库
        /// </summary>
        public void Clear()
        {
            // Leaves an empty file, which GetAllList later reads as an empty list.
            UtilsTools.WriteTxtFile(DBFile, "");
        }







        /// <summary>
        /// 获得所有项
        /// </summary>
        public List<HCTemplateModel> GetAllList()
        {
            List<HCTemplateModel> ml = new List<HCTemplateModel>();
            ml = Newtonsoft.Json.JsonConvert.DeserializeObject<List<HCTemplateModel>>(UtilsTools.ReadTxtFile(DBFile));
            // A null result from an empty file becomes an empty list, so no caller has to check
            // for null.
            if (ml == null)
            {
                ml = new List<HCTemplateModel>();
            }

            return (ml);
        }

        /// <summary>
        /// Largest id in the list, or 0 for null, empty or all non-positive ids; e.g. ids 2, 9, 4
        /// give 9.
        /// </summary>
        public int GetIndex(List<HCTemplateModel> ml)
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


        /// <summary>
        /// Loads the file anew for each call; Add therefore reads it twice, once here and once for
        /// the list it extends.
        /// </summary>
        public int GetIndex()
        {
            List<HCTemplateModel> ml = new List<HCTemplateModel>();
            ml = GetAllList();
            return (GetIndex(ml));
        }
    }
}

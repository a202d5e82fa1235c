/*
 * Stores named custom URLs as a JSON array in one file, and each operation reads, edits and
 * rewrites the whole array. Add and AddList give new entries ids one past the largest stored _id.
 * AddFullList writes a caller's list exactly as given, ids included. GetAllList can also parse
 * another file of the same format without touching the stored one.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Utils
{
    public class ZdyUrlModel
    {
        public int _id { get; set; }
        public string _ZdyUrl { get; set; }
        public string _ZdyUrlName { get; set; }
    }

    public class ZdyUrlDB
    {
        private string DBFile = "\\ZdyUrl.JsonDB";

        public ZdyUrlDB(string dbPath)
        {
            if (!System.IO.Directory.Exists(dbPath))
            {
                System.IO.Directory.CreateDirectory(dbPath);
            }
            // The folder is created before the file name is appended, so dbPath "db" gives
            // db\ZdyUrl.JsonDB.
            DBFile = dbPath + DBFile;
            if (!System.IO.File.Exists(DBFile))
            {
                System.IO.File.CreateText(DBFile).Close();
            }
        }

        public int Add(ZdyUrlModel m)
        {
            // Reads the file twice, once for the largest id and once for the list. With ids 3 and
            // 7 the new entry gets 8, and the list is sorted by _id before it is saved.
            int index = GetIndex();

            m._id = index + 1;

            List<ZdyUrlModel> oldlm = GetAllList();
            oldlm.Add(m);
            oldlm.Sort(delegate(ZdyUrlModel a, ZdyUrlModel b) { return a._id.CompareTo(b._id); });
            string jsonText = null;

            jsonText = JsonConvert.SerializeObject(oldlm);
            

            UtilsTools.WriteTxtFile(DBFile, jsonText);
            return m._id;
        }
        public void AddList(List<ZdyUrlModel> lhr)
        {
            List<ZdyUrlModel> oldlm = new List<ZdyUrlModel>();
            oldlm = GetAllList();
            // Ids continue from the largest stored _id in list order, and the combined list is not
            // sorted.
            int index = GetIndex();
            foreach (ZdyUrlModel m in lhr)
            {
                index++;
                m._id = index;
                oldlm.Add(m);
            }   
            
            string jsonText = null;
            jsonText = JsonConvert.SerializeObject(oldlm);

            UtilsTools.WriteTxtFile(DBFile, jsonText);
        }

        /// <summary>
        /// Replaces the whole file with lhr as given: no ids are assigned and duplicates are not
        /// checked.
        /// </summary>
        public void AddFullList(List<ZdyUrlModel> lhr)
        {   
            string jsonText = null;
            jsonText = JsonConvert.SerializeObject(lhr);

            UtilsTools.WriteTxtFile(DBFile, jsonText);
        }

        public void Del(int id)
        {
            List<ZdyUrlModel> m = GetAllList();
            if (m == null)
            {
                m = new List<ZdyUrlModel>();
            }
            // Unlike UrlDB.Del, this keeps scanning after a match, so every entry with this id is
            // removed. Scanning backwards keeps the remaining indexes valid as entries are
            // removed.
            for (int i = m.Count - 1; i >= 0; i--)
            {
                if (m[i]._id == id)
                {
                    m.Remove(m[i]);
                }
            }
            string jsonText = null;

            jsonText = JsonConvert.SerializeObject(m);

            UtilsTools.WriteTxtFile(DBFile, jsonText);
        }

        public void Clear()
        {
            UtilsTools.WriteTxtFile(DBFile, "");
        }

        public List<ZdyUrlModel> GetAllList(string filename=null)
        {
            List<ZdyUrlModel> lhr = new List<ZdyUrlModel>();

            string jsonText;

            // A non-null filename is read instead of DBFile. A null deserialization result becomes
            // an empty list.
            if (filename != null)
            {
                jsonText = UtilsTools.ReadTxtFile(filename);
            }
            else
            {
                jsonText = UtilsTools.ReadTxtFile(DBFile);
            }

            lhr = JsonConvert.DeserializeObject<List<ZdyUrlModel>>(jsonText);

            if (lhr == null)
            {
                lhr = new List<ZdyUrlModel>();
            }
            return lhr;
        }

        /// <summary>
        /// Returns the largest _id, or 0 when the list is null or empty.
        /// </summary>
        public int GetIndex(List<ZdyUrlModel> ml)
        {
            if (ml == null) return 0;
            int Maxindex = 0;
            for (int i = 0; i < ml.Count; i++)
            {
                if (ml[i]._id > Maxindex)
                {
                    Maxindex = ml[i]._id;
                }
            }
            return Maxindex;
        }

        public int GetIndex()
        {
            List<ZdyUrlModel> oldlm = new List<ZdyUrlModel>();
            oldlm = GetAllList();
            return GetIndex(oldlm);
        }
    }
}

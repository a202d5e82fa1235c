/*
 * Keeps a list of HistoryRecord entries as a JSON array in one file under a given folder. Each
 * change reads the whole file through GetAllList, edits the list in memory and writes the full
 * array back, so the file is the only shared state. A new id is one more than the largest id
 * stored.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Utils
{
    public class UrlDB
    {
        private string DBFile = "\\hr.JsonDB";

        public UrlDB(string dbPath)
        {
            // The field starts as the file name, so dbPath "db" gives db\hr.JsonDB. The folder and
            // an empty file are created if they are missing.
            DBFile = dbPath + DBFile;
            if (!System.IO.Directory.Exists(dbPath))
            {
                System.IO.Directory.CreateDirectory(dbPath);
            }
            if (!System.IO.File.Exists(DBFile))
            {
                System.IO.File.CreateText(DBFile).Close();
            }
        }

        public int Add(HistoryRecord m)
        {
            // With stored ids 1, 2 and 5 the new record gets 6. The list is then sorted by id
            // before it is saved.
            int index = GetIndex();

            m.id = index+1;

            List<HistoryRecord> oldlm = GetAllList();
            oldlm.Add(m);
            oldlm.Sort(delegate(HistoryRecord a, HistoryRecord b) { return a.id.CompareTo(b.id); });
            string jsonText=null;

            jsonText = JsonConvert.SerializeObject(oldlm);

            UtilsTools.WriteTxtFile(DBFile, jsonText);
            return m.id;

        }
        public void AddList(List<HistoryRecord> lhr)
        {
            List<HistoryRecord> oldlm = new List<HistoryRecord>();
            oldlm = GetAllList();
            // Numbers the records on from the current largest id in list order and appends them
            // without sorting.
            int index = GetIndex();
            foreach (HistoryRecord m in lhr)
            {
                index++;
                m.id = index;
                oldlm.Add(m);
            }
  

            string jsonText = null;

            jsonText = JsonConvert.SerializeObject(oldlm);

            UtilsTools.WriteTxtFile(DBFile, jsonText);

        }
        public void Del(int id)
        {
            List<HistoryRecord> m = GetAllList();
            if (m == null)
            {
                m = new List<HistoryRecord>();
            }
            // Scans from the end and stops at the first hit, so with duplicate ids only the last
            // one is removed.
            for (int i = m.Count - 1; i >= 0; i--)
            {
                if (m[i].id == id)
                {
                    m.Remove(m[i]);
                    break;
                }
            }
            string jsonText = null;

            jsonText = JsonConvert.SerializeObject(m);

            UtilsTools.WriteTxtFile(DBFile, jsonText);
        }

        public void Clear()
        {
            // Leaves the file empty. GetAllList then returns an empty list, because it substitutes
            // one whenever deserialization gives null.
            UtilsTools.WriteTxtFile(DBFile, "");
        }

        public List<HistoryRecord> GetAllList()
        {
            List<HistoryRecord> lhr = new List<HistoryRecord>();

            string jsonText = UtilsTools.ReadTxtFile(DBFile);


            lhr = JsonConvert.DeserializeObject<List<HistoryRecord>>(jsonText);

            if (lhr == null)
            {
                lhr= new List<HistoryRecord>();
            }
            return lhr;
        }

        /// <summary>
        /// Returns the largest id, or 0 for a null or empty list.
        /// </summary>
        public int GetIndex(List<HistoryRecord> ml)
        {
            if (ml == null) return 0;
            int Maxindex = 0;
            for (int i = 0; i < ml.Count;i++ )
            {
                if (ml[i].id > Maxindex)
                {
                    Maxindex = ml[i].id;
                }
            }
            return Maxindex;
        }

        public int GetIndex()
        {
            List<HistoryRecord> oldlm = new List<HistoryRecord>();
            oldlm = GetAllList();
            return GetIndex(oldlm);
        }
    }

    public class HistoryRecord
    {
        public int id { get; set; }

        public DateTime Date { get; set; }

        public string Url { get; set; }

        public string Remarks { get; set; }
    }
}

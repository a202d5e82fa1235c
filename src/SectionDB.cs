/*
 * Stores SectionModel records in Section.JsonDB and checks URL-like section names before storage.
 * VailSection runs VeriModel, rewrites the name into the normalized form from FormatUrl and
 * rejects a domain already present. It does not save anything, so storing takes a separate Add
 * call. Queries select records by SectionType and treat types beginning with
 * KUO_ZHAN_JIE_DIAN_NAME_PREFIX as a separate group. GetRndList shuffles the selection it returns.
 * Every write loads the whole JSON array, modifies it and writes it back.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Utils
{
    /// <summary>
    /// 阶段库数据库
    /// </summary>
    public class SectionDB
    {
        /// <summary>
        /// GetAllNonKuoZhanList drops records whose SectionType starts with this prefix; GetRndList
        /// relies on that when called with no filter.
        /// </summary>
        public const string KUO_ZHAN_JIE_DIAN_NAME_PREFIX = "扩展-";
        /// <summary>
        /// 数据库文件名
        /// </summary>
        private string DBFile = @"\Section.JsonDB";
        /// <summary>
        /// 构造方法
        /// </summary>
        public SectionDB(string dbPath)
        {
            DBFile = dbPath + DBFile;
            if (!System.IO.Directory.Exists(dbPath))//文件夹是否存在 
            {
                System.IO.Directory.CreateDirectory(dbPath);
            }
            if (!System.IO.File.Exists(DBFile))//文件是否存在 
            {
                // The empty file is read as an empty list through the null fallback in GetAllList.
                System.IO.File.CreateText(DBFile).Close();
            }
        }



        /// <summary>
        /// Returns null when m is acceptable, otherwise a formatted error message. From the
        /// FormatUrl step on, m.SectionName is replaced with its normalized form, even if the
        /// duplicate check then rejects it. VeriNum false skips only VeriModel.
        /// </summary>
        public string VailSection(SectionModel m, bool VeriNum = true)
        {
            if (VeriNum == true)
            {
                string errStr = VeriModel(m);
                if (errStr != null)
                {
                    // In the message, {0} receives the error text and {1} the section name,
                    // matching the argument order.
                    return (string.Format(@"增加数据错误!" + "\r\n" + @"数据：{1}" + "\r\n" + @"错误信息：{0}", errStr, m.SectionName));
                }
            }
            // The tuple holds the error (null on success), the normalized URL and the bare domain,
            // in that order.
            Tuple<string, string, string> FResult = FormatUrl(m.SectionName);
            if (!string.IsNullOrEmpty(FResult.Item1))
            {
                return (string.Format(@"增加数据错误!" + "\r\n" + @"数据：{1}" + "\r\n" + @"错误信息：{0}", FResult.Item1, m.SectionName));
            }
            if (FResult.Item2 == null)
            {
                m.SectionName = FResult.Item3;
            }
            else
            {
                m.SectionName = FResult.Item2;
            }
            List<SectionModel> lm;
            // The duplicate check compares domains, not full names, against every stored record.
            lm = GetAllList();
            foreach (SectionModel mm in lm)
            {
                Regex rTemp = new Regex(@"[a-zA-Z0-9-_]{1,30}\.[a-zA-Z0-9-_]{1,10}", RegexOptions.RightToLeft);
                if (rTemp.IsMatch(mm.SectionName))
                {
                    Match rTempResult = rTemp.Match(mm.SectionName);
                    if (FResult.Item3 == rTempResult.Groups[0].Value)
                    {
                        // The name in this message is the already normalized one, because m was
                        // rewritten above.
                        return (string.Format(@"增加数据错误!" + "\r\n" + @"数据：{1}" + "\r\n" + @"错误信息：{0}", "该记录已存在！", m.SectionName));
                    }
                }
            }
            return (null);
        }

        /// <summary>
        /// Returns an error string for a missing name, a dotted-digit address or a .cloudfront.net
        /// name, and null otherwise.
        /// </summary>
        public string VeriModel(SectionModel m)
        {
            var SectionName = m.SectionName;

            if (string.IsNullOrEmpty(SectionName))
            {
                return ("必需填写名称！");
            }
            bool isDig = false;
            Regex rTemp;
            rTemp = new Regex(@"([0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3})");
            isDig = rTemp.IsMatch(SectionName);

            bool isTmp = false;
            // Only a match found at an index above zero counts.
            if (SectionName.IndexOf(@".cloudfront.net") > 0)
            {
                isTmp = true;

            }

            if (isTmp || isDig)
            {
                return ("不能保存数字和临时域名！");
            }
            return (null);
        }

        public Tuple<string, string, string> FormatUrl(string url)
        {
            Regex rTemp;
            string surl = null;
            string sdomain = null;
            string sError = null;
            string sReP = null;

            // Matches three to five letters followed by "://". Replace removes every occurrence of
            // the matched text, and sReP keeps it so it can be put back in front of the result.
            rTemp = new Regex(@"[a-zA-Z]{3,5}://");
            if (rTemp.IsMatch(url))
            {
                sReP = rTemp.Match(url).Groups[0].Value;
                url = url.Replace(sReP, "");
            }

            int FirstLink = 0;
            // Cutting at the first slash drops the path and query; one slash is then appended, so
            // a bare host also ends in "/".
            FirstLink = url.IndexOf(@"/");
            if (FirstLink > -1)
                url = url.Substring(0, FirstLink);
            url = url + (@"/");


            rTemp = new Regex(@"[a-zA-Z0-9-_]{1,30}\.[a-zA-Z0-9-_]{1,10}", RegexOptions.RightToLeft);

            if (rTemp.IsMatch(url))
            {
                Match rTempResult = rTemp.Match(url);
                surl = sReP + url;
                sdomain = rTempResult.Groups[0].Value;
            }
            // Only a string without a name.suffix pair fails, e.g. "localhost" returns the error
            // with both other items null.
            if (surl == null && sdomain == null)
            {
                sError = "该字符串不是域名！";
            }
            return (Tuple.Create(sError, surl, sdomain));
        }
        /// <summary>
        /// 增加一个阶段
        /// </summary>
        public int Add(SectionModel m)
        {
            // The id is one above the current maximum, e.g. 20 gives 21; the method returns 20,
            // the maximum before the add.
            int index = GetIndex();
            m.id = index + 1;
            List<SectionModel> ml = new List<SectionModel>();
            ml = GetAllList();
            ml.Add(m);
            // Sorting by id keeps the file ordered after the append.
            ml.Sort(new Comparison<SectionModel>((a, b) => a.id.CompareTo(b.id)));
            string jsonval = null;
            jsonval = Newtonsoft.Json.JsonConvert.SerializeObject(ml);
            UtilsTools.WriteTxtFile(DBFile, jsonval);

            return (index);

        }
        /// <summary>
        /// 修改一个阶段
        /// </summary>
        public void Edit(SectionModel m)
        {
            // Copies SectionType, SectionName and SectionRemarks onto the first record with m.id
            // and keeps that record's id. If no id matches, the array is re-saved unchanged.
            List<SectionModel> ml = new List<SectionModel>();
            ml = GetAllList();
            foreach (var a in ml)
            {
                if (a.id == m.id)
                {
                    a.SectionType = m.SectionType;
                    a.SectionName = m.SectionName;
                    a.SectionRemarks = m.SectionRemarks;
                    break;
                }
            }
            ml.Sort(new Comparison<SectionModel>((a, b) => a.id.CompareTo(b.id)));
            string jsonval = null;
            jsonval = Newtonsoft.Json.JsonConvert.SerializeObject(ml);

            UtilsTools.WriteTxtFile(DBFile, jsonval);
        }



        /// <summary>
        /// 添加列表
        /// </summary>
        public void AddFullList(List<SectionModel> lhr)
        {
            string jsonval = null;
            // Replaces the whole store with lhr as given, without assigning ids.
            jsonval = Newtonsoft.Json.JsonConvert.SerializeObject(lhr);
            UtilsTools.WriteTxtFile(DBFile, jsonval);
        }
        /// <summary>
        /// 添加列表
        /// </summary>
        public void AddList(List<SectionModel> lhr)
        {
            List<SectionModel> ml = new List<SectionModel>();
            ml = GetAllList();
            int index = GetIndex();
            foreach (var a in lhr)
            {
                // Ids continue from the stored maximum in list order, e.g. maximum 8 and two items
                // gives 9 and 10; the caller's objects are changed and the merged list is saved
                // unsorted.
                index += 1;
                a.id = index;
                ml.Add(a);
            }
            string jsonval = null;
            jsonval = Newtonsoft.Json.JsonConvert.SerializeObject(ml);
            UtilsTools.WriteTxtFile(DBFile, jsonval);
        }

        /// <summary>
        /// 删除项
        /// </summary>
        public void Del(int id)
        {
            List<SectionModel> ml = GetAllList();
            if (ml == null)
            {
                ml = new List<SectionModel>();
            }
            // The backward loop allows in-place removal; every record with that id is removed.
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
        /// 删除指定类型的所有项
        /// </summary>
        /// <returns>返回删除的个数</returns>
        public int DelSZ(string deltype)
        {
            // Counts the records removed, e.g. three records of the given type give 3. Matching
            // uses exact string equality on SectionType.
            int delnum = 0;
            List<SectionModel> ml = GetAllList();
            if (ml == null)
            {
                ml = new List<SectionModel>();
            }
            for (int i = ml.Count - 1; i >= 0; i--)
            {
                if (ml[i].SectionType == deltype)
                {
                    ml.Remove(ml[i]);
                    delnum += 1;

                }
            }
            string jsonval = null;
            jsonval = Newtonsoft.Json.JsonConvert.SerializeObject(ml);
            UtilsTools.WriteTxtFile(DBFile, jsonval);
            return (delnum);
        }
        /// <summary>
        /// 清空数据库
        /// </summary>
        public void Clear()
        {
            // Leaves an empty file, which reads back as an empty list.
            UtilsTools.WriteTxtFile(DBFile, "");
        }

        /// <summary>
        /// 获得随机排序的阶段列表
        /// </summary>
        /// <param name="filter">阶段类型，为空时取所有非扩展节点阶段</param>
        /// <returns></returns>
        public List<SectionModel> GetRndList(string filter = null)
        {
            List<SectionModel> ml;
            // A null filter selects every type without the prefix. Any non-null filter, with or
            // without the prefix, goes to GetListByFilter for an exact type match.
            if (filter == null)
            {
                ml = this.GetAllNonKuoZhanList();
            }
            else if (filter.StartsWith(KUO_ZHAN_JIE_DIAN_NAME_PREFIX))
            {
                ml = this.GetListByFilter(filter);
            }
            else
            {
                ml = this.GetListByFilter(filter);
            }
            // The shuffled list is a new list; the filtered source list is left as it was.
            return this.RandomSort<SectionModel>(ml);
        }


        /// <summary>
        /// 获取指定类型的阶段
        /// </summary>
        public List<SectionModel> GetListByFilter(string filter)
        {
            // Reads the file directly rather than through GetAllList, so the null and empty cases
            // are handled here by returning an empty list.
            List<SectionModel> ml = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SectionModel>>(UtilsTools.ReadTxtFile(DBFile));
            List<SectionModel> retValue = new List<SectionModel>();
            if (ml == null || ml.Count == 0)
            {
                return (retValue);
            }
            foreach (var i in ml)
            {
                // Uses the ordinal, case-sensitive string equality of ==, so "News" does not match
                // "news".
                if (i.SectionType == filter)
                {
                    retValue.Add(i);
                }
            }
            return (retValue);
        }

        /// <summary>
        /// 获得所有项
        /// </summary>
        public List<SectionModel> GetAllList()
        {
            List<SectionModel> ml = new List<SectionModel>();
            // A null result from an empty file becomes an empty list, so callers never receive
            // null.
            ml = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SectionModel>>(UtilsTools.ReadTxtFile(DBFile));
            if (ml == null)
            {
                ml = new List<SectionModel>();
            }

            return (ml);
        }

        /// <summary>
        /// 获得所有扩展节点项
        /// </summary>
        public List<SectionModel> GetAllKuoZhanList(string kzjdName)
        {
            // Keeps only records whose SectionType equals kzjdName exactly; no prefix test is
            // applied.
            List<SectionModel> ml = this.GetAllList();
            if (ml == null)
            {
                ml = new List<SectionModel>();
            }
            else
            {
                // Removing by index while walking backwards leaves the yet-unvisited lower indices
                // unchanged.
                for (int i = ml.Count - 1; i >= 0; i--)
                {
                    if (ml[i].SectionType != kzjdName)
                    {
                        ml.RemoveAt(i);
                    }
                }
            }

            return (ml);
        }

        /// <summary>
        /// True only when a stored record matches both name and type exactly; the name is compared
        /// as stored, without normalization.
        /// </summary>
        public Boolean isJdExist(string sectionName, string sectionType)
        {
            List<SectionModel> ml = this.GetAllList();
            if (ml == null)
            {
                return (false);
            }
            foreach (SectionModel m in ml)
            {
                if (m.SectionName == sectionName && m.SectionType == sectionType)
                {
                    return (true);
                }
            }
            return false;
        }

        /// <summary>
        /// The result holds the records whose SectionType equals kzjdName exactly.
        /// </summary>
        public List<SectionModel> GetAllKuoZhanWithPrefixList(string kzjdName, string jdPrefix)
        {
            List<SectionModel> ml = this.GetAllList();
            if (ml == null)
            {
                ml = new List<SectionModel>();
            }
            else
            {
                for (int i = ml.Count - 1; i >= 0; i--)
                {
                    if (ml[i].SectionType != kzjdName)
                    {
                        ml.RemoveAt(i);
                    }
                }
            }

            return (ml);
        }

        /// <summary>
        /// 获得所有不含扩展节点阶段项
        /// </summary>
        /// <returns></returns>
        public List<SectionModel> GetAllNonKuoZhanList()
        {
            List<SectionModel> ml = this.GetAllList();
            if (ml == null)
            {
                ml = new List<SectionModel>();
            }
            else
            {
                for (int i = ml.Count - 1; i >= 0; i--)
                {
                    // A type that begins with the prefix marks an extension record, which is
                    // removed from this result.
                    if (ml[i].SectionType.StartsWith(KUO_ZHAN_JIE_DIAN_NAME_PREFIX))
                    {
                        ml.RemoveAt(i);
                    }
                }
            }

            return (ml);
        }

        /// <summary>
        /// Largest id, or 0 for null, empty or all non-positive ids; e.g. ids 5, 2, 11 give 11.
        /// </summary>
        public int GetIndex(List<SectionModel> ml)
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
        /// Inserts each item at a random one of Count+1 positions in a growing list, which yields a
        /// random ordering. The input list is not modified, and an empty input gives an empty
        /// result.
        /// </summary>
        private List<T> RandomSort<T>(List<T> list)
        {
            var random = new Random();
            var newList = new List<T>();
            foreach (var item in list)
            {
                newList.Insert(random.Next(newList.Count + 1), item);
            }
            return newList;
        }


        /// <summary>
        /// Parses the whole file on each call, so Add reads it twice.
        /// </summary>
        public int GetIndex()
        {
            List<SectionModel> ml = new List<SectionModel>();
            ml = GetAllList();
            return (GetIndex(ml));
        }
    }
}

/*
 * Keeps a list of titled sections, each with title/url links, in a file where the JSON is wrapped
 * as jsonpCallback(...); so a web page can load it as a script. The constructor seeds the file
 * with sample data when it is missing. AddFullList rewrites the whole file, and GetAllList strips
 * the wrapper before deserialising.
 */
using System;
using System.Collections.Generic;

using System.IO;
using Newtonsoft.Json;

namespace Utils
{
    /// <summary>
    /// 网址首页连接数据库操作
    /// </summary>
    public class Web_Content_Json_DB
    {
        /// <summary>
        /// The path is relative to the process's current directory, and the constructor does not
        /// create its folders.
        /// </summary>
        private string DBFile = ".\\神州明见web版长效翻墙html网页\\bak\\content.json";
        public Web_Content_Json_DB()
        {

            // Samples are written only when the file is missing; an existing file, even an empty
            // one, is kept as is.
            if (!File.Exists(DBFile))
            {
                // Two sample sections are built, each with two links; css stays null and is
                // serialised as null.
                List<Web_Content_Json_Model> m = new List<Web_Content_Json_Model>();
                Web_Content_Json_Model m1 = new Web_Content_Json_Model();
                m1.title = "大栏目标题1";
                List<Web_Content_Json_List_Model> ml1 = new List<Web_Content_Json_List_Model>();
                Web_Content_Json_List_Model mm1 = new Web_Content_Json_List_Model();
                mm1.title = "大栏目1的小标题1（示例，请自行删除）";
                mm1.url = "http://任意翻墙网址";
                Web_Content_Json_List_Model mm2 = new Web_Content_Json_List_Model();
                mm2.title = "大栏目1的小标题1（示例，请自行删除）";
                mm2.url = "http://任意不需要翻墙就能浏览的网址";
                ml1.Add(mm1);
                ml1.Add(mm2);
                m1.list = ml1;
                m.Add(m1);

                Web_Content_Json_Model m2 = new Web_Content_Json_Model();
                m2.title = "大栏目标题2";
                List<Web_Content_Json_List_Model> ml2 = new List<Web_Content_Json_List_Model>();
                Web_Content_Json_List_Model mm3 = new Web_Content_Json_List_Model();
                mm3.title = "大栏目2的小标题1（示例，请自行删除）";
                mm3.url = "http://任意视频网址";
                Web_Content_Json_List_Model mm4 = new Web_Content_Json_List_Model();
                mm4.title = "大栏目2的小标题1（示例，请自行删除）";
                mm4.url = "本地网页文件名";
                ml2.Add(mm3);
                ml2.Add(mm4);
                m2.list = ml2;
                m.Add(m2);




                AddFullList(m);
            }
        }



        /// <summary>
        /// 增加一个完整的清单
        /// </summary>
        /// <param name="lhr"></param>
        public void AddFullList(List<Web_Content_Json_Model> lhr)
        {
            //格式转换
            string json = null;
            // 加上 callback 把json数据套起来
            json ="jsonpCallback("+ JsonConvert.SerializeObject(lhr)+");";
            //写入文本数据库
            UtilsTools.WriteUTF8TxtFile(DBFile, json);
        }


        /// <summary>
        /// 返回所有记录
        /// </summary>
        /// <returns></returns>
        public List<Web_Content_Json_Model> GetAllList()
        {
            List<Web_Content_Json_Model> ml = new List<Web_Content_Json_Model>();
            // Only the wrapper at the start and end is removed, so a ");" inside a title or url
            // stays.
            string content = System.Text.RegularExpressions.Regex.Replace(UtilsTools.ReadTxtFile(DBFile), @"^jsonpCallback\(|\);\s*$", "");
            //格式转换
            ml = JsonConvert.DeserializeObject<List<Web_Content_Json_Model>>(content);
            // 如果转换后为 null 则初始化。
            if (ml == null)
            {
                // An empty file, or one that deserialises to nothing, gives an empty list instead
                // of null.
                ml = new List<Web_Content_Json_Model>();
            }
            return ml;
        }
    }
}

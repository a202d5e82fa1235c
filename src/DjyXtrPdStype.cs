/*
 * Plain data record holding an integer _id and the strings _Url, _EnglisName and _ChineseName
 * under these exact property names.
 */
namespace Utils
{
    public class DjyXtrPdStype
    {
        /// <summary>
        /// 对应数据表中的每个字段
        /// </summary>
        public int _id { get; set; }
        public string _Url { get; set; }
        public string _EnglisName { get; set; }
        public string _ChineseName { get; set; }

    }
}

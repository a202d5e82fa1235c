/*
 * One record of the URL file handled by DjyXtrPdUrlDB: an _id set by the store plus the _Url,
 * _Name, _Stype and _Remark strings.
 */
namespace Utils
{
    public class DjyXtrPdUrlModel
    {
        /// <summary>
        /// 对应数据表中的每个字段
        /// </summary>
        public int _id { get; set; }
        public string _Url { get; set; }
        public string _Name { get; set; }
        public string _Stype { get; set; }
        public string _Remark { get; set; }

    }
}

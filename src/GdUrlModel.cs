/*
 * Record serialized by GdUrlDB; _id is assigned and swapped by that class, and the other fields
 * are free strings.
 */
namespace Utils
{
    /// <summary>
    /// 高度模板对象
    /// </summary>
    public class GdUrlModel
    {
        public int _id { get; set; }
        public string _GdUrl { get; set; }
        public string _GdName { get; set; }
        public string _GdRemark { get; set; }
    }
}

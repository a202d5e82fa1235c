namespace Utils
{
    /// <summary>
    /// 资源对象
    /// </summary>
    public class MediaModel
    {
        /// <summary>
        /// Record id, set by the store on add; stored order follows it.
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string MediaName { get; set; }
        /// <summary>
        /// 媒体段代码
        /// </summary>
        public string MediaCode { get; set; }
        /// <summary>
        /// 媒体段程序集
        /// </summary>
        public string MediaAssembly { get; set; }

    }
}

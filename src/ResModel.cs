namespace Utils
{
    /// <summary>
    /// 资源对象
    /// </summary>
    public class ResModel
    {
        /// <summary>
        /// Record id, set by the store on add; stored order follows it.
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string ResName { get; set; }
        /// <summary>
        /// 原始数据
        /// </summary>
        public string ResCode { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string ResRemarks { get; set; }

    }
}

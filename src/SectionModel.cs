namespace Utils
{
    /// <summary>
    /// 阶段库对象
    /// </summary>
    public class SectionModel
    {
        /// <summary>
        /// Record id, set by the store on add; stored order follows it.
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 阶段名称
        /// </summary>
        public string SectionName { get; set; }
        /// <summary>
        /// 阶段类型
        /// </summary>
        public string SectionType { get; set; }
        /// <summary>
        /// 阶段备注
        /// </summary>
        public string SectionRemarks { get; set; }

    }
}

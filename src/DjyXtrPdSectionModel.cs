/*
 * One record of the section file: an _id that DjyXtrPdSectionDB assigns, plus name and remarks
 * strings.
 */
namespace Utils
{
    public class DjyXtrPdSectionModel
    {
        /// <summary>
        /// 对应数据表中的每个字段
        /// </summary>
        public int _id { get; set; }
        public string _SectionName { get; set; }
        public string _SectionRemarks { get; set; }

    }
}

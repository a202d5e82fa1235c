/*
 * Record stored by HCTemplateDB: id is assigned by that class, _fileName is the key Update matches
 * on, and Update overwrites the remaining eight strings together.
 */
namespace Utils
{
    public class HCTemplateModel
    {
        public int id { get; set; }
        public string _fileName { get; set; }

        public string _hangshu { get; set; }

        public string _lieshu { get; set; }

        public string _juli { get; set; }

        public string _juli_V { get; set; }

        public string _yebianju_T { get; set; }

        public string _yebianju_D { get; set; }

        public string _yebianju_L { get; set; }

        public string _yebianju_R { get; set; }
    }
}

/*
 * Describes one template item for editing in a property grid: the Category, Description, ReadOnly,
 * Editor and TypeConverter attributes control how each property is grouped, shown and edited. Its
 * PropertySorter type converter reorders the properties by their PropertyOrder values. It holds
 * the same kinds of data as ImageTemplateModel but uses grid-friendly types, with Color and Font
 * in place of int and string, and separate Left, Top, Width and Height in place of Point values.
 * ItemCopy limits ItemCopyNum to a fixed list of choices.
 */
namespace Utils
{
    /// <summary>
    /// PropertySorter gives properties without PropertyOrder an order of 0, so they sort by name
    /// ahead of the numbered Left through ItemCopyTop.
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(PropertySorter))]
    public class ImageTemplateModelProperty
    {
        [System.ComponentModel.Category("GUID"),
        System.ComponentModel.Description("唯一编号。"),
        System.ComponentModel.ReadOnly(true)]
        public string GUID { get; set; }
        /// <summary>
        /// ItemType uses ImageItemTypeProperty here instead of the int held in ImageTemplateModel.
        /// </summary>
        [System.ComponentModel.Category("图片"),
        System.ComponentModel.Description("0为背景，1为图片，2为文字，3为二维码。")]
        public ImageItemTypeProperty ItemType { get; set; }
        [System.ComponentModel.Category("图片"),
          System.ComponentModel.Description("图片经过BASE64之后的值。"),
          System.ComponentModel.ReadOnly(true)]
        public string ImageItem { get; set; }
        /// <summary>
        /// FileNameEditor gives the grid a file-open dialog for choosing the image path.
        /// </summary>
        [System.ComponentModel.Category("图片"),
          System.ComponentModel.Description("图片文件名。"),
          System.ComponentModel.Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))  //文件选择。
        ]
        public string ImageFile { get; set; }


        [System.ComponentModel.Category("位置"),
        System.ComponentModel.Description("对象从这个象素值开始绘制。"),
        PropertyOrder(1)]
        public int Left { get; set; }
        [System.ComponentModel.Category("位置"),
        System.ComponentModel.Description("对象从这个象素值开始绘制。"),
        PropertyOrder(2)]
        public int Top { get; set; }
        [System.ComponentModel.Category("位置"),
        System.ComponentModel.Description("对象要绘制的宽度和高度。"),
        PropertyOrder(3)]
        public int Width { get; set; }
        [System.ComponentModel.Category("位置"),
        System.ComponentModel.Description("对象要绘制的宽度和高度。"),
        PropertyOrder(4)]
        public int Height { get; set; }

        /// <summary>
        /// The ItemCopy converter turns this property into a drop-down limited to its fixed
        /// strings.
        /// </summary>
        [System.ComponentModel.Category("位置"),
          System.ComponentModel.Description("把这个对象复制成若干份"),
          PropertyOrder(5),
        System.ComponentModel.TypeConverter(typeof(ItemCopy))
        ]
        public string ItemCopyNum { get; set; }
        [System.ComponentModel.Category("位置"),
        System.ComponentModel.Description("复制前会先减去这个：偏移值左"),
        PropertyOrder(6)]
        public int ItemCopyLeft { get; set; }
        [System.ComponentModel.Category("位置"),
        System.ComponentModel.Description("复制前会先减去这个：偏移值上"),
        PropertyOrder(7)]
        public int ItemCopyTop { get; set; }


        /// <summary>
        /// MultilineStringEditor lets the text span several lines in the grid.
        /// </summary>
        [System.ComponentModel.Category("文字"),
         System.ComponentModel.Description("要绘制的文字内容。"),
         System.ComponentModel.Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))  //设置文本成为多行输入。
        ]
        public string Text { get; set; }
        [System.ComponentModel.Category("文字"),
        System.ComponentModel.Description("文字颜色值。")]
        public System.Drawing.Color FontColor { get; set; }
        [System.ComponentModel.Category("文字"),
        System.ComponentModel.Description("文字边框颜色值，只有文字边框大于0时才生效。")]
        public System.Drawing.Color FontBorderColor { get; set; }
        [System.ComponentModel.Category("文字"),
        System.ComponentModel.Description("文字背景颜色值。")]
        public System.Drawing.Color FontBackGroundColor { get; set; }
        /// <summary>
        /// FontName holds a whole Font, so size and style are picked along with the face.
        /// </summary>
        [System.ComponentModel.Category("文字"),
        System.ComponentModel.Description("文字的字体，只有选择的字体是有效的。")]
        public System.Drawing.Font FontName { get; set; }
        [System.ComponentModel.Category("文字"),
        System.ComponentModel.Description("文字边框，以象素为单位。")]
        public int FontBorder { get; set; }
        [System.ComponentModel.Category("文字"),
        System.ComponentModel.Description("文字间的间隔，以象素为单位。")]
        public int FontSpacing { get; set; }
        [System.ComponentModel.Category("文字"),
        System.ComponentModel.Description("文字和边框的间距，以象素为单位。")]
        public int Margin { get; set; }
    }
    /// <summary>
    /// Turns a string property into a drop-down of nine fixed layout choices.
    /// </summary>
    public class ItemCopy : System.ComponentModel.StringConverter
    {
        /// <summary>
        /// 指示是否支持列表中的标准值。
        /// </summary>
        /// <param name="context">指定上下文</param>
        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            // Returning true makes the grid ask GetStandardValues for the list.
            return true;
        }
        /// <summary>
        /// 返回值列表。定义下拉列表项。
        /// </summary>
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(new string[]{
                        "两行一列","三行一列","四行一列","五行一列","一行两列","两行两列","三行两列","四行两列","五行两列"});
        }

        /// <summary>
        /// Returning true makes the list exclusive, so the grid offers only these values and no
        /// free text.
        /// </summary>
        public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }
    }
}

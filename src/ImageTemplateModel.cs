using System;
using System.Drawing;
namespace Utils
{
    /// <summary>
    /// Stored form of a template item; colours are kept as int and the font is split up so the
    /// object stays simple to store.
    /// </summary>
    public class ImageTemplateModel
    {
        /// <summary>
        /// 唯一编号。
        /// </summary>
        public string GUID { get; set; }
        /// <summary>
        /// 0为背景，1为图片，2为文字，3为二维码。
        /// </summary>
        public int ItemType { get; set; }
        /// <summary>
        /// 图片经过BASE64之后的值。
        /// </summary>
        public string ImageItem { get; set; }

        /// <summary>
        /// 左顶点值。
        /// </summary>
        public Point Location { get; set; }

        /// <summary>
        /// 宽度，高度。
        /// </summary>
        public Point Range { get; set; }


        /// <summary>
        /// 文字内容。
        /// </summary>
        public string Text { get; set; }

        public int TextLen { get; set; }
        /// <summary>
        /// 文字大小。
        /// </summary>
        public Single FontSize { get; set; }
        /// <summary>
        /// 文字颜色。
        /// </summary>
        public int FontColor { get; set; }
        /// <summary>
        /// 文字边框颜色。
        /// </summary>
        public int FontBorderColor { get; set; }
        /// <summary>
        /// 文字背景颜色。
        /// </summary>
        public int FontBackGroundColor { get; set; }
        /// <summary>
        /// 文字字体名称。
        /// </summary>
        public string FontName { get; set; }
        /// <summary>
        /// 文字样式。
        /// </summary>
        public System.Drawing.FontStyle  FontStyle { get; set; }

        /// <summary>
        /// 文字边框位置。
        /// </summary>
        public int FontBorder { get; set; }
        /// <summary>
        /// 文字之间的间隔。
        /// </summary>
        public int FontSpacing { get; set; }
        /// <summary>
        /// 复制的份数。
        /// </summary>
        public string ItemCopyNum { get; set; }

        public int ItemCopyTop { get; set; }

        public int ItemCopyLeft { get; set; }
        /// <summary>
        /// 文字和边框的距离。
        /// </summary>
        public int Margin { get; set; }

    }
}

/*
 * Paints text into a rectangle of an existing bitmap with its own line breaking. The rectangle is
 * filled, framed on its inner edge when a border width is given, and made the clip region. Each
 * character is then measured and drawn on its own, left to right from inside the frame and margin,
 * moving down one font height on a newline or before a character that would pass the right limit.
 */
using System.Drawing;

namespace Utils
{
    /// <summary>
    /// 文字绘制类
    /// </summary>
    public class FontDraw
    {
        /// <summary>
        /// 在图片的指定区域内绘制文字：先填充背景色，边框大于0时绘制边框，再逐字绘制文字，
        /// 遇到换行符或超出区域右边时换行，区域外不绘制
        /// </summary>
        /// <param name="bmp">目标图片</param>
        /// <param name="text">文字内容</param>
        /// <param name="fontSize">文字大小</param>
        /// <param name="left">区域左边</param>
        /// <param name="top">区域上边</param>
        /// <param name="width">区域宽度</param>
        /// <param name="height">区域高度</param>
        /// <param name="fontSpacing">文字间的间隔，以象素为单位</param>
        /// <param name="fontBorder">文字边框，以象素为单位</param>
        /// <param name="margin">文字和边框的间距，以象素为单位</param>
        /// <param name="borderColor">文字边框颜色</param>
        /// <param name="backColor">文字背景颜色</param>
        /// <param name="fontColor">文字颜色</param>
        /// <param name="fontName">文字字体名称</param>
        /// <param name="fontStyle">文字样式</param>
        public void DrawFont(Bitmap bmp, string text, float fontSize, int left, int top, int width, int height, int fontSpacing, int fontBorder, int margin, Color borderColor, Color backColor, Color fontColor, string fontName, FontStyle fontStyle)
        {
            Rectangle box = new Rectangle(left, top, width, height);
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font(fontName, fontSize, fontStyle))
            using (SolidBrush backBrush = new SolidBrush(backColor))
            using (SolidBrush fontBrush = new SolidBrush(fontColor))
            using (StringFormat format = StringFormat.GenericTypographic)
            {
                // Clipping keeps every stroke inside the box, so lines that wrap past the bottom
                // are lost rather than drawn over the rest of the image.
                g.SetClip(box);
                g.FillRectangle(backBrush, box);
                if (fontBorder > 0)
                {
                    using (Region frame = new Region(box))
                    using (SolidBrush borderBrush = new SolidBrush(borderColor))
                    {
                        // Removing the box shrunk by fontBorder on each side leaves a band
                        // fontBorder pixels wide; a 100x55 box with border 2 gives 5500 - 96*51 =
                        // 604 border pixels.
                        frame.Exclude(Rectangle.Inflate(box, -fontBorder, -fontBorder));
                        g.FillRegion(borderBrush, frame);
                    }
                }
                // Null or empty text still leaves the background and frame painted.
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }
                // 空格也按其宽度计算
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                float lineHeight = font.GetHeight(g);
                // Text starts inside both frame and margin and stops the same distance from the
                // right edge: left 10, width 100, border 2 and margin 2 give x from 14 to 106.
                float startX = left + fontBorder + margin;
                float right = left + width - fontBorder - margin;
                float x = startX, y = top + fontBorder + margin;
                // Carriage returns are dropped so CRLF and LF each give exactly one line break.
                foreach (char c in text.Replace("\r", ""))
                {
                    if (c == '\n')
                    {
                        x = startX;
                        y += lineHeight;
                        continue;
                    }
                    string s = c.ToString();
                    float charWidth = g.MeasureString(s, font, PointF.Empty, format).Width;
                    // 下一个字会超出区域右边时换行，一行的第一个字总是绘制
                    if (x > startX && x + charWidth > right)
                    {
                        // Wrapping only when the line already holds a character means a character
                        // wider than the whole line is drawn at its start and clipped, instead of
                        // first leaving an empty line.
                        x = startX;
                        y += lineHeight;
                    }
                    g.DrawString(s, font, fontBrush, x, y, format);
                    // fontSpacing follows every character, so it also counts in the wrap test for
                    // the next one.
                    x += charWidth + fontSpacing;
                }
            }
        }
    }
}

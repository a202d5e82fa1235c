/*
 * Static System.Drawing and ZXing helpers. They load images from files or Base64, test a file's
 * first two bytes, render QR codes, put a logo on an image and compose a picture from template
 * items. MergeBmp is the main path: it finds the background item and sizes a canvas from it. For
 * each Image, Font or QrCode item it then clamps the item's size and position, asks CopyBmp for
 * the repeat positions and draws the item at each one through ImageHandle or FontDraw. Images
 * decoded from a MemoryStream keep that stream alive, because GDI+ reads from it while the image
 * exists. The caller owns and disposes the returned images.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;

namespace Utils
{
    /// <summary>
    /// 图像处理辅助类
    /// </summary>
    public class ImageProcess
    {
        /// <summary>
        /// 返回图片
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static Image GetImage(string filePath)
        {
            // A missing file gives null instead of an exception.
            if (!File.Exists(filePath))
            {
                return null;
            }
            // The whole file is copied into memory, opened with FileShare.ReadWrite so other
            // writers are not blocked. The image is decoded from the copy, so the file handle is
            // released when the using block ends.
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                //创建文件长度缓冲区
                byte[] bytes = new byte[fs.Length];
                //读取文件
                fs.Read(bytes, 0, bytes.Length);
                //创建内存流
                MemoryStream ms = new MemoryStream(bytes);
                if (ms != null)
                {
                    return Image.FromStream(ms);
                }
            }
            return null;
        }


        /// <summary>
        /// 判断指定文件是否是图片 出错时返回false
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static bool IsPic(string filename)
        {
            try
            {
                string filetype;
                using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                using (BinaryReader br = new BinaryReader(fs))
                {
                    // Each byte is turned into decimal text and the two are joined; for example,
                    // bytes 66 and 77 give "6677". Only the three codes tested below return true,
                    // so GIF returns false. A missing, unreadable or one-byte file falls into the
                    // catch.
                    filetype = br.ReadByte().ToString();
                    filetype += br.ReadByte().ToString();
                }
                //判断文件类型:255216是jpg；7173是gif；6677是BMP，13780是PNG；7790是exe,8297是rar 
                if (filetype == "255216" || filetype == "13780" || filetype == "6677")
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="text"></param>
        public static void WriteFile(string filePath, string text)
        {
            // The existing file is deleted and recreated, and the text is written with
            // StreamWriter's default UTF-8 encoding.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            FileStream fileStream = new FileStream(filePath, FileMode.Create);
            StreamWriter writer = new StreamWriter(fileStream);
            writer.Write(text);
            writer.Flush();
            writer.Close();
            fileStream.Close();
        }


        /// <summary>
        /// 创建目录
        /// </summary>
        /// <param name="DirPath"></param>
        public static void CreateDir(string DirPath)
        {
            if (!Directory.Exists(DirPath))
            {
                Directory.CreateDirectory(DirPath);
            }
        }


        /// <summary>
        /// 将图片转换成Base64字符串
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string ImageConvertToBase64(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return null;
            }
            Image img = GetImage(filePath);
            MemoryStream stream = new MemoryStream();
            // The image is re-encoded as PNG whatever its source format, then the stream is
            // rewound and copied out, so the Base64 result is always PNG data.
            img.Save(stream, ImageFormat.Png);
            byte[] arr = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(arr, 0, (int)stream.Length);
            stream.Dispose();
            img.Dispose();
            return Convert.ToBase64String(arr);
        }


        /// <summary>
        /// 将Base64字符串转为图片类型
        /// </summary>
        /// <param name="Base64Image"></param>
        /// <returns></returns>
        public static Image Base64ConvertToImage(string Base64Image)
        {
            // Invalid Base64 throws FormatException; an empty string decodes to zero bytes and
            // returns null.
            byte[] byteArray = Convert.FromBase64String(Base64Image);
            if (byteArray.Length == 0)
            {
                return null;
            }
            // The stream is left open, since GDI+ reads from it for as long as the Image lives.
            MemoryStream ms = new MemoryStream(byteArray);
            if (ms != null)
            {
                return Image.FromStream(ms);
            }
            return null;
        }

        /// <summary>
        /// 将Base64字符串转为Bitmap类型
        /// </summary>
        /// <param name="Base64Image"></param>
        /// <returns></returns>
        public static Bitmap Base64ConvertToBitmap(string Base64Image)
        {
            // Unlike Base64ConvertToImage, an empty string is not caught here and goes straight to
            // the Bitmap constructor.
            // The stream is left open, since GDI+ reads from it for as long as the Bitmap lives.
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(Base64Image));
            if (ms != null)
            {
                return new Bitmap(ms);
            }
            return null;
        }

        /// <summary>  
        /// 把Logo添加到二维码中心  
        /// </summary>  
        /// <param name="img">二维码图片</param>  
        /// <param name="LogoWidth">Logo宽度</param>  
        /// <param name="LogoHeight">Logo高度</param>  
        /// <param name="LogoFile">Logo文件路径</param>  
        /// <returns></returns>  
        public static Image AddLogo(Image img, int Width, int Height, int LogoWidth, int LogoHeight, string LogoFile)
        {
            Stream st = new MemoryStream();
            // Saving to PNG and decoding again gives a copy that does not depend on img. It is
            // drawn onto a 24-bit canvas, which has no alpha channel, at the source's resolution.
            img.Save(st, ImageFormat.Png);
            Image srcImg = Image.FromStream(st);
            Bitmap bmp = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
            bmp.SetResolution(srcImg.HorizontalResolution, srcImg.VerticalResolution);
            Graphics g = Graphics.FromImage(bmp);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Only the top-left Width×Height pixels of the source are copied; a smaller source
            // leaves the rest of the canvas as initialised.
            g.DrawImage(srcImg, new Rectangle(0, 0, Width, Height), 0, 0, Width, Height, GraphicsUnit.Pixel);
            srcImg.Dispose();
            st.Dispose();
            Image iSource = Image.FromFile(LogoFile);
            //裁剪图像  
            Image iLogo = null;
            // The logo is scaled to LogoWidth×LogoHeight on a 32-bit ARGB bitmap, so its
            // transparency survives until it is drawn on the code.
            using (var iBitmapLogo = new Bitmap(LogoWidth, LogoHeight, PixelFormat.Format32bppArgb))
            {
                using (var iGraphicLogo = Graphics.FromImage(iBitmapLogo))
                {
                    iGraphicLogo.DrawImage(iSource, new Rectangle(0, 0, LogoWidth, LogoHeight));
                }
                iLogo = new Bitmap(iBitmapLogo);
            }
            //透明底板
            Bitmap objBmpImage = new Bitmap(bmp);
            objBmpImage.SetResolution(LogoWidth, LogoHeight);
            // 初始化Graphics类  
            Graphics grap = Graphics.FromImage(objBmpImage);
            // 开始合成图片  
            int x = (Width - LogoWidth) / 2;
            int y = (Height - LogoHeight) / 2;
            grap.DrawImage(iLogo, new Rectangle(x, y, LogoWidth, LogoHeight), 0, 0, LogoWidth, LogoHeight, GraphicsUnit.Pixel);
            // srcImg now refers to the composite, so the srcImg.Dispose below frees objBmpImage a
            // second time; the first srcImg was already freed above.
            srcImg = objBmpImage;
            Stream stream = new MemoryStream();
            srcImg.Save(stream, ImageFormat.Png);
            iSource.Dispose();
            iLogo.Dispose();
            //释放资源    
            objBmpImage.Dispose();
            grap.Dispose();//releases the resources  
            bmp.Dispose();
            g.Dispose();
            srcImg.Dispose();
            // The caller's img reference is replaced by a new image decoded from the PNG stream,
            // which stays open for that image's lifetime; the object originally passed in is not
            // disposed here.
            img = Image.FromStream(stream);
            return img;
        }


        /// <summary>
        /// 二维码制作
        /// </summary>
        /// <param name="CodeText"></param>
        /// <param name="Width"></param>
        /// <param name="Height"></param>
        /// <param name="Margin"></param>
        /// <param name="Level"></param>
        /// <returns></returns>
        public static Image EncodeQr(string CodeText, int Width, int Height, int Margin, ErrorCorrectionLevel Level)
        {
            //产生一个bitmap对象  
            BarcodeWriter barcodeWriter = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new QrCodeEncodingOptions
                {
                    Height = Height, /*高度*/
                    Width = Width, /*宽度*/
                    Margin = Margin,/*二维码与图片边缘的距离*/
                    ErrorCorrection = Level,
                    CharacterSet = "utf-8"
                },
                Renderer = new ZXing.Rendering.BitmapRenderer()
            };

            // The stream is left open, since GDI+ reads from it for as long as the Image lives.
            MemoryStream Ms = new MemoryStream();
            if (Ms != null)
            {
                // The rendered bitmap is disposed once its PNG bytes are in Ms. The returned image
                // is decoded from that stream, and the utf-8 CharacterSet lets non-ASCII text be
                // encoded.
                using (Bitmap QrBmp = barcodeWriter.Write(CodeText))
                {
                    QrBmp.Save(Ms, ImageFormat.Png);
                }
                return Image.FromStream(Ms);
            }
            return null;
        }

        /// <summary>
        /// 获得枚举属性名词的方法，如获取ErrorCorrectionLevel的L属性
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetDescription(Enum value)
        {
            // Finds the field named after the value and returns its DescriptionAttribute text, or
            // the name when it has none. A value that is not a single defined name makes GetField
            // return null and the chained call throw.
            var AttributeArray = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            if (AttributeArray.Length == 0)
            {
                return value.ToString();
            }
            else
            {
                return (AttributeArray[0] as System.ComponentModel.DescriptionAttribute).Description;
            }
        }


        /// <summary>
        /// 图片合并
        /// </summary>
        /// <param name="Public_Itm">图像组</param>
        /// <returns></returns>
        public static Bitmap MergeBmp(List<ImageTemplateModel> Public_Itm)
        {
            // Items is the caller's list, so the clamping below changes the caller's
            // ImageTemplateModel objects.
            List<ImageTemplateModel> Items = Public_Itm;
            if (Items.Count == 0)
            {
                return null;
            }
            //图片合并标准底版
            ImageTemplateModel BG = null;
            //获取背景图
            foreach (ImageTemplateModel m in Items)
            {
                // The loop does not stop at a match, so with several background items the last one
                // wins.
                if (m.ItemType == (int)ImageItemType.ImgBG)
                {
                    BG = m;
                }
            }
            if (BG == null)
            {
                return null;
            }
            Image bg = ImageProcess.Base64ConvertToImage(BG.ImageItem);
            int Width = 0, Height = 0;
            // The canvas takes the background's pixel size where the background's Range component
            // is 0, and the Range otherwise.
            if (BG.Range.X == 0)
            {
                Width = bg.Width;
            }
            else
            {
                Width = BG.Range.X;
            }
            if (BG.Range.Y == 0)
            {
                Height = bg.Height;
            }
            else
            {
                Height = BG.Range.Y;
            }
            //新图片填充
            Bitmap bmp = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
            // Only the DPI metadata changes; the pixel size stays Width×Height.
            bmp.SetResolution(300, 300);
            ImageHandle img = new ImageHandle();
            using (Bitmap bgBmp = new Bitmap(bg))
            {
                img.Draw(bmp, 0, 0, bgBmp);
            }
            bg.Dispose();
            //绘制所有活动组件
            foreach (ImageTemplateModel m in Items)
            {
                Point p = m.Range;
                // The item size is capped at the canvas: a Range.X of 800 on a 600-wide canvas
                // becomes 600. Negative locations become 0, while locations past the canvas edge
                // are left as they are.
                if (m.Range.X > Width)
                {
                    p.X = Width;
                }
                if (m.Range.Y > Height)
                {
                    p.Y = Height;
                }
                m.Range = p;
                p = m.Location;
                if (m.Location.X < 0)
                {
                    p.X = 0;
                }
                if (m.Location.Y < 0)
                {
                    p.Y = 0;
                }
                m.Location = p;
                // The background is not redrawn here, and other item types are ignored.
                switch (m.ItemType)
                {
                    case (int)ImageItemType.Image:
                        Bitmap itemImg = ImageProcess.Base64ConvertToBitmap(m.ImageItem);
                        Bitmap zoomItem;
                        // The item is scaled to its Range size before drawing, and the scaled copy
                        // is drawn at every position from CopyBmp.
                        img.Zoom(itemImg, m.Range.X, m.Range.Y, out zoomItem, ImageHandle.ZoomType.BilinearInterpolation);
                        // CopyBmp returns the item's own location first, followed by any repeats
                        // its ItemCopyNum layout adds.
                        foreach (Point k in ImageProcess.CopyBmp(m.ItemCopyNum, Width, Height, m.Location.X, m.Location.Y, m.ItemCopyTop, m.ItemCopyLeft))
                        {
                            img.Draw(bmp, k.X, k.Y, zoomItem);
                        }
                        zoomItem.Dispose();
                        itemImg.Dispose();
                        break;
                    case (int)ImageItemType.Font:
                        FontDraw font = new FontDraw();
                        foreach (Point k in ImageProcess.CopyBmp(m.ItemCopyNum, Width, Height, m.Location.X, m.Location.Y, m.ItemCopyTop, m.ItemCopyLeft))
                        {
                            // Text is drawn once per position, with Range as its box and the
                            // stored ARGB integers converted to colours.
                            font.DrawFont(bmp, m.Text, m.FontSize, k.X, k.Y, m.Range.X, m.Range.Y, m.FontSpacing, m.FontBorder, m.Margin, Color.FromArgb(m.FontBorderColor), Color.FromArgb(m.FontBackGroundColor), Color.FromArgb(m.FontColor), m.FontName, m.FontStyle);
                        }
                        break;
                    case (int)ImageItemType.QrCode:
                        try
                        {
                            // Margin 1 and level H are fixed for every QR item. Any exception from
                            // encoding or drawing is caught below, so the item is silently left
                            // out.
                            Image QrCode = ImageProcess.EncodeQr(m.Text, m.Range.X, m.Range.Y, 1, ErrorCorrectionLevel.H);
                            Bitmap QrCodeBmp = new Bitmap(QrCode);
                            foreach (Point k in ImageProcess.CopyBmp(m.ItemCopyNum, Width, Height, m.Location.X, m.Location.Y, m.ItemCopyTop, m.ItemCopyLeft))
                            {
                                img.Draw(bmp, k.X, k.Y, QrCodeBmp);
                            }
                            QrCodeBmp.Dispose();
                            QrCode.Dispose();
                        }
                        catch { }
                        break;
                }
            }
            return bmp;
        }


        /// <summary>
        /// 坐标组
        /// </summary>
        /// <param name="ItemCopyTop"></param>
        /// <param name="ItemCopyLeft"></param>
        /// <param name="Width"></param>
        /// <param name="Height"></param>
        /// <returns></returns>
        public static List<Point> CopyBmp(string ItemCopyNum, int Width, int Height, int Left, int Top, int OffsetTop = 0, int OffsetLeft = 0)
        {
            // The given location is always the first point. An empty, null or unknown layout
            // string adds nothing, so the item is drawn once.
            List<Point> i = new List<Point>();
            i.Add(new Point(Left, Top));
            int x = 0;
            int y = 0;
            // The offsets shrink the area before it is divided. For example, Height 1000,
            // OffsetTop 100, Top 50 and "三行一列" give y = 300 and points at Top 50, 350 and 650.
            Width -= OffsetLeft;
            Height -= OffsetTop;
            switch (ItemCopyNum)
            {
                case "":
                    break;
                case "两行一列":
                    i.Add(new Point(Left, Top + Height / 2));
                    break;
                case "三行一列":
                    y = Height / 3;
                    i.Add(new Point(Left, Top + y));
                    i.Add(new Point(Left, Top + y * 2));
                    break;
                case "四行一列":
                    y = Height / 4;
                    i.Add(new Point(Left, Top + y));
                    i.Add(new Point(Left, Top + y * 2));
                    i.Add(new Point(Left, Top + y * 3));
                    break;
                case "五行一列":
                    y = Height / 5;
                    i.Add(new Point(Left, Top + y));
                    i.Add(new Point(Left, Top + y * 2));
                    i.Add(new Point(Left, Top + y * 3));
                    i.Add(new Point(Left, Top + y * 4));
                    break;
                case "一行两列":
                    i.Add(new Point(Left + Width / 2, Top));
                    break;
                case "两行两列":
                    // For two-column layouts, the second column starts half the remaining width to
                    // the right; rows divide the remaining height, and points are added row by
                    // row.
                    x = Width / 2;
                    y = Height / 2;
                    i.Add(new Point(Left + x, Top));
                    i.Add(new Point(Left, Top + y));
                    i.Add(new Point(Left + x, Top + y));
                    break;
                case "三行两列":
                    x = Width / 2;
                    y = Height / 3;
                    i.Add(new Point(Left + x, Top));
                    i.Add(new Point(Left, Top + y));
                    i.Add(new Point(Left + x, Top + y));
                    i.Add(new Point(Left, Top + y * 2));
                    i.Add(new Point(Left + x, Top + y * 2));
                    break;
                case "四行两列":
                    x = Width / 2;
                    y = Height / 4;
                    i.Add(new Point(Left + x, Top));
                    i.Add(new Point(Left, Top + y));
                    i.Add(new Point(Left + x, Top + y));
                    i.Add(new Point(Left, Top + y * 2));
                    i.Add(new Point(Left + x, Top + y * 2));
                    i.Add(new Point(Left, Top + y * 3));
                    i.Add(new Point(Left + x, Top + y * 3));
                    break;
                case "五行两列":
                    x = Width / 2;
                    y = Height / 5;
                    i.Add(new Point(Left + x, Top));
                    i.Add(new Point(Left, Top + y));
                    i.Add(new Point(Left + x, Top + y));
                    i.Add(new Point(Left, Top + y * 2));
                    i.Add(new Point(Left + x, Top + y * 2));
                    i.Add(new Point(Left, Top + y * 3));
                    i.Add(new Point(Left + x, Top + y * 3));
                    i.Add(new Point(Left, Top + y * 4));
                    i.Add(new Point(Left + x, Top + y * 4));
                    break;
            }
            return i;
        }
    }
}

/*
 * Exercises ImageProcess (template merging, copy layout, QR codes with logos, file and base64
 * helpers), ImageHandle (zoom, drawing, memory access, rotation) and PointBitmap. The tests build
 * small solid bitmaps and count the pixels that match a colour inside rectangles. Images reach
 * ImageProcess as base64 of PNGs saved in fresh temp folders, and QR output is checked by decoding
 * it with ZXing. Exact counts come from box geometry; text, being antialiased, is checked only
 * with loose thresholds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Utils;
using Xunit;
using ZXing;
using ZXing.QrCode.Internal;

namespace Utils.Tests
{
    public class ImageTests
    {
        /// <summary>
        /// Opaque colours, so comparisons with GetPixel results, which carry alpha, are exact.
        /// </summary>
        private static readonly Color Red = Color.FromArgb(255, 255, 0, 0);
        private static readonly Color Blue = Color.FromArgb(255, 0, 0, 255);
        private static readonly Color Green = Color.FromArgb(255, 0, 255, 0);
        private static readonly Color White = Color.FromArgb(255, 255, 255, 255);

        /// <summary>
        /// The 32-bit ARGB format keeps alpha, so a transparent fill stays transparent, as the Draw
        /// test needs.
        /// </summary>
        private static Bitmap Filled(int width, int height, Color c)
        {
            Bitmap b = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(c);
            }
            return b;
        }

        /// <summary>
        /// Each image goes into a new folder under a name without an extension, so readers must go
        /// by the file's content.
        /// </summary>
        private static string SaveTemp(Image img, ImageFormat format)
        {
            string dir = StoreTests.NewDir();
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "img");
            img.Save(file, format);
            return file;
        }

        private static string Base64(Bitmap b)
        {
            return ImageProcess.ImageConvertToBase64(SaveTemp(b, ImageFormat.Png));
        }

        /// <summary>
        /// Null when no code is found, so a failed read shows up as an assertion mismatch rather
        /// than an exception.
        /// </summary>
        private static string Decode(Bitmap b)
        {
            Result r = new BarcodeReader().Decode(b);
            return r == null ? null : r.Text;
        }

        /// <summary>
        /// Right and Bottom are exclusive, so a 20x20 rectangle covers exactly 400 pixels.
        /// </summary>
        private static int Count(Bitmap b, Rectangle area, Func<Color, bool> match)
        {
            int n = 0;
            for (int y = area.Top; y < area.Bottom; y++)
            {
                for (int x = area.Left; x < area.Right; x++)
                {
                    if (match(b.GetPixel(x, y)))
                    {
                        n++;
                    }
                }
            }
            return n;
        }

        /// <summary>
        /// A bold 12-point blue text item with a green frame colour, margin 2 and spacing 1; only
        /// the text, box and frame width vary.
        /// </summary>
        private static ImageTemplateModel Text(string text, int left, int top, int width, int height, int border)
        {
            return new ImageTemplateModel
            {
                ItemType = (int)ImageItemType.Font, Text = text, Location = new Point(left, top), Range = new Point(width, height),
                FontSize = 12, FontName = "DejaVu Sans", FontStyle = FontStyle.Bold, FontColor = Blue.ToArgb(), FontBorderColor = Green.ToArgb(),
                FontBorder = border, Margin = 2, FontSpacing = 1, ItemCopyNum = ""
            };
        }

        [Fact]
        public void MergeBmp_DrawsEachItemAtItsLocationOnTheBackground()
        {
            // The red square uses the 一行两列 layout with no offsets, so the 200-pixel background
            // width is split in two and the second copy lands 100 pixels further right, at x 110.
            // The first text box has a frame and a CRLF break; the second has no frame and enough
            // text to wrap.
            List<ImageTemplateModel> items = new List<ImageTemplateModel>
            {
                new ImageTemplateModel { ItemType = (int)ImageItemType.ImgBG, ImageItem = Base64(Filled(200, 150, White)) },
                new ImageTemplateModel { ItemType = (int)ImageItemType.Image, ImageItem = Base64(Filled(20, 20, Red)), Location = new Point(10, 10), Range = new Point(20, 20), ItemCopyNum = "一行两列" },
                Text("HI\r\nHI", 10, 40, 100, 55, 2),
                Text("HIHIHIHIHI", 10, 100, 100, 45, 0),
                new ImageTemplateModel { ItemType = (int)ImageItemType.QrCode, Text = "U", Location = new Point(125, 75), Range = new Point(70, 70), ItemCopyNum = "" },
            };
            Bitmap bmp = ImageProcess.MergeBmp(items);

            Assert.Equal(new Size(200, 150), bmp.Size);
            Assert.Equal(0, Count(bmp, new Rectangle(0, 0, 10, 10), c => c != White));
            // Each copy is fully red, 20x20 = 400 pixels, and the strip between them stays white.
            Assert.Equal(400, Count(bmp, new Rectangle(10, 10, 20, 20), c => c == Red));
            Assert.Equal(400, Count(bmp, new Rectangle(110, 10, 20, 20), c => c == Red));
            Assert.Equal(0, Count(bmp, new Rectangle(30, 10, 80, 20), c => c != White));

            Rectangle framed = new Rectangle(10, 40, 100, 55);
            // The frame is 2 pixels wide: 100*55 - 96*51 = 604 pixels, and no text pixel is green.
            Assert.Equal(100 * 55 - 96 * 51, Count(bmp, framed, c => c == Green));
            // Text begins at y 44 (top 40, frame 2, margin 2); blue in both the upper and the
            // lower band shows the CRLF started a second line.
            Assert.True(Count(bmp, new Rectangle(14, 44, 92, 20), c => c == Blue) > 20);
            Assert.True(Count(bmp, new Rectangle(14, 64, 92, 27), c => c == Blue) > 20);
            Rectangle plain = new Rectangle(10, 100, 100, 45);
            Assert.Equal(0, Count(bmp, plain, c => c == Green));
            // The text width is 100 - 2*2 = 96 pixels, which cannot hold all ten bold characters,
            // so blue also appears low in the box.
            Assert.True(Count(bmp, new Rectangle(10, 122, 100, 23), c => c == Blue) > 20);
            // Every bluish pixel of the image lies in the two text boxes; the red, white and black
            // of the other items never pass this test, so text stayed inside its clip.
            int bluish = Count(bmp, new Rectangle(0, 0, 200, 150), c => c.B > 150 && c.R < 150);
            Assert.Equal(bluish, Count(bmp, framed, c => c.B > 150 && c.R < 150) + Count(bmp, plain, c => c.B > 150 && c.R < 150));

            // The QR item, cropped to its 70x70 range, decodes to its text and is drawn in pure
            // black.
            Assert.Equal("U", Decode(bmp.Clone(new Rectangle(125, 75, 70, 70), PixelFormat.Format32bppArgb)));
            Assert.True(Count(bmp, new Rectangle(125, 75, 70, 70), c => c.R == 0 && c.G == 0 && c.B == 0) > 500);
        }

        [Fact]
        public void MergeBmp_NeedsABackgroundAndMovesNegativeLocationsToZero()
        {
            // MergeBmp returns null without an ImgBG item, both for an empty list and for a list
            // holding only a picture.
            Assert.Null(ImageProcess.MergeBmp(new List<ImageTemplateModel>()));
            ImageTemplateModel picture = new ImageTemplateModel { ItemType = (int)ImageItemType.Image, ImageItem = Base64(Filled(10, 10, Red)), Location = new Point(-5, -3), Range = new Point(10, 10), ItemCopyNum = "" };
            Assert.Null(ImageProcess.MergeBmp(new List<ImageTemplateModel> { picture }));

            ImageTemplateModel bg = new ImageTemplateModel { ItemType = (int)ImageItemType.ImgBG, ImageItem = Base64(Filled(30, 30, White)) };
            Bitmap bmp = ImageProcess.MergeBmp(new List<ImageTemplateModel> { bg, picture });
            // The picture placed at (-5,-3) is drawn whole at (0,0), all 100 red pixels, and the
            // pixel just past it stays white.
            Assert.Equal(100, Count(bmp, new Rectangle(0, 0, 10, 10), c => c == Red));
            Assert.Equal(White, bmp.GetPixel(10, 10));

            // A Range on the background item sets the canvas size, 20x40, in place of the image's
            // own 30x30.
            bg.Range = new Point(20, 40);
            Assert.Equal(new Size(20, 40), ImageProcess.MergeBmp(new List<ImageTemplateModel> { bg }).Size);
        }

        [Fact]
        public void CopyBmp_SpreadsCopiesOverTheAreaLessTheOffsets()
        {
            // CopyBmp returns one point per copy, starting at the given point. An empty layout
            // gives a single copy; otherwise the height less the sixth argument and the width less
            // the seventh are split evenly. Three rows over 200 - 20 step by 60, and two columns
            // over 300 - 40 step by 130.
            Assert.Equal(new[] { new Point(5, 5) }, ImageProcess.CopyBmp("", 300, 200, 5, 5));
            Assert.Equal(new[] { new Point(5, 5), new Point(5, 65), new Point(5, 125) }, ImageProcess.CopyBmp("三行一列", 300, 200, 5, 5, 20, 0));
            Assert.Equal(new[] { new Point(5, 5), new Point(135, 5) }, ImageProcess.CopyBmp("一行两列", 300, 200, 5, 5, 0, 40));
            Assert.Equal(new[] { new Point(5, 5), new Point(135, 5), new Point(5, 95), new Point(135, 95) }, ImageProcess.CopyBmp("两行两列", 300, 200, 5, 5, 20, 40));
        }

        [Fact]
        public void EncodeQr_IsReadBackAndAddLogoKeepsItReadable()
        {
            // Level H is the strongest QR error correction, which keeps the code readable once a
            // logo covers its middle; the text includes non-ASCII characters.
            Image qr = ImageProcess.EncodeQr("https://www.example.com/中文", 120, 120, 1, ErrorCorrectionLevel.H);
            Assert.Equal(new Size(120, 120), qr.Size);
            Assert.Equal("https://www.example.com/中文", Decode(new Bitmap(qr)));

            string logo = SaveTemp(Filled(20, 20, Red), ImageFormat.Png);
            Bitmap withLogo = new Bitmap(ImageProcess.AddLogo(qr, 120, 120, 20, 20, logo));
            Assert.Equal(new Size(120, 120), withLogo.Size);
            // The 20x20 logo is centred, so the middle pixel (60,60) is red.
            Assert.Equal(Red, withLogo.GetPixel(60, 60));
            Assert.Equal("https://www.example.com/中文", Decode(withLogo));
        }

        [Fact]
        public void ImageHelpers_ConvertCheckAndWriteFiles()
        {
            string png = SaveTemp(Filled(3, 2, Red), ImageFormat.Png);
            Assert.Equal(new Size(3, 2), ImageProcess.GetImage(png).Size);
            string b64 = ImageProcess.ImageConvertToBase64(png);
            // The last pixel survives the base64 round trip into both Image and Bitmap.
            Assert.Equal(Red, new Bitmap(ImageProcess.Base64ConvertToImage(b64)).GetPixel(2, 1));
            Assert.Equal(Red, ImageProcess.Base64ConvertToBitmap(b64).GetPixel(2, 1));

            // IsPic accepts PNG, JPEG and BMP content and rejects GIF, although the file names
            // carry no extension.
            Assert.True(ImageProcess.IsPic(png));
            Assert.True(ImageProcess.IsPic(SaveTemp(Filled(3, 2, Red), ImageFormat.Jpeg)));
            Assert.True(ImageProcess.IsPic(SaveTemp(Filled(3, 2, Red), ImageFormat.Bmp)));
            Assert.False(ImageProcess.IsPic(SaveTemp(Filled(3, 2, Red), ImageFormat.Gif)));

            string missing = Path.Combine(StoreTests.NewDir(), "none.png");
            // A missing file gives null or false instead of throwing, and an empty base64 string
            // gives null.
            Assert.Null(ImageProcess.GetImage(missing));
            Assert.Null(ImageProcess.ImageConvertToBase64(missing));
            Assert.False(ImageProcess.IsPic(missing));
            Assert.Null(ImageProcess.Base64ConvertToImage(""));

            string dir = StoreTests.NewDir();
            ImageProcess.CreateDir(dir);
            string file = Path.Combine(dir, "a.txt");
            ImageProcess.WriteFile(file, "a longer first text");
            ImageProcess.WriteFile(file, "short");
            Assert.Equal("short", File.ReadAllText(file));

            Assert.Equal("文字", ImageProcess.GetDescription(ImageItemType.Font));
            // For this ZoomType member, GetDescription returns the member name itself.
            Assert.Equal("BilinearInterpolation", ImageProcess.GetDescription(ImageHandle.ZoomType.BilinearInterpolation));
        }

        [Fact]
        public void Zoom_ScalesByNearestAndBilinear()
        {
            ImageHandle h = new ImageHandle();
            Bitmap src = Filled(2, 2, Red);
            src.SetPixel(1, 0, Blue);
            Bitmap dst;
            // Doubling a 2x2 image by nearest neighbour maps target (2,1) to source (1,0), the
            // blue pixel, and target (1,3) to source (0,1), which is red.
            Assert.True(h.Zoom(src, 4, 4, out dst, ImageHandle.ZoomType.NearestNeighborInterpolation));
            Assert.Equal(new Size(4, 4), dst.Size);
            Assert.Equal(Blue, dst.GetPixel(2, 1));
            Assert.Equal(Red, dst.GetPixel(1, 3));

            Bitmap grey = Filled(4, 4, Color.FromArgb(255, 200, 100, 50));
            Assert.True(h.Zoom(grey, 8, 8, out dst, ImageHandle.ZoomType.BilinearInterpolation));
            Assert.Equal(new Size(8, 8), dst.Size);
            // Bilinear scaling of a uniform colour keeps that colour at interior pixel (4,4),
            // while border pixel (0,0) is left with alpha 0.
            Assert.Equal(grey.GetPixel(1, 1), dst.GetPixel(4, 4));
            Assert.Equal(0, dst.GetPixel(0, 0).A);

            // A same-size bilinear zoom keeps pixels exactly, and a null source returns false.
            Assert.True(h.Zoom(src, 2, 2, out dst, ImageHandle.ZoomType.BilinearInterpolation));
            Assert.Equal(Blue, dst.GetPixel(1, 0));
            Assert.False(h.Zoom(null, 2, 2, out dst, ImageHandle.ZoomType.BilinearInterpolation));
        }

        [Fact]
        public void Draw_SkipsTransparentPixelsAndClipsAtTheEdges()
        {
            ImageHandle h = new ImageHandle();
            Bitmap target = Filled(10, 10, White);
            Bitmap picture = Filled(4, 4, Color.FromArgb(0, 0, 0, 0));
            picture.SetPixel(0, 0, Red);
            picture.SetPixel(3, 3, Blue);

            // Only the two opaque pixels of the picture are copied, offset by (3,2); the
            // transparent ones leave the target white, so 100 - 2 = 98 stay white.
            h.Draw(target, 3, 2, picture);
            Assert.Equal(Red, target.GetPixel(3, 2));
            Assert.Equal(Blue, target.GetPixel(6, 5));
            Assert.Equal(98, Count(target, new Rectangle(0, 0, 10, 10), c => c == White));

            // At (8,8) only the top-left 2x2 part of the picture fits, and only its red pixel is
            // opaque, so one more pixel changes; a negative x throws ArgumentException.
            h.Draw(target, 8, 8, picture);
            Assert.Equal(Red, target.GetPixel(8, 8));
            Assert.Equal(97, Count(target, new Rectangle(0, 0, 10, 10), c => c == White));
            Assert.Throws<ArgumentException>(() => h.Draw(target, -1, 0, picture));
        }

        [Fact]
        public void GetMemory_LeavesTheBitmapAsItWas()
        {
            Bitmap b = Filled(6, 6, White);
            b.SetPixel(3, 3, Red);
            // GetMemory over a 3x3 part leaves every pixel as it was: the red one and the 35 white
            // ones.
            new ImageHandle().GetMemory(b, new Rectangle(2, 2, 3, 3));
            Assert.Equal(Red, b.GetPixel(3, 3));
            Assert.Equal(35, Count(b, new Rectangle(0, 0, 6, 6), c => c == White));
        }

        [Fact]
        public void Rotation_TurnsExactlyByRightAnglesAndBoundsOtherAngles()
        {
            ImageHandle h = new ImageHandle();
            Bitmap src = Filled(4, 2, White);
            src.SetPixel(0, 0, Red);
            src.SetPixel(3, 1, Blue);
            Bitmap dst;

            Assert.True(h.Rotation(src, 0, out dst));
            Assert.Equal(Blue, dst.GetPixel(3, 1));
            // Positive angles turn counterclockwise on screen: the red top-left pixel ends
            // bottom-left in the 2x4 result, and the blue bottom-right pixel ends top-right.
            h.Rotation(src, 90, out dst);
            Assert.Equal(new Size(2, 4), dst.Size);
            Assert.Equal(Red, dst.GetPixel(0, 3));
            Assert.Equal(Blue, dst.GetPixel(1, 0));
            // -90 turns the other way, and the six remaining white pixels show that nothing is
            // blended at right angles.
            h.Rotation(src, -90, out dst);
            Assert.Equal(new Size(2, 4), dst.Size);
            Assert.Equal(Red, dst.GetPixel(1, 0));
            Assert.Equal(Blue, dst.GetPixel(0, 3));
            Assert.Equal(6, Count(dst, new Rectangle(0, 0, 2, 4), c => c == White));
            h.Rotation(src, 180, out dst);
            Assert.Equal(Red, dst.GetPixel(3, 1));
            Assert.Equal(Blue, dst.GetPixel(0, 0));

            // Other angles get the bounding box of the turned image: 100 cos30 + 50 sin30 ≈ 111.6
            // and 100 sin30 + 50 cos30 ≈ 93.3, truncated to 111x93. Corners outside the image stay
            // transparent, and the centre is red.
            h.Rotation(Filled(100, 50, Red), 30, out dst);
            Assert.Equal(new Size(111, 93), dst.Size);
            Assert.Equal(0, dst.GetPixel(0, 0).A);
            Assert.Equal(Red, dst.GetPixel(55, 46));
            Assert.False(h.Rotation(null, 90, out dst));
        }

        [Fact]
        public void PointBitmap_ReadsAndWritesPixelsAtEachDepth()
        {
            Bitmap b32 = Filled(3, 3, White);
            PointBitmap p = new PointBitmap(b32);
            // Pixel access happens between LockBits and UnlockBits; writes, alpha included, reach
            // the bitmap once it is unlocked.
            p.LockBits();
            p.SetPixel(1, 2, Color.FromArgb(100, 10, 20, 30));
            Assert.Equal(Color.FromArgb(100, 10, 20, 30), p.GetPixel(1, 2));
            p.UnlockBits();
            Assert.Equal(Color.FromArgb(100, 10, 20, 30), b32.GetPixel(1, 2));

            Bitmap b24 = new Bitmap(3, 3, PixelFormat.Format24bppRgb);
            p = new PointBitmap(b24);
            p.LockBits();
            // 24-bit pixels have no alpha, so the colour reads back opaque; an untouched pixel
            // reads black.
            p.SetPixel(2, 1, Color.FromArgb(10, 20, 30));
            Assert.Equal(Color.FromArgb(10, 20, 30), p.GetPixel(2, 1));
            Assert.Equal(Color.FromArgb(0, 0, 0), p.GetPixel(1, 1));
            p.UnlockBits();
            Assert.Equal(24, p.Depth);

            Bitmap b8 = new Bitmap(4, 2, PixelFormat.Format8bppIndexed);
            p = new PointBitmap(b8);
            p.LockBits();
            // In an 8-bit indexed image these greys read back as written, while the untouched
            // neighbour and the pixel in row 1 stay black, so each write reaches only its own
            // pixel.
            p.SetPixel(3, 0, Color.FromArgb(99, 99, 99));
            p.SetPixel(2, 0, Color.FromArgb(77, 77, 77));
            Assert.Equal(Color.FromArgb(77, 77, 77), p.GetPixel(2, 0));
            Assert.Equal(Color.FromArgb(0, 0, 0), p.GetPixel(1, 0));
            Assert.Equal(Color.FromArgb(99, 99, 99), p.GetPixel(3, 0));
            Assert.Equal(Color.FromArgb(0, 0, 0), p.GetPixel(0, 1));
            p.UnlockBits();

            // 1-bit indexed images are refused when locking.
            Assert.Throws<ArgumentException>(() => new PointBitmap(new Bitmap(8, 8, PixelFormat.Format1bppIndexed)).LockBits());
        }
    }
}

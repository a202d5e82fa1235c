/*
 * Reads and writes single pixels of an 8, 24 or 32 bits-per-pixel Bitmap through a raw pointer.
 * LockBits must run first: it records Width, Height and Depth, locks the pixel data and keeps the
 * Scan0 pointer that GetPixel and SetPixel offset into. UnlockBits must run afterwards to release
 * the bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Utils
{
    public class PointBitmap
    {
        private Bitmap source = null;
        IntPtr Iptr = IntPtr.Zero;
        BitmapData bitmapData = null;

        public PointBitmap(Bitmap source)
        {
            this.source = source;
        }

        public void LockBits()
        {
            try
            {
                Width = source.Width;
                Height = source.Height;

                Rectangle lockBitsSize = new Rectangle(0, 0, Width, Height);

                Depth = Image.GetPixelFormatSize(source.PixelFormat);

                // Other depths throw before the bitmap is locked, so a failed call leaves nothing
                // to unlock.
                if (Depth != 8 && Depth != 24 && Depth != 32)
                {
                    throw new ArgumentException("Only 8, 24 and 32 bpp images are supported.");
                }

                bitmapData = source.LockBits(
                    lockBitsSize,
                    ImageLockMode.ReadWrite,
                    source.PixelFormat
                );

                Iptr = bitmapData.Scan0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void UnlockBits()
        {
            try
            {
                source.UnlockBits(bitmapData);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public unsafe Color GetPixel(int x, int y)
        {
            unsafe
            {
                byte* curpos = (byte*)(void*)Iptr;
                // Rows can be padded, so rows are Stride bytes apart. Within a row, a 24 bpp pixel
                // at x = 3 starts at 24 * 3 / 8 = 9 bytes. x and y are not checked against Width
                // and Height.
                curpos += bitmapData.Stride * y;
                curpos += Depth * x / 8;

                Color result = Color.Empty;

                if (Depth == 32) // For 32 bpp get Red, Green, Blue and Alpha
                {
                    // Channel bytes are stored blue first, the reverse of ARGB order.
                    byte a = *(curpos + 3);
                    int r = *(curpos + 2);
                    int g = *(curpos + 1);
                    int b = *(curpos + 0);
                    result = Color.FromArgb(a, r, g, b);
                }
                else if (Depth == 24) // For 24 bpp get Red, Green and Blue
                {
                    int r = *(curpos + 2);
                    int g = *(curpos + 1);
                    int b = *(curpos + 0);
                    result = Color.FromArgb(r, g, b);
                }
                else if (Depth == 8)
                {
                    // The byte is used directly as a gray level, and no palette is looked up.
                    int gray = *(curpos);
                    result = Color.FromArgb(gray, gray, gray);
                }

                return result;
            }
        }

        /// <summary>
        /// Writes channels in the same blue-first byte order that GetPixel reads. At 8 bpp only the
        /// blue component is stored as the byte.
        /// </summary>
        public unsafe void SetPixel(int x, int y, Color c)
        {
            unsafe
            {
                byte* curpos = (byte*)(void*)Iptr;
                curpos += bitmapData.Stride * y;
                curpos += Depth * x / 8;

                if (Depth == 32) // For 32 bpp set Red, Green, Blue and Alpha
                {
                    *(curpos + 3) = c.A;
                    *(curpos + 2) = c.R;
                    *(curpos + 1) = c.G;
                    *(curpos + 0) = c.B;
                }
                else if (Depth == 24) // For 24 bpp set Red, Green and Blue
                {
                    *(curpos + 2) = c.R;
                    *(curpos + 1) = c.G;
                    *(curpos + 0) = c.B;
                }
                else if (Depth == 8 )
                {
                    *(curpos + 0) = c.B;
                }
            }
        }

        /// <summary>
        /// Bits per pixel, set by LockBits and 0 until then.
        /// </summary>
        public int Depth { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
    }
}

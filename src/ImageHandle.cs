/*
 * Resamples, rotates and composites bitmaps as 32-bit ARGB by locking their pixels and walking
 * them with raw pointers, four bytes per pixel stored in B, G, R, A order. Zoom scales with
 * nearest-neighbour or bilinear sampling. Rotation copies 0, ±90 and ±180 degrees exactly, and
 * handles any other angle by mapping each output pixel back into the source and sampling it
 * bilinearly. Draw pastes one bitmap onto another, skipping fully transparent pixels, and
 * GetMemory walks a rectangle of pixels. Each method locks the whole of every bitmap it touches
 * and unlocks it after its pixel loops; the methods share no state.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
namespace Utils
{
    public class ImageHandle
    {
        /// <summary>
        /// Selects the sampling Zoom uses; for a value outside these two neither branch runs, so no
        /// destination pixel is written.
        /// </summary>
        public enum ZoomType
        {
            /// <summary>
            /// 邻近插值
            /// </summary>
            NearestNeighborInterpolation,
            /// <summary>
            /// 双线性插值
            /// </summary>
            BilinearInterpolation
        }
        /// <summary>
        /// Returns false only for a null source; otherwise it returns true with a new bitmap in
        /// dstBmp that the caller owns. Ratios are rounded to three decimals before use, so the
        /// output size comes from the rounded ratio: a 300 px width asked to become 100 gives ratio
        /// 0.333 and a 99 px result.
        /// </summary>
        public unsafe Boolean Zoom(Bitmap srcBmp, int newWidth, int newHeight, out Bitmap dstBmp, ZoomType zoomType)
        {
            if (srcBmp==null)
            {
                dstBmp = null;
                return false;
            }
            double width = srcBmp.Width, height = srcBmp.Height;
            double widthRatio=Math.Round(newWidth / width,3), heightRatio=Math.Round(newHeight / height,3);
            // A request close enough to the source size rounds to 1.0 and returns a plain copy of
            // the source size, e.g. 4001 for 4000 gives 1.00025, which rounds to 1.0.
            if (widthRatio==1.0 && heightRatio==1.0)
            {
                dstBmp = new Bitmap(srcBmp);
                return true;
            }

            // The output size is recomputed from the rounded ratios and then truncated by the
            // Int32 casts below.
            height = heightRatio * srcBmp.Height;
            width = widthRatio * srcBmp.Width;

            dstBmp = new Bitmap((Int32)width, (Int32)height);
            // Both bitmaps are locked as 32bpp ARGB whatever their stored format, so the loops can
            // always step 4 bytes per pixel; rows are reached through Stride rather than Width*4.
            BitmapData srcBmpData = srcBmp.LockBits(new Rectangle(0,0,srcBmp.Width,srcBmp.Height),ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData dstBmpData = dstBmp.LockBits(new Rectangle(0, 0, dstBmp.Width, dstBmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            byte* srcP = null, dstP = null,p=null;
            int x = 0, y = 0;
            double xx = 0, yy = 0;
            double q1 =0 ,q2=0, w = 0,w1=0;
            if (zoomType==ZoomType.NearestNeighborInterpolation)
            {
                // Each output pixel copies the source pixel whose row and column are the output
                // indices divided by the ratio and truncated; with ratio 2.0, output column 5
                // reads source column 2.
                for (int i = 0; i < dstBmp.Height; i++)
                {
                    y = (int)(i / heightRatio);
                    srcP = (byte*)srcBmpData.Scan0 + y * srcBmpData.Stride;
                    dstP = (byte*)dstBmpData.Scan0 + i * dstBmpData.Stride;
                    for (int j = 0; j < dstBmp.Width; j++)
                    {
                        dstP[j * 4] = srcP[(int)(j / widthRatio) * 4];
                        dstP[j * 4 + 1] = srcP[(int)(j / widthRatio) * 4 + 1];
                        dstP[j * 4 + 2] = srcP[(int)(j / widthRatio) * 4 + 2];
                        dstP[j * 4 + 3] = srcP[(int)(j / widthRatio) * 4 + 3];
                    }
                }
            }
            else if (zoomType==ZoomType.BilinearInterpolation)
            {
                byte* nSrcP = null;
                for (int i = 0; i < dstBmp.Height; i++)
                {
                    // yy is the exact source row; its fractional part weights row y, read through
                    // srcP, against row y+1, read through nSrcP.
                    yy = i / heightRatio;
                    y = (int)yy;
                    srcP = (byte*)srcBmpData.Scan0 + y * srcBmpData.Stride;
                    nSrcP = (byte*)srcBmpData.Scan0 + (y + 1) * srcBmpData.Stride;
                    dstP = (byte*)dstBmpData.Scan0 + i * dstBmpData.Stride;

                    for (int j = 0; j < dstBmp.Width; j++)
                    {
                        xx = j / widthRatio;
                        x = (int)xx;
                        // Pixels that map within one pixel of any source edge are written as zero
                        // instead of sampled, which also keeps the reads of column x+1 and row y+1
                        // inside the source. With ratio 2 and a 10 px wide source, output columns
                        // 0, 1, 18 and 19 are zeroed.
                        if (xx < 1 || xx >= srcBmp.Width - 1 || yy < 1 || yy >= srcBmp.Height - 1)
                        {
                            dstP[j * 4] = 0;
                            dstP[j * 4 + 1] = 0;
                            dstP[j * 4 + 2] = 0;
                            dstP[j * 4 + 3] = 0;

                        }
                        else
                        {
                            // q1 and q2 are the fractional offsets used as blend weights; k runs
                            // over the four channel bytes, which are interpolated independently.
                            q1 = yy - y;
                            q2 = xx - x;
                            for (int k = 0; k < 4; k++)
                            {
                                p = srcP + x * 4 + k;
                                // Blends the pixel at column x with the one 4 bytes to its right,
                                // then the same on the next row, then mixes the two rows; with q1
                                // = q2 = 0.5 the result is the mean of the four samples.
                                w = (1.0 - q2) * p[0] + q2 * p[1 * 4];
                                p = nSrcP + x * 4 + k;
                                w1 = (1.0 - q2) * p[0] + q2 * p[1 * 4];
                                // The byte cast truncates, so a blended 127.9 becomes 127.
                                dstP[j * 4 + k] = (byte)((1.0 - q1) * w + q1 * w1);
                            }
                        }
                    }
                }
            }
            
            // Unlocking commits the written pixels to dstBmp; before this point the returned
            // bitmap does not yet hold them.
            srcBmp.UnlockBits(srcBmpData);
            dstBmp.UnlockBits(dstBmpData);
            return true;
        }

        /// <summary>
        /// Requires r to lie inside the bitmap. For each row of r it formats every pixel as the
        /// decimal values of A, R, G and B joined with no separator, restarting the string at each
        /// row; a zero Width or Height runs no iterations.
        /// </summary>
        public unsafe  void GetMemory(Bitmap srcBmp, Rectangle r)
        {
            // The whole bitmap is locked, so a rectangle outside it is refused here.
            if (!new Rectangle(0, 0, srcBmp.Width, srcBmp.Height).Contains(r))
            {
                throw new ArgumentException("Parameter is not valid.");
            }
            BitmapData BmpData = srcBmp.LockBits(new Rectangle(0, 0, srcBmp.Width, srcBmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            byte* P = null;
            string RGB = null;
            for (int i = 0; i < r.Height; i++)
            {
                // The row start plus r.X*4 bytes puts P on the rectangle's left pixel in that row.
                P = (byte*)BmpData.Scan0 + (r.Y + i) * BmpData.Stride + r.X * 4;
                RGB = null;
                for (int j = 0; j < r.Width; j++)
                {
                    // The bytes are read from index 3 down to 0 to give A, R, G, B order; a pixel
                    // with A=255, R=10, G=0, B=7 appends "2551007".
                    RGB += string.Format("{0}{1}{2}{3}", P[3], P[2], P[1], P[0]);
                    P += 4;
                }
            }
            srcBmp.UnlockBits(BmpData);
        }

        /// <summary>
        /// Pastes srcBmp onto dstBmp with its top-left corner at (PointX, PointY).
        /// </summary>
        public unsafe void Draw(Bitmap dstBmp,int PointX,int PointY,Bitmap srcBmp)
        {
            // Clips the pasted area to the right and bottom edges of the target; a negative offset
            // is not clipped here and is refused, as LockBits of that rectangle would refuse it.
            if (PointX < 0 || PointY < 0)
            {
                throw new ArgumentException("Parameter is not valid.");
            }
            // Width and height are clipped to what fits, e.g. a 50 px source at PointX 80 on a 100
            // px target copies 20 columns; a PointX at or past the target width gives zero or
            // negative width, so no column is copied.
            int width=srcBmp.Width+PointX > dstBmp.Width ? dstBmp.Width-PointX :srcBmp.Width;
            int height=srcBmp.Height+PointY > dstBmp.Height ? dstBmp.Height -PointY :srcBmp.Height;

            BitmapData dstBmpData = dstBmp.LockBits(new Rectangle(0, 0, dstBmp.Width, dstBmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcBmpData = srcBmp.LockBits(new Rectangle(0, 0,srcBmp.Width, srcBmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            byte* dstP = null, srcP = null;
            for (int i = 0; i < height; i++)
            {
                dstP = (byte*)(void*)dstBmpData.Scan0+(PointY+i)*dstBmpData.Stride+PointX*4;
                srcP = (byte*)(void*)srcBmpData.Scan0+i*srcBmpData.Stride;
                for (int j = 0; j < width; j++)
                {
                    // Only pixels with alpha exactly 0 are skipped; any other alpha, even 1,
                    // replaces the target pixel outright with no blending.
                    if (srcP[3]!=0)
                    {
                        *dstP=*srcP;
                        dstP[1]=srcP[1];
                        dstP[2]=srcP[2];
                        dstP[3]=srcP[3];
                    }
                     
                    // Both pointers advance together, so source pixel j lands at target column
                    // PointX + j.
                    dstP += 4;
                    srcP += 4;
                }

            }
            dstBmp.UnlockBits(dstBmpData);
            srcBmp.UnlockBits(srcBmpData);
        }

        /// <summary>
        /// Returns false only for a null source; otherwise it returns true with a new bitmap in
        /// dstBmp that the caller owns.
        /// </summary>
        public unsafe bool Rotation(Bitmap srcBmp, Double degree, out Bitmap dstBmp)
        {
            if (srcBmp==null)
            {
                dstBmp = null;
                return false;
            }
            dstBmp = null;
            BitmapData srcBmpData = null, dstBmpData = null;
            double sinTheta, cosTheta;
            int dstBmpW, dstBmpH, w0, h0;
            double x0, y0, x1, y1, xx, yy, q1, q2, w, w1, w2, w3;
            // The switch uses the angle truncated to int, so 90.7 takes the exact 90 path and 270
            // falls to the general path; the exact paths move pixels without resampling or edge
            // loss.
            switch ((int)degree)
            {
                case 0:
                    {
                        dstBmp = new Bitmap(srcBmp);
                        break;
                    }
                case 90:
                    {
                        // Width and height swap. Source pixel (row i, col j) goes to destination
                        // row Width-1-j, col i, so in a 3 px wide source the pixel at (0,0) lands
                        // at row 2, col 0.
                        dstBmp = new Bitmap(srcBmp.Height, srcBmp.Width);
                        srcBmpData = srcBmp.LockBits(new Rectangle(0, 0, srcBmp.Width, srcBmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                        dstBmpData = dstBmp.LockBits(new Rectangle(0, 0, dstBmp.Width, dstBmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                        byte* srcP = (byte*)(void*)srcBmpData.Scan0;
                        byte* dstP = (byte*)(void*)dstBmpData.Scan0;
                        for (int i = 0; i < srcBmp.Height; i++)
                        {
                            for (int j = 0; j < srcBmp.Width; j++)
                            {
                                dstP[(srcBmp.Width - j - 1) * dstBmpData.Stride + i * 4] = srcP[i * srcBmpData.Stride + j * 4];
                                dstP[(srcBmp.Width - j - 1) * dstBmpData.Stride + i * 4 + 1] = srcP[i * srcBmpData.Stride + j * 4 + 1];
                                dstP[(srcBmp.Width - j - 1) * dstBmpData.Stride + i * 4 + 2] = srcP[i * srcBmpData.Stride + j * 4 + 2];
                                dstP[(srcBmp.Width - j - 1) * dstBmpData.Stride + i * 4 + 3] = srcP[i * srcBmpData.Stride + j * 4 + 3];
                            }
                        }
                        srcBmp.UnlockBits(srcBmpData);
                        dstBmp.UnlockBits(dstBmpData);
                        break;
                    }
                case -90:
                    {
                        // Source pixel (row i, col j) goes to row j, col Height-1-i, since
                        // dstBmp.Width equals the source height; the top-left pixel therefore
                        // moves to the top-right.
                        dstBmp = new Bitmap(srcBmp.Height, srcBmp.Width);
                        srcBmpData = srcBmp.LockBits(new Rectangle(0, 0, srcBmp.Width, srcBmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                        dstBmpData = dstBmp.LockBits(new Rectangle(0, 0, dstBmp.Width, dstBmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                        byte* srcP = (byte*)(void*)srcBmpData.Scan0;
                        byte* dstP = (byte*)(void*)dstBmpData.Scan0;
                        for (int i = 0; i < srcBmp.Height; i++)
                        {
                            for (int j = 0; j < srcBmp.Width; j++)
                            {
                                dstP[j * dstBmpData.Stride + (dstBmp.Width - i - 1) * 4] = srcP[i * srcBmpData.Stride + j * 4];
                                dstP[j * dstBmpData.Stride + (dstBmp.Width - i - 1) * 4 + 1] = srcP[i * srcBmpData.Stride + j * 4 + 1];
                                dstP[j * dstBmpData.Stride + (dstBmp.Width - i - 1) * 4 + 2] = srcP[i * srcBmpData.Stride + j * 4 + 2];
                                dstP[j * dstBmpData.Stride + (dstBmp.Width - i - 1) * 4 + 3] = srcP[i * srcBmpData.Stride + j * 4 + 3];
                            }
                        }
                        srcBmp.UnlockBits(srcBmpData);
                        dstBmp.UnlockBits(dstBmpData);
                        break;
                    }
                case 180:
                case -180:
                    {
                        // Each pixel moves to its reflection through the centre: (i, j) goes to
                        // (Height-1-i, Width-1-j), and the size is kept.
                        dstBmp = new Bitmap(srcBmp.Width, srcBmp.Height);
                        srcBmpData = srcBmp.LockBits(new Rectangle(0, 0, srcBmp.Width, srcBmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                        dstBmpData = dstBmp.LockBits(new Rectangle(0, 0, dstBmp.Width, dstBmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                        byte* srcP = (byte*)(void*)srcBmpData.Scan0;
                        byte* dstP = (byte*)(void*)dstBmpData.Scan0;
                        for (int i = 0; i < srcBmp.Height; i++)
                        {
                            for (int j = 0; j < srcBmp.Width; j++)
                            {
                                dstP[(srcBmp.Height - i - 1) * dstBmpData.Stride + (dstBmp.Width - j - 1) * 4] = srcP[i * srcBmpData.Stride + j * 4];
                                dstP[(srcBmp.Height - i - 1) * dstBmpData.Stride + (dstBmp.Width - j - 1) * 4 + 1] = srcP[i * srcBmpData.Stride + j * 4 + 1];
                                dstP[(srcBmp.Height - i - 1) * dstBmpData.Stride + (dstBmp.Width - j - 1) * 4 + 2] = srcP[i * srcBmpData.Stride + j * 4 + 2];
                                dstP[(srcBmp.Height - i - 1) * dstBmpData.Stride + (dstBmp.Width - j - 1) * 4 + 3] = srcP[i * srcBmpData.Stride + j * 4 + 3];
                            }
                        }
                        srcBmp.UnlockBits(srcBmpData);
                        dstBmp.UnlockBits(dstBmpData);
                        break;
                    }
                default:
                    {
                        double theta = degree * Math.PI / 180;//角度转弧度
                        sinTheta = Math.Sin(theta);
                        cosTheta = Math.Cos(theta);
                        // 计算旋转后的图片大小
                        dstBmpW = (int)(srcBmp.Height * Math.Abs(sinTheta) + srcBmp.Width * Math.Abs(cosTheta));
                        dstBmpH = (int)(srcBmp.Width * Math.Abs(sinTheta) + srcBmp.Height * Math.Abs(cosTheta));
                        // The output is the bounding box of the rotated source; a 100×50 source at
                        // 30° gives width (int)(25 + 86.6) = 111 and height (int)(50 + 43.3) = 93.
                        dstBmp = new Bitmap(dstBmpW, dstBmpH);
                        //计算两个中心点的差值
                        w0 = (int)(srcBmp.Width / 2 * (1 - cosTheta) + srcBmp.Height / 2 * sinTheta);
                        // Width / 2 and Height / 2 are integer divisions, so an odd size drops the
                        // half pixel, e.g. 101 gives 50.
                        h0 = (int)(srcBmp.Width / 2 * (-sinTheta) + srcBmp.Height / 2 * (1 - cosTheta));
                        // 计算旋转后的图片起始坐标
                        int wNext = srcBmp.Width / 2 - dstBmpW / 2;
                        int hNext = srcBmp.Height / 2 - dstBmpH / 2;

                        // x0 and y0 are the source coordinates of output pixel (0,0). The loop
                        // then adds cos and sin per output column and row, so each source position
                        // is a linear function of j and i.
                        x0 = wNext * cosTheta - hNext * sinTheta + w0;
                        y0 = wNext * sinTheta + hNext * cosTheta + h0;

                        x1 = cosTheta;
                        y1 = sinTheta;
                        q1 = sinTheta;
                        q2 = cosTheta;
                        srcBmpData = srcBmp.LockBits(new Rectangle(0, 0, srcBmp.Width, srcBmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                        dstBmpData = dstBmp.LockBits(new Rectangle(0, 0, dstBmp.Width, dstBmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                        byte* srcP = (byte*)(void*)srcBmpData.Scan0;
                        byte* dstP = (byte*)(void*)dstBmpData.Scan0;

                        for (int i = 0; i < dstBmpH; i++)
                        {
                            for (int j = 0; j < dstBmpW; j++)
                            {
                                // xx is the source column and yy the source row, found by inverse
                                // rotation of output pixel (row i, col j).
                                xx = j * x1 - i * y1 + x0;
                                yy = j * q1 + i * q2 + y0;
                                // Output pixels that map outside the source, or within one pixel
                                // of its edge, are set to zero; this keeps the x+1 and y+1 reads
                                // in range.
                                if (yy < 1 || yy >= srcBmp.Height - 1 || xx < 1 || xx >= srcBmp.Width - 1)
                                {
                                    dstP[i * dstBmpData.Stride + j * 4] = 0;
                                    dstP[i * dstBmpData.Stride + j * 4 + 1] = 0;
                                    dstP[i * dstBmpData.Stride + j * 4 + 2] = 0;
                                    dstP[i * dstBmpData.Stride + j * 4 + 3] = 0;
                                }
                                else
                                {
                                    int x = (int)(xx);
                                    int y = (int)(yy);
                                    w2 = xx - x;
                                    w3 = yy - y;

                                    for (int wi = 0; wi < 4; wi++)
                                    {
                                        // w blends rows y and y+1 at column x, and w1 does the
                                        // same at column x+1; w2 then mixes the two columns. Each
                                        // channel is done separately and truncated by the byte
                                        // cast.
                                        w = (1 - w3) * *(srcP + y * srcBmpData.Stride + x * 4 + wi) + w3 * *(srcP + (y + 1) * srcBmpData.Stride + x * 4 + wi);
                                        w1 = (1 - w3) * *(srcP + y * srcBmpData.Stride + (x + 1) * 4 + wi) + w3 * *(srcP + (y + 1) * srcBmpData.Stride + (x + 1) * 4 + wi);
                                        dstP[i * dstBmpData.Stride + j * 4 + wi] = (byte)((1 - w2) * w + w2 * w1);
                                    }
                                }
                            }

                        }
                        srcBmp.UnlockBits(srcBmpData);
                        dstBmp.UnlockBits(dstBmpData);
                        break;
                    }
            }
            // Every angle reaches this point, so a non-null source always yields true.
            return true;
        }

    }
}

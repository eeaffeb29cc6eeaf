/*
 * Image-processing helpers for System.Drawing bitmaps, used to clean up camera images and measure
 * them. Each helper copies the pixels out with LockBits in 32bpp ARGB format, so every pixel is
 * four bytes in memory order blue, green, red, alpha. It then works on the byte array and writes
 * the result into a new bitmap, leaving the source unchanged. Apart from ConvertToGreyscale and
 * Subtract, the helpers read only the blue byte, so they expect an image that is already grey.
 * Most filters are thin lambdas passed to the shared Convolution routine, which gathers a
 * neighbourhood for each pixel and writes the clamped result into all three colour bytes.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Apex.Device.Camera
{
    using Remoting;

    public static class ExtBitmap
    {
        /// <summary>
        /// Weights blue by 0.11, green by 0.59 and red by 0.30, matching the B,G,R byte order. For
        /// example, B=100, G=200, R=50 gives 11+118+15=144, which is written to all three channels
        /// with full alpha.
        /// </summary>
        public static Bitmap ConvertToGreyscale(this Bitmap sourceBitmap)
        {
            BitmapData BmpData = sourceBitmap.LockBits(new Rectangle(0, 0, sourceBitmap.Width, sourceBitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] pixels = new byte[BmpData.Stride * BmpData.Height];
            Marshal.Copy(BmpData.Scan0, pixels, 0, pixels.Length);
            sourceBitmap.UnlockBits(BmpData);
            for (int i = 0; i < pixels.Length; i += 4)
            {
                float msum = 0;
                msum = pixels[i] * 0.11f;
                msum += pixels[i + 1] * 0.59f;
                msum += pixels[i + 2] * 0.30f;
                pixels[i] = (byte)msum;
                pixels[i + 1] = pixels[i];
                pixels[i + 2] = pixels[i];
                pixels[i + 3] = 255;
            }
            var monochrome = new Bitmap(sourceBitmap.Width, sourceBitmap.Height);
            var data = monochrome.LockBits(new Rectangle(0, 0, monochrome.Width, monochrome.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            monochrome.UnlockBits(data);
            return monochrome;
        }

        /// <summary>
        /// Unpacks the bitmap, runs the byte-array overload, and packs the result into a new bitmap
        /// of the same size.
        /// </summary>
        public static Bitmap Convolution(this Bitmap sourceBitmap, int kernelX, int kernelY, Func<List<byte>, double> function, bool copyOrginal = false, int steps = 1)
        {
            BitmapData BmpData = sourceBitmap.LockBits(new Rectangle(0, 0, sourceBitmap.Width, sourceBitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] pixels = new byte[BmpData.Stride * BmpData.Height];
            Marshal.Copy(BmpData.Scan0, pixels, 0, pixels.Length);
            sourceBitmap.UnlockBits(BmpData);
            byte[] result = Convolution(pixels, BmpData.Stride, BmpData.Height, BmpData.Width, kernelX, kernelY, function, copyOrginal, steps);
            var monochrome = new Bitmap(sourceBitmap.Width, sourceBitmap.Height);
            var data = monochrome.LockBits(new Rectangle(0, 0, monochrome.Width, monochrome.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(result, 0, data.Scan0, result.Length);
            monochrome.UnlockBits(data);
            return monochrome;
        }

        /// <summary>
        /// For each visited pixel, neighbour offsets run from (int)(-k/2) up to, but not including,
        /// k/2 on each axis. So k=3 gives -1..1, k=4 gives -2..1, and k=1 gives only 0. Rows are
        /// the outer loop, so the list reaches the function in row-major order. Only the blue byte
        /// is sampled. The result is clamped to 0..255, truncated to a byte and copied into B, G
        /// and R. With steps above 1, skipped pixels stay all-zero in the output, including alpha.
        /// </summary>
        public static byte[] Convolution(byte[] source, int stride, int height, int width, int kernelX, int kernelY, Func<List<byte>, double> function, bool copyOrginal = false, int steps = 1)
        {
            var tmp = new byte[stride * height];
            double krad = (kernelX * 1.0) / 2.0;
            double krad2 = (kernelY * 1.0) / 2.0;
            for (int line = 0; line < height; line += steps)
            {
                for (int column = 0; column < width; column += steps)
                {
                    int off = line * stride + column * 4;
                    var args = new List<byte>();
                    for (int ylocal = (int)(-krad2); ylocal < krad2; ylocal++)
                    {
                        int yb = ylocal;
                        for (int xlocal = (int)(-krad); xlocal < krad; xlocal++)
                        {
                            // A neighbour that falls outside the image is mirrored to the opposite
                            // offset. With only one-pixel padding, a kernel wider than the image
                            // would still index out of range.
                            int y = (line + ylocal) < 0 || (line + ylocal) >= height ? -ylocal : ylocal;
                            int x = (column + xlocal) < 0 || (column + xlocal) >= width ? -xlocal : xlocal;
                            int idx = off + x * 4 + y * stride;
                            args.Add(source[idx]);
                        }
                    }
                    var result = function(args);
                    result = result > 255 ? 255 : result;
                    result = result < 0 ? 0 : result;
                    tmp[off] = (byte)result;
                    tmp[off + 1] = (byte)result;
                    tmp[off + 2] = (byte)result;
                    tmp[off + 3] = 255;
                }
            }
            return tmp;
        }

        /// <summary>
        /// The X weights subtract the right column from the left, and the Y weights subtract the
        /// bottom row from the top. The gradient magnitude is then clamped by Convolution. For
        /// example, a vertical edge with 255 on the left and 0 on the right gives gx=765, gy=0,
        /// which is clamped to 255.
        /// </summary>
        public static Bitmap PrewittFilter(this Bitmap sourceBitmap)
        {
            //Prewitt operator
            var prewittX = new List<int> { 1, 0, -1, 1, 0, -1, 1, 0, -1 };
            var prewittY = new List<int> { 1, 1, 1, 0, 0, 0, -1, -1, -1 };
            Func<List<byte>, double> apply = (x) => {
            int gx = 0; int gy = 0;
                for (int i = 0; i < x.Count; i++)
                {
                    gx += x[i] * prewittX[i];
                    gy += x[i] * prewittY[i];
                } var result = (int)Math.Truncate(Math.Sqrt(gy * gy + gx * gx));
                return result; };
            var monochrome = Convolution(sourceBitmap, 3, 3, apply);
            return monochrome;
        }

        /// <summary>
        /// Box blur: each pixel becomes the mean of its neighbourhood, truncated to a byte.
        /// </summary>
        public static Bitmap Smooth(this Bitmap sourceBitmap, int xsize = 3, int ysize = 3)
        {
            Func<List<byte>, double> apply = (x) => x.Average(y => y);
            var monochrome = Convolution(sourceBitmap, xsize, ysize, apply);
            return monochrome;
        }

        /// <summary>
        /// Erosion of bright areas: each pixel takes the darkest value in its window.
        /// </summary>
        public static Bitmap MinimumFilter(this Bitmap sourceBitmap, int xsize = 3, int ysize = 3)
        {
            Func<List<byte>, double> apply = (x) => x.Min();
            var monochrome = Convolution(sourceBitmap, xsize, ysize, apply);
            return monochrome;
        }

        /// <summary>
        /// Math.Round rounds half to even, so a 9-value window picks index 4, the true median. A
        /// 4-value window picks index 2, the upper of the two middle values.
        /// </summary>
        public static Bitmap MedianFilter(this Bitmap sourceBitmap, int xsize = 3, int ysize = 3)
        {
            Func<List<byte>, double> apply = (x) => { x.Sort(); int pos = (int)Math.Round(x.Count / 2.0); return x[pos]; };
            var monochrome = Convolution(sourceBitmap, xsize, ysize, apply);
            return monochrome;
        }

        /// <summary>
        /// middle is the centre pixel for odd square kernels, for example index 4 of 9. Windows
        /// whose range is under 50 are treated as flat and keep the centre. Otherwise the centre
        /// snaps to the window minimum or maximum, depending on which side of the range midpoint it
        /// lies. For example, min 20, max 200 and centre 90 give a midpoint of 110, which is above
        /// 90, so the result is 20.
        /// </summary>
        public static Bitmap LocalThreshold(this Bitmap sourceBitmap, int xsize = 3, int ysize = 3)
        {
            const int flatThreshold = 50;
            Func<List<byte>, double> apply = (x) => { var middle = x[x.Count / 2]; int intensityRange = x.Max() - x.Min(); return intensityRange < flatThreshold ? middle : intensityRange / 2 + x.Min() > middle ? x.Min() : x.Max(); };
            var monochrome = Convolution(sourceBitmap, xsize, ysize, apply);
            return monochrome;
        }

        /// <summary>
        /// The centre value is saved before sorting. Only centres brighter than 225 are replaced,
        /// by the window median; all others pass through unchanged.
        /// </summary>
        public static Bitmap Restore(this Bitmap sourceBitmap, int xsize = 3, int ysize = 3)
        {
            Func<List<byte>, double> apply = (x) => { var middle = x.Count / 2; var res = x[middle]; x.Sort(); return res > 225 ? x[middle] : res; };
            var monochrome = Convolution(sourceBitmap, xsize, ysize, apply, true);
            return monochrome;
        }

        /// <summary>
        /// Uses a 1x1 kernel, so x[0] is the pixel's own blue byte. The test is strict, so a value
        /// equal to threshold becomes 0.
        /// </summary>
        public static Bitmap Threshold(this Bitmap sourceBitmap, int threshold)
        {
            Func<List<byte>, double> apply = (x) => x[0] > threshold ? 255 : 0;
            var monochrome = Convolution(sourceBitmap, 1, 1, apply);
            return monochrome;
        }

        /// <summary>
        /// The cast applies to the sum before doubling, so radius 5, width 2 and rim 1 give a 17x17
        /// kernel. Weights are -1 within radius of the point (rim+radius, rim+radius) in kernel
        /// index coordinates and +1 elsewhere. The weighted sum is divided by the number of +1
        /// weights, and negative results clamp to 0. Convolution runs with steps 4, so only every
        /// fourth row and column is computed and the rest stay zero.
        /// </summary>
        public static Bitmap RimFilter(this Bitmap sourceBitmap, double radius, double width, double rim)
        {
            int xsize = (int)(radius + width + rim) * 2 + 1;
            int ysize = xsize;
            var rimfilter = new List<int>();
            int positives = 0;
            for (int i = 0; i < xsize; i++)
            {
                for (int j = 0; j < ysize; j++)
                {
                    double distance = Math.Abs(Math.Sqrt((i - rim - radius) * (i - rim - radius) + (j - rim - radius) * (j - rim - radius)));
                    int val;
                    val = distance < radius ? -1 : 1;
                    rimfilter.Add(val);
                    positives += val > 0 ? val : 0;
                }
            }
            Func<List<byte>, double> apply = (x) => { 
                double val = 0;
                for (int i = 0; i < x.Count; i++) val += x[i] * rimfilter[i];
                return val / positives;
            };
            var monochrome = Convolution(sourceBitmap, xsize, ysize, apply, false, 4);
            return monochrome;
        }

        /// <summary>
        /// Takes the absolute per-channel difference of B, G and R and sets alpha to 255. Pixels
        /// are paired by byte index, so both bitmaps are expected to have the same size.
        /// </summary>
        public static Bitmap Subtract(this Bitmap sourceBitmap, Bitmap subtractBitmap)
        {
            BitmapData BmpData = sourceBitmap.LockBits(new Rectangle(0, 0, sourceBitmap.Width, sourceBitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] pixels = new byte[BmpData.Stride * BmpData.Height];
            Marshal.Copy(BmpData.Scan0, pixels, 0, pixels.Length);
            sourceBitmap.UnlockBits(BmpData);
            BitmapData BmpData2 = subtractBitmap.LockBits(new Rectangle(0, 0, subtractBitmap.Width, subtractBitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] pixels2 = new byte[BmpData2.Stride * BmpData2.Height];
            Marshal.Copy(BmpData2.Scan0, pixels2, 0, pixels2.Length);
            subtractBitmap.UnlockBits(BmpData2);
            for (int i = 0; i < pixels.Length; i += 4)
            {
                for (int j = 0; j < 3; j++)
                {
                    int value = Math.Abs(pixels[i + j] - pixels2[i+j]);
                    value = value > 255 ? 255 : value < 0 ? 0 : value;
                    pixels[i + j] = (byte)value;
                }
                pixels[i + 3] = 255;
            }
            var result = new Bitmap(sourceBitmap.Width, sourceBitmap.Height);
            var data = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            result.UnlockBits(data);
            return result;
        }

        /// <summary>
        /// Stretches the blue values linearly so the darkest pixel maps to 0 and the value at the
        /// 99.9th percentile (index floor(count*0.999) of the sorted list) maps to 255. Brighter
        /// pixels are clipped first. For example, min 10, max 210 and value 110 give
        /// 100/200*255=127.5, stored as 127.
        /// </summary>
        public static Bitmap Equalize(this Bitmap sourceBitmap)
        {
            BitmapData BmpData = sourceBitmap.LockBits(new Rectangle(0, 0, sourceBitmap.Width, sourceBitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] pixels = new byte[BmpData.Stride * BmpData.Height];
            Marshal.Copy(BmpData.Scan0, pixels, 0, pixels.Length);
            sourceBitmap.UnlockBits(BmpData);
            var red = new List<byte>();
            for(int i = 0; i < pixels.Length; i += 4) red.Add(pixels[i]);
            red.Sort();
            var min = red.Min();
            var pos = (int)Math.Floor(red.Count * 0.999);
            var max = red[pos];
            for (int i = 0; i < pixels.Length; i += 4)
            {
                var val = pixels[i] > max ? max : pixels[i];
                var calc = (val - min) * 1.0 / (max - min) * 255;
                pixels[i] = (byte)calc;
                pixels[i + 1] = (byte)calc;
                pixels[i + 2] = (byte)calc;
                pixels[i + 3] = 255;
            }
            var result = new Bitmap(sourceBitmap.Width, sourceBitmap.Height);
            var data = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            result.UnlockBits(data);
            return result;
        }

        /// <summary>
        /// Scans the blue bytes in row-major order and keeps the first pixel whose value is
        /// strictly larger than every earlier one. The returned list holds exactly that one point,
        /// or (0,0) when the image is all zero. The pixel counter is turned into x and y with
        /// Width, which holds because 32bpp rows are exactly Width*4 bytes.
        /// </summary>
        public static List<Point> GetMaxima(this Bitmap sourceBitmap, int threshold)
        {
            BitmapData BmpData = sourceBitmap.LockBits(new Rectangle(0, 0, sourceBitmap.Width, sourceBitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] pixels = new byte[BmpData.Stride * BmpData.Height];
            Marshal.Copy(BmpData.Scan0, pixels, 0, pixels.Length);
            sourceBitmap.UnlockBits(BmpData);
            var result = new List<Point>();
            var p = 0;
            var current = 0;
            var x = 0;
            var y = 0;
            for (int i = 0; i < pixels.Length; i += 4)
            {
                var val = pixels[i];
                if(val > current)
                {
                    current = pixels[i];
                    x = p % sourceBitmap.Width;
                    y = p / sourceBitmap.Width;
                }
                p++;
            }
            result.Add(new Point(x, y));
            return result;
        }

        /// <summary>
        /// Returns the blue value at index Count/2 of the sorted list, which is the upper middle
        /// value when the pixel count is even.
        /// </summary>
        public static byte Median(this Bitmap sourceBitmap)
        {
            BitmapData BmpData = sourceBitmap.LockBits(new Rectangle(0, 0, sourceBitmap.Width, sourceBitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] pixels = new byte[BmpData.Stride * BmpData.Height];
            Marshal.Copy(BmpData.Scan0, pixels, 0, pixels.Length);
            sourceBitmap.UnlockBits(BmpData);
            var tmp = new List<byte>();
            for (int i = 0; i < pixels.Length; i += 4)
            {
                tmp.Add(pixels[i]);
            }
            int pos = tmp.Count / 2;
            tmp.Sort();
            var median = tmp[pos];
            return median;

        }

        /// <summary>
        /// Averages the blue bytes and rounds to the nearest integer, with halves going to the even
        /// value, for example 127.5 gives 128.
        /// </summary>
        public static byte Mean(this Bitmap sourceBitmap)
        {
            BitmapData BmpData = sourceBitmap.LockBits(new Rectangle(0, 0, sourceBitmap.Width, sourceBitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] pixels = new byte[BmpData.Stride * BmpData.Height];
            Marshal.Copy(BmpData.Scan0, pixels, 0, pixels.Length);
            sourceBitmap.UnlockBits(BmpData);
            var tmp = new List<int>();
            for (int i = 0; i < pixels.Length; i += 4)
            {
                tmp.Add(pixels[i]);
            }
            double mean = (double)tmp.Average();
            byte ret = (byte)Math.Round(mean, 0);
            return ret;
        }
    }
}

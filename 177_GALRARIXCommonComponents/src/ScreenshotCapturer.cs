/*
 * Captures a window's pixels into a GDI+ Bitmap by copying from the window's device context with
 * BitBlt, and can crop or resize bitmaps. CaptureWindowAsBitmap asks user32 for the window's
 * screen rectangle, sizes the bitmap to it and copies from the window DC starting at its top-left
 * corner; both device contexts are released before the bitmap is returned. Rect and Win32 hold the
 * native declarations these calls use.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;

namespace GALRARIX.CommonComponents
{
    public class ScreenshotCapturer
    {
        public Bitmap CaptureCurrentAppWindow()
        {
            // MainWindowHandle is zero when the process has no main window; GetWindowRect then
            // fails and null is returned.
            var handle = Process.GetCurrentProcess().MainWindowHandle;
            return CaptureWindowAsBitmap(handle.ToInt32());
        }

        public Bitmap CaptureWindowAsBitmap(int handle)
        {
            IntPtr hwnd = new IntPtr(handle);

            Rect windowRect = new Rect();
            // Returns null when the handle does not name a window.
            if (!Win32.GetWindowRect(hwnd, ref windowRect))
            {
                return null;
            }

            // The size comes from the window rectangle; example: left 100 and right 900 give a
            // width of 800.
            var outputBitmap = new Bitmap(windowRect.Width, windowRect.Height);
            Graphics outputGraphics = Graphics.FromImage(outputBitmap);
            // The HDC from GetHdc has to be handed back with ReleaseHdc before GDI+ can use the
            // Graphics or the bitmap again.
            IntPtr outputImageDC = outputGraphics.GetHdc(); //Get the output context's DC
            IntPtr destinationDC = Win32.GetWindowDC(hwnd);
            // Copies the whole window, frame included, pixel for pixel; SRCCOPY copies the source
            // unchanged.
            Win32.BitBlt(
              outputImageDC, 0, 0, windowRect.Width, windowRect.Height,
              destinationDC, 0, 0, (uint)Win32.TernaryRasterOperations.SRCCOPY
            );
            outputGraphics.ReleaseHdc(outputImageDC);

            // The context from GetWindowDC must be released with ReleaseDC on the same window
            // handle.
            Win32.ReleaseDC(hwnd, destinationDC);

            outputGraphics.Dispose();

            return outputBitmap;
        }

        /// <summary>
        /// Returns a new bitmap that the caller owns; source is left unchanged.
        /// </summary>
        public Bitmap CropBitmap(Bitmap source, Rectangle cropArea)
        {
            Bitmap result;

            try
            {
                // Copying first makes Clone work from a separate bitmap. The copy is
                // disposed once the crop has been cloned from it.
                using (Bitmap original = new Bitmap(source)) //From a Image Object (or filethat exists)
                {
                    // Clone throws OutOfMemoryException when cropArea lies outside the bitmap;
                    // that and ArgumentException both make the method return null.
                    result = original.Clone(cropArea, original.PixelFormat);
                }
            }
            catch (OutOfMemoryException)
            {
                result = null;
            }
            catch (ArgumentException)
            {
                result = null;
            }

            return result;
        }

        public Bitmap ResizeBitmap(Bitmap b, int nWidth, int nHeight)
        {
            // Stretches the whole source to the new size without keeping the aspect ratio;
            // example: 800x600 resized to 400x400 halves the width and scales the height to
            // two-thirds.
            Bitmap result = new Bitmap(nWidth, nHeight);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.DrawImage(b, 0, 0, nWidth, nHeight);
                g.Dispose();
            }
            return result;
        }
    }

    /// <summary>
    /// Field order left, top, right, bottom matches the native RECT that GetWindowRect fills by
    /// reference; right and bottom lie just outside the window, so Width is right minus left.
    /// </summary>
    public struct Rect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;

        public int Width { get { return (right - left); } }
        public int Height { get { return (bottom - top); } }
    }

    public static class Win32
    {
        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hwnd, ref Rect rectangle);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDst, int xDst, int yDst,
                int cx, int cy, IntPtr hdcSrc, int xSrc, int ySrc,
                uint ulRop);

        /// <summary>
        /// Only SRCCOPY is used in this code.
        /// </summary>
        public enum TernaryRasterOperations : int
        {
            SRCCOPY = 0x00CC0020,
            SRCPAINT = 0x00EE0086,
            SRCAND = 0x008800C6,
            SRCINVERT = 0x00660046,
            SRCERASE = 0x00440328,
            NOTSRCCOPY = 0x00330008,
            NOTSRCERASE = 0x001100A6,
            MERGECOPY = 0x00C000CA,
            MERGEPAINT = 0x00BB0226,
            PATCOPY = 0x00F00021,
            PATPAINT = 0x00FB0A09,
            PATINVERT = 0x005A0049,
            DSTINVERT = 0x00550009,
            BLACKNESS = 0x00000042,
            WHITENESS = 0x00FF0062,
        }
    }
}

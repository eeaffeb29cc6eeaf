/*
 * Converts a GDI+ bitmap to a WPF image source by way of a GDI bitmap handle, which is released
 * once the conversion is done.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace SoftMaxProApp
{
    public static class BitmapExtensions
    {
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// A WPF image source with the bitmap's pixels.
        /// </summary>
        public static BitmapSource ToBitmapSource(this Bitmap bitmap)
        {
            IntPtr hBitmap = bitmap.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                // GetHbitmap creates a GDI object the caller owns; freeing it in finally releases
                // the handle even when the conversion throws.
                DeleteObject(hBitmap);
            }
        }
    }
}

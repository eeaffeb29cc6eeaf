/*
 * Lazily loads one zoom bitmap from the application's resources and wraps it in a single
 * Infragistics auto-disabling image. Both getters build the pair on their first call and
 * afterwards return the same shared instances.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace SoftMaxProApp
{
    internal static class AppButtonUtilities
    {
        private static Image s_DefaultZoomImage;
        private static BitmapImage s_DefaultZoomBitmap;

        private static void CreateDefaultZoomBitmap()
        {
            // Only the image is tested, but both fields are assigned together, so the bitmap is
            // loaded once.
            if (s_DefaultZoomImage == null)
            {
                s_DefaultZoomBitmap = new BitmapImage(new Uri("pack://application:,,,/Resources/plZoom.png"));
                s_DefaultZoomImage = new Infragistics.Windows.Controls.AutoDisabledImage();
                s_DefaultZoomImage.Source = s_DefaultZoomBitmap;
            }
        }

        internal static BitmapImage GetDefaultZoomBitmap()
        {
            CreateDefaultZoomBitmap();
            return s_DefaultZoomBitmap;
        }

        internal static Image GetDefaultZoomImage()
        {
            CreateDefaultZoomBitmap();
            return s_DefaultZoomImage;
        }
    }
}

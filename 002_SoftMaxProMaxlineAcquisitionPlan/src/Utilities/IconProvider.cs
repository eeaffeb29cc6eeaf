using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities
{
    /// <summary>
    /// Loads the icons of plan elements and the toolbox bitmaps of activities from pack URIs.
    /// </summary>
    internal static class IconProvider
    {
        /// <summary>
        /// The image keeps the given URI as its source; it is decoded only when first shown.
        /// </summary>
        internal static ImageSource GetOtherThanAcqIcon(string imageResourceName)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri(imageResourceName, UriKind.RelativeOrAbsolute);
            image.CreateOptions = BitmapCreateOptions.DelayCreation;
            image.EndInit();
            return image;
        }

        internal static Bitmap GetImageBitmap(string imageResourceName)
        {
            return GetImageBitmap(new Uri(imageResourceName, UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// The resource stream stays open, as GDI+ reads from it for the bitmap's lifetime.
        /// </summary>
        internal static Bitmap GetImageBitmap(Uri imageUri)
        {
            return new Bitmap(Application.GetResourceStream(imageUri).Stream);
        }
    }
}

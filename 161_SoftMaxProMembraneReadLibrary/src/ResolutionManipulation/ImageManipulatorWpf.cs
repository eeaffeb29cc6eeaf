/*
 * Scales a bitmap through a WPF TransformedBitmap with a ScaleTransform, then converts the result
 * to 16-bit gray. For example, factors 2 and 8 turn 100×50 pixels into 200×400.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GALRARIX.ImageUtility.BitmapSources;

namespace SoftMaxPro.MembraneReadLibrary.ResolutionManipulation
{
    class ImageManipulatorWpf : IImageManipulator
    {
        #region IImageManipulator Members

        public BitmapSource Scale(BitmapSource bitmapSource, int scaleX, int scaleY)
        {
            ScaleTransform scaleTransform = new ScaleTransform(scaleX, scaleY);

            TransformedBitmap transformedBitmap = new TransformedBitmap();
            // Source, Transform and the render options must be set between BeginInit and EndInit,
            // which applies them.
            transformedBitmap.BeginInit();
            RenderOptions.SetBitmapScalingMode(transformedBitmap, BitmapScalingMode.HighQuality);
            RenderOptions.SetEdgeMode(transformedBitmap, EdgeMode.Aliased);

            transformedBitmap.Source = bitmapSource;
            transformedBitmap.Transform = scaleTransform;
            transformedBitmap.EndInit();
            return transformedBitmap.To16BitGray();
        }

        #endregion
    }
}

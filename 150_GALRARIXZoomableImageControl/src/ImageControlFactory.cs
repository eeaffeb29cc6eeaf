/*
 * Forwards to ImageControl's factory methods, returning the control either without bindings or
 * bound to a given ImageControlViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using WPFExtensions.Controls;
using WPFExtensions.ValueConverters;

namespace GALRARIX.ZoomableImageControl
{
    public class ImageControlFactory
    {
        public static IImageControl Generate()
        {
            return ImageControl.Generate();
        }

        public static IImageControl Generate(ImageControlViewModel imageControlViewModel)
        {
            return ImageControl.Generate(imageControlViewModel);
        }
    }
}

using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary.Converters
{
    /// <summary>
    /// Convert image bytes to image brush
    /// </summary>
    [ValueConversion(typeof(byte[]), typeof(Brush))]
    public class ImageToBrushConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Convert image bytes to image brush
        /// </summary>
        /// <param name="value">Image bytes</param>
        /// <param name="targetType">Image brush type</param>
        /// <param name="parameter"> </param>
        /// <param name="culture"> </param>
        /// <returns>Image brush instance from image bytes</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageBrush imageBrush = new ImageBrush();

            // Only an exact byte[] is decoded; any other value gives an empty brush instead of an
            // error.
            if ((value != null) && (value.GetType() == typeof(byte[])))
            {
                using (MemoryStream memoryStream = new MemoryStream((byte[])value))
                {
                    // OnLoad decodes the whole image immediately, which is needed because the
                    // stream is disposed at the end of the using block.
                    BitmapFrame bitmapFrame = BitmapFrame.Create(memoryStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    imageBrush.ImageSource = bitmapFrame;
                }
            }

            return imageBrush;
        }

        /// <summary>
        /// Not supported, always returns null
        /// </summary>
        /// <param name="value"> </param>
        /// <param name="targetType"> </param>
        /// <param name="parameter"> </param>
        /// <param name="culture"> </param>
        /// <returns> </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}

using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary.Converters
{
    /// <summary>
    /// Turns a chart symbol, a symbol size or a line style into a WPF bitmap, choosing the case by
    /// the converter parameter, and caches each bitmap by a key built from every drawing setting.
    /// </summary>
    public class PlotSymbolToImageConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // Create the image to return
            Image returnImage = null;
            BitmapSource returnImageSource = null;
            string theKey = String.Empty;
            // Only the first matching parameter string produces an image; any other parameter
            // leaves the image null, so the converter returns null.
            if (parameter.ToString() == "GraphPlotSymbolStyle")
            {
                var foreGroundColor = Color.Black;
                var symbolSize = 10;
                var imageSize = 10;
                var penWidth = 1.75f;

                // Convert the symbol into an image
                var symbol = (ChartSymbol)value;

                // The key must include every value passed to ImageFactory, or two different
                // drawings would share one cached bitmap.
                theKey = GetSymbolKey(symbol, foreGroundColor, imageSize, symbolSize, penWidth);

                // See if we have a bitmap source already.
                FindImage(theKey, out returnImageSource);
                
                if (returnImageSource != null)
                {
                    // We found out image return it.
                    return returnImageSource;
                }
                else
                {
                    // We have to calculate a new image.
                    returnImage = ImageFactory.GetImage(symbol, foreGroundColor, imageSize, symbolSize, penWidth);
                }
            }

            // Here the bound value is an int pixel size, always drawn as a full circle in a 16
            // pixel image so the sizes can be compared side by side.
            if (parameter.ToString() == "GraphPlotSymbolSize")
            {
                var foreGroundColor = Color.Black;
                var symbolSize = (int) value;
                var imageSize = 16;
                var penWidth = 1f;
                // Sizes share the symbol key format with the FullCircle entry of the symbol case,
                // but the image size and pen width differ, so the keys never collide.
                theKey = GetSymbolKey(ChartSymbol.FullCircle, foreGroundColor, imageSize, symbolSize, penWidth);
                
                // See if we have a bitmap source already.
                FindImage(theKey, out returnImageSource);

                if (returnImageSource != null)
                {
                    // We found out image return it.
                    return returnImageSource;
                }
                else
                {
                    // We have to calculate a new image.

                    returnImage = ImageFactory.GetImage(ChartSymbol.FullCircle, foreGroundColor, imageSize, symbolSize, penWidth);
                }
            }

            // The bound value carries both the dash style and the line thickness, and both go into
            // the key.
            if (parameter.ToString() == "GraphPlotLineStyle")
            {
                var foreGroundColor = Color.Black;
                var lineSize = (ChartLineStyleAndSize)value;
                var symbolSize = 16;
                var imageSize = 16;
                var symbolStyle = lineSize.LineStyle;
                theKey = GetLineKey(foreGroundColor, imageSize, symbolSize, lineSize.LineSize, symbolStyle);
                
                // See if we have a bitmap source already.
                FindImage(theKey, out returnImageSource);
                
                if (returnImageSource != null)
                {
                    // We found out image return it.
                    return returnImageSource;
                }
                else
                {
                    // We have to calculate a new image.
                    returnImage = ImageFactory.GetLineImage(foreGroundColor, imageSize, symbolSize, lineSize.LineSize, true, symbolStyle);
                }
            }
            
            // Convert the image to a bitmap source that
            // a wpf image can use.
            var theBitmap = (Bitmap)returnImage;
            // A null result from the factory is not cached, so the next call asks the factory
            // again.
            if (theBitmap == null)
            {
                return null;
            }
            
            // Convert to a bitmap source
            var convertHandle = theBitmap.GetHbitmap();
            try
            {
                var imageBounds = new System.Windows.Int32Rect(0, 0, theBitmap.Width, theBitmap.Height);
                returnImageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(convertHandle, System.IntPtr.Zero, imageBounds, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(convertHandle);
                // Symbol and size images belong to ImageFactory's shared cache; only the line
                // image is this converter's own.
                if (parameter.ToString() == "GraphPlotLineStyle")
                {
                    theBitmap.Dispose();
                }
            }

            // Add to the bitmap dictionary
            bitmapSourceDictionary.Add(theKey, returnImageSource);

            return returnImageSource;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The cache is per converter instance and is never trimmed; each distinct symbol, size or
        /// style adds one entry.
        /// </summary>
        private Dictionary<string, BitmapSource> bitmapSourceDictionary = new Dictionary<string, BitmapSource>();

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        private void FindImage(string symbolKey, out BitmapSource theImage)
        {
            bitmapSourceDictionary.TryGetValue(symbolKey, out theImage);
        }
        
        /// <summary>
        /// Get the key used to identify cached symbols
        /// </summary>
        private static string GetSymbolKey(ChartSymbol symbolName, Color foregroundColor, int imageSize, int symbolSize, float penWidth)
        {
            return symbolName + "IN" + foregroundColor + "OFF Image SIZE" + imageSize + "and Symbol SIZE" + symbolSize + "and Pen Width" + penWidth;
        }
        
        /// <summary>
        /// Get the key used to identify cached lines.
        /// </summary>
        private static string GetLineKey(Color foregroundColor, int imageSize, int symbolSize, float lineSize, DashStyle lineStyle)
        {
            return "Line OFF SIZE" + lineSize + "AND STYLE" + lineStyle + "IN" + foregroundColor + "OFF Image SIZE" + imageSize + "and Symbol SIZE" + symbolSize;
        }
    }
}

using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using SoftMaxPro.ViewController;

namespace SoftMaxProApp.Converters
{
    /// <summary>
    /// Gives the tab image of a document pane: one image for a protocol, another for a data
    /// document.
    /// </summary>
    public class DocumentTypeToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string image = value is DocumentType && (DocumentType)value == DocumentType.Protocol ? "ProtocolDocument.png" : "DataDocument.png";
            return new BitmapImage(new Uri("/SoftMaxProApp;component/Resources/" + image, UriKind.Relative));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

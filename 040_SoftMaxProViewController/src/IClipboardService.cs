using System;
using System.Linq;
using System.Windows;
using GALRARIX.CommonComponents.ErrorHandling;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Interface defining members which must support needed clipboard functionality
    /// </summary>
    public interface IClipboardService
    {
        /// <summary>Clears the clipboard and copies the specified data object to the clipboard, and specifies whether the data is to remain on the Clipboard after the application exits.</summary>
        /// <param name="dataObject">The System.Windows.DataObject object containing the data to set on the system Clipboard.</param>
        /// <param name="persistOnExit">true to persist the data on the system Clipboard after the application exits; otherwise, false.</param>
        /// <returns>bool indicating success or failure</returns>
        bool TrySetClipboard(IDataObject dataObject, bool persistOnExit);
        /// <summary>Retrieves the System.Windows.DataObject from the clipboard.</summary>
        /// <returns>A System.Windows.DataObject which represents the contents of the clipboard.</returns>
        DataObject GetDataObject();
        /// <summary>Indicates whether there is a Text or UnicodeText object on the clipboard in a format that the application can handle.</summary>
        /// <returns>true if a Text or UnicodeText object in any format is contained on the clipboard; otherwise, false.</returns>
        bool ContainsText();
        /// <summary>Indicates whether the clipboard contains an image.</summary>
        /// <returns>System.Boolean indicating if it is supported</returns>
        bool ContainsImage();
    }
}

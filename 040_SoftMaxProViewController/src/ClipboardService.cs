using GALRARIX.ExceptionLogging;
using SoftMaxPro.Logger;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// This is a thin wrapper over the System.Windows.Clipboard class methods. This encapsulates all the setting and getting of the data from the clipboard and has
    /// logging and multiple tries for each operation.
    /// </summary>
    public class ClipboardService : IClipboardService
    {
        /// <summary>
        /// This method handles all the logging required to set the data object to the clipboard
        /// </summary>
        /// <param name="dataObject">Data object that should be set to the clipboard</param>
        /// <param name="persistOnExit">Indicates if the data should be stored on the clipboard for future retrieval in other instances of SMP</param>
        /// <returns>true if the data was set otherwise false</returns>
        private bool ClipboardSetDataObject(IDataObject dataObject, bool persistOnExit)
        {
            // True means success: it stays true unless the clipboard throws.
            var failed = true;
            try
            {
                Clipboard.SetDataObject(dataObject, persistOnExit);
            }
            catch (ExternalException ex)
            {
                SmpLogger.Trace(TraceEventId.Warning, "[ClipboardService.ClipboardSetDataObject] Fail to copy object to clipboard", ex.ToString());
                ExceptionLogger.LogException(ex);
                failed = false;
            }

            return failed;
        }

        /// <summary>
        /// Sets the data object to the operating system clipboard
        /// </summary>
        /// <param name="dataObject">Date object to be set to the clipboard</param>
        /// <param name="persistOnExit">Indicates if the clipboard data should be persisted on exit</param>
        /// <returns>true if the object was set succesfully</returns>
        public bool TrySetClipboard(IDataObject dataObject, bool persistOnExit)
        {
            // Makes at most two attempts with a 100 ms pause between them, so a failing call
            // blocks the calling thread for about 100 ms.
            if (!ClipboardSetDataObject(dataObject, persistOnExit))
            {
                Thread.Sleep(100);
                if (!ClipboardSetDataObject(dataObject, persistOnExit))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Helper method to the clipboard object from the operating system clipboard
        /// </summary>
        /// <returns>DataObject retrieved from the operating system clipboard</returns>
        private DataObject GetClipboardDataObject()
        {
            DataObject data = null;
            try
            {
                // The result is cast directly to DataObject, not read with "as".
                data = (DataObject) Clipboard.GetDataObject();
            }
            catch (ExternalException ex)
            {
                SmpLogger.Trace(TraceEventId.Warning, "Fail to get object from clipboard", string.Empty);
                ExceptionLogger.LogException(ex);
            }

            return data;
        }

        /// <summary>
        /// Returns the data object from the system's clipboard
        /// </summary>
        /// <returns>DataObject retrieved from the operating system clipboard</returns>
        public DataObject GetDataObject()
        {
            var data = GetClipboardDataObject();
            // A null result, whether from an empty clipboard or a caught failure, triggers one
            // retry after 100 ms. A null may still be returned.
            if (data == null)
            {
                Thread.Sleep(100);
                data = GetClipboardDataObject();
            }

            return data;
        }

        /// <summary>
        /// Retrieves if the system clipboard containes data that can be pasted as text
        /// </summary>
        /// <returns>true if the clipbaord data can be pasted as text</returns>
        public bool ContainsText()
        {
            return Clipboard.ContainsText();
        }

        /// <summary>
        /// Retrieves if the system clipboard containes data that can be pasted as an image
        /// </summary>
        /// <returns>true if the clipbaord data can be pasted as image</returns>
        public bool ContainsImage()
        {
            return Clipboard.ContainsImage();
        }
    }
}

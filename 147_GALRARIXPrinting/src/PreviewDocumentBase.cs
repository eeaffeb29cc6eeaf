/*Class             :PreviewDocumentBase
 *Description       :This Class has the purpose of exposing Document Viewers functionality (protected members) via public properties.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace GALRARIX.Printing
{
    /// <summary>
    /// Exposes whether the user printed or cancelled from the viewer through IsPrinted.
    /// </summary>
    internal class PreviewDocumentBase: DocumentViewer
    {
        #region Protected Overridden Methods
        /// <summary>
        /// Setting IsPrinted to Success when user clicks on Print Button and prints from its dialog.
        /// </summary>
        protected override void OnPrintCommand()
        {
            base.OnPrintCommand();
            // The base starts a print job only when the user accepts its print dialog, and
            // CancelPrint can execute only while that job runs, so a dialog cancelled without
            // printing leaves the result as it was.
            if (ApplicationCommands.CancelPrint.CanExecute(null, this))
            {
                mIsPrinted = PrintResult.Success;
            }
        }

        /// <summary>
        /// Setting IsPrinted to Fail when user clicks on Cancel Button.
        /// </summary>
        protected override void OnCancelPrintCommand()
        {
            base.OnCancelPrintCommand();
            mIsPrinted = PrintResult.Fail;
        }
        #endregion

        #region Internal Properties

        /// <summary>
        /// Holds whether the print is performed or not in Print Master Page
        /// </summary>
        internal PrintResult IsPrinted
        {
            get { return mIsPrinted; }

        }
        #endregion

        #region Private Variables
        /// <summary>
        /// Until either command runs, this holds the default value of PrintResult.
        /// </summary>
        private PrintResult mIsPrinted;
        #endregion
    }
}

/*
 * Modal dialog that hosts the instrument connection control and saves its settings when the Done
 * button is clicked. A save that does not return Ok shows a message picked from the result and
 * leaves the dialog open with its inputs enabled again; an Ok save sets Result and closes. Closing
 * disposes the hosted control and puts back any cursor replaced during the save. Dispose unhooks
 * the Closing handler, so it is meant to be called once the dialog has closed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxProApp.Instrument
{
    /// <summary>
    /// Interaction logic for InstrumentConnectionDialog.xaml
    /// </summary>
    public partial class InstrumentConnectionDialog : GALRARIX.SoftMaxPro.CommonWpfLibrary.CustomizableWindow
    {
        /// <summary>
        /// Cursor in place before Done switched to the wait cursor. It is restored when the save
        /// fails and again in Closing, and it stays null until Done has been clicked, so Closing
        /// leaves the cursor alone in that case.
        /// </summary>
        private Cursor mPrevCursor;
        private bool disposed;

        public InstrumentConnectionDialog()
        {
            InitializeComponent();
            string helpTopic = Properties.Resources.TopicIdSoftMaxProOptionsInstrumentDialog;
            // The help view model is tied to this window and given the options-dialog topic id; no
            // reference to it is kept here.
            CommonHelpViewModel commonHelpViewModel = CommonHelpViewModel.NewInstance(this);
            commonHelpViewModel.TopicId = helpTopic;
            // This handler is what disposes the hosted connection control; Dispose removes it
            // again.
            this.Closing += InstrumentConnectionDialog_Closing;
        }

        private void InstrumentConnectionDialog_Closing(object sender, CancelEventArgs e)
        {
            if (mInstrumentConnectionControl != null)
            {
                mInstrumentConnectionControl.Dispose();
            }
            // Nulling the field after disposing means a second Closing call skips the Dispose call
            // instead of disposing the control twice.
            mInstrumentConnectionControl = null;

            if(mPrevCursor != null)
            {
                Cursor = mPrevCursor;
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The cursor is saved and the inputs are disabled before SaveValues runs, so a second
            // click can't start another save while this one is working.
            mPrevCursor = Cursor;
            Cursor = Cursors.Wait;
            mInstrumentConnectionControl.IsEnabled = false;
            mDoneButton.IsEnabled = false;

            // SaveValues sends the selected connection to the view model and returns its verdict;
            // only Ok counts as success.
            SetInstrumentConnectionResult result = mInstrumentConnectionControl.SaveValues();

            // On failure the control and OK button are enabled again and the dialog remains open so
            // the settings can be corrected and saved again.
            if(result != SetInstrumentConnectionResult.Ok)
            {
                mInstrumentConnectionControl.IsEnabled = true;
                mDoneButton.IsEnabled = true;
                Cursor = mPrevCursor;
                string messageCaption = Properties.Resources.SoftMaxProOptionsHeader;
                string messageBoxText;
                // PortMissing and ReaderChanged get their own messages, and any other non-Ok
                // result gets the generic invalid-setting text.
                switch(result)
                {
                    case SetInstrumentConnectionResult.PortMissing:
                        messageBoxText = Properties.Resources.InstrumentConnectionSettingPortInvalid;
                        break;
                    case SetInstrumentConnectionResult.ReaderChanged:
                        messageBoxText = Properties.Resources.InstrumentConnectionSettingReaderInvalid;
                        break;
                    default:
                        messageBoxText = Properties.Resources.InstrumentConnectionSettingIsInvalid;
                        break;
                }
                MessageBox.Show(messageBoxText, messageCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                // Marks the routed click as handled so it goes no further up the element tree.
                e.Handled = true;
            }
            else
            {
                // Result is set only on the Ok path; Close then raises Closing, which disposes the
                // control and restores the saved cursor.
                this.Result = true;
                Close();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void Advanced_Click(object sender, RoutedEventArgs e)
        {
            // The advanced window is owned by this dialog and centered over it, and ShowDialog
            // blocks here until it is closed.
            AdvancedPlugin advDialog = new AdvancedPlugin();
            advDialog.Owner = this;
            advDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            advDialog.ShowDialog();
        }

        #region IDisposable members

        /// <summary>
        /// Implement IDisposable.
        /// </summary>
        public override void Dispose()
        {
            // The private overload unhooks events first, then the base window cleans up, then
            // finalization is suppressed.
            Dispose(true);
            base.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Cleans up the resources.
        /// </summary>
        /// <param name="disposing">specifies whether its dispose function call or finalizer call.</param>
        private void Dispose(bool disposing)
        {
            // The disposed flag makes repeat calls do nothing, so the Closing handler is removed
            // only once.
            if (!this.disposed)
            {
                if (disposing)
                {
                    //Unhook Event
                    this.Closing -= InstrumentConnectionDialog_Closing;
                }
            }
            disposed = true;
        }
        #endregion
    }
}

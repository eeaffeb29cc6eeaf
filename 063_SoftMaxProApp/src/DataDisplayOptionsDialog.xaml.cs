using System;
using System.Windows;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxPro.DynamicHelp;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for DataDisplayOptionsDialog.xaml
    /// </summary>
    public sealed partial class DataDisplayOptionsDialog : GALRARIX.SoftMaxPro.CommonWpfLibrary.CustomizableWindow
    {
        private readonly AcquiredDataDisplayOptionsViewModel mAcquiredDataDisplayOptionsViewModel;
        private bool disposed;

        public DataDisplayOptionsDialog(AcquiredDataDisplayOptionsViewModel acquiredDataDisplayOptionsViewModel)
        {
            mAcquiredDataDisplayOptionsViewModel = acquiredDataDisplayOptionsViewModel;
            InitializeComponent();
            InitializeWindow();
            DataContext = acquiredDataDisplayOptionsViewModel;
        }

        /// <summary>
        /// Initialize the project window.
        /// </summary>
        private void InitializeWindow()
        {
            ModifyWindow(default(SystemMenuMode));

            // A window cannot own itself, so ownership is skipped when this is the main window, or
            // when no Application is running.
            if (Application.Current != null && this != Application.Current.MainWindow)
            {
                Owner = Application.Current.MainWindow;
            }
            // If no owner was set, WPF places the window manually instead of centring it.
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
        

        private void Ok_Clicked(object sender, RoutedEventArgs e)
        {
            // While either number-format settings control reports errors, the click is ignored and
            // the dialog stays open with nothing accepted.
            if (RawNumberToStringConverterSettings.HasErrors || ReducedNumberToStringConverterSettings.HasErrors)
            {
                return;
            }

            // AcceptChanges is called only here, so closing the dialog any other way leaves the
            // edits unaccepted.
            mAcquiredDataDisplayOptionsViewModel.AcceptChanges();
            Close();
        }

        /// <summary>
        /// Handles the ShowSMPHelpExecuted event of the CommandBinding control to display the SoftMaxPro help.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.
        /// </param>
        private void CommandBinding_ShowSMPHelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        /// <summary>
        /// Handles the KeyDown event of the CustomizableWindow control to display help contents.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> 
        /// instance containing the event data.</param>
        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 is also handled by the help command binding. Both routes open the same fixed
            // topic.
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        /// <summary>
        /// Navigates to the topic id in help file.
        /// </summary>
        private static void NavigateToTopicIdInHelpFile()
        {
            string topicId = Properties.Resources.TopicIdDataDisplayOptionsDialog;
            DynamicHelp.ShowHelpTopic(null, topicId);
        }

        //Checks if F1 key is pressed or not
        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        #region Dispose Logic

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            // The dialog's own controls are released before the base window, and finalization is
            // suppressed last.
            Dispose(true);
            base.Dispose();
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Dispose method, which can free the unmanaged resource along with the managed resources.
        /// <param name="disposing">If true, will free the unmanaged and managed resources; use it
        /// if you know for sure about that your host are using Dispose! (Calling resourceClass.Dispose
        /// instead of letting the GC cleanup),  otherwise if false, will NOT free the unmanaged
        /// resources.</param>
        /// </summary>
        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls release the controls only once.
            if (!disposed)
            {
                if (disposing)
                {
                    //Dispose managed resources.
                    mRaw.Dispose();
                    mReduced.Dispose();
                }
            }
            // The flag is set even when disposing is false, so a later Dispose(true) would not
            // release the controls.
            disposed = true;
        }

        #endregion
    }
}

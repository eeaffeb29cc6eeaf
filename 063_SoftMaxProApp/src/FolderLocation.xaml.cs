using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.ViewController.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace SoftMaxProApp
{
    /// <summary>
    /// SoftMax Pro dialog that can be opened to set the location of the SMP folder in the user's environment
    /// </summary>
    public partial class FolderLocation : CustomizableWindow
    {
        /// <summary>
        /// Shared view model; the dialog flags OK on it so the caller can tell OK from Escape or
        /// the close box after the window shuts.
        /// </summary>
        private ProtocolManagerViewModel mProtocolManagerViewModel;

        /// <summary>
        /// The window binds directly to the caller's view model, so edits reach it at once and
        /// closing without OK does not undo them.
        /// </summary>
        public FolderLocation(ProtocolManagerViewModel protocolManagerViewModel)
        {
            InitializeComponent();
            InitializeWindow();
            mProtocolManagerViewModel = protocolManagerViewModel;
            this.DataContext = mProtocolManagerViewModel;
        }

        private void Ok_Clicked(object sender, RoutedEventArgs e)
        {
            // The flag must be set before Close, since the caller may read it as soon as the
            // window is gone.
            mProtocolManagerViewModel.IsOkClicked = true;
            Close();
        }

        private void CommandBinding_ShowSMPHelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        /// <summary>
        /// Owner is skipped when this window is itself the main window, because a window cannot own
        /// itself.
        /// </summary>
        private void InitializeWindow()
        {
            // set the owner of this dialog to the main window, this makes
            // the window top most [SMP-1569]
            if (Application.Current != null &&
                this != Application.Current.MainWindow)
            {
                this.Owner = Application.Current.MainWindow;
            }

            // Give the location of the dialog as the starting point
            // Will be positioned over the specified owner
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// F1 is also handled here besides the Help command binding, so both paths open the same
        /// topic.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
            else if (IsEscapeKeyDown(e.KeyboardDevice))
            {
                // Escape closes without setting IsOkClicked, leaving the flag at whatever value
                // the caller gave it.
                this.Close();
            }
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        private static bool IsEscapeKeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.Escape);
        }

        /// <summary>
        /// A null owner is passed to the help viewer; the topic id comes from resources.
        /// </summary>
        private static void NavigateToTopicIdInHelpFile()
        {
            string topicId = Properties.Resources.TopicIdFolderLocationDialog;
            DynamicHelp.ShowHelpTopic(null, topicId);
        }
    }
}

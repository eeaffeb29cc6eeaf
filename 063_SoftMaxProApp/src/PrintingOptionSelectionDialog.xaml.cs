/*
 * Printing options dialog bound to a header and footer view model: the constructor makes it the
 * DataContext and keeps a reference so the image-picking command can read and write its custom
 * image path. When an application exists and this window is not its main window, the main window
 * becomes the owner and the dialog centers on it. OK sets DialogResult to true and closes, and F1
 * and the help command both open the printing options help topic.
 */
using GALRARIX.Printing;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.DynamicHelp;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for PrintingOptionSelectionDialog.xaml
    /// </summary>
    public sealed partial class PrintingOptionSelectionDialog : CustomizableWindow
    {
        /// <summary>
        /// Same instance as the DataContext; the open-file command reads and updates its
        /// CustomImagePath.
        /// </summary>
        private CustomizableHeaderAndFooterViewModel mCustomizableHeaderAndFooterViewModel;

        #region Constructor

        /// <summary>
        /// This constructor requires a CustomizableHeaderAndFooterViewModel instance.
        /// </summary>
        public PrintingOptionSelectionDialog(CustomizableHeaderAndFooterViewModel customizableHeaderAndFooterViewModel, bool headerAndFooterEnabled)
        {
            InitializeComponent();
            InitializeWindowProperties();
            this.DataContext = customizableHeaderAndFooterViewModel;
            mCustomizableHeaderAndFooterViewModel = customizableHeaderAndFooterViewModel;
            // mHeaderAndFooterSettings is created by the XAML, so this must run after
            // InitializeComponent; when false the header and footer settings are disabled while
            // staying bound.
            mHeaderAndFooterSettings.IsEnabled = headerAndFooterEnabled;
        }

        #endregion Constructor

        #region Private Methods

        private void InitializeWindowProperties()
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

        private void CommandBinding_PrintingOptionsOk(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Only F1 is handled here; other keys are left to the window.
        /// </summary>
        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        private void CommandBinding_ShowSMPHelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private void CommandBinding_ShowOpenFileDialog(object sender, ExecutedRoutedEventArgs e)
        {
            // Stays empty unless the current path names an existing file, so a missing or stale
            // path opens the picker with no preselected file.
            string filename = string.Empty;

            // set the filename to be the existing file if possible
            if (File.Exists(mCustomizableHeaderAndFooterViewModel.CustomImagePath))
            {
                filename = mCustomizableHeaderAndFooterViewModel.CustomImagePath;
            }

            filename = SoftMaxPro.Utilities.OpenSaveDialogHelper.DataPersistence.Filebased.GetFilename(Owner, filename,
                                             Properties.Resources.OpenFileDialogDefaultDirectory,
                                             Properties.Resources.OpenFileDialogFilter,
                                             false, Properties.Resources.OpenFileDialogTitle);

            // An empty or null result leaves the existing path unchanged.
            if (!string.IsNullOrEmpty(filename))
            {
                mCustomizableHeaderAndFooterViewModel.CustomImagePath = filename;
            }
        }

        /// <summary>
        /// Shared by the F1 key handler and the help command, so both show the same topic.
        /// </summary>
        private static void NavigateToTopicIdInHelpFile()
        {
            string topicId = Properties.Resources.TopicIdPrintingOptionDialog;
            DynamicHelp.ShowHelpTopic(null, topicId);
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        #endregion Private Methods
    }
}

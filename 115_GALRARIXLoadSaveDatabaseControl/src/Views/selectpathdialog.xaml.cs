/*
 * Folder-picker window hosting a path tree control bound to a PathTreeControlViewModel. The
 * constructor wires the view model, restores ribbon state and picks a help topic. The open-folder
 * topic is the default; the assigned-folder topic is used when the window title contains
 * "Assigned". The button confirms with DialogResult true, placement is saved on closing, and F1 or
 * the help command opens the chosen topic.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Infragistics.Windows.Ribbon;
using GALRARIX.LoadSaveDatabaseControl.ViewModels;

using SoftMaxPro.DynamicHelp;
using System.Windows.Input;

namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    /// <summary>
    /// Interaction logic for SelectPathDialog.xaml
    /// </summary>
    public partial class SelectPathDialog : XamRibbonWindow
    {
        public static RoutedCommand DialogHelp = new RoutedCommand();
        /// <summary>
        /// Default help topic; the constructor may replace it based on the window title.
        /// </summary>
        private string mTopicId = GALRARIX.LoadSaveDatabaseControl.Properties.Resources.TopicIdOpenFolderDialog;


        internal SelectPathDialog(PathTreeControlViewModel viewModel, Window owner)
        {
            InitializeComponent();
            Owner = owner;
            Name = "SelectPathDialog";
            // Unlike SaveDialog, the view model's sub-dialogs are owned by the calling window, not
            // this dialog.
            viewModel.SubDialogOwner = owner;
            PathViewControlObject.ViewModel = viewModel;
            DataContext = viewModel;
            Ribbon.IsMinimized = Persistence.GetWindowLocation(this);

            // Case-sensitive substring match on the title supplied by the view model.
            if (viewModel.TitleOfWindow.Contains("Assigned"))
            {
                mTopicId = GALRARIX.LoadSaveDatabaseControl.Properties.Resources.TopicIdOpenAssignedFolderDialog;
            }
        }

        private void SaveWindowLocation()
        {
            // Stored under the Name set in the constructor, with coordinates truncated to
            // integers.
            Persistence.SetLocationAndSize(Name, (int)Top, (int)Left, (int)Height, (int)Width, Ribbon.IsMinimized);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }



        private void XamRibbonWindow_Closing(object sender, CancelEventArgs e)
        {
            SaveWindowLocation();
        }

        private void DialogHelpExecute(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private void NavigateToTopicIdInHelpFile()
        {
            DynamicHelp.ShowHelpTopic(null, mTopicId);
        }

        private void XamRibbonWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }
    }

}

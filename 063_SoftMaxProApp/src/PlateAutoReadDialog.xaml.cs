/*
 * Dialog for plate auto-read settings, backed by a PlateAutoReadViewModel that fills the tree,
 * runs the AutoRead command and asks the dialog to close through an event. The OK button executes
 * that command, while F1 or the help command opens this dialog's help topic. Validation errors in
 * the delay box are reported to the view model.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.Utilities;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.ViewController.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for PlateAutoReadDialog.xaml
    /// </summary>
    public sealed partial class PlateAutoReadDialog : CustomizableWindow
    {
        /// <summary>
        /// Set once in the constructor; Dispose and CloseAutoReadDialog read it to remove the close
        /// handler.
        /// </summary>
        private PlateAutoReadViewModel mPlateAutoReadViewModel;

        public PlateAutoReadDialog(PlateAutoReadViewModel plateAutoReadViewModel)
        {
            InitializeComponent();
            this.InitializeWindow();
            mPlateAutoReadViewModel = plateAutoReadViewModel;
            this.DataContext = mPlateAutoReadViewModel;

            // The tree's root comes from the view model when the dialog is built.
            this.autoReadTree.RootNodeModel = mPlateAutoReadViewModel.PopulateTreeViewForAutoRead();

            // Both execute and can-execute are handled by the view model, so the OK button is
            // enabled only when it allows.
            CommandBinding cbOk = new CommandBinding(PlateAutoReadViewModel.AutoRead,
                mPlateAutoReadViewModel.ExecuteAutoReadCommand, mPlateAutoReadViewModel.CanExecuteAutoReadCommand);
            this.CommandBindings.Add(cbOk);

            btnOk.Command = PlateAutoReadViewModel.AutoRead;

            // The view model closes the dialog by raising this event; the handler is removed on
            // close and again in Dispose.
            mPlateAutoReadViewModel.CloseAutoReadDialog += this.CloseAutoReadDialog;
        }

        private void InitializeWindow()
        {
            // Remove the icon in the title bar
            this.ModifyWindow(SystemMenuMode.RemoveIcon);
           
            //find out what to set owner , if this is not the main window then only
            if ((Application.Current != null) && (this != Application.Current.MainWindow))
            {
                // The main window becomes the owner unless this dialog is the main window, so
                // CenterOwner has a window to center on.
                this.Owner = Application.Current.MainWindow;
            }
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        private void CloseAutoReadDialog()
        {
            this.Close();
            // The handler is removed after Close, so a later event from the view model no longer
            // reaches this closed dialog.
            mPlateAutoReadViewModel.CloseAutoReadDialog -= this.CloseAutoReadDialog;
        }

        private void CommandBinding_ShowSMPHelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        private static void NavigateToTopicIdInHelpFile()
        {
            //querying help file for the topic id of this dialog
            string topicIdForPlateAutoReadDialog = Properties.Resources.TopicIdPlateAutoReadDialog;
            
            // The topic id comes from the resources and is passed with a null first argument.
            SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, topicIdForPlateAutoReadDialog);
        }

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing F1 anywhere in the window opens the same topic as the help command.
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        public override void Dispose()
        {
            // The close handler is removed before base disposal, and the tree is disposed last.
            mPlateAutoReadViewModel.CloseAutoReadDialog -= this.CloseAutoReadDialog;
            base.Dispose();
            this.autoReadTree.Dispose();
        }

        private void mDelayTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The view model learns whether the delay box currently has a validation error.
            mPlateAutoReadViewModel.SettingIsInError = Validation.GetHasError(mDelayTextBox);
        }
    }
}

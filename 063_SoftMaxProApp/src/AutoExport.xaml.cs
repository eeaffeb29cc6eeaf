using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoftMaxPro.ViewController;
using System.Windows.Interop;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for AutoExport.xaml
    /// </summary>
    public sealed partial class AutoExport : CustomizableWindow
    {
        #region Fields

        /// <summary>
        /// Kept so the command handlers can reach the view model after construction.
        /// </summary>
        private AutoSaveViewModel mAutoSaveViewModel;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoExport"/> class.
        /// </summary>
        /// <param name="autoSaveViewModel">
        /// The auto Save View Model.
        /// </param>
        /// <param name="enabled">
        /// enabled.
        /// </param>
        public AutoExport(AutoSaveViewModel autoSaveViewModel, bool enabled)
        {
            this.InitializeComponent();
            // Owner is set before the window is shown, which WPF requires.
            InitializeWindow();
            // When disabled, the whole dialog is read-only, including its buttons.
            IsEnabled = enabled;
            this.mAutoSaveViewModel = autoSaveViewModel;
            this.DataContext = autoSaveViewModel;
            //Update Context Sensitive help topic id
            CommonHelpViewModel.NewInstance(this).TopicId = Properties.Resources.TopicIdAutoSaveDialog;
        }

        /// <summary>
        /// Set the position and owner of the Autoexport dialog.
        /// </summary>
        private void InitializeWindow()
        {
            if (Application.Current != null)
            {
                if (!ReferenceEquals(this, Application.Current.MainWindow))
                {
                    this.Owner = Application.Current.MainWindow;
                }
            }

            this.WindowStartupLocation = WindowStartupLocation.Manual;
            // Assumes Application.Current and its MainWindow are non-null, even though the owner
            // check above allows a null Application.
            this.Left = Application.Current.MainWindow.Width/3;
            this.Top = Application.Current.MainWindow.Top;

        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles the Edit and Add commands.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void CommandBinding_ShowAutoExportSettingsDialog(object sender, ExecutedRoutedEventArgs e)
        {
            AutoExportSettingsDialog autoExportSettingsDialog = new AutoExportSettingsDialog(this.mAutoSaveViewModel);
            // HasLocations is static on AutoSaveViewModel, so it is shared by every instance and
            // refreshed here from the visible list.
            if (this.mAutoSaveLocationsList.Items.Count > 0)
            {
                AutoSaveViewModel.HasLocations=true;
            }
            else
            {
                AutoSaveViewModel.HasLocations = false;
            }
            AutoSaveSettingsForLocation tempLocation = null;
            // Add buttons pass the localized Add resource as the parameter; any other parameter is
            // handled as Edit.
            if (string.Compare(e.Parameter.ToString(), Properties.Resources.Add, StringComparison.OrdinalIgnoreCase) == 0)
            {
                // The current selection is saved so it can be restored if the new location is
                // cancelled.
                tempLocation = this.mAutoSaveViewModel.SelectedAutoSaveLocation;
                this.mAutoSaveViewModel.IsAddButtonClicked = true;
                // Add starts from default settings rather than copying the selected location.
                mAutoSaveViewModel.SelectedAutoSaveLocation = this.mAutoSaveViewModel.DefaultAutoSaveSettingsForLocation;
            }
            else
            {
                this.mAutoSaveViewModel.IsAddButtonClicked = false;
            }
            // Cleared to null before each showing so the dialog starts with no close state from an
            // earlier run.
            this.mAutoSaveViewModel.IsSettingsDialogClose = null;
            var result = autoExportSettingsDialog.ShowDialog();
            // Only a cancelled Add restores the old selection; a cancelled Edit keeps the current
            // one.
            if (result == false && this.mAutoSaveViewModel.IsAddButtonClicked)
            {
                this.mAutoSaveViewModel.SelectedAutoSaveLocation = tempLocation;
            }
            autoExportSettingsDialog.Dispose();
        }

        private void ShowEditAutoExportSettingsDialog_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.mAutoSaveViewModel != null)
            {
                // If the view model is null, CanExecute stays false and Edit is disabled.
                e.CanExecute = AutoSaveViewModel.HasLocations;
            }
        }

        /// <summary>
        /// Selects the first location in the list once the window is loaded.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void CustomizableWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.mAutoSaveLocationsList.Items.Count > 0)
            {
                // Selecting the first item keeps SelectedAutoSaveLocation from staying empty when
                // locations exist.
                this.mAutoSaveLocationsList.SelectedIndex = 0;
            }
        }
        #endregion
    }
}

/*
 * Shows a plate map where the user picks the wells to read. The constructor builds a
 * ReadAreaSettingsViewModel from the shared pane model and sets single or extended selection mode.
 * On Loaded, the control shows the plate name, marks the wells stored in ReadAreaSettings as
 * selected, syncs the select-all checkbox, and only then gives the plate control its view model.
 * Well clicks and the select-all checkbox both route through the view model's
 * OnWellSelectionChanged, and the checkbox is re-synced from IsAllWellsSelected.
 */
namespace SoftMaxPro.Readers.SettingsUI
{
    using System;
    using System.Windows;

    using GALRARIX.CommonComponents.PlateUtility;
    using GALRARIX.PlateControl;
    using GALRARIX.PlateControl.WellControls.ViewModel;

    using SoftMaxPro.Readers.SettingsViewController;

    public sealed partial class ReadAreaSettingsUI : ISettingsUserControl
    {
        #region Fields

        /// <summary>
        /// Read area settings view model
        /// </summary>
        readonly ReadAreaSettingsViewModel mViewModel;

        #endregion
        
        /// <summary>
        /// Settings pane view model.
        /// </summary>
        private MaxlineSettingsPaneViewModel mSettingsModel;

        #region Constructors and Destructors

        /// <summary>
        /// The view model is built after InitializeComponent, so mPlateControl exists when its
        /// SelectionBehavior is set.
        /// </summary>
        public ReadAreaSettingsUI(MaxlineSettingsPaneViewModel settingsModel)
        {
            this.InitializeComponent();

            // Kept so UserControl_Loaded can read the plate name from the current settings.
            this.mSettingsModel = settingsModel;
            this.mViewModel = new ReadAreaSettingsViewModel(settingsModel);
            // Extended-area reads let Ctrl add wells to the current selection; otherwise each new
            // selection replaces the last one.
            this.mPlateControl.SelectionBehavior = this.mViewModel.IsExtendedAreaSelection
                                                       ? SelectionBehavior.Extended
                                                       : SelectionBehavior.Single;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Replays the stored selection onto the well view models. Nothing happens while
        /// PlateControlViewModel is null, and coordinates with no matching well are skipped.
        /// </summary>
        private void HighlightSelectedWells()
        {
            foreach (RowColumn rowCol in this.mViewModel.ReadAreaSettings.SelectedRowColumns)
            {
                if (this.mViewModel.PlateControlViewModel != null)
                {
                    WellControlViewModel wellVm = 
                        this.mViewModel.PlateControlViewModel.GetWellVM(rowCol.RowIndex, rowCol.ColumnIndex);
                    if (wellVm != null)
                    {
                        wellVm.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Eventhandler of the Loaded event
        /// </summary>
        /// <param name="sender">
        /// Event source
        /// </param>
        /// <param name="e">
        /// Event data
        /// </param>
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Order matters: wells are marked and the checkbox synced before the plate control
            // receives its DataContext, so it binds to an already prepared selection.
            this.TextBlockPlateFormatName.Text = this.mSettingsModel.Settings.Plate.Microplate.MicroplateName;

            HighlightSelectedWells();
            this.SetSelectAll();

            this.mPlateControl.DataContext = this.mViewModel.PlateControlViewModel;
        }

        /// <summary>
        /// Setting IsChecked raises the CheckBox's Checked or Unchecked event when the value
        /// changes. CheckBox_Unchecked only acts while IsAllWellsSelected is true, so clearing the
        /// box here after a partial selection leaves the wells untouched.
        /// </summary>
        void SetSelectAll()
        {
            if (this.mViewModel.IsAllWellsSelected)
            {
                this.CheckboxSelectAll.IsChecked = true;
            }
            else
            {
                this.CheckboxSelectAll.IsChecked = false;
            }
        }

        /// <summary>
        /// The view model updates first, so SetSelectAll reads the new IsAllWellsSelected.
        /// </summary>
        private void OnWellSelectionChanged(object sender, EventArgs e)
        {
            this.mViewModel.OnWellSelectionChanged();
            this.SetSelectAll();
        }

        /// <summary>
        /// This pane never reports an error; the message is always empty.
        /// </summary>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;

            return false;
        }

        /// <summary>
        /// OnWellSelectionChanged runs even when PlateControlViewModel is null, so the view model
        /// still re-evaluates its state.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (this.mViewModel.PlateControlViewModel != null)
            {
                this.mViewModel.PlateControlViewModel.SelectDeselectAllWells(true);
            }

            this.mViewModel.OnWellSelectionChanged();
        }

        /// <summary>
        /// When the select all checkbox is unchecked while all wells are selected, deselect all wells
        /// and select the first well by default.
        /// </summary>
        /// <param name="sender">
        /// Sender.
        /// </param>
        /// <param name="e">
        /// Event args.
        /// </param>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // The guard separates a user unchecking a full selection from SetSelectAll clearing
            // the box. For example, with every well selected, unchecking clears all wells, selects
            // row 0, column 0, and notifies the view model, leaving one well picked instead of
            // none.
            if (this.mViewModel.IsAllWellsSelected)
            {
                if (this.mViewModel.PlateControlViewModel != null)
                {
                    this.mViewModel.PlateControlViewModel.SelectDeselectAllWells(false);

                    // Select wellone by default.
                    WellControlViewModel wellVm = this.mViewModel.PlateControlViewModel.GetWellVM(0, 0);
                    if (wellVm != null)
                    {
                        wellVm.IsSelected = true;
                    }
                }

                this.mViewModel.OnWellSelectionChanged();
            }
        }

        #endregion

        #region Implemented Interfaces

        #region IDisposable Members
        bool disposed;
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The view model is disposed at most once. The disposed flag is set even when called with
        /// disposing false.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.mViewModel.Dispose();
                }
            }

            this.disposed = true;
        }
        #endregion
        #endregion
    }
}

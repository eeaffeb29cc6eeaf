/*
 * Code-behind for the read area page, where wells are picked on a plate control and a Select All
 * check box reflects whether every well is selected. The constructor builds a
 * ReadAreaSettingsViewModel and chooses single or extended selection from it. On load, the stored
 * wells are highlighted before the plate control receives its data context. Selection changes and
 * check box toggles both end in the view model's OnWellSelectionChanged, and the page never
 * reports an error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.Readers.CommonSettingsComponents.Properties;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController;
using GALRARIX.PlateControl;
using GALRARIX.PlateControl.WellControls.ViewModel;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI
{
    /// <summary>
    /// Interaction logic for ReadAreaSettingsUI.xaml
    /// </summary>
    public sealed partial class ReadAreaSettingsUI : UserControl, ISettingsUserControl
    {
        private bool disposed;
        private readonly ReadAreaSettingsViewModel mViewModel;
        private ISettingsEditorViewModel mSettingsModel;

        public static string NavigationName => Properties.Resources.NavigationReadAreaName;      

        public ReadAreaSettingsUI(ISettingsEditorViewModel settingsModel)
        {
            InitializeComponent();
            mSettingsModel = settingsModel;
            mViewModel = new ReadAreaSettingsViewModel(settingsModel);
            this.mPlateControl.SelectionBehavior = mViewModel.IsExtendedAreaSelection ? SelectionBehavior.Extended : SelectionBehavior.Single;
        }

        /// <summary>
        /// Marks each stored row and column as selected on its well view model. Wells the plate
        /// view model cannot find are skipped, and nothing happens while PlateControlViewModel is
        /// null.
        /// </summary>
        private void HighlightSelectedWells()
        {
            foreach (RowColumn rcSelected in mViewModel.ReadAreaSettings.SelectedRowColumns)
            {
                if (mViewModel.PlateControlViewModel != null)
                {
                    WellControlViewModel selectedWell = mViewModel.PlateControlViewModel.GetWellVM(rcSelected.RowIndex, rcSelected.ColumnIndex);
                    if (selectedWell != null)
                    {
                        selectedWell.IsSelected = true;
                    }
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.TextBlockPlateFormatName.Text = mSettingsModel.Settings.Plate.Microplate.MicroplateName;

            //make well is selected
            HighlightSelectedWells();
            SetSelectAll();
            this.mPlateControl.DataContext = mViewModel.PlateControlViewModel;
        }

        /// <summary>
        /// Setting false while only some wells are selected leaves them selected, because
        /// CheckBox_Unchecked acts only when all wells are selected.
        /// </summary>
        private void SetSelectAll()
        {
            if (mViewModel.IsAllWellsSelected)
            {
                CheckboxSelectAll.IsChecked = true;
            }
            else
            {
                CheckboxSelectAll.IsChecked = false;
            }
        }

        private void OnWellSelectionChanged(object sender, EventArgs e)
        {
            mViewModel.OnWellSelectionChanged();
            this.SetSelectAll();
        }

        /// <summary>
        /// The read area page has no validation, so it always reports no error with an empty
        /// message.
        /// </summary>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            return false;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (mViewModel.PlateControlViewModel != null)
            {
                mViewModel.PlateControlViewModel.SelectDeselectAllWells(true);
            }
            mViewModel.OnWellSelectionChanged();
        }

        /// <summary>
        /// Only a full selection is cleared. Well (0,0) is then reselected so the read area keeps
        /// one well; with a partial selection, nothing changes.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (mViewModel.IsAllWellsSelected)
            {
                //deselect all wells
                if (mViewModel.PlateControlViewModel != null)
                {
                    //deselect all 
                    mViewModel.PlateControlViewModel.SelectDeselectAllWells(false);

                    //Choose one well to select
                    var wellVm = mViewModel.PlateControlViewModel.GetWellVM(0, 0);
                    if (wellVm != null)
                    {
                        wellVm.IsSelected = true;
                    }
                }
                mViewModel.OnWellSelectionChanged();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the view model once; later calls only keep the flag set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed && disposing)
            {
                mViewModel.Dispose();
            }
            disposed = true;
        }
    }
}

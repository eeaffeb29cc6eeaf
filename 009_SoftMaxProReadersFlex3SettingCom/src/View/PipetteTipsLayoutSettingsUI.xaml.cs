/*
 * Code-behind for the pipette tips layout tab. The constructor creates and owns its own view model
 * and picks extended or single well selection. On load it marks the wells of the view model's
 * selected tips, syncs the Select all checkbox, hides row labels and only then binds the plate
 * control. Well selection changes and checkbox events forward to the view model's
 * OnWellSelectionChanged. The tab never reports an error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.WellControls.ViewModel;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    /// <summary>
    /// Interaction logic for PipetteTipsLayoutSettingsUI.xaml
    /// </summary>
    public partial class PipetteTipsLayoutSettingsUI : UserControl,
        ISettingsUserControl
    {
        private readonly Flex3PipetteTipsLayoutSettingsViewModel mViewModel;

        public PipetteTipsLayoutSettingsUI(Flex3SettingsPaneViewModel viewModel)
        {
            InitializeComponent();
            // This control creates the view model, so Dispose disposes it.
            this.mViewModel = new Flex3PipetteTipsLayoutSettingsViewModel(viewModel);
            mPlateControl.SelectionBehavior = mViewModel.IsExtendedAreaSelection ? GALRARIX.PlateControl.SelectionBehavior.Extended : GALRARIX.PlateControl.SelectionBehavior.Single;
            viewModel.HelpParameterSuite = viewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab("PIPETTETIPSLAYOUT", viewModel.FlexSettings);
        }

        private void HighlightSelectedWells()
        {
            foreach (var selectedTip in mViewModel.SelectedTips)
            {
                // Wells are marked only when the plate view model exists. Tips whose wells are not
                // found are skipped.
                if (mViewModel.PlateControlViewModel != null)
                {
                    WellControlViewModel wellVM = mViewModel.PlateControlViewModel.GetWellVM(selectedTip.RowIndex, selectedTip.ColumnIndex);

                    if (wellVM != null)
                    {
                        wellVM.IsSelected = true;
                    }
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            HighlightSelectedWells();
            SetSelectAll();
            mViewModel.PlateControlViewModel.DisplayRowLabels = Visibility.Hidden;
            // The DataContext is set after the wells are marked, because marking works on the well
            // view models directly.
            mPlateControl.DataContext = mViewModel.PlateControlViewModel;
        }

        private void SetSelectAll()
        {
            // The checkbox mirrors whether every tip column is selected.
            if (mViewModel.IsAllTipsColumnsSelected)
                CheckboxSelectAll.IsChecked = true;
            else
                CheckboxSelectAll.IsChecked = false;

        }

        /// <summary>
        /// A change on the plate updates the view model first, then the checkbox reflects the new
        /// selection.
        /// </summary>
        private void OnWellSelectionChanged(object sender, EventArgs e)
        {
            mViewModel.OnWellSelectionChanged();
            SetSelectAll();
        }

        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            // No validation applies on this tab, so it never reports an error.
            errorString = string.Empty;
            return false;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Every well is selected, then the view model is told that the selection changed.
            if (mViewModel.PlateControlViewModel != null)
                mViewModel.PlateControlViewModel.SelectDeselectAllWells(true);

            mViewModel.OnWellSelectionChanged();
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // This acts only when all columns are currently selected. When SetSelectAll clears the
            // box after a partial selection, the guard leaves that selection alone. Otherwise
            // everything is deselected and the well at row 0, column 0 is reselected, so one tip
            // stays selected.
            if (mViewModel.IsAllTipsColumnsSelected)
            {
                if (mViewModel.PlateControlViewModel != null)
                {
                    mViewModel.PlateControlViewModel.SelectDeselectAllWells(false);
                    WellControlViewModel wellVM = mViewModel.PlateControlViewModel.GetWellVM(0, 0);
                    if (wellVM != null)
                    {
                        wellVM.IsSelected = true;
                    }
                }
                mViewModel.OnWellSelectionChanged();
            }
        }

        #region Dispose pattern

        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The view model is released only on the first call from Dispose(). Any later call does
        /// nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    mViewModel.Dispose();
                }
            }
            disposed = true;
        }

        #endregion
    }
}

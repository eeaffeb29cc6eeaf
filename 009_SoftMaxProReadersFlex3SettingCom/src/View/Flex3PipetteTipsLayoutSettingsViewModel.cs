/*
 * Backs the pipette tips layout tab, where tips are shown as one row of wells and the user picks a
 * contiguous column range. SetSettings builds the plate view model, finds the read-area parameter
 * suite in the pane's settings summary, relabels it and hands help text to the owning pane. When
 * the well selection changes, OnWellSelectionChanged writes the first and last selected columns
 * into the fluidic settings, re-selects every well between them and asks the compound transfer
 * view model to refresh its tip assignments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.ViewModel;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    internal class Flex3PipetteTipsLayoutSettingsViewModel : NotifyPropertyChanged
    {
        private ParameterSuite _tipsLayoutParameterSuite;
        private ParameterSuite _helpInformationParameterSuite;
        private readonly Flex3SettingsPaneViewModel mViewModel;
        private PlateControlViewModel _pipetteTipsLayoutPlateViewModel;

        public Flex3PipetteTipsLayoutSettingsViewModel(Flex3SettingsPaneViewModel settingsModel)
        {
            mViewModel = settingsModel;
            SetSettings(settingsModel);
        }

        public void SetSettings(Flex3SettingsPaneViewModel settingsModel)
        {
            // The tips plate has one row, with as many columns as the settings report, so each
            // selectable well stands for one tip column.
            var plateSize = new PlateSize(1, settingsModel.Settings.PlateNumberOfColumns);
            _pipetteTipsLayoutPlateViewModel = new PlateControlViewModel(plateSize, WellTypes.Tips, true)
            {
                DisplayAlternateLabels = plateSize.NumberOfWells.Equals(1536),
                IsExtendedSelection = settingsModel.Settings.ReadAreaSettings.IsExtendedSelection
            };

            // If the summary has no read-area entry, or that entry is not a ParameterSuite,
            // _tipsLayoutParameterSuite keeps its earlier value or null, and
            // ProcessTipsLayoutSelection then depends on it.
            if (settingsModel.SettingsSummary.TryGetValue(SoftMaxPro.ReadersCommon.Properties.Resources.ReadAreaTitle, out var parameterBase))
            {
                _tipsLayoutParameterSuite = parameterBase as ParameterSuite;
            }
            ProcessTipsLayoutSelection();
            HelpInformationParameterSuite = GetHelpInformation();
            OnPropertyChanged(null);
            OnPropertyChanged(nameof(PlateControlViewModel));
        }

        public bool IsExtendedAreaSelection => _pipetteTipsLayoutPlateViewModel.IsExtendedSelection;
        public MaxlineSettingsPaneViewModel ViewModel => mViewModel;

        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                _helpInformationParameterSuite = value;
                mViewModel.HelpParameterSuite = _helpInformationParameterSuite;
            }
        }

        public PlateControlViewModel PlateControlViewModel => _pipetteTipsLayoutPlateViewModel;

        public bool IsAllTipsColumnsSelected => _pipetteTipsLayoutPlateViewModel.IsAllWellsSelected;

        /// <summary>
        /// Rebuilt on each read from the stored range, so it always matches the fluidic settings;
        /// for example, first 2 and last 4 give (0,2), (0,3), (0,4).
        /// </summary>
        public IEnumerable<RowColumn> SelectedTips => GetWellsForTipsSelection(mViewModel.FlexSettings.FluidicSettings.AvailableTipsFirstColumnIndex, mViewModel.FlexSettings.FluidicSettings.AvailableTipsLastColumnIndex);

        private IEnumerable<RowColumn> GetWellsForTipsSelection(int availableTipsFirstColumnIndex, int availableTipsLastColumnIndex)
        {
            List<RowColumn> wellList = new List<RowColumn>();

            // Inclusive on both ends; a first index greater than the last yields an empty list.
            for (int i = availableTipsFirstColumnIndex; i <= availableTipsLastColumnIndex; i++)
            {
                wellList.Add(new RowColumn(0, i));
            }

            return wellList;
        }

        public void UpdateSelectedTipsLayout(RowColumnCollection selectedWells)
        {
            // Expects a non-empty selection; sorting lets the lowest and highest selected columns
            // give the range, for example columns 3, 5 and 9 give 3 to 9.
            var firstIndex = selectedWells.Sort().First().ColumnIndex;
            var lastIndex = selectedWells.Sort().Last().ColumnIndex;

            // The settings are written, and compound transfer errors rechecked, only when the
            // range actually differs from the stored one.
            if (mViewModel.FlexSettings.FluidicSettings.AvailableTipsFirstColumnIndex != firstIndex || mViewModel.FlexSettings.FluidicSettings.AvailableTipsLastColumnIndex != lastIndex)
            {
                mViewModel.FlexSettings.FluidicSettings.SetTipsLayout(firstIndex, lastIndex);
                mViewModel.VerifyAndSyncErrorForCompoundTransfer();
            }

            // Fills gaps in the selection, so selecting columns 3 and 9 also selects 4 to 8; wells
            // outside the range are left as they are.
            foreach (var well in PlateControlViewModel.PlateControlData)
            {
                var colIndex = well.GetWell().ColumnIndex;
                if (colIndex <= lastIndex && colIndex >= firstIndex)
                {
                    well.IsSelected = true;
                }
            }
        }

        public void ProcessTipsLayoutSelection()
        {
            // Renames the read-area value parameter so the summary reads as a tips layout rather
            // than a read area.
            if (_tipsLayoutParameterSuite.TryGetValue(SoftMaxPro.ReadersCommon.Properties.Resources.ReadAreaValueTitle, out var parameterBase))
            {
                if (parameterBase is ValueParameter valueParameter)
                {
                    valueParameter.DisplayName = "Tips Layout";
                }
            }
        }

        private ParameterSuite GetHelpInformation()
        {
            return mViewModel.GetHelpInformation(ReaderSettingsTabType.ReadArea.ToString(), mViewModel.Settings);
        }

        public void OnWellSelectionChanged()
        {
            // The settings are updated first so that the tip assignment refresh below sees the new
            // tips range.
            UpdateSelectedTipsLayout(PlateControlViewModel.SelectedWellsIndices);
            ProcessTipsLayoutSelection();
            mViewModel.CompoundTransferViewModel.UpdateTipCompoundTransferAssignmentViewModel();
        }

        public void Dispose()
        {
            _pipetteTipsLayoutPlateViewModel?.Dispose();
        }
    }
}

using System;
using System.Linq;

using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.Utilities;
// using GALRARIX.PlateControl.View; (nothing of it is used, and no part holds such a namespace)
using GALRARIX.PlateControl.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsViewController
{
    public class ReadAreaSettingsViewModel : NotifyPropertyChanged
    {
        #region Members
        private ReadAreaSettings readAreaSettings;
        private ParameterSuite mReadAreaParameterSuite;
        private ParameterSuite mHelpInformationParameterSuite;
        private MaxlineSettingsPaneViewModel mViewModel;

        private PlateControlViewModel mReadAreaPlateViewModel;
        #endregion

        #region Constructors
        public ReadAreaSettingsViewModel(MaxlineSettingsPaneViewModel settingsModel)
        {
            this.mViewModel = settingsModel;
            this.SetSettings(settingsModel);
        }

        /// <summary>
        /// Everything is rebuilt from the model, so this is also called again after the model
        /// changes.
        /// </summary>
        public void SetSettings(MaxlineSettingsPaneViewModel settingsModel)
        {
            this.readAreaSettings = settingsModel.Settings.ReadAreaSettings;
            PlateSize plateSize = new PlateSize(settingsModel.Settings.PlateNumberOfRows, settingsModel.Settings.PlateNumberOfColumns);
            this.mReadAreaPlateViewModel = new PlateControlViewModel(plateSize, WellTypes.Base, true);
            // Alternate well labels are used only on 1536-well plates.
            this.mReadAreaPlateViewModel.DisplayAlternateLabels = plateSize.NumberOfWells.Equals(1536);
            this.mReadAreaPlateViewModel.IsExtendedSelection = settingsModel.Settings.ReadAreaSettings.IsExtendedSelection;
            // Update the Summary parameter reference after every Model change
            IParameterBase summaryParam;
            // If the summary has no read-area entry, the suite stays as it was. On the first call
            // it stays null, and ProcessWellsSelection then throws.
            if (settingsModel.SettingsSummary.TryGetValue(ReadersCommon.Properties.Resources.ReadAreaTitle, out summaryParam))
            {
                this.mReadAreaParameterSuite = summaryParam as ParameterSuite;
            }
            this.ProcessWellsSelection();
            this.HelpInformationParameterSuite = this.GetHelpInformation();

            // A null property name tells WPF bindings that every property changed. The second call
            // names the plate control explicitly as well.
            this.OnPropertyChanged(null);
            this.OnPropertyChanged("PlateControlViewModel");
        }
        #endregion
        #region Public Properties
        public bool IsExtendedAreaSelection
        {
            get { return this.mReadAreaPlateViewModel.IsExtendedSelection; }
        }
        public MaxlineSettingsPaneViewModel ViewModel
        {
            get
            {
                return this.mViewModel;
            }
        }
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                this.mHelpInformationParameterSuite = value;
                this.mViewModel.HelpParameterSuite = this.mHelpInformationParameterSuite;
            }
        }
        public ReadAreaSettings ReadAreaSettings
        {
            get { return this.readAreaSettings; }
        }
        public PlateControlViewModel PlateControlViewModel
        {
            get
            {
                return this.mReadAreaPlateViewModel;
            }
        }
        public bool IsAllWellsSelected
        {
            get
            {
                return mReadAreaPlateViewModel.IsAllWellsSelected;
            }
        }
        /// <summary>
        /// this method is manually triggered from GUI when new wells are selected by user
        /// to keep the settings object in sync
        /// </summary>
        public void UpdateSelectedWells(RowColumnCollection selectedWells)
        {
            // The saved selection is replaced as a whole, so wells that are deselected do not
            // linger.
            this.readAreaSettings.SelectedRowColumns.Clear();
            foreach (RowColumn rowColumn in selectedWells)
            {
                this.readAreaSettings.SelectedRowColumns.Add(rowColumn);
            }
        }
        /// <summary>
        /// this method is called manually. Usaully should be invoked after
        /// plate control view model has been updated with new set of wells.(each time when)
        /// </summary>
        public void ProcessWellsSelection()
        {
            IParameterBase readArea;
            // This assumes the entry is a ValueParameter. Any other type gives a null reference.
            if (this.mReadAreaParameterSuite.TryGetValue(ReadersCommon.Properties.Resources.ReadAreaValueTitle, out readArea))
            {
                (readArea as ValueParameter).DisplayName = this.readAreaSettings.GetSelectedRowColumnString();
            }
        }

        /// <summary>
        /// Returns help information for the read area pane
        /// </summary>
        /// <returns></returns>
        private ParameterSuite GetHelpInformation()
        {
            return this.mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(
                ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.ReadArea], this.mViewModel.Settings);
        }

        #endregion

        /// <summary>
        /// Method that should be called to take care of all post well selection calls such as 
        /// setting summary refresh etc
        /// </summary>
        public void OnWellSelectionChanged()
        {
            // The settings are synced first, because the summary text, the timing check and the
            // refresh all read the selected wells.
            this.UpdateSelectedWells(this.PlateControlViewModel.SelectedWellsIndices);
            this.ProcessWellsSelection();
            // These methods are looked up by name at run time. Renaming either one fails here, not
            // at compile time.
            this.mViewModel.GetType().GetMethod("CheckTimingIsInError").Invoke(this.mViewModel, null);
            this.mViewModel.GetType().GetMethod("RefreshSettingsSummary").Invoke(this.mViewModel, null);
            ((MaxlineSettings)this.mViewModel.Settings).OnReadAreaModified();
        }

        public void Dispose()
        {
            if (this.mReadAreaPlateViewModel != null)
            {
                this.mReadAreaPlateViewModel.Dispose();
            }
        }
    }
}

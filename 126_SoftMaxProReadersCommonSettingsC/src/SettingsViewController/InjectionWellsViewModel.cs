/*
 * Drives a dual-option plate grid on which the user marks wells for two injectors, P and M, whose
 * well lists are the injection settings' PInjectorMap and MInjectorMap. SetSettings builds the
 * plate view model from the plate size and read area. It then marks each used injector's wells in
 * the grid, LeftOption for P and RightOption for M. IsPInjectorSelected picks which injector the
 * grid is editing, and switching it re-marks selection from the matching option flags.
 * OnWellSelectionChanged writes the grid's selection back into that injector's list, then asks the
 * editor to recheck timing and refresh its summary. IsSettingValuesInError reports an injector
 * that is switched on but has no wells.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.ViewModel;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.CommonSettingsComponents.PlateControl2.ViewModel;
using SoftMaxPro.Readers.CommonSettingsComponents.PlateControl2.WellControls.ViewModel;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersSpecLResourceHelper;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using PlateControlViewModel = SoftMaxPro.Readers.CommonSettingsComponents.PlateControl2.ViewModel.PlateControlViewModel;
using DualSelectionWellVM = SoftMaxPro.Readers.CommonSettingsComponents.PlateControl2.WellControls.ViewModel.DualSelectionWellVM;
using WellTypes = SoftMaxPro.Readers.CommonSettingsComponents.PlateControl2.ViewModel.WellTypes;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public class InjectionWellsViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Editor settings, kept so that InjectionSettings can be fetched on each access.
        /// </summary>
        private ISettingsWithPlate Settings;

        private ReadAreaSettings _pInjReadAreaSettings;
        private ReadAreaSettings _mInjReadAreaSettings;
        private ReadAreaSettings readAreaSettings;
        private ParameterSuite mReadAreaParameterSuite;
        private ParameterSuite mHelpInformationParameterSuite;
        private ISettingsEditorViewModel mViewModel;
        private PlateControlViewModel mInjectionWellsPlateViewModel;
        private bool _inPInjectorSelected;


        public InjectionWellsViewModel(ISettingsEditorViewModel settingsModel)
        {
            _inPInjectorSelected = true;//Since the pInjectors are enabled all the time, default to P inject, so PlateViewControl is consistent
            mViewModel = settingsModel;
            Settings = settingsModel.Settings;
            SetSettings(settingsModel);
        }


        /// <summary>
        /// Builds a new PlateControlViewModel on each call, replacing the field. The injector maps
        /// must be cached before the two sync calls, because those read them through
        /// PInjReadAreaSettings and MInjReadAreaSettings.
        /// </summary>
        public void SetSettings(ISettingsEditorViewModel settingsModel)
        {
            readAreaSettings = settingsModel.Settings.ReadAreaSettings;
            var settings = settingsModel.Settings;
            // Grid dimensions come from the plate settings; for example, 8 rows by 12 columns
            // gives a 96-well grid.
            var size = new PlateSize(settings.PlateNumberOfRows, settingsModel.Settings.PlateNumberOfColumns);

            mInjectionWellsPlateViewModel = new PlateControlViewModel(size, WellTypes.Dual, true);
            mInjectionWellsPlateViewModel.DisplayAlternateLabels = false;
            mInjectionWellsPlateViewModel.IsExtendedSelection = settings.ReadAreaSettings.IsExtendedSelection;
            // The displayed wells are a new collection filled from the read area's selected rows
            // and columns.
            mInjectionWellsPlateViewModel.DisplayedWells = new Collection<RowColumnBase>(settings.ReadAreaSettings.SelectedRowColumns);            

            // Cached here. Later reads and the edits in UpdateSelectedWells act on these two
            // references.
            _pInjReadAreaSettings = InjectionSettings.PInjectorMap;
            _mInjReadAreaSettings = InjectionSettings.MInjectorMap;

            //Sync the P/M settings to the PlateControl
            SyncPInjectionWellsToPlateControl();
            SyncMInjectionWellsToPlateControl();

            ProcessSelectedWellsToModifySettingsSummary();
            HelpInformationParameterSuite = GetHelpInformation();

            // A null name signals that every property changed; PlateControlViewModel is then
            // raised by name as well.
            OnPropertyChanged(null);
            OnPropertyChanged("PlateControlViewModel");
        }

        /// <summary>
        /// Skipped entirely when the P injector is off. For each P well, the first grid cell with
        /// the same row and column gets LeftOption. That cell is also selected when P is the
        /// injector being edited, and the break stops after it.
        /// </summary>
        private void SyncPInjectionWellsToPlateControl()
        {
            if (!IsPInjectorUsed){return;}
            foreach(RowColumnBase pInjWell in PInjReadAreaSettings.SelectedRowColumns)
            {
                foreach (var colorWell in PlateControlViewModel.PlateControlData.OfType<DualSelectionWellVM>().Where(colorWell => colorWell.ColumnNumber == pInjWell.ColumnIndex && colorWell.RowNumber == pInjWell.RowIndex))
                {
                    colorWell.LeftOption = true;
                    if (IsPInjectorSelected)
                    {
                        colorWell.IsSelected = true;
                    }
                    break;
                }
            }

        }

        /// <summary>
        /// Mirror of the P sync, using RightOption, with cells selected only when M is being
        /// edited. A well present in both maps carries both options, and its selection follows the
        /// active injector.
        /// </summary>
        private void SyncMInjectionWellsToPlateControl()
        {
            if (!IsMInjectorUsed){return;}
            foreach (RowColumnBase mInjWell in MInjReadAreaSettings.SelectedRowColumns)
            {
                foreach (var colorWell in PlateControlViewModel.PlateControlData.OfType<DualSelectionWellVM>().Where(colorWell => colorWell.ColumnNumber == mInjWell.ColumnIndex && colorWell.RowNumber == mInjWell.RowIndex))
                {
                    colorWell.RightOption = true;
                    if (!IsPInjectorSelected)
                    {
                        colorWell.IsSelected = true;
                    }
                    break;
                }
            }
        }

        public bool IsExtendedAreaSelection
        {
            get { return mInjectionWellsPlateViewModel.IsExtendedSelection; }
        }
        public ISettingsEditorViewModel ViewModel 
        {
            get { return mViewModel; }
        }

        /// <summary>
        /// Fetched from Settings on every access rather than cached.
        /// </summary>
        public IInjectionSettings InjectionSettings
        {
            get { return Settings.GetInjectionSettings(); }
        }

        public bool IsPInjectorUsed
        {
            get { return InjectionSettings.GetPInjectorSettings().DoInjection; }
        }

        public bool IsMInjectorUsed
        {
            get { return InjectionSettings.GetMInjectorSettings().DoInjection; }
        }

        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        /// <summary>
        /// Changing the edited injector rebuilds the grid's selection through
        /// OnSelectedInjectorChanged.
        /// </summary>
        public bool IsPInjectorSelected
        {
            get { return _inPInjectorSelected; }
            set
            {
                _inPInjectorSelected = value;
                OnPropertyChanged("IsPInjectorSelected");
                OnSelectedInjectorChanged();
            }
        }

        /// <summary>
        /// Checks each injector whose DoInjection is on for an empty well list; when both fail, the
        /// two messages are joined with ", ". An injector that is off is never an error, even with
        /// no wells.
        /// </summary>
        public bool IsSettingValuesInError(out string errorString)
        {
            var isError = false;
            errorString = "";
            if (IsPInjectorUsed)
            {
                if(PInjReadAreaSettings.SelectedRowColumns.Count == 0)
                {
                    isError = true;
                    errorString = "P-Injection is selected but not P-injection wells";
                }
            }
            if(IsMInjectorUsed)
            {
                if(MInjReadAreaSettings.SelectedRowColumns.Count == 0)
                {
                    if(isError)
                    {
                        errorString = errorString + ", ";
                    }
                    errorString = errorString + "M-Injection is selected but not M-injection wells";
                    isError = true;
                }
            }
            
            return isError;
        }

        public ReadAreaSettings PInjReadAreaSettings
        {
            get 
            {
                return _pInjReadAreaSettings;
            }
        }

        public ReadAreaSettings MInjReadAreaSettings
        {
            get 
            {
                return _mInjReadAreaSettings;
            }
        }

        public ReadAreaSettings ReadAreaSettings
        {
            get { return readAreaSettings; }
            set { readAreaSettings = value; }
        }

        public PlateControlViewModel PlateControlViewModel
        {
            get { return mInjectionWellsPlateViewModel; }
        }

        public bool IsAllWellsSelected
        {
            get { return mInjectionWellsPlateViewModel.IsAllWellsSelected; }
        }

        /// <summary>
        /// Order matters: the injector list is rewritten first, so the editor's timing check and
        /// summary both see the new wells.
        /// </summary>
        public void OnWellSelectionChanged()
        {
            UpdateSelectedWells(PlateControlViewModel.SelectedWellsIndices);
            ProcessSelectedWellsToModifySettingsSummary();
            mViewModel.CheckTimingIsInError();
            mViewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// Replaces rather than merges: the active injector's list is cleared and refilled from the
        /// grid's current selection, so deselected wells drop out. The other injector's list is
        /// left as it was.
        /// </summary>
        private void UpdateSelectedWells(RowColumnCollection selectedWells)
        {
            ReadAreaSettings injectorReadAreaSettings = IsPInjectorSelected ? PInjReadAreaSettings : MInjReadAreaSettings;
            injectorReadAreaSettings.SelectedRowColumns.Clear();
            foreach (RowColumnBase rowColumn in selectedWells)
            {
                injectorReadAreaSettings.SelectedRowColumns.Add(rowColumn);
            }
        }

        private void ProcessSelectedWellsToModifySettingsSummary()
        {
           
        }

        /// <summary>
        /// Sets UpdatingLeft to the active side and selects exactly the cells whose flag for that
        /// side is set; a cell with only RightOption is deselected when switching to P.
        /// PlateControlData is then assigned to itself, which passes it through its setter again.
        /// </summary>
        private void OnSelectedInjectorChanged()
        {
            foreach(WellControlViewModel wellViewModel in PlateControlViewModel.PlateControlData)
            {
                var colorWell = wellViewModel as DualSelectionWellVM;
                colorWell.UpdatingLeft = IsPInjectorSelected;
                colorWell.IsSelected = (IsPInjectorSelected && colorWell.LeftOption) || (!IsPInjectorSelected && colorWell.RightOption);
            }
            PlateControlViewModel.PlateControlData = PlateControlViewModel.PlateControlData;
        }

        /// <summary>
        /// Disposes the current plate view model, and does nothing if none was built.
        /// </summary>
        public void Dispose()
        {
            mInjectionWellsPlateViewModel?.Dispose();
        }
        /// <summary>
        /// Help content for the injection wells tab; fetched during SetSettings.
        /// </summary>
        private ParameterSuite GetHelpInformation()
        {
            return ReadersSpecLResourceHelper.ResourceHelper.HelpParameterSuiteForSettingsTab("InjectionWellsTab", "_InjectionWells");
        }
    }
}

/*
 * Adapts the read area part of the editor's settings for a plate control: it builds a
 * PlateControlViewModel sized to the plate in the settings and copies well selections back into
 * ReadAreaSettings. It also keeps the "Detail" entry of the "ReadArea" summary suite showing the
 * current selection, and hands a help parameter suite to the editor view model. SetSettings is the
 * setup path, called from the constructor and callable again to rebuild from the editor's current
 * settings. OnWellSelectionChanged is the update path, and Dispose releases the plate view model.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.ViewModel;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.CommonReadersControls.Interface;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersSpecLResourceHelper;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    /// <summary>
    /// Global view model at the settings
    /// </summary>
    public class ReadAreaSettingsViewModel : GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NotifyPropertyChanged
    {
        #region private variables

        /// <summary>
        /// The live ReadAreaSettings of the current settings; selected wells are written into it
        /// directly.
        /// </summary>
        private ReadAreaSettings readAreaSettings;
        /// <summary>
        /// Found under the key "ReadArea" in the settings summary; its "Detail" value displays the
        /// selection string.
        /// </summary>
        private ParameterSuite mReadAreaParameterSuite;
        /// <summary>
        /// Also forwarded to the editor view model by the HelpInformationParameterSuite setter.
        /// </summary>
        private ParameterSuite mHelpInformationParameterSuite;

        private ISettingsEditorViewModel mViewModel;

        /// <summary>
        /// View model for the PlateControl
        /// </summary>
        private PlateControlViewModel mReadAreaPlateViewModel;

        

        #endregion

        /// <summary>
        /// Initialize the properties and variables of ReadAreaSettingsViewModel
        /// </summary>
        /// <param name="settingsModel"></param>
        public ReadAreaSettingsViewModel(ISettingsEditorViewModel settingsModel)
        {
            // Must be stored before SetSettings, whose help suite setter writes to
            // mViewModel.HelpParameterSuite.
            mViewModel = settingsModel;
            
            SetSettings(settingsModel);

        }

        #region public methods

        /// <summary>
        /// initialize the variable of readAreaSettings
        /// </summary>
        /// <param name="settingsModel"></param>
        public void SetSettings(ISettingsEditorViewModel settingsModel) 
        {
            readAreaSettings = settingsModel.Settings.ReadAreaSettings;
            ISettingsWithPlate settingsWithPlate = settingsModel.Settings;     
            // Rows and columns come from the same settings object.
            var plateSize = new PlateSize(settingsWithPlate.PlateNumberOfRows, settingsModel.Settings.PlateNumberOfColumns);
            mReadAreaPlateViewModel = new PlateControlViewModel(plateSize, WellTypes.Base, true);

            // Alternate labels are used only for plates of exactly 1536 wells, for example 32 rows
            // by 48 columns.
            mReadAreaPlateViewModel.DisplayAlternateLabels = plateSize.NumberOfWells.Equals(1536);
            // Copied from the settings; IsExtendedAreaSelection later reads it back from the plate
            // view model, not from the settings.
            mReadAreaPlateViewModel.IsExtendedSelection = settingsWithPlate.ReadAreaSettings.IsExtendedSelection;

            IParameterBase parameterBase;

            if (settingsModel.SettingsSummary.TryGetValue("ReadArea", out parameterBase))
            {
                mReadAreaParameterSuite = parameterBase as ParameterSuite;
            }
            
            // Makes the summary detail match the selection already stored in the settings before
            // any user change.
            ProcessSelectedWellsToModifySettingsSummary();      
            HelpInformationParameterSuite =GetHelpInformation();

            // A null property name notifies that every property may have changed;
            // PlateControlViewModel is also raised by name.
            OnPropertyChanged(null);
            OnPropertyChanged("PlateControlViewModel");
        }

        /// <summary>
        /// Gets whether extended area selection is checked
        /// </summary>
        public bool IsExtendedAreaSelection
        {
            get { return mReadAreaPlateViewModel.IsExtendedSelection; }
        }
        /// <summary>
        /// Gets the Settings editor View Model
        /// </summary>
        public ISettingsEditorViewModel ViewModel { get {return mViewModel;} }

        /// <summary>
        /// Write-only: setting it stores the suite and forwards it to the editor view model.
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }
        

        #endregion

        #region public properties

        /// <summary>
        /// Gets ReadAreaSettings Model
        /// </summary>
        public ReadAreaSettings ReadAreaSettings
        {
            get { return readAreaSettings; }
        }
   
        /// <summary>
        /// Welling control view model instance.
        /// </summary>
        public PlateControlViewModel PlateControlViewModel
        {
            get
            {
                return mReadAreaPlateViewModel;
            }
        }

        /// <summary>
        /// Gets a value indicating whether all wells are selected.
        /// </summary>
        public bool IsAllWellsSelected
        {
            get { return mReadAreaPlateViewModel.IsAllWellsSelected; }
        }
        #endregion

        /// <summary>
        /// update the selected wells
        /// </summary>
        private void UpdateSelectedWells(RowColumnCollection selectedWells)
        {
            // Cleared and refilled rather than merged, so the settings mirror the plate selection
            // exactly; an empty selection leaves the list empty.
            readAreaSettings.SelectedRowColumns.Clear();

            foreach (RowColumn rowcolumn in selectedWells)
            {
                readAreaSettings.SelectedRowColumns.Add(rowcolumn);
            }
           
        }

        private void ProcessSelectedWellsToModifySettingsSummary()
        {
            IParameterBase paramBase;
            if (mReadAreaParameterSuite.TryGetValue("Detail", out paramBase))
            {
                var paramValue = paramBase as ValueParameter;
                // The detail text is rebuilt from the settings, so it must run after the settings
                // are updated.
                paramValue.DisplayName = readAreaSettings.GetSelectedRowColumnString();
            }
        }

        #region Public methods.

        /// <summary>
        /// On well selection changed
        /// </summary>
        public void OnWellSelectionChanged()
        {
            // Settings are updated first so the summary text, the timing check and
            // OnReadAreaModified all see the new selection.
            UpdateSelectedWells(PlateControlViewModel.SelectedWellsIndices);
            ProcessSelectedWellsToModifySettingsSummary();
            mViewModel.CheckTimingIsInError();

            
            mViewModel.Settings.OnReadAreaModified(this);
            
            // Refreshed last so it shows the updated Detail text and the result of the timing
            // check.
            mViewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// Dispose the Plate Control View Model.
        /// </summary>
        public void Dispose()
        {
            // Only the plate view model created by the latest SetSettings call is disposed here.
            if (mReadAreaPlateViewModel != null)
            {
                mReadAreaPlateViewModel.Dispose();
            }
        }
        #endregion

        /// <summary>
        ///  Function to retrieve the resources required by the parameter suite.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "The new parameter suite item is returned, which will be disposed of elsewhere.")]
        private ParameterSuite GetHelpInformation()
        {
            return ReadersSpecLResourceHelper.ResourceHelper.HelpParameterSuiteForSettingsTab(
                "ReadAreaTab", "_ReadArea");
        }

    }
}

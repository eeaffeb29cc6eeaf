using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.PlateLibrary;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.Readers.SettingsViewController
{
    /// <summary>
    /// PlateDescriptorViewModel is the view model for the plate configuration pane
    /// </summary>
    public class PlateDescriptorViewModel : NotifyPropertyChanged
    {
        private PlateDescriptor mPlateDescriptor;
        private IMaxlineSettings mReaderSettings;
        private Collection<string> mPlateNames;
        private ParameterSuite mHelpInformationParameterSuite;

        private string mSelectedWellSize = string.Empty;
        private string mSelectedPlateName = string.Empty;

        private MaxlineSettingsPaneViewModel mViewModel;
        private bool mIsError;

        public PlateDescriptorViewModel(MaxlineSettingsPaneViewModel settingsModel)
        {
            // The pane model is held before anything else, because the handlers called below
            // report errors and refresh the summary through it.
            mViewModel = settingsModel;
            mReaderSettings = settingsModel.Settings;
            // This cast assumes the settings are MaxlineSettings; any other IMaxlineSettings fails
            // here with a null reference.
            mPlateDescriptor = (mReaderSettings as MaxlineSettings).Plate;
            // The label is built in the same "<count> <Wells>" form that SelectedWellSizeToInt
            // parses, for example "96 Wells" parses to 96.
            mSelectedWellSize = mPlateDescriptor.Microplate.PlateSpecification.NumberOfWells.ToString() + " " + ReadersCommon.Properties.Resources.Wells;
            mPlateNames = GetWellNames(SelectedWellSizeToInt(mSelectedWellSize));
            // The library must be assigned before OnSelectedPlateNameChanged, since that handler
            // looks plates up in it.
            mLibrary = MaxlineSettings.PlateLibrary;
            // The backing field is set directly so that the summary refresh in the
            // SelectedPlateName setter does not run during construction.
            mSelectedPlateName = mPlateDescriptor.Microplate.MicroplateName;
            // The handler is called by hand so that the remove button state and the optics and
            // timing error checks match the starting plate.
            OnSelectedPlateNameChanged(mSelectedPlateName);
            HelpInformationParameterSuite = this.GetHelpInformation();
        }

        /// <summary>
        /// Gets if the Custom Plate UI needs to be supported
        /// </summary>
        public bool IsCustomPlateSupported
        {
            get
            {
                MaxlineSettings settings = mReaderSettings as MaxlineSettings;
                return settings != null && settings.IsCustomPlatesSupported;
            }
        }

        /// <summary>
        /// This function returns all the possible plate well numbers supported by the reader.
        /// </summary>
        public Collection<string> WellNumbers
        {
            get { return this.GetWellNumbers(); }
        }

        /// <summary>
        /// Gets or sets if the settings are in error
        /// </summary>
        public bool IsError
        {
            get
            {
                return mIsError;
            }
            set
            {
                mIsError = value;
                // The navigation target is set before the flag so that the pane model has it when
                // it reacts to the new error state.
                mViewModel.ErrorNavigationObjectName = ReadersCommon.Properties.Resources.PlateType;
                mViewModel.IsError = mIsError;
            }
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; OnPropertyChanged("ErrorMessage"); }
        }

        public bool IsRemoveButtonEnabled
        {
            get { return mIsRemoveButtonEnabled; }
            set { mIsRemoveButtonEnabled = value; OnPropertyChanged("IsRemoveButtonEnabled"); }
        }
        private bool mIsRemoveButtonEnabled = false;
        private MicroplateLibrary mLibrary;

        /// <summary>
        /// This function gets the currently selected plate in the view
        /// </summary>
        /// <returns></returns>
        public Microplate GetSelectedMicroplate()
        {
            //SelectedPlateName already updated in UI so we can just return the Microplate matching SelectedPlateName
            Microplate microplate = new Microplate();
            // The lookup is by name and by the reader's plate group. A name missing from the
            // library gives a null, which is then passed to CopyFrom.
            var p = mLibrary.GetFirstPlateInfo(this.SelectedPlateName, mReaderSettings.MicroplateGroup);
            microplate.CopyFrom(p);
            microplate.MicroplateGroup = mReaderSettings.MicroplateGroup;
            return microplate;
        }

        /// <summary>
        /// This function removes a Microplate from the Master layer only.
        /// </summary>
        public void RemoveMicroplate()
        {
            var library = this.mLibrary;
            Microplate mp = library.GetFirstPlateInfo(SelectedPlateName, mReaderSettings.MicroplateGroup);
            mp.MicroplateGroup = mReaderSettings.MicroplateGroup;
            // The library is written to disk and the lists are touched only when the removal
            // succeeds.
            if (library.RemoveMicroplate(mp))
            {
                PlateLibrarySerializer serializer = new PlateLibrarySerializer();
                serializer.SavePlateLibrary(library);

                // confirm if plate is being removed
                if (library.GetFirstPlateInfo(SelectedPlateName, mReaderSettings.MicroplateGroup) == null)
                {
                    PlateNames.Remove(SelectedPlateName);
                    UpdateMicroPlatesForTheSelectedWell();
                    // With an empty list the old name stays selected, even though it no longer
                    // matches a plate in the library.
                    if (PlateNames.Count > 0)
                    {
                        // SelectedPlateName has been removed, so picking the first one in the avaliable colleciton now
                        SelectedPlateName = PlateNames[0];
                    }
                }
                // This runs whether or not the name was dropped, so the button reflects the plate
                // that is now selected.
                UpdateRemoveButtonIsEnabled(SelectedPlateName, mReaderSettings.MicroplateGroup);
            }
        }

        /// <summary>
        /// This function Saves a Microplate from the Master layer only.
        /// </summary>
        /// <param name="plate">Microplate</param>
        public void SaveMicroplate(Microplate plate)
        {
            var library = mLibrary;
            // The group is stamped onto the plate before saving, so later lookups by name and
            // group find it.
            plate.MicroplateGroup = mReaderSettings.MicroplateGroup;
            library.SaveMicroplate(plate);

            PlateLibrarySerializer serializer = new PlateLibrarySerializer();
            serializer.SavePlateLibrary(library);

            // The name list is rebuilt only for a new name. The comparison ignores case, so "Foo"
            // and "foo" count as the same plate.
            if (!this.mPlateNames.Contains(plate.MicroplateName, new IgnoreCaseStringComparer()))
            {
                this.UpdateMicroPlatesForTheSelectedWell();
            }
            // Setting the name runs the change handler. The explicit refresh after it also covers
            // the case where the name equals the current plate's name, which the handler skips.
            this.SelectedPlateName = plate.MicroplateName;
            this.RefreshPlateInReaderSetting(this.SelectedPlateName);
            mViewModel.CheckIfPlateTypeIsInError();
            UpdateRemoveButtonIsEnabled(SelectedPlateName, mReaderSettings.MicroplateGroup);
        }

        /// <summary>
        /// Property for holding the Selected well size, and correspondent Plate Type
        /// </summary>
        public string SelectedWellSize
        {
            get
            {
                return this.mSelectedWellSize;
            }
            set
            {
                // The old value is captured before the field is overwritten, because the change
                // handler compares old with new.
                string oldSelectionValue = this.mSelectedWellSize;
                string newSelectionValue = value;
                this.mSelectedWellSize = value;
                this.OnPropertyChanged("SelectedWellSize");
                this.OnSelectedWellChanged(oldSelectionValue, newSelectionValue);
            }
        }

        /// <summary>
        /// This event handler is responsible for updating 96 Pane's properties appropriately
        /// according to the input well number change.
        /// </summary>
        /// <param name="oldValue">previously selected well number</param>
        /// <param name="newValue">new well number just selected by user</param>
        protected void OnSelectedWellChanged(string oldValue, string newValue)
        {
            this.UpdateMicroPlatesForTheSelectedWell();
            // The plate name is reset only on a real change after construction; with no plates for
            // the new well size, the selection stays as it is.
            if (!string.IsNullOrEmpty(oldValue) && !oldValue.Equals(newValue) && this.PlateNames.Count > 0)
            {
                this.SelectedPlateName = this.PlateNames[0];    // Take the first item from "Plate Type" combo box.
            }
        }

        /// <summary>
        /// Property for Selected Plate
        /// </summary>
        public string SelectedPlateName
        {
            get
            {
                return this.mSelectedPlateName;
            }
            set
            {
                // The order is: store the name, notify, update the settings, then refresh the
                // summary, so the summary reads the new plate.
                this.mSelectedPlateName = value;
                OnPropertyChanged("SelectedPlateName");
                this.OnSelectedPlateNameChanged(this.mSelectedPlateName);
                mViewModel.RefreshSettingsSummary();
            }
        }

        /// <summary>
        /// Check if Current Plate is in supported list of plates for Reader
        /// </summary>
        /// <param name="error">error details if applicable</param>
        /// <returns></returns>
        public bool IsCurrentPlateSupported(out string error)
        {
           return this.mReaderSettings.IsPlateCompatible(this.mReaderSettings.Plate, out error);
        }

        /// <summary>
        /// Updates the selected microplate name to the best matching microplate for the current reader
        /// </summary>
        public void ResetSelectedMicroplateName()
        {
            var supportedNames = GetWellNumbers();
            // Update the SelectedWellSize first, if /needed/ 
            if (supportedNames.Count > 0)
            {
                // A well size the reader does not offer is replaced with "96 Wells" when that is
                // available, and otherwise with the first supported size.
                if (!supportedNames.Contains(this.SelectedWellSize, new IgnoreCaseStringComparer()))
                {
                    this.SelectedWellSize = supportedNames.Contains("96 Wells", new IgnoreCaseStringComparer()) ? "96 Wells" : supportedNames[0];
                }
            }

            // Update the plate type
            var microplate = mLibrary.GetBestMatchedMicroplateForGroup(SelectedWellSizeToInt(this.SelectedWellSize), mReaderSettings.MicroplateGroup);
            // With no best match, the current plate is kept and only the error check runs.
            if (microplate != null)
            {
                // The plate is assigned before the name, so the name handler sees matching names
                // and does not look the plate up again.
                this.mReaderSettings.Plate.Microplate = microplate;
                this.SelectedPlateName = microplate.MicroplateName;       // Picked the best plate above (wellCount & plateType)
            }
            this.mViewModel.CheckIfPlateTypeIsInError();
        }

        /// <summary>
        /// This function creates a custom Plate from the Master layer Microplate which is not supported by the reader.
        /// </summary>
        public void CreateCustomPlateFromUnsupportedMicroplate()
        {
            Microplate mp = this.mReaderSettings.Plate.Microplate;
            // The plate is saved only if the reader supports its well count, so it can appear
            // under one of the offered well sizes.
            if (mp != null && this.IsCurrentPlateWellSizeSupported())
            {
                this.SaveMicroplate(mp);
                this.SelectedPlateName = mp.MicroplateName;       // Add User select Custom plate which saved at very beginning.
            }
        }

        /// <summary>
        /// Check if the current selected plate well number is supported by the Reader
        /// </summary>
        /// <returns></returns>
        public bool IsCurrentPlateWellSizeSupported()
        {
            bool isPlateWellSizeSupported = false;
            var wellNumbers = this.mReaderSettings.GetSupportedWellNumbers();
            Microplate mp = this.mReaderSettings.Plate.Microplate;
            // Either value being null gives false instead of throwing.
            if ((mp != null) && (wellNumbers != null))
            {
                isPlateWellSizeSupported = wellNumbers.Contains(mp.PlateSpecification.NumberOfWells);
            }
            return isPlateWellSizeSupported;
        }

        /// <summary>
        /// This Event handler updates 96 Pane's properties appropriately according to the input Plate name change.
        /// </summary>
        /// <param name="newValue"></param>
        protected void OnSelectedPlateNameChanged(string newValue)
        {
            string plateName = newValue;
            if (string.IsNullOrEmpty(plateName))
            {
                return;
            }
            // The comparison ignores case, matching how names are compared on save, so a change in
            // case alone does not reload the plate.
            if (!plateName.Equals(this.mReaderSettings.Plate.Microplate.MicroplateName, StringComparison.OrdinalIgnoreCase))
            {
                this.RefreshPlateInReaderSetting(plateName);
            }

            UpdateRemoveButtonIsEnabled(plateName, mReaderSettings.MicroplateGroup);
            mViewModel.CheckIfPmtOpticsIsInError();
            mViewModel.CheckTimingIsInError();
        }

        public Collection<string> PlateNames
        {
            get
            {
                return this.mPlateNames;
            }
            set
            {
                this.mPlateNames = value;
                this.OnPropertyChanged("PlateNames");
            }
        }

        private void UpdateRemoveButtonIsEnabled(string microPlateName, string microplateGroup)
        {
            var library = mLibrary;
            // The button is enabled only when GetOptimizedMicroplate finds this name in this
            // group.
            Microplate matchedPlate = library.GetOptimizedMicroplate(microPlateName, microplateGroup);
            this.IsRemoveButtonEnabled = matchedPlate != null;
        }

        /// <summary>
        /// This function returns all the possible plate names for a given plate well number from the plate library.
        /// </summary>
        /// <param name="wellNumber">int</param>
        /// <returns>The known plate names matching the well number</returns>
        public Collection<string> GetWellNames(int wellNumber)
        {
            string microPlateGroup = mReaderSettings.MicroplateGroup;
            return MaxlineSettings.PlateLibrary.GetPlateNames(wellNumber, microPlateGroup);
        }

        /// <summary>
        /// This method fetches the microplate names for the selected well size
        /// </summary>
        private void UpdateMicroPlatesForTheSelectedWell()
        {
            this.PlateNames = this.GetWellNames(SelectedWellSizeToInt(this.SelectedWellSize));
        }

        /// <summary>
        /// This method returns the available "Well" types (e.g 6Wells, 24Wells, 384Wells etc)
        /// supported by the current reader settings.
        /// </summary>
        /// <returns></returns>
        private Collection<string> GetWellNumbers()
        {
            var supportedWellNumbers = this.mReaderSettings.GetSupportedWellNumbers();
            var names = new Collection<string>();
            // such as 6 Wells, 24 Wells , 96 Wells and 384 Wells 
            foreach (var wellNumber in supportedWellNumbers)
            {              
                // 1536 is never offered here, even when the reader and the pane both accept it.
                if (wellNumber != 1536 && this.mViewModel.IsPlateWellNumberSupported(wellNumber))
                {
                    names.Add(wellNumber + " " + ReadersCommon.Properties.Resources.Wells);
                }
            }  
            return names;
        }

        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                this.mHelpInformationParameterSuite = value;
                this.mViewModel.HelpParameterSuite = this.mHelpInformationParameterSuite;
            }
        }

        /// <summary>
        /// This function returns the number part of the input selectedWellSize string
        /// </summary>
        /// <param name="selectedWellSize">e.g "384 Wells","1536 Wells"</param>
        /// <returns>384,1536</returns>
        private static int SelectedWellSizeToInt(string selectedWellSize)
        {
            // This takes the text before the first space, for example "384 Wells" gives 384. Text
            // without a leading number throws a FormatException.
            return Convert.ToInt32(selectedWellSize.Split(' ')[0].Trim(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// This function refreshes the selected Plate "Configuration" (e.g Type) under 96 pane.
        /// </summary>
        /// <param name="microPlateName"></param>
        private void RefreshPlateInReaderSetting(string microPlateName)
        {
            var plate = this.mLibrary.GetFirstPlateInfo(microPlateName, mReaderSettings.MicroplateGroup);
            // If the library has no plate of that name, a copy of the current plate is used, so
            // Plate is never left without a microplate.
            if (plate == null)
            {
                plate = new Microplate();
                plate.CopyFrom(this.mReaderSettings.Plate.Microplate);
            }

            PlateDescriptor plateDescriptor = new PlateDescriptor();
            plateDescriptor.Microplate = plate;
            // A new descriptor is assigned instead of mutating the existing one, so that whatever
            // Plate's setter does runs again.
            this.mReaderSettings.Plate = plateDescriptor;   // This is an vital step, it makes "Check if Current Plate is in supported list of plates for Reader" on the top show up correctly.
        }

        /// <summary>
        /// Returns help information for the plate type pane
        /// </summary>
        /// <returns></returns>
        private ParameterSuite GetHelpInformation()
        {
            return this.mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(
                ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.PlateType], this.mViewModel.Settings);
        }
    }
}

/*
 * Backs the plate-type tab of the settings editor. It offers the well sizes the reader supports
 * and, for the chosen size, the plate names from the microplate library in the reader's microplate
 * group. Changing the well size refills the names, and choosing a name swaps the microplate in the
 * reader settings. That choice also re-runs the editor's PMT-optics and timing checks. Saving or
 * removing a custom plate updates the library, writes it out through PlateLibrarySerializer and
 * refreshes the list, the selection and the enabled state of the remove button.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using GALRARIX.PlateControl;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.PlateLibrary;
using SoftMaxPro.Readers.CommonSettingsComponents.Properties;
using SoftMaxPro.ReadersSpecLResourceHelper;
using SoftMaxPro.Utilities;
using PlateDescriptor = SoftMaxPro.Readers.SettingsModel.PlateDescriptor;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public class PlateDescriptorViewModel : NotifyPropertyChanged
    {
        #region Fields
        private PlateDescriptor mPlateDescriptor;
        private ISettingsWithPlate mReaderSettings;
        private string mSelectedWellSize = string.Empty;
        private Collection<string> mPlateNames;
        private string mSelectedPlateName = string.Empty;
        private ParameterSuite mHelpInformationParameterSuite;
        private ISettingsEditorViewModel mViewModel;
        private bool mIsError;
        private bool mIsRemoveButtonEnabled;
        private MicroplateLibrary mLibrary;
        private string _errorMessage;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// The order matters here. mLibrary must be set before OnSelectedPlateNameChanged, because
        /// that method reads the library to decide whether the remove button is enabled. The plate
        /// name is written to the field, not the property, so building the view model does not call
        /// OnSettingsChanged on the editor. The initial well-size text is built with the same "{0}
        /// {1}" format that GetWellNumbers uses, so it matches an entry in that list.
        /// </summary>
        public PlateDescriptorViewModel(ISettingsEditorViewModel settingsModel)
        {
            mViewModel = settingsModel;
            mReaderSettings = mViewModel.Settings;
            mPlateDescriptor = mReaderSettings.Plate;
            mSelectedWellSize = String.Format("{0} {1}", mPlateDescriptor.Microplate.PlateSpecification.NumberOfWells, Resources.Wells);
            mPlateNames = GetWellNames(SelectedWellSizeToInt(mSelectedWellSize));
            mLibrary = SettingsModel.MaxlineSettings.PlateLibrary;
            mSelectedPlateName = mPlateDescriptor.Microplate.MicroplateName;
            OnSelectedPlateNameChanged(mSelectedPlateName);
            HelpInformationParameterSuite = GetHelpInformation();
        }
        #endregion Constructors

        #region Properties

        public bool IsCustomPlateSupported
        {
            get { return mReaderSettings.IsCustomPlatesSupported; }
        }

        /// <summary>
        /// The list is rebuilt on every read and never cached.
        /// </summary>
        public Collection<string> WellNumbers
        {
            get
            {
                return GetWellNumbers();
            }
        }

        public bool IsError
        {
            get { return mIsError; }
            set
            {
                mIsError = value;
                // This tab reports its error under the PlateType resource text rather than under a
                // navigation name constant.
                mViewModel.ErrorNavigationObjectName = Resources.PlateType;
                mViewModel.IsError = mIsError;
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; OnPropertyChanged("ErrorMessage"); }
        }

        public bool IsRemoveButtonEnabled
        {
            get { return mIsRemoveButtonEnabled; }
            set
            {
                mIsRemoveButtonEnabled = value;
                OnPropertyChanged("IsRemoveButtonEnabled");
            }
        }

        /// <summary>
        /// Returns a new Microplate filled by CopyFrom from the first library entry with the
        /// selected name in the reader's group, and stamps that group on it.
        /// </summary>
        public Microplate GetSelectedMicroplate()
        {
            Microplate p = new Microplate();
            Microplate tmepM = mLibrary.GetFirstPlateInfo(SelectedPlateName, mReaderSettings.MicroplateGroup);
            p.CopyFrom(tmepM);
            p.MicroplateGroup = mReaderSettings.MicroplateGroup;
            return p;
        }

        /// <summary>
        /// The library can hold more than one entry with the same name. The name leaves the list
        /// only when no entry with that name remains after the removal. If RemoveMicroplate returns
        /// false, nothing is saved and the button state is not recomputed. After a name is dropped,
        /// the list is reloaded for the current well size, and the first plate is selected if any
        /// are left.
        /// </summary>
        public void RemoveMicroplate()
        {
            MicroplateLibrary library = mLibrary;
            Microplate tmpM = library.GetFirstPlateInfo(SelectedPlateName, mReaderSettings.MicroplateGroup);
            tmpM.MicroplateGroup = mReaderSettings.MicroplateGroup;
            if (!library.RemoveMicroplate(tmpM))
                return;
            new PlateLibrarySerializer().SavePlateLibrary(library);
            if (library.GetFirstPlateInfo(SelectedPlateName, mReaderSettings.MicroplateGroup) == null)
            {
                PlateNames.Remove(SelectedPlateName);
                UpdateMicroPlatesForTheSelectedWell();
                if (PlateNames.Count > 0)
                {
                    SelectedPlateName = PlateNames[0];
                }
            }
            UpdateRemoveButtonIsEnabled(SelectedPlateName, mReaderSettings.MicroplateGroup);
        }

        /// <summary>
        /// The name list is reloaded only for a new name; the check ignores case. The explicit
        /// refresh after selecting the name is needed: when the saved plate keeps the current
        /// plate's name, OnSelectedPlateNameChanged sees the same name and would not load the
        /// edited plate into the reader settings.
        /// </summary>
        public void SaveMicroplate(Microplate plate)
        {
            MicroplateLibrary library = mLibrary;
            plate.MicroplateGroup = mReaderSettings.MicroplateGroup;
            library.SaveMicroplate(plate);
            new PlateLibrarySerializer().SavePlateLibrary(library);
            if (!PlateNames.Contains(plate.MicroplateName, new IgnoreCaseStringComparer()))
            {
                UpdateMicroPlatesForTheSelectedWell();
            }
            SelectedPlateName = plate.MicroplateName;
            RefreshPlateInReaderSetting(SelectedPlateName);
            mViewModel.CheckIfPlateTypeIsInError();
            UpdateRemoveButtonIsEnabled(SelectedPlateName,mReaderSettings.MicroplateGroup);
        }

        public string SelectedWellSize
        {
            get
            {
                return mSelectedWellSize;
            }

            // The old value is captured before the field is overwritten, so OnSelectedWellChanged
            // can tell a real change from a repeat of the same text.
            set
            {
                string oldvalue = mSelectedWellSize;
                string newvalue = value;
                mSelectedWellSize = value;
                OnPropertyChanged("SelectedWellSize");
                OnSelectedWellChanged(oldvalue, newvalue);
            }
        }

        protected void OnSelectedWellChanged(string oldValue, string newValue)
        {
            UpdateMicroPlatesForTheSelectedWell();
            // The first plate is picked only on a real change of well size; with no plates for the
            // new size, the selection stays as it is.
            if (!string.IsNullOrEmpty(oldValue) && !oldValue.Equals(newValue) && PlateNames.Count > 0)
            {
                SelectedPlateName = PlateNames[0];
            }
        }

        public string SelectedPlateName
        {
            get
            {
                return mSelectedPlateName;
            }

            // OnSelectedPlateNameChanged runs before the editor is told that settings changed, so
            // the reader settings already hold the new plate when the editor reacts.
            set
            {
                mSelectedPlateName = value;
                OnPropertyChanged("SelectedPlateName");
                OnSelectedPlateNameChanged(mSelectedPlateName);
                mViewModel.OnSettingsChanged(this);
            }
        }

        public bool IsCurrentPlateSupported(out string error)
        {
            return mReaderSettings.IsPlateCompatible(mReaderSettings.Plate, out error);
        }

        /// <summary>
        /// If the current well size is not offered, "96 Wells" is preferred when present, compared
        /// without regard to case; otherwise the first offered size is used. The best-matched plate
        /// is written into the current descriptor before its name is selected. Because the names
        /// then match, OnSelectedPlateNameChanged keeps that descriptor instead of replacing it.
        /// </summary>
        public void ResetSelectedMicroplateName()
        {
            var wellNumbers = GetWellNumbers();
            if (wellNumbers.Count > 0)
            {
                var comparer = new IgnoreCaseStringComparer();
                if (!wellNumbers.Contains(SelectedWellSize, comparer))
                {
                    SelectedWellSize = wellNumbers.Contains("96 Wells", comparer) ? "96 Wells" : wellNumbers[0];
                }
            }
            Microplate newPlate = mLibrary.GetBestMatchedMicroplateForGroup(SelectedWellSizeToInt(SelectedWellSize),
                mReaderSettings.MicroplateGroup);
            if (newPlate != null)
            {
               mReaderSettings.Plate.Microplate = newPlate;
                SelectedPlateName = newPlate.MicroplateName;
            }
            mViewModel.CheckIfPlateTypeIsInError();
        }

        /// <summary>
        /// The current plate is kept as a custom library entry only when one exists and its well
        /// count is among the supported ones. SaveMicroplate already selects the name, and setting
        /// it again runs the setter's notifications a second time.
        /// </summary>
        public void CreateCustomPlateFromUnsupportedMicroplate()
        {
            var currentMicroplate = mReaderSettings.Plate.Microplate;
            if (currentMicroplate != null && IsCurrentPlateWellSizeSupported())
            {
                SaveMicroplate(currentMicroplate);
                SelectedPlateName = currentMicroplate.MicroplateName;
            }
        }

        /// <summary>
        /// Returns false when either the current microplate or the supported list is null, and
        /// otherwise returns whether the current plate's well count is in that list.
        /// </summary>
        public bool IsCurrentPlateWellSizeSupported()
        {
            bool isSupported = false;
            var supportedWellNumbers = mReaderSettings.GetSupportedWellNumbers();
            var currentMicroplate = mReaderSettings.Plate.Microplate;
            if (currentMicroplate != null && supportedWellNumbers != null)
            {
                isSupported = supportedWellNumbers.Contains(currentMicroplate.PlateSpecification.NumberOfWells);
            }
            return isSupported;
        }

        /// <summary>
        /// An empty or null name is ignored. The reader settings are replaced only when the name
        /// differs from the current microplate's name, ignoring case, so re-selecting the current
        /// plate keeps its descriptor as it is.
        /// </summary>
        protected void OnSelectedPlateNameChanged(string newValue)
        {
            string name = newValue;
            if (string.IsNullOrEmpty(name))
                return;
            if (!name.Equals(mReaderSettings.Plate.Microplate.MicroplateName, StringComparison.OrdinalIgnoreCase))
            {
                RefreshPlateInReaderSetting(name);
            }
            UpdateRemoveButtonIsEnabled(name, mReaderSettings.MicroplateGroup);
            mViewModel.CheckIfPmtOpticsIsInError();
            mViewModel.CheckTimingIsInError();
        }

        public Collection<string> PlateNames
        {
            get
            {
                return mPlateNames;
            }
            set
            {
                mPlateNames = value;
                OnPropertyChanged("PlateNames");
            }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// The button is enabled only when GetOptimizedMicroplate finds an entry for the name in
        /// the group.
        /// </summary>
        private void UpdateRemoveButtonIsEnabled(string microPlateName, string microplateGroup)
        {
            Microplate plateTobeRemoved = mLibrary.GetOptimizedMicroplate(microPlateName, microplateGroup);
            IsRemoveButtonEnabled = plateTobeRemoved != null;
        }

        /// <summary>
        /// Reads from SettingsModel.MaxlineSettings.PlateLibrary rather than mLibrary, which lets
        /// the constructor call it before mLibrary is assigned.
        /// </summary>
        public Collection<string> GetWellNames(int wellNumber)
        {
            string microplateGroup = mReaderSettings.MicroplateGroup;
            return SettingsModel.MaxlineSettings.PlateLibrary.GetPlateNames(wellNumber, microplateGroup);
        }

        private void UpdateMicroPlatesForTheSelectedWell()
        {
            PlateNames = GetWellNames(SelectedWellSizeToInt(SelectedWellSize));
        }

        /// <summary>
        /// Supported counts of 1536 are always left out. The remaining counts must also pass the
        /// editor's IsPlateWellNumberSupported check. For example, supported counts 96, 384 and
        /// 1536 can yield "96 Wells" and "384 Wells".
        /// </summary>
        private Collection<string> GetWellNumbers()
        {
            var supportedWells = mReaderSettings.GetSupportedWellNumbers();
            var wellNumbers = new Collection<string>();
            foreach (int wellCount in supportedWells)
            {
                if (wellCount != 1536 && mViewModel.IsPlateWellNumberSupported(wellCount))
                {
                    wellNumbers.Add(String.Format("{0} {1}", wellCount, Resources.Wells));
                }
            }
            return wellNumbers;
        }

        /// <summary>
        /// Write-only property: it keeps the suite and forwards it to the editor, which shows the
        /// help.
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        /// <summary>
        /// Takes the number before the first space. For example, "384 Wells" gives "384", parsed
        /// with the invariant culture to 384.
        /// </summary>
        private static int SelectedWellSizeToInt(string selectedWellSize)
        {
            return Convert.ToInt32(selectedWellSize.Split(' ')[0].Trim(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// When the name is not found in the library, the current microplate is copied, so the new
        /// descriptor keeps the existing plate data. The descriptor is cloned and then reassigned
        /// instead of being edited in place, so the reader settings receive a new Plate object. If
        /// the clone is not a PlateDescriptor, nothing changes.
        /// </summary>
        private void RefreshPlateInReaderSetting(string microPlateName)
        {
            var newSelectedPlate =
                mLibrary.GetFirstPlateInfo(microPlateName, mReaderSettings.MicroplateGroup);

            if (newSelectedPlate == null)
            {
                newSelectedPlate = new Microplate();
                newSelectedPlate.CopyFrom(mReaderSettings.Plate.Microplate);
            }
            var descriptor = mReaderSettings.Plate.Clone() as PlateDescriptor;
            if (descriptor ==  null)
                return;
            descriptor.Microplate = newSelectedPlate;

            mReaderSettings.Plate = descriptor;
        }

        private ParameterSuite GetHelpInformation()
        {
            return ReadersSpecLResourceHelper.ResourceHelper.HelpParameterSuiteForSettingsTab("PlateTypeTab", "_PlateType");
        }
        #endregion Methods
    }
}

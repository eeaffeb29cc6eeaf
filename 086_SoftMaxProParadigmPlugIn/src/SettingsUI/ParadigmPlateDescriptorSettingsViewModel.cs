/*
 * Backs the panel where a plate type is chosen for a reader's settings. The panel offers well
 * sizes, plate names filtered by size and measurement technique, orientation and a lid flag.
 * Picking a well size rebuilds PlateNames and may pick a new plate name. Picking a plate name
 * builds a new plate descriptor and stores it in the shared reader settings. The parent pane view
 * model owns those settings and receives timing, summary, optics and read-mode or read-type
 * updates after each change. Many parent and settings members are reached by reflection on their
 * runtime types.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using Apex.Extensibility.Layouts;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Constants;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.PlateLibrary;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.Logger;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Utilities;
using Microplate = SoftMaxPro.PlateLibrary.Microplate;
using SoftMaxPro.Readers;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Holds no plate state of its own beyond the current selections; every read and write of lid,
    /// orientation and plate goes through mReaderSettings.Plate, which is cast to
    /// ParadigmPlateDescriptorSettings at each use.
    /// </summary>
    public class ParadigmPlateDescriptorSettingsViewModel : GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NotifyPropertyChanged
    {
        #region Members

        /// <summary>
        /// The same object as the parent pane's Settings, so replacing Plate here is visible to the
        /// parent at once.
        /// </summary>
        private readonly IMaxlineSettings mReaderSettings;
        /// <summary>
        /// Taken from a static property, so every instance reads and edits one shared library.
        /// </summary>
        private readonly MicroplateLibrary mMicroplateLibrary;
        /// <summary>
        /// Filled only when the settings are a ParadigmFilterMaxReaderSetting with a reader;
        /// otherwise it stays empty, Orientation returns an empty dictionary and
        /// SelectedOrientation falls back to Landscape.
        /// </summary>
        private List<PlateOrientation> mOrientations = new List<PlateOrientation>();
        /// <summary>
        /// Display text of the form count, space, localized Wells word; SelectedWellSizeToInt
        /// parses the leading count back out.
        /// </summary>
        private string mSelectedWell = string.Empty;
        private string mSelectedPlateName = string.Empty;
        /// <summary>
        /// Usually replaced as a whole by UpdateMicroPlatesForTheSelectedWell rather than edited in
        /// place, so bindings see a PlateNames change notification.
        /// </summary>
        private Collection<string> mPlateNames;
        private readonly MaxlineSettingsPaneViewModel mViewModel;
        #endregion

        #region Constructor
        /// <summary>
        /// Order matters here: the well size must be set before the plate list is built, and the
        /// list must exist before GetSelectedPlateName can look in it.
        /// </summary>
        public ParadigmPlateDescriptorSettingsViewModel(MaxlineSettingsPaneViewModel settingsModel)
        {
            mViewModel = settingsModel;
            mReaderSettings = settingsModel.Settings;
            mMicroplateLibrary = GetPlateLibrary;
            // Setting the well size runs OnSelectedWellSizeChanged, but its old value is still
            // empty, so the stored plate name is not overwritten with the first list entry.
            SelectedWellSize = GetSelectedWellSize(mReaderSettings.Plate.Microplate.PlateSpecification.NumberOfWells);
            // Rebuilds PlateNames for the well size just chosen so the next line searches the
            // current list.
            UpdateMicroPlatesForTheSelectedWell();
            // Keeps the stored plate name when it is in the list, else the first entry; an empty
            // list gives an empty name, which OnSelectedPlateNameChanged ignores.
            SelectedPlateName = GetSelectedPlateName(mReaderSettings.Plate.Microplate.MicroplateName);
            if (mReaderSettings is ParadigmFilterMaxReaderSetting
                && (mReaderSettings as ParadigmFilterMaxReaderSetting).ParadigmReader != null)
            {
                // The reader reports which orientations it allows for the current process mode and
                // measurement technique.
                mOrientations = (mReaderSettings as ParadigmFilterMaxReaderSetting).ParadigmReader.GetSupportedPlateOrientations((mReaderSettings as ParadigmFilterMaxReaderSetting).DetectMethod.ProcessMode, (mReaderSettings as ParadigmFilterMaxReaderSetting).DetectMethod.MeasTech);
                // An orientation stored earlier but not allowed now is replaced by the first
                // allowed one, so the saved settings match what the panel shows.
                if (!mOrientations.Contains((mReaderSettings.Plate as ParadigmPlateDescriptorSettings).Orientation))
                    (mReaderSettings.Plate as ParadigmPlateDescriptorSettings).Orientation = mOrientations[0]; 
            }
        } 

        #endregion

        #region Public Properties
        /// <summary>
        /// Writes straight into the current plate descriptor; RefreshPlateInReaderSetting later
        /// reads this getter to carry the value into the replacement descriptor.
        /// </summary>
        public bool IsLidded
        {
            get { return (mReaderSettings.Plate as ParadigmPlateDescriptorSettings).IsLidded; }
            set
            {
                (mReaderSettings.Plate as ParadigmPlateDescriptorSettings).IsLidded = value;
                OnPropertyChanged("IsLidded");
                RefreshSettingsSummary();
            }
        }

        /// <summary>
        /// The getter does not write back; a stored Portrait with allowed orientations {Landscape,
        /// OppositeLandscape} is shown as Landscape while the settings still hold Portrait.
        /// </summary>
        public PlateOrientation SelectedOrientation
        {
            get {
                if (!mOrientations.Contains((mReaderSettings.Plate as ParadigmPlateDescriptorSettings).Orientation))
                    return mOrientations.Count > 0 ? mOrientations[0] : PlateOrientation.Landscape; 
                return (mReaderSettings.Plate as ParadigmPlateDescriptorSettings).Orientation;
            }
            set
            {
                (mReaderSettings.Plate as ParadigmPlateDescriptorSettings).Orientation = value;
                OnPropertyChanged("SelectedOrientation");
                // The parent's timing check and summary are reached by reflection, so they see the
                // new orientation at once.
                CheckTimingIsInError();
                RefreshSettingsSummary();
            }
        }

        /// <summary>
        /// True only with two or more allowed orientations; with one there is nothing to choose.
        /// </summary>
        public bool CanMoreOrientations
        {
            get{return mOrientations.Count> 1;}
        }
        /// <summary>
        /// Built anew on each read, keyed by localized label, with entries only for allowed
        /// orientations and always in the order Landscape, Portrait, OppositeLandscape,
        /// OppositePortrait.
        /// </summary>
        public Dictionary<string, PlateOrientation> Orientation
        {
            get
            {
                Dictionary<string, PlateOrientation> AllOrientation = new Dictionary<string, PlateOrientation>();
                if (mOrientations.Contains(PlateOrientation.Landscape))
                    AllOrientation.Add(Properties.Resources.Landscape, PlateOrientation.Landscape);
                if (mOrientations.Contains(PlateOrientation.Portrait))
                    AllOrientation.Add(Properties.Resources.Portrait, PlateOrientation.Portrait);
                if (mOrientations.Contains(PlateOrientation.OppositeLandscape))
                    AllOrientation.Add(Properties.Resources.OppositeLandscape, PlateOrientation.OppositeLandscape);
                if (mOrientations.Contains(PlateOrientation.OppositePortrait))
                    AllOrientation.Add(Properties.Resources.OppositePortrait, PlateOrientation.OppositePortrait);
                return AllOrientation;
            }
        }
        /// <summary>
        /// Hidden in AlphaScreen read mode, and whenever fewer than two orientations are allowed.
        /// </summary>
        public Visibility IsOrientationVisible
        {
            get
            {
                return (mReaderSettings.ReadMode != ReadMode.AlphaScreen && CanMoreOrientations) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Not cached; each read requeries the library and the current read mode and type, so
        /// raising a WellNumbers change makes the binding fetch a fresh list.
        /// </summary>
        public Collection<string> WellNumbers
        {
            get { return GetWellNumbers(); }
        }
        #endregion

        #region Help Method
        /// <summary>
        /// Fills a new Microplate from the first library entry with this name in the settings'
        /// group and stamps that group on it; returns null when the group has no such plate.
        /// </summary>
        public Microplate GetSelectedMicroplate()
        {

            Microplate selectedMicroplate = new Microplate();
            Microplate tmpMp = mMicroplateLibrary.GetFirstPlateInfo(SelectedPlateName,mReaderSettings.MicroplateGroup);
            if (tmpMp == null) return null;

            selectedMicroplate.CopyFrom(tmpMp);
            selectedMicroplate.MicroplateGroup = mReaderSettings.MicroplateGroup;
            return selectedMicroplate;
        }

        /// <summary>
        /// After removal the library is saved, then the selections are repaired in two stages:
        /// first the well size if that size has no plates left, then the plate name if it no longer
        /// resolves.
        /// </summary>
        public void RemoveMicroplate()
        {
            Microplate microplateToRemove = LabwareUtil.GetMicroplate(SelectedPlateName, mMicroplateLibrary, GetMicroplateLibraryName);
            microplateToRemove.MicroplateGroup = mReaderSettings.MicroplateGroup;
            if (mMicroplateLibrary.RemoveMicroplate(microplateToRemove))
            {
                LabwareUtil.SaveMicroplate(mMicroplateLibrary);


                //if well size droplist will no longer have the selected well type, remove it as well
                if (!WellNumbers.Contains(SelectedWellSize))
                {
                    OnPropertyChanged("WellNumbers");
                    // The well-size setter rebuilds PlateNames and, because the old value differs,
                    // already moves the plate name to the first entry.
                    SelectedWellSize = WellNumbers[0];    //this will refresh plate names

                    SelectedPlateName = (PlateNames != null && PlateNames.Count > 0) ? PlateNames[0] : String.Empty;
                }

                // Looked up again by name because the steps above may have changed
                // SelectedPlateName.
                Microplate tmpMicroPlate = LabwareUtil.GetMicroplate(SelectedPlateName, mMicroplateLibrary, GetMicroplateLibraryName);
                //if microplate library no longer contain the selected microplate name, remove it
                if (tmpMicroPlate == null)
                {
                    string oldPlateName = SelectedPlateName;
                    PlateNames.Remove(SelectedPlateName);

                    UpdateMicroPlatesForTheSelectedWell();

                    // Every remaining name contained in the old name is assigned in turn, and the
                    // last match wins; with old name "Plate 96 Custom" and a list holding "Plate
                    // 96", the selection becomes "Plate 96".
                    foreach (string oldPlateStr in PlateNames)
                    {
                        if (oldPlateName.Contains(oldPlateStr))
                        {
                            SelectedPlateName = oldPlateStr;
                        }
                    }
                    // Falls back to the first name when no remaining name matched.
                    if (PlateNames.Count > 0 && !PlateNames.Contains(SelectedPlateName))
                    {
                        SelectedPlateName = PlateNames[0];
                    }
                }
            }
        }
        /// <summary>
        /// Returns true only when the user answers Yes; ImportPlateType receives it as the callback
        /// for a name clash in the library.
        /// </summary>
        private static bool AskUserBeforeOverwriteOnPlateLibraryConflict(Microplate microplate)
        {
            return (MessageBoxResult.Yes == MessageBox.Show(string.Format(CultureInfo.InvariantCulture, Properties.Resources.ParadigmPlateDescriptorSettingsViewModel_MessageBoxDescription, microplate.MicroplateName), Properties.Resources.MessageboxTitle, MessageBoxButton.YesNo, MessageBoxImage.Question));
        }
        //correspond to Add button
        public void AddMicroplate()
        {
            //get the user file name
            string microplateName = OpenSaveDialogHelper.DataPersistence.Filebased.GetFilename(null, string.Empty, string.Empty, "Microplate Files (*.plt)|*.plt|Multimode Files (*.xml)|Labware__*.xml", false, string.Empty);

            // An empty or null file name skips the import, and the selections stay as they are.
            if (!string.IsNullOrEmpty(microplateName))
            {
                // The list-refresh callback lets the importer rebuild PlateNames once the library
                // changes.
                LabwareUtil.ImportPlateType(microplateName, GetMicroplateLibraryName, mMicroplateLibrary, AskUserBeforeOverwriteOnPlateLibraryConflict, UpdateMicroPlatesForTheSelectedWell);

                // A new plate may bring a new well count, so the well-size list is requeried.
                OnPropertyChanged("WellNumbers");
                //set the added plate as selected well size
                if (mMicroplateLibrary.Plates.Count > 0)
                {
                    // Selects the library's last plate; the well size is set first because its
                    // setter may reset the plate name to the first entry, and the next line then
                    // overrides that.
                    Microplate mp = mMicroplateLibrary.Plates[mMicroplateLibrary.Plates.Count - 1];
                    SelectedWellSize = GetSelectedWellSize(mp.PlateSpecification.NumberOfWells);
                    SelectedPlateName = mp.MicroplateName;
                }
            }

        }

        /// <summary>
        /// RefreshPlateInReaderSetting is also called directly because OnSelectedPlateNameChanged
        /// skips the refresh when the name equals the current plate's name, so an edited plate
        /// saved under the same name would otherwise not be reloaded.
        /// </summary>
        public void SaveMicroplate(Microplate plate)
        {
            LabwareUtil.SaveMicroplate(plate, mMicroplateLibrary);

            // The list is rebuilt only for a name it lacks, which puts a newly saved plate into
            // PlateNames before it is selected.
            if (!mPlateNames.Contains(plate.MicroplateName))
            {
                UpdateMicroPlatesForTheSelectedWell();
            }

            SelectedPlateName = plate.MicroplateName;
            RefreshPlateInReaderSetting(SelectedPlateName);
        }
        #endregion

        #region SelectedWellSize

        public string SelectedWellSize
        {
            get { return mSelectedWell; }
            // There is no equality check, so assigning the same size still runs the change handler
            // and rebuilds PlateNames.
            set
            {
                string oldValue = mSelectedWell;
                string newValue = value;
                mSelectedWell = value;
                OnPropertyChanged("SelectedWellSize");
                OnSelectedWellSizeChanged(oldValue, newValue);
            }
        }

        private void OnSelectedWellSizeChanged(string oldValue, string newValue)
        {
            //always force a re-read of updated plate names from the library in case a new plate type has been added.
            UpdateMicroPlatesForTheSelectedWell();

            // The plate name is reset only on a real change from a non-empty value; the first
            // assignment during construction keeps the stored plate.
            if (!string.IsNullOrEmpty(oldValue) && !oldValue.Equals(newValue))
            {
                //PlateNames[0] always get the first plate name that is optimized
                SelectedPlateName = PlateNames.Count > 0 ? PlateNames[0] : "";//refresh x and y also
            }
            // Runs before and after the read-mode and read-type enable flags change, so the
            // parent's timing check also sees the updated flags.
            CheckTimingIsInError();
            UpdateIsEnablePropertyOfSupportedReadModes();
            UpdateIsEnablePropertyOfSupportedReadTypes();
            CheckTimingIsInError();

        }

        #endregion

        #region SelectedPlateName

        /// <summary>
        /// Every assignment, even of the same name, raises the change notification and runs
        /// OnSelectedPlateNameChanged.
        /// </summary>
        public string SelectedPlateName
        {
            get { return mSelectedPlateName; }
            set { mSelectedPlateName = value; OnPropertyChanged("SelectedPlateName"); OnSelectedPlateNameChanged(mSelectedPlateName); }
        }

        /// <summary>
        /// Note: don't change Lidded, Orientation, since this only changes the microplate object.
        /// </summary>
        protected void OnSelectedPlateNameChanged(string newValue)
        {
            // The requested name may be replaced below, so it is kept in a local copy.
            string selectedName = newValue;
            // An empty name leaves the plate, the checks and the summary unchanged.
            if (string.IsNullOrEmpty(selectedName))
                return;
            IDetectMethod detectionMethod = GetDetectionMethod;
            // The check uses the well count of the plate now in the settings, not of the requested
            // name. If that count is not allowed, the first plate of 96, 384, 48 or 24 wells is
            // taken, in that order, for the first size that is both allowed and present in the
            // library. For example, a current 1536-well plate with P96 and P384 allowed and only
            // 384-well plates in the library gives the first 384-well name.
            if (!IsPlateSupported(mReaderSettings.Plate.NumberOfWells, detectionMethod.AllFormats))//SVSO-8776
            {
                if (mMicroplateLibrary.GetPlateNames(96,mReaderSettings.MicroplateGroup).Count > 0 && ((detectionMethod.AllFormats & PlateFormats.P96) != 0))
                    selectedName = mMicroplateLibrary.GetPlateNames(96, mReaderSettings.MicroplateGroup)[0];
                else if (mMicroplateLibrary.GetPlateNames(384, mReaderSettings.MicroplateGroup).Count > 0 && ((detectionMethod.AllFormats & PlateFormats.P384) != 0))
                    selectedName = mMicroplateLibrary.GetPlateNames(384, mReaderSettings.MicroplateGroup)[0];
                else if (mMicroplateLibrary.GetPlateNames(48, mReaderSettings.MicroplateGroup).Count > 0 && ((detectionMethod.AllFormats & PlateFormats.P48) != 0))
                    selectedName = mMicroplateLibrary.GetPlateNames(48, mReaderSettings.MicroplateGroup)[0];
                else if (mMicroplateLibrary.GetPlateNames(24, mReaderSettings.MicroplateGroup).Count > 0 && ((detectionMethod.AllFormats & PlateFormats.P24) != 0))
                    selectedName = mMicroplateLibrary.GetPlateNames(24, mReaderSettings.MicroplateGroup)[0];
            }
            // A case-insensitive match with the current plate name means the plate is already in
            // place, so no new descriptor is built.
            if (!selectedName.Equals(mReaderSettings.Plate.Microplate.MicroplateName, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    // Any failure is only traced, so the optics, timing and summary updates below
                    // still run.
                    RefreshPlateInReaderSetting(selectedName);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
            }
            //call clear for mismatch plate check when labware chang
            DetectionMethodUtil.NotifyMethodOnLabwareChange(detectionMethod, mReaderSettings.Plate as ParadigmPlateDescriptorSettings);
            //SVSO-3971: sensitivitysettings does not yet exist if running reader on virtual first - when product loads, plate information is updated but it's too early to update the sensitivty settings.  So won't persist plate info from the product.
            if (mViewModel.Settings.SensitivitySettings != null) 
                mViewModel.Settings.SensitivitySettings.IsClearBottomPlate = mReaderSettings.Plate.Microplate.PlateSpecification.IsClearBottom;
            // Runs after the clear-bottom flag is copied into the sensitivity settings, so the
            // optics check sees the new plate's bottom type.
            mViewModel.CheckIfPmtOpticsIsInError();
            CheckTimingIsInError();
            RefreshSettingsSummary();

        }

        #endregion

        #region Well and Plate Related Methods

        /// <summary>
        /// Bindings are notified only when the whole collection is replaced, not when items are
        /// removed from it.
        /// </summary>
        public Collection<string> PlateNames
        {
            get { return mPlateNames; }
            set { mPlateNames = value; OnPropertyChanged("PlateNames"); }
        }

        /// <summary>
        /// Filter microplates based on working number of wells
        /// </summary>
        public IList<string> GetPlateNamesSorted(int wellNumber)
        {

            // Filters the library's plates of this well count by the current measurement technique
            // and sorts their names with CompareMicroplateName; returns an empty list when the
            // settings have no detection method.
            Collection<Microplate> microplates = mMicroplateLibrary.GetPlates(wellNumber,mReaderSettings.MicroplateGroup);

            IDetectMethod method = GetDetectionMethod;
            if (method != null)
            {
                // IsMeasureTechSupported decides which plates stay.
                IEnumerable<Microplate> result = microplates.Where(item => IsMeasureTechSupported(method.MeasTech, item));
                IEnumerable<string> ir = result.Select(microPlate => microPlate.MicroplateName);
                var sortedByMicroplateName = ir.OrderBy(microplateName => microplateName, new CompareMicroplateName());
                return new List<string>(sortedByMicroplateName);
            }
            else
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// SelectedWellSize must already hold text that starts with an integer, because the count
        /// is parsed from it.
        /// </summary>
        private void UpdateMicroPlatesForTheSelectedWell()
        {
            PlateNames = new Collection<string>(GetPlateNamesSorted(SelectedWellSizeToInt()));
        }

        /// <summary>
        /// Returns the matching entry when the count is listed, else the 96-well entry when listed,
        /// else the first entry; a count of 0 gives "0 Wells", which is not listed, so 96 is
        /// chosen.
        /// </summary>
        private string GetSelectedWellSize(int numberOfWells)
        {
            if (WellNumbers.Contains(GetWellNumbersString(numberOfWells)))
            {
                return GetWellNumbersString(numberOfWells);
            }
            // For backward compatibility, if settings file does not have numberOfWells specified, default numberOfWells would be 0. 
            // In this case, default to 96
            else  
            { 
                return WellNumbers.Contains(GetWellNumbersString(96)) ? GetWellNumbersString(96) : WellNumbers[0];
            }
        }

        /// <summary>
        /// Must produce the same text as GetWellNumbers builds, or the Contains checks that compare
        /// the two never match.
        /// </summary>
        private string GetWellNumbersString(int numberOfWells)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", numberOfWells, Properties.Resources.Wells);
        }

        /// <summary>
        /// An empty PlateNames gives an empty name, which leaves the current plate untouched.
        /// </summary>
        private string GetSelectedPlateName(string plateName)
        {
            if (PlateNames.Count == 0) return string.Empty;
            return PlateNames.Contains(plateName) ? plateName : PlateNames[0];
        }

        /// <summary>
        /// this method is to filter when not supported plate size in Spectrum mode
        /// </summary>
        /// <returns></returns>
        private Collection<string> GetWellNumbers()
        {
            // 1536-well plates are skipped unless Is1536WellSupported allows them, and 1-well
            // plates are skipped unless the read type is a membrane scan; the rest must pass
            // IsPlateSupported.
            Collection<int> wellNumbers = mMicroplateLibrary.GetAllWellType();
            var wellCollection = new Collection<string>();
            foreach (int wellType in wellNumbers)
            {
                if (wellType.Equals(1536) && !Is1536WellSupported())
                {
                    continue;
                }
                if (wellType.Equals(1) && !ReadTypeHelper.IsMembraneScanKind(mReaderSettings.ReadType))
                {
                    continue;
                }

                if (IsPlateSupported(wellType, GetDetectionMethod.AllFormats))
                    wellCollection.Add(wellType + " " + Properties.Resources.Wells);
            }
            return wellCollection;
        }

        /// <summary>
        /// 1536 wells need the P1536 format bit and also the pane's selected read mode equal to the
        /// settings' read mode with Endpoint as the selected read type.
        /// </summary>
        private bool Is1536WellSupported()
        {
            bool isSupported = false;

            if ((GetDetectionMethod.AllFormats & PlateFormats.P1536) != 0)
            {
                isSupported = ValidateSelectedReadModeAndReadtType(mViewModel.Settings.ReadMode, ReadType.Endpoint);
            }

            return isSupported;
        }

        /// <summary>
        /// Read types come from the settings object by reflection, keyed by the current well count.
        /// </summary>
        private void UpdateIsEnablePropertyOfSupportedReadTypes()
        {
            Collection<ReadType> readTypes = GetReadTypeCollection;
            SetIsEnablePropertyOfReadTypes(readTypes);
        }

        /// <summary>
        /// Luminescence is turned off only for 1536 wells with the MULTI or TUNE cartridge and
        /// turned back on in every other case; other settings types are left alone.
        /// </summary>
        private void UpdateIsEnablePropertyOfSupportedReadModes()
        {
            if (!(mReaderSettings is ParadigmSettings)) return;
            string currentCartridge = (mReaderSettings as ParadigmSettings).SelectedCartridge;
            if (SelectedWellSizeToInt().Equals(1536) && (currentCartridge.Equals("MULTI") || currentCartridge.Equals("TUNE")))
            {
                SetIsEnablePropertyOfLuminescenceReadModeTo(false);
            }
            else
            {
                SetIsEnablePropertyOfLuminescenceReadModeTo(true);
            }
        }

        private void SetIsEnablePropertyOfLuminescenceReadModeTo(bool isEnable)
        {
            foreach (ParadigmReadModeObject readModeObject in mViewModel.ReadModes)
            {
                if (readModeObject.ReadMode.Equals(ReadMode.Luminescence))
                {
                    readModeObject.IsEnable = isEnable;
                }
            }
        }

        /// <summary>
        /// A read type not supported for this well count is both disabled and hidden, and a
        /// supported one is both enabled and shown.
        /// </summary>
        private void SetIsEnablePropertyOfReadTypes(Collection<ReadType> readTypes)
        {
            foreach (ReadTypeObject readTypeObject in mViewModel.ReadTypes)
            {
                if(readTypes.Contains(readTypeObject.ReadType))
                {
                    readTypeObject.IsEnable = true;
                    readTypeObject.IsVisible = true;
                }
                else
                {
                    readTypeObject.IsEnable = false;
                    readTypeObject.IsVisible = false;
                }
            }
        }

        private bool ValidateSelectedReadModeAndReadtType(ReadMode readMode, ReadType readType)
        {
            return mViewModel.SelectedReadMode.Equals(readMode) && mViewModel.SelectedReadType.Equals(readType);
        }

        /// <summary>
        /// Check the wellnumber and allowedFormat combination to err whether this format is allowed or PlateFormats have P case sensitive
        /// </summary>
        /// <param name="wellnumber"></param>
        /// <param name="allowedFormat"></param>
        /// <returns></returns>
        public bool IsPlateSupported(int wellnumber, PlateFormats allowedFormat)
        {
            // In AlphaScreen and TimeResolved modes the format flags are ignored, and a well count
            // is supported when the library has any plate of that count in the group.
            if (mViewModel.Settings.ReadMode == ReadMode.AlphaScreen ||
                mViewModel.Settings.ReadMode == ReadMode.TimeResolved)
            {
                if (mMicroplateLibrary.GetPlateNames(wellnumber,mReaderSettings.MicroplateGroup).Count > 0)
                    return true;
                return false;
            }
            else
            {
                //Check if this format is a GenericFormat, if so then it is supported 
                bool isGenericPlates = Enum.IsDefined(typeof(PlateFormats), ("P" + wellnumber.ToString("0")));
                // A count with no P-named format member, such as 6 when no P6 exists, is accepted
                // whenever the GenericPlate bit is set.
                if ((allowedFormat & PlateFormats.GenericPlate) != 0 && !isGenericPlates)
                    return true;
                PlateFormats enumWellNumber;
                try
                {
                    // Counts without a matching P-named member, when GenericPlate is not set, fail
                    // to parse and are reported unsupported.
                    enumWellNumber = (PlateFormats)Enum.Parse(typeof(PlateFormats), ("P" + wellnumber.ToString("0")));
                }
                catch
                {
                    return false;
                }

                // For a FilterMax F3 reader in Spectrum read type, only 96 wells pass, whatever
                // the format flags allow.
                if (mViewModel.Settings is ParadigmFilterMaxReaderSetting)//filtermax F3 allow only 96 well
                {
                    var paradigmReader = (mViewModel.Settings as ParadigmFilterMaxReaderSetting).ParadigmReader;
                    if (paradigmReader != null &&
                        paradigmReader.ReaderName.IsFilterMaxF3() &&
                        mViewModel.Settings.ReadType == ReadType.Spectrum && !(wellnumber == 96))
                        return false;
                }
                // Otherwise the count's own format bit must be set in the allowed formats.
                if ((allowedFormat & enumWellNumber) != 0)//compare to settings instead of SelectedWell
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Check the Measurement technology and microplate combination
        /// </summary>
        /// <param name="tech"></param>
        /// <param name="mp"></param>
        /// <returns></returns>
        public bool IsMeasureTechSupported(MeasureTech tech, Microplate mp)
        {
            // A null plate is never supported.
            if (mp == null)
            {
                return false;
            }
            
            switch (tech)
            {
                case MeasureTech.Spectrophotometry:
                    // Spectrophotometry accepts only clear-bottom plates.
                    if (mp.PlateSpecification.IsClearBottom) return true;
                    break;
                default:
                    // Other techniques accept any plate, unless a bottom read is set and the plate
                    // is not clear-bottom.
                    if (mViewModel.Settings.SensitivitySettings != null)
                    {
                        if (mViewModel.Settings.SensitivitySettings.IsReadFromBottom && !mp.PlateSpecification.IsClearBottom)
                            return false;
                    }
                    return true;

            }
            return false;
        }

        #endregion

        /// <summary>
        /// Takes the text before the first space; "384 Wells" gives 384.
        /// </summary>
        private int SelectedWellSizeToInt()
        {
            string[] filters = SelectedWellSize.Split(' ');
            return Convert.ToInt32(filters[0].Trim(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// we have three cases
        /// 1. A new microplate from library is selected
        /// 2. The same microplate in the library is selected
        /// 3. The selected microplate isn't in the library
        /// </summary>
        /// <param name="microPlateName"></param>
        private void RefreshPlateInReaderSetting(string microPlateName)
        {
            // Null means the name is not in the library, so the current plate's data is copied
            // into a new Microplate and kept.
            Microplate microplate = LabwareUtil.GetMicroplate(microPlateName, mMicroplateLibrary, GetMicroplateLibraryName);
            if (microplate == null)// case 3
            {
                microplate = new Microplate();
                microplate.CopyFrom(mReaderSettings.Plate.Microplate);
            }
            //now we want user defined plate and in-vitro plate to be treated the same way
            var plate = new ParadigmPlateDescriptorSettings
           {
               Microplate = microplate,
               IsLidded = IsLidded,
               Orientation = SelectedOrientation
           };
            mReaderSettings.Plate = plate;

        }

        /// <summary>
        /// True when the library returns an optimized entry for this name in the group given by
        /// GetMicroplateLibraryName.
        /// </summary>
        public bool IsOptimzed(string plateName)
        {
            if (mMicroplateLibrary.GetOptimizedMicroplate(plateName, GetMicroplateLibraryName) == null)
                return false;
            else
                return true;
        }

        #region General Tool methods

        /// <summary>
        /// Looks up a public DetectMethod property on the runtime settings type and returns null
        /// when that type has none.
        /// </summary>
        private IDetectMethod GetDetectionMethod
        {
            get
            {
                if (mReaderSettings != null)
                {
                    PropertyInfo propertyInfo = mReaderSettings.GetType().GetProperty("DetectMethod");
                    if (propertyInfo != null)
                    {
                        object detectMethod = propertyInfo.GetValue(mReaderSettings,null);
                        return (IDetectMethod)detectMethod;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// This method is used to bind this class with Paradigm and DF2
        /// </summary>
        /// <returns></returns>
        private MicroplateLibrary GetPlateLibrary
        {
            get 
            {
                // Every settings type uses this one static library.
                return ParadigmFilterMaxReaderSetting.PlateLibrary;
            }
        }

        /// <summary>
        /// this method is used to resolve the dependency problem of read type
        /// </summary>
        private Collection<ReadType> GetReadTypeCollection
        {
            get {
                // Reads the parent's Settings and calls GetSupportedReadTypesForWellSize on its
                // runtime type with the current well count, so the method must exist there with
                // one int parameter.
                var func = mViewModel.GetType().GetProperty("Settings").GetValue(mViewModel,null);
                return (Collection<ReadType>) func.GetType().GetMethod("GetSupportedReadTypesForWellSize").Invoke(func, new object[]{SelectedWellSizeToInt()});
            }
        }

        private void CheckTimingIsInError()
        {
            // The parent must have a public parameterless CheckTimingIsInError, found by
            // reflection on its runtime type.
            mViewModel.GetType().GetMethod("CheckTimingIsInError").Invoke(mViewModel, null);
        }

         private void RefreshSettingsSummary()
        {
            // Needs a public parameterless RefreshSettingsSummary on the parent's runtime type in
            // the same way.
            mViewModel.GetType().GetMethod("RefreshSettingsSummary").Invoke(mViewModel, null);
        }

        /// <summary>
        /// Reads the MicroplateGroup property by reflection and falls back to "ParadigmGroup" when
        /// the settings are null or have no such property.
        /// </summary>
        private string GetMicroplateLibraryName
        {
            get
            {
                if (mReaderSettings != null)
                {
                    PropertyInfo propertyInfo = mReaderSettings.GetType().GetProperty("MicroplateGroup");
                    if (propertyInfo != null)
                    {
                        object microplateLibraryName = propertyInfo.GetValue(mReaderSettings, null);
                        return (string)microplateLibraryName;
                    }
                }
                return "ParadigmGroup";

            }
        }
        #endregion
    }
}

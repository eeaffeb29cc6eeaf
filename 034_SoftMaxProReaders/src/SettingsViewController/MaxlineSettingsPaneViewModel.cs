/*
 * Backs a WPF settings pane for an IMaxlineSettings object. It turns the settings' supported read
 * modes and read types into selectable icon objects, and builds an ordered list of navigation
 * entries whose members depend on the current read mode, read type and settings type (plate or
 * not). Picking a mode or type runs a handler that writes the choice into the settings, recomputes
 * the summary, hides mode and type pairs the settings do not support, and rebuilds the navigation
 * list, which resets the selected entry to the first one. Read mode and read type live only in the
 * settings object, so the selection properties read and write through it. Error flags for timing,
 * optics and plate type are computed only when their Check methods are called, while IsError sets
 * IsVisible on the navigation entry named by ErrorNavigationObjectName, which IsAnySettingsInError
 * then scans.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersCommon.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace SoftMaxPro.Readers.SettingsViewController
{
    /// <summary>
    /// Change notifications are raised by name through the inherited OnPropertyChanged, so each
    /// string passed must match its property name exactly for bindings to refresh.
    /// </summary>
    public class MaxlineSettingsPaneViewModel : NotifyPropertyChanged, IDisposable, IMaxlineSettingsEditorViewModel
    {
        /// <summary>
        /// The only store of the current read mode and read type: SelectedReadMode and
        /// SelectedReadType have no backing field and go through this object. It stays null after
        /// the parameterless constructor until SetSettingsToBeEdited assigns it.
        /// </summary>
        protected IMaxlineSettings mSettings;

        /// <summary>
        /// Built once in the constructor from the supported read modes. The SelectedReadMode setter
        /// loops over it, so it must be assigned before that setter runs.
        /// </summary>
        protected Collection<ReadModeObject> mReadModes;
        /// <summary>
        /// Built by the virtual GetReadTypes. The SelectedReadType setter and
        /// RefreshReadTypeVisibility both loop over it, so it has to be non-null before either
        /// runs.
        /// </summary>
        protected Collection<ReadTypeObject> mReadTypes;
        /// <summary>
        /// Replaced as a whole whenever the mode or type changes. The NavigationObjectList setter
        /// strips handlers from the previous items first.
        /// </summary>
        protected Collection<NavigationObject> mNavigationObjectList;
        /// <summary>
        /// Recomputed from the settings after every read mode or read type assignment and on
        /// RefreshSettingsSummary. It is never edited in place here.
        /// </summary>
        protected ParameterSuite mSettingsSummary;
        protected ParameterSuite mHelpParameterSuite;

        /// <summary>
        /// Determines which settings names are associated with the respective HelpParameterSuites
        /// </summary>
        private Dictionary<String, ParameterSuite> mControlHelpParameterSuite = new Dictionary<string, ParameterSuite>();

        /// <summary>
        /// Drives the IsVisible marker on the navigation entry named by mErrorNavigationObjectName;
        /// see SetErrorIcon.
        /// </summary>
        private bool mIsError;

        private bool mIsTimingInError;

        private bool mIsPmtOpticsInError;

        private bool mIsPlateTypeInError;

        /// <summary>
        /// Matched against NavigationObject.DisplayName only when IsError changes. Changing the
        /// name alone does not move the marker.
        /// </summary>
        private string mErrorNavigationObjectName;

        private string mPaneTitle;

        private NavigationObject mSelectedNavigation;

        /// <summary>
        /// Created on first use by GetResourceHelper unless it has already been assigned.
        /// </summary>
        protected IResourceHelper mResourceHelper;

        /// <summary>
        /// Held only as a reference; Dispose(true) sets it back to null.
        /// </summary>
        public ISettingsUI SettingsUi { get; set; }

        /// <summary>
        /// Leaves mSettings and all collections null. Any member that reads mSettings needs it
        /// assigned first, which SetSettingsToBeEdited can do.
        /// </summary>
        public MaxlineSettingsPaneViewModel()
        {
        }

        /// <summary>
        /// The order of the steps matters because the selection setters depend on the collections
        /// built before them.
        /// </summary>
        public MaxlineSettingsPaneViewModel(IMaxlineSettings settings)
        {
            mSettings = settings;

            // ReadModes and ReadTypes must exist before the selection setters below, because those
            // setters loop over mReadModes and mReadTypes. GetReadTypes is virtual, so an override
            // runs here, before any derived constructor body.
            ReadModes = GetReadModes();
            ReadTypes = GetReadTypes();
            // Assigning the settings' own values back still runs the setters. They mark the
            // matching icons selected and compute the first summary.
            SelectedReadMode = mSettings.ReadMode;
            SelectedReadType = mSettings.ReadType;
            // Passing the current values in rewrites the same mode and type into the settings,
            // then builds the plate or cuvette list. The list setter also makes its first entry
            // the selection.
            NavigationObjectList = GetNavigationList(SelectedReadMode, SelectedReadType);

            // Computed once here. Later changes in the supported modes do not update it, and the
            // property raises no notification.
            ReadModeVisibility = GetReadModeVisibility();
            SettingsSummary = mSettings.GetSettingsParameters();
            // Both selection setters above set ResetSettings to true. Clearing it last means a
            // freshly built pane starts without a pending reset.
            ResetSettings = false;
        }

        /// <summary>
        /// Sets Settings from another source to be edited (such as Viv or ScanningBackup).
        /// Derived classes can perform tasks by overriding
        /// OnSettingsInstanceModified() and referencing currentSettings.
        /// </summary>
        /// <param name="settings">The IMaxlineSettings to be edited from here on.</param>
        protected void SetSettingsToBeEdited(IMaxlineSettings settings)
        {
            // Only the reference is swapped. The mode and type collections, the summary and the
            // navigation list still describe the previous settings unless the
            // OnSettingsInstanceModified override rebuilds them, while the selection getters
            // already read the new object.
            IMaxlineSettings oldSettings = mSettings;
            mSettings = settings;
            OnSettingsInstanceModified(oldSettings);
        }

        /// <summary>
        /// Allow derived classes to override behavior that should occur when the 
        /// IMaxlineSettings instance is changed.
        /// </summary>
        /// <param name="oldSettings"></param>
        protected virtual void OnSettingsInstanceModified(IMaxlineSettings oldSettings)
        {

        }

        /// <summary>
        /// Gets or sets the SelectedNavigation
        /// </summary>
        public NavigationObject SelectedNavigation
        {
            get
            {
                return mSelectedNavigation;
            }
            set
            {
                // The change check keeps a reassignment of the same item from running
                // HandleNavigationSelectionChanged again. The NavigationObjectList setter writes
                // the field directly, so a list reset neither notifies nor calls that hook.
                if (mSelectedNavigation != value)
                {
                    mSelectedNavigation = value;
                    OnPropertyChanged("SelectedNavigation");
                    HandleNavigationSelectionChanged();
                }
            }
        }

        /// <summary>
        /// Called after the SelectedNavigation notification, and only for changes made through the
        /// property setter.
        /// </summary>
        public virtual void HandleNavigationSelectionChanged()
        {

        }

        /// <summary>
        /// Returns the ParameterSuite associated with the UserControl name passed in.  
        /// If the name isn't passed in or it does not exist, a blank ParameterSuite is returned
        /// </summary>
        /// <param name="helpInformationKey"></param>
        /// <returns></returns>
        public ParameterSuite GetHelpInformation(string helpInformationKey)
        {
            // A null key, an empty key and an unknown key all fall through to an empty suite
            // rather than throwing.
            if (mControlHelpParameterSuite != null && !string.IsNullOrEmpty(helpInformationKey) && mControlHelpParameterSuite.ContainsKey(helpInformationKey))
            {
                return mControlHelpParameterSuite[helpInformationKey];
            }

            // A new empty suite is built on every miss and is not stored, so changes to it never
            // reach the dictionary.
            return new ParameterSuite(string.Empty);
        }

        /// <summary>
        /// Sets the helpInformation for the helpInformationKey passed in.  
        /// If the helpInformationKey doesn't exist, it is added to the list
        /// </summary>
        /// <param name="helpInformationKey"></param>
        /// <param name="helpInformation"></param>
        public void SetHelpInformation(string helpInformationKey, ParameterSuite helpInformation)
        {
            if (mControlHelpParameterSuite != null)
            {
                // Adds a new key or overwrites an existing one, so each key maps to exactly one
                // suite. The key must not be null: ContainsKey throws ArgumentNullException for a
                // null key.
                if (!mControlHelpParameterSuite.ContainsKey(helpInformationKey))
                {
                    mControlHelpParameterSuite.Add(helpInformationKey, helpInformation);
                }
                else
                {
                    mControlHelpParameterSuite[helpInformationKey] = helpInformation;
                }
            }
        }

        /// <summary>
        /// After this, every single-argument GetHelpInformation lookup returns an empty suite until
        /// SetHelpInformation refills the dictionary.
        /// </summary>
        public void ClearAllHelpInformation()
        {
            if (mControlHelpParameterSuite != null)
            {
                mControlHelpParameterSuite.Clear();
            }
        }

        private Visibility GetReadModeVisibility()
        {
            var supportedReadModes = mSettings.GetSupportedReadModes();
            // A count of zero or one returns Hidden, and two or more return Visible.
            if (supportedReadModes.Count <= 1)
            {
                return Visibility.Hidden;
            }

            return Visibility.Visible;
        }

        /// <summary>
        /// Gets and Sets the SelectedReadMode
        /// </summary>
        public ReadMode SelectedReadMode
        {
            get
            {
                return mSettings.ReadMode;
            }

            set
            {
                // There is no equality check, so even assigning the current mode recomputes the
                // summary and sets ResetSettings.
                mSettings.ReadMode = value;

                // This loop only sets IsSelected on matching items and never clears the others.
                // OnReadModeSelected clears them before it calls this setter.
                foreach (var currReadModeObject in mReadModes)
                {
                    if (currReadModeObject.ReadMode == mSettings.ReadMode)
                    {
                        currReadModeObject.IsSelected = true;
                    }
                }

                // The summary notification fires before ResetSettings becomes true, and
                // ResetSettings raises none. A handler of the SettingsSummary notification
                // therefore still sees the previous ResetSettings value.
                SettingsSummary = mSettings.GetSettingsParameters();
                ResetSettings = true;
                OnPropertyChanged("SelectedReadMode");
            }
        }

        /// <summary>
        /// Gets and Sets the ReadModeVisibility Visibility.  If there is only one read mode, visibility should be set to
        /// collapsed
        /// </summary>
        public Visibility ReadModeVisibility { get; set; }

        /// <summary>
        /// Refreshes the settings summary by using the current settings
        /// </summary>
        public virtual void RefreshSettingsSummary()
        {
            // Does not touch ResetSettings, unlike the read mode and read type setters.
            SettingsSummary = mSettings.GetSettingsParameters();
        }

        /// <summary>
        /// Checks if the timing is in error
        /// </summary>
        public virtual void CheckTimingIsInError()
        {
            // Replaces the flag on each call. The setter raises a notification even when the value
            // is unchanged.
            IsTimingInError = GetTimingError();
        }

        protected virtual bool GetTimingError()
        {
            bool isTimingInError = false;
            // Only kinetic reads whose time-based settings are MaxlineKineticSettings are checked.
            // Every other read type, or a kinetic read with another settings class, reports no
            // error.
            if (SelectedReadType == ReadType.Kinetic)
            {
                MaxlineKineticSettings kineticSettings = Settings.TimeBasedSettings as MaxlineKineticSettings;
                if (kineticSettings != null)
                {
                    // The two minimum intervals are converted to double before being handed to the
                    // settings' check along with the run time and interval in seconds.
                    double minCycleTime = Convert.ToDouble(kineticSettings.GetMinimumInterval());
                    double minCycleTimeBeginning = Convert.ToDouble(kineticSettings.GetMinimumIntervalCalibrateBeginning());

                    string calibrateInterval;

                    // The bool returned by UpdateCalibrateIntervalBasedOnKineticIntervals becomes
                    // the error flag. The calibrate interval it produces through the out parameter
                    // is not used here.
                    isTimingInError = Settings.UpdateCalibrateIntervalBasedOnKineticIntervals(out calibrateInterval, kineticSettings.RunTimeInSeconds, kineticSettings.TimeIntervalInSeconds, minCycleTime, minCycleTimeBeginning);
                }

            }

            return isTimingInError;
        }

        /// <summary>
        /// Checks whether or not the pmt optics settings are in error
        /// </summary>
        public virtual void CheckIfPmtOpticsIsInError()
        {
            // When SensitivitySettings is null, the previous IsPmtOpticsInError value is kept.
            if (Settings.SensitivitySettings != null)
            {
                // This is an error only when all three hold: the plate is not clear-bottom, the
                // read is from the bottom, and top reading is supported. For example, false, true,
                // true gives true, while a clear-bottom plate always gives false.
                IsPmtOpticsInError = (!Settings.SensitivitySettings.IsClearBottomPlate && (Settings.SensitivitySettings.IsReadFromBottom) && Settings.SensitivitySettings.IsReadFromTopSupported);
            }
        }

        /// <summary>
        /// Determines if any settings are in error
        /// </summary>
        public bool IsAnySettingsInError
        {
            get
            {
                // IsVisible on entries and sub-entries is the marker that SetErrorIcon sets, so a
                // marked entry at either level counts. An empty list gives false, and the list
                // must not be null.
                return NavigationObjectList.Any(navigation => navigation.IsVisible || navigation.SubNavigation.Any(subNavigation => subNavigation.IsVisible));
            }
        }

        /// <summary>
        /// Checks whether or not any other settings other than pmt optics is in error
        /// </summary>
        public virtual void CheckIfMoreSettingsIsInError()
        {
            
        }

        /// <summary>
        /// Checks whether the plate type is in an error
        /// </summary>
        public void CheckIfPlateTypeIsInError()
        {
            // Can only clear the flag. When the list has an entry whose DisplayName equals the
            // localized plate type text (ordinal comparison), the flag becomes false; otherwise it
            // is left as it was, and nothing here sets it true.
            if (NavigationObjectList.FirstOrDefault(x => string.Equals(x.DisplayName, Resources.PlateType)) != null)
            {
                IsPlateTypeInError = false;
            }
        }

        /// <summary>
        /// Gets and sets the SelectedReadType
        /// </summary>
        public ReadType SelectedReadType
        {
            get
            {
                return mSettings.ReadType;
            }

            set
            {
                mSettings.ReadType = value;

                foreach (var currReadType in mReadTypes)
                {
                    // Each item's IsSelected is recomputed from the settings through
                    // IsSettingsSetForThisReadType. Unlike SelectedReadMode, this both sets and
                    // clears the selection.
                    currReadType.IsSelected = currReadType.IsSettingsSetForThisReadType(mSettings);
                }

                // Same order as SelectedReadMode: the summary first, then ResetSettings, then this
                // property's notification.
                SettingsSummary = mSettings.GetSettingsParameters();
                ResetSettings = true;

                OnPropertyChanged("SelectedReadType");
            }
        }

        /// <summary>
        /// Gets or sets the ReadModes
        /// </summary>
        public Collection<ReadModeObject> ReadModes
        {
            get
            {
                return mReadModes;
            }
            set
            {
                mReadModes = value;
                OnPropertyChanged("ReadModes");
            }
        }

        /// <summary>
        /// Gets or sets the ReadTypes
        /// </summary>
        public Collection<ReadTypeObject> ReadTypes
        {
            get
            {
                return mReadTypes;
            }
            set
            {
                mReadTypes = value;
                OnPropertyChanged("ReadTypes");
            }
        }

        /// <summary>
        /// Gets or sets the NavigationObjectList
        /// </summary>
        public Collection<NavigationObject> NavigationObjectList
        {
            get
            {
                return mNavigationObjectList;
            }
            set
            {
                // Any handler attached to the outgoing items is removed before they are dropped.
                if (mNavigationObjectList != null)
                {
                    foreach (var navigationObject in mNavigationObjectList)
                    {
                        navigationObject.SelectedEvent = null;
                    }
                }

                // A null value passes here, but it makes FirstOrDefault below throw
                // ArgumentNullException.
                mNavigationObjectList = value;

                // Selects the first entry through the field, so there is no SelectedNavigation
                // notification and no HandleNavigationSelectionChanged call. An empty list leaves
                // the selection null.
                mSelectedNavigation = mNavigationObjectList.FirstOrDefault();

                // The reset hook runs before the list notification, so an override sees the new
                // list and first selection before bindings refresh.
                OnNavigationObjectListReset();
                OnPropertyChanged("NavigationObjectList");
            }
        }

        /// <summary>
        /// Called from the NavigationObjectList setter after the new list and its first selection
        /// are stored.
        /// </summary>
        protected virtual void OnNavigationObjectListReset()
        {

        }

        /// <summary>
        /// Gets the settings
        /// </summary>
        public IMaxlineSettings Settings
        {
            get
            {
                return mSettings;
            }
        }

        /// <summary>
        /// Gets or sets the settings summary
        /// </summary>
        public ParameterSuite SettingsSummary
        {
            get
            {
                return mSettingsSummary;
            }

            set
            {
                mSettingsSummary = value;
                OnPropertyChanged("SettingsSummary");
            }
        }

        /// <summary>
        /// Gets or sets the HelpParameterSuite
        /// </summary>
        public ParameterSuite HelpParameterSuite
        {
            get
            {
                return mHelpParameterSuite;
            }

            set
            {
                mHelpParameterSuite = value;
                OnPropertyChanged("HelpParameterSuite");
            }
        }

        /// <summary>
        /// Gets or sets a bool indicating whether or not the read type or read mode has changed.  This is to signal the template that
        /// the read type or read mode has changed and that the new summary needs to be reload to create new buttons
        /// </summary>
        public bool ResetSettings { get; set; }

        public string PaneTitle
        {
            get
            {
                return mPaneTitle;
            }
            set
            {
                mPaneTitle = value;
                OnPropertyChanged("PaneTitle");
            }
        }

        public bool IsError
        {
            get
            {
                return mIsError;
            }
            set
            {
                // Only a real change re-marks the entries. SetErrorIcon runs before the
                // notification, so listeners see entries that are already updated.
                if (mIsError != value)
                {
                    mIsError = value;
                    SetErrorIcon();
                    OnPropertyChanged("IsError");
                }
            }
        }

        private void SetErrorIcon()
        {
            // Sets IsVisible to the current IsError on every entry whose DisplayName equals
            // ErrorNavigationObjectName; a null or unmatched name changes nothing. Entries in a
            // later rebuilt list are not re-marked until IsError changes again.
            foreach (var settingsListItem in NavigationObjectList)
            {
                if (settingsListItem.DisplayName == ErrorNavigationObjectName)
                {
                    settingsListItem.IsVisible = IsError;
                }
            }
        }

        public bool IsPlateTypeInError
        {
            get
            {
                return mIsPlateTypeInError;
            }
            set
            {
                // Notifies on every assignment, even for an unchanged value, unlike
                // IsPmtOpticsInError.
                mIsPlateTypeInError = value;
                OnPropertyChanged("IsPlateTypeInError");
            }
        }

        public bool IsTimingInError
        {
            get
            {
                return mIsTimingInError;
            }
            set
            {
                mIsTimingInError = value;
                OnPropertyChanged("IsTimingInError");
            }
        }

        public bool IsPmtOpticsInError
        {
            get
            {
                return mIsPmtOpticsInError;
            }
            set
            {
                // Notifies only when the value actually changes.
                if (mIsPmtOpticsInError != value)
                {
                    mIsPmtOpticsInError = value;
                    OnPropertyChanged("IsPmtOpticsInError");
                }
            }
        }

        public string ErrorNavigationObjectName
        {
            get
            {
                return mErrorNavigationObjectName;
            }
            set
            {
                // A plain assignment with no notification. Set it before changing IsError, since
                // SetErrorIcon reads it only at that point.
                mErrorNavigationObjectName = value;
            }
        }

        protected Collection<NavigationObject> GetNavigationList(ReadMode readMode, ReadType readType)
        {
            // Writes the mode and type into the settings before building the list. A call with
            // other values therefore also changes the stored selection without going through the
            // notifying setters.
            mSettings.ReadMode = readMode;
            mSettings.ReadType = readType;

            // Any settings type other than Plate gets the shorter cuvette list.
            if (mSettings.SettingsType != SettingsType.Plate)
            {
                return GetNavigationListForCuvetteSettings();
            }

            return GetNavigationListForPlateSettings();
        }

        protected virtual Collection<NavigationObject> GetNavigationListForPlateSettings()
        {
            // Entries follow a fixed order: wavelength, plate, read area, time-resolved,
            // sensitivity, time-based, path check, automix, speed read, more. For an absorbance
            // endpoint read with path check and speed read supported, this gives wavelength,
            // plate, read area, path check, automix and speed read, followed by more settings when
            // that object is non-null.
            Collection<NavigationObject> settingsList = new Collection<NavigationObject>();

            settingsList.Add(new NavigationObject()
            {
                DisplayName = mSettings.WavelengthSettings.DisplayName,
                Tag = mSettings.WavelengthSettings.GetUIClassType()
            });

            settingsList.Add(new NavigationObject()
            {
                DisplayName = mSettings.Plate.DisplayName,
                Tag = mSettings.Plate.GetUIClassType()
            });

            settingsList.Add(new NavigationObject()
            {
                DisplayName = mSettings.ReadAreaSettings.DisplayName,
                Tag = mSettings.ReadAreaSettings.GetUIClassType()
            });

            AddWavelengthSettingsForTimeResolvedForPlate(settingsList);
            AddSensitivitySettings(settingsList);
            AddTimeBasedSettings(settingsList);
            AddPathCheckSettingsForEndpointAbsorbanceForPlate(settingsList);

            settingsList.Add(new NavigationObject()
            {
                DisplayName = mSettings.AutomixSettings.DisplayName,
                Tag = mSettings.AutomixSettings.GetUIClassType()
            });
            AddSpeedReadSettingsForAbsorbanceForPlate(settingsList);

            // More settings is optional; a null object just leaves the entry out.
            if (mSettings.MoreSettings != null)
            {
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = mSettings.MoreSettings.DisplayName,
                    Tag = mSettings.MoreSettings.GetUIClassType()
                });
            }

            return settingsList;
        }

        private void AddPathCheckSettingsForEndpointAbsorbanceForPlate(Collection<NavigationObject> settingsList)
        {
            // Path check appears only for absorbance endpoint reads, and only when the settings
            // report support.
            if (mSettings.ReadType == ReadType.Endpoint && mSettings.ReadMode == ReadMode.Absorbance)
            {
                if (mSettings.IsPathCheckSupported)
                {
                    settingsList.Add(new NavigationObject()
                    {
                        DisplayName = mSettings.PathCheckSettings.DisplayName,
                        Tag = mSettings.PathCheckSettings.GetUIClassType()
                    });
                }
            }
        }

        protected virtual void AddTimeBasedSettings(Collection<NavigationObject> settingsList)
        {
            // Endpoint and spectrum reads get no time-based entry.
            if (mSettings.ReadType == ReadType.Kinetic)
            {
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = mSettings.TimeBasedSettings.DisplayName,
                    Tag = mSettings.TimeBasedSettings.GetUIClassType()
                });
            }
            else if (mSettings.ReadType == ReadType.WellScan)
            {
                // For well scans, TimeBasedSettings must be a MaxlineWellScanSettings. Otherwise
                // the as-cast yields null and the member access throws NullReferenceException.
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = (mSettings.TimeBasedSettings as MaxlineWellScanSettings).DisplayName,
                    Tag = (mSettings.TimeBasedSettings as MaxlineWellScanSettings).GetUIClassType()
                });
            }
        }

        protected void AddSpeedReadSettingsForAbsorbanceForPlate(Collection<NavigationObject> settingsList)
        {
            if (mSettings.IsSpeedReadSupported && mSettings.ReadMode == ReadMode.Absorbance)
            {
                // Requires absorbance and support, then an endpoint, kinetic or spectrum read.
                // Well scan reads get no speed read entry.
                if (mSettings.ReadType == ReadType.Endpoint || mSettings.ReadType == ReadType.Kinetic || mSettings.ReadType == ReadType.Spectrum)
                {
                    settingsList.Add(new NavigationObject()
                    {
                        DisplayName = mSettings.SpeedReadSettings.DisplayName,
                        Tag = mSettings.SpeedReadSettings.GetUIClassType()
                    });
                }
            }
        }

        private void AddSensitivitySettings(Collection<NavigationObject> settingsList)
        {
            // Every read mode except absorbance gets a sensitivity entry.
            if (mSettings.ReadMode != ReadMode.Absorbance)
            {
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = mSettings.SensitivitySettings.DisplayName,
                    Tag = mSettings.SensitivitySettings.GetUIClassType()
                });
            }
        }

        private void AddWavelengthSettingsForTimeResolvedForPlate(Collection<NavigationObject> settingsList)
        {
            // Time-resolved reads add an entry taken from the wavelength settings'
            // TimeResolvedSettings. The wavelength settings class must match the read type,
            // spectrum or otherwise, or the as-cast returns null and the access throws.
            if (mSettings.ReadMode == ReadMode.TimeResolved)
            {
                if (mSettings.ReadType == ReadType.Spectrum)
                {
                    settingsList.Add(new NavigationObject()
                    {
                        DisplayName = (mSettings.WavelengthSettings as MaxlineTimeResolvedSpectrumWavelengthSettings).TimeResolvedSettings.DisplayName,
                        Tag = (mSettings.WavelengthSettings as MaxlineTimeResolvedSpectrumWavelengthSettings).TimeResolvedSettings.GetUIClassType()
                    });
                }
                else
                {
                    settingsList.Add(new NavigationObject()
                    {
                        DisplayName = (mSettings.WavelengthSettings as MaxlineTimeResolvedWavelengthSettings).TimeResolvedSettings.DisplayName,
                        Tag = (mSettings.WavelengthSettings as MaxlineTimeResolvedWavelengthSettings).TimeResolvedSettings.GetUIClassType()
                    });
                }
            }
        }

        private Collection<NavigationObject> GetNavigationListForCuvetteSettings()
        {
            // The cuvette list is wavelength, then sensitivity, time-based and speed read where
            // they apply; it has no plate, read area, path check, automix or more settings entry.
            // For a fluorescence kinetic cuvette read, that gives wavelength, sensitivity and
            // time-based.
            Collection<NavigationObject> settingsList = new Collection<NavigationObject>();

            settingsList.Add(new NavigationObject()
            {
                DisplayName = mSettings.WavelengthSettings.DisplayName,
                Tag = mSettings.WavelengthSettings.GetUIClassType()
            });

            AddSensitivitySettings(settingsList);
            AddTimeBasedSettings(settingsList);
            AddSpeedReadSettingsForAbsorbanceForCuvette(settingsList);

            return settingsList;
        }

        protected void AddSpeedReadSettingsForAbsorbanceForCuvette(Collection<NavigationObject> settingsList)
        {
            // Cuvette speed read is limited to absorbance spectrum reads, a narrower rule than the
            // plate one.
            if (mSettings.IsSpeedReadSupported && mSettings.ReadMode == ReadMode.Absorbance && mSettings.ReadType == ReadType.Spectrum)
            {
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = mSettings.SpeedReadSettings.DisplayName,
                    Tag = mSettings.SpeedReadSettings.GetUIClassType()
                });
            }
        }

        private Collection<ReadModeObject> GetReadModes()
        {
            Collection<ReadModeObject> readModeObjects = new Collection<ReadModeObject>();

            // Creates one item per supported mode, in the order the settings return them. A mode
            // not named in the switch is skipped.
            foreach (var readMode in mSettings.GetSupportedReadModes())
            {
                switch (readMode)
                {
                    case ReadMode.Absorbance:
                        // The selected and unselected images load the same pack URI, and every
                        // item's SelectedEvent routes back to OnReadModeSelected.
                        readModeObjects.Add(new ReadModeObject
                        {
                            Name = Resources.Absorbance,
                            UnselectedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_ABS.png", UriKind.RelativeOrAbsolute)),
                            Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_ABS.png", UriKind.RelativeOrAbsolute)),
                            ToolTipString = Resources.Absorbance,
                            ReadMode = readMode,
                            ImageText = Resources.MaxlineSettingsPaneViewModel_ABS,
                            SelectedEvent = new EventHandler(OnReadModeSelected)
                        });
                        break;

                    case ReadMode.Fluorescence:
                        readModeObjects.Add(new ReadModeObject()
                        {
                            Name = Resources.Fluorescence,
                            UnselectedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_FLO.png", UriKind.RelativeOrAbsolute)),
                            Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_FLO.png", UriKind.RelativeOrAbsolute)),
                            ToolTipString = Resources.Fluorescence,
                            ImageText = Resources.MaxlineSettingsPaneViewModel_FL,
                            ReadMode = readMode,
                            SelectedEvent = new EventHandler(OnReadModeSelected)
                        });
                        break;

                    case ReadMode.FluorescencePolarization:
                        readModeObjects.Add(new ReadModeObject()
                        {
                            Name = Resources.Polarization,
                            UnselectedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_FP.png", UriKind.RelativeOrAbsolute)),
                            Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_FP.png", UriKind.RelativeOrAbsolute)),
                            ToolTipString = Resources.FluorescencePolarization,
                            ReadMode = readMode,
                            ImageText = Resources.MaxlineSettingsPaneViewModel_FP,
                            SelectedEvent = new EventHandler(OnReadModeSelected)
                        });
                        break;

                    case ReadMode.Luminescence:
                        readModeObjects.Add(new ReadModeObject()
                        {
                            Name = Resources.Luminescence,
                            UnselectedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_LUM.png", UriKind.RelativeOrAbsolute)),
                            Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_LUM.png", UriKind.RelativeOrAbsolute)),
                            ToolTipString = Resources.Luminescence,
                            ReadMode = readMode,
                            ImageText = Resources.MaxlineSettingsPaneViewModel_LUM,
                            SelectedEvent = new EventHandler(OnReadModeSelected)
                        });
                        break;

                    case ReadMode.TimeResolved:
                        readModeObjects.Add(new ReadModeObject()
                        {
                            Name = Resources.TimeResolved,
                            UnselectedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_TRF.png", UriKind.RelativeOrAbsolute)),
                            Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_TRF.png", UriKind.RelativeOrAbsolute)),
                            ToolTipString = Resources.TimeResolved,
                            ReadMode = readMode,
                            ImageText = Resources.MaxlineSettingsPaneViewModel_TRF,
                            SelectedEvent = new EventHandler(OnReadModeSelected)
                        });
                        break;
                }
            }

            return readModeObjects;
        }

        protected virtual Collection<ReadTypeObject> GetReadTypes()
        {
            Collection<ReadTypeObject> readTypeObjects = new Collection<ReadTypeObject>();
            var supportedReadTypes = mSettings.GetSupportedReadTypes();

            foreach (var readType in supportedReadTypes)
            {
                // Uses the virtual factory so a derived class can supply its own ReadTypeObject.
                // An object is made for each supported type but added only for the four handled
                // cases.
                ReadTypeObject readTypeObject = GetReadTypeObject();
                switch (readType)
                {
                    case ReadType.Endpoint:
                        readTypeObject.SelectedEvent = new EventHandler(OnReadTypeSelected);
                        readTypeObject.ImageText = Resources.MaxlineSettingsPaneViewModel_EndPoint;
                        readTypeObject.ReadType = readType;
                        readTypeObject.Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_EndPoint.png", UriKind.RelativeOrAbsolute));
                        readTypeObject.UnselectedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_EndPoint.png", UriKind.RelativeOrAbsolute));
                        readTypeObject.Name = Resources.Endpoint;
                        readTypeObjects.Add(readTypeObject);
                        break;

                    case ReadType.Kinetic:
                        readTypeObject.Name = Resources.Kinetic;
                        readTypeObject.UnselectedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_Kinetic.png", UriKind.RelativeOrAbsolute));
                        readTypeObject.Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_Kinetic.png", UriKind.RelativeOrAbsolute));
                        readTypeObject.ReadType = readType;
                        readTypeObject.ImageText = Resources.MaxlineSettingsPaneViewModel_Kinetic;
                        readTypeObject.SelectedEvent = new EventHandler(OnReadTypeSelected);
                        readTypeObjects.Add(readTypeObject);
                        break;

                    case ReadType.Spectrum:
                        readTypeObject.Name = Resources.Spectrum;
                        readTypeObject.UnselectedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_Spectrum.png", UriKind.RelativeOrAbsolute));
                        readTypeObject.Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_Spectrum.png", UriKind.RelativeOrAbsolute));
                        readTypeObject.ReadType = readType;
                        readTypeObject.ImageText = Resources.MaxlineSettingsPaneViewModel_Spectrum;
                        readTypeObject.SelectedEvent = new EventHandler(OnReadTypeSelected);
                        readTypeObjects.Add(readTypeObject);
                        break;

                    case ReadType.WellScan:
                        readTypeObject.Name = Resources.WellScan;
                        readTypeObject.UnselectedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_WellScan.png", UriKind.RelativeOrAbsolute));
                        readTypeObject.Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_WellScan.png", UriKind.RelativeOrAbsolute));
                        readTypeObject.ReadType = readType;
                        readTypeObject.ImageText = Resources.MaxlineSettingsPaneViewModel_WELL_SCAN;
                        readTypeObject.SelectedEvent = new EventHandler(OnReadTypeSelected);
                        readTypeObjects.Add(readTypeObject);
                        break;
                }
            }

            return readTypeObjects;
        }

        protected virtual ReadTypeObject GetReadTypeObject()
        {
            return new ReadTypeObject();
        }

        private void HideIncompatibleReadModesAndTypes()
        {
            // Fetches the supported pairs once and applies them in two passes: types are checked
            // against the current mode, and modes against the current type. For example, with mode
            // Absorbance, type Endpoint and pairs (Absorbance, Endpoint), (Absorbance, Kinetic),
            // (Fluorescence, Endpoint), the Endpoint and Kinetic types stay visible, Spectrum is
            // hidden, and both the Absorbance and Fluorescence modes stay visible.
            Collection<ReadModeAndType> supportedReadModesAndTypes = mSettings.GetSupportedReadModeAndTypeCombinations();
            RefreshReadTypeVisibility(supportedReadModesAndTypes);
            RefreshReadModeVisibility(supportedReadModesAndTypes);
        }

        protected virtual void RefreshReadTypeVisibility(Collection<ReadModeAndType> supportedReadModesAndTypes)
        {
            foreach (var readType in mReadTypes)
            {
                // Contains uses EqualityComparer<ReadModeAndType>.Default, so the freshly built
                // pair matches only if ReadModeAndType compares by value.
                bool readTypeVisibility = supportedReadModesAndTypes.Contains(new ReadModeAndType(SelectedReadMode, readType.ReadType));
                readType.IsVisible = readTypeVisibility;
            }
        }

        protected virtual void RefreshReadModeVisibility(Collection<ReadModeAndType> supportedReadModesAndTypes)
        {
            foreach (var readMode in mReadModes)
            {
                bool readModeVisibility = supportedReadModesAndTypes.Contains(new ReadModeAndType(readMode.ReadMode, SelectedReadType));
                readMode.IsVisible = readModeVisibility;
            }
        }

        protected virtual void OnReadModeSelected(object sender, EventArgs e)
        {
            // Expects sender to be a ReadModeObject, because readMode is dereferenced in the loop
            // before the null check below.
            var readMode = sender as ReadModeObject;

            foreach (var otherReadMode in mReadModes)
            {
                // Deselects every other item; the setter below then marks the chosen one.
                if (otherReadMode.ReadMode != readMode.ReadMode)
                {
                    otherReadMode.IsSelected = false;
                }
            }
            
            if (readMode != null)
            {
                // Goes through the setter, which writes the mode, recomputes the summary and sets
                // ResetSettings.
                SelectedReadMode = readMode.ReadMode;
            }

            HideIncompatibleReadModesAndTypes();
            // Visibility is refreshed only after the new mode is stored. The rebuilt list then
            // resets SelectedNavigation to its first entry.
            NavigationObjectList = GetNavigationList(SelectedReadMode, SelectedReadType);
        }

        protected void OnReadTypeSelected(object sender, EventArgs e)
        {
            var readType = sender as ReadTypeObject;
            if (readType != null)
            {
                // The read type object applies its type to this view model through SetReadType.
                // The refresh below then reads the result back from the settings.
                readType.SetReadType(this);
            }

            HideIncompatibleReadModesAndTypes();

            NavigationObjectList = GetNavigationList(SelectedReadMode, SelectedReadType);
        }

        public bool IsPlateWellNumberSupported(int plateWellNumber)
        {
            // An exact membership test against the settings' supported well counts; for example,
            // 96 is supported only if that list contains 96.
            return mSettings.GetSupportedWellNumbers().Contains(plateWellNumber);
        }

        public virtual ParameterSuite GetHelpInformation(string tabType, IMaxlineSettings settings)
        {
            ReaderSettingsTabType types;
            // Enum.TryParse matches tabType against ReaderSettingsTabType names case-sensitively.
            // It also accepts a numeric string, even one outside the defined values, which is then
            // used as the key into the map.
            if (Enum.TryParse(tabType, out types))
            {
                return GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[types], Settings);
            }

            // A tab name that doesn't parse yields an empty suite marked invisible.
            return new ParameterSuite(string.Empty)
            {
                IsVisible = false
            };
        }

        public virtual string GetHelpTopicID(string topicKey)
        {
            return GetResourceHelper.ContextSensitiveTopicHelperGetString(topicKey);
        }

        public virtual IResourceHelper GetResourceHelper
        {
            get
            {
                // Created on first access and cached in mResourceHelper for later calls. A derived
                // class can override the property to supply another helper.
                if (mResourceHelper == null)
                {
                    mResourceHelper = new ResourceHelper();
                }

                return mResourceHelper;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);

            // Use SupressFinalize in case a subclass
            // of this type implements a finalizer.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the SettingsUi reference is dropped. The finalizer path, with disposing
                // false, does nothing.
                SettingsUi = null;
            }
        }

        #endregion
    }
}

/*
 * Backs a WPF pane for editing SpectraMax L reader settings. It turns the settings' supported read
 * modes and read types into selectable tiles, and builds a list of settings pages that depends on
 * the read type, the injection flags and whether PMT selection is available. When a tile is
 * picked, its handler writes the choice into the shared SpectraMaxLSettings, refreshes the summary
 * and rebuilds the page list. Help suites are cached per key, and error flags are shown as icons
 * on pages with a matching display name. The constructor needs the settings stored before it reads
 * modes, types or pages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersCommon.Properties;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.CommonSettingsComponents;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using SoftMaxPro.Readers.CommonReadersControls.Interface;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ReadersSpecLSettings.UiComponents
{
    public class SpectraMaxLSettingsPaneViewModel : NotifyPropertyChanged, IDisposable, ISettingsEditorViewModel
    {
        protected SpectraMaxLSettings mSettings;
        protected Collection<SpecLReadModeObject> mSpecLReadModes;
        protected Collection<SpecLReadTypeObject> mSpecLReadTypes;
        protected Collection<NavigationObject> mNavigationObjectList;
        protected ParameterSuite mSettingsSummary;
        protected ParameterSuite mHelpParameterSuite;
        private bool mIsError;
        private bool mIsTimingInError;
        private bool mIsPmtOpticsInError;
        private bool mIsPlateTypeInError;
        private string mErrorNavigationObjectName;
        private string mPaneTitle;
        private NavigationObject mSelectedNavigation;
        protected IResourceHelper mResourceHelper;
        /// <summary>
        /// Caches help suites by help key. Setting an existing key replaces its entry, and a key
        /// that is missing reads back as an empty suite.
        /// </summary>
        private readonly Dictionary<string, ParameterSuite> mControlHelpParameterSuite = new Dictionary<string, ParameterSuite>();
        /// <summary>
        /// Pack URI prefix that names this assembly. The tile image paths add
        /// ";component/Resources/..." to it.
        /// </summary>
        private readonly string _mSpecLUriLocation = "/SoftMaxPro.ReadersSpecLSettings.UiComponents";
        /// <summary>
        /// Records whether the page list built last included the Injection wells page.
        /// CheckAndUpdateNavigationList compares it with the current flags to decide whether to
        /// rebuild.
        /// </summary>
        private bool _mInjectionWellsIsVisible;

        public ISettingsUI SettingsUi { get; set; }
        
        public void HandleNavigationSelectionChanged()
        {
        }

        public SpectraMaxLSettingsPaneViewModel()
        {
        }

        public SpectraMaxLSettingsPaneViewModel(SpectraMaxLSettings settings, IReaderHardwareInfo hardwareInfo)
        {
            // The settings must be stored first, because every call below reads from or writes to
            // mSettings.
            mSettings = settings;
            HardwareInfo = hardwareInfo;
            // The tiles must exist before SelectedSpecLReadMode is assigned, because its setter
            // loops over mSpecLReadModes and would throw on a null collection.
            SpecLReadModes = GetSpecLReadModes();
            SpecLReadTypes = GetSpecLReadTypes();
            // Assigning the current value back through the setter marks the matching tile as
            // selected and fills in the summary.
            SelectedSpecLReadMode = mSettings.ReadModeSpecL;
            SelectedSpecLReadType = mSettings.ReadTypeSpecL;
            // GetNavigationList writes the same mode and type back into the settings and then
            // builds the pages. The list setter selects the first page without raising a change
            // for SelectedNavigation.
            NavigationObjectList = GetNavigationList(SelectedSpecLReadMode, SelectedSpecLReadType);
            // Worked example: if the settings report no supported read modes, the count is 0 and
            // the mode strip is Hidden.
            ReadModeVisibility = GetReadModeVisibility();

            // Show initial settings in UI
            SettingsSummary = mSettings.GetSettingsParameters();
            // Both selection setters above set ResetSettings to true. This line clears it, so
            // construction on its own leaves the flag false.
            ResetSettings = false;
        }
        
        /// <summary>
        /// Only swaps the settings reference and passes the old instance on. The tiles, the page
        /// list and the summary are not rebuilt here, so callers have to refresh them if they need
        /// to.
        /// </summary>
        protected void SetSettingsToBeEdited(SpectraMaxLSettings settings)
        {
            SpectraMaxLSettings oldSettings = mSettings;
            mSettings = settings;
            OnSettingsInstanceModified(oldSettings);
        }

        protected void OnSettingsInstanceModified(SpectraMaxLSettings oldSettings)
        {
        }

        /// <summary>
        /// Returns the cached suite for a key that was stored earlier. A null, empty or unknown key
        /// gets a new empty suite instead of null, so callers never receive null.
        /// </summary>
        public ParameterSuite GetHelpInformation(string helpInformationKey)
        {
            if (mControlHelpParameterSuite != null && !string.IsNullOrEmpty(helpInformationKey))
            {
                if (mControlHelpParameterSuite.ContainsKey(helpInformationKey))
                {
                    return mControlHelpParameterSuite[helpInformationKey];
                }
            }
            return new ParameterSuite(string.Empty);
        }

        /// <summary>
        /// Adds a new key or overwrites an existing one. A null key throws ArgumentNullException
        /// from the dictionary.
        /// </summary>
        public void SetHelpInformation(string helpInformationKey, ParameterSuite helpInformation)
        {
            if (mControlHelpParameterSuite != null)
            {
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
        
        public void ClearAllHelpInformation()
        {
            if (mControlHelpParameterSuite != null)
            {
                mControlHelpParameterSuite.Clear();
            }
        }

        /// <summary>
        /// Hidden rather than Collapsed, so the strip keeps its layout space when there are no
        /// modes.
        /// </summary>
        private System.Windows.Visibility GetReadModeVisibility()
        {
            return mSettings.GetSupportedSpecLReadModes().Count > 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        }

        public IReaderHardwareInfo HardwareInfo { get; private set; }

        public NavigationObject SelectedNavigation
        {
            get { return mSelectedNavigation; }
            set
            {
                // Skips notification and the follow-up handler when the same page is selected
                // again.
                if (mSelectedNavigation == value)
                {
                    return;
                }
                mSelectedNavigation = value;
                OnPropertyChanged("SelectedNavigation");
                HandleNavigationSelectionChanged();
            }
        }
        
        public ReadModeSpecL SelectedSpecLReadMode
        {
            get
            {
                return mSettings.ReadModeSpecL;
            }

            // Writes the mode straight into the settings. Only the matching tile is set to
            // selected here; OnReadModeSelected clears the other tiles before calling this setter.
            set
            {
                mSettings.ReadModeSpecL = value;
                foreach (SpecLReadModeObject mode in mSpecLReadModes)
                {
                    if (mode.ReadModeSpecL == mSettings.ReadModeSpecL)
                    {
                        mode.IsSelected = true;
                    }
                }

                SettingsSummary = mSettings.GetSettingsParameters();
                // Raised whenever the user changes the mode. The constructor clears it again after
                // it assigns the initial mode.
                ResetSettings = true;
                OnPropertyChanged("SelectedSpecLReadMode");
            }
        }
        
        public Visibility ReadModeVisibility { get; set; }

        /// <summary>
        /// True when any page or sub-page has IsVisible set. SetErrorIcon sets that flag from
        /// IsError on the page whose display name matches ErrorNavigationObjectName.
        /// </summary>
        public bool IsAnySettingsInError
        {
            get { return NavigationObjectList.Any(navigation => navigation.IsVisible || navigation.SubNavigation.Any(subNavigation => subNavigation.IsVisible)); }
        }
        
        public ReadTypeSpecL SelectedSpecLReadType
        {
            get
            {
                return mSettings.ReadTypeSpecL;
            }

            set
            {
                mSettings.ReadTypeSpecL = value;

                // Unlike the read mode setter, this recalculates IsSelected for every tile, so
                // tiles that no longer match are cleared as well.
                foreach (SpecLReadTypeObject type in mSpecLReadTypes)
                {
                    type.IsSelected = type.IsSettingsSetForThisReadType(mSettings);
                }

                SettingsSummary = mSettings.GetSettingsParameters();
                ResetSettings = true;
                OnPropertyChanged("SelectedSpecLReadType");
            }
        }
        
        public Collection<SpecLReadModeObject> SpecLReadModes
        {
            get
            {
                return mSpecLReadModes;
            }

            set
            {
                mSpecLReadModes = value;
                OnPropertyChanged("SpecLReadModes");
            }
        }
        
        public Collection<SpecLReadTypeObject> SpecLReadTypes
        {
            get
            {
                return mSpecLReadTypes;
            }

            set
            {
                mSpecLReadTypes = value;
                OnPropertyChanged("SpecLReadTypes");
            }
        }
        
        public Collection<NavigationObject> NavigationObjectList
        {
            get
            {
                return mNavigationObjectList;
            }
            set
            {
                // Detaches the selection handlers from the old pages before they are replaced.
                if (mNavigationObjectList != null)
                {
                    foreach (NavigationObject nav in mNavigationObjectList)
                    {
                        nav.SelectedEvent = null;
                    }
                }
                mNavigationObjectList = value;
                // Sets the backing field directly, so no SelectedNavigation change is raised. An
                // empty list leaves the selection null.
                mSelectedNavigation = mNavigationObjectList.FirstOrDefault();
                OnNavigationObjectListReset();
                OnPropertyChanged("NavigationObjectList");
            }
        }
        
        public ISettingsWithPlate Settings
        {
            get { return mSettings; }
        }
        
        public event EventHandler PlateSettingsChanged;

        public ParameterSuite SettingsSummary
        {
            get { return mSettingsSummary; }
            set
            {
                mSettingsSummary = value;
                OnPropertyChanged("SettingsSummary");
            }
        }

        public ParameterSuite HelpParameterSuite
        {
            get { return mHelpParameterSuite; }
            set
            {
                mHelpParameterSuite = value;
                OnPropertyChanged("HelpParameterSuite");
            }
        }
        
        public bool ResetSettings { get; set; }

        public string PaneTitle
        {
            get { return mPaneTitle; }
            set
            {
                mPaneTitle = value;
                OnPropertyChanged("PaneTitle");
            }
        }

        public bool IsError
        {
            get { return mIsError; }
            // SetErrorIcon uses ErrorNavigationObjectName, so that name has to be set before this
            // setter runs, as OnSettingsChanged does.
            set
            {
                mIsError = value;
                SetErrorIcon();
                OnPropertyChanged("IsError");
            }
        }

        public bool IsPlateTypeInError 
        { 
            get { return mIsPlateTypeInError; } 
            set
            {
                mIsPlateTypeInError = value;
                OnPropertyChanged("IsPlateTypeInError");
            }
        }
        
        public bool IsTimingInError
        {
            get { return mIsTimingInError; }
            set
            {
                mIsTimingInError = value;
                OnPropertyChanged("IsTimingInError");
            }
        }

        public bool IsPmtOpticsInError
        {
            get { return mIsPmtOpticsInError; }
            // Unlike the other error flags, this one notifies only when the value actually
            // changes.
            set
            {
                if (mIsPmtOpticsInError != value)
                {
                    mIsPmtOpticsInError = value;
                    OnPropertyChanged("IsPmtOpticsInError");
                }
            }
        }

        public string ErrorNavigationObjectName
        {
            get { return mErrorNavigationObjectName; }
            // The setter raises no change notification. The name is only read by SetErrorIcon.
            set
            {
                mErrorNavigationObjectName = value;
            }
        }

        public void RefreshSettingsSummary()
        {
            SettingsSummary = mSettings.GetSettingsParameters();
        }

        public void CheckTimingIsInError()
        {
            IsTimingInError = GetTimingError();
        }

        /// <summary>
        /// Returns true when the timing is in error. Only the Kinetic read type is checked, so
        /// every other type, and a Kinetic read whose time-based settings are not
        /// SpectraMaxLKineticSettings, returns false.
        /// </summary>
        public bool GetTimingError()
        {
            bool timeingValid = true;

            if (SelectedSpecLReadType == ReadTypeSpecL.Kinetic)
            {
                SpectraMaxLKineticSettings settings = Settings.TimeBasedSettings as SpectraMaxLKineticSettings;

                if (settings != null)
                {
                    // The settings are first checked against a default instance. If they are
                    // incompatible, they count as in error without any interval check.
                    if (new SpectraMaxLKineticSettings().IsCompatibleWith(settings))
                    {
                        // Worked example: with an interval of 5 seconds and a minimum interval of
                        // 8 seconds, timeingValid becomes false and the method returns true.
                        double minimumInterval = settings.GetMinimumInterval();
                        timeingValid = (settings.TimeIntervalInSeconds >= minimumInterval) ? true : false;
                    }
                    else
                    {
                        timeingValid = false;
                    }
                }
            }

            return !timeingValid;
        }

        public void CheckIfPmtOpticsIsInError()
        {
        }

        public void CheckIfPlateTypeIsInError()
        {
            var nav = NavigationObjectList.FirstOrDefault(x => string.Equals(x.DisplayName, Resources.PlateType));

            if (nav != null)
            {
                IsPlateTypeInError = false;
            }
        }

        private void OnNavigationObjectListReset()
        {
        }

        private void SetErrorIcon()
        {
            // Only pages whose DisplayName equals ErrorNavigationObjectName have their IsVisible
            // flag, which acts as the error icon, set to match IsError.
            foreach (NavigationObject nav in NavigationObjectList)
            {
                if (nav.DisplayName == ErrorNavigationObjectName)
                {
                    nav.IsVisible = IsError;
                }
            }
        }

        /// <summary>
        /// Writes both choices into the settings before building the pages, because the page
        /// builder reads the read type and injection flags from mSettings.
        /// </summary>
        public Collection<NavigationObject> GetNavigationList(ReadModeSpecL specLReadMode, ReadTypeSpecL specLReadType)
        {
            mSettings.ReadModeSpecL = specLReadMode;
            mSettings.ReadTypeSpecL = specLReadType;

            return GetNavigationListForPlateSettings();
        }

        /// <summary>
        /// The pages come in a fixed order: plate, read area, sensitivity, an optional time-based
        /// page, automix, injection, optional injection wells, optional PMT selection, then more
        /// settings. Worked example: a Kinetic read with pre-injection and PMT selection available
        /// gives nine pages. An Endpoint read with no injection and no PMT selection gives seven.
        /// </summary>
        public Collection<NavigationObject> GetNavigationListForPlateSettings()
        {
            var settingsList = new Collection<NavigationObject>
            {
                new NavigationObject
                {
                    DisplayName = PlateDescriptorUI.NavigationName,
                    Tag = typeof (PlateDescriptorUI)
                },
                new NavigationObject
                {
                    DisplayName = ReadAreaSettingsUI.NavigationName,
                    Tag = typeof (ReadAreaSettingsUI)
                },
                new NavigationObject
                {
                    DisplayName = SensitivitySettingsUI.NavigationName,
                    Tag = typeof (SensitivitySettingsUI)
                }
            };

            // Adds one page only for Endpoint, DualRead, Kinetic or FastKinetic. Any other read
            // type adds nothing here.
            AddTimeBasedSettings(settingsList);
            
            settingsList.Add(new NavigationObject
            {
                DisplayName = AutomixSettingsUI.NavigationName,
                Tag = typeof (AutomixSettingsUI)
            });

            settingsList.Add(new NavigationObject
            {
                DisplayName = InjectionSettingsUI.NavigationName,
                Tag = typeof (InjectionSettingsUI)
            });


            // The value is stored so that CheckAndUpdateNavigationList can later tell whether the
            // injection flags have changed since this list was built.
            _mInjectionWellsIsVisible = mSettings.DoPreInject || mSettings.DoMeasureInject;
            if (_mInjectionWellsIsVisible)
            {
                settingsList.Add(new NavigationObject
                {
                    DisplayName = InjectionWellsUI.NavigationName,
                    Tag = typeof (InjectionWellsUI)
                });
            }

            if (Settings.IsPmtSelectionAvailable)
            {
                settingsList.Add(new NavigationObject
                {
                    DisplayName = PmtSelectionSettingsUI.NavigationName,
                    Tag = typeof(PmtSelectionSettingsUI)
                });
            }
            else
            {
                // When PMT selection is not available, each rebuild also switches the settings to
                // automatic PMT selection. This makes building the list change the settings.
                mSettings.PmtSelectionsSettings.PmtSelectAuto = true;
            }

            settingsList.Add(new NavigationObject
                             {
                                 DisplayName = MoreSettingsUI.NavigationName,
                                 Tag = typeof(MoreSettingsUI)
                             });

            return settingsList;
        }
        
        /// <summary>
        /// An if/else chain over the read type, so at most one time-based page is added.
        /// </summary>
        protected void AddTimeBasedSettings(Collection<NavigationObject> settingsList)
        {
            if (mSettings.ReadTypeSpecL == ReadTypeSpecL.Endpoint)
            {
                NavigationObject endpointDisplay = new NavigationObject
                                                   {
                                                       DisplayName = EndpointSettingsUI.NavigationName,
                                                       Tag = typeof(EndpointSettingsUI)
                                                   };
                settingsList.Add(endpointDisplay);
            }
            else if (mSettings.ReadTypeSpecL == ReadTypeSpecL.DualRead)
            {
                NavigationObject dualReadDisplay = new NavigationObject
                                                   {
                                                       DisplayName = DualReadSettingsUI.NavigationName,
                                                       Tag = typeof (DualReadSettingsUI)
                                                   };
                settingsList.Add(dualReadDisplay);
            }
            else if (mSettings.ReadTypeSpecL == ReadTypeSpecL.Kinetic)
            {
                NavigationObject kineticDisplay = new NavigationObject
                                                  {
                                                      DisplayName = KineticSettingsUI.NavigationName,
                                                      Tag = typeof (KineticSettingsUI)
                                                  };
                settingsList.Add(kineticDisplay);
            }
            else if (mSettings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic)
            {
                NavigationObject fastKineticDisplay = new NavigationObject
                {
                    DisplayName = FastKineticSettingsUI.NavigationName,
                    Tag = typeof(FastKineticSettingsUI)
                };
                settingsList.Add(fastKineticDisplay);
            }
        }

        private void AddSensitivitySettings(Collection<NavigationObject> settingsList)
        {
            SpectraMaxLSensitivitySettings sensitivity = mSettings.SensitivitySettings;
            if (sensitivity == null)
            {
                return;
            }

            settingsList.Add(new NavigationObject
                             {
                                 DisplayName = sensitivity.DisplayName,
                                 Tag = sensitivity.GetUIClassType()
                             });
        }

        /// <summary>
        /// Only Luminescence and FL are turned into tiles. Any other supported mode is left out, so
        /// the strip can show fewer tiles than the supported list has entries.
        /// </summary>
        private Collection<SpecLReadModeObject> GetSpecLReadModes()
        {
            Collection<SpecLReadModeObject> speclReadModes = new Collection<SpecLReadModeObject>();
            Collection<ReadModeSpecL> readmodes = mSettings.GetSupportedSpecLReadModes();
            foreach (ReadModeSpecL speclReadMode in readmodes)
            {
                SpecLReadModeObject readMode = new SpecLReadModeObject();
                switch (speclReadMode)
                {
                    case ReadModeSpecL.Luminescence:
                        readMode.Name = Properties.Resources.Luminescence;
                        // The selected and unselected images point to the same file, so the icon
                        // does not change when the tile is selected.
                        readMode.UnselectedImage = GetBitMap($"{_mSpecLUriLocation};component/Resources/Icon_Lumi.png");
                        readMode.Image = GetBitMap($"{_mSpecLUriLocation};component/Resources/Icon_Lumi.png");
                        readMode.ToolTipString = Properties.Resources.Luminescence;
                        readMode.ReadModeSpecL = speclReadMode;
                        readMode.ImageText = Properties.Resources.Lumi;
                        readMode.SelectedEvent = OnReadModeSelected;
                        speclReadModes.Add(readMode);
                        break;

                    case ReadModeSpecL.FL:
                        readMode.Name = Properties.Resources.Lumi2W;
                        readMode.UnselectedImage = GetBitMap($"{_mSpecLUriLocation};component/Resources/Software-dual-wave-lum_2s.png");
                        readMode.Image = GetBitMap($"{_mSpecLUriLocation};component/Resources/Software-dual-wave-lum_2s.png");
                        readMode.ToolTipString = Properties.Resources.LumiDualWave;
                        readMode.ImageText = Properties.Resources.Lumi2W;
                        readMode.ReadModeSpecL = speclReadMode;
                        readMode.SelectedEvent = OnReadModeSelected;
                        speclReadModes.Add(readMode);
                        break;
                }
            }
            return speclReadModes;
        }

        private static BitmapImage GetBitMap(string uriLocation)
        {
            // RelativeOrAbsolute accepts the pack-style paths built from _mSpecLUriLocation, which
            // have no scheme.
            return new BitmapImage(new Uri(uriLocation, UriKind.RelativeOrAbsolute));
        }

        protected Collection<SpecLReadTypeObject> GetSpecLReadTypes()
        {
            Collection<SpecLReadTypeObject> speclReadTypes = new Collection<SpecLReadTypeObject>();
            Collection<ReadTypeSpecL> readtypes = mSettings.GetSupportedSpecLReadTypes();

            // Supported types outside the four cases reach the default branch and get no tile. The
            // object returned by the factory is then discarded.
            foreach (ReadTypeSpecL speclReadType in readtypes)
            {
                var readType = GetSpecLReadTypeObject();

                switch (speclReadType)
                {
                    case ReadTypeSpecL.Endpoint:
                        readType.SelectedEvent = OnReadTypeSelected;
                        readType.ImageText = Properties.Resources.Endpoint;
                        readType.ReadTypeSpecL = speclReadType;
                        readType.ToolTipString = Properties.Resources.Endpoint;
                        readType.UnselectedImage = GetBitMap($"{_mSpecLUriLocation};component/Resources/Icon_EndPoint.png");
                        readType.Image = GetBitMap($"{_mSpecLUriLocation};component/Resources/Icon_EndPoint.png");
                        readType.Name = Properties.Resources.Endpoint;
                        speclReadTypes.Add(readType);
                        break;
                        
                    case ReadTypeSpecL.Kinetic:
                        readType.Name = Properties.Resources.Kinetic;
                        readType.UnselectedImage = GetBitMap($"{_mSpecLUriLocation};component/Resources/Icon_Kinetic.png");
                        readType.Image = GetBitMap($"{_mSpecLUriLocation};component/Resources/Icon_Kinetic.png");
                        readType.ToolTipString = Properties.Resources.Kinetic;
                        readType.ReadTypeSpecL = speclReadType;
                        readType.ImageText = SoftMaxPro.ReadersCommon.Properties.Resources.Kinetic;
                        readType.SelectedEvent = OnReadTypeSelected;
                        speclReadTypes.Add(readType);
                        break;
                         
                    case ReadTypeSpecL.DualRead:
                        readType.Name = Properties.Resources.DualRead;
                        readType.UnselectedImage = GetBitMap($"{_mSpecLUriLocation};component/Resources/Software-dual-read_2s.png");
                        readType.Image = GetBitMap($"{_mSpecLUriLocation};component/Resources/Software-dual-read_2s.png");
                        readType.ReadTypeSpecL = speclReadType;
                        readType.ImageText = Properties.Resources.DualRead;
                        readType.ToolTipString = Properties.Resources.DualRead;
                        readType.SelectedEvent = OnReadTypeSelected;
                        speclReadTypes.Add(readType);
                        break;

                    case ReadTypeSpecL.FastKinetic:
                        readType.Name = Properties.Resources.FastKinetic;
                        readType.UnselectedImage = GetBitMap($"{_mSpecLUriLocation};component/Resources/Software-fast-kinetic_2s.png");
                        readType.Image = GetBitMap($"{_mSpecLUriLocation};component/Resources/Software-fast-kinetic_2s.png");
                        readType.ReadTypeSpecL = speclReadType;
                        readType.ImageText = Properties.Resources.FastKinetic;
                        readType.ToolTipString = Properties.Resources.FastKinetic;
                        readType.SelectedEvent = OnReadTypeSelected;
                        speclReadTypes.Add(readType);
                        break;

                    default:
                        break;
                }
            }
            return speclReadTypes;
        }

        /// <summary>
        /// An overridable factory, so subclasses can supply a derived tile. GetSpecLReadTypes fills
        /// in and stores whatever it returns.
        /// </summary>
        protected virtual SpecLReadTypeObject GetSpecLReadTypeObject()
	    {
            return new SpecLReadTypeObject();
	    }

        /// <summary>
        /// Runs after either tile handler, before the page list is rebuilt.
        /// </summary>
        private void HideIncompatibleReadModesAndTypes()
        {
            RefreshReadTypeVisibility();
            RefreshReadModeVisibility();
        }

        protected virtual void RefreshReadTypeVisibility()
        {
            Collection<ReadTypeSpecL> readTypes = mSettings.GetSupportedSpecLReadTypes();

            foreach (SpecLReadTypeObject type in mSpecLReadTypes)
            {
                type.IsVisible = readTypes.Contains(type.ReadTypeSpecL);
                type.IsVisible = true;
            }
        }

        protected virtual void RefreshReadModeVisibility()
        {
            Collection<ReadModeSpecL> readModes = mSettings.GetSupportedSpecLReadModes();
            
            foreach (SpecLReadModeObject mode in mSpecLReadModes)
            {
                mode.IsVisible = readModes.Contains(mode.ReadModeSpecL);
                mode.IsVisible = true;
            }
        }

        protected virtual void OnReadModeSelected(object sender, EventArgs e)
        {
            SpecLReadModeObject mode = sender as SpecLReadModeObject;

            foreach (SpecLReadModeObject readModeObject in mSpecLReadModes)
            {
                if (readModeObject.ReadModeSpecL != mode.ReadModeSpecL)
                {
                    readModeObject.IsSelected = false;
                }
            }

            if (mode != null)
            {
                SelectedSpecLReadMode = mode.ReadModeSpecL;
            }

            HideIncompatibleReadModesAndTypes();

            NavigationObjectList = GetNavigationList(SelectedSpecLReadMode, SelectedSpecLReadType);
        }

        protected void OnReadTypeSelected( object sender, EventArgs e )
        {
            if( sender as SpecLReadTypeObject != null )
            {
                SpecLReadTypeObject type = sender as SpecLReadTypeObject;
                // The tile receives this view model. The pages below are rebuilt from
                // SelectedSpecLReadType afterwards, so they reflect whatever read type is set once
                // this call returns.
                type.SetSpecLReadType( this );
            }

            HideIncompatibleReadModesAndTypes();

            // Rebuilding replaces the pages and moves the selection back to the first page.
            NavigationObjectList = GetNavigationList( SelectedSpecLReadMode, SelectedSpecLReadType );
        }

        /// <summary>
        /// Rebuilds the pages only when the injection flags disagree with the wells visibility
        /// recorded at the last build. The method assumes a page is currently selected, because it
        /// reads that page's display name.
        /// </summary>
        public void CheckAndUpdateNavigationList()
        {
            var injectionWellsIsShowing = mSettings.DoPreInject || mSettings.DoMeasureInject;

            // Worked example: if the last build had no wells page and DoPreInject is now true, the
            // values differ and the list is rebuilt. If they still match, nothing changes.
            if (_mInjectionWellsIsVisible == injectionWellsIsShowing) return;

            var currentNavigationName = SelectedNavigation.DisplayName;
            // This call does not write the read mode or type back, unlike GetNavigationList. It
            // also leaves the selection on the first page until the loop below restores it.
            NavigationObjectList = GetNavigationListForPlateSettings();

            // Restores the previous page by exact display name through the setter, which raises a
            // notification. If that page is gone, for example Injection wells after injection is
            // turned off, the selection stays on the first page.
            foreach (var navObject in NavigationObjectList.Where(navObject =>
                            // ReSharper disable once PossibleNullReferenceException
                            currentNavigationName.Equals(navObject.DisplayName, StringComparison.InvariantCulture)))
            {
                SelectedNavigation = navObject;
                break;
            }
        }

        /// <summary>
        /// Worked example: if the settings list 96 and 384 wells, then 384 returns true and 1536
        /// returns false.
        /// </summary>
        public bool IsPlateWellNumberSupported(int plateWellNumber)
        {
            return mSettings.GetSupportedWellNumbers().Contains(plateWellNumber);
        }

        public ParameterSuite GetHelpInformation(string tabType, SpectraMaxLSettings settings)
        {
            ReaderSettingsTabType e;
            // The tab name must parse as a ReaderSettingsTabType name. Otherwise an empty suite
            // with IsVisible false is returned, so nothing is shown.
            return Enum.TryParse(tabType, out e)
                ? GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[e], Settings)
                : new ParameterSuite(string.Empty) { IsVisible = false };
        }

        public string GetHelpTopicID(string topicKey)
        {
            return GetResourceHelper.ContextSensitiveTopicHelperGetString(topicKey);
        }

        /// <summary>
        /// Creates a ResourceHelper the first time it is read and reuses it afterwards. A value
        /// injected into mResourceHelper beforehand is used instead.
        /// </summary>
        public virtual IResourceHelper GetResourceHelper => mResourceHelper ?? (mResourceHelper = new ResourceHelper());

        public void OnSettingsChanged(object sender)
        {
            // The type checks below use exact type equality, so a subclass of these view models
            // matches no branch and causes no update.
            Type senderType = sender.GetType();

            if (senderType == typeof(PlateDescriptorViewModel))
            {
                // The name is set before IsError because the IsError setter uses it to find which
                // page gets the error icon.
                ErrorNavigationObjectName = InjectionSettingsUI.NavigationName;
                // The Injection page is flagged when either the P or the M injector reports its
                // settings in error. The out details are discarded.
                IsError = Settings.GetInjectionSettings().GetPInjectorSettings().IsSettingsInError(out _) ||
                            Settings.GetInjectionSettings().GetMInjectorSettings().IsSettingsInError(out _);
                RefreshSettingsSummary();
            }
            else if (senderType == typeof(FastKineticSettingsViewModel) || senderType == typeof(InjectorSettingsViewModel))
            {
                // Changes from the fast kinetic or injector editors recalculate the timing that
                // depends on integration time before the summary is refreshed.
                mSettings.OnIntegrationTimeChanged();
                RefreshSettingsSummary();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because Dispose(true) has already released what this
            // object holds.
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// With disposing true, the reference to the settings UI is dropped. A call with false does
        /// nothing here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                SettingsUi = null;
            }
        }
    }
}

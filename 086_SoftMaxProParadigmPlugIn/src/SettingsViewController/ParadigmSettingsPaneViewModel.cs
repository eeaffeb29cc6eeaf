/*
 * Builds and runs the settings pane for a multimode plate reader. Construction loads the settings
 * being edited, builds cartridge tiles from the reader model's visible cartridge pool and picks
 * one. The stored alias wins; otherwise the first built-in entry is used, and failing that the
 * first site entry. Read-mode tiles come from that cartridge's methods, and read-type tiles come
 * from the detect method they resolve to. The tile handlers cascade from cartridge to read mode to
 * read type, and each writes its choice into the shared settings object and rebuilds the list of
 * setting pages the pane navigates. The remaining helpers keep kinetic timing, well-scan pattern,
 * read order and shaking mode consistent with those choices.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Device.Cartridges;
using Apex.Device.Methods;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.SettingsUI;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReaderInterface;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using GALRARIX.CommonComponents;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.ParadigmPlugIn.Properties;

namespace SoftMaxPro.ParadigmPlugIn.SettingsViewController
{
    /// <summary>
    /// Pane view model layered on MaxlineSettingsPaneViewModel; it shares mSettings, Settings,
    /// ReadModes, ReadTypes and NavigationObjectList with that base and keeps them in step with the
    /// selected cartridge, technique and read type.
    /// </summary>
    public class ParadigmSettingsPaneViewModel : MaxlineSettingsPaneViewModel
    {
        /// <summary>
        /// Text describing the current settings error; the kinetic pane sets it to ErrorNone when
        /// its input is valid again.
        /// </summary>
        public string ErrorDetails { get; set; }

        #region constants

        /// <summary>
        /// Internal names given to read-type tiles; the localized text shown under each tile is
        /// passed separately as imageText.
        /// </summary>
        private const string CEndpoint = "Endpoint";
        private const string CKinetic = "Kinetic";
        private const string CWellScan = "Well Scan";
        private const string CSpectrum = "Spectrum";
        private const string CMembraneScan = "Membrane Scan";
        #endregion
        #region members
        /// <summary>
        /// Source of cartridges, methods and detect methods. GetCartridges and
        /// GetListOfVisibleCartridges allow it to be null, while GetMethods, GetReadTypeCollection,
        /// OnReadModeSelected and CanReadFromBottom call it directly.
        /// </summary>
        protected readonly IParadigmReaderModel mReaderModel;
        /// <summary>
        /// Backing field for SelectedCartridge; only a user selection through OnCartridgeSelected
        /// assigns it, so it remains null after Initialize even though a tile is marked selected
        /// there.
        /// </summary>
        private CartridgeTypeObject _selectedCartridge;

        #endregion

        /// <summary>
        /// Raised only through the public OnErrorStateChanged, with this view model as sender.
        /// </summary>
        public event EventHandler<ErrorStateChangedEventArgs> ErrorStateChanged;

        /// <summary>
        /// Null whenever mSettings does not implement IParadigmSettings; the cartridge-selection
        /// visibility members and IsReadModeSupported dereference it without a check.
        /// </summary>
        public IParadigmSettings CurrentSettings => mSettings as IParadigmSettings;

        public void OnErrorStateChanged(ErrorStateChangedEventArgs e)
        {
            // Copying the delegate to a local first means a handler that unsubscribes between the
            // null check and the call cannot cause a null invocation.
            EventHandler<ErrorStateChangedEventArgs> handler = ErrorStateChanged;
            if (handler != null) handler(this, e);
        }

        #region Overide methods of MaxLine_SettingsViewModel

        /// <summary>
        /// update the IsTimingInError property value
        /// </summary>
        public override void CheckTimingIsInError()
        {
            // Only kinetic reads are validated here; for any other read type IsTimingInError keeps
            // whatever value it had.
            if (SelectedReadType == ReadType.Kinetic)
            {
                    // Kinetic settings of another class cast to null and leave the error flag
                    // untouched.
                    var settingsTimeBased = Settings.TimeBasedSettings as ParadigmKineticSettings;
                    if (settingsTimeBased != null)
                    {
                        IsTimingInError = KineticSettingsValidator.Instance.IsTimingInError(settingsTimeBased, Settings);
                    }
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// Default window geometry: 850 by 740, with the maximum size equal to the default and the
        /// window placed at the origin.
        /// </summary>
        private double mWindowWidth = 850;

        private double mWindowHeight = 740;

        private double mWindowTop = 0;
        private double mWindowLeft = 0;

        private double mWindowMaxWidth = 850;

        private double mWindowMaxHeight = 740;
        #endregion

        #region constructors

        /// <summary>
        /// Unlike the public constructor this one does not call Initialize, so a derived class must
        /// call Initialize(settings) itself; until then Cartridges, BuiltInCartridges, ReadModes
        /// and ReadTypes stay unset.
        /// </summary>
        protected ParadigmSettingsPaneViewModel(IParadigmReaderModel readerModel)
        {
            mReaderModel = readerModel;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="readerModel"> </param>
        /// <param name="settings"></param>
        public ParadigmSettingsPaneViewModel(IParadigmSettings settings, IParadigmReaderModel readerModel)
        {
            // Assigned before Initialize because GetCartridges and GetMethods read the reader
            // model during initialization.
            mReaderModel = readerModel;
            Initialize(settings);
        }
        #endregion

        #region methods

        /// <summary>
        /// Order matters: cartridges must exist before one is chosen, ReadModes must exist before
        /// GetReadTypes (which returns early on an empty list), and the shake check runs on the
        /// final detect method.
        /// </summary>
        protected void Initialize(IParadigmSettings settings)
        {
            // Runs first; every step after it works on mSettings and Settings rather than on the
            // settings parameter.
            SetSettingsToBeEdited(settings);
            GetCartridges();
            // With no cartridges of either kind the method stops here, leaving ReadModes and
            // ReadTypes unset and IsLoadedFromDisk unchanged.
            if ((Cartridges == null || Cartridges.Count == 0) && (BuiltInCartridges == null || BuiltInCartridges.Count == 0))
                return;
            // Default choice before the stored alias is consulted: the first built-in tile, which
            // GetCartridges puts a MONO-named entry in front of, or else the first site tile.
            var cartridgeToSelect = BuiltInCartridges != null && BuiltInCartridges.Count > 0 ? BuiltInCartridges[0] : Cartridges[0];
            // Settings with no stored cartridge receive the default's alias, so the lookups below
            // are guaranteed to find it.
            if (settings.SelectedCartridge == null)
                settings.SelectedCartridge = cartridgeToSelect.Alias;
            CartridgeTypeObject typeObject;
            // Site tiles are searched first and built-in tiles second, so a built-in match
            // overrides a site match. If the stored alias is in neither list, the default from
            // above is used while settings.SelectedCartridge keeps the unmatched alias.
            if(SelectWithStoredAlias(Cartridges,out typeObject))
                cartridgeToSelect = typeObject;
            if (SelectWithStoredAlias(BuiltInCartridges, out typeObject))
                cartridgeToSelect = typeObject;
            // The read-mode tiles always follow the cartridge chosen above, even when the stored
            // alias matched nothing.
            ReadModes = GetMethods(cartridgeToSelect.Alias);
            // Depends on ReadModes being filled; it derives read types from the current detect
            // method and selects the read mode that matches the settings.
            GetReadTypes();
            CheckShakeSettings(settings);
            // Cleared after setup so later handlers (bottom-read defaults and the kinetic minimum
            // interval) treat the settings as edited in this session and apply their defaults.
            settings.IsLoadedFromDisk = false;
        }

        /// <summary>
        /// Rewrites Linear shake modes to Orbital when the detect method's shaking types lack the
        /// Orbital flag; when that flag is present, or there is no detect method, nothing changes.
        /// </summary>
        private void CheckShakeSettings(IParadigmSettings settings)
        {
            if (settings.DetectMethod == null) return;
            if (settings.ReadType == ReadType.Kinetic)
            {
                var kineticAutomixSettings = settings.AutomixSettings as ParadigmKineticAutomixSettings;
                if (kineticAutomixSettings != null)
                {
                    // HasFlag requires every bit of Orbital to be set in AllTypes.
                    if (settings.DetectMethod.Shaking.AllTypes.HasFlag(ShakeTypes.Orbital)) return;
                    if (kineticAutomixSettings.ShakeMode == Mode.Linear)
                        kineticAutomixSettings.ShakeMode = Mode.Orbital;
                    // Only the between-reads change also switches the method's shaking type, to
                    // OrbitalContinuous; the per-read shake mode and the non-kinetic branch leave
                    // Shaking.Type as it was.
                    if (kineticAutomixSettings.BetweenReadsShakeMode == Mode.Linear)
                    {
                        kineticAutomixSettings.BetweenReadsShakeMode = Mode.Orbital;
                        settings.DetectMethod.Shaking.Type = ShakeTypes.OrbitalContinuous;
                    }
                }
            }
            else
            {
                // Non-kinetic read types use the plain automix settings class; any other automix
                // class casts to null and is skipped.
                var autoMixSettings = settings.AutomixSettings as ParadigmAutomixSettings;
                if (autoMixSettings != null)
                {
                    if (settings.DetectMethod.Shaking.AllTypes.HasFlag(ShakeTypes.Orbital)) return;
                    if (autoMixSettings.ShakeMode == Mode.Linear)
                        autoMixSettings.ShakeMode = Mode.Orbital;
                }
            }
        }

        /// <summary>
        /// Fixed 330-pixel first section; the second section takes the remaining space as a single
        /// star unit. These properties are virtual so derived panes can change the layout.
        /// </summary>
        public virtual GridLength SettingsViewSectionHeight
        {
            get { return new GridLength(330); }
        }

        public virtual GridLength SettingsViewSectionMaxHeight
        {
            get { return new GridLength(330); }
        }

        public virtual GridLength SettingsViewSection2Height
        {
            get { return new GridLength(1, GridUnitType.Star); }
        }
      
        /// <summary>
        /// Computed from the settings on each read; nothing in this class raises change
        /// notification for these three members.
        /// </summary>
        public bool ShowCartridgeSelection => CurrentSettings.ShowCartridgeSelection;

        public Visibility ShowCartridgeSelectionVisibility => CurrentSettings.ShowCartridgeSelection ? Visibility.Visible : Visibility.Collapsed;
        
        /// <summary>
        /// Places the help button in row 0 when the cartridge selector is shown and in row 1 when
        /// it is collapsed.
        /// </summary>
        public int ShowHelpButtonInRow => CurrentSettings.ShowCartridgeSelection ? 0 : 1;
       
        /// <summary>
        /// Gets or sets the WindowMaxWidth 
        /// </summary>
        public double WindowMaxWidth
        {
            get { return mWindowMaxWidth; }
            set
            {
                // Each window property setter stores the value and raises PropertyChanged on every
                // assignment, even when the value is unchanged.
                mWindowMaxWidth = value;
                OnPropertyChanged("WindowMaxWidth");
            }
        }

        /// <summary>
        /// Gets or sets the WindowMaxHeight
        /// </summary>
        public double WindowMaxHeight
        {
            get { return mWindowMaxHeight; }
            set
            {
                mWindowMaxHeight = value;
                OnPropertyChanged("WindowMaxHeight");
            }
        }

        /// <summary>
        /// Gets or sets the mWindowWidth 
        /// </summary>
        public double WindowWidth
        {
            get { return mWindowWidth; }
            set
            {
                mWindowWidth = value;
                OnPropertyChanged("WindowWidth");
            }
        }

        /// <summary>
        /// Gets or sets the mWindowHeight
        /// </summary>
        public double WindowHeight
        {
            get { return mWindowHeight; }
            set
            {
                mWindowHeight = value;
                OnPropertyChanged("WindowHeight");
            }
        }

        /// <summary>
        /// Gets or sets the WindowTop
        /// </summary>
        public double WindowTop
        {
            get { return mWindowTop; }
            set
            {
                mWindowTop = value;
                OnPropertyChanged("WindowTop");
            }
        }

        /// <summary>
        /// Gets or sets the WindowLeft
        /// </summary>
        public double WindowLeft
        {
            get { return mWindowLeft; }
            set
            {
                mWindowLeft = value;
                OnPropertyChanged("WindowLeft");
            }
        }
        
        /// <summary>
        /// get navigation list
        /// </summary>
        /// <returns></returns>
        protected virtual Collection<NavigationObject> GetNavigationList(MeasureTech readMode)
        {
            // Maps a technique to its page list; any technique without a case, TRFMembraneScan
            // among them, returns null. Every branch is built from mSettings.
            Collection<NavigationObject> result = null;
            switch (readMode)
            {
                case MeasureTech.Absorbance:
                    result = GetAbsorbanceScreenNavigationList(mSettings);
                    break;
                case MeasureTech.FluorescenceAlphaScreen:
                    result = GetAlphaScreenNavigationList(mSettings);
                    break;
                case MeasureTech.Luminescence:
                case MeasureTech.LuminescenceMono:
                case MeasureTech.LuminescenceDual:
                case MeasureTech.LuminescenceBRET:
                    result = GetLuminescenceScreenNavigationList(mSettings);
                    break;
                case MeasureTech.TRFRET:
                case MeasureTech.FluorescencePolarization:
                case MeasureTech.FluorescenceIntensity:
                case MeasureTech.FluorescentProtein:
                case MeasureTech.FluorescenceDual:
                    result = GetFluorescenceFiScreenNavigationList(mSettings);
                    break;
                case MeasureTech.TimeResolvedFluorescence:
                case MeasureTech.TRFDual:
                case MeasureTech.TRFFRET:
                    result = GetTrfScreenNavigationList(mSettings);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Page order: wavelength, plate, read area, sensitivity, at most one time-based page,
        /// automix, more settings.
        /// </summary>
        private Collection<NavigationObject> GetLuminescenceScreenNavigationList(IMaxlineSettings settings)
        {
            var settingsList = new Collection<NavigationObject>();

            // Luminescence spectrum settings supply their own UI type; other wavelength settings
            // go through the name mapping in GetUIClassType.
            if (settings.WavelengthSettings is MaxlineLuminescenceSpectrumWavelengthSettings)
            {
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = settings.WavelengthSettings.DisplayName,
                    Tag = settings.WavelengthSettings.GetUIClassType()
                });
            }
            else
            {
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = settings.WavelengthSettings.DisplayName,
                    Tag = GetUIClassType(mSettings.WavelengthSettings)
                });
            }

            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.Plate.DisplayName,
                Tag = GetUIClassType(settings.Plate)
            });
            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.ReadAreaSettings.DisplayName,
                Tag = settings.ReadAreaSettings.GetUIClassType()
            });
            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.SensitivitySettings.DisplayName,
                Tag = GetUIClassType(settings.SensitivitySettings)
            });

            // Also adds nothing, or replaces TimeBasedSettings, depending on the read type; see
            // AddTimeBasedSettings.
            AddTimeBasedSettings(settingsList);
            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.AutomixSettings.DisplayName,
                Tag = GetUIClassType(settings.AutomixSettings)
            });
            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.MoreSettings.DisplayName,
                Tag = GetUIClassType(settings.MoreSettings)
            });
            return settingsList;
        }

        /// <summary>
        /// Derived panes can override this to substitute a different wavelength page at the head of
        /// the fluorescence list.
        /// </summary>
        protected virtual NavigationObject GetFluorescenceWavelengthUi(IMaxlineSettings settings)
        {
            NavigationObject fluorescenceExtendedExWavelengthSettings = new NavigationObject
            {
                DisplayName = settings.WavelengthSettings.DisplayName,
                Tag = GetUIClassType(settings.WavelengthSettings)
            };
            return fluorescenceExtendedExWavelengthSettings;
        }

        /// <summary>
        /// Same page order as luminescence, with the wavelength page supplied by
        /// GetFluorescenceWavelengthUi.
        /// </summary>
        private Collection<NavigationObject> GetFluorescenceFiScreenNavigationList(IMaxlineSettings settings)
        {
            var settingsList = new Collection<NavigationObject>();

            settingsList.Add(GetFluorescenceWavelengthUi(settings));
            
            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.Plate.DisplayName,
                Tag = GetUIClassType(settings.Plate)
            });
            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.ReadAreaSettings.DisplayName,
                Tag = settings.ReadAreaSettings.GetUIClassType()
            });

            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.SensitivitySettings.DisplayName,
                Tag = GetUIClassType(settings.SensitivitySettings)
            });
            AddTimeBasedSettings(settingsList);

            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.AutomixSettings.DisplayName,
                Tag = GetUIClassType(settings.AutomixSettings)
            });
            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.MoreSettings.DisplayName,
                Tag = GetUIClassType(settings.MoreSettings)
            });

            return settingsList;
        }
        /// <summary>
        /// Virtual; membrane scans get a reduced list without plate, read-area or automix pages.
        /// </summary>
        protected virtual Collection<NavigationObject> GetTrfScreenNavigationList(IMaxlineSettings settings)
        {
            var settingsList = new Collection<NavigationObject>();
            // Building this list switches off ShowOptimizationDialogIsSupported on the
            // more-settings object (the cast requires ParadigmMoreSettings), so
            // IsOptimizerSelectable returns false afterwards.
            if (ReadTypeHelper.IsMembraneScanKind(SelectedReadType))
            {
                ((ParadigmMoreSettings)mSettings.MoreSettings).ShowOptimizationDialogIsSupported = false;
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = mSettings.WavelengthSettings.DisplayName,
                    Tag = GetUIClassType(mSettings.WavelengthSettings)
                });
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = mSettings.SensitivitySettings.DisplayName,
                    Tag = GetUIClassType(mSettings.SensitivitySettings)
                });
                // May add a second page that shares the sensitivity page's display name.
                ShowPmtSettingsForTestingOnWesternBlot(settings, settingsList);
                AddTimeBasedSettings(settingsList);
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = mSettings.MoreSettings.DisplayName,
                    Tag = GetUIClassType(mSettings.MoreSettings)
                });
            }
            else
            {

                settingsList.Add(new NavigationObject()
                {
                    DisplayName = settings.WavelengthSettings.DisplayName,
                    Tag = GetUIClassType(settings.WavelengthSettings)
                });
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = settings.Plate.DisplayName,
                    Tag = GetUIClassType(settings.Plate)
                });
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = settings.ReadAreaSettings.DisplayName,
                    Tag = settings.ReadAreaSettings.GetUIClassType()
                });
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = settings.SensitivitySettings.DisplayName,
                    Tag = GetUIClassType(settings.SensitivitySettings)
                });
                AddTimeBasedSettings(settingsList);
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = settings.AutomixSettings.DisplayName,
                    Tag = GetUIClassType(settings.AutomixSettings)
                });
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = settings.MoreSettings.DisplayName,
                    Tag = GetUIClassType(settings.MoreSettings)
                });
            }
            return settingsList;
        }

        /// <summary>
        /// Adds a PMT page for each FlyMode parameter on the detect method whose value converts to
        /// false. The type is looked up by namespace-qualified name only, so Type.GetType searches
        /// only the calling assembly and the core library and yields a null Tag if the type is not
        /// found there.
        /// </summary>
        private static void ShowPmtSettingsForTestingOnWesternBlot(IMaxlineSettings settings, Collection<NavigationObject> settingsList)
        {
            try
            {
                // Settings of any other class add nothing.
                if (settings is ParadigmSettings)
                {
                    foreach (MethodParameter parameter in ((ParadigmSettings)settings).DetectMethod.Parameters)
                    {
                        if (parameter.Name == "FlyMode")
                        {
                            // Any exception in this loop, such as a missing detect method or a
                            // failed boolean conversion, is swallowed, and the pages added so far
                            // stay in the list.
                            if(!parameter.ToBoolean())
                                settingsList.Add(new NavigationObject()
                                {
                                    DisplayName = settings.SensitivitySettings.DisplayName,
                                    Tag = Type.GetType("SoftMaxPro.ParadigmPlugIn.SettingsUI.ParadigmPMTSettingsUI")
                                });
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Cuvette reads show only the wavelength page, the time-based page (none for a cuvette
        /// endpoint) and the speed-read page; plate, read area, automix and more settings are
        /// omitted.
        /// </summary>
        private Collection<NavigationObject> GetAbsorbanceScreenNavigationListForCuvette(IMaxlineSettings settings)
        {
            var settingsList = new Collection<NavigationObject>();
            if (settings.WavelengthSettings is ParadigmWavelengthSettings || settings.WavelengthSettings is MaxlineAbsorbanceSpectrumWavelengthSettings)
            {
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = settings.WavelengthSettings.DisplayName,
                    Tag = settings.WavelengthSettings.GetUIClassType()
                });
            }
            else
            {
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = settings.WavelengthSettings.DisplayName,
                    Tag = settings.WavelengthSettings.GetUIClassType()
                });
            }
            // The cuvette speed-read page is appended after any time-based page.
            AddTimeBasedSettings(settingsList);
            AddSpeedReadSettingsForAbsorbanceForCuvette(settingsList);
            return settingsList;
        }

        /// <summary>
        /// The wavelength page's Tag comes from the settings object's own GetUIClassType, not from
        /// the plug-in name mapping.
        /// </summary>
        private Collection<NavigationObject> GetAbsorbanceScreenNavigationList(IMaxlineSettings settings)
        {
            // Cuvette settings use their own shorter list.
            if (settings.SettingsType == SettingsType.Cuvette)
                return GetAbsorbanceScreenNavigationListForCuvette(settings);
            var settingsList = new Collection<NavigationObject>();
            if (settings.WavelengthSettings is ParadigmWavelengthSettings || settings.WavelengthSettings is MaxlineAbsorbanceSpectrumWavelengthSettings)
            {
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = settings.WavelengthSettings.DisplayName,
                    Tag = settings.WavelengthSettings.GetUIClassType()
                });
            }
            else
            {
                settingsList.Add(new NavigationObject()
                {
                    DisplayName = settings.WavelengthSettings.DisplayName,
                    Tag = settings.WavelengthSettings.GetUIClassType()
                });
            }
            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.Plate.DisplayName,
                Tag = GetUIClassType(settings.Plate)
            });
            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.ReadAreaSettings.DisplayName,
                Tag = settings.ReadAreaSettings.GetUIClassType()
            });
            AddTimeBasedSettings(settingsList);
            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.AutomixSettings.DisplayName,
                Tag = GetUIClassType(settings.AutomixSettings)
            });
            // The plate speed-read page sits between automix and more settings.
            AddSpeedReadSettingsForAbsorbanceForPlate(settingsList);
                        
            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.MoreSettings.DisplayName,
                Tag = GetUIClassType(settings.MoreSettings)
            });
            return settingsList;
        }

        /// <summary>
        /// Same shape as the fluorescence list, but the wavelength page is always resolved through
        /// GetUIClassType and cannot be replaced by a derived pane.
        /// </summary>
        private Collection<NavigationObject> GetAlphaScreenNavigationList(IMaxlineSettings settings)
        {
            var settingsList = new Collection<NavigationObject>();
            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.WavelengthSettings.DisplayName,
                Tag = GetUIClassType(settings.WavelengthSettings)
            });

            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.Plate.DisplayName,
                Tag = GetUIClassType(settings.Plate)
            });
            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.ReadAreaSettings.DisplayName,
                Tag = settings.ReadAreaSettings.GetUIClassType()
            });
            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.SensitivitySettings.DisplayName,
                Tag = GetUIClassType(settings.SensitivitySettings)
            });
            AddTimeBasedSettings(settingsList);
            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.AutomixSettings.DisplayName,
                Tag = GetUIClassType(settings.AutomixSettings)
            });
            settingsList.Add(new NavigationObject()
            {
                DisplayName = settings.MoreSettings.DisplayName,
                Tag = GetUIClassType(settings.MoreSettings)
            });
            return settingsList;
        }
        
        /// <summary>
        /// Adds at most one page. For well and membrane scans it first replaces TimeBasedSettings
        /// when the current object has the wrong class, discarding its values. Spectrum and any
        /// other read type add nothing.
        /// </summary>
        protected override void AddTimeBasedSettings(Collection<NavigationObject> settingsList)
        {
            switch (mSettings.ReadType)
            {
                case ReadType.MembraneScan:
                    if (!(mSettings.TimeBasedSettings is ParadigmMembraneReadAreaSettings))
                    {
                        // A fresh plate descriptor goes to the constructor, while the information
                        // source is the current detect method and plate.
                        mSettings.TimeBasedSettings = new ParadigmMembraneReadAreaSettings(new ParadigmPlateDescriptorSettings(1));
                        (mSettings.TimeBasedSettings as ParadigmMembraneReadAreaSettings).SetInformationSource(((ParadigmSettings)mSettings).DetectMethod, (ParadigmPlateDescriptorSettings)mSettings.Plate);
                    }
                    settingsList.Add(new NavigationObject()
                    {
                        DisplayName = mSettings.TimeBasedSettings.DisplayName,
                        Tag = GetUIClassType(mSettings.TimeBasedSettings)
                    });
                    break;
                // Kinetic pages are added with no class check on TimeBasedSettings.
                case ReadType.Kinetic:
                    settingsList.Add(new NavigationObject()
                    {
                        DisplayName = mSettings.TimeBasedSettings.DisplayName,
                        Tag = GetUIClassType(mSettings.TimeBasedSettings)
                    });
                    break;
                // New well-scan settings are built on the current plate and linked to the detect
                // method before the page is listed.
                case ReadType.WellScan:
                    if (!(mSettings.TimeBasedSettings is ParadigmWellScanSettings))
                    {
                        mSettings.TimeBasedSettings = new ParadigmWellScanSettings((ParadigmPlateDescriptorSettings)mSettings.Plate);
                        (mSettings.TimeBasedSettings as ParadigmWellScanSettings).SetInformationSource(((ParadigmSettings)mSettings).DetectMethod,
                            (ParadigmPlateDescriptorSettings)mSettings.Plate);
                    }
                    settingsList.Add(new NavigationObject()
                    {
                        DisplayName = mSettings.TimeBasedSettings.DisplayName,
                        Tag = GetUIClassType(mSettings.TimeBasedSettings as ParadigmWellScanSettings)
                    });
                    break;
                case ReadType.Endpoint:
                    // Cuvette endpoint reads have no time-based or path-check page.
                    if (mSettings.SettingsType == SettingsType.Cuvette)
                        return;
                    var detectMethod = ((ParadigmSettings) mSettings).DetectMethod;
                    // The path-check page appears only when the detect method implements
                    // IPathCheck and reports support.
                    if (detectMethod is IPathCheck && ((IPathCheck)detectMethod).SupportPathCheck)
                    {
                        settingsList.Add(new NavigationObject()
                        {
                            DisplayName = mSettings.PathCheckSettings.DisplayName,
                            Tag = mSettings.PathCheckSettings.GetUIClassType()
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// Resolves the plug-in page type by name. A setting whose UI class is named PlateSettings
        /// maps to SoftMaxPro.ParadigmPlugIn.SettingsUI.PlateSettingsUI, while ReadAreaUI stays
        /// ReadAreaUI. The result is null when no type with that name can be resolved.
        /// </summary>
        public virtual Type GetUIClassType(IDisplayableSetting type)
        {
            // Only the simple class name is kept; the namespace of the setting's own UI type is
            // discarded.
            var requestedReadModeName = "SoftMaxPro.ParadigmPlugIn.SettingsUI." + type.GetUIClassType().Name;
            requestedReadModeName += (requestedReadModeName.EndsWith("UI") ? "" : "UI");
            var readMethodType = Type.GetType(requestedReadModeName);
            return readMethodType;
        }
        #endregion

        #region cartridges

        //BindingProperty
        public Collection<CartridgeTypeObject> Cartridges { get; set; }

        public Collection<CartridgeTypeObject> BuiltInCartridges { get; set; }

        /// <summary>
        /// The label switches to the optical-configuration text when built-in entries exist and to
        /// the cartridge text otherwise.
        /// </summary>
        public string CartridgeOrBuiltInText => BuiltInCartridgesVisible == Visibility.Visible ? Resources.OpticalConfiguration : Resources.Cartridges;

        /// <summary>
        /// Requires BuiltInCartridges to be set, which GetCartridges does once a reader model and
        /// pool are present.
        /// </summary>
        public Visibility BuiltInCartridgesVisible => BuiltInCartridges.Count>0 ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Searches every supported cartridge of the current settings for a method whose technique
        /// name equals mode, for example "Absorbance" matching MeasureTech.Absorbance. The
        /// comparison is ordinal and case-sensitive, and the search returns on the first hit.
        /// </summary>
        public bool IsReadModeSupported(string mode)
        {
            foreach (string cartridge in CurrentSettings.SupportedCartridges)
            {
                foreach (MethodProvider method in CurrentSettings.GetCurrentReaderModel().GetMethodsFromSelectedCartridge(cartridge))
                {
                    if (method.Technique.ToString().Equals(mode))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// get the supported cartridge 
        /// </summary>
        /// <returns></returns>
        public Cartridge[] GetListOfVisibleCartridges()
        {
            // Null when no reader model was supplied.
            return mReaderModel?.GetVisibleCartridgePool();
        }
        protected virtual string GetCartridgeDisplayName(string cartridgeAliasName)
        {
            // Every alias starting with "MONO" shares the single MONO resource string; other
            // aliases are looked up by their full text.
            var cartridgeDisplayName = cartridgeAliasName.StartsWith("MONO") ? ReadersCommonResourceHelper.GetString("MONO") : ReadersCommonResourceHelper.GetString(cartridgeAliasName);
            // A missing or empty resource string falls back to the raw alias.
            if (string.IsNullOrEmpty(cartridgeDisplayName))
                cartridgeDisplayName = cartridgeAliasName;
            return cartridgeDisplayName;
        }

        /// <summary>
        /// create collection of CartridgeTypeObject
        /// </summary>
        private void GetCartridges()
        {
            // The new collections are assigned only at the end, so the early returns leave the
            // previous collections in place, which are null on the first call.
            var siteCartridges = new Collection<CartridgeTypeObject>();
            var builtInCartridges = new Collection<CartridgeTypeObject>();
            if (mReaderModel == null)
                return;
            var supportedCartridges = mReaderModel.GetVisibleCartridgePool();
            if (supportedCartridges == null)
                return;
            foreach (Cartridge cartridge in supportedCartridges)
            {
                // The icon URI is built from the cartridge's image key, and the same bitmap source
                // serves as both the selected and the unselected image.
                string unSelectedImage = string.Format(@"/SoftMaxPro.ParadigmPlugIn;component/Resources/{0}.png", Cartridge.GetImageKey(cartridge, "Icon"));
                // Computed through the virtual GetDrawerLabel, so derived panes can relabel
                // drawers.
                string drawerLabel = GetDrawerLabel(cartridge.Type, cartridge.Level);

                // Each tile routes clicks to OnCartridgeSelected and shows either an empty serial
                // number or the number prefixed with "s/n ".
                var cartridgeType = new CartridgeTypeObject
                {
                    CartridgeType = cartridge.Type,
                    Name = cartridge.Name,
                    Alias = cartridge.Alias,
                    DisplayName = GetCartridgeDisplayName(cartridge.Alias),
                    Drawer = drawerLabel,
                    SerialNumber = string.IsNullOrEmpty(cartridge.SerialNr) ? "" : "s/n " + cartridge.SerialNr,
                    UnselectedImage = new BitmapImage(new Uri(unSelectedImage, UriKind.RelativeOrAbsolute)),
                    Image = new BitmapImage(new Uri(unSelectedImage, UriKind.RelativeOrAbsolute)),
                    IsVisible = true,
                    SelectedEvent = OnCartridgeSelected
                };
                // Built-in entries go to BuiltInCartridges and all others to the site list
                // Cartridges.
                if (cartridge.IsBuiltIn)
                {
                    // The match is on Name, not Alias. With several MONO-named built-ins, each one
                    // is inserted at the front, so the last one processed ends up first.
                    if (cartridgeType.Name.Contains("MONO"))
                        builtInCartridges.Insert(0, cartridgeType); //The Mono cartridge will always be positioned first (up front).
                    else
                        builtInCartridges.Add(cartridgeType);
                }
                else
                    siteCartridges.Add(cartridgeType);
            }
            // Plain auto-properties, so replacing them here raises no change notification.
            Cartridges = siteCartridges;
            BuiltInCartridges = builtInCartridges;
        }

        /// <summary>
        /// get the drawer label
        /// </summary>
        /// <param name="cartridgeType"></param>
        /// <param name="cartridgeLevel"> </param>
        /// <returns></returns>
        public virtual string GetDrawerLabel(CartridgeType cartridgeType, CartridgeLevel cartridgeLevel)
        {
            // Both levels give an empty label, Top gives the top-drawer text and any other level
            // the bottom-drawer text. OnReadTypeSelected later treats only the exact bottom-drawer
            // text as reading from the bottom.
            string drawerLabel = cartridgeLevel == CartridgeLevel.Both ? "" : cartridgeLevel == CartridgeLevel.Top ? Resources.TopDrawer : Resources.BottomDrawer;
            // A single-level cartridge whose type name contains "abs" in any letter case is
            // relabeled top-and-bottom; for example an absorbance cartridge at Top shows that
            // label.
            if(cartridgeLevel != CartridgeLevel.Both && cartridgeType.ToString().ToLower().Contains("abs"))
                drawerLabel = Resources.TopAndBottom;
            return drawerLabel;
        }

       
        /// <summary>
        /// if the ReadMethod is supported, select it, otherwise select the first item.
        /// </summary>
        protected virtual void SetReadMode()
        {
            // Matches the read-mode tiles against the technique stored in the settings; if nothing
            // matches, the first tile is selected.
            var currentSettings = mSettings as ParadigmSettings;
            if (currentSettings == null)
            {
                if (ReadModes.Count > 0)
                    ReadModes[0].IsSelected = true;
            }

            bool hasSelection = false;

            // Tiles before the match are deselected and the loop stops at the match, so tiles
            // after it keep their earlier IsSelected value.
            foreach (ReadModeObject readModeObject in ReadModes)
            {
                var paradigmReadModeObject = readModeObject as ParadigmReadModeObject;
                // A tile that is not a ParadigmReadModeObject counts as a match and stops the
                // loop.
                if(paradigmReadModeObject != null && !IsSameTechnique(paradigmReadModeObject.Method, currentSettings.SelectedMethod))
                    readModeObject.IsSelected = false;
                else
                {
                    //if the selected read mode is supported
                    readModeObject.IsSelected = true;
                    hasSelection = true;
                    break;
                }
            }

            // An empty ReadModes leaves nothing selected.
            if(hasSelection == false)
            {
                if (ReadModes.Count > 0)
                    ReadModes[0].IsSelected = true;
            }
        }

        /// <summary>
        /// Shared by SetReadMode and SelectReadMode so both use the same technique-equality rule
        /// from DetectionMethodUtil.
        /// </summary>
        protected bool IsSameTechnique(MeasureTech measureTech, MeasureTech measureTech2)
        {
            return DetectionMethodUtil.IsSameTechnique(measureTech, measureTech2);
        }

        /// <summary>
        /// The setter is protected; the view only reads the cartridge chosen through
        /// OnCartridgeSelected.
        /// </summary>
        public CartridgeTypeObject SelectedCartridge
        {
            get
            {
                return _selectedCartridge;
            }
            protected set
            {
                _selectedCartridge = value;
                OnPropertyChanged(nameof(SelectedCartridge));
            }
        }

        /// <summary>
        /// Cascade for a cartridge click: mark the chosen tile in both lists and store its alias,
        /// rebuild read-mode tiles for that alias, then select the stored technique or the first
        /// tile. Read types are not rebuilt here.
        /// </summary>
        protected virtual void OnCartridgeSelected(object sender, EventArgs e)
        {
            var watchLog = WatchLogHelper.GetWatchLog("ParadigmSettingsPanelViewModel");
            watchLog.Start("OnCartridgeSelected");
            var selectedCartridge = sender as CartridgeTypeObject;
            var settings = mSettings as ParadigmSettings;
            // The sender must be the tile itself and the settings must be ParadigmSettings;
            // otherwise the click is ignored.
            if (selectedCartridge==null||settings==null)
                return;

            watchLog.StopReportAndRestart("initialization");
            // The site list is processed before the built-in list, so when a name occurs in both,
            // SelectedCartridge ends as the built-in tile.
            if (Cartridges != null)
            {
                SelectSelectedUnselectAllOthersAndStoreAliasToSettings(Cartridges, selectedCartridge);
                watchLog.StopReportAndRestart("SelectSelectedUnselectAllOthersAndStoreAliasToSettings");
            }

            if (BuiltInCartridges != null)
            {
                SelectSelectedUnselectAllOthersAndStoreAliasToSettings(BuiltInCartridges, selectedCartridge);
                watchLog.StopReportAndRestart("BuiltInCartridges ");
            }

            // Uses the clicked tile's alias, which GetMethods passes to the reader model.
            ReadModes = GetMethods(selectedCartridge.Alias);
            watchLog.StopReportAndRestart("ReadMethods");

            SetReadMode();
            watchLog.StopReportAndRestart("ReadModes selected");

            watchLog.Done();
        }

        /// <summary>
        /// Marks every tile whose Name equals the clicked tile's Name, deselects the rest and
        /// records the alias in the settings; with duplicate names the last match becomes
        /// SelectedCartridge.
        /// </summary>
        private void SelectSelectedUnselectAllOthersAndStoreAliasToSettings(IEnumerable<CartridgeTypeObject> allCartridges, CartridgeTypeObject selectedCartridge)
        {
            var settings = mSettings as ParadigmSettings;
            foreach (CartridgeTypeObject cartridge in allCartridges)
            {
                if (cartridge.Name == selectedCartridge.Name)
                {
                    cartridge.IsSelected = true;
                    SelectedCartridge = cartridge;
                    if (settings != null)
                        settings.SelectedCartridge = cartridge.Alias;
                }
                else
                    cartridge.IsSelected = false;
            }
        }
        /// <summary>
        /// Select CartridgeTypeObject with stored alias if any
        /// </summary>
        /// <param name="allCartridges"></param>
        /// <param name="selectedCartridge">outputs matching CartridgeTypeObject</param>
        /// <returns></returns>
        private bool SelectWithStoredAlias(IEnumerable<CartridgeTypeObject> allCartridges, out CartridgeTypeObject selectedCartridge)
        {
            // Marks tiles whose Alias equals the stored alias and returns the last one found. With
            // non-Paradigm settings it returns false and leaves the tiles untouched.
            selectedCartridge = null;
            var settings = mSettings as ParadigmSettings;
            if (settings == null)
                return false;
            // Every non-matching tile is deselected, so a miss clears the whole list.
            foreach (CartridgeTypeObject cartridge in allCartridges)
            {
                if (cartridge.Alias != settings.SelectedCartridge)
                    cartridge.IsSelected = false;
                else
                {
                    cartridge.IsSelected = true;
                    selectedCartridge = cartridge;
                }
            }
            return selectedCartridge != null;
        }

        /// <summary>
        /// A detect method that reports bottom reading support answers true at once; otherwise the
        /// reader model decides from the cartridge name and the current read mode and read type.
        /// </summary>
        public bool CanReadFromBottom(CartridgeTypeObject selectedCartridge)
        {
            if (CurrentSettings.DetectMethod != null)
            {
                var bottomReading = CurrentSettings.DetectMethod as IBottomReading;
                if (bottomReading != null && bottomReading.IsBottomReadingSupported) return true;
            }
            // Requires a reader model and a non-null cartridge.
            return mReaderModel.CanReadFromBottom(selectedCartridge.Name, SelectedReadMode, SelectedReadType);
        }
        #endregion

        #region ReadModes

        /// <summary>
        /// get the supported method from the selected cartridge
        /// </summary>
        /// <param name="cartridgeName"></param>
        /// <returns></returns>
        protected virtual Collection<ReadModeObject> GetMethods(string cartridgeName)
        {
            // Builds one tile per visible method. Fluorescence polarization and intensity share
            // one tile, taken from whichever comes first; for example [Absorbance, FI, FP] gives
            // an Absorbance tile and one Fluorescence tile.
            var methods = new Collection<ReadModeObject>();
            var supportedMethods = mReaderModel.GetMethodsFromSelectedCartridge(cartridgeName);
            bool hasFPMethod = false, hasFLMethod = false;
            foreach (MethodProvider method in supportedMethods)
            {
                // Invisible methods get no tile and so never reach SetSettingsSupportedReadModes.
                if (!method.IsVisible)
                {
                    continue;
                }
                string imageText;
                string imagePath;
                string unSupportedImage;
                GetReadModeViewDetails(method, out imageText, out imagePath, out unSupportedImage);
                // After the first FP or FI method, any later method of either technique is
                // skipped.
                if (method.Technique == MeasureTech.FluorescencePolarization || method.Technique == MeasureTech.FluorescenceIntensity)
                {
                    if (hasFLMethod || hasFPMethod)
                        continue;
                    else if (method.Technique == MeasureTech.FluorescencePolarization)
                        hasFPMethod = true;
                    else if (method.Technique == MeasureTech.FluorescenceIntensity)
                        hasFLMethod = true;
                }
                // The ReadMode value comes from the settings, which must implement
                // IMultimodeMethodSupport. TRFMembraneScan tiles are created hidden but still
                // count as supported read modes.
                methods.Add(new ParadigmReadModeObject
                {
                    Labels = method.FilterSets,
                    Method = method.Technique,
                    Name = GetTechniqueName(method.Technique),
                    ReadMode = ((IMultimodeMethodSupport)mSettings).ReadModeFromMethod(method.Technique),
                    Image = new BitmapImage(new Uri(imagePath, UriKind.RelativeOrAbsolute)),
                    ImageText = imageText,
                    UnselectedImage = new BitmapImage(new Uri(imagePath, UriKind.RelativeOrAbsolute)),
                    SupportedImage = new BitmapImage(new Uri(imagePath, UriKind.RelativeOrAbsolute)),
                    UnsupportedImage = new BitmapImage(new Uri(unSupportedImage, UriKind.RelativeOrAbsolute)),
                    IsVisible = method.Technique != MeasureTech.TRFMembraneScan,
                    ToolTipString = method.Technique.ToString(),
                    SelectedEvent = OnReadModeSelected

                });
            }
            return methods;
        }

        /// <summary>
        /// get the image path from the read mode
        /// </summary>
        protected virtual void GetReadModeViewDetails(MethodProvider mp, out string imageText, out string image, out string unSupportedImage)
        {
            // Techniques without a branch below, such as TRFMembraneScan, keep empty strings for
            // both image paths and the text.
            image = string.Empty;
            unSupportedImage = string.Empty;
            imageText = string.Empty;

            // Invisible methods get empty details; GetMethods skips those methods anyway.
            if (!mp.IsVisible)
                return;

            if (Equals(mp.Technique, MeasureTech.Absorbance))
            {
                image = @"/SoftMaxPro.ReadersCommon;component/Resources/Icon_ABS.png";
                unSupportedImage = @"/SoftMaxPro.ReadersCommon;component/Resources/Icon_ABS.png";
                imageText = Resources.ParadigmSettingsPaneViewModel_ABS;
            }
            else if (Equals(mp.Technique, MeasureTech.FluorescenceAlphaScreen))
            {
                image = @"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_AlphaScreen.png";
                unSupportedImage = @"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_AlphaScreen.png";
                imageText = Resources.ParadigmSettingsPaneViewModel_SCREEN;

            }
            else if (Equals(mp.Technique, MeasureTech.LuminescenceBRET))
            {
                image = @"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_BRET.png";
                unSupportedImage = @"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_BRET.png";
                imageText = Resources.ParadigmSettingsPaneViewModel_LUM_DUAL;
            }
            else if (Equals(mp.Technique, MeasureTech.FluorescenceDual))
            {
                image = @"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_FDUAL.png";
                unSupportedImage = @"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_FDUAL.png";
                imageText = Resources.ParadigmSettingsPaneViewModel_FL_DUAL;
            }
            else if (Equals(mp.Technique, MeasureTech.FluorescencePolarization) ||
                     Equals(mp.Technique, MeasureTech.FluorescenceIntensity))
            {
                image = @"/SoftMaxPro.ReadersCommon;component/Resources/Icon_FLO.png";
                unSupportedImage = @"/SoftMaxPro.ReadersCommon;component/Resources/Icon_FLO.png";
                imageText = Resources.ParadigmSettingsPaneViewModel_FL;

            }
            else if (Equals(mp.Technique, MeasureTech.FluorescentProtein))
            {
                image = @"/SoftMaxPro.ReadersCommon;component/Resources/Icon_FP.png";
                unSupportedImage = @"/SoftMaxPro.ReadersCommon;component/Resources/Icon_FP.png";
                imageText = Resources.ParadigmSettingsPaneViewModel_FP;
            }
            else if (Equals(mp.Technique, MeasureTech.TRFRET))
            {
                image = @"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_FRET.png";
                unSupportedImage = @"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_FRET.png";
                imageText = Resources.ParadigmSettingsPaneViewModel_FRET;
            }
            else if (Equals(mp.Technique, MeasureTech.Luminescence) ||
                     Equals(mp.Technique, MeasureTech.LuminescenceMono) ||
                     Equals(mp.Technique, MeasureTech.LuminescenceDual))
            {
                // Luminescence is the only technique here with a separate icon for the unsupported
                // state.
                image = @"/SoftMaxPro.ReadersCommon;component/Resources/Icon_LUM.png";
                unSupportedImage = @"/SoftMaxPro.ParadigmPlugIn;component/Resources/UnSupported_Icon_LUM.png";
                imageText = Resources.ParadigmSettingsPaneViewModel_LUM;
            }
            else if (Equals(mp.Technique, MeasureTech.TRFFRET))
            {
                image = @"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_TRFD.png";
                unSupportedImage = @"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_TRFD.png";
                imageText = Resources.ParadigmSettingsPaneViewModel_TR_FRET;
            }
            else if (Equals(mp.Technique, MeasureTech.TimeResolvedFluorescence))
            {
                image = @"/SoftMaxPro.ReadersCommon;component/Resources/Icon_TRF.png";
                unSupportedImage = @"/SoftMaxPro.ReadersCommon;component/Resources/Icon_TRF.png";
                imageText = Resources.ParadigmSettingsPaneViewModel_TRF;
            }
            else if (Equals(mp.Technique, MeasureTech.TRFDual))
            {
                image = @"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_TRFD.png";
                unSupportedImage = @"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_TRFD.png";
                imageText = Resources.ParadigmSettingsPaneViewModel_TRF_DUAL;
            }
        }

        /// <summary>
        /// Returns the internal name and localized text for a read type; MembraneScan and any other
        /// unlisted type get empty strings for both.
        /// </summary>
        protected void GetReadTypeButtonParams(ReadType readType, out string name, out string imageText)
        {
            switch (readType)
            {
                case ReadType.Endpoint:
                    imageText = Resources.ParadigmSettingsPaneViewModel_EndPoint;
                    name = CEndpoint;
                    break;
                case ReadType.Kinetic:
                    imageText = Resources.ParadigmSettingsPaneViewModel_Kinetic;
                    name = CKinetic;
                    break;
                case ReadType.Spectrum:
                    imageText = Resources.ParadigmSettingsPaneViewModel_Spectrum;
                    name = CSpectrum;
                    break;
                case ReadType.WellScan:
                    imageText = Resources.ParadigmSettingsPaneViewModel_WELL_SCAN;
                    name = CWellScan;
                    break;
                default:
                    name = string.Empty;
                    imageText = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// get the technique name
        /// </summary>
        protected virtual string GetTechniqueName(MeasureTech measureTech)
        {
            // FI and FP both display as "Fluorescence", matching the single merged tile from
            // GetMethods; every other technique shows its enum name.
            string result = "Fluorescence";
            if (measureTech != MeasureTech.FluorescenceIntensity && measureTech != MeasureTech.FluorescencePolarization)
                result = measureTech.ToString();
            return result;
        }
        #endregion

        #region ReadType
        /// <summary>
        /// Each read-type factory builds a tile whose selected, unselected and supported images are
        /// the same icon, with a separate unsupported icon, and routes clicks to
        /// OnReadTypeSelected.
        /// </summary>
        protected ReadTypeObject GetEndPointReadTypeObject(string imageText, string name)
        {
            return new ReadTypeObject
                {
                    Image = new BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_EndPoint.png", UriKind.RelativeOrAbsolute)),
                    SupportedImage = new BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_EndPoint.png", UriKind.RelativeOrAbsolute)),
                    UnsupportedImage = new BitmapImage(new Uri(@"/SoftMaxPro.ParadigmPlugIn;component/Resources/UnSupported_Icon_EndPoint.png", UriKind.RelativeOrAbsolute)),
                    UnselectedImage = new BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_EndPoint.png", UriKind.RelativeOrAbsolute)),
                    ReadType = ReadType.Endpoint,
                    Name = name,
                    IsVisible = true,
                    ImageText = imageText,
                    SelectedEvent = OnReadTypeSelected
                };
        }

        protected ReadTypeObject GetKineticReadTypeObject(string imageText, string name)
        {
            return new ReadTypeObject
            {
                Image = new BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_Kinetic.png", UriKind.RelativeOrAbsolute)),
                SupportedImage = new BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_Kinetic.png", UriKind.RelativeOrAbsolute)),
                UnsupportedImage = new BitmapImage(new Uri(@"/SoftMaxPro.ParadigmPlugIn;component/Resources/UnSupported_Icon_Kinetic.png", UriKind.RelativeOrAbsolute)),
                UnselectedImage = new BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_Kinetic.png", UriKind.RelativeOrAbsolute)),
                ReadType = ReadType.Kinetic,
                Name = name,
                IsVisible = true,
                ImageText = imageText,
                SelectedEvent = OnReadTypeSelected
            };
        }

        protected ReadTypeObject GetWellScanReadTypeObject(string imageText, string name)
        {
            return new ReadTypeObject
            {
                Image = new BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_WellScan.png", UriKind.RelativeOrAbsolute)),
                SupportedImage = new BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_WellScan.png", UriKind.RelativeOrAbsolute)),
                UnsupportedImage = new BitmapImage(new Uri(@"/SoftMaxPro.ParadigmPlugIn;component/Resources/UnSupported_Icon_WellScan.png", UriKind.RelativeOrAbsolute)),
                UnselectedImage = new BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_WellScan.png", UriKind.RelativeOrAbsolute)),
                ReadType = ReadType.WellScan,
                Name = name,
                ImageText = imageText,
                IsVisible = true,
                SelectedEvent = OnReadTypeSelected
            };
        }

        protected ReadTypeObject GetSpectrumReadTypeObject(string imageText, string name)
        {
            return new ReadTypeObject
            {
                Image = new BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_Spectrum.png", UriKind.RelativeOrAbsolute)),
                SupportedImage = new BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_Spectrum.png", UriKind.RelativeOrAbsolute)),
                UnsupportedImage = new BitmapImage(new Uri(@"/SoftMaxPro.ParadigmPlugIn;component/Resources/UnSupported_Icon_Spectrum.png", UriKind.RelativeOrAbsolute)),
                UnselectedImage = new BitmapImage(new Uri(@"/SoftMaxPro.ReadersCommon;component/Resources/Icon_Spectrum.png", UriKind.RelativeOrAbsolute)),
                ReadType = ReadType.Spectrum, 
                ImageText = imageText,
                Name = name,
                IsVisible = true,
                SelectedEvent = OnReadTypeSelected
            };
        }
        protected ReadTypeObject GetMembraneScanReadTypeObject(string imageText, string name)
        {
            return new ReadTypeObject
            {
                Image = new BitmapImage(new Uri(@"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_Membrane.png", UriKind.RelativeOrAbsolute)),
                SupportedImage = new BitmapImage(new Uri(@"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_Membrane.png", UriKind.RelativeOrAbsolute)),
                UnsupportedImage = new BitmapImage(new Uri(@"/SoftMaxPro.ParadigmPlugIn;component/Resources/UnSupported_Icon_Membrane.png", UriKind.RelativeOrAbsolute)),
                UnselectedImage = new BitmapImage(new Uri(@"/SoftMaxPro.ParadigmPlugIn;component/Resources/Icon_Membrane.png", UriKind.RelativeOrAbsolute)),
                ReadType = ReadType.MembraneScan,
                ImageText = imageText,
                Name = name,
                IsVisible = true,
                SelectedEvent = OnReadTypeSelected
            };
        }

        

        /// <summary>
        /// Asks the reader model for the detect method of the stored cartridge and technique and
        /// offers the read types it can do, in the order endpoint, kinetic, well scan, membrane
        /// scan, spectrum.
        /// </summary>
        protected virtual Collection<ReadTypeObject> GetReadTypeCollection()
        {
            var readTypes = new Collection<ReadTypeObject>();

            var settings = mSettings as ParadigmSettings;
            // GetReadTypes has already checked the settings class, so the null return is reachable
            // only from derived callers.
            if (settings == null)
                return null;

            // Without a detect method the first supported method is used, so SupportedMethods must
            // then be non-empty.
            IDetectMethod singleDetectMethod = mReaderModel.GetDetectMethod(settings.SelectedCartridge, settings.DetectMethod!=null?settings.DetectMethod.MeasTech:settings.SupportedMethods[0]);
            
            if (singleDetectMethod != null)
            {
                if (singleDetectMethod.CanSingle)
                    readTypes.Add(GetEndPointReadTypeObject(Resources.ParadigmSettingsPaneViewModel_EndPoint, CEndpoint));
                if (singleDetectMethod.CanKinetic)
                    readTypes.Add(GetKineticReadTypeObject(Resources.ParadigmSettingsPaneViewModel_Kinetic, CKinetic));
                // Well scan is offered only for endpoint-type settings (never for cuvettes) and
                // never for fluorescent protein.
                if (singleDetectMethod.CanScan && singleDetectMethod.MeasTech != MeasureTech.FluorescentProtein && mSettings.SettingsType == SettingsType.Endpoint)
                    readTypes.Add(GetWellScanReadTypeObject(Resources.ParadigmSettingsPaneViewModel_WELL_SCAN, CWellScan));
                if (singleDetectMethod.CanMembraneScan)
                    readTypes.Add(GetMembraneScanReadTypeObject(Resources.ParadigmSettingsPaneViewModel_Membrane_Scan, CMembraneScan));
                // MeasType is changed on the returned method object before CanWavelengthScan is
                // read, so this check alters the method as a side effect.
                if ((singleDetectMethod.AllTypes & MeasureTypes.WavelengthScan) != 0)
                    singleDetectMethod.MeasType = MeasureTypes.WavelengthScan;
                if (singleDetectMethod.CanWavelengthScan)
                    readTypes.Add(GetSpectrumReadTypeObject(Resources.ParadigmSettingsPaneViewModel_Spectrum, CSpectrum));
            }
           
            return readTypes;
        }

        /// <summary>
        /// select the read mode (and the corresponding selectedreadtypeobject), 
        /// according to the detectmethod in settings
        /// </summary>
        protected virtual void SelectReadMode()
        {
            // Selects the tile matching the stored technique, then makes sure at least one tile is
            // selected.
            var settings = mSettings as ParadigmSettings;
            if (settings == null)
                return;
            foreach (ReadModeObject readMethodObject in ReadModes)
            {
                var readMode = readMethodObject as ParadigmReadModeObject;
                if (readMode != null && !DetectionMethodUtil.IsSameTechnique(readMode.Method,settings.SelectedMethod))
                    readMethodObject.IsSelected = false;
                else
                {
                    readMethodObject.IsSelected = true;
                    break;
                }
            }
            
            //select the first readmode to solve the initial selection crash problem
            bool hasReadMode = false;
            // This second pass catches the case where no tile matched. ReadModes[0] is safe here
            // because GetReadTypes returns early on an empty list.
            foreach (ReadModeObject readMethodObject in ReadModes)
            {
                if (readMethodObject.IsSelected)
                    hasReadMode = true;
            }
            if (!hasReadMode)
                ReadModes[0].IsSelected = true;
        }

        /// <summary>
        /// Order: build the type tiles, fall back to the first type if the stored one is not
        /// offered, mirror the type into SelectedReadType, select the read mode, then push the
        /// supported modes and types into the settings.
        /// </summary>
        protected void GetReadTypes()
        {
            if (ReadModes == null || ReadModes.Count == 0)
                return;
            var settings = mSettings as ParadigmSettings;
            if (settings == null)
                return;
            ReadTypes = GetReadTypeCollection();

            // For example, stored WellScan with cuvette settings is unsupported and becomes the
            // first tile's type, usually Endpoint. With no tiles the stored type stays.
            if (!IsSelectedReadTypeSupported(Settings.ReadType) && ReadTypes.Count > 0)
                Settings.ReadType = ReadTypes[0].ReadType;

            // Set after the fallback so the view and the settings agree.
            SelectedReadType = Settings.ReadType;

            // Runs after ReadTypes exists, so the supported lists written below include the final
            // type tiles.
            SelectReadMode();
            SetSettingsSupportedReadModes(mSettings as ParadigmSettings);
            SetSettingsSupportedReadTypes(mSettings as ParadigmSettings);
        }

        protected void SetSettingsSupportedReadTypes(ParadigmSettings settings)
        {
            if (settings == null)
                return;
            var readTypes = new Collection<ReadType>();
            foreach (ReadTypeObject readType in ReadTypes)
            {
                readTypes.Add(readType.ReadType);
            }
            settings.SetSupportedReadTypes(readTypes);
        }

        protected void SetSettingsSupportedReadModes(ParadigmSettings settings)
        {
            if (settings == null)
                return;
            var readModes = new Collection<ReadMode>();
            foreach (ReadModeObject readMode in ReadModes)
            {
                readModes.Add(readMode.ReadMode);
            }
            settings.SetSupportedReadModes(readModes);
        }

        /// <summary>
        /// Reports whether a read type is among the current type tiles.
        /// </summary>
        private bool IsSelectedReadTypeSupported(ReadType readType)
        {
            // Cuvette well scans are rejected even when a well-scan tile exists.
            if (Settings.SettingsType == SettingsType.Cuvette && readType == ReadType.WellScan)
                return false;
            return ReadTypes.Any(rto => (rto.ReadType == readType));
        }

        /// <summary>
        /// The switch reads the read type being left, because mSettings.ReadType is overwritten
        /// only after the cleanup. Leaving kinetic resets cycles to 1, leaving well or membrane
        /// scan resets the scan area, and leaving spectrum with WavescalePlateFirst schedules a
        /// read-order reset.
        /// </summary>
        protected void OnReadTypeSelected(object sender, EventArgs e)
        {
            var watchLog = WatchLogHelper.GetWatchLog("ParadigmSettingsPanelViewModel");
            watchLog.Start("OnReadTypeSelected");
            var selectedReadTypeObject = sender as ReadTypeObject;
            if (selectedReadTypeObject == null) return;

            // Set only when leaving spectrum for another type while the order is
            // WavescalePlateFirst; it is applied after the loop.
            bool needSetReadOrder = false;
            foreach (ReadTypeObject readTypeObject in mReadTypes)
            {
                if (readTypeObject.ReadType != selectedReadTypeObject.ReadType)
                    readTypeObject.IsSelected = false;
                else
                {
                    // Reselecting the current type still runs its cleanup: for kinetic, cycles
                    // drop to 1 and SetDetectionMethodReadType raises them back to 2.
                    switch (mSettings.ReadType)
                    {
                        case ReadType.Spectrum:
                            // The type check reads Settings while the cast reads mSettings; both
                            // refer to the settings being edited.
                            if (Settings.MoreSettings is ParadigmMoreSettings && ((ParadigmMoreSettings)mSettings.MoreSettings).ReadOrder == ProcModes.WavescalePlateFirst)
                            {
                                if (readTypeObject.ReadType != mSettings.ReadType)
                                    needSetReadOrder = true;
                            }
                            break;
                        case ReadType.Kinetic:
                            RemoveKineticSettings();
                            break;
                        case ReadType.WellScan:
                            RemoveScanSettings();
                            break;
                        case ReadType.MembraneScan: 
                            RemoveScanSettings();
                            break;
                    }
                    // The detect method's measure type is updated before the new read type is
                    // stored in the settings.
                    SetDetectionMethodReadType(selectedReadTypeObject.ReadType);
                    mSettings.ReadType = selectedReadTypeObject.ReadType;
                }
            }

            watchLog.StopReportAndRestart("readType read");

            SelectedReadType = selectedReadTypeObject.ReadType;

            
            // Pages are rebuilt for the current technique, so time-based pages follow the new read
            // type.
            var settingsParadigm = mSettings as ParadigmSettings;
            if (settingsParadigm != null)
                NavigationObjectList = GetNavigationList(settingsParadigm.SelectedMethod);
            // Bottom-read defaults are applied only to settings not loaded from disk, so a loaded
            // document keeps its stored values. Site tiles are processed before built-in tiles, so
            // a selected built-in tile has the final say.
            if (!((ParadigmSettings)mSettings).IsLoadedFromDisk&&mSettings.SensitivitySettings!=null)
            {
                foreach (CartridgeTypeObject cartridge in Cartridges)
                {
                    if (cartridge.IsSelected)
                    {
                        mSettings.SensitivitySettings.IsReadFromBottomSupported = CanReadFromBottom(cartridge);
                        // Bottom reading defaults to true only when the drawer label is exactly
                        // the bottom-drawer text; top-and-bottom cartridges default to false.
                        mSettings.SensitivitySettings.IsReadFromBottom = cartridge.Drawer == Resources.BottomDrawer;
                    }
                }
                foreach (CartridgeTypeObject cartridge in BuiltInCartridges)
                {
                    if (cartridge.IsSelected)
                    {
                        mSettings.SensitivitySettings.IsReadFromBottomSupported = CanReadFromBottom(cartridge);
                        mSettings.SensitivitySettings.IsReadFromBottom = cartridge.Drawer == Resources.BottomDrawer;
                    }
                }
            }
            // Leaving spectrum resets the read order to WellFirst and then revalidates the timing.
            if (needSetReadOrder)
            {
                ((ParadigmMoreSettings)mSettings.MoreSettings).ReadOrder = ProcModes.WellFirst;
                CheckTimingIsInError();
            }
            watchLog.StopReportAndRestart("cartridges loaded");
            watchLog.Done();
            // Run after all the cleanup, and the summary is refreshed last so it reflects every
            // adjustment made above.
            CheckIfMinKineticIntervalIsLowerThanDefault();
            SettingsSummary = mSettings.GetSettingsParameters();

        }

        /// <summary>
        /// For kinetic settings not loaded from disk, raises the interval when it is below the
        /// minimum the method allows.
        /// </summary>
        private void CheckIfMinKineticIntervalIsLowerThanDefault()
        {
            if (!((ParadigmSettings)mSettings).IsLoadedFromDisk && (mSettings.TimeBasedSettings is ParadigmKineticSettings))
            {
                var settings = mSettings.TimeBasedSettings as ParadigmKineticSettings;
                // Millisecond mode: with a minimum of 250 ms and an interval of 0.1 s, 250 > 100,
                // so the interval becomes exactly 0.25 s.
                if ((settings.AllowMilliSecondsInterval && settings.GetMinimumIntervalInMilliseconds() > (settings.TimeIntervalInSeconds*1000)))
                {
                    settings.TimeIntervalInSeconds = settings.GetMinimumIntervalInMilliseconds()/1000.0;
                    CheckTimingIsInError();
                }
                // Second mode adds a 10% margin: a minimum of 5 s against an interval of 3 s gives
                // 5.5 s. Only one of the two branches can apply, since they test
                // AllowMilliSecondsInterval both ways.
                if (!settings.AllowMilliSecondsInterval && settings.GetMinimumInterval() > settings.TimeIntervalInSeconds)
                {
                    settings.TimeIntervalInSeconds = settings.GetMinimumInterval()*1.1;
                    CheckTimingIsInError();
                }
            }
        }

        /// <summary>
        /// set the measure type of the detection method according to the read type
        /// </summary>
        /// <param name="readType"></param>
        private void SetDetectionMethodReadType(ReadType readType)
        {
            // Does nothing without a detect method.
            var dm = ((ParadigmSettings)mSettings).DetectMethod;
            if (dm == null)
                return;
            switch (readType)
            {
                case ReadType.Endpoint:
                    SetEndpointReadType(dm);
                    // Endpoint reads are a single cycle.
                    dm.Kinetic.NrCycles.Value = 1;
                    break;
                case ReadType.Kinetic:
                    SetEndpointReadType(dm);
                    // Kinetic gets 2 cycles.
                    dm.Kinetic.NrCycles.Value = 2; 
                    break;
                case ReadType.Spectrum:
                    dm.MeasType = MeasureTypes.WavelengthScan;
                    break;
                case ReadType.WellScan:
                    SetEndpointReadType(dm);
                    // Well scans default to a 2 by 2 area only when both axes allow more than one
                    // point; for example maxima of 5 and 5 give 2 and 2, while an X maximum of 1
                    // leaves the area unchanged.
                    if (dm.DetectionArea.X.Max > 1 && dm.DetectionArea.Y.Max > 1)
                        dm.DetectionArea.X.Value = dm.DetectionArea.Y.Value = 2;
                    break;
                case ReadType.MembraneScan:
                    SetEndpointReadType(dm);
                    break;
            }
        }


        /// <summary>
        /// True only when the more-settings object is ParadigmMoreSettings and supports the
        /// optimization dialog; the membrane-scan page list switches that support off.
        /// </summary>
        protected bool IsOptimizerSelectable()
        {
            return mSettings.MoreSettings != null && mSettings.MoreSettings is ParadigmMoreSettings &&
                    ((ParadigmMoreSettings)mSettings.MoreSettings).ShowOptimizationDialogIsSupported; 
        }
        /// <summary>
        /// The argument is the selectability captured before a read-mode change. If it was already
        /// selectable, the user's dialog choice is kept; otherwise both dialog flags are set to the
        /// new selectability, for example turned on when the new method supports it.
        /// </summary>
        protected void SelectOptimizer(bool oldPreReadOptimizer)
        {
            if (oldPreReadOptimizer)
                return;
            ((ParadigmMoreSettings)mSettings.MoreSettings).ShowOptimizationDialog = IsOptimizerSelectable();
            ((ParadigmSettings)mSettings).ShowOptimizationDialog = IsOptimizerSelectable();
        }

        /// <summary>
        /// Methods able to measure absorbance use Absorbance; all others, luminescence included,
        /// use Fluorescence.
        /// </summary>
        private static void SetEndpointReadType(IDetectMethod dm)
        {
            if ((dm.AllTypes & MeasureTypes.Absorbance) != 0)
                dm.MeasType = MeasureTypes.Absorbance;
            else
                dm.MeasType = MeasureTypes.Fluorescence;
        }

        /// <summary>
        /// Returns the scan area to a single point and keeps each axis maximum.
        /// </summary>
        private void RemoveScanSettings()
        {
            IDetectMethod dm = ((ParadigmSettings)mSettings).DetectMethod;
            if (dm == null)
                return;
            try
            {
                // Any exception while resetting the ranges or values is swallowed, so the area can
                // be left partly reset.
                dm.DetectionArea.X.RefreshRange(1, dm.DetectionArea.X.Max);
                dm.DetectionArea.Y.RefreshRange(1, dm.DetectionArea.Y.Max);
                dm.DetectionArea.Y.Value = dm.DetectionArea.X.Value = 1;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Single cycle; does nothing without a detect method.
        /// </summary>
        private void RemoveKineticSettings()
        {
            IDetectMethod dm = ((ParadigmSettings)mSettings).DetectMethod;
            if (dm == null)
                return;
            dm.Kinetic.NrCycles.Value = 1;
        }


        /// <summary>
        /// update the settings according to the selected detect method, and get the read types and navigation list
        /// attention:if the selected readmode is different from readmethod in settings, need to set it,because when read type changed,
        /// the readmethod in settings may changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnReadModeSelected(object sender, EventArgs e)
        {
            // Switches the detect method to the clicked technique, then rebuilds read types,
            // adjusts the optimizer flags and rebuilds the page list.
            var watchLog = WatchLogHelper.GetWatchLog("ParadigmSettingsPanelViewModel");
            watchLog.Start("OnReadModeSelected");
            // Captured before the method changes so SelectOptimizer can tell whether the optimizer
            // was already available.
            var selectedOptimizerMode = IsOptimizerSelectable();
            var selectedReadMode = sender as ParadigmReadModeObject;
            // The foreach casts every tile to ParadigmReadModeObject, so a tile of another class
            // raises InvalidCastException; the sender must also be a ParadigmReadModeObject.
            foreach (ParadigmReadModeObject mode in mReadModes)
            {
                if (mode.Method != selectedReadMode.Method)
                {
                    mode.IsSelected = false;
                }
                else
                {
                    // The method is looked up for the stored cartridge and the clicked technique.
                    IDetectMethod methodToSet = mReaderModel.GetDetectMethod(((ParadigmSettings)mSettings).SelectedCartridge,
                        selectedReadMode.Method);
                    // An equivalent method is kept in place so the user's edits to it survive;
                    // only a different one replaces it.
                    if (!IsSameMethod(methodToSet))
                    {
                        ((ParadigmSettings)mSettings).DetectMethod=methodToSet;
                        // A null lookup clears DetectMethod and skips SetMethod.
                        if (methodToSet != null)
                            ((ParadigmSettings)mSettings).SetMethod(((ParadigmSettings)mSettings).DetectMethod.MeasTech);
                    }
                }
            }
            watchLog.StopReportAndRestart("OnReadModeSelected");

            // Read types are rebuilt for the new method before the optimizer and the page list,
            // which both depend on the settings it updates.
            GetReadTypes();
            SelectOptimizer(selectedOptimizerMode);
            watchLog.StopReportAndRestart("GetReadTypes");

            // The page list is built after SelectOptimizer, so the membrane-scan change to
            // optimizer support shows up only on the next read-mode change.
            NavigationObjectList = GetNavigationList(((ParadigmSettings)mSettings).SelectedMethod, sender as ReadModeObject);
            watchLog.StopReportAndReset("NavigationObjectList");
        }

        /// <summary>
        /// Hook for derived panes; the base version ignores both arguments and uses the settings'
        /// stored technique.
        /// </summary>
        protected virtual Collection<NavigationObject> GetNavigationList(MeasureTech measureTech, ReadModeObject readMode)
        {
            return GetNavigationList(((ParadigmSettings)mSettings).SelectedMethod);
        }

        /// <summary>
        /// Judge whether the DetectMethod in the settings is same with "methodToSet"
        /// </summary>
        private bool IsSameMethod(IDetectMethod methodToSet)
        {
            // Either method being null counts as different, so a method is always assigned when
            // none is set.
            IDetectMethod currentMethod = ((ParadigmSettings)mSettings).DetectMethod;
            if (currentMethod == null)
                return false;
            if (methodToSet == null)
                return false;
            // A different runtime class or measure type makes the methods different.
            if (methodToSet.GetType() != currentMethod.GetType() || (methodToSet.MeasType != currentMethod.MeasType))
                return false;
            // The final test is cartridge dependency between the two methods, cast to
            // DetectionMethodV2.
            return DetectionMethodV2.DependsOnSameCartridges(currentMethod as DetectionMethodV2, methodToSet as DetectionMethodV2);
        }


        #endregion

        #region validate Well Scan parameters

        /// <summary>
        /// Adjust the well scan pattern to the read order
        /// </summary>
        public void CheckWellScanIsInError()
        {
            // Runs only for well scans: it refreshes the well-scan settings, then keeps the
            // serpentine direction consistent with the read order.
            if (SelectedReadType == ReadType.WellScan)
            {
                var settings = mSettings.TimeBasedSettings as ParadigmWellScanSettings;
                var more = mSettings.MoreSettings as ParadigmMoreSettings;

                // Called before the pattern check so the check sees the refreshed pattern.
                settings?.UpdateWellScanSettings();
                if (settings != null && more != null)
                {
                    // SerpentineColumn with PlateWavescaleFirst becomes SerpentineRow, and
                    // SerpentineRow with WellFirst becomes SerpentineColumn; other combinations
                    // are left as they are.
                    if (settings.SelectedPattern == WellScanPattern.SerpentineColumn && more.ReadOrder == ProcModes.PlateWavescaleFirst)
                        settings.SelectedPattern = WellScanPattern.SerpentineRow;
                    else if (settings.SelectedPattern == WellScanPattern.SerpentineRow && more.ReadOrder == ProcModes.WellFirst)
                        settings.SelectedPattern = WellScanPattern.SerpentineColumn;
                }
            }
        }
        #endregion

        #region Help

        /// <summary>
        /// The settings argument is not used; the help lookup receives the pane's own Settings.
        /// </summary>
        public override ParameterSuite GetHelpInformation(string tabType, IMaxlineSettings settings)
        {
            ReaderSettingsTabType type;
            // An unparseable tab name leaves type at the enum's default value, which is then used
            // for the map lookup.
            Enum.TryParse(tabType, out type);
            return GetResourceHelper.GetHelpParameterSuiteForSettingsTab(SoftMaxPro.Readers.ResourceHelper.SettingsTabTypeResourceKeyMap[type],Settings);
        }

        public override string GetHelpTopicID(string topicKey)
        {
            return GetResourceHelper.ContextSensitiveTopicHelperGetString(topicKey);
        }

        public override IResourceHelper GetResourceHelper
        {
            // Created on first access and cached in mResourceHelper.
            get { return mResourceHelper ?? (mResourceHelper = new Utilities.ResourceHelper()); }
        }
        #endregion

        #region Reader capabilities
        /// <summary>
        /// Virtual so derived panes for readers with such a detector can return true.
        /// </summary>
        public virtual bool ReaderHasDedicatedLumiDetector
        {
            get
            {
                return false;//The Paradigm doesn't have a dedicated lumi detector.
            }
        }
        #endregion

        /// <summary>
        /// When kinetic multi-sample reads rule out WavescalePlateFirst and that order is selected,
        /// it falls back to WellFirst if offered, else PlateWavescaleFirst, else the order is left
        /// as it is.
        /// </summary>
        public override void CheckIfMoreSettingsIsInError()
        {
            if (IsReadOrderCompatibleWithCurrentSettings(ProcModes.WavescalePlateFirst))
                return;
            var moreSettings = mSettings.MoreSettings as ParadigmMoreSettings;
            // A compatible order or a non-Paradigm more-settings object is left unchanged.
            if (moreSettings != null && moreSettings.ReadOrder == ProcModes.WavescalePlateFirst)
            {
                if (moreSettings.ReadOrderItems.Values.Contains(ProcModes.WellFirst))
                    moreSettings.ReadOrder = ProcModes.WellFirst;
                else if (moreSettings.ReadOrderItems.Values.Contains(ProcModes.PlateWavescaleFirst))
                    moreSettings.ReadOrder = ProcModes.PlateWavescaleFirst;
            }
        }

        /// <summary>
        /// Only WavescalePlateFirst can be incompatible: a kinetic read with 3 spectral samples
        /// returns false for it, while every other order always returns true.
        /// </summary>
        public bool IsReadOrderCompatibleWithCurrentSettings(ProcModes readOrder)
        {
            return !((readOrder == ProcModes.WavescalePlateFirst) && (Settings.ReadType == ReadType.Kinetic) && (Settings.WavelengthSettings.NumberOfSpectralSamples > 1));
        }
    }
}

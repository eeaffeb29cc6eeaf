/*
 * Backs the reader settings pane by extending the paradigm settings pane with Imaging and Image
 * Analysis read modes, their navigation pages, child view models and readiness checks. The
 * settings being edited (mSettings, exposed as Settings) are swapped between a stashed non-imaging
 * copy in _settingsClone and one prepared copy per imaging read mode in _settingsDictionary as the
 * user changes read mode or cartridge. The image setup, analysis and region-of-interest view
 * models are created lazily from the current settings. They are rebound when the edited settings
 * instance changes and closed when the navigation list resets or the pane is disposed. Instances
 * are built through Generate, which runs InitializeClass after construction and disposes the
 * instance if that fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Apex.Device.Cartridges;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.Utilities;
using SoftMaxPro.Logger;
using SoftMaxPro.MultiModeReadersInterfaces;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.LMBPlugIn.Properties;

using SoftMaxPro.Readers;
using System.Collections.ObjectModel;
using GALRARIX.Utilities;
using Apex.Device;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    /// <summary>
    /// The ViewModel for Pellalin Reader Settings Pane.
    /// </summary>
    public partial class LMBSettingsPaneViewModel : ParadigmSettingsPaneViewModel, ILMBSettingsPaneViewModel
    {
        #region Fields

        /// <summary>
        /// Settings to return to when leaving imaging. Until the first switch into an imaging read
        /// mode or imaging cartridge, this is a copy of the initial settings. After that, it is
        /// whatever settings were being edited at the moment of that switch.
        /// </summary>
        private IMaxlineSettings _settingsClone;
        /// <summary>
        /// Holds one prepared settings copy for each imaging read mode (Imaging and ImageAnalysis),
        /// each forced to end-point white-light imaging. When the pane moves away from the active
        /// imaging mode, that mode's entry is overwritten with the settings that were being edited.
        /// </summary>
        private Dictionary<ReadMode, IMaxlineSettings> _settingsDictionary;
        /// <summary>
        /// True only while base.Initialize runs, so that SetReadModeFromDictionary does nothing
        /// before _settingsDictionary has been built.
        /// </summary>
        private bool _isInitializing;

        /// <summary>
        /// Set once, from the read mode of the settings passed to InitializeClass. While it is
        /// false, OnReadModeSelected ignores the Image Analysis button.
        /// </summary>
        private bool _isImageAnalysisEnabled;
        /// <summary>
        /// Created lazily by ImageAnalysisViewModel and set back to null by CloseAnalysisViewModel,
        /// which also unsubscribes its event handler.
        /// </summary>
        private ParadigmImageAnalysisSettingsViewModel _imageAnalysisViewModel;
        /// <summary>
        /// Created lazily by ImageROISettingsViewModel and set back to null by
        /// CloseImageROIViewModel.
        /// </summary>
        private ParadigmImageAnalysisROISettingsViewModel _imageROISettingsViewModel;
        /// <summary>
        /// The navigation objects are cached on first use, so each rebuilt navigation list reuses
        /// the same instances. The analysis view model is handed ImageAnalysisNavigationObject when
        /// it is constructed.
        /// </summary>
        private NavigationObject _imageAnalysisImageSetupNavigationObject;
        private NavigationObject _imageAnalysisRoiSettingsNavigationObject;
        private NavigationObject _imageAnalysisNavigationObject;
        private NavigationObject _imageAcquisitionSetupNavigationObject;
        /// <summary>
        /// Created lazily by ImageSetupViewModel and disposed and set to null by
        /// CloseImageSetupViewModel.
        /// </summary>
        private ParadigmImageSettingViewModelBase _imageSetupViewModel;
        /// <summary>
        /// Set to true when a cartridge whose display name equals the MiniMax cartridge name is
        /// selected, and to false for any other cartridge. It switches the three section-height
        /// properties between a fixed layout and a flexible one.
        /// </summary>
        private bool _miniMaxIsSelected;

        #endregion
        #region Creation/Initialization

        /// <summary>
        /// Builds a pane and initializes it. On failure, the message and stack trace of the
        /// exception and of each inner exception are logged, and the partly built instance is
        /// disposed. The original exception is then rethrown with `throw;`, which keeps its stack
        /// trace.
        /// </summary>
        internal static LMBSettingsPaneViewModel Generate( ref ILMBSettings settings, IParadigmReaderModel readerModel )
        {
            LMBSettingsPaneViewModel settingsPaneViewModel = new LMBSettingsPaneViewModel( readerModel );

            try
            {
                settingsPaneViewModel.InitializeClass( settings );
            }
            catch ( Exception e )
            {
                SmpLogger.Error( "LMBSettingsPaneViewModel Generate() reporting an exception:" );
                SmpLogger.Error( e.Message );
                SmpLogger.Error( e.StackTrace );
                Exception inner = e.InnerException;
                while ( inner != null )
                {
                    SmpLogger.Error( inner.Message );
                    SmpLogger.Error( inner.StackTrace );
                    inner = inner.InnerException;
                }
                // A failure in Dispose is only logged, so the initialization exception, not the
                // disposal one, is what reaches the caller.
                try
                {
                    settingsPaneViewModel.Dispose();
                }
                catch ( Exception exception )
                {
                    SmpLogger.Error( "LMBSettingsPaneViewModel Dispose() reporting an exception:" );
                    SmpLogger.Error( exception.Message );
                    SmpLogger.Error( exception.StackTrace );
                    inner = exception.InnerException;
                    while ( inner != null )
                    {
                        SmpLogger.Error( inner.Message );
                        SmpLogger.Error( inner.StackTrace );
                        inner = inner.InnerException;
                    }
                }
                throw;
            }

            return settingsPaneViewModel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LMBSettingsPaneViewModel"/> class.
        /// </summary>
        /// <param name="readerModel">The reader model.</param>
        protected LMBSettingsPaneViewModel( IParadigmReaderModel readerModel )
            : base( readerModel )
        {
            // Runs after the base constructor and before any settings are attached, so the
            // temporary image folder is emptied each time a pane is constructed.
            ParadigmImageSetupSettings.ClearTempImageFolder();
        }

        protected void InitializeClass( ILMBSettings settings )
        {
            // Set before base.Initialize, so any read-mode selection handled during initialization
            // already sees the correct IsImageAnalysisEnabled value.
            SetImageAnalysisAvailability( settings );
            // During base.Initialize the read-mode dictionary does not exist yet. The flag makes
            // SetReadModeFromDictionary return early instead of looking up a null dictionary.
            _isInitializing = true;
            base.Initialize( settings );
            _isInitializing = false;
            // Built last, from the same settings object that was passed in, so the stash and both
            // imaging copies start from the caller's values.
            CreateReadModeSettingsDictionary( settings );
        }

        public override void HandleNavigationSelectionChanged()
        {
            // Forwarded only while an imaging read mode is active. Reading ImageAnalysisViewModel
            // creates the view model if it does not exist yet.
            if ( !ReadModeHelper.IsImagingKind( Settings.ReadMode ) ) return;
            ImageAnalysisViewModel?.HandleNavigationSelectionChanged();
        }

        protected override void OnNavigationObjectListReset()
        {
            // Closing drops all three child view models, so the lazy getters later rebuild them
            // from whatever Settings holds at that time.
            CloseImageSetupViewModel();
            CloseAnalysisViewModel();
            CloseImageROIViewModel();
        }

        protected override void OnSettingsInstanceModified( IMaxlineSettings oldSettings )
        {
            // Re-points each child view model at the newly edited settings instance. Each reset is
            // skipped when the new settings are not in an imaging read mode or do not implement
            // IMiniMaxSettings. The getters used inside the resets may create a view model that
            // did not exist before.
            ResetImageSetupSettingsViewModel();
            ResetImageAnalysisSettingsViewModel();
            ResetImageRoiSettingsViewModel();
        }

        private void SetImageAnalysisAvailability( ISMPReaderSettings settings )
        {
            if ( settings == null ) return;
            // True only for Imaging or ImageAnalysis. A null settings argument leaves the flag
            // false.
            _isImageAnalysisEnabled = settings.ReadMode == ReadMode.Imaging || settings.ReadMode == ReadMode.ImageAnalysis;
        }

        public override GridLength SettingsViewSectionHeight
        {
            get
            {
                // Example: a non-MiniMax cartridge gives the first section a fixed 330-pixel
                // height. A MiniMax cartridge gives it an 86-star share, so it grows with the
                // window.
                if ( !_miniMaxIsSelected )
                {
                    return new GridLength( 330);
                }
                return new GridLength( 86.0, GridUnitType.Star );

            }
        }

        public override GridLength SettingsViewSectionMaxHeight
        {
            get
            {
                // The maximum follows the same split: 330 pixels for a non-MiniMax cartridge, and
                // a 2000-pixel cap for MiniMax so the star height can actually expand.
                if ( !_miniMaxIsSelected )
                {
                    return new GridLength( 330);
                }
                return new GridLength( 2000 );
            }
        }

        public override GridLength SettingsViewSection2Height
        {
            get
            {
                // Works in the opposite direction to the first section. The second section takes a
                // 1-star share normally, but shrinks to 1 pixel with MiniMax, leaving nearly all
                // the space to the first section.
                if ( !_miniMaxIsSelected )
                {
                    return new GridLength( 1, GridUnitType.Star );
                }
                return new GridLength( 1);
            }
        }
        private void CreateReadModeSettingsDictionary( ILMBSettings settings )
        {
            // The stash is a copy, not the caller's object. Reader model, detect method and plate
            // info are assigned onto it explicitly below.
            _settingsClone = settings.Clone() as IParadigmSettings;
            IParadigmSettings paradigmSettings = _settingsClone as IParadigmSettings;
            paradigmSettings.SetCurrentReaderModel( settings.GetCurrentReaderModel() );

            paradigmSettings.DetectMethod = settings.DetectMethod;

            if ( _settingsClone is ILMBSettings lmbSettings )
            {
                lmbSettings.PlateInfo = settings.PlateInfo;
            }

            // Rebuilt from scratch, so a repeated call discards earlier entries.
            _settingsDictionary = new Dictionary<ReadMode, IMaxlineSettings>();
            AddImagingModeSettings( settings );
            AddImagingAnalysisModeSettings( settings );
        }

        /// <summary>
        /// Copies the source settings, forces the copy into Imaging mode and stores it. If the copy
        /// cannot be made as IParadigmSettings, no Imaging entry is added.
        /// </summary>
        private void AddImagingModeSettings( IParadigmSettings settingsToClone )
        {
            IParadigmSettings settingToSet = MakeSettingsCopy( settingsToClone );
            // MakeSettingsCopy returns null when Clone does not yield IParadigmSettings. The mode
            // is then simply left out of the dictionary.
            if ( settingToSet == null ) return;

            settingToSet = ApplyImagingMode( settingToSet );
            AddSettingsToDictionary( settingToSet );
        }

        private void AddImagingAnalysisModeSettings( IParadigmSettings settingsToClone )
        {
            IParadigmSettings settingToSet = MakeSettingsCopy( settingsToClone );
            if ( settingToSet == null ) return;

            settingToSet = ApplyImagingAnalysisMode( settingToSet );
            AddSettingsToDictionary( settingToSet );
        }

        /// <summary>
        /// Clones the settings and explicitly carries over the current reader model and, when both
        /// sides are ILMBSettings, the plate info. The result is null when the clone is not
        /// IParadigmSettings.
        /// </summary>
        private static IParadigmSettings MakeSettingsCopy( IParadigmSettings settingsToClone )
        {
            IParadigmSettings settingToSet = settingsToClone.Clone() as IParadigmSettings;
            if ( settingToSet == null ) return null;

            var model = settingsToClone.GetCurrentReaderModel();
            settingToSet.SetCurrentReaderModel( model );

            if ( settingToSet is ILMBSettings settingPlateSetting && settingsToClone is ILMBSettings iLmbSettings )
            {
                settingPlateSetting.PlateInfo = iLmbSettings.PlateInfo;
            }

            return settingToSet;
        }

        private void AddSettingsToDictionary( IParadigmSettings settingToSet )
        {
            // For filter-max reader settings, the supported read types are narrowed to Endpoint
            // and the supported read modes to the copy's own mode. The stored copy therefore
            // offers only end-point reads in that single mode.
            if ( settingToSet is ParadigmFilterMaxReaderSetting setting )
            {
                setting.SetSupportedReadTypes( new Collection<ReadType> { ReadType.Endpoint } );
                setting.SetSupportedReadModes( new Collection<ReadMode> { settingToSet.ReadMode } );
            }

            // Entries are keyed by ReadMode, so only one copy per read mode is kept.
            if ( _settingsDictionary.ContainsKey( settingToSet.ReadMode ) )
            {
                _settingsDictionary[settingToSet.ReadMode] = settingToSet;
            }

            _settingsDictionary.Add( settingToSet.ReadMode, settingToSet );
        }

        /// <summary>
        /// Forces the copy into Imaging end-point mode. The detect method is looked up again from
        /// the reader model for the Pellalin cartridge and the newly set method. Without a reader
        /// model, the detect method stays the one copied in.
        /// </summary>
        private static IParadigmSettings ApplyImagingMode( IParadigmSettings settingsToSet )
        {
            settingsToSet.SetMethod( MeasureTech.WhiteLightImaging );
            settingsToSet.ReadMode = ReadMode.Imaging;
            settingsToSet.ReadType = ReadType.Endpoint;

            if ( settingsToSet.GetCurrentReaderModel() != null )
            {
                settingsToSet.DetectMethod = settingsToSet.GetCurrentReaderModel().GetDetectMethod( Resources.PellalinCartridgeInternalName, settingsToSet.SelectedMethod );
            }
            return settingsToSet;
        }
        /// <summary>
        /// Identical to ApplyImagingMode except for the read mode. Both set WhiteLightImaging and
        /// look up the detect method for the same cartridge name, so among the fields set here the
        /// two dictionary entries differ only in ReadMode. Without a reader model, the copied
        /// detect method is kept.
        /// </summary>
        private static IParadigmSettings ApplyImagingAnalysisMode( IParadigmSettings settingsToSet )
        {
            settingsToSet.SetMethod( MeasureTech.WhiteLightImaging );
            settingsToSet.ReadMode = ReadMode.ImageAnalysis;
            settingsToSet.ReadType = ReadType.Endpoint;

            if ( settingsToSet.GetCurrentReaderModel() != null )
            {
                settingsToSet.DetectMethod = settingsToSet.GetCurrentReaderModel().GetDetectMethod( Resources.PellalinCartridgeInternalName, settingsToSet.SelectedMethod );
            }
            return settingsToSet;
        }
        #endregion

        #region Read Tab

        protected override Collection<NavigationObject> GetNavigationList( MeasureTech readMode )
        {
            Collection<NavigationObject> navigationObjects;

            // WhiteLightImaging and Injecting get this class's own page lists; every other
            // technique uses the base list.
            switch ( readMode )
            {
                case MeasureTech.WhiteLightImaging:
                    navigationObjects = GetImagingNavigationList();
                    break;

                case MeasureTech.Injecting:
                    navigationObjects = GetIjectingNavigationList();
                    break;

                default:
                    navigationObjects = base.GetNavigationList( readMode );
                    break;
            }

            return navigationObjects;
        }

        protected override void OnReadModeSelected( object sender, EventArgs e )
        {
            // Handles only ReadModeObject senders here. Any other sender falls straight through to
            // the base handler.
            if ( sender is ReadModeObject readModeObject ) //Check for image Analysis.
            {
                // The Image Analysis button is ignored completely, with no base call, when the
                // pane was opened outside an imaging mode.
                if ( readModeObject.ReadMode == ReadMode.ImageAnalysis && !IsImageAnalysisEnabled ) return;

                // Swaps the edited settings first, so that mSettings below refers to the stored
                // copy for the chosen mode.
                SetReadModeFromDictionary( readModeObject );


                // The Image Analysis path handles the selection itself and returns without calling
                // base.OnReadModeSelected. It deselects buttons whose method differs from the
                // chosen one, refreshes read types and installs the analysis navigation list.
                if ( readModeObject.ReadMode == ReadMode.ImageAnalysis ) //For Image Analysis
                {
                    mSettings.ReadMode = ReadMode.ImageAnalysis;                                       
                    var readModeObj = sender as ParadigmReadModeObject;

                    // The foreach casts each element to ParadigmReadModeObject, so every entry in
                    // mReadModes must be of that type or an InvalidCastException is thrown.
                    foreach ( ParadigmReadModeObject readMode in mReadModes )                    
                    {
                        if ( readMode.Method != readModeObj.Method )
                        {
                            readMode.IsSelected = false;
                        }
                    }
                    // Runs after ReadMode has been set to ImageAnalysis, so GetReadTypeCollection
                    // offers only the Endpoint button.
                    GetReadTypes();

                    // Passing the read-mode object routes the two-argument override to
                    // GetImagingAnalysisNavigationList.
                    NavigationObjectList = GetNavigationList( ( mSettings as ParadigmSettings ).SelectedMethod, readModeObject );

                    return;
                }

                // For Imaging, the read mode is set on the settings before the base handler
                // processes the selection.
                if ( ReadModeHelper.IsImagingKind( readModeObject.ReadMode ) )
                {
                    mSettings.ReadMode = readModeObject.ReadMode;
                }
            }

             base.OnReadModeSelected( sender, e );
        }

        /// <summary>
        /// Does nothing during initialization, when the mode is unchanged, when the target mode is
        /// not an imaging mode, or when no stored copy exists. Otherwise the outgoing settings are
        /// saved and the stored copy becomes the edited one. Example: while editing Fluorescence,
        /// choosing Imaging stashes the Fluorescence settings in _settingsClone and edits the
        /// Imaging copy. Choosing Image Analysis next writes the edited Imaging copy back under
        /// Imaging and edits the ImageAnalysis copy.
        /// </summary>
        private void SetReadModeFromDictionary( ReadModeObject readModeObject )
        {
            if ( _isInitializing ) return;
            if ( mSettings.ReadMode == readModeObject.ReadMode ) return;

            if ( ReadModeHelper.IsImagingKind( readModeObject.ReadMode ) )
            {
                IMaxlineSettings settingInStore;
                _settingsDictionary.TryGetValue( readModeObject.ReadMode, out settingInStore );

                if ( settingInStore == null )
                {
                    return;
                }

                // Non-imaging settings go to the stash, because the dictionary holds only imaging
                // modes. Imaging settings go back under their own key, so edits survive a later
                // return to that mode.
                if ( !ReadModeHelper.IsImagingKind( mSettings.ReadMode ) )
                {
                    _settingsClone = mSettings;
                }
                else
                {
                    _settingsDictionary[mSettings.ReadMode] = mSettings;
                }

                SetSettingsToBeEdited( settingInStore );
            }
        }

        /// <summary>
        /// Imaging buttons are matched on exact ReadMode, and other buttons on technique via
        /// IsSameTechnique. More than one button can end up selected; the first button is the
        /// fallback when none matches.
        /// </summary>
        protected override void SelectReadMode()
        {
            var setting = mSettings as ParadigmSettings;
            if ( setting == null ) return;

            bool readModeSelected = false;

            foreach ( ReadModeObject readMode in ReadModes )
            {
                if ( ReadModeHelper.IsImagingKind( readMode.ReadMode ) ) //Imaging.
                {
                    if ( readMode.ReadMode == setting.ReadMode )
                    {
                        readMode.IsSelected = true;
                        readModeSelected = true;
                    }
                    else
                    {
                        readMode.IsSelected = false;
                    }
                }
                else // Fluorescence, Luminescence.
                {
                    // A non-imaging button that is not a ParadigmReadModeObject has no method to
                    // compare, so it falls into the else branch and is selected.
                    var modeController = readMode as ParadigmReadModeObject;
                    if ( modeController != null && !IsSameTechnique( modeController.Method, setting.SelectedMethod ) )
                    {
                        readMode.IsSelected = false;
                    }
                    else
                    {
                        readMode.IsSelected = true;
                        readModeSelected = true;
                    }
                }
            }
            // Example: settings in a mode that no button represents leave every button deselected,
            // so ReadModes[0] is selected. An empty list selects nothing.
            if ( !readModeSelected && ReadModes.Count > 0 )
            {
                ReadModes[0].IsSelected = true;
            }
        }

        /// <summary>
        /// If read mode is analysis then image analysis nav list should be returned.
        /// </summary>
        protected override Collection<NavigationObject> GetNavigationList( MeasureTech measureTech, ReadModeObject readModeObject )
        {
            // A null read-mode object always takes the base path.
            if ( readModeObject != null && readModeObject.ReadMode == ReadMode.ImageAnalysis ) return GetImagingAnalysisNavigationList();

            return base.GetNavigationList( measureTech, readModeObject );
        }

        #endregion

        private void ResetImageSetupSettingsViewModel()
        {
            // Reading ImageSetupViewModel in the check below creates the view model if it does not
            // exist, so after the mode check the reset also acts as a first-time initialization.
            if ( !ReadModeHelper.IsImagingKind( Settings.ReadMode ) ) return;

            if ( ImageSetupViewModel != null )
            {
                var settings = Settings as IMiniMaxSettings;
                if ( settings != null )
                {
                    ImageSetupViewModel.AssignSettingsModelAndInitialize( settings );
                }
            }
        }

        private void ResetImageAnalysisSettingsViewModel()
        {
            if ( !ReadModeHelper.IsImagingKind( Settings.ReadMode ) ) return;

            if ( ImageAnalysisViewModel != null )
            {
                var settings = Settings as IMiniMaxSettings;
                if ( settings != null )
                {
                    ImageAnalysisViewModel.AssignSettingsModelAndInitialize( settings );
                }
            }
        }

        private void ResetImageRoiSettingsViewModel()
        {
            // Rebinds the region-of-interest view model and then copies its ROI into the analysis
            // view model. Both steps are skipped outside imaging modes.
            if ( !ReadModeHelper.IsImagingKind( Settings.ReadMode ) ) return;

            if ( ImageROISettingsViewModel != null )
            {
                var settings = Settings as IMiniMaxSettings;
                if ( settings != null )
                {
                    ImageROISettingsViewModel.AssignSettingsModelAndInitialize( settings );
                }
            }
            // Runs after any rebind, so the analysis page shows the ROI from the freshly
            // initialized region page.
            SyncRoiInImageAnalysisViewModel();
        }

        #region Imaging Read Mode

        /// <summary>
        /// The image acquisition setup page. The same cached instance is placed in the imaging
        /// navigation list, is used to check the UI error state, and has its display name used as
        /// the error tab id.
        /// </summary>
        NavigationObject ImageAcquistionSetupNavigationObject
        {
            get
            {
                return _imageAcquisitionSetupNavigationObject ??
                       (_imageAcquisitionSetupNavigationObject =
                           new NavigationObject
                           {
                               DisplayName = Resources.ImageSetupHeader,
                               Tag = typeof( ParadigmImageSetupSettingsUI )
                           });
            }
        }

        /// <summary>
        /// The image setup page used in the Image Analysis list. It uses a different UI type from
        /// the acquisition setup page of the Imaging list.
        /// </summary>
        public NavigationObject ImageAnalysisImageSetupNavigationObject
        {
            get
            {
                return _imageAnalysisImageSetupNavigationObject ??
                       (_imageAnalysisImageSetupNavigationObject =
                           new NavigationObject
                           {
                               DisplayName = PellalinAnalysisImageSetupSettingsUI.TitleText,
                               Tag = typeof( PellalinAnalysisImageSetupSettingsUI )
                           });
            }
        }

        public NavigationObject ImageAnalysisRoiSettingsNavigationObject
        {
            get
            {
                return _imageAnalysisRoiSettingsNavigationObject ??
                       (_imageAnalysisRoiSettingsNavigationObject =
                           new NavigationObject
                           {
                               DisplayName = Resources.RegionOfInterestTabLabel,
                               Tag = typeof( ParadigmMoreAnalysisSettingsUI )
                           });
            }
        }
        public NavigationObject ImageAnalysisNavigationObject
        {
            get
            {
                return _imageAnalysisNavigationObject ??
                       ( _imageAnalysisNavigationObject =
                           new NavigationObject
                           {
                               DisplayName = Resources.ImageAnalysisHeader,
                               Tag = typeof( ParadigmImageAnalysisSettingsUI )
                           } );
            }
        }

        public bool IsImageAnalysisEnabled { get { return _isImageAnalysisEnabled; } }

        /// <summary>
        /// Cartridges whose name starts with "IMG-PELLALIN" (case-insensitive) offer only the Imaging
        /// and Image Analysis buttons. Null factory results are skipped.
        /// </summary>
        protected override Collection<ReadModeObject> GetMethods( string cartridgeName )
        {
            // The prefix match ignores case. Every other cartridge name gets the base read-mode
            // buttons.
            if ( cartridgeName.StartsWith( "IMG-PELLALIN", StringComparison.OrdinalIgnoreCase ) )
            {
                var readModes = new Collection<ReadModeObject>();

                ParadigmReadModeObject controller = GetImagingReadObject();
                // If a factory returns null, that button is skipped, so the list can hold zero,
                // one or two entries.
                if ( controller != null ) readModes.Add( controller );

                controller = GetImageAnalysisReadObject();
                if ( controller != null ) readModes.Add( controller );

                return readModes;
            }

            return base.GetMethods( cartridgeName );
        }

        private Collection<NavigationObject> GetIjectingNavigationList()
        {
            // Injecting uses four pages: wavelength, plate, read area and automix. The wavelength
            // page uses a fixed tune-luminescence UI type instead of asking the wavelength
            // settings for one.
            return new Collection<NavigationObject>
            {
                new NavigationObject
                {
                    DisplayName = mSettings.WavelengthSettings.DisplayName,
                    Tag = typeof(global::SoftMaxPro.ParadigmPlugIn.SettingsUI.ParadigmTuneLumiWavelengthSettingsUI)
                },
                new NavigationObject
                {
                    DisplayName = mSettings.Plate.DisplayName,
                    Tag = GetUIClassType( mSettings.Plate )
                },
                new NavigationObject
                {
                    DisplayName = mSettings.ReadAreaSettings.DisplayName,
                    Tag = mSettings.ReadAreaSettings.GetUIClassType()
                },
                new NavigationObject
                {
                    DisplayName = mSettings.AutomixSettings.DisplayName,
                    Tag = GetUIClassType(mSettings.AutomixSettings)
                }
            };
        }

        private Collection<NavigationObject> GetImagingNavigationList()
        {
            // Every imaging list starts with wavelength, plate and read area pages, whose UI types
            // come from the settings objects.
            Collection<NavigationObject> imagingNavigationObjects = new Collection<NavigationObject>
            {
                new NavigationObject
                {
                    DisplayName = mSettings.WavelengthSettings.DisplayName,
                    Tag = mSettings.WavelengthSettings.GetUIClassType()
                },
                new NavigationObject
                {
                    DisplayName = mSettings.Plate.DisplayName,
                    Tag = GetUIClassType( mSettings.Plate )
                },

                new NavigationObject
                {
                    DisplayName = mSettings.ReadAreaSettings.DisplayName,
                    Tag = mSettings.ReadAreaSettings.GetUIClassType()
                }
            };

            // The well-area, acquisition setup, analysis and ROI pages are added only when the
            // settings implement IMiniMaxSettings. Otherwise the list stays at three pages.
            var mMSettings = mSettings as IMiniMaxSettings;
            if ( mMSettings != null )
            {
                imagingNavigationObjects.Add( new NavigationObject
                {
                    DisplayName = mMSettings.ImagingWellAreaSettings.DisplayName,
                    Tag = mMSettings.ImagingWellAreaSettings.GetUIClassType()
                } );

                // Cached instances are reused, so the object passed later to
                // IsUserInterfaceInErrorState is the same one that sits in this list.
                imagingNavigationObjects.Add( ImageAcquistionSetupNavigationObject );
                imagingNavigationObjects.Add( ImageAnalysisNavigationObject );
                imagingNavigationObjects.Add( ImageAnalysisRoiSettingsNavigationObject);

            }
            return imagingNavigationObjects;
        }

        /// <summary>
        /// Returns the Image Analysis Read mode Nav List.
        /// </summary>
        /// <returns></returns>
        private Collection<NavigationObject> GetImagingAnalysisNavigationList()
        {
            // Image Analysis offers only these three pages; the wavelength, plate and read area
            // pages are not included.
            return new Collection<NavigationObject>
            {

                ImageAnalysisImageSetupNavigationObject,
                ImageAnalysisNavigationObject,
                ImageAnalysisRoiSettingsNavigationObject
            };
        }

        protected override void GetReadModeViewDetails( MethodProvider mp, out string imageText, out string image, out string unSupportedImage )
        {
            MeasureTech measureTech = mp.Technique;

            // Only WhiteLightImaging gets the imaging icon and text. All other techniques use the
            // base details.
            switch ( measureTech )
            {
                case MeasureTech.WhiteLightImaging:
                    GetImagingViewDetails( out imageText, out image, out unSupportedImage );
                    break;

                default:
                    base.GetReadModeViewDetails( mp, out imageText, out image, out unSupportedImage );
                    break;
            }
        }

        private static void GetImageAnalysisViewDetails( out string imageText, out string image, out string unSupportedImage )
        {
            image = "/SoftMaxPro.LMBPlugin;component/Resources/Icon_ImageAnalysis.png";
            unSupportedImage = "/SoftMaxPro.LMBPlugin;component/Resources/Icon_ImageAnalysisDisabled.png";
            imageText = Resources.Settings_ReadModeImageAnalysisText;
        }

        private static void GetImagingViewDetails( out string imageText, out string image, out string unSupportedImage )
        {
            image = "/SoftMaxPro.LMBPlugin;component/Resources/Icon_Imaging.png";
            // The same icon path is given for both the supported and the unsupported state, so the
            // imaging button looks the same either way.
            unSupportedImage = "/SoftMaxPro.LMBPlugin;component/Resources/Icon_Imaging.png";
            imageText = global::SoftMaxPro.ParadigmPlugIn.Properties.Resources.ParadigmSettingsPaneViewModel_IMAGING;
        }

        protected override string GetTechniqueName( MeasureTech measureTech )
        {
            switch ( measureTech )
            {
                case MeasureTech.WhiteLightImaging:
                    // An empty name is returned for imaging, so no technique label is shown for
                    // that button.
                    return string.Empty;
                default:
                    return base.GetTechniqueName( measureTech );
            }
        }

        protected override Collection<ReadTypeObject> GetReadTypeCollection()
        {
            // With ImageAnalysis, a single Endpoint button is built. Every other mode, or a null
            // mSettings, gets the base collection.
            if ( mSettings != null && mSettings.ReadMode == ReadMode.ImageAnalysis )
            {
                string endPointContentId;
                string endPointTitle;

                GetReadTypeButtonParams( ReadType.Endpoint, out endPointTitle, out endPointContentId );

                var endPoint = GetEndPointReadTypeObject( endPointContentId, endPointTitle );

                var readTypeCollection = new Collection<ReadTypeObject>();

                readTypeCollection.Add( endPoint );

                return readTypeCollection;
            }

            return base.GetReadTypeCollection();
        }

        protected override string GetCartridgeDisplayName( string cartridgeAliasName )
        {
            // Matches the same case-insensitive prefix as GetMethods. The returned display name is
            // the one OnCartridgeSelected compares against to choose the MiniMax window layout, so
            // the two must stay in sync.
            if ( cartridgeAliasName.StartsWith( "IMG-PELLALIN",
                StringComparison.OrdinalIgnoreCase ) )
            {
                return global::SoftMaxPro.ParadigmPlugIn.Properties.Resources.MiniMaxCartridgeDisplayName;
            }

            return base.GetCartridgeDisplayName( cartridgeAliasName );
        }

        #endregion

        public override GALRARIX.Utilities.ParameterSuite GetHelpInformation( string tabType, IMaxlineSettings settings )
        {
            LmbReaderSettingsTabType enumTabType;

            // The plug-in's own tab types are tried first. Enum.TryParse also accepts numeric
            // strings, so a number resolves to whichever member has that value.
            bool result = Enum.TryParse<LmbReaderSettingsTabType>( tabType, out enumTabType );

            if ( result )
            {
                return new ResourceHelper().GetHelpParameterSuiteForSettingsTab( enumTabType, Settings );
            }

            ReaderSettingsTabType readerSettingsTabType;

            if ( !Enum.TryParse( tabType, out readerSettingsTabType ) )
            {
                // A tab name that matches neither enum falls back to the ReadArea help topic.
                readerSettingsTabType = ReaderSettingsTabType.ReadArea;
            }

            return GetResourceHelper.GetHelpParameterSuiteForSettingsTab( global::SoftMaxPro.Readers.ResourceHelper.SettingsTabTypeResourceKeyMap[readerSettingsTabType], Settings );
        }

        public override string GetHelpTopicID( string topicKey )
        {
            // Topic ids are resolved through the lazily created ResourceHelper.
            return GetResourceHelper.ContextSensitiveTopicHelperGetString( topicKey );
        }

        public override IResourceHelper GetResourceHelper
        {
            // Created on first access and cached in mResourceHelper for later calls.
            get { return mResourceHelper ?? (mResourceHelper = new ResourceHelper()); }
        }

        public override bool ReaderHasDedicatedLumiDetector
        {
            // Depends only on the reader model's second PMT being installed.
            get { return mReaderModel.IsPMT2Installed(); }
        }

        public IMiniMaxSettings MiniMaxSettings
        {
            // Null when the edited settings do not implement IMiniMaxSettings.
            get { return Settings as IMiniMaxSettings; }
        }

        /// <summary>
        /// Determines if a Pellalin transmitted light cartridge is currently loaded into the instrument.
        /// </summary>
        public bool PellalinTransmittedLightCartridgeInstalled
        {
            get
            {
                // A physically installed cartridge wins regardless of the simulation state.
                if (mReaderModel.IsTopDrawerCartridgeInstalled(LmbConfig.PellalinTransmittedLightCartridge)) return true;

                var settings = Settings as ILMBSettings;
                if (settings != null)
                {
                    // With simulated settings or an offline reader, presence comes from a stored
                    // plug-in setting. Online, non-simulated readers without the cartridge, and
                    // settings that are not ILMBSettings, report false.
                    if (settings.IsSimulated || !mReaderModel.IsOnline())
                    {
                        return LMBPlugInSettings.Default.TransmittedLightPresentInSimulation;
                    }
                }

                return false;
            }
        }

        internal ParadigmImageSettingViewModelBase ImageSetupViewModel
        {
            get
            {
                // Generated from the settings current at first access. After
                // CloseImageSetupViewModel, the next access builds a new one from the then-current
                // settings.
                if ( _imageSetupViewModel == null )
                {
                    _imageSetupViewModel = ParadigmImageSettingViewModel.Generate(Settings as IMiniMaxSettings);
                }

                return _imageSetupViewModel;
            }
        }

        public ParadigmImageAnalysisSettingsViewModel ImageAnalysisViewModel
        {
            get
            {
                if ( _imageAnalysisViewModel == null )
                {
                    _imageAnalysisViewModel = new ParadigmImageAnalysisSettingsViewModel( Settings as IMiniMaxSettings, ImageAnalysisNavigationObject );
                    // Subscribed once at creation and unsubscribed in CloseAnalysisViewModel
                    // before the view model is dropped.
                    _imageAnalysisViewModel.SettingsModifiedEvent += HandleAnalysisSettingsModifiedEvent;
                }

                // Refreshed on every access, so the parent window follows SettingsUi. The `as`
                // cast yields null when SettingsUi is not a Window.
                _imageAnalysisViewModel.SetParentWindow(SettingsUi as Window);
                return _imageAnalysisViewModel;
            }
        }

        internal ParadigmImageAnalysisROISettingsViewModel ImageROISettingsViewModel
        {
            get
            {
                if ( _imageROISettingsViewModel == null )
                {
                    // Built by a factory from the settings current at first access. Its
                    // modification event keeps the analysis view model's ROI in sync.
                    _imageROISettingsViewModel = ROIViewModelFactory.Generate( Settings as IMiniMaxSettings );

                    _imageROISettingsViewModel.SettingsModifiedEvent += HandleImageRoiSettingsModifiedEvent;
                }

                return _imageROISettingsViewModel;
            }
        }

        private void HandleAnalysisSettingsModifiedEvent( object sender, EventArgs eventArgs )
        {
            // A change to the analysis settings rebinds the region page to the current settings,
            // creating it if needed, and then refreshes the settings summary.
            ImageROISettingsViewModel.AssignSettingsModelAndInitialize( Settings );
            RefreshSettingsSummary();
        }

        private static bool IsImagingKind( CartridgeTypeObject cartridge )
        {
            // Four cartridge types count as imaging cartridges. Their selection swaps the edited
            // settings in OnCartridgeSelected.
            switch ( cartridge.CartridgeType )
            {
                case CartridgeType.ImageEm:
                case CartridgeType.ImagingPellalin:
                case CartridgeType.ImagedOnTop:
                case CartridgeType.PellalinOnTop:
                    return true;

                default:
                    return false;
            }
        }

        protected override void OnCartridgeSelected( object sender, EventArgs e )
        {
            CartridgeTypeObject cartridge = sender as CartridgeTypeObject;

            // Settings are swapped only when a different cartridge replaces one that is already
            // selected. A first selection or reselecting the same cartridge leaves the settings
            // alone.
            if ( SelectedCartridge != null && SelectedCartridge != cartridge )
            {
                // On leaving an imaging cartridge, the edited settings are saved under their read
                // mode and the stashed settings are restored.
                if ( IsImagingKind( SelectedCartridge ) )
                {
                    _settingsDictionary[mSettings.ReadMode] = mSettings;
                    SetSettingsToBeEdited( _settingsClone );
                }
                // On entering an imaging cartridge, the edited settings are stashed and the
                // prepared Imaging copy is loaded, so a new imaging cartridge always starts in
                // Imaging mode.
                if ( IsImagingKind( cartridge ) )
                {
                    _settingsClone = mSettings;
                    SetSettingsToBeEdited( _settingsDictionary[ReadMode.Imaging] );
                }
            }

            base.OnCartridgeSelected( sender, e );
            // Compared against the display name returned by GetCartridgeDisplayName for the
            // prefix, so MiniMax is detected by that resource text.
            if ( cartridge != null && cartridge.DisplayName.Equals( global::SoftMaxPro.ParadigmPlugIn.Properties.Resources.MiniMaxCartridgeDisplayName ) )
            {
                WindowMaxHeight = SystemParameters.PrimaryScreenHeight;
                WindowMaxWidth = SystemParameters.PrimaryScreenWidth;
                // Example on a 1920×1080 screen: width = min(1450, 1870) = 1450 and height =
                // min(1175, 980) = 980. Left = max(0, 960 − 725 − 50) = 185, and top = max(0, 540
                // − 490 − 100) = 0 after clamping −50.
                WindowWidth = Math.Min( 1450, SystemParameters.PrimaryScreenWidth - 50 );

                WindowHeight = Math.Min( 1175, SystemParameters.PrimaryScreenHeight - 100 );

                WindowLeft = Math.Max( 0,
                                       SystemParameters.PrimaryScreenWidth / 2 -
                                       WindowWidth / 2 - 50 );

                WindowTop = Math.Max( 0,
                                       SystemParameters.PrimaryScreenHeight / 2 -
                                       WindowHeight / 2 - 100 );
               

                _miniMaxIsSelected = true;
            }
            else
            {
                // Any other cartridge goes back to the helper's standard window size and position.
                SettingsWindowHelper.SetWindowSizeAndPosition( this, true );
                _miniMaxIsSelected = false;
            }
            // Raised for all three properties, because their getters depend on _miniMaxIsSelected,
            // which has just changed.
            OnPropertyChanged( "SettingsViewSectionHeight" );
            OnPropertyChanged("SettingsViewSectionMaxHeight");
            OnPropertyChanged("SettingsViewSection2Height");
        }

        /// <summary>
        /// Works like SelectReadMode but differs in two cases. When the settings are not
        /// ParadigmSettings, the first button is selected. A non-imaging button that is not a
        /// ParadigmReadModeObject is deselected instead of selected.
        /// </summary>
        protected override void SetReadMode()
        {
            var setting = mSettings as ParadigmSettings;
            if ( setting == null )
            {
                if ( ReadModes.Count > 0 )
                {
                    ReadModes[0].IsSelected = true;    
                }
                return;
            }

            bool readModeSelected = false;

            foreach ( ReadModeObject readModeObject in ReadModes )
            {
                ParadigmReadModeObject paradigmReadModeObject = readModeObject as ParadigmReadModeObject;

                if ( ReadModeHelper.IsImagingKind( readModeObject.ReadMode ) ) //Imaging.
                {
                    if ( readModeObject.ReadMode != setting.ReadMode )
                    {
                        readModeObject.IsSelected = false;
                    }
                    else
                    {
                        readModeObject.IsSelected = true;
                        readModeSelected = true;
                    }
                }
                else if ( paradigmReadModeObject != null && IsSameTechnique( paradigmReadModeObject.Method, setting.SelectedMethod ) ) // Fluorescence, Luminescence.
                {
                    readModeObject.IsSelected = true;
                    readModeSelected = true;
                }
                else
                {
                    readModeObject.IsSelected = false;
                }
            }

            if ( readModeSelected )
            {
                return;
            }

            if ( ReadModes.Count > 0 )
            {
                ReadModes[0].IsSelected = true;
            }
        }

        public override string GetDrawerLabel( CartridgeType cartridgeType, CartridgeLevel cartridgeLevel )
        {
            // Returns an empty label for every cartridge type and level.
            return string.Empty;
        }

        public override Type GetUIClassType( IDisplayableSetting type )
        {
            // The base lookup is tried first; the plug-in's own UI namespace is only a fallback.
            Type uiClassType = base.GetUIClassType( type );

            if ( uiClassType != null )
            {
                return uiClassType;
            }
            string uiType = "SoftMaxPro.LMBPlugIn.SettingsUI." + type.GetUIClassType().Name;
            // Example: a settings UI class named PlateSettings resolves
            // "SoftMaxPro.LMBPlugIn.SettingsUI.PlateSettingsUI", while PlateSettingsUI is used
            // unchanged. Type.GetType returns null when the name is not found in the calling
            // assembly or the core library.
            uiClassType = Type.GetType( uiType + ( uiType.EndsWith( "UI", StringComparison.OrdinalIgnoreCase ) ? string.Empty : "UI" ) );

            return uiClassType;
        }

        /// <summary>
        /// Settings whose wavelength settings are not the imaging kind fail with an empty message.
        /// Imaging fails when transmitted light is selected without the cartridge; Image Analysis
        /// passes; any other mode fails.
        /// </summary>
        private bool IsImagingCartridgesInstalledForCurrentOperation(out string infoMessage )
        {
            infoMessage = string.Empty;

            var imagingWellAreaSettings = Settings.WavelengthSettings as ParadigmImagingWavelengthSettings;

            if ( imagingWellAreaSettings == null ) return false;

            if ( Settings.ReadMode == ReadMode.Imaging )
            {
                if ( !PellalinTransmittedLightCartridgeInstalled && imagingWellAreaSettings.IsTransmittedLightSelected )
                {
                    infoMessage = global::SoftMaxPro.LMBPlugIn.Properties.Resources.TransmittedLightSwitchedWarningLabel;
                    return false;
                }
                return true;
            }
            if ( Settings.ReadMode == ReadMode.ImageAnalysis )
            {
                return true;
            }

            return false;
        }

        private bool IsImageSetupValidForImagingOperation( out string infoMessage )
        {
            infoMessage = string.Empty;

            var settings = Settings as IMiniMaxSettings;

            // No IMiniMaxSettings or no image setup settings means invalid, with an empty message.
            if ( settings == null || settings.ImageSetupSettings == null ) return false;
            // Validate returns error text, and null or empty text means the model is valid.
            infoMessage = settings.ImageSetupSettings.Validate();
            bool result = string.IsNullOrEmpty( infoMessage );

            // The UI error state is checked only when the model validates, and that check may
            // replace infoMessage with the UI's own text.
            if ( result ) result = !SettingsUi.IsUserInterfaceInErrorState( ImageAcquistionSetupNavigationObject, out infoMessage );

            return result;
        }

        /// <summary>
        /// Both checks always run, so a failure in either one contributes its message.
        /// </summary>
        public bool IsInstrumentReadyForImagingOperation(out string message)
        {
            message = string.Empty;
            string cartridgeMessage;
            bool cartridgesInstalled = IsImagingCartridgesInstalledForCurrentOperation(out cartridgeMessage);

            string instrumentMessage;
            bool instrumentStateOk = IsInstrumentStateReadyForCurrentOperation(out instrumentMessage);

            if (cartridgesInstalled && instrumentStateOk) return true;

            if (!cartridgesInstalled)
            {
                message = cartridgeMessage + "\r\n";
            }
            if (!instrumentStateOk)
            {
                message += instrumentMessage + "\r\n";
            }
            // Example: both checks fail with "A" and "B", giving "A\r\nB\r\n", which is trimmed to
            // "A\r\nB". The trim also removes breaks when a message is empty.
            message = message.TrimEnd(new char[] { '\r', '\n' });

            return false;
        }

        /// <summary>
        /// Same pattern as IsInstrumentReadyForImagingOperation. The wavelength message comes
        /// first, then the image setup message, joined by line breaks.
        /// </summary>
        public bool IsSettingsValidForImagingOperation(out string message)
        {
            message = string.Empty;

            string wavelengthMessage;
            bool wavelengthSettingsOk = IsWavelengthSettingsValidForImagingOperation(out wavelengthMessage);

            string imageSetupMessage;
            bool imageSetupOk = IsImageSetupValidForImagingOperation(out imageSetupMessage);

            if (imageSetupOk && wavelengthSettingsOk) return true;

            if (!wavelengthSettingsOk)
            {
                message = wavelengthMessage + "\r\n";
            }
            if (!imageSetupOk)
            {
                message += imageSetupMessage + "\r\n";
            }

            message = message.TrimEnd(new char[] { '\r', '\n' });

            return false;
        }
        public void OnWavelengthSettingChange( bool isWavelengthChoiceModified )
        {

            // Ignored outside imaging modes and for settings that are not IMiniMaxSettings.
            if ( !ReadModeHelper.IsImagingKind( Settings.ReadMode ) ) return;
            if ( Settings is IMiniMaxSettings )
            {
                // The getters create any missing view model, so all three pages see the new
                // wavelength choice before validation runs.
                ImageSetupViewModel.HandleWavelengthSelectionChanged();
                ImageAnalysisViewModel.HandleWavelengthSelectionChanged();
                ImageROISettingsViewModel.HandleWavelengthSelectionChanged();

                CheckIfImageSetupSettingsValid();
                CheckIfImageAnalysisSettingsValid();
            }
        }

        private void CheckIfImageAnalysisSettingsValid()
        {
            if ( !ReadModeHelper.IsImagingKind( Settings.ReadMode ) ) return;
            ImageAnalysisViewModel?.CheckAndUpdateErrorStates();
        }

        public void CheckIfImageSetupSettingsValid()
        {
            // The error state is reported under the acquisition setup page's display name as tab
            // id, and IsInError is set to the inverse of the validity result.
            if ( Settings is IMiniMaxSettings )
            {
                string infoMessage;
                bool isValid = IsImageSetupValidForImagingOperation( out infoMessage );
                OnErrorStateChanged( new ErrorStateChangedEventArgs {ErrorTabId = ImageAcquistionSetupNavigationObject.DisplayName, IsInError = !isValid} );
            }
        }
        public override void CheckIfPmtOpticsIsInError()
        {
            var lmbSettings = Settings as ILMBSettings;
            if ( lmbSettings != null )
            {
                // Gain options are refreshed before the base check runs, so the check sees options
                // that match the current settings.
                lmbSettings.UpdatePmtGainOptions();
            }

            base.CheckIfPmtOpticsIsInError();
        }

        #region Rate Of Change methods
        protected override Collection<NavigationObject> GetTrfScreenNavigationList( IMaxlineSettings settings )
        {
            // Only membrane-scan read types get this list; all others use the base list.
            if ( !ReadTypeHelper.IsMembraneScanKind( SelectedReadType ) )
            {
                return base.GetTrfScreenNavigationList( settings );
            }

            var reroNavigationObjects = new Collection<NavigationObject>();
            var setting = settings.MoreSettings as ParadigmMoreSettings;
            // Read order is forced to Normal for membrane scans. The settings passed in are
            // changed in place.
            if ( setting != null ) setting.ReadOrder = ProcModes.Normal;

            // The page entries come from mSettings, while the read-order change above is applied
            // to the settings passed in.
            reroNavigationObjects.Add( new NavigationObject
            {
                DisplayName = mSettings.WavelengthSettings.DisplayName,
                Tag = GetUIClassType( mSettings.WavelengthSettings )
            } );
            AddTimeBasedSettings( reroNavigationObjects );
            reroNavigationObjects.Add( new NavigationObject
            {
                DisplayName = mSettings.SensitivitySettings.DisplayName,
                Tag = GetUIClassType( mSettings.SensitivitySettings )
            } );
            return reroNavigationObjects;
        }
        public override void CheckTimingIsInError()
        {
            // The whole check, including the base check, runs only for Kinetic reads.
            if ( SelectedReadType == ReadType.Kinetic )
            {
                var setting = Settings as ParadigmSettings;

                if ( setting != null )
                {
                    if ( Settings.ReadMode == ReadMode.Fluorescence && Settings.SpeedReadSettings != null && setting.DetectMethod != null )
                    {
                        // For fluorescence with speed-read settings and a detect method, the
                        // speed-read flag is copied into the detect method's FlyMode parameter. A
                        // missing parameter is skipped.
                        var flyModeParameter = DetectionMethodUtil.GetParameter( setting.DetectMethod, "FlyMode" );
                        if ( flyModeParameter != null )
                        {
                            flyModeParameter.Value = Settings.SpeedReadSettings.SpeedReadEnabled;
                        }
                    }
                    // Automix settings are pushed into the detect method before the base timing
                    // check runs.
                    setting.UpdateAutomixSettingsToDetectionMethod();
                }
                base.CheckTimingIsInError();
            }
        }
        #endregion
        #region Wavelength Setting checks
        public bool IsWavelengthSettingsValidForImagingOperation( out string message )
        {
            message = string.Empty;
            var settings = Settings as ILMBSettings;
            // Settings that are not ILMBSettings, or that have non-imaging wavelength settings,
            // are invalid with an empty message.
            if ( settings == null ) return false;
            if ( !(settings.WavelengthSettings is ParadigmImagingWavelengthSettings) ) return false;

            // A temporary wavelength view model is built on this pane to produce the error text
            // and the error flag. The text is returned even when the settings are valid.
            MiniMaxWavelengthViewModel viewModel = new MiniMaxWavelengthViewModel( this );
            message = viewModel.GetErrorText();
            return !viewModel.IsWavelengthSettingsInError();
        }
        #endregion

        #region Instrument checks

        private bool IsInstrumentStateReadyForCurrentOperation( out string message )
        {
            message = string.Empty;
            var lmbSettings = Settings as ILMBSettings;
            // Missing LMB settings or a missing reader model are treated as ready.
            if (lmbSettings == null) return true;
            var readerModel = lmbSettings.GetCurrentReaderModel();
            if (readerModel == null) return true;

            var instrumentIdle = readerModel.Status() == ReaderStatus.Idle;
            // A simulated reader counts as online even when IsOnline is false.
            bool offline = !readerModel.IsOnline() && !readerModel.IsSimulated;
            var instrumentCanPerformImaging = readerModel.Status() == ReaderStatus.Idle || readerModel.Status() == ReaderStatus.AfscPaused;

            switch (lmbSettings.ReadMode)
            {
                case ReadMode.Imaging:
                    // Imaging requires an online or simulated reader that is Idle. Any other
                    // status reports the instrument as in use.
                    if (offline)
                    {
                        message = Resources.OfflineInstrumentMessage;
                        return false;
                    }
                    if (!instrumentIdle)
                    {
                        message = Resources.InstrumentInUseWaitUntilCompleteMessage;
                        return false;
                    }
                    break;

                case ReadMode.ImageAnalysis:
                    {
                        // Image Analysis has no online check and accepts either Idle or the
                        // AfscPaused status. Every other read mode is ready.
                        if (!instrumentCanPerformImaging)
                        {
                            message = Resources.InstrumentInUseWaitUntilCompleteMessage;
                            return false;
                        }
                    }
                    break;
            }
            return true;

        }

        #endregion
        protected override void Dispose( bool disposing )
        {
            // Child view models are closed first, so their handlers are detached before the
            // settings' temporary data is removed.
            CloseImageSetupViewModel();
            CloseAnalysisViewModel();
            CloseImageROIViewModel();

            if ( MiniMaxSettings != null )
            {
                MiniMaxSettings.CleanUpTempData();
            }

            // Dictionary copies and the stashed settings are cleaned as well, because each of them
            // may hold temporary image data of its own.
            foreach ( var settings in _settingsDictionary )
            {
                var setting = settings.Value as IMiniMaxSettings;
                if ( setting != null )
                {
                    setting.CleanUpTempData();
                }
            }

            var thisSet = _settingsClone as IMiniMaxSettings;
            if ( thisSet != null )
            {
                thisSet.CleanUpTempData();
            }

            // The base disposal runs last, after all plug-in-owned resources are released.
            base.Dispose( disposing );
        }

        #region Image setup

        private void CloseImageSetupViewModel()
        {
            // Nulling the field lets the lazy getter build a fresh view model on its next access.
            if ( _imageSetupViewModel != null )
            {
                _imageSetupViewModel.Dispose();
                _imageSetupViewModel = null;
            }
        }

        #endregion

        #region Image Analysis Module

        private void CloseAnalysisViewModel()
        {
            if ( _imageAnalysisViewModel != null )
            {
                // The handler is removed before Close, so no event from the closing view model
                // reaches this pane.
                _imageAnalysisViewModel.SettingsModifiedEvent -= HandleAnalysisSettingsModifiedEvent;
                _imageAnalysisViewModel.Close();
                _imageAnalysisViewModel = null;
            }
        }

        #endregion

        #region Analysis Region Module

        private void CloseImageROIViewModel()
        {
            if ( _imageROISettingsViewModel != null )
            {
                // The handler is removed before Dispose, and the field is nulled so the getter can
                // rebuild the view model later.
                _imageROISettingsViewModel.SettingsModifiedEvent -= HandleImageRoiSettingsModifiedEvent;
                _imageROISettingsViewModel.Dispose();
                _imageROISettingsViewModel = null;
            }
        }

        private void HandleImageRoiSettingsModifiedEvent( object sender, EventArgs eventArgs )
        {
            // Each ROI change on the region page is immediately mirrored into the analysis page.
            SyncRoiInImageAnalysisViewModel();
        }

        private void SyncRoiInImageAnalysisViewModel()
        {
            // Both getters create their view models if needed. A non-empty ROI is copied, and a
            // null or empty ROI clears the analysis page's ROI.
            var roi = ImageROISettingsViewModel.AnalysisRegionSettingsViewModel.GetWellRoi();
            if ( !string.IsNullOrEmpty( roi ) )
            {
                ImageAnalysisViewModel.AnalysisSetupViewModel.SetWellRoi( roi );
            }
            else
            {
                ImageAnalysisViewModel.AnalysisSetupViewModel.ClearWellRoi();
            }
        }

        public void OnImagesUpdatedEvent( object sender, EventArgs e )
        {
            var settings = Settings as LMBSettings;
            if ( settings == null ) return;
            if ( settings.ImageAnalysisSettings == null ) return;

            // New images make any analysis image data set built from earlier images invalid.
            // Settings that are not LMBSettings, or that have no analysis settings, are left
            // alone.
            settings.ImageAnalysisSettings.InvalidateAnalysisImageDataSet();
        }

        #endregion

        #region Well Area ROI

        public void OnWellAreaModified()
        {
            var settings = Settings as LMBSettings;
            if ( settings == null ) return;
            if ( settings.ImageAnalysisSettings == null ) return;

            // The ROI is invalidated before the region page is rebound.
            // ResetImageRoiSettingsViewModel then syncs the result into the analysis page while an
            // imaging mode is active.
            settings.ImageAnalysisSettings.InvalidateROI();

            ResetImageRoiSettingsViewModel();
        }

        #endregion
        #region Compare Method
        public virtual bool HaveSameSettingsForEntities(IParadigmSettings settingsNew, Func<MethodProvider, bool> mp)
        {
            if ( settingsNew == null ) return false;

            // Returns true when at most one imaging provider matches the predicate. The detailed
            // comparison runs only when two or more match.
            bool result = (settingsNew.GetCurrentReaderModel().GetProviderFor( MeasureTech.WhiteLightImaging ).Count( mp ) > 1);

            if (!result)
                return true;

            // The substrate, technique and method type must match the edited settings before the
            // technique settings are compared. A mismatch at either step returns false.
            if (!IsSubstrateTechniqueMethodTypeSame( settingsNew, (ParadigmSettings)mSettings))
                return false;

            switch (settingsNew.ReadMode)
            {
                case ReadMode.ImageAnalysis:
                    if (!IsAuroraTechniqueSettingsSame( settingsNew, (ParadigmSettings)mSettings))
                        return false;
                    break;
                default:
                    if (!IsAuroraTechniqueSettingsSame(settingsNew, (ParadigmSettings)mSettings))
                        return false;
                    break;
            }

            return true;
        }
        #endregion
    }
}

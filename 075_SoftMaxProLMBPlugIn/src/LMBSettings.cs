/*
 * Holds the plate-reader settings for this plug-in by extending ParadigmSettings with three
 * imaging sub-settings (well area, image setup, image analysis), a lazily created temp folder, and
 * cartridge-dependent wavelength and sensitivity rules. The constructors either build defaults or
 * copy from an existing ILMBSettings, and both paths create the temp folder before the image setup
 * settings that use it. Whether ReadMode is an imaging kind switches many overrides: more
 * settings, read area, parameters, export headers, data operations and dialogs. Deserialize must
 * read sections in exactly the order Serialize writes them, and _currentPlate records the last
 * plate seen so that plate changes can be detected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.Constants;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using SoftMaxPro.MultiModeReadersInterfaces;
using SoftMaxPro.LMBPlugIn.SettingsViewController;
using SoftMaxPro.LMBPlugIn.Converter;
using SoftMaxPro.Logger;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.LMBPlugIn.PellalinControls;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.Utilities;
using Apex.Extensibility.Device;

namespace SoftMaxPro.LMBPlugIn
{
    using System.Xml.Linq;
    using SettingsViewController;
    using Apex.Extensibility.Interfaces;

    /// <summary>
    /// Combines the base reader settings with image settings; most overrides branch on
    /// ReadModeHelper.IsImagingKind(ReadMode) and otherwise defer to the base class.
    /// </summary>
    internal class LMBSettings : ParadigmSettings, ILMBSettings
    {
        #region private properties
        /// <summary>
        /// Created on first use by GetTempFolder and deleted by CleanUpTempData; the image setup
        /// settings receive this same folder.
        /// </summary>
        private ITempFolder _tempFolder;
        /// <summary>
        /// The plate seen at the last UpdatePlateTypeBasedSettings call (or at construction),
        /// compared with Plate to detect a plate change.
        /// </summary>
        private PlateDescriptor _currentPlate;
        /// <summary>
        /// Self-reference that constructors set to this; GetSettingsViewModel passes it by ref to
        /// the view model.
        /// </summary>
        protected ILMBSettings _lmbSettings;
        /// <summary>
        /// Inclusive excitation bounds checked by CanChangePmtGain; an excitation inside 430..680
        /// makes the gain type not changeable.
        /// </summary>
        private const int LedRangeStart = 430;
        private const int LedRangeEnd = 680;
        #endregion

        #region public abstract overrides

        /// <summary>
        /// Determines if the settings instance will require external data
        /// </summary>
        /// <returns></returns>
        public override bool HasExternalData()
        {
            // Imaging read modes always report external data, whatever the base class decides.
            return ReadModeHelper.IsImagingKind(ReadMode) || base.HasExternalData();
        }

        public override bool IsBigExternalDataUsed()
        {
            // Same rule as HasExternalData: imaging modes always count as using big external data.
            return ReadModeHelper.IsImagingKind(ReadMode) || base.IsBigExternalDataUsed();
        }
        #endregion

        #region public methods
        /// <summary>
        /// The first call generates the folder and later calls return the same instance, so every
        /// image setup built by this object shares one folder.
        /// </summary>
        public ITempFolder GetTempFolder()
        {
            if (_tempFolder == null)
            {
                _tempFolder = TempFolder.Generate("Settings");
            }
            return _tempFolder;
        }

        /// <summary>
        /// Builds a copy through the copying constructor, which clones image and sensitivity
        /// settings from the source.
        /// </summary>
        public static ILMBSettings CreateLMBSettings(ILMBSettings originalSettings)
        {
            return new LMBSettings(originalSettings);
        }

        /// <summary>
        /// Builds a default instance with fresh image settings sized to the default plate.
        /// </summary>
        public static ILMBSettings CreateLMBSettings()
        {
            return new LMBSettings();
        }

        #endregion
        #region protected members
        /// <summary>
        /// Keeps the number of wells per plate
        /// </summary>
        protected readonly int _DefaultPlateSize = LMBPlugInSettings.Default.DefaultWellPerPlate;
        #endregion

        #region constructor or destructor
        /// <summary>
        /// Order matters: the image settings are created first, then PlateInfo, the plate snapshot
        /// and the feature flags; the final GetTempFolder returns the folder already made inside
        /// InitializeImageSettings.
        /// </summary>
        public LMBSettings()
        {
            _lmbSettings = this;

            InitializeImageSettings();
            InitializeClass();
            GetTempFolder();
        }

        private void InitializeImageSettings()
        {
            // Well area settings are sized from the plug-in's configured default wells per plate,
            // not from Plate.
            ImagingWellAreaSettings = ParadigmImagingWellAreaSettings.CreateWellAreaSettings(_DefaultPlateSize);
            // The as-cast passes null when WavelengthSettings is not the imaging wavelength type;
            // the temp folder is created here if it does not exist yet.
            ImageSetupSettings =
                ParadigmImageSetupSettings.CreateParadigmImageSetupSettings(
                    WavelengthSettings as ParadigmImagingWavelengthSettings, GetTempFolder());
            ImageAnalysisSettings = new ParadigmImageAnalysisSettings();
            // Fresh settings count as already at the current version.
            OriginalVersion = Version;
        }

        /// <summary>
        /// The base constructor copies the common settings; the temp folder is made before any
        /// image setup that needs it, and the source's image data is reused only when the source
        /// implements IMiniMaxSettings.
        /// </summary>
        public LMBSettings(ILMBSettings originalSettings)
            : base(originalSettings)
        {
            GetTempFolder();
            var imageSettings = originalSettings as IMiniMaxSettings;
            if (imageSettings != null)
            {
                InitializeImageSettings(imageSettings);
            }
            else
            {
                InitializeImageSettings();
            }

            InitializeClass();
            // Sensitivity is cloned only when the source carries LmbSensitivitySettings; otherwise
            // whatever the base constructor set is kept.
            var lmbSettings = originalSettings.SensitivitySettings as LmbSensitivitySettings;
            if (lmbSettings != null)
            {
                SensitivitySettings = (MaxlineSensitivitySettings)lmbSettings.Clone();
            }

            //We now have lmbsettings cloned need to set new reference to lmbsettings used in all ReaderSettings objects
            _lmbSettings = this;
        }

        /// <summary>
        /// Runs after Plate has been set (by the base constructor or by defaults), so _currentPlate
        /// starts equal to Plate and the first plate update sees no change.
        /// </summary>
        private void InitializeClass()
        {
            PlateInfo = new PlateInfoSettings();
            _currentPlate = Plate;
            InitializeReaderFeatures();
        }
        /// <summary>
        /// Builds a new image setup bound to this object's temp folder and copies values into it
        /// instead of sharing the source's instance; well area and analysis are cloned, or
        /// defaulted when the source has none.
        /// </summary>
        private void InitializeImageSettings(IMiniMaxSettings originalSettings)
        {
            ImageSetupSettings =
                ParadigmImageSetupSettings.CreateParadigmImageSetupSettings(
                    WavelengthSettings as ParadigmImagingWavelengthSettings, GetTempFolder());
            if (originalSettings.ImageSetupSettings != null)
            {
                ImageSetupSettings.CopyFrom(originalSettings.ImageSetupSettings);
            }
            ImagingWellAreaSettings = originalSettings.ImagingWellAreaSettings != null ? (ParadigmImagingWellAreaSettings)originalSettings.ImagingWellAreaSettings.Clone() : ParadigmImagingWellAreaSettings.CreateWellAreaSettings(_DefaultPlateSize);
            ImageAnalysisSettings = originalSettings.ImageAnalysisSettings != null ? (ParadigmImageAnalysisSettings)originalSettings.ImageAnalysisSettings.Clone() : new ParadigmImageAnalysisSettings();
            // Carries the source's OriginalVersion over, so a copy keeps reporting the version it
            // was loaded from.
            OriginalVersion = originalSettings.OriginalVersion;
        }

        /// <summary>
        /// Fixed capability flags for this reader; they do not depend on read mode or cartridge.
        /// </summary>
        private void InitializeReaderFeatures()
        {
            IsPathCheckSupported = true;
            IsCuvetteSupported = false;
            IsCustomPlatesSupported = true;
			IsSpeedReadSupported = true;
        }

        #endregion constructor or destructor
        #region public properties
        /// <summary>
        /// Null only if reassigned; the constructors and Deserialize always assign it.
        /// </summary>
        public ParadigmImageSetupSettings ImageSetupSettings { get; set; }
        public ParadigmImagingWellAreaSettings ImagingWellAreaSettings { get; set; }
        public ParadigmImageAnalysisSettings ImageAnalysisSettings { get; set; }

        /// <summary>
        /// Replaced by GetZoomWellControl with the info it is given.
        /// </summary>
        public IPlateInfo PlateInfo { get; set; }

        /// <summary>
        /// Property check if current reader instance is for selected simulated reader
        /// </summary>
        public bool IsSimulated
        {
            get
            {
                // Reads the flag from the reader model on every access instead of caching it.
                return MParadigmReaderModel.IsSimulated;
            }
        }

        protected PlateDescriptor CurrentPlate
        {
            get { return _currentPlate; }
        }

        #endregion

        #region override methods
        /// <summary>
        /// White-light imaging keeps the current ReadMode; every other technique uses the base
        /// mapping.
        /// </summary>
        public override ReadMode ReadModeFromMethod(MeasureTech measureTech)
        {
            return ((MeasureTech.WhiteLightImaging == measureTech) ? ReadMode : base.ReadModeFromMethod(measureTech));
        }

        /// <summary>
        /// Three outcomes: an instance of this same type is cloned, adjusted to the current
        /// hardware and returned, with this object untouched; another ISMPReaderSettings updates
        /// this object (read type, then Maxline conversion); anything else returns this unchanged.
        /// </summary>
        public override ReaderSettingsBase ExtractValuesFromExistingReaderSettings(ReaderSettingsBase settingsToClone)
        {
            if (GetType().IsInstanceOfType(settingsToClone))
            {
                // The clone goes through ISMPReaderSettings.Clone, so the returned object is
                // separate from settingsToClone.
                var vertexSettings = (ISMPReaderSettings)((ISMPReaderSettings)settingsToClone).Clone();
                
                var loadedSettings = vertexSettings as IParadigmSettings;
                // Marks the clone as coming from stored data, not from a user edit.
                if (loadedSettings != null) loadedSettings.IsLoadedFromDisk = true;            

                var newSettings = vertexSettings as IMiniMaxSettings;
                if (newSettings != null)
                {
                    // A loaded setting with no cartridge inherits this instance's cartridge; a
                    // loaded cartridge is never overwritten.
                    if (newSettings.SelectedCartridge == null && SelectedCartridge != null)
                    {
                        newSettings.SelectedCartridge = SelectedCartridge;
                    }

                    // Fluidics support always follows the current instance, overriding what was
                    // stored.
                    newSettings.Fluidics.IsSupported = Fluidics.IsSupported;

                    var vertexWaveLengthSettings = newSettings.WavelengthSettings as ParadigmImagingWavelengthSettings;
                    if (vertexWaveLengthSettings != null)
                    {
                        // Checks the loaded wavelength pairs against the pairs the factory reports
                        // as supported.
                        vertexWaveLengthSettings.VerifyAndUpdateSelectedWavelengths(WavelengthPairSupportFactory.GetWavelengthPairSupport());

                    }
                    var vertexImageSetupSettings = newSettings.ImageSetupSettings;
                    
                    // Image channels are re-synchronised with the verified wavelength pairs only
                    // when both objects exist.
                    if (vertexImageSetupSettings != null && vertexWaveLengthSettings != null)
                    {
                        vertexImageSetupSettings.SetChannelWavelengths(vertexWaveLengthSettings.SelectedWavelengthPairs);
                    }
                    
                }
                return vertexSettings;
            }
            var lmbSettings = settingsToClone as ISMPReaderSettings;
            if (lmbSettings == null)
            {
                return this;
            }

            // The read type is copied only when this reader supports it; otherwise the current
            // ReadType stays.
            if (GetSupportedReadTypes().Contains(lmbSettings.ReadType))
            {
                ReadType = lmbSettings.ReadType;
            }

            if (settingsToClone is IMaxlineSettings)
            {
                var maxlineConverter = new MaxlineConverter(this);
                // Maxline settings are converted through MaxlineConverter bound to this instance,
                // and its result is returned.
                return maxlineConverter.ExtractValuesFromMaxlineSettings(settingsToClone as IMaxlineSettings);
            }

            return this;
        }

        /// <summary>
        /// set absorbance wavelength range and wavelength values of linear disperion spectrum
        /// </summary>
        /// <param name="maxlineSettings"></param>
        public void SetTuneSpectrumAbsorbanceWavelenghtValues(IMaxlineSettings maxlineSettings)
        {
            // Takes the Maxline wavelength values but keeps this reader's supported ranges, then
            // flags a conversion error when the spectrum falls outside the absorbance limits; the
            // cloned wavelengths stay assigned even when the flag is set.
            WavelengthRanges oldRanges = WavelengthSettings.SupportedWavelengthRanges;
            WavelengthSettings = (WavelengthSettings)maxlineSettings.WavelengthSettings.Clone();
            WavelengthSettings.SupportedWavelengthRanges = oldRanges;

            var spectrumWavelengthSettings = WavelengthSettings as MaxlineSpectrumWavelengthSettings;
            // Example: with an absorbance minimum of 230 and a start of 220, mConvertErrorOccured
            // becomes true and the stop check is skipped.
            if (spectrumWavelengthSettings.StartWavelength < oldRanges.AbsorbanceMinimum)
            {
                mConvertErrorOccured = true;
                return;
            }
            if (spectrumWavelengthSettings.StopWavelength > oldRanges.AbsorbanceMaximum)
            {
                mConvertErrorOccured = true;
                return;
            }
        }

        /// <summary>
        /// Writes the field directly, bypassing the sensitivity-based calculation in
        /// SetIntegrationStartEndTimeProperty.
        /// </summary>
        public void SetIntegrationStartTime(double time)
        {
            _mIntegrationStartTime = time;

        }

        public void SetIntegrationEndTime(double time)
        {
            
            _mIntegrationEndTime = time;
        }

        /// <summary>
        /// Discards all analysis configuration and marks the settings as current.
        /// </summary>
        public void ResetImageAnalysis()
        {
            ImageAnalysisSettings = new ParadigmImageAnalysisSettings();
            _OnSettingsUpdated();
        }

        /// <summary>
        /// Marks the settings as matching the current Version.
        /// </summary>
        private void _OnSettingsUpdated()
        {
            OriginalVersion = this.Version;
        }

        /// <summary>
        /// Version the settings were built or loaded from; Deserialize uses it to decide which
        /// sections and migrations apply.
        /// </summary>
        public int OriginalVersion { get; private set; }

        /// <summary>
        /// Valid only when image setup exists and Validate returns null or an empty message.
        /// </summary>
        public bool IsImageSetupValidForRead()
        {
            return ImageSetupSettings != null && string.IsNullOrEmpty(ImageSetupSettings.Validate());
        }

        protected override bool CheckReaderIfMethodCanChangeReadHeight()
        {
            // Read height can change only outside imaging, when not reading from the bottom with
            // LmbSensitivitySettings, and when the base class also allows it.
            return ((!ReadModeHelper.IsImagingKind(ReadMode)) && 
                    !((SensitivitySettings != null) && 
                    (SensitivitySettings is LmbSensitivitySettings) && 
                    (SensitivitySettings.IsReadFromBottom)) &&
                        base.CheckReaderIfMethodCanChangeReadHeight());
        }

        protected override bool IsReadOrderSupported()
        {
            // Read order is unavailable for membrane-scan read types and for imaging modes.
            return !(ReadTypeHelper.IsMembraneScanKind(ReadType)) && (!ReadModeHelper.IsImagingKind(ReadMode));
        }

        protected override bool IsAutomixAvailable()
        {
            return (!ReadModeHelper.IsImagingKind(ReadMode));
        }

        /// <summary>
        /// White-light imaging replaces the more settings with the imaging variant and skips the
        /// base update entirely.
        /// </summary>
        protected override void UpdateMoreSettings(MoreSettings currentMoreSettings)
        {
            MeasureTech vertexTechnique = SelectedMethod;

            if (vertexTechnique == MeasureTech.WhiteLightImaging)
            {
                mMoreSettings = GetImagingMoreSettings();
                return;
            }

            base.UpdateMoreSettings(currentMoreSettings);
        }

        /// <summary>
        /// Any imaging target resets MoreSettings; a switch between two imaging modes only stores
        /// the value, while other changes go through the base setter, plate compatibility and read
        /// area updates.
        /// </summary>
        [XmlAttribute]
        public override ReadMode ReadMode
        {
            get
            {
                return base.ReadMode;
            }
            set
            {
                if (ReadModeHelper.IsImagingKind(value))
                {
                    //Add one off checks for imaging settings
                    MoreSettings = GetImagingMoreSettings();
                }
                // Example: Imaging to ImageAnalysis leaves Plate and the read area untouched;
                // Imaging to a non-imaging mode runs the full path.
                if (ReadModeHelper.IsImagingKind(ReadMode) && ReadModeHelper.IsImagingKind(value))
                {
                    mReadMode = value;
                    return;
                }

                base.ReadMode = value;
                if (Plate != null)
                {
                    // The plate is swapped for one compatible with the new read mode before the
                    // read area is recalculated.
                    Plate = GetCompatiblePlateForCurrentRead(Plate);
                }
                UpdateReadAreaSettings();
            }
        }

        /// <summary>
        /// Keeps an extended (free-form) selection only where it is supported, or where it is still
        /// valid because all its wells are connected.
        /// </summary>
        protected override void UpdateReadAreaSettings()
        {
            if (mPlate == null)
            {
                return;
            }

           // WellBased is the fallback when MoreSettings is not ParadigmMoreSettings.
           ProcModes vertexProcessMode = ProcModes.WellBased;
           var vertexParadigmMoreSettings = MoreSettings as ParadigmMoreSettings;
           if (vertexParadigmMoreSettings != null)
           {
               vertexProcessMode = vertexParadigmMoreSettings.ReadOrder;
           }
            // Captured before the base call because the base may replace mReadAreaSettings.
            bool readAreaIsExtendedSelectionMode = mReadAreaSettings != null && mReadAreaSettings.IsExtendedSelection;

            base.UpdateReadAreaSettings();

            if (readAreaIsExtendedSelectionMode
                && !IsExtendedSelectionSupported(mReadMode, vertexProcessMode)
                && !ReadAreaSettingsHelper.HasOnlyConnectedWells(mReadAreaSettings))
            {
                // An extended selection that is no longer supported and has disconnected wells is
                // replaced by a new read area for the current plate.
                mReadAreaSettings = new ReadAreaSettings(mPlate);
            }

            if (mReadAreaSettings != null)
            {
                // sets the extended selection property.
                mReadAreaSettings.IsExtendedSelection = IsExtendedSelectionSupported(mReadMode, vertexProcessMode);
            }
        }

        /// <summary>
        /// Based on the readmode and mode, returns if the extended selection type is supported.
        /// </summary>
        /// <param name="readMode">current read mode type</param>
        /// <param name="readOrder">current read process type</param>
        /// <returns></returns>
        private static bool IsExtendedSelectionSupported(ReadMode readMode, ProcModes readOrder)
        {
            // True for any imaging read mode, or for the FixedWavelength read order in other
            // modes.
            return ReadModeHelper.IsImagingKind(readMode) || readOrder == ProcModes.FixedWavelength;
        }

        /// <summary>
        /// After the base update, a changed plate rebuilds the imaging well area, tells the image
        /// setup controller and invalidates analysis images; _currentPlate is then refreshed in all
        /// cases.
        /// </summary>
        protected override void UpdatePlateTypeBasedSettings()
        {
            base.UpdatePlateTypeBasedSettings();

            if (!_currentPlate.Equals(Plate))
            {
                // Example: a 96-well plate replaced by another 96-well plate keeps a copy of the
                // well area; 96 to 384 creates new well area settings for 384 wells.
                if (_currentPlate.NumberOfWells == Plate.NumberOfWells)
                {
                    ImagingWellAreaSettings = new ParadigmImagingWellAreaSettings(ImagingWellAreaSettings);
                }
                else
                {
                    ImagingWellAreaSettings = ParadigmImagingWellAreaSettings.CreateWellAreaSettings(Plate.NumberOfWells);
                }

                // The factory may return no controller for the current read mode, in which case
                // the notification is skipped.
                var imageSettings = ImageSetupModelControllerFactory.Generate(ReadMode, ImageSetupSettings);
                if (imageSettings != null)
                {
                    imageSettings.PlateTypeChanged(_currentPlate, Plate, ReadAreaSettings);
                }

                if (ImageAnalysisSettings != null)
                {
                    ImageAnalysisSettings.InvalidateAnalysisImageDataSet();
                    ImageAnalysisSettings.InvalidateROIImages();
                }
            }
            // Set even when nothing changed, so the next call compares against the current plate.
            _currentPlate = Plate;
        }

        /// <summary>
        /// Image setup is refreshed when the selected pairs differ in content or order, or when
        /// imaging wavelength settings replace a non-imaging type; a switch from imaging to
        /// non-imaging does nothing here.
        /// </summary>
        protected override void OnWavelengthSettingsChanged(WavelengthSettings oldValue, WavelengthSettings newValue)
        {
            base.OnWavelengthSettingsChanged(oldValue, newValue);

            var oldWavelengthSetting = oldValue as ParadigmImagingWavelengthSettings;
            var newWavelengthSetting = newValue as ParadigmImagingWavelengthSettings;

            bool wavelengthSelectionChanged = oldWavelengthSetting != null &&
                                              newWavelengthSetting != null &&
                                              (!oldWavelengthSetting.SelectedWavelengthPairs.SequenceEqual(
                                                  newWavelengthSetting.SelectedWavelengthPairs));

            bool wavelengthSettingsChanged = (oldWavelengthSetting == null &&
                                              newWavelengthSetting != null);
            if (wavelengthSelectionChanged || wavelengthSettingsChanged)
            {
                UpdateImageSetupSettingsBasedOnWavelengthChoice();
            }
        }

        public void UpdateImageSetupSettingsBasedOnWavelengthChoice()
        {
            // Does nothing unless the current wavelength settings are the imaging type.
            ParadigmImagingWavelengthSettings wavelengthSettings = WavelengthSettings as ParadigmImagingWavelengthSettings;
            if (wavelengthSettings != null)
            {
                ImageSetupSettings.UpdateSettings(wavelengthSettings);
            }
        }

        /// <summary>
        /// The image objects release their data before the temp folder is deleted; each step is
        /// skipped when its object is null.
        /// </summary>
        public void CleanUpTempData()
        {
            if (ImageAnalysisSettings != null)
            {
                ImageAnalysisSettings.Close();
            }
            if (ImageSetupSettings != null)
            {
                ImageSetupSettings.CleanupImageDataSet();
            }
            if (_tempFolder != null)
            {
                _tempFolder.Delete();
            }
        }

        protected override string MethodDisplayText
        {
            get
            {
                // Only Imaging and ImageAnalysis have their own labels; all other modes use the
                // base text.
                switch (ReadMode)
                {
                    case ReadMode.Imaging:
                        return Resources.ImagingReadMode;

                    case ReadMode.ImageAnalysis:
                        return Resources.ImagingReanalysisMode;
                }
                return base.MethodDisplayText;
            }
        }

        protected override ParameterSuite CreateSettingsParameters()
        {
            ParameterSuite vertexParameterSuite = base.CreateSettingsParameters();
            // The cartridge parameter is added only in imaging modes.
            if (!ReadModeHelper.IsImagingKind(ReadMode))
            {
                return vertexParameterSuite;
            }

            vertexParameterSuite.AddParameter(new ParameterSuite("CartridgeID") { DisplayName = Resources.PellalinCartridgeDisplayName });

            return vertexParameterSuite;
        }

        /// <summary>
        /// Loads data from XML document
        /// </summary>
        /// <param name="sectionReader"></param>
        /// <returns></returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            bool superDeserialized = base.Deserialize(sectionReader);
            // The stored version comes from the section object and overwrites whatever the
            // constructor set.
            OriginalVersion = sectionReader.GetSectionObject().Version;   // orgninal version read

            if (OriginalVersion >= 60200)
            {

                // If the base read nothing, the reader has not advanced, so reading starts from
                // the first element instead of the next.
                IElement element = superDeserialized ? sectionReader.GetNext() : sectionReader.GetFirst();

                // The target type is taken from the current property value, so the constructors'
                // defaults must already be in place.
                ImagingWellAreaSettings = SerializableObjectUtilities.ReadItemOfParticularType
                    <ParadigmImagingWellAreaSettings>(element, ImagingWellAreaSettings.GetType());

                // The image setup is rebuilt from its serialized section and bound to this
                // object's temp folder.
                ImageSetupSettings = ParadigmImageSetupSettings.CreateFromSerialized(sectionReader.GetNext().ReadSection(), GetTempFolder());

                ImageAnalysisSettings = SerializableObjectUtilities.ReadItemOfParticularType<ParadigmImageAnalysisSettings>
                    (sectionReader.GetNext(), ImageAnalysisSettings.GetType());

                // Example: a stored version of 60300 is at least 60200 but below 60401, so image
                // setup is re-derived from the wavelengths as below.
                if (OriginalVersion < 60401)
                {
                    var wavelengthSettings = WavelengthSettings as ParadigmImagingWavelengthSettings;
                    var oldImageSetupSettings = ImageSetupSettings;
                    // Holds the first channel as it was loaded, so its acquisition info can be
                    // copied back onto the first channel that UpdateSettings leaves.
                    MiniMaxImagingChannelAcquisitionSettings fca = oldImageSetupSettings.ChannelAcquisitionSettings.FirstChannelAcquisitionSettings;
                    if (wavelengthSettings != null && oldImageSetupSettings != null)
                    {
                        oldImageSetupSettings.UpdateSettings(wavelengthSettings);

                        oldImageSetupSettings.ChannelAcquisitionSettings.FirstChannelAcquisitionSettings.ChannelAcquisitionInfo.Copy(fca.ChannelAcquisitionInfo);
                    }
                }

            }

            long elementPosition = 0L;
            // The injector strings are optional; when the element is found they are read in the
            // order Serialize writes them.
            if (sectionReader.GetElement("NumberOfInjectors", 0L, out elementPosition) != null)
            {
                NumberOfInjectors = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
                InjectorSerialNumber = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
                InjectorCountProperties = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
            }

            return true;
        }

        /// <summary>
        /// Write order must match Deserialize: base, well area, image setup, image analysis, then
        /// the three injector strings.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter); // Write common maxline settings

            SerializableObjectUtilities.WriteItem(sectionWriter, ImagingWellAreaSettings, "ImagingWellAreaSettings");
            SerializableObjectUtilities.WriteItem(sectionWriter, ImageSetupSettings, "ImageSetupSettings");
            SerializableObjectUtilities.WriteItem(sectionWriter, ImageAnalysisSettings, "ImageAnalysisSettings");

            // Runtime injector details are written as empty strings when the writer strips runtime
            // info.
            SerializableObjectUtilities.WriteItem(sectionWriter, sectionWriter.RemoveRuntimeInfo ? "" : NumberOfInjectors,
                "NumberOfInjectors");
            SerializableObjectUtilities.WriteItem(sectionWriter, sectionWriter.RemoveRuntimeInfo ? "" : InjectorSerialNumber,
                "InjectorSerialNumber");
            SerializableObjectUtilities.WriteItem(sectionWriter, sectionWriter.RemoveRuntimeInfo ? "" : InjectorCountProperties,
                "InjectorCountProperties");
        }

        /// <summary>
        /// White-light imaging gets imaging wavelength settings; the listed techniques use tune
        /// wavelengths with a MONO or INJECTOR cartridge; everything else uses the base.
        /// </summary>
        protected override void UpdateWavelengthSettings()
        {
            MeasureTech vertexTechnique = SelectedMethod;
            switch (vertexTechnique)
            {
                case MeasureTech.WhiteLightImaging:
                    ParadigmImagingWavelengthSettings vertexWavelengthSettings;

                    // An exact type match is required, so a subclass of the imaging wavelength
                    // settings is not copied and a new default object is used instead.
                    if (WavelengthSettings != null && WavelengthSettings.GetType() == typeof(ParadigmImagingWavelengthSettings))
                    {
                        vertexWavelengthSettings =
                            new ParadigmImagingWavelengthSettings(WavelengthSettings as ParadigmImagingWavelengthSettings);
                    }
                    else
                    {
                        vertexWavelengthSettings = new ParadigmImagingWavelengthSettings();
                    }

                    // Fluorescence values are applied before assignment, so the setter receives a
                    // fully prepared object.
                    SetFluorescenceFiWavelenghtValues(vertexWavelengthSettings);
                    WavelengthSettings = vertexWavelengthSettings;
                    break;
                case MeasureTech.PellalinFixedDual:
                case MeasureTech.PellalinKinetic:
                case MeasureTech.PellalinSpectrum:
                case MeasureTech.PellalinPolarization:
                case MeasureTech.PellalinMembraneScan:
                case MeasureTech.PellalinMembraneDipping:
                case MeasureTech.PellalinTimeResolved:
                case MeasureTech.PellalinRef:
                case MeasureTech.PellalinRefDual:
                case MeasureTech.PellalinRef2:
                case MeasureTech.LaunchStoic:
                case MeasureTech.LaunchStoicOverlap:
                    // The cartridge comparison is exact and case-sensitive.
                    if (SelectedCartridge == "MONO" || SelectedCartridge == "INJECTOR")
                    {
                        WavelengthSettings = UpdateTuneWavelengthSettings();
                    }
                    else
                    {
                        base.UpdateWavelengthSettings();
                    }
                    break;
                default:
                    base.UpdateWavelengthSettings();
                    break;
            }
        }

        /// <summary>
        /// Without a MONO or INJECTOR cartridge the base rules apply; otherwise the technique picks
        /// one of three sensitivity types and fills it.
        /// </summary>
        protected override void UpdateSensitivitySettings()
        {
            if (SelectedCartridge != "MONO" && SelectedCartridge != "INJECTOR")
            {
                base.UpdateSensitivitySettings();
                return;
            }
            switch (SelectedMethod)
            {
                case MeasureTech.FluorescenceIntensityTop:
                case MeasureTech.Luminescence:
                case MeasureTech.Dual:
                case MeasureTech.FluorescencePolarization:
                case MeasureTech.PellalinFixedDual:
                case MeasureTech.PellalinFP:
                case MeasureTech.PellalinKinetic:
                case MeasureTech.PellalinSpectrum:
                    {
                        // Assigns the field directly and then fills the new object in place.
                        mSensitivitySettings = new LmbSensitivitySettings();
                        SetSensitivitySettings(false, mSensitivitySettings as LmbSensitivitySettings);
                        break;
                    }
                case MeasureTech.PellalinPolarization:
                case MeasureTech.PellalinTimeResolved:
                case MeasureTech.PellalinRef:
                case MeasureTech.PellalinRefDual:
                case MeasureTech.PellalinRef2:
                case MeasureTech.LaunchStoic:
                case MeasureTech.LaunchStoicOverlap:
                    {
                        // These techniques use PMT settings filled with the fluorescence defaults.
                        mSensitivitySettings = new ParadigmPMTSettings();
                        SetFluorescenceSensitivitySettingValues((ParadigmPMTSettings)mSensitivitySettings);
                        break;
                    }
                case MeasureTech.PellalinMembraneDipping:
                    {
                        // Membrane dipping uses membrane PMT settings for membrane-scan read types
                        // and otherwise LmbSensitivitySettings with bottom reading allowed.
                        if (ReadTypeHelper.IsMembraneScanKind(ReadType))
                        {
                            mSensitivitySettings = new ParadigmMembranePMTSettings();
                            SetFluorescenceSensitivitySettingValues((ParadigmMembranePMTSettings)mSensitivitySettings);
                        }
                        else
                        {
                            mSensitivitySettings = new LmbSensitivitySettings();
                            SetSensitivitySettings(true, mSensitivitySettings as LmbSensitivitySettings);
                        }
                        break;
                    }
                default:
                    // currently there are no other settings types from Minimax so the base is used for all other reading methods.
                    base.UpdateSensitivitySettings();
                    // The base class handles every technique not listed.
                    break;
            }
        }

        /// <summary>
        /// Assigns through the property, so any logic in its setter runs.
        /// </summary>
        public void AssignSensitivitySettings(MaxlineSensitivitySettings settings)
        {
            SensitivitySettings = settings;
        }

        public void SetSelectedMethod(MeasureTech method)
        {
            // Writes the field directly, bypassing the SelectedMethod property.
            _mSelectedMethod = method;
        }

        public void SetAutomixSettings(AutomixSettings automixSettings)
        {
            AutomixSettings = automixSettings;
        }

        /// <summary>
        /// Returns the plate library
        /// </summary>
        /// <returns></returns>
        public SoftMaxPro.PlateLibrary.MicroplateLibrary GetPlateLibrary()
        {
            // Returns the static library shared by all settings instances.
            return ParadigmFilterMaxReaderSetting.PlateLibrary;
        }

        public void SetReadAreaSettings(ReadAreaSettings readArea)
        {
            ReadAreaSettings = readArea;
        }

        public void SetWavelengthSettings(WavelengthSettings wavelengthSettings)
        {
            WavelengthSettings = wavelengthSettings;
        }

        protected override void SetIntegrationStartEndTimeProperty()
        {
            // For LmbSensitivitySettings the start is the measurement delay and the end is the
            // start plus the integration time. Example: a delay of 100 and an integration time of
            // 400 give 100 and 500.
            if (SensitivitySettings is LmbSensitivitySettings)
            {
                _mIntegrationStartTime = ((LmbSensitivitySettings)SensitivitySettings).MeasurementDelay;
                _mIntegrationEndTime = _mIntegrationStartTime + ((LmbSensitivitySettings)SensitivitySettings).IntegrationTime;
            }
            else
            {
                base.SetIntegrationStartEndTimeProperty();
            }
        }

        /// <summary>
        /// Example: three spectral samples in an Endpoint read make BestGain fall back to
        /// SystemGain; any other gain setting is left unchanged.
        /// </summary>
        protected virtual void SetPmtGain(LmbSensitivitySettings lmbSensitivitySettings)
        {
            // If auto pmt gain is disabled or unsupported then we need to disable the auto PMT settings choice
            // By default auto PMT settings choice is enabled.
            // If we want to use AutoPMTGain, but we cannot, then choose between best and system or leave previous setting.
            // In case of fluorescence multiple wavelengths, Scans method and for Manual method, 
            // PMT choices between BEST and System should be invalidated if previous setting was AutoPMT.
            if (!lmbSensitivitySettings.IsAutoPMTSupported ||
                ((WavelengthSettings.NumberOfSpectralSamples > 1 && ReadType != ReadType.Manual) || !lmbSensitivitySettings.IsPmtGainSelectable))
            {
                // allow only manual gain choices
                if(lmbSensitivitySettings.PmtGainSetting == PmtSettingType.BestGain)
                    lmbSensitivitySettings.PmtGainSetting = PmtSettingType.SystemGain;
            }
        }

        /// <summary>
        /// Sets the capability flags, gain and voltage, then overwrites times and pulses from the
        /// detect method parameters when a method exists; a null target returns at once.
        /// </summary>
        private void SetSensitivitySettings(bool usesExcitation, LmbSensitivitySettings lmbSensitivitySettings)
        {
            if (lmbSensitivitySettings == null)
            {
                return;
            }

            // Gain options are refreshed before the flags below, which depend on them.
            UpdatePmtGainOptions();
            // Both fields start disabled, and only the matching detect method parameters enable
            // them again.
            lmbSensitivitySettings.IsFlashesPerReadEnable = false;
            lmbSensitivitySettings.IsIntegrationTimeEnabled = false;
            lmbSensitivitySettings.IsPMTCommandsSupported = CanSetPmtGain;
            lmbSensitivitySettings.IsReadFromBottomSupported = usesExcitation;
            lmbSensitivitySettings.IsAutoPMTSupported = IsAutoPMTSupported;

            SetPmtGain(lmbSensitivitySettings);

            if (!lmbSensitivitySettings.IsPMTCommandsSupported)
            {
                // When PMT commands are unsupported the gain is forced to custom, overriding the
                // choice SetPmtGain just made.
                lmbSensitivitySettings.PmtGainSetting = PmtSettingType.CustomSetting;
            }

            // The voltage is reset to 500 every time these settings are rebuilt.
            lmbSensitivitySettings.PmtVoltage = 500;


            // Without a detect method, the defaults set above remain.
            if (DetectMethod == null)
            {
                return;
            }

            const string intTimeName = "IntegrationTime";
            const string intTime1Name = "IntegrationTime1";
            const string intTime2Name = "IntegrationTime2";
            const string ledTime = "LedTime";
            const string deleyMeasTime = "Deley2MeasTime";
            const string deleyMeasTime1 = "Deley2MeasTime1";
            const string deleyMeasTime2 = "Deley2MeasTime2";

            foreach (MethodParameter vertexParameter in DetectMethod.Parameters)
            {
                // IntegrationTime and IntegrationTime1 fill the same fields, so when both are
                // present the later one in the list wins.
                if (vertexParameter.Name == intTimeName || vertexParameter.Name == intTime1Name)
                {
                    // Parameter values, maxima and minima are multiplied by 1000. Example: 0.02
                    // becomes 20.
                    lmbSensitivitySettings.IntegrationTime = (double)vertexParameter * 1000.0;
                    lmbSensitivitySettings.IntegrationTimeMax = vertexParameter.Max * 1000.0;
                    lmbSensitivitySettings.IntegrationTimeMin = vertexParameter.Min * 1000.0;
                    lmbSensitivitySettings.IsIntegrationTimeEnabled = !vertexParameter.Hidden;
                }
                else if (vertexParameter.Name == "NrOfPulses")
                {
                    // The pulse count is taken unscaled and truncated to an int.
                    lmbSensitivitySettings.FlashesPerRead = (int)vertexParameter;
                    lmbSensitivitySettings.MaximumFlashesPerRead = (int)vertexParameter.Max;
                    // A hidden parameter disables the field; a visible one enables it.
                    lmbSensitivitySettings.IsFlashesPerReadEnable = !vertexParameter.Hidden;
                }
                else if (vertexParameter.Name == intTime2Name)
                {
                    lmbSensitivitySettings.IntegrationTimeSecond = (double)vertexParameter * 1000.0;
                    lmbSensitivitySettings.IntegrationTimeSecondMax = vertexParameter.Max * 1000.0;
                    lmbSensitivitySettings.IntegrationTimeSecondMin = vertexParameter.Min * 1000.0;
                    lmbSensitivitySettings.IntegrationTimeSecondIsHidden = vertexParameter.Hidden;
                }
                else if (vertexParameter.Name == ledTime)
                {
                    lmbSensitivitySettings.ExcitationTime = (double)vertexParameter * 1000.0;
                    lmbSensitivitySettings.ExcitationTimeMax = vertexParameter.Max * 1000.0;
                    lmbSensitivitySettings.ExcitationTimeMin = vertexParameter.Min * 1000.0;
                    lmbSensitivitySettings.ExcitationTimeIsHidden = vertexParameter.Hidden;
                }
                else if (vertexParameter.Name == deleyMeasTime || vertexParameter.Name == deleyMeasTime1)
                {
                    // Deley2MeasTime and Deley2MeasTime1 both fill the first measurement delay;
                    // the last match wins.
                    lmbSensitivitySettings.MeasurementDelay = (double)vertexParameter * 1000.0;
                    lmbSensitivitySettings.MeasurementDelayMax = vertexParameter.Max * 1000.0;
                    lmbSensitivitySettings.MeasurementDelayMin = vertexParameter.Min * 1000.0;
                    lmbSensitivitySettings.MeasurementDelayIsHidden = vertexParameter.Hidden;
                }
                else if (vertexParameter.Name == deleyMeasTime2)
                {
                    lmbSensitivitySettings.MeasurementDelaySecond = (double)vertexParameter * 1000.0;
                    lmbSensitivitySettings.MeasurementDelaySecondMax = vertexParameter.Max * 1000.0;
                    lmbSensitivitySettings.MeasurementDelaySecondMin = vertexParameter.Min * 1000.0;
                    lmbSensitivitySettings.MeasurementDelaySecondIsHidden = vertexParameter.Hidden;
                }
            }
        }

        /// <summary>
        /// False only for Endpoint reads; every other read type allows auto PMT.
        /// </summary>
        public virtual bool IsAutoPMTSupported
        {
            get
            {
                var vertexFluorReadType = ReadType;
                if (vertexFluorReadType == ReadType.Endpoint)
                {
                    return false;
                }
                return true;
            }
        }

        protected override ParadigmMoreSettings GetFluorescenceMoreSettings()
        {
            ParadigmMoreSettings vertexMoreSettings = base.GetFluorescenceMoreSettings();
            // Attenuation is switched off for all fluorescence reads on this reader.
            vertexMoreSettings.AttenuationIsSupported = false;
            return vertexMoreSettings;
        }

        /// <summary>
        /// Imaging uses the base fluorescence settings without attenuation and with a
        /// WavelengthBased read order.
        /// </summary>
        private ParadigmMoreSettings GetImagingMoreSettings()
        {
            ParadigmMoreSettings vertexMoreSettings = base.GetFluorescenceMoreSettings();
            vertexMoreSettings.AttenuationIsSupported = false;

            vertexMoreSettings.ReadOrder = ProcModes.WavelengthBased;

            return vertexMoreSettings;
        }

        #endregion override methods
        #region public properties overrides

        public override bool ShowOptimizationDialog
        {
            get
            {
                // Imaging modes never show the optimization dialog, and setting it while imaging
                // stores false whatever value is given.
                if (ReadModeHelper.IsImagingKind(ReadMode))
                {
                    return false;
                }
                return base.ShowOptimizationDialog;
            }
            set
            {
                if (ReadModeHelper.IsImagingKind(ReadMode))
                {
                    base.ShowOptimizationDialog = false;
                    return;
                }
                base.ShowOptimizationDialog = value;
            }
        }

        #endregion public properties overrides
        #region export methods overrides
        public override MaxlineSettingsPaneViewModel GetSettingsViewModel()
        {
            // The reference is passed by ref, so the view model can replace the object it points
            // to.
            return LMBSettingsPaneViewModel.Generate(ref _lmbSettings, MParadigmReaderModel);
        }

        /// <summary>
        /// With imaging analysis the header is the reader root plus the wavelength elements;
        /// otherwise it is the full settings element. Analysis headers are appended only in the
        /// first case.
        /// </summary>
        public override XElement GetSettingsHeaderForXmlExport()
        {
            XElement root;
            
            if(IsImagingAnalysisUsed)
            {
                root = GetReaderSettingsXElementRoot();
                foreach (var element in WavelengthSettings.XElements)
                {
                    root.Add(element);
                }
            }
            else
            {
                root = GetSettingsXElement();
            }
            AddMoreXmlHeaderElements(root);
            return root;
        }

        public override string GetTabDelimitedSettingsHeaderForTextExport()
        {
            MaxlineSettingsExportHelper helper = new MaxlineSettingsExportHelper();

            // The common Maxline header comes first, followed by the excitation and analysis
            // columns from this class.
            return helper.GetTabDelimitedSettingsHeader(this) + GetTabDelimitedSettingsHeader();
        }

        public override Collection<double> GetWavelengths()
        {
            return WavelengthSettings.GetWavelengthValuesList();
        }

        public override string GetExcitationWavelength
        {
            get
            {
                // Non-imaging wavelength settings use the base text; imaging ones list the
                // excitation of every selected pair, separated by single spaces.
                if (!(WavelengthSettings is ParadigmImagingWavelengthSettings)) return base.GetExcitationWavelength;

                var wavelengthPairs = (WavelengthSettings as ParadigmImagingWavelengthSettings).SelectedWavelengthPairs.Select( (wp) => StringUtils.WavelengthToString(wp.ExcitationWavelength));
                return String.Join (" ", wavelengthPairs);
            }
        }

        public override object GetSettingsHeader()
        {
            return GetSettingsXElement();
        }

        private void AddMoreXmlHeaderElements(XElement xmlHeaders)
        {
            if (IsImagingAnalysisUsed)
            {
                ImageAnalysisSettings.AddXmlHeaderElements(xmlHeaders);
            }
        }

        private bool IsImagingAnalysisUsed { get
        {
            // True only for an imaging mode with analysis settings present.
            return ReadModeHelper.IsImagingKind(ReadMode) && ImageAnalysisSettings != null;
        }
        }

        protected virtual string GetTabDelimitedSettingsHeader()
        {
            // The excitation column always ends with a tab; analysis columns follow only in
            // imaging modes.
            string ret = GetExcitationWavelength + "\t";

            if (ReadModeHelper.IsImagingKind(ReadMode) && (ImageAnalysisSettings != null))
            {
                ret += ImageAnalysisSettings.GetTabDelimitedSettingsHeader();
            }

            return ret;
        }
        #endregion export methods overrides
        #region protected methods
        /// <summary>
        /// Builds the imaging parameter suite in a fixed order; analysis parameters are included
        /// only when a fluorescence channel or transmitted light is selected.
        /// </summary>
        protected ParameterSuite GetImagingSettingsParameters()
        {
            ParameterSuite parameterSuite = CreateSettingsParameters();
            parameterSuite.AddParameter(TimeBasedSettings.ParameterSummary);

            ParameterSuite readMode = new ParameterSuite("ReadModexID");
            readMode.DisplayName = MethodDisplayText; 
            parameterSuite.AddParameter(readMode);
            parameterSuite.AddParameter(WavelengthSettings.ParameterSummary);
            
            if (mPlate != null)
            {
                parameterSuite.AddParameter(mPlate.ParameterSummary);
            }
            if (ReadAreaSettings != null)
            {
                parameterSuite.AddParameter(ReadAreaSettings.ParameterSummary);
            }
            if (ImagingWellAreaSettings != null && ImagingWellAreaSettings.ParameterSummary != null)
            {
                parameterSuite.AddParameter(ImagingWellAreaSettings.ParameterSummary);
            }
            if (ImageSetupSettings != null && ImageSetupSettings.ParameterSummary != null)
            {
                parameterSuite.AddParameter(ImageSetupSettings.ParameterSummary);
            }
            var wavelengthSettings = WavelengthSettings as ParadigmImagingWavelengthSettings;
            if (wavelengthSettings != null && (wavelengthSettings.IsFlouroChannelSelected || wavelengthSettings.IsTransmittedLightSelected))
            {
                if (ImageAnalysisSettings != null && ImageAnalysisSettings.ParameterSummary != null)
                {
                    parameterSuite.AddParameter(ImageAnalysisSettings.ParameterSummary);
                }
            }

            return parameterSuite;
        }

        public override ParameterSuite GetSettingsParameters()
        {
            // Imaging modes use the dedicated suite and skip the ReadModex handling below.
            if (ReadModeHelper.IsImagingKind(ReadMode))
            {
                return GetImagingSettingsParameters();
            }

            ParameterSuite orgParameterSuite = base.GetSettingsParameters();

            string readmodexstring = string.Empty;
            bool monoReadModexFound = false;

            // Find out if we have a mono method. Two things can tell us that; method has a ReadModex,
            // or that ReadModex-string has a value of a monochromator.
            foreach (ParameterSuite ps in orgParameterSuite.Parameters)
            {
                if (ps.ID.Equals(StringConstants.Const_ReadModexID, StringComparison.OrdinalIgnoreCase))
                {
                    readmodexstring = ps.DisplayName;
                }
                // Any parameter whose display name is null or starts with the Mono constant takes
                // the ReadModex name found so far; one listed before ReadModex gets the empty
                // string.
                if (ps.DisplayName == null || ps.DisplayName.StartsWith(StringConstants.Const_Mono, StringComparison.OrdinalIgnoreCase))
                {
                    ps.DisplayName = readmodexstring;
                    monoReadModexFound = true;
                }
            }

            // When a rename happened, the suite is rebuilt under the read-settings ID without the
            // ReadModex entry.
            if (monoReadModexFound)
            {
                ParameterSuite settings = new ParameterSuite(StringConstants.Const_ReadSettingsID);

                foreach (ParameterSuite ps in orgParameterSuite.Parameters)
                {
                    if (!ps.ID.Equals(StringConstants.Const_ReadModexID, StringComparison.OrdinalIgnoreCase))
                    {
                        settings.AddParameter(ps);
                    }
                }

                orgParameterSuite = settings;
            }

            return orgParameterSuite;
        }

        /// <summary>
        /// After the base check, the three imaging sub-settings must also be equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
            {
                return false;
            }
            LMBSettings other = (LMBSettings)obj;

            if (!ImageSetupSettings.Equals(other.ImageSetupSettings))
            {
                return false;
            }
            if (!ImageAnalysisSettings.Equals(other.ImageAnalysisSettings))
            {
                return false;
            }
            if (!ImagingWellAreaSettings.Equals(other.ImagingWellAreaSettings))
            {
                return false;
            }
            return true;
        }

        protected override bool CanSetPmtGain
        {
            get
            {
                // PMT gain can be set only with a MONO cartridge in EndpointReadMode.
                if (SelectedCartridge == "MONO" && ReadMode == ReadMode.EndpointReadMode)
                {
                    return true;
                }
                return false;
            }
        }

        public override bool IsOfflineReadCapable()
        {
            // Only image re-analysis can run without a reader.
            return ReadMode == ReadMode.ImageAnalysis;
        }

        public override IZoomWellControl GetZoomWellControl(IPlateInfo info)
        {
            // Non-imaging modes get no control; imaging modes also store info in PlateInfo as a
            // side effect.
            if (!ReadModeHelper.IsImagingKind(ReadMode)) return null;
            PlateInfo = info;
            return ZoomWellControl.GetZoomWellControl(this);
        }

        public override bool IsZoomWellControlAvailable()
        {
            return ReadModeHelper.IsImagingKind(ReadMode);
        }

        /// <summary>
        /// Kinetic reads and all imaging modes need a save before data operations.
        /// </summary>
        public override bool IsSaveBeforeDataOperationRequired()
        {
            if (ReadType == ReadType.Kinetic)
            {
                return true;
            }
            return ReadModeHelper.IsImagingKind(ReadMode);
        }
        public override bool IsMeasurementListAvailable()
        {
            return ReadModeHelper.IsImagingKind(ReadMode);
        }

        public override IEnumerable<IReaderAccessorProperties> Measurements()
        {
            if (IsMeasurementListAvailable())
            {
                // Measurements come from the analysis settings in imaging modes; in all other
                // cases the result is null.
                return ImageAnalysisSettings != null ? ImageAnalysisSettings.AnalysisMeasurements() : null;
            }
            return null;
        }

        public override string MeasurementChoiceLabelName()
        {
            return Resources.ImagingMeasurementsDisplayLabelString;
        }

        public override IReaderDataOperations GetReaderDataOperationsInterface()
        {
            // Imaging uses the shared helper and membrane scans use a factory object chosen by
            // read type; all other reads have no data operations.
            if (ReadModeHelper.IsImagingKind(ReadMode))
            {
                return ReaderDataOperationsHelper.ReaderDataOperations;
            }

            if (ReadTypeHelper.IsMembraneScanKind(ReadType))
            {
                return ReaderDataOperationsFactory.Generate(ReadType);
            }
            return null;
        }

        public override IExternalOperations GetPlateDataOperations()
        {
            if (ReadModeHelper.IsImagingKind(ReadMode))
            {
                return PellalinExternalDataOperations.GetPellalinExternalDataOperations();
            }
            return null;
        }

        public override bool IsPlateUsedForRead()
        {
            // Re-analysis works on stored images, so it does not use the plate.
            if (ReadMode == ReadMode.ImageAnalysis)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only LmbSensitivitySettings are affected; tune wavelengths decide selectability by
        /// excitation, tune spectra are always selectable, and other types keep the current flag. A
        /// non-selectable gain is forced to SystemGain.
        /// </summary>
        public void UpdatePmtGainOptions()
        {
            var lmbSensitivitySettings = SensitivitySettings as LmbSensitivitySettings;
            if (lmbSensitivitySettings != null)
            {
                if (WavelengthSettings is ParadigmTuneWavelengthSettings)
                {
                    lmbSensitivitySettings.IsPmtGainSelectable = CanChangePmtGain(WavelengthSettings as ParadigmTuneWavelengthSettings);
                }
                else if (WavelengthSettings is ParadigmTuneSpectrumWavelengthSettings)
                {
                    lmbSensitivitySettings.IsPmtGainSelectable = CanChangePmtGain();
                }
                
                if (!lmbSensitivitySettings.IsPmtGainSelectable)
                {
                    lmbSensitivitySettings.PmtGainSetting = PmtSettingType.SystemGain;
                }
            }
        } 
        #endregion
        
        public void SetCalibratedInterval(CalibrationIntervalType intervalType)
        {
            CalibrateInterval = intervalType;
        }

        /// <summary>
        /// Runs the base sensitivity update through the interface, skipping this class's
        /// cartridge-based override.
        /// </summary>
        void ILMBSettings.UpdateSensitivitySettings()
        {
            base.UpdateSensitivitySettings();
        }

        /// <summary>
        /// Examples: one pair at 350 returns true; one pair at 485 falls inside 430..680 and
        /// returns false; an excitation of 0 or more than one pair also returns false.
        /// </summary>
        protected virtual bool CanChangePmtGain(ParadigmTuneWavelengthSettings wlSettings)
        {
            //Gain type is changeable if
            //only one wavelength is selected and
            //the wavelength is not zero and
            //LED range is between 430-680nm
            if (wlSettings.NrOfWavelengthPairs > 1) return false;
            if (wlSettings.Excitation == 0) return false;
            if (wlSettings.Excitation >= LedRangeStart &&
                wlSettings.Excitation <= LedRangeEnd) return false;
            return true;
        }

        public override void UpdateRunTimeParameters(IMultiModeReader reader)
        {
            // Two injectors are reported when fluidics is supported, otherwise one; both values
            // are set before the base update runs.
            NumberOfInjectors = Fluidics.IsSupported ? "2" : "1";
            InjectorSerialNumber = "INJECTOR";
            base.UpdateRunTimeParameters(reader);
        }

        private static bool CanChangePmtGain()
        {
            // Tune spectrum wavelength settings always allow the gain to be chosen.
            return true;
        }

        /// <summary>
        /// After optimization, gain options are refreshed; when gain is selectable and auto PMT is
        /// supported, both the settings and the detect method switch to best or auto gain.
        /// </summary>
        public override void UpdateSettingsAfterWavelengthOptimization()
        {
            UpdatePmtGainOptions();

            var lmbSettings = SensitivitySettings as LmbSensitivitySettings;
            if (lmbSettings != null && lmbSettings.IsPmtGainSelectable && lmbSettings.IsAutoPMTSupported)
            {
                SensitivitySettings.PmtGainSetting = PmtSettingType.BestGain;
                DetectMethod.PmtGain.GainType = PmtGainType.Auto;
            }
        }

        public virtual bool IsImageAnalysisMode()
        {
            return ReadMode == ReadMode.ImageAnalysis;
        }

        public override int GetHashCode()
        {
            // Only the base hash and ReadMode go into the hash; the imaging sub-settings compared
            // in Equals are not included.
            return 1
                   ^ base.GetHashCode()
                   ^ ReadMode.GetHashCode();
        }

        public override void OnReadAreaModified()
        {
            base.OnReadAreaModified();
            // After the base update, the image setup controller for the current mode receives the
            // new read area and plate; with no controller nothing more happens.
            IImageSetupSettingsController imageSettings = ImageSetupModelControllerFactory.Generate(ReadMode, ImageSetupSettings);
            if (imageSettings == null)
            {
                return;
            }
            imageSettings.ReadAreaSettingsChanged(mReadAreaSettings, Plate);
        }

        void ILMBSettings.AutoImportMicroplate()
        {
            // Exposes the base microplate import through the interface.
            base.AutoImportMicroplate();
        }
    }
}

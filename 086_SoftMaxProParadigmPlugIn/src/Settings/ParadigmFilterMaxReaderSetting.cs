/*
 * Holds the settings for one filter-based reader setup and keeps its sub-settings (automix,
 * sensitivity, more, time-based, wavelength and plate) in line with the selected measurement
 * technique and detection method. SetMethod maps a technique to a read mode, and UpdateSettings
 * then rebuilds each sub-setting from it. Assigning DetectMethod pushes the method's ranges and
 * parameters into the sub-settings that already exist. Serialize and Deserialize write and read
 * one fixed sequence of section elements, so their orders must stay matched. Configure and
 * UpdateRunTimeParameters pass instrument, cartridge and integration data to the plate or cuvette
 * data access through accessors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using DocumentModelInterface;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
 using SoftMaxPro.PlateLibrary;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.DynamicHelp;
using System.Resources;
using SoftMaxPro.Constants;
using ReadType = SoftMaxPro.ReaderInterface.ReadType;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    /// <summary>
    /// A Paradigm Filter Reader SMP Setting. 
    /// </summary>
    public abstract class ParadigmFilterMaxReaderSetting : MaxlineSettings, IParadigmFilterMaxReaderSettings
    {
        /// <summary>
        /// Backing store for DetectMethod. GetCartridgeSerialNumberFromMethod and
        /// UpdatePropertyValue read it directly, so while it is null they return an empty serial or
        /// leave the custom values unchanged.
        /// </summary>
        protected IDetectMethod _mDetectMethod;
        private MicroplateLibrary _mLibrary;
        /// <summary>
        /// Stored by Configure and reused later by UpdateRunTimeParameters and
        /// UpdateCustomParameters. It stays null until Configure runs.
        /// </summary>
        protected IPlateOrCuvetteDataAccess _plateOrCuvetteDataAccess;
        /// <summary>
        /// Explicit read height. Zero or less means none is set, and the ReadingHeight getter then
        /// falls back to reader and plate values.
        /// </summary>
        private double _mReadingHeight;
        /// <summary>
        /// Conversion message. Any non-empty text makes GetConvertErrorOccured report true.
        /// </summary>
        protected string mConvertError;

        public abstract void DeserializeSpecialReaderItems(ISectionReader sectionReader);
        public abstract void SerializeSpecialReaderItems(ISectionWriter sectionWriter);

        /// <summary>
        /// Integration start and end, kept in the same scale as the PMT MeasurementDelay and
        /// IntegrationTime. The MinValue start makes IntegrationStartTime and IntegrationStopTime
        /// return int.MinValue until a sensitivity setup fills these in.
        /// </summary>
        protected double _mIntegrationStartTime = double.MinValue;
        protected double _mIntegrationEndTime = double.MinValue;
        /// <summary>
        /// NaN marks these custom values as not yet read. UpdateCustomParameters and
        /// GetReaderAccessorParameters skip any value that is still NaN.
        /// </summary>
        protected double _mRedEfficiency = double.NaN;
        protected double _mGreenEfficiency = double.NaN;
        protected double _mInstrumentGFactor = double.NaN;
        /// <summary>
        /// Set together with UsedMeasuringUnitSerialNumber by UpdateRunTimeParameters.
        /// </summary>
        protected string _mUsedCartridgeSerial = "";
        /// <summary>
        /// Both lists start empty. SetSupportedReadModes and SetSupportedReadTypes replace the
        /// collection objects rather than copying items into them.
        /// </summary>
        private Collection<ReadMode> _mReadModes = new Collection<ReadMode>();
        private Collection<ReadType> _mReadTypes = new Collection<ReadType>();
        protected MeasureTech _mSelectedMethod = MeasureTech.Absorbance;
        protected bool mConvertErrorOccured = false;
        protected string mMicroplateGroup = "ParadigmGroup";

        /// <summary>
        /// Static, so it is shared by all instances and PlateLibrary loads never run at the same
        /// time.
        /// </summary>
        private static readonly object MLocker = new object();

        /// <summary>
        /// Constructor. 
        /// </summary>
        public ParadigmFilterMaxReaderSetting()
        {
            // The descriptor must exist before the first 96-well plate of the group is assigned to
            // it. The string properties start empty rather than null, which matters to
            // GetReaderAccessorParameters, where only null skips a key.
            mPlate = new ParadigmPlateDescriptorSettings();
            // MicroplateGroup already returns the field initializer's group here, because field
            // initializers run before any constructor body.
            Plate.Microplate = LabwareUtil.GetFirstPlateInfo(96, PlateLibrary, MicroplateGroup);
            UpdateReadAreaSettings();
            UsedInstrumentName = string.Empty;
            UsedInstrumentSerialNumber = string.Empty;
            UsedMeasuringUnitName = string.Empty;
            UsedMeasuringUnitSerialNumber = string.Empty;
            NumberOfInjectors = string.Empty;
            InjectorSerialNumber = string.Empty;
            PlateBarcode = string.Empty;
        }

        /// <summary>
        /// Copies another settings object after the base constructor has copied its part.
        /// originalSettings.Plate must be a ParadigmPlateDescriptorSettings, or the cast below
        /// throws, and mPlate ends up as a clone of that plate.
        /// </summary>
        public ParadigmFilterMaxReaderSetting(IParadigmFilterMaxReaderSettings originalSettings) : base(originalSettings)
        {
            _mSelectedMethod = originalSettings.SelectedMethod;
            ParadigmReader = originalSettings.ParadigmReader;
            mMicroplateGroup = originalSettings.MicroplateGroup;
            if (!(mPlate is ParadigmPlateDescriptorSettings)) mPlate = new ParadigmPlateDescriptorSettings();
            var PlateTmp = (ParadigmPlateDescriptorSettings) ((ParadigmPlateDescriptorSettings) originalSettings.Plate).Clone();
            mPlate = PlateTmp;
            ReadingHeight = originalSettings.ReadingHeight;
            ShowOptimizationDialog = originalSettings.ShowOptimizationDialog;
            // Array assignment shares the original's array reference; it does not copy the
            // elements.
            SupportedMethods = originalSettings.SupportedMethods;
            // Integration times are copied only when both objects hold PMT settings. The chained
            // assignment copies MeasurementDelay and also stores it as the start, so a delay of 50
            // with an integration of 400 gives start 50 and end 450.
            if (SensitivitySettings is ParadigmPMTSettings && originalSettings.SensitivitySettings is ParadigmPMTSettings)
            {
                _mIntegrationStartTime = (SensitivitySettings as ParadigmPMTSettings).MeasurementDelay =(originalSettings.SensitivitySettings as ParadigmPMTSettings).MeasurementDelay;
                (SensitivitySettings as ParadigmPMTSettings).IntegrationTime = (originalSettings.SensitivitySettings as ParadigmPMTSettings).IntegrationTime;
                _mIntegrationEndTime = _mIntegrationStartTime + (SensitivitySettings as ParadigmPMTSettings).IntegrationTime;
            }
            // Runtime identity strings are copied as they are, null values included.
            UsedInstrumentName = originalSettings.UsedInstrumentName;
            UsedInstrumentSerialNumber = originalSettings.UsedInstrumentSerialNumber;
            UsedMeasuringUnitName = originalSettings.UsedMeasuringUnitName;
            UsedMeasuringUnitSerialNumber = originalSettings.UsedMeasuringUnitSerialNumber;
            NumberOfInjectors = originalSettings.NumberOfInjectors;
            InjectorSerialNumber = originalSettings.InjectorSerialNumber;
            InjectorCountProperties = originalSettings.InjectorCountProperties;
            PlateBarcode = originalSettings.PlateBarcode;
        }

        #region IParadigmFilterMaxReaderSettings Members

        /// <summary>
        /// Assigning a method passes it on to the sub-settings. For absorbance wavelength settings,
        /// the limits come from the method's first parameter and FilterCarriers becomes the read
        /// mode title; more settings and membrane or well-scan time-based settings receive the
        /// method too. A null value skips only the wavelength step.
        /// </summary>
        [XmlIgnore]
        public IDetectMethod DetectMethod
        {
            get { return _mDetectMethod; }
            set
            {
                _mDetectMethod = value;
                if (_mDetectMethod != null)
                {
                    var wavelengthSettings = mWavelengthSettings as ParadigmAbsorbanceWavelengthSettings;
                    if (wavelengthSettings != null && _mDetectMethod.Parameters != null &&
                        _mDetectMethod.Parameters.Length > 0)
                    {
                        wavelengthSettings.MinWavelength = _mDetectMethod.Parameters[0].Min;
                        wavelengthSettings.MaxWavelength = _mDetectMethod.Parameters[0].Max;
                        wavelengthSettings.ReadModeTitle = _mDetectMethod.FilterCarriers;
                    }
                }

                var MoreSettingsParadigm = mMoreSettings as ParadigmMoreSettings;
                if (MoreSettingsParadigm != null)
                    MoreSettingsParadigm.DetectionMethod = _mDetectMethod;
                // Membrane and well-scan read areas receive the plate cast to
                // ParadigmPlateDescriptorSettings, so Plate must be of that type when either is
                // active.
                if (mTimeBasedSettings is ParadigmMembraneReadAreaSettings)
                    (mTimeBasedSettings as ParadigmMembraneReadAreaSettings).SetInformationSource(DetectMethod,
                        (ParadigmPlateDescriptorSettings) Plate);
                else if (mTimeBasedSettings is ParadigmWellScanSettings)
                {
                    // Well scan needs a process mode. A method still at the enum default takes the
                    // current read order, or Standard if there are no more settings. A null
                    // DetectMethod skips this step.
                    if (DetectMethod != null && DetectMethod.ProcessMode == default(ProcModes))
                        DetectMethod.ProcessMode = MoreSettings != null
                            ? (MoreSettings as ParadigmMoreSettings).ReadOrder
                            : ProcModes.Standard;

                    (mTimeBasedSettings as ParadigmWellScanSettings).SetInformationSource(DetectMethod,
                        (ParadigmPlateDescriptorSettings) Plate);
                }
            }
        }

        /// <summary>
        /// While true, SetMethod does nothing.
        /// </summary>
        [XmlIgnore] public bool IsLoadedFromDisk {get;set;}
        [XmlIgnore] public MeasureTech[] SupportedMethods {get;set;}

        #endregion IParadigmFilterMaxReaderSettings Members

        /// <summary>
        /// Membrane scan kinds always report false. The stored flag keeps its last value and is
        /// returned again once the read type changes back.
        /// </summary>
        [XmlElement(Order = 17)]
        public virtual bool ShowOptimizationDialog
        {
            get
            {
                return !ReadTypeHelper.IsMembraneScanKind(ReadType) && _mShowOptimizationDialog;
            }
            set
            {
                _mShowOptimizationDialog = value;
            }
        }

        /// <summary>
        /// Resolved in this order: a positive stored height wins; otherwise zero if the height
        /// cannot be changed; otherwise the plate specification value divided by 100 when it lies
        /// in (0, 25]; otherwise the default for the plate's well count divided by 100. A
        /// specification value of 1000 yields 10.
        /// </summary>
        [XmlElement(Order = 14)]
        public double ReadingHeight
        {
            get
            {
                if (_mReadingHeight > 0) return _mReadingHeight;
                if (!CanReadHeightBeChanged)
                {
                    return 0.0;
                }

                // Plate.Microplate and its specification must be non-null on this path.
                var tmpReadingHeigh = Plate.Microplate.PlateSpecification.ReadingHeight / 100;
                if (tmpReadingHeigh > 0 && tmpReadingHeigh <= 25)
                    return tmpReadingHeigh;
                // Reached when the plate value is zero or above 25. For example, a specification
                // value of 3000 gives 30, which falls through to this default.
                return LabwareUtil.GetDefaultReadingHeightInHundredthOfMm(Plate.NumberOfWells) / 100;
            }
            set { _mReadingHeight = value; }
        }
        /// <summary>
        /// Read-only from outside. It changes through SetMethod or the protected field, and
        /// Serialize writes it.
        /// </summary>
        [XmlElement(Order = 12)]
        public MeasureTech SelectedMethod
        {
            get { return _mSelectedMethod; }
        }

        /// <summary>
        /// Kinetic reads get the kinetic automix type and every other read type gets the plain one.
        /// Both take their availability from IsAutomixAvailable, which returns true unless
        /// overridden.
        /// </summary>
        protected override void UpdateAutomixSettings()
        {
            if (mReadType == ReadType.Kinetic)
            {
                mAutomixSettings = new ParadigmKineticAutomixSettings {AutomixAvailable = IsAutomixAvailable()};
            }
            else
            {
                mAutomixSettings = new ParadigmAutomixSettings {AutomixAvailable = IsAutomixAvailable()};
            }
        }

        protected virtual bool IsAutomixAvailable()
        {
            return true;
        }

        public override void UpdateKineticIntervalSettings()
        {
            UpdateReaderKineticIntervalSettings();
        }

        /// <summary>
        /// Only traces the sample count for kinetic settings and changes no state.
        /// </summary>
        private void UpdateReaderKineticIntervalSettings()
        {
            if (TimeBasedSettings is ParadigmKineticSettings)
            {
                Trace.WriteLine("Kinetic Setting: " + TimeBasedSettings.NumberOfTimeSamples);
            }
        }

        /// <summary>
        /// Returns the stored collection itself, so changes a caller makes to it are seen by later
        /// calls.
        /// </summary>
        public override Collection<ReadMode> GetSupportedReadModes()
        {
            return _mReadModes;
        }

        public override Collection<ReadType> GetSupportedReadTypes()
        {
            return _mReadTypes;
        }

        public void SetSupportedReadModes(Collection<ReadMode> readModes)
        {
            _mReadModes = readModes;
        }

        public void SetSupportedReadTypes(Collection<ReadType> readTypes)
        {
            _mReadTypes = readTypes;
        }

        /// <summary>
        /// Builds the full cross product of every ReadMode and ReadType enum value, so 3 modes and
        /// 4 types would give 12 pairs. The lists set through SetSupportedReadModes and
        /// SetSupportedReadTypes are not consulted.
        /// </summary>
        public override Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
        {
            var supportedReadModeAndTypeList = new Collection<ReadModeAndType>();

            foreach (ReadMode readMode in Enum.GetValues(typeof(ReadMode)))
            {
                foreach (ReadType readType in Enum.GetValues(typeof(ReadType)))
                {
                    supportedReadModeAndTypeList.Add(new ReadModeAndType(readMode, readType));
                }
            }
            return supportedReadModeAndTypeList;
        }

        /// <summary>
        /// Fixed to Plate, which makes GetSettingsXElement and GetReaderSettingsXElementRoot take
        /// their plate branches unless a subclass overrides this.
        /// </summary>
        public override SettingsType SettingsType
        {
            get { return SettingsType.Plate; }
        }

        [XmlElement(Order = 11)]
        public string SelectedCartridge { get; set; }

        /// <summary>
        /// Each access loads the library again under the static lock, using the copy in resources
        /// when LabwareUtil.LoadLibrary returns null. Nothing is cached, so every read of the
        /// property is a separate load.
        /// </summary>
        public static MicroplateLibrary PlateLibrary
        {
            get
            {
                lock (MLocker)
                {
                    MicroplateLibrary plateLibrary = LabwareUtil.LoadLibrary();
                    if (plateLibrary == null)
                    {
                        var plateLibrarySerializer = new PlateLibrarySerializer();
                        plateLibrary = plateLibrarySerializer.LoadPlateLibraryFromResources();
                    }
                    return plateLibrary;
                }
            }
        }

        /// <summary>
        /// Microplate group.
        /// </summary>
        public override string MicroplateGroup
        {
            get { return mMicroplateGroup; }
        }



        /// <summary>
        /// XML export and GetSettingsHeader both return a freshly built tree from
        /// GetSettingsXElement.
        /// </summary>
        public override XElement GetSettingsHeaderForXmlExport()
        {
            return GetSettingsXElement();
        }

        public override string GetTabDelimitedSettingsHeaderForTextExport()
        {
            var helper = new MaxlineSettingsExportHelper();
            return helper.GetTabDelimitedSettingsHeader(this);
        }

        public override object GetSettingsHeader()
        {
            return GetSettingsXElement();
        }

        /// <summary>
        /// Builds the export tree in this order: root attributes, automix when present and more
        /// settings for plate setups, sensitivity except for Absorbance and imaging modes,
        /// time-based settings when they produce an element, then one element per wavelength.
        /// mMoreSettings must be set for plate setups, and mSensitivitySettings must be set
        /// whenever that branch runs.
        /// </summary>
        protected XElement GetSettingsXElement()
        {
            // Root
            XElement root = GetReaderSettingsXElementRoot();

            if (SettingsType == SettingsType.Plate)
            {
                //add automix if any
                if (mAutomixSettings != null) root.Add(mAutomixSettings.XElement);
                //always add more
                root.Add(mMoreSettings.XElement);
            }

            if ((ReadMode != ReadMode.Absorbance) && (!ReadModeHelper.IsImagingKind(ReadMode)))
                root.Add(mSensitivitySettings.XElement);

            // Only formatted for xml file
            XElement timeBased = mTimeBasedSettings.XElement;
            if (timeBased != null) root.Add(timeBased);

            // Only formatted for xml file
            foreach (XElement wavelength in WavelengthSettings.XElements)
            {
                root.Add(wavelength);
            }

            return root;
        }

        /// <summary>
        /// The root carries ReadMode and ReadType as enum names. Plate setups also carry the
        /// microplate name, so mPlate.Microplate must be set.
        /// </summary>
        protected XElement GetReaderSettingsXElementRoot()
        {
            XElement root = new XElement("InstrumentSettings");
            root.Add(new XAttribute("ReadMode", ReadMode));
            root.Add(new XAttribute("ReadType", ReadType));

            if (SettingsType == SettingsType.Plate)
                root.Add(new XAttribute("PlateType", mPlate.Microplate.MicroplateName));
            return root;
        }

        /// <summary>
        /// Saves the current plate into the library when the group has no plate with that name. A
        /// plate that is already present is left as it is.
        /// </summary>
        public void AutoImportMicroplate()
        {
            var libPlate = LabwareUtil.GetMicroplate(Plate.Microplate.MicroplateName, PlateLibrary, MicroplateGroup);
            if (libPlate == null && Plate.Microplate != null)
                LabwareUtil.SaveMicroplate(Plate.Microplate, PlateLibrary);
        }

        public string GetConvertErrors
        {
            get { return mConvertError; }
            set { mConvertError = value; }
        }

        /// <summary>
        /// True when the flag is set or any message is stored. Setting it to false does not clear
        /// the message, so it can still read true afterwards.
        /// </summary>
        public bool GetConvertErrorOccured
        {
            get { return mConvertErrorOccured || !string.IsNullOrEmpty(mConvertError); }
            set { mConvertErrorOccured = value; }
        }

        [XmlIgnore] public IParadigmFilterMaxReader ParadigmReader { get; set; }

        [XmlIgnore]
        public bool CanReadHeightBeChanged
        {
            get { return CheckReaderIfMethodCanChangeReadHeight(); }
        }

        /// <summary>
        /// Asks the reader only when a reader and a method are present and the method's technique
        /// matches SelectedMethod; a negative answer also clears the stored height, so
        /// ReadingHeight returns zero. Otherwise the height counts as changeable only if a positive
        /// height is already stored.
        /// </summary>
        protected virtual bool CheckReaderIfMethodCanChangeReadHeight()
        {
            if (ParadigmReader != null && DetectMethod != null && SelectedMethod == DetectMethod.MeasTech)
            {
                bool bRet = ParadigmReader.CanMethodChangeReadHeight(this, DetectMethod);
                if (!bRet) _mReadingHeight = 0.0;
                return bRet;
            }


            return (_mReadingHeight > 0.0);
        }

        [XmlIgnore]
        public double MinReadingHeight
        {
            get { return 0.5; }
        }

        /// <summary>
        /// Bottom reads cap at 6.0. Top reads allow 25 minus the plate height divided by 1000, so a
        /// plate height of 15000 gives 10.
        /// </summary>
        public double MaxReadingHeight
        {
            get
            {
                if (mSensitivitySettings != null && mSensitivitySettings.IsReadFromBottom)
                {
                    return 6.0;
                }

                return 25.0 - Plate.Microplate.PlateSpecification.PlateHeight / 1000;
            }
        }

        /// <summary>
        /// These strings take part in Equals, GetHashCode and the accessor parameters. Serialize
        /// writes only the four Used values and PlateBarcode, as empty strings when runtime info is
        /// removed; the injector strings are not written.
        /// </summary>
        public virtual string UsedInstrumentName { get; set; }
        public virtual string UsedInstrumentSerialNumber { get; set; }
        public virtual string UsedMeasuringUnitName { get; set; }
        public virtual string UsedMeasuringUnitSerialNumber { get; set; }
        public virtual string InjectorSerialNumber { get; set; }
        public virtual string NumberOfInjectors { get; set; }
        public virtual string PlateBarcode { get; set; }
        public virtual string InjectorCountProperties { get; set; }
        

        /// <summary>
        /// Well scan and membrane scan settings are built from the plate and linked at once to the
        /// current DetectMethod, which may still be null. Kinetic settings take this object, and
        /// other read types use the base behaviour.
        /// </summary>
        protected override void UpdateTimeBasedSettings()
        {
            switch (mReadType)
            {
                case ReadType.WellScan:
                    mTimeBasedSettings = new ParadigmWellScanSettings((ParadigmPlateDescriptorSettings) Plate);
                   (mTimeBasedSettings as ParadigmWellScanSettings).SetInformationSource(DetectMethod, (ParadigmPlateDescriptorSettings) Plate);
                    break;
                case ReadType.Kinetic:
                    mTimeBasedSettings = new ParadigmKineticSettings(this);
                    break;
                case ReadType.MembraneScan:
                    mTimeBasedSettings = new ParadigmMembraneReadAreaSettings((ParadigmPlateDescriptorSettings) Plate);
                    (mTimeBasedSettings as ParadigmMembraneReadAreaSettings).SetInformationSource(DetectMethod, (ParadigmPlateDescriptorSettings) Plate);
                    break;
                default:
                    base.UpdateTimeBasedSettings();
                    break;
            }
        }

        /// <summary>
        /// Lets subclasses remap a technique read from disk before it is applied. Here it only
        /// calls SetMethod, which does nothing while IsLoadedFromDisk is true.
        /// </summary>
        protected virtual void CorrectAndSetWrongSerializedSelectedMethod(MeasureTech selMethod)
        {
            SetMethod(selMethod);
        }

        /// <summary>
        /// Reads elements by position in the same order Serialize writes them, so adding, removing
        /// or reordering an element on one side needs the same change on the other. Several reads
        /// pass the type of the current instance, so each concrete type depends on what the earlier
        /// steps left in place.
        /// </summary>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            ReadType = SerializableObjectUtilities.ReadItem<ReadType>(sectionReader.GetFirst());
            ReadMode = SerializableObjectUtilities.ReadItem<ReadMode>(sectionReader.GetNext());
            // Subclass items sit between ReadMode and SelectedMethod, mirroring
            // SerializeSpecialReaderItems.
            DeserializeSpecialReaderItems(sectionReader);

            // Paradigm specific.
            var selMethod = SerializableObjectUtilities.ReadItem<MeasureTech>(sectionReader.GetNext());
            CorrectAndSetWrongSerializedSelectedMethod(selMethod);

            TimeBasedSettings = SerializableObjectUtilities.ReadItemOfParticularType<TimeBasedSettings>(sectionReader.GetNext(), TimeBasedSettings.GetType());

            SetWavelengthSettings(sectionReader);

            // For an SMP file, plate type name needs to be obtained from section
            // instead of from header.

            Plate = SerializableObjectUtilities.ReadItem<ParadigmPlateDescriptorSettings>(sectionReader.GetNext());
            // Runs right after the plate is read, so a plate the library does not know is saved
            // there.
            AutoImportMicroplate();
            ReadAreaSettings = SerializableObjectUtilities.ReadItem<ReadAreaSettings>(sectionReader.GetNext());
            AutomixSettings = SerializableObjectUtilities.ReadItemOfParticularType<AutomixSettings>(sectionReader.GetNext(), AutomixSettings.GetType());

            // With no current sensitivity settings, the element is still consumed so the later
            // positional reads stay aligned.
            if (SensitivitySettings != null)
            {
                SensitivitySettings = SerializableObjectUtilities.ReadItemOfParticularType<MaxlineSensitivitySettings>(sectionReader.GetNext(), SensitivitySettings.GetType());
            }
            else
            {
                sectionReader.GetNext();
            }

            MoreSettings = SerializableObjectUtilities.ReadItemOfParticularType<MoreSettings>(sectionReader.GetNext(), MoreSettings.GetType());
            // Sections older than this version always get the read order displayed.
            if (sectionReader.GetSectionObject().Version < 60204)
            {
                MoreSettings.IsReadOrderDisplayed = true;
            }

            // Recomputes integration times for the fluorescence and luminescence techniques. PMT
            // settings give start = MeasurementDelay and end = start + IntegrationTime; other
            // sensitivity types give start 0 and end = IntegrationTime. Other techniques keep the
            // previous values.
            if (SensitivitySettings != null)
            {
                switch (SelectedMethod)
                {
                    case MeasureTech.FluorescenceIntensityTop:
                    case MeasureTech.EnhanchedFluorescence:
                    case MeasureTech.Fluorescence2:
                    case MeasureTech.Fluorescence3:
                    case MeasureTech.Fluorescence4:
                    case MeasureTech.Fluorescence5:
                    case MeasureTech.Fluorescence6:
                    case MeasureTech.Fluorescence8:
                    case MeasureTech.Fluorescence9:
                    case MeasureTech.Fluorescence10:
                    case MeasureTech.Luminescence2:
                    case MeasureTech.Fluorescence13:
                    case MeasureTech.Fluorescence14:
                    case MeasureTech.Fluorescence15:
                        _mIntegrationStartTime = 0;
                        if (mSensitivitySettings is ParadigmPMTSettings)
                        {
                            _mIntegrationStartTime = (SensitivitySettings as ParadigmPMTSettings).MeasurementDelay;
                            _mIntegrationEndTime = _mIntegrationStartTime + (SensitivitySettings as ParadigmPMTSettings).IntegrationTime;
                        } else
                            _mIntegrationEndTime = SensitivitySettings.IntegrationTime;
                        break;
                    default:
                        break;
                }
            }
            PathCheckSettings = SerializableObjectUtilities.ReadItem<PathCheckSettings>(sectionReader.GetNext());
            SpeedReadSettings = SerializableObjectUtilities.ReadItem<SpeedReadSettings>(sectionReader.GetNext());
            CalibrateInterval = SerializableObjectUtilities.ReadItem<CalibrationIntervalType>(sectionReader.GetNext());
            // Restores the stored height after SetMethod may have reset it to zero.
            ReadingHeight = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            ShowOptimizationDialog = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            // Instrument and cartridge fields exist only in sections newer than this version;
            // older sections keep the current values.
            if (sectionReader.GetSectionObject().Version > 60300)
            {
                UsedInstrumentName = SerializableObjectUtilities.ReadItem<String>(sectionReader.GetNext());
                UsedInstrumentSerialNumber = SerializableObjectUtilities.ReadItem<String>(sectionReader.GetNext());
                UsedMeasuringUnitName = SerializableObjectUtilities.ReadItem<String>(sectionReader.GetNext());
                UsedMeasuringUnitSerialNumber = SerializableObjectUtilities.ReadItem<String>(sectionReader.GetNext());
            }
            // The barcode is read only when GetElement finds a PlateBarcode element; otherwise the
            // current barcode is kept.
            long length;
            IElement plateBarcode = sectionReader.GetElement("PlateBarcode", 0, out length);
            if (plateBarcode != null)
                PlateBarcode = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());

            return true;
        }

        /// <summary>
        /// Reads the wavelength element. For sections up to this version whose read mode title is
        /// empty or lacks the "(s/n" marker, it rebuilds the title from SelectedCartridge and
        /// UsedMeasuringUnitSerialNumber as they stand at this point.
        /// </summary>
        private void SetWavelengthSettings(ISectionReader sectionReader)
        {
            WavelengthSettings = SerializableObjectUtilities.ReadItemOfParticularType<WavelengthSettings>(sectionReader.GetNext(), WavelengthSettings.GetType());
                        if (sectionReader.GetSectionObject().Version <= 60500
                            && WavelengthSettings is ISettingsReadModeTitle)
                        {
                            var readModeTitle = (WavelengthSettings as ISettingsReadModeTitle).ReadModeTitle;
                            if (string.IsNullOrEmpty(readModeTitle) || !readModeTitle.Contains("(s/n"))
                            {
                                (WavelengthSettings as ISettingsReadModeTitle).ReadModeTitle =
                                    CartridgeNameAndSerialFromatter.FormatCartridgeNameForReadModeSummaryTitle(
                                        SelectedCartridge, UsedMeasuringUnitSerialNumber);
                            }
                        }
        }

        /// <summary>
        /// Writes the fixed sequence that Deserialize expects. With RemoveRuntimeInfo set, the
        /// instrument, cartridge and barcode values become empty strings instead of being dropped,
        /// so the element count and order stay the same.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            SerializableObjectUtilities.WriteItem(sectionWriter, ReadType, "ReadType");
            SerializableObjectUtilities.WriteItem(sectionWriter, ReadMode, "ReadMode");

            SerializeSpecialReaderItems(sectionWriter);

            // Paradigm specific.
            SerializableObjectUtilities.WriteItem(sectionWriter, SelectedMethod, "SelectedMethod");

            SerializableObjectUtilities.WriteItem(sectionWriter, TimeBasedSettings, "TimeBasedSettings");
            SerializableObjectUtilities.WriteItem(sectionWriter, WavelengthSettings, "WavelengthSettings");
            // Plate Settings
            SerializableObjectUtilities.WriteItem(sectionWriter, Plate, "Plate");
            SerializableObjectUtilities.WriteItem(sectionWriter, ReadAreaSettings, "ReadAreaSettings");
            SerializableObjectUtilities.WriteItem(sectionWriter, AutomixSettings, "AutomixSettings");
            SerializableObjectUtilities.WriteItem(sectionWriter, SensitivitySettings, "SensitivitySettings");
            SerializableObjectUtilities.WriteItem(sectionWriter, MoreSettings, "MoreSettings");
            SerializableObjectUtilities.WriteItem(sectionWriter, PathCheckSettings, "PathCheckSettings");
            SerializableObjectUtilities.WriteItem(sectionWriter, SpeedReadSettings, "SpeedReadSettings");
            SerializableObjectUtilities.WriteItem(sectionWriter, CalibrateInterval, "CalibrateInterval");
            // The resolved getter value is written, so a height derived from the plate is saved as
            // if it had been set explicitly.
            SerializableObjectUtilities.WriteItem(sectionWriter, ReadingHeight, "ReadingHeight");
            SerializableObjectUtilities.WriteItem(sectionWriter, ShowOptimizationDialog, "ShowOptimizationDialog");
            SerializableObjectUtilities.WriteItem(sectionWriter, sectionWriter.RemoveRuntimeInfo? "":UsedInstrumentName, "UsedInstrumentName");
            SerializableObjectUtilities.WriteItem(sectionWriter, sectionWriter.RemoveRuntimeInfo ? "" : UsedInstrumentSerialNumber, "UsedInstrumentSerialNumber");
            SerializableObjectUtilities.WriteItem(sectionWriter, sectionWriter.RemoveRuntimeInfo ? "" : UsedMeasuringUnitName, "UsedMeasuringUnitName");
            SerializableObjectUtilities.WriteItem(sectionWriter, sectionWriter.RemoveRuntimeInfo ? "" : UsedMeasuringUnitSerialNumber, "UsedMeasuringUnitSerialNumber");
            SerializableObjectUtilities.WriteItem(sectionWriter, sectionWriter.RemoveRuntimeInfo ? "" : PlateBarcode, "PlateBarcode");
        }

        /// <summary>
        /// Requires base equality first, then the same class family, heights that differ by no more
        /// than double.Epsilon (in effect exactly equal), and ordinal equality of every runtime and
        /// injector string. For these strings, null and empty count as different.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
                return false;

            var other = obj as ParadigmFilterMaxReaderSetting;
            if (other == null)
                return false;
            if (Math.Abs(ReadingHeight - other.ReadingHeight) > double.Epsilon)
                return false;
            if (UsedInstrumentName != other.UsedInstrumentName) return false;
            if (UsedInstrumentSerialNumber != other.UsedInstrumentSerialNumber) return false;
            if (UsedMeasuringUnitName != other.UsedMeasuringUnitName) return false;
            if (UsedMeasuringUnitSerialNumber != other.UsedMeasuringUnitSerialNumber) return false;
            if (NumberOfInjectors != other.NumberOfInjectors) return false;
            if (InjectorCountProperties != other.InjectorCountProperties) return false;
            if (PlateBarcode != other.PlateBarcode) return false;
            return InjectorSerialNumber == other.InjectorSerialNumber;
        }



        /// <summary>
        /// Does nothing while IsLoadedFromDisk is true. Otherwise it stores the technique, derives
        /// the read mode through ReadModeFromMethod and rebuilds the sub-settings, which also
        /// clears ReadingHeight.
        /// </summary>
        public void SetMethod(MeasureTech measureTech)
        {
            if (!IsLoadedFromDisk)
            {
                _mSelectedMethod = measureTech;
                var readMode = ReadModeFromMethod(measureTech);
                ReadMode = readMode;
                UpdateSettings();
            }
        }

        /// <summary>
        /// Rebuilds each sub-setting from SelectedMethod, ReadType and DetectMethod. Clearing
        /// ReadingHeight makes the getter fall back to reader and plate values until a height is
        /// set again.
        /// </summary>
        public void UpdateSettings()
        {
            UpdateAutomixSettings();
            UpdateWavelengthSettings();
            UpdateSensitivitySettings();
            UpdateMoreSettings(mMoreSettings);
            UpdateSpeedReadSettings();
            UpdateKineticIntervalSettings();
            ReadingHeight = 0.0; //reset and force user to reecheck
            Initialized = true;
        }

        private bool _mShowOptimizationDialog = true;
        [XmlIgnore]
        public bool Initialized { get; set; }
        /// <summary>
        /// Absorbance gets {0, 2, 4, 6}, and every other mode gets seven values from 100 up to
        /// 200000000. The two-element initial array is always replaced.
        /// </summary>
        public override double[] GetMaximumDataDisplayValueList()
        {
            double[] MaxDataDisplayValueList = new double[2];
            switch (mReadMode)
            {
                case ReadMode.Absorbance:
                    MaxDataDisplayValueList = new double[] {0, 2, 4, 6};
                    break;
                default:
                    MaxDataDisplayValueList = new double[] {100, 1000, 10000, 100000, 1000000, 10000000, 200000000};
                    break;
            }
            return MaxDataDisplayValueList;
        }

        /// <summary>
        /// Starts from the base sensitivity setup with one flash per read. When a method is
        /// present, each recognised parameter is copied into the PMT settings, with value, min and
        /// max multiplied by 1000, along with its hidden flag. Fly-mode support stays false unless
        /// a FlyMode parameter exists.
        /// </summary>
        protected void SetFluorescenceSensitivitySettingValues(ParadigmPMTSettings fluorescenceSenSetting)
        {
            base.UpdateSensitivitySettings();
            if ((mSensitivitySettings != null))
                mSensitivitySettings.FlashesPerRead = 1;
            if (DetectMethod == null)
                return;
            fluorescenceSenSetting.SupportsFlyMode = false; //default value if not in custom list
            foreach (var item in DetectMethod.Parameters)
            {
                // IntegrationTime and IntegrationTime1 are handled alike, as are Deley2MeasTime
                // and Deley2MeasTime1. Items are handled in the method's order, so a 0.05 delay
                // followed by a 0.4 integration gives start 50 and end 450, while the reverse
                // order computes the end from the earlier start.
                if (item.Name == "IntegrationTime" || item.Name == "IntegrationTime1")
                {
                    fluorescenceSenSetting.IntegrationTime = (double)item * 1000.0;
                    fluorescenceSenSetting.IntegrationTimeMax = item.Max * 1000;
                    fluorescenceSenSetting.IntegrationTimeMin = item.Min * 1000;
                    fluorescenceSenSetting.IntegrationTimeIsHidden = item.Hidden;
                    _mIntegrationEndTime = _mIntegrationStartTime + (double)item * 1000.0;
                }
                else if (item.Name == "IntegrationTime2")
                {
                    fluorescenceSenSetting.IntegrationTimeSecond = (double)item * 1000;
                    fluorescenceSenSetting.IntegrationTimeSecondMax = item.Max * 1000;
                    fluorescenceSenSetting.IntegrationTimeSecondMin = item.Min * 1000;
                    fluorescenceSenSetting.IntegrationTimeSecondIsHidden = item.Hidden;
                }
                else if (item.Name == "FlyMode")
                {
                    fluorescenceSenSetting.OnTheFlyDetection = (bool)item;
                    fluorescenceSenSetting.SupportsFlyMode = true;
                }
                else if (item.Name == "FlyModeOptimized")
                {
                    fluorescenceSenSetting.OnTheFlyDetectionMode = item.Value.ToString();
                }
                else if (item.Name == "LedTime")
                {
                    fluorescenceSenSetting.ExcitationTime = (double)item * 1000;
                    fluorescenceSenSetting.ExcitationTimeMax = item.Max * 1000;
                    fluorescenceSenSetting.ExcitationTimeMin = item.Min * 1000;
                    fluorescenceSenSetting.ExcitationTimeIsHidden = item.Hidden;
                }
                else if (item.Name == "Deley2MeasTime" || item.Name == "Deley2MeasTime1")
                {
                    fluorescenceSenSetting.MeasurementDelay = (double)item * 1000;
                    fluorescenceSenSetting.MeasurementDelayMax = item.Max * 1000;
                    fluorescenceSenSetting.MeasurementDelayMin = item.Min * 1000;
                    fluorescenceSenSetting.MeasurementDelayIsHidden = item.Hidden;
                    _mIntegrationStartTime = (double)item * 1000;
                }
                else if (item.Name == "Deley2MeasTime2")
                {
                    fluorescenceSenSetting.MeasurementDelaySecond = (double)item * 1000;
                    fluorescenceSenSetting.MeasurementDelaySecondMax = item.Max * 1000;
                    fluorescenceSenSetting.MeasurementDelaySecondMin = item.Min * 1000;
                    fluorescenceSenSetting.MeasurementDelaySecondIsHidden = item.Hidden;
                }
                else if (item.Name == "NrOfPulses")
                {
                    fluorescenceSenSetting.NrOfPulses = (int)item;
                    fluorescenceSenSetting.NrOfPulsesMax = (int)item.Max;
                    fluorescenceSenSetting.NrOfPulsesMin = (int)item.Min;
                    fluorescenceSenSetting.NrOfPulsesIsHidden = item.Hidden;
                    // Flashes per read follow the pulse count, written to whatever object
                    // mSensitivitySettings holds at this point.
                    mSensitivitySettings.FlashesPerRead = fluorescenceSenSetting.NrOfPulses;
                }
            }
        }

        /// <summary>
        /// Starts from defaults: the read order from the previous more settings or Standard, the
        /// optimization dialog off for membrane scans and inherited otherwise, and normalization
        /// and interlaced reading unsupported. Only when mFamilyName matches the literal below do
        /// method parameters enable normalization, crosstalk suppression (except for scans and
        /// kinetics) and attenuation, with their values.
        /// </summary>
        protected virtual ParadigmMoreSettings GetFluorescenceMoreSettings()
        {
            var result = new ParadigmMoreSettings();
            result.DetectionMethod = DetectMethod;
            var oldMore = MoreSettings as ParadigmMoreSettings;
            result.ReadOrder = oldMore != null
                ? oldMore.ReadOrder
                : ProcModes.Standard;
            if (ReadTypeHelper.IsMembraneScanKind(ReadType))
            {
                ShowOptimizationDialog = false;
                result.ShowOptimizationDialogIsSupported = false;
            }
            else
            {
                result.ShowOptimizationDialog = ShowOptimizationDialog; //inherit old settings
                result.ShowOptimizationDialogIsSupported = true;
            }
            result.NormalizationIsSupported = false;
            result.InterlacedReadingIsSupported = false;
            result.IsReadOrderDisplayed = IsReadOrderSupported();
            if (mFamilyName != "Paradigm")
            {
                return result;
            }
            if (DetectMethod != null)
            {
                foreach (var item in DetectMethod.Parameters)
                {
                    if (item.Name == "Normalization")
                    {
                        result.Normalization = (bool)item;
                        result.NormalizationIsSupported = true;
                    }
                    if (item.Name == "CrosstalkSuppr")
                    {
                        result.InterlacedReading = (bool)item;
                        if (DetectMethod.IsScan || DetectMethod.IsKinetic)
                            result.InterlacedReadingIsSupported = false; //not supported for kinetics and scans
                        else
                            result.InterlacedReadingIsSupported = true;
                    }
                    if (item.Name == "Attenuation")
                    {
                        result.Attenuation = (bool)item;
                        result.AttenuationIsSupported = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Whether read order selection is supported.
        /// </summary>
        /// <returns></returns>
        protected virtual bool IsReadOrderSupported()
        {
            return !ReadTypeHelper.IsMembraneScanKind(ReadType);
        }

        /// <summary>
        /// Absorbance and the fluorescence and luminescence techniques build their more settings
        /// from the detect method. Any other technique uses the base behaviour with the current
        /// more settings.
        /// </summary>
        protected override void UpdateMoreSettings(MoreSettings currentMoreSettings)
        {
            switch (SelectedMethod)
            {
                case MeasureTech.Absorbance:
                case MeasureTech.FluorescenceIntensityTop:
                case MeasureTech.EnhanchedFluorescence:
                case MeasureTech.Fluorescence2:
                case MeasureTech.Fluorescence3:
                case MeasureTech.Fluorescence4:
                case MeasureTech.Fluorescence5:
                case MeasureTech.Fluorescence6:
                case MeasureTech.Fluorescence8:
                case MeasureTech.Fluorescence9:
                case MeasureTech.Fluorescence10:
                case MeasureTech.Luminescence2:
                case MeasureTech.Fluorescence13:
                case MeasureTech.Fluorescence14:
                case MeasureTech.Fluorescence15:
                    mMoreSettings = GetFluorescenceMoreSettings();
                    break;
                default:
                    base.UpdateMoreSettings(currentMoreSettings);
                    break;
            }
        }

        /// <summary>
        /// The fluorescence and luminescence techniques get PMT settings, using the membrane
        /// subclass for membrane scans. Every other technique ends up with no sensitivity settings,
        /// and any settings that are built have bottom reading marked as unsupported.
        /// </summary>
        protected override void UpdateSensitivitySettings()
        {
            switch (SelectedMethod)
            {
                case MeasureTech.FluorescenceIntensityTop:
                case MeasureTech.EnhanchedFluorescence:
                case MeasureTech.Fluorescence2:
                case MeasureTech.Fluorescence3:
                case MeasureTech.Fluorescence4:
                case MeasureTech.Fluorescence5:
                case MeasureTech.Fluorescence6:
                case MeasureTech.Fluorescence8:
                case MeasureTech.Fluorescence9:
                case MeasureTech.Fluorescence10:
                case MeasureTech.Luminescence2:
                case MeasureTech.Fluorescence13:
                case MeasureTech.Fluorescence14:
                case MeasureTech.Fluorescence15:
                    var fluorescenceSenSetting = 
                        ReadTypeHelper.IsMembraneScanKind(ReadType) ? 
                            new ParadigmMembranePMTSettings() : 
                            new ParadigmPMTSettings();
                    SetFluorescenceSensitivitySettingValues(fluorescenceSenSetting);
                    mSensitivitySettings = fluorescenceSenSetting;
                    break;
                default:
                    mSensitivitySettings = null;
                    break;
            }
            if (mSensitivitySettings == null)
                return;

            mSensitivitySettings.IsReadFromBottomSupported = false;
        }

        /// <summary>
        /// For well scans, the time-based settings must be a MaxlineWellScanSettings, or the cast
        /// yields null and the call throws. The clear-bottom flag follows the plate specification.
        /// </summary>
        protected override void UpdatePlateTypeBasedSettings()
        {
            if (mReadType == ReadType.WellScan)
            {
                var wellScanSettings = mTimeBasedSettings as MaxlineWellScanSettings;
                wellScanSettings.UpdateWellScanSettings(Plate);
            }
            if (mSensitivitySettings != null)
            {
                mSensitivitySettings.IsClearBottomPlate = mPlate.Microplate.PlateSpecification.IsClearBottom;
            }
            UpdateReadAreaSettings();
        }

        /// <summary>
        /// Wraps the parameters in a temporary suite and expects its first child to be a suite.
        /// That child's non-suite items go into generalParameters' first child when it is a suite,
        /// and into generalParameters itself otherwise. Nested suites are skipped, and any
        /// exception ends the copy silently, keeping the items already added.
        /// </summary>
        protected static void AddParametersToSuite(ParameterSuite generalParameters, IParameterBase parameters)
        {
            if (parameters == null)
                return;
            try
            {
                var moreSettingsSuite = new ParameterSuite("MoreSettingsSecondPage");
                moreSettingsSuite.AddParameter(parameters);
                foreach (var item in ((ParameterSuite) moreSettingsSuite.Parameters[0]).Parameters)
                {
                    if (item is ParameterSuite)
                    {
                        continue;
                    }
                    if ((generalParameters.Parameters.Count > 0)
                        && (generalParameters.Parameters[0] is ParameterSuite))
                        ((ParameterSuite) generalParameters.Parameters[0]).AddParameter(item);
                    else
                        generalParameters.AddParameter(item);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Auto cutoff is always off, and GetCutoffFilter returns a new empty collection on each
        /// call.
        /// </summary>
        public override bool IsAutoCutoff
        {
            get
            {
                return false;
            }
        }

        public override Collection<double> GetCutoffFilter()
        {
            var result = new Collection<double>();
            return result;
        }

        /// <summary>
        /// Values below double.Epsilon, including zero and the MinValue start, map to int.MinValue.
        /// Others are multiplied by 1000 and truncated, so 50 gives 50000 and 0.0005 gives 0.
        /// </summary>
        public override int IntegrationStartTime
        {
            get
            {
                if (_mIntegrationStartTime < double.Epsilon)
                    return int.MinValue;

                return (int)(_mIntegrationStartTime*1000);
            }
        }

        public override int IntegrationStopTime
        {
            get
            {
                if (_mIntegrationEndTime < double.Epsilon)
                    return int.MinValue;

                return (int)(_mIntegrationEndTime*1000);
            }
        }

        /// <summary>
        /// Kinetic settings supply their own run time; other read types use the base value.
        /// </summary>
        public override double RunTimeInSeconds
        {
            get
            {
                if (TimeBasedSettings is ParadigmKineticSettings)
                    return ((ParadigmKineticSettings)TimeBasedSettings).RunTimeInSeconds;
           
                return base.RunTimeInSeconds;
            }
        }


        /// <summary>
        /// Adds the read mode, read type and technique term, the height in thousandths, and the
        /// lengths of the eight strings, where null or empty adds 0. Mode 1, type 2, technique 3
        /// and height 2.5 give 1 + 1 + 5*3*3 + 2500 = 2547 before the lengths; a technique value of
        /// 0 drops the read type term.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = (int)ReadMode + 1 + 5 * ((int)ReadType + 1) * (int)SelectedMethod + (int)(ReadingHeight * 1000);
            hash += string.IsNullOrEmpty(UsedInstrumentName) ? 0 : UsedInstrumentName.Length;
            hash += string.IsNullOrEmpty(UsedInstrumentSerialNumber) ? 0 : UsedInstrumentSerialNumber.Length;
            hash += string.IsNullOrEmpty(UsedMeasuringUnitName) ? 0 : UsedMeasuringUnitName.Length;
            hash += string.IsNullOrEmpty(UsedMeasuringUnitSerialNumber) ? 0 : UsedMeasuringUnitSerialNumber.Length;
            hash += string.IsNullOrEmpty(NumberOfInjectors) ? 0 : NumberOfInjectors.Length;
            hash += string.IsNullOrEmpty(PlateBarcode) ? 0 : PlateBarcode.Length;
            hash += string.IsNullOrEmpty(InjectorSerialNumber)?0:InjectorSerialNumber.Length;
            hash += string.IsNullOrEmpty(InjectorCountProperties) ? 0 : InjectorCountProperties.Length;
            return hash;
        }

        /// <summary>
        /// Returns false without using its arguments.
        /// </summary>
        public virtual bool SetWavelengthList(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess, Collection<double> emWavelengthList,
            Collection<double> exWavelengthList)
        {
            return false;
        }

        /// <summary>
        /// Stores the data access for later runtime updates, sets PMT command support from
        /// CanSetPmtGain, refreshes the integration times and then configures accessors from this
        /// object. Call it before UpdateRunTimeParameters or UpdateCustomParameters, because both
        /// rely on the stored data access.
        /// </summary>
        public override void Configure(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess)
        {
            _plateOrCuvetteDataAccess = plateOrCuvetteDataAccess;
            if(SensitivitySettings!=null)
            SensitivitySettings.IsPMTCommandsSupported = CanSetPmtGain;

            SetIntegrationStartEndTimeProperty();
            var accessorManager = ConfigureAccessors.Generate(plateOrCuvetteDataAccess, this);
            accessorManager.Configure();
        }

        /// <summary>
        /// Fills in runtime identity: the model name from the reader manager (with " Simulated"
        /// appended for a simulated reader), the cartridge name from SelectedCartridge, the
        /// cartridge serial from the detect method, and the instrument serial from reader, or empty
        /// when reader is null. The accessors then receive this info through the data access stored
        /// by Configure.
        /// </summary>
        public virtual void UpdateRunTimeParameters(IMultiModeReader reader)
        {
            UsedInstrumentName = ReaderManager.Instance.CurrentReaderModelName;
            if(ReaderManager.Instance.GetCurrentReaderObject().ReaderModel.IsSimulated)
                UsedInstrumentName = UsedInstrumentName + " Simulated";
            UsedMeasuringUnitName = SelectedCartridge;
            UsedMeasuringUnitSerialNumber = _mUsedCartridgeSerial = GetCartridgeSerialNumberFromMethod();
            UsedInstrumentSerialNumber = reader != null? reader.GetInstrumentSerialNumber():"";
            SetIntegrationStartEndTimeProperty();
            // update accessors:
            var accessorManager = ConfigureAccessors.Generate(_plateOrCuvetteDataAccess, this);
            accessorManager.AddInstrumentRuntimeInfoToAccessors();
        }

        /// <summary>
        /// Only PMT settings update the times; otherwise the previous values stay.
        /// </summary>
        protected virtual void SetIntegrationStartEndTimeProperty()
        {
            if (SensitivitySettings is ParadigmPMTSettings)
            {
                _mIntegrationStartTime = (SensitivitySettings as ParadigmPMTSettings).MeasurementDelay;
                _mIntegrationEndTime = _mIntegrationStartTime + (SensitivitySettings as ParadigmPMTSettings).IntegrationTime;
            }
        }


        /// <summary>
        /// Derives the serial by removing the cartridge name, " (s/n" and every ")" from
        /// FilterCarriers. Carriers "Cart (s/n 42)" with cartridge "Cart" give " 42", keeping the
        /// leading space. Returns empty when either the method or the cartridge is null.
        /// </summary>
        private string GetCartridgeSerialNumberFromMethod()
        {
            if ((DetectMethod != null) && (SelectedCartridge != null))
            {
                string removedCartridgeName = _mDetectMethod.FilterCarriers.Replace(SelectedCartridge, "");
                return removedCartridgeName.Replace(" (s/n", "").Replace(")", "");
            }

            return "";
        }

        /// <summary>
        /// Refreshes the three custom values from the detect method, then sends each value that is
        /// not NaN to the data access. Without a stored data access, only the fields change.
        /// </summary>
        public virtual void UpdateCustomParameters()
        {
            UpdatePropertyValue("GFactor", ref _mInstrumentGFactor);
            UpdatePropertyValue("ERF", ref _mRedEfficiency);
            UpdatePropertyValue("EGF", ref _mGreenEfficiency);
            if (_plateOrCuvetteDataAccess == null)
                return;
            if (!double.IsNaN(_mInstrumentGFactor))
                _plateOrCuvetteDataAccess.SetProperty("!InstrumentGFactor", _mInstrumentGFactor);
            if (!double.IsNaN(_mRedEfficiency))
                _plateOrCuvetteDataAccess.SetProperty("!RedFilterEfficiency", _mRedEfficiency);
            if (!double.IsNaN(_mGreenEfficiency))
                _plateOrCuvetteDataAccess.SetProperty("!GreenFilterEfficiency", _mGreenEfficiency);
        }

        /// <summary>
        /// Leaves parameter unchanged when there is no method, when the family name differs from
        /// the literal checked, when the property is missing, or when the value cannot be unboxed
        /// to double. A boxed int, for example, throws here and is only traced.
        /// </summary>
        private void UpdatePropertyValue(string custName, ref double parameter)
        {
            // parameter remain NAN if the detect method are null.
            if (_mDetectMethod == null)
                return;
            if (mFamilyName != "Paradigm")
                return;

            MethodParameter redEFparam = _mDetectMethod.GetCustomProperty(custName);
            if (redEFparam == null)
                return;
            try
            {
                parameter = (double) redEFparam.Value;
            }
            catch (Exception exp)
            {
                Trace.WriteLine("Error adding CustomParameter: " + custName + " - " + exp.Message);
            }
        }

        /// <summary>
        /// Adds a key only for a present value: strings that are not null (empty strings included)
        /// and doubles that are not NaN. Each key is added at most once, so Add never meets a
        /// duplicate.
        /// </summary>
        public virtual IDictionary<string, object> GetReaderAccessorParameters()
        {
            var parameterDictionary = new Dictionary<string, object>();
            if (UsedInstrumentName != null)
                parameterDictionary.Add("!InstrumentName", UsedInstrumentName);
            if (UsedInstrumentSerialNumber != null)
                parameterDictionary.Add("!InstrumentSerial", UsedInstrumentSerialNumber);
            if (UsedMeasuringUnitName != null)
                parameterDictionary.Add("!CartridgeName", UsedMeasuringUnitName);
            if (UsedMeasuringUnitSerialNumber != null)
                parameterDictionary.Add("!CartridgeSerial", UsedMeasuringUnitSerialNumber);
            if (PlateBarcode != null)
                parameterDictionary.Add("!PlateBarcode", PlateBarcode);
            if (!double.IsNaN(_mInstrumentGFactor))
                parameterDictionary.Add("!InstrumentGFactor", _mInstrumentGFactor);
            if (!double.IsNaN(_mRedEfficiency))
                parameterDictionary.Add("!RedFilterEfficiency", _mRedEfficiency);
            if (!double.IsNaN(_mGreenEfficiency))
                parameterDictionary.Add("!GreenFilterEfficiency", _mGreenEfficiency);
            return parameterDictionary;
        }

        /// <summary>
        /// Maps each technique to a read mode, falling back to Absorbance for any technique not
        /// listed. Luminescence2 and Fluorescence4, 5, 6 and 13 all map to Luminescence.
        /// </summary>
        public virtual ReadMode ReadModeFromMethod(MeasureTech measureTech)
        {
            switch (measureTech)
            {
                case MeasureTech.Absorbance:
                    return ReadMode.Absorbance;
                case MeasureTech.Luminescence2:
                    return ReadMode.Luminescence;
                case MeasureTech.Fluorescence4:
                case MeasureTech.Fluorescence5:
                case MeasureTech.Fluorescence6:
                case MeasureTech.Fluorescence13:
                    return ReadMode.Luminescence;
                case MeasureTech.FluorescenceIntensityTop:
                case MeasureTech.EnhanchedFluorescence:
                case MeasureTech.Fluorescence2:
                case MeasureTech.Fluorescence3:
                case MeasureTech.Fluorescence15:
                    return ReadMode.Fluorescence;
                case MeasureTech.Fluorescence9:
                case MeasureTech.Fluorescence10:
                case MeasureTech.Fluorescence14:
                    return ReadMode.TimeResolved;
                case MeasureTech.Fluorescence8:
                    return ReadMode.FluorescencePolarization;
                default:
                    return ReadMode.Absorbance;
            }
        }

        /// <summary>
        /// Adds a display-only read height entry with two decimals, so 10.5 becomes "10.50 mm".
        /// Nothing is added when the height cannot be changed or the read type is a membrane scan
        /// kind.
        /// </summary>
        protected void AddReadHeightParameter(ParameterSuite settingsParameters)
        {
            if (!CanReadHeightBeChanged || ReadTypeHelper.IsMembraneScanKind(ReadType)) return;
            settingsParameters.AddParameter(
                new ValueParameter(null, "ReadHeightID", "Read Height", 
                    string.Format("{0:f2} mm", ReadingHeight), ""));
        }

        /// <summary>
        /// Hides every PMT field first, switches the settings to their new version, then shows each
        /// field that a method parameter marks as not hidden. Fields with no matching parameter
        /// stay hidden, and nothing happens without PMT settings or a method.
        /// </summary>
        public void UpdatePmtSettingsVisibility()
        {
            if(!(SensitivitySettings is ParadigmPMTSettings))
                return;
            if (DetectMethod == null)
                return;
            var pmtSettings = SensitivitySettings as ParadigmPMTSettings;
            //init all hidden values to true
            pmtSettings.ExcitationTimeIsHidden = true;
            pmtSettings.IntegrationTimeIsHidden = true;
            pmtSettings.IntegrationTimeSecondIsHidden = true;
            pmtSettings.MeasurementDelayIsHidden = true;
            pmtSettings.MeasurementDelaySecondIsHidden = true;
            pmtSettings.NrOfPulsesIsHidden = true;
            //set the Version based on the detect method configuration
            pmtSettings.SwitchToNewVersion();
            //set all not hidden PMT values to false
            foreach (var item in DetectMethod.Parameters)
            {
                if (item.Name == "LedTime")
                    pmtSettings.ExcitationTimeIsHidden = item.Hidden;
                if (item.Name == "IntegrationTime" || item.Name == "IntegrationTime1")
                    pmtSettings.IntegrationTimeIsHidden = item.Hidden;
                if (item.Name == "IntegrationTime2")
                    pmtSettings.IntegrationTimeSecondIsHidden = item.Hidden;
                if (item.Name == "Deley2MeasTime" || item.Name == "Deley2MeasTime1")
                    pmtSettings.MeasurementDelayIsHidden = item.Hidden;
                if (item.Name == "Deley2MeasTime2")
                    pmtSettings.MeasurementDelaySecondIsHidden = item.Hidden;
                if (item.Name == "NrOfPulses")
                    pmtSettings.NrOfPulsesIsHidden = item.Hidden;
            }
        }

        /// <summary>
        /// Defaults to no PMT gain commands; Configure copies this value into
        /// IsPMTCommandsSupported.
        /// </summary>
        protected virtual bool CanSetPmtGain { get { return false; } }

        /// <summary>
        /// Exposes the base ConfigureSettings to callers in the same assembly.
        /// </summary>
        internal void ConfigureSettingsHelper(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess)
        {
            base.ConfigureSettings(plateOrCuvetteDataAccess);
        }
    }
}

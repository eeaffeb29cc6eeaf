/*
 * Holds the settings for a luminescence plate read. The read type (endpoint, dual read, kinetic,
 * fast kinetic) and the read mode (luminescence or FL) decide which sub-settings objects exist and
 * how they are set up. Assigning ReadTypeSpecL or ReadModeSpecL rebuilds the dependent time-based,
 * wavelength, more, automix and injection settings and the reader dictionary, so CopyFrom,
 * CopySettings, Deserialize and the 5X conversion assign those two before they fill any
 * sub-settings. The settings reach the hardware through GetReaderDictionary, summarise themselves
 * through GetSettingsParameters, and prime a plate data-access object in Configure, which stays
 * stored for runtime updates until ReleaseDataAccess. Serialize and Deserialize use one fixed item
 * order, and the injection well maps are trimmed to the read area whenever the plate or the read
 * area changes.
 */
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController;
using SoftMaxPro.Readers.ReaderSettings5XConverter;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersCommon;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using SoftMaxPro.ReadersSpecLSettings.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using DocumentModelInterface;
using System.Windows;
using System.Windows.Media;

namespace SoftMaxPro.ReadersSpecLSettings
{
    /// <summary>
    /// Adds reader-specific read type and mode, six XML-ordered sub-settings objects and a PMT
    /// count to the base reader settings, plus interfaces for non-Maxline strings and well markup.
    /// </summary>
    public class SpectraMaxLSettings : ReaderSettings, INonMaxlineReaderSetting, ISpectraMaxLSettings, IMarkedUpWellsSettings
    {
        /// <summary>
        /// Cached hardware parameter set. Each mode or type change that gets past the setter's
        /// equality check rebuilds it, and GetReaderDictionary builds it lazily while it is still
        /// null.
        /// </summary>
        private ReaderDictionary mReaderDictionary;

        /// <summary>
        /// Backing fields for the two reader-specific selectors. The setters compare against them,
        /// so assigning the current value skips every rebuild step.
        /// </summary>
        private ReadTypeSpecL _mReadTypeSpecL;
        private ReadModeSpecL _mReadModeSpecL;

        /// <summary>
        /// Well Selection Settings
        /// </summary>
        private ReadAreaSettings mReadAreaSettings;

        /// <summary>
        /// Automix Settings
        /// </summary>
        private SpectraMaxLAutomixSettings mAutomixSettings;

        /// <summary>
        /// Injection settings
        /// </summary>
        private SpectraMaxLInjectionSettings mInjectionSettings;

        /// <summary>
        /// Sensitivity Settings
        /// </summary>
        private SpectraMaxLSensitivitySettings mSensitivitySettings;

        /// <summary>
        /// Pmt Settings
        /// </summary>
        private SpectraMaxLPmtSelectionSettings mPmtSelectionsSettings;

        /// <summary>
        /// More Settings
        /// </summary>
        private SpectraMaxLMoreSettings mMoreSettings;

        /// <summary>Member variable for ReadMode.</summary>
        protected ReadMode mReadMode;
        /// <summary>Member variable for ReadType.</summary>
        protected ReadType mReadType;

        /// <summary>
        /// PMT count. Its setter also pushes the value into the time-based settings' minimum
        /// interval calculator, so TimeBasedSettings must exist before it is assigned.
        /// </summary>
        private int _specLNumberOfPmts;
        /// <summary>
        /// Data-access object handed to Configure. It is kept so UpdateRunTimeParameters can write
        /// to it until ReleaseDataAccess clears it. The copy constructor shares this reference
        /// rather than copying the object.
        /// </summary>
        private IPlateOrCuvetteDataAccess _plateOrCuvetteDataAccess;

        /// <summary>
        /// Builds a default endpoint luminescence setup on a 96-well plate with two PMTs and custom
        /// plates turned off.
        /// </summary>
        public SpectraMaxLSettings()
        {
            // Mode is set before type. Either setter returns early if the value is unchanged, so
            // CreateNewSpecLSettingsComponents below runs the update steps itself to make sure
            // every sub-settings object exists.
            ReadModeSpecL = ReadModeSpecL.Luminescence;
            ReadTypeSpecL = ReadTypeSpecL.Endpoint;

            CreateNewSpecLSettingsComponents();
            IsCustomPlatesSupported = false;
        }

        /// <summary>
        /// Copy constructor. The base constructor copies shared state, CopySettings clones or
        /// refills each reader-specific sub-settings object, and the data-access reference is
        /// shared between the two instances.
        /// </summary>
        public SpectraMaxLSettings(SpectraMaxLSettings originalSettings)
            : base(originalSettings)
        {
            CopySettings(originalSettings);
            _plateOrCuvetteDataAccess = originalSettings._plateOrCuvetteDataAccess;
        }

        #region Read Settings

        /// <summary>
        /// Spectral Read type
        /// </summary>
        public ReadModeSpecL ReadModeSpecL
        {
            get
            {
                return _mReadModeSpecL;
            }

            // Any mode, FL included, sets the generic ReadMode to Luminescence. Only the
            // wavelength count and the reader dictionary depend on the specific mode.
            set
            {
                if (_mReadModeSpecL == value)
                {
                    return;
                }

                _mReadModeSpecL = value;

                ReadMode = ReadMode.Luminescence;

                UpdateWavelengthSettings();
                UpdateReaderDictionary();
            }
        }

        /// <summary>
        /// Sets the spec l read type.
        /// </summary>
        public ReadTypeSpecL ReadTypeSpecL
        {
            get
            {
                return _mReadTypeSpecL;
            }

            // The order matters. The time-based settings are rebuilt first, because later steps
            // and the PMT calculator wiring depend on them. UpdateInjectionSettings reads the
            // already updated backing field to decide whether baseline reads are offered.
            set
            {
                if (_mReadTypeSpecL == value)
                {
                    return;
                }

                _mReadTypeSpecL = value;
                // Collapses the four specific types into the generic pair: Endpoint and DualRead
                // become Endpoint, Kinetic and FastKinetic become Kinetic.
                ReadType = FromSpecLReadType(_mReadTypeSpecL);

                UpdateTimeBasedSettings();
                UpdateWavelengthSettings();
                UpdateMoreSettings();
                UpdateReaderDictionary();
                UpdateAutomixSettings();
                UpdateInjectionSettings();
            }
        }

        #endregion

        #region Overriden Properties

        /// <summary>
        /// Group name used for the default plate, the plate compatibility check and the lookup of
        /// supported well counts.
        /// </summary>
        public override string MicroplateGroup
        {
            get
            {
                return "SpectraMaxL";
            }
        }

        /// <summary>
        /// CopyFrom compares this name case-insensitively and ignores settings from any other
        /// family.
        /// </summary>
        public override string FamilyName
        {
            get
            {
                return "Series3";
            }
        }

        public override SettingsType SettingsType
        {
            get
            {
                return SettingsType.Plate;
            }
        }

        /// <summary>
        /// Path check is not used; UpdatePathCheckSettings is likewise empty and no path-check
        /// filters are reported.
        /// </summary>
        public override bool IsPathCheckUsed
        {
            get
            {
                return false;
            }
        }

        // Luminescence only: no cutoff or path-check filters, no flashes, no wavelength ranges, read from the top.
        public override Collection<double> GetCutoffFilter() => new Collection<double>();
        public override Collection<double> GetInstalledPathCheckFilters() => new Collection<double>();
        public override int FlashPerRead() => 0;
        protected override WavelengthRanges GetSupportedWavelengthRanges() => new WavelengthRanges();
        protected override void UpdatePathCheckSettings() { }
        public override bool IsCalibrateBetweenReadsSupported() => false;
        public override bool IsReadFromBottom() => false;

        /// <summary>
        /// Pre-read is never used. Configure writes this value into the !PreReadOn property.
        /// </summary>
        public override bool IsPreReadUsed
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// No well scanning: zero points per well, zero scan density and an empty pattern.
        /// </summary>
        public override int PointsPerWell
        {
            get
            {
                return 0;
            }
        }

        public override int WellScanDensity
        {
            get
            {
                return 0;
            }
        }

        public override string WellScanPattern
        {
            get
            {
                return string.Empty;
            }
        }

        #endregion

        #region Injection Settings

        /// <summary>
        /// Injection flags and baseline counts are read straight from the injection settings. The P
        /// injector backs DoPreInject and BaselinePReads, the M injector backs DoMeasureInject and
        /// BaselineMReads. CalculateNumberOfTimeSamples adds the baseline counts for kinetic types
        /// only.
        /// </summary>
        public bool DoPreInject
        {
            get
            {
                return InjectionSettings.PInjectorSettings.DoInjection;
            }
        }

        public bool DoMeasureInject
        {
            get
            {
                return InjectionSettings.MInjectorSettings.DoInjection;
            }
        }

        public int BaselinePReads
        {
            get
            {
                return InjectionSettings.PInjectorSettings.NumberBaselineReads;
            }
        }

        public int BaselineMReads
        {
            get
            {
                return InjectionSettings.MInjectorSettings.NumberBaselineReads;
            }
        }

        #endregion

        /// <summary>
        /// PMT selection is offered only when more than one PMT is present. With the constructor
        /// default of 2, it is available.
        /// </summary>
        public bool IsPmtSelectionAvailable
        {
            get
            {
                return SpecLNumberOfPmts > 1;
            }
        }

        /// <summary>
        /// Together with more than one PMT, this flag enables FL mode in
        /// GetSupportedSpecLReadModes.
        /// </summary>
        public bool SpecL2WAvailable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the pmt is automatically gets selected
        /// </summary>
        public bool PmtSelectAuto { get; set; }

        /// <summary>
        /// Gets or sets the Pmt run
        /// </summary>
        public Collection<short> PmtRun { get; set; }

        /// <summary>
        /// Gets or sets the Pmt selection
        /// </summary>
        public Collection<PothosPMTtype> PmtSelection { get; set; }

        /// <summary>Gets or sets the type of the read.</summary>
        [XmlAttribute]
        public override ReadType ReadType
        {
            get
            {
                return mReadType;
            }

            // Plain storage with no side effects. The ReadTypeSpecL setter keeps it in step, but
            // assigning it directly does not change ReadTypeSpecL.
            set
            {
                mReadType = value;
            }
        }

        /// <summary>Gets or sets the mode of the read.</summary>
        [XmlAttribute]
        public override ReadMode ReadMode
        {
            get
            {
                return mReadMode;
            }

            // Plain storage. The ReadModeSpecL setter always writes Luminescence here, whatever
            // the specific mode.
            set
            {
                mReadMode = value;
            }
        }

        /// <summary>
        /// ReadAreaSettings: Wells to read etc.  Markup is a subclass
        /// </summary>
        [XmlElement(Order = 1)]
        public ReadAreaSettings ReadAreaSettings
        {
            get
            {
                return mReadAreaSettings;
            }

            // Replaced wholesale by UpdateReadAreaSettings when the plate's well count changes,
            // and by Deserialize.
            set
            {
                mReadAreaSettings = value;
            }
        }

        /// <summary>
        /// AutomixSettings: control shaking.
        /// </summary>
        [XmlElement(Order = 2)]
        public SpectraMaxLAutomixSettings AutomixSettings
        {
            get
            {
                return mAutomixSettings;
            }

            // UpdateAutomixSettings replaces this instance with the kinetic subclass when the read
            // type is Kinetic and with the plain class otherwise.
            set
            {
                mAutomixSettings = value;
            }
        }

        /// <summary>
        /// SensitivitySettings: whether the pmt is in auto or manual mode
        /// </summary>
        [XmlElement(Order = 3)]
        public SpectraMaxLSensitivitySettings SensitivitySettings
        {
            get
            {
                return mSensitivitySettings;
            }

            set
            {
                mSensitivitySettings = value;
            }
        }

        /// <summary>
        /// PmtSelectionsSettings: Pmt settings: compound or quads.
        /// </summary>
        [XmlElement(Order = 4)]
        public SpectraMaxLPmtSelectionSettings PmtSelectionsSettings
        {
            get
            {
                return mPmtSelectionsSettings;
            }

            set
            {
                mPmtSelectionsSettings = value;
            }
        }

        /// <summary>
        /// MoreSettings: flash
        /// </summary>
        [XmlElement(Order = 5)]
        public SpectraMaxLMoreSettings MoreSettings
        {
            get
            {
                return mMoreSettings;
            }

            set
            {
                mMoreSettings = value;
            }
        }

        /// <summary>
        /// Injection Settings
        /// </summary>
        [XmlElement(Order = 6)]
        public SpectraMaxLInjectionSettings InjectionSettings
        {
            get
            {
                return mInjectionSettings;
            }

            set
            {
                mInjectionSettings = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of pmts
        /// </summary>
        public int SpecLNumberOfPmts
        {
            get
            {
                return _specLNumberOfPmts;
            }

            // Relies on TimeBasedSettings being a SpectraMaxLTimeBasedSettings, as created by
            // UpdateTimeBasedSettings. It keeps the minimum interval calculator's PMT count equal
            // to this value.
            set
            {
                _specLNumberOfPmts = value;

                var timeBasedSettings = (SpectraMaxLTimeBasedSettings)TimeBasedSettings;
                timeBasedSettings.MinimumIntervalCalculator.NumberOfPmts = value;
            }
        }

        /// <summary>
        /// Only plain Kinetic reads can be interrupted or appended; FastKinetic cannot.
        /// </summary>
        public override bool IsInterruptOrAppendSupported()
        {
            return ReadTypeSpecL == ReadTypeSpecL.Kinetic;
        }

        public override int NumberOfTimeSamples
        {
            get
            {
                // Includes baseline reads for kinetic types. For example, 10 kinetic samples with
                // pre-injection and 3 P baseline reads gives 13.
                return CalculateNumberOfTimeSamples(true);
            }
        }

        public override int NumberOfSpectralSamples
        {
            // Luminescence gives 1 and FL gives 2. This matches the wavelength count that
            // UpdateWavelengthSettings sets for each mode.
            get
            {
                // Used in VerifyDataCorrectness method and it is expected to have value >= 1
                return ReadModeSpecL == ReadModeSpecL.Luminescence ? 1 : 2;
            }
        }

        #region Private Members

        /// <summary>
        /// Order matters. Time-based and wavelength settings come first, then the plate, because
        /// the read area is built from mPlate. SpecLNumberOfPmts needs the time-based settings to
        /// exist, and the injection update calls PlateChanged with mPlate's microplate ID.
        /// </summary>
        private void CreateNewSpecLSettingsComponents()
        {
            UpdateTimeBasedSettings();

            UpdateWavelengthSettings();

            // Default 96-well plate in this reader's microplate group.
            mPlate = new SpectraMaxLPlateDescriptor(96, MicroplateGroup);

            mReadAreaSettings = new SpectraMaxLWellSelections(mPlate);

            mSensitivitySettings = new SpectraMaxLSensitivitySettings();

            // Until this line the calculator wired in UpdateTimeBasedSettings holds a PMT count of
            // 0. Assigning 2 here updates it and makes PMT selection available.
            SpecLNumberOfPmts = 2;

            mPmtSelectionsSettings = new SpectraMaxLPmtSelectionSettings();

            UpdateAutomixSettings();

            UpdateInjectionSettings();

            UpdateMoreSettings();
        }

        /// <summary>
        /// Update the time based settings if the readtype is changed.
        /// If oldTimeBasedSettings is not null, the MeasurementTime property is copied over
        /// </summary>
        private void UpdateTimeBasedSettings()
        {
            // Captures the old settings so the main measurement time survives a read type change.
            // The cast gives null on first creation or if the current object is of another type.
            var oldTimeBasedSettings = TimeBasedSettings as SpectraMaxLTimeBasedSettings;

            // Each case makes a new settings object and carries over the old main measurement time
            // as the integration time. Any value not listed, FastKinetic included, gets fast
            // kinetic settings.
            switch (ReadTypeSpecL)
            {
                case ReadTypeSpecL.Endpoint:
                    var newSettings = new SpectraMaxLSingleTimePointSettings();
                    if (oldTimeBasedSettings != null)
                    {
                        // Keep the Time the same where applicable
                        newSettings.IntegrateTimeInSeconds = oldTimeBasedSettings.MainMeasurementTimeInSeconds;
                    }

                    mTimeBasedSettings = newSettings;
                    break;
                case ReadTypeSpecL.DualRead:
                    var dualSettings = new SpectraMaxLDualReadSettings();
                    if (oldTimeBasedSettings != null)
                    {
                        // Keep the Time the same where applicable
                        dualSettings.IntegrateTimeInSeconds = oldTimeBasedSettings.MainMeasurementTimeInSeconds;
                    }

                    mTimeBasedSettings = dualSettings;
                    break;
                case ReadTypeSpecL.Kinetic:
                    var kineticSettings = new SpectraMaxLKineticSettings();
                    if (oldTimeBasedSettings != null)
                    {
                        // Keep the Time the same where applicable
                        kineticSettings.IntegrateTimeInSeconds = oldTimeBasedSettings.MainMeasurementTimeInSeconds;
                    }

                    mTimeBasedSettings = kineticSettings;
                    break;
                default:
                    var fastKineticSettings = new SpectraMaxLFastKineticSettings();
                    if (oldTimeBasedSettings != null)
                    {
                        // Keep the Time the same where applicable
                        fastKineticSettings.IntegrateTimeInSeconds = oldTimeBasedSettings.MainMeasurementTimeInSeconds;
                    }

                    mTimeBasedSettings = fastKineticSettings;
                    break;
            }

            // Every new instance is linked back to this object and given the current PMT count, so
            // its minimum interval calculator sees the present settings.
            var specLTimeBasedSettings = (SpectraMaxLTimeBasedSettings)mTimeBasedSettings;
            specLTimeBasedSettings.MinimumIntervalCalculator.Settings = this;
            specLTimeBasedSettings.MinimumIntervalCalculator.NumberOfPmts = SpecLNumberOfPmts;
        }

        /// <summary>
        /// Update WavelengthSettings if readtype or readmode is changed.
        /// </summary>
        private void UpdateWavelengthSettings()
        {
            // Every mode other than plain luminescence needs 2 wavelengths.
            int numberOfWavelengths = 1;

            if (ReadModeSpecL != ReadModeSpecL.Luminescence)
            {
                numberOfWavelengths = 2;
            }

            // Created once with one wavelength and afterwards only resized, so the same instance
            // survives mode changes.
            if (mWavelengthSettings == null)
            {
                mWavelengthSettings = new SpectraMaxLLuminescenceWavelengthSettings(1);
            }

            (mWavelengthSettings as SpectraMaxLLuminescenceWavelengthSettings)?.SetNumberOfWavelengths(numberOfWavelengths);
        }

        /// <summary>
        /// Update the plate descriptor if the plate is different than the curent type
        /// Update the ReadArea if a new plate is used
        /// </summary>
        protected override void UpdatePlateTypeBasedSettings()
        {
            // A plate descriptor of another type set elsewhere is wrapped into this reader's
            // descriptor type before the read area is checked against it.
            if (mPlate.GetType() != typeof(SpectraMaxLPlateDescriptor))
            {
                mPlate = new SpectraMaxLPlateDescriptor(mPlate);
            }

            UpdateReadAreaSettings();

            // Ensures in the case where the start well is no longer contained within
            // the possible injection wells, that we revert to the default pump offset
            InjectionSettings.PlateChanged(mPlate.Microplate.MicroplateID);
        }

        /// <summary>
        /// Recreates the ReadArea under the situations where it is required
        /// </summary>
        private void UpdateReadAreaSettings()
        {
            // If the selected read area is not valid for new plate, create a new one
            if (mReadAreaSettings != null)
            {
                // Only a change in total well count forces a new selection. Switching from a
                // 96-well to a 384-well plate rebuilds it, while swapping between two 96-well
                // plates keeps the current selection.
                if (mReadAreaSettings.TotalWells != mPlate.NumberOfWells)
                {
                    mReadAreaSettings = new SpectraMaxLWellSelections(mPlate);
                    OnReadAreaModified(); // Need to update injection map because the read area changes
                }
            }
            else
            {
                // No selection yet: build the default one for the plate without trimming injection
                // maps.
                mReadAreaSettings = new SpectraMaxLWellSelections(mPlate);
            }
        }

        private void UpdateMoreSettings()
        {
            // Created lazily and then kept; only the aperture flag follows the read type.
            if (mMoreSettings == null)
            {
                mMoreSettings = new SpectraMaxLMoreSettings();
            }

            // Fast Kinetic read type will support aperture setting.
            MoreSettings.IsApertureAvailable = ReadTypeSpecL == ReadTypeSpecL.FastKinetic;
        }

        /// <summary>
        /// Updates the automix settings.
        /// Kinetic read type supports more options than the other modes
        /// </summary>
        private void UpdateAutomixSettings()
        {
            // A new object is made on every call, Kinetic or not. The current instance, null on
            // the first call, is passed to its constructor.
            mAutomixSettings = ReadTypeSpecL == ReadTypeSpecL.Kinetic ? new SpectraMaxLKineticAutomixSettings(mAutomixSettings) : new SpectraMaxLAutomixSettings(mAutomixSettings);
        }

        /// <summary>
        /// Updates the injection settings
        /// Set flag for Baseline Reads based on readType
        /// </summary>
        private void UpdateInjectionSettings()
        {
            // Created once. Later calls only refresh the baseline-read flag and the set of
            // injectable wells.
            if (mInjectionSettings == null)
            {
                mInjectionSettings = new SpectraMaxLInjectionSettings();
            }
            // Only supported by kinetic and fast kinetic
            mInjectionSettings.IsBaselineReadsAvailable =
                 _mReadTypeSpecL == ReadTypeSpecL.Kinetic || _mReadTypeSpecL == ReadTypeSpecL.FastKinetic;

            // Need to update the wells that can be injected
            InjectionSettings.PlateChanged(mPlate.Microplate.MicroplateID);
        }

        /// <summary>
        /// Unknown values fall back to Endpoint.
        /// </summary>
        private ReadType FromSpecLReadType(ReadTypeSpecL specLReadType)
        {
            switch (specLReadType)
            {
                case ReadTypeSpecL.Endpoint:
                case ReadTypeSpecL.DualRead:
                    return ReadType.Endpoint;
                case ReadTypeSpecL.Kinetic:
                case ReadTypeSpecL.FastKinetic:
                    return ReadType.Kinetic;
                default:
                    return ReadType.Endpoint;
            }
        }

        /// <summary>
        /// Changes the min delay between sample points if fast kinetic mode is on
        /// </summary>
        public void OnIntegrationTimeChanged()
        {
            // Only fast kinetic reads with measure injection pass the integration time on to the M
            // injector. Deserialize and the 5X conversion call this after loading, so the injector
            // matches the loaded time.
            if (ReadTypeSpecL == ReadTypeSpecL.FastKinetic && DoMeasureInject)
            {
                var settings = TimeBasedSettings as SpectraMaxLFastKineticSettings;
                if (settings != null)
                {
                    InjectionSettings.MInjectorSettings.OnIntegrationTimeChanged(settings.IntegrateTimeInSeconds);
                }
            }
        }

        /// <summary>
        /// Expected count = time samples including baseline × data sets × selected wells. For
        /// example, DualRead in FL mode with 1 time sample and 96 selected wells gives 1 × (2 × 2)
        /// × 96 = 384.
        /// </summary>
        public int GetNumberOfExpectedReadValues()
        {
            // DualRead mode appears to product 2 data sets, but it actually has 1 data set with 2 numbers each. Fogbugz 263301
            var numberOfDataSets = ReadTypeSpecL == ReadTypeSpecL.DualRead ? 2 : 1;
            // Dual wavelength. Luminescence with 1W will produce two data sets from each read.
            numberOfDataSets *= ReadModeSpecL == ReadModeSpecL.FL ? 2 : 1;
            // A null selection counts as zero wells, which makes the whole result 0.
            var wellsPerRead = ReadAreaSettings.SelectedRowColumns?.Count ?? 0;

            return CalculateNumberOfTimeSamples(true) * numberOfDataSets * wellsPerRead;
        }

        /// <summary>
        /// Returns the amount of time samples which will contribute to proper SPL tagging.  DualRead
        /// will return the expected second signal though it is not really included in the time count of the readers.
        /// </summary>
        /// <returns></returns>
        public int CalculateSpecLNumberOfReads(bool excludeBaseline)
        {
            // Inverts the flag: excludeBaseline set to true means baseline reads are not added.
            return CalculateNumberOfTimeSamples(!excludeBaseline);
        }

        /// <summary>
        /// Returns the amount of time samples which will contribute to proper SPL tagging.  DualRead
        /// will return the expected second signal though it is not really included in the time count of the readers.
        /// </summary>
        private int CalculateNumberOfTimeSamples(bool addBaseline)
        {
            // Endpoint and DualRead return the time-based count unchanged. For kinetic types with
            // 20 samples, pre-injection with 2 baseline reads and measure injection with 3, the
            // result is 25 when addBaseline is true and 20 otherwise.
            var numberOfReads = mTimeBasedSettings.NumberOfTimeSamples;

            if (ReadTypeSpecL != ReadTypeSpecL.Kinetic && ReadTypeSpecL != ReadTypeSpecL.FastKinetic)
            {
                return numberOfReads;
            }

            if (addBaseline && DoPreInject)
            {
                numberOfReads += BaselinePReads;
            }
            if (addBaseline && DoMeasureInject)
            {
                numberOfReads += BaselineMReads;
            }

            return numberOfReads;
        }

        /// <summary>
        /// Returns a serializable object containing the major settings of the spectramax
        /// </summary>
        /// <returns></returns>
        public override ParameterSuite GetSettingsParameters()
        {
            // Builds the summary in display order: optional dual-wavelength marker, timing, plate,
            // read area, automix, PMT selection when available, sensitivity, more, injection and
            // then the injection map.
            var readSettings = new ParameterSuite("ReadSettingsParameterID");

            // Only FL mode adds a read-mode entry; plain luminescence adds none.
            if (ReadModeSpecL == ReadModeSpecL.FL)
            {
                var readModeParameterSuite = new ParameterSuite("ReadModeParameterID");
                readModeParameterSuite.DisplayName = Resources.DualWavelength;
                readSettings.AddParameter(readModeParameterSuite);
            }
            
            readSettings.AddParameter(TimeBasedSettings.ParameterSummary);

            // Only the plate is null-checked; the other sub-settings are used directly.
            if (mPlate != null)
            {
                readSettings.AddParameter(mPlate.ParameterSummary);
            }

            readSettings.AddParameter(ReadAreaSettings.ParameterSummary);
            readSettings.AddParameter(AutomixSettings.ParameterSummary);

            if (IsPmtSelectionAvailable)
            {
                readSettings.AddParameter(PmtSelectionsSettings.ParameterSummary);
            }

            readSettings.AddParameter(SensitivitySettings.ParameterSummary);
            readSettings.AddParameter(MoreSettings.ParameterSummary);
            readSettings.AddParameter(InjectionSettings.ParameterSummary);

            // Added only when the injection settings return a map summary.
            var injectionMapParameter = InjectionSettings.GetInjectionMapParameterSummary();
            if (injectionMapParameter != null)
            {
                readSettings.AddParameter(injectionMapParameter);
            }

            return readSettings;
        }

        /// <summary>
        /// Call this to provide hardware with all parameters it expects to use a read range.
        /// </summary>
        /// <returns></returns>
        public override ReaderDictionary GetReaderDictionary()
        {
            // Lazy build for callers that arrive before any mode or type change has built the
            // dictionary; after that, the setters keep it current.
            if (mReaderDictionary == null)
            {
                UpdateReaderDictionary();
            }
            return mReaderDictionary;
        }

        private void UpdateReaderDictionary()
        {
            // A fresh dictionary replaces the field, so instances returned earlier keep their old
            // contents.
            mReaderDictionary = new ReaderDictionary();
            // ModeName comes from the generic ReadMode, which the mode setter fixes to
            // Luminescence. Only IsDualRead and IsFastKinetic vary, and they follow the read type.
            mReaderDictionary.AddItem("ModeName", ReadMode.ToString());
            mReaderDictionary.AddItem("IsAbsorbance", false);   // SpecL does not support Absorbance
            mReaderDictionary.AddItem("IsLuminescence", true);
            mReaderDictionary.AddItem("IsTimeResolved", false);
            mReaderDictionary.AddItem("IsFluorescence", false);
            mReaderDictionary.AddItem("IsFluorescencePolarization", false);
            mReaderDictionary.AddItem("IsDualRead", IsDualReadType);
            mReaderDictionary.AddItem("IsFastKinetic", IsFastKineticReadType);
        }

        public bool IsDualReadType { get { return ReadTypeSpecL == ReadTypeSpecL.DualRead; } }

        public bool IsFastKineticReadType { get { return ReadTypeSpecL == ReadTypeSpecL.FastKinetic; } }

        public string GetNonMaxlineReadModeString()
        {
            // Fixed string, because every mode here reads luminescence.
            return "Luminescence";
        }

        public string GetNonMaxlineReadTypeString()
        {
            // Display name for each read type; an unmatched value gives an empty string.
            switch (ReadTypeSpecL)
            {
                case ReadTypeSpecL.Endpoint:
                    return "Endpoint";
                case ReadTypeSpecL.DualRead:
                    return "Dual Read";
                case ReadTypeSpecL.Kinetic:
                    return "Kinetic";
                case ReadTypeSpecL.FastKinetic:
                    return "Fast Kinetic";
                default:
                    return "";
            }
        }

        public IList<RowColumnBase> GetPInjectionWells()
        {
            // Returns the P injector map's selected wells as the map exposes them;
            // GetMInjectionWells does the same for the M injector.
            return InjectionSettings.PInjectorMap.SelectedRowColumns;
        }

        public IList<RowColumnBase> GetMInjectionWells()
        {
            return InjectionSettings.MInjectorMap.SelectedRowColumns;
        }

        /// <summary>
        /// Updates and returns list of WellMarkUpDrawings based upon injection wells (P and M) and spotRadius.
        /// </summary>
        /// <returns></returns>
        public IList<WellMarkUpDrawing> GetWellsMarkupDrawings()
        {
            // Returns null, not an empty list, when neither injector is enabled.
            if (!InjectionSettings.PInjectorSettings.DoInjection && !InjectionSettings.MInjectorSettings.DoInjection)
            {
                return null;
            }

            IList<WellMarkUpDrawing> drawings = new List<WellMarkUpDrawing>();
            // Each P-injected well gets a red spot. Each M-injected well gets a blue spot, either
            // added to an existing drawing for the same well or placed in a new drawing, so a well
            // used by both injectors carries both spots.
            if (DoPreInject)
            {
                foreach (var rowColumn in InjectionSettings.PInjectorMap.SelectedRowColumns)
                {
                    var drawing = new WellMarkUpDrawing(rowColumn.RowIndex, rowColumn.ColumnIndex, GetPInjectDrawing());
                    drawings.Add(drawing);
                }
            }

            // Without measure injection, the P drawings are returned as they are, possibly an
            // empty list.
            if (!DoMeasureInject)
            {
                return drawings;
            }

            foreach (var rowColumn in InjectionSettings.MInjectorMap.SelectedRowColumns)
            {
                var pInjected = false;
                foreach (var wellMarkUpDrawing in drawings)
                {
                    // Matches by row and column index through a linear scan, so the cost grows
                    // with the number of P wells × M wells.
                    if (wellMarkUpDrawing.RowIndex == rowColumn.RowIndex && wellMarkUpDrawing.ColumnIndex == rowColumn.ColumnIndex)
                    {
                        wellMarkUpDrawing.AddDrawing(GetMInjectDrawing());
                        pInjected = true;
                    }
                }

                if (!pInjected)
                {
                    var drawing = new WellMarkUpDrawing(rowColumn.RowIndex, rowColumn.ColumnIndex, GetMInjectDrawing());
                    drawings.Add(drawing);
                }
            }

            return drawings;
        }

        /// <summary>
        /// Spot geometry in the markup's coordinate space: radius 0.07, with centres inset 0.08
        /// from the edges.
        /// </summary>
        private double _spotRadius = 0.07;
        private double _spacingDist = 0.08;

        private Drawing GetPInjectDrawing()
        {
            // Red P spot centred at (0.08, 0.08).
            return new GeometryDrawing
            {
                Geometry = new EllipseGeometry(new Point(_spacingDist, _spacingDist), _spotRadius, _spotRadius),
                Brush = new SolidColorBrush(Colors.Red)
            };
        }

        private Drawing GetMInjectDrawing()
        {
            // Blue M spot mirrored horizontally to (1 − 0.08, 0.08) = (0.92, 0.08), so the two
            // spots sit at the same height on opposite sides of the well.
            return new GeometryDrawing
            {
                Geometry = new EllipseGeometry(new Point(1 - _spacingDist, _spacingDist), _spotRadius, _spotRadius),
                Brush = new SolidColorBrush(Colors.Blue)
            };
        }

        public override RowColumnBase FirstWell
        {
            get
            {
                // The first well is the starting well of the read area selection.
                return GetFirstWell();
            }
        }

        private RowColumnBase GetFirstWell()
        {
            return this.ReadAreaSettings.StartingWell;
        }

        /// <summary>
        /// Returns the wells to read when initiating a plate read.
        /// Used for FastKinetic mode.
        /// </summary>
        public override IList<RowColumnBase> GetWellsToRead()
        {
            // Returns the read area's selected wells as ReadAreaSettings provides them.
            return mReadAreaSettings.SelectedRowColumns;
        }

        /// <summary>
        /// Returns the selected wavelengths.
        /// </summary>
        /// <returns></returns>
        public override Collection<double> GetWavelengths()
        {
            // Returns an empty collection when the wavelength settings are not the luminescence
            // type. Otherwise it copies each target wavelength into a new collection.
            var wavelengthSetting = mWavelengthSettings as SpectraMaxLLuminescenceWavelengthSettings;

            var wavelength = new Collection<double>();

            if (wavelengthSetting == null)
            {
                return wavelength;
            }

            foreach (var wavelengthValue in wavelengthSetting.TargetWavelengths)
            {
                wavelength.Add(wavelengthValue);
            }
            return wavelength;
        }

        /// <summary>
        /// Returns the labels for the measured values. RLU and time for kinetic reads
        /// </summary>
        /// <returns></returns>
        public override string[] GetMeasurementLabels()
        {
            // Always two slots. The second stays null unless the generic ReadType is Kinetic,
            // which covers both Kinetic and FastKinetic.
            var result = new string[2];
            result[0] = Resources.RLU;

            if (ReadType == ReadType.Kinetic)
            {
                result[1] = Resources.TimeSec;
            }

            return result;
        }

        public override double[] GetMaximumDataDisplayValueList()
        {
            // Fixed ascending list of values offered as maximum data display limits.
            return new double[]
                   {
                       0.0,
                       10,
                       100,
                       1000,
                       10000,
                       100000,
                       2000000,
                   };
        }
        #endregion

        #region Sample Files

        public override object GetSettingsHeader()
        {
            // The generic header and the XML export header come from the same XElement builder.
            return SpectraMaxLSettingsExportHelper.GetSettingsXElement(this);
        }

        public override System.Xml.Linq.XElement GetSettingsHeaderForXmlExport()
        {
            return SpectraMaxLSettingsExportHelper.GetSettingsXElement(this);
        }

        public override string GetTabDelimitedSettingsHeaderForTextExport()
        {
            // Text export uses a tab-delimited header built from the same settings.
            return SpectraMaxLSettingsExportHelper.GetTabDelimitedSettingsHeader(this);
        }

        #endregion

        #region Runtime settings

        /// <summary>
        /// Updates the plate or cuvette data access with its information of run time properties
        /// </summary>
        /// <param name="accessors">Key value pair: <name of the property, value of the property></param>
        public void UpdateRunTimeParameters(Dictionary<string, string> accessors)
        {
            // Does nothing before Configure or after ReleaseDataAccess.
            if (_plateOrCuvetteDataAccess == null)
            {
                return;
            }

            // Each key and value pair is passed unchanged to SetProperty.
            foreach (var parameter in accessors)
            {
                _plateOrCuvetteDataAccess.SetProperty(parameter.Key, parameter.Value);
            }
        }

        /// <summary>
        /// Releases the data access object. Should be called after the read is completed and all the runtime info is updated so the clients don't accidently affect data.
        /// </summary>
        public void ReleaseDataAccess()
        {
            // After this, UpdateRunTimeParameters does nothing until Configure is called again.
            _plateOrCuvetteDataAccess = null;
        }
        #endregion

        public override void Configure(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess)
        {
            // Stored first so that later runtime updates reach the same object that is being
            // configured here.
            _plateOrCuvetteDataAccess = plateOrCuvetteDataAccess;

            plateOrCuvetteDataAccess.ClearProperties();

            // Only plate access objects get row and column dimensions, narrowed to ushort.
            var plateDataAccess = plateOrCuvetteDataAccess as IPlateDataAccess;
            if (plateDataAccess != null)
            {
                plateDataAccess.SetDimensions((ushort)PlateNumberOfRows, (ushort)PlateNumberOfColumns);
            }
            // Common defaults are written first: no points read yet, pre-mix values from automix,
            // and every data kind flag cleared. The DualRead case sets its flag again below.
            plateOrCuvetteDataAccess.SetNumPointsRead(0);
            plateOrCuvetteDataAccess.SetProperty("!PreMixOn", mAutomixSettings.ShakeBeforeRead);
            plateOrCuvetteDataAccess.SetProperty("!PreMixDuration", mAutomixSettings.MixDuration);
            plateOrCuvetteDataAccess.SetProperty("!PreReadOn", IsPreReadUsed);
            plateOrCuvetteDataAccess.SetDataSpectral(false);
            plateOrCuvetteDataAccess.SetDataIsFP(false);
            plateOrCuvetteDataAccess.SetDataIsWellScan(false);
            plateOrCuvetteDataAccess.SetDataIsDualRead(false);

            // Handle consolidated settings here.
            ConfigureSettings(plateOrCuvetteDataAccess);

            // NumberOfTimeSamples includes baseline reads for kinetic types, so the allocated well
            // data has room for them. Endpoint and DualRead allocate untimed data.
            switch (ReadTypeSpecL)
            {
                case ReadTypeSpecL.Endpoint:
                    plateOrCuvetteDataAccess.InitializeNumericalWellData((ushort)NumberOfTimeSamples, (ushort)NumberOfSpectralSamples);
                    plateOrCuvetteDataAccess.SetDataTimed(false);
                    plateOrCuvetteDataAccess.SetProperty("!PlateType", "Endpoint");
                    break;
                case ReadTypeSpecL.DualRead:
                    plateOrCuvetteDataAccess.InitializeNumericalWellData((ushort)NumberOfTimeSamples, (ushort)NumberOfSpectralSamples);
                    plateOrCuvetteDataAccess.SetDataTimed(false);
                    plateOrCuvetteDataAccess.SetDataIsDualRead(true);
                    plateOrCuvetteDataAccess.SetProperty("!PlateType", "DualRead");
                    break;
                case ReadTypeSpecL.Kinetic:
                    // Kinetic uses the settings' time interval both to allocate the data and as
                    // the recorded interval, and it also writes the total run time.
                    plateOrCuvetteDataAccess.InitializeNumericalWellData((ushort)NumberOfTimeSamples, (ushort)NumberOfSpectralSamples, TimeIntervalInSeconds);
                    plateOrCuvetteDataAccess.SetDataTimed(true);
                    plateOrCuvetteDataAccess.SetTimeInterval(TimeIntervalInSeconds);
                    plateOrCuvetteDataAccess.SetProperty("!RunTime", RunTimeInSeconds);
                    plateOrCuvetteDataAccess.SetProperty("!PlateType", "Kinetic");
                    break;
                default:
                    // Fast kinetic uses the integration time as its sampling interval and marks
                    // the interval as not constant. Read types not listed above also take this
                    // branch.
                    var intergrateTime = (TimeBasedSettings as SpectraMaxLFastKineticSettings).IntegrateTimeInSeconds;
                    plateOrCuvetteDataAccess.InitializeNumericalWellData((ushort)NumberOfTimeSamples, (ushort)NumberOfSpectralSamples, intergrateTime);
                    plateOrCuvetteDataAccess.SetDataTimed(true);
                    plateOrCuvetteDataAccess.SetTimeInterval(intergrateTime);
                    plateDataAccess.SetTimeIntervalIsConstant(false);
                    plateOrCuvetteDataAccess.SetProperty("!RunTime", RunTimeInSeconds);
                    plateOrCuvetteDataAccess.SetProperty("!PlateType", "FastKinetic");
                    break;
            }
        }

        protected void ConfigureSettings(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess)
        {
            // The number of wavelengths read comes from the wavelength settings' spectral sample
            // count, which is 1 or 2 depending on the mode.
            plateOrCuvetteDataAccess.SetProperty("!NumWavelengthsRead", mWavelengthSettings.NumberOfSpectralSamples);

            // The generic Kinetic type covers both Kinetic and FastKinetic, so both get the
            // automix-before-kinetic-reads properties.
            if (mReadType == ReadType.Kinetic)
            {
                plateOrCuvetteDataAccess.SetProperty("!AutoMixOn", mAutomixSettings.ShakeBeforeKineticReads);
                plateOrCuvetteDataAccess.SetProperty("!AutoMixDuration", mAutomixSettings.MixDuration);
            }

            plateOrCuvetteDataAccess.SetProperty("!NumPoints", NumberOfTimeSamples);
            var startingPosition = mReadAreaSettings.StartingWell;
            plateOrCuvetteDataAccess.SetProperty("!FirstRowIndex", startingPosition.RowIndex);
            plateOrCuvetteDataAccess.SetProperty("!FirstColIndex", startingPosition.ColumnIndex);
            var endingPosition = mReadAreaSettings.EndingWell;
            plateOrCuvetteDataAccess.SetProperty("!LastColIndex", endingPosition.ColumnIndex);
            // !ReadMode receives the integer value of the generic read type, not of the read mode.
            plateOrCuvetteDataAccess.SetProperty("!ReadMode", (int)ReadType);
            // Cutoff, integration window, time-resolved and temperature values are fixed, because
            // this reader reads luminescence only; the integration bounds are written as NaN.
            plateOrCuvetteDataAccess.SetProperty("!AutoCutoffOn", false);
            plateOrCuvetteDataAccess.SetProperty("!EmCutoffs", "");
            plateOrCuvetteDataAccess.SetProperty("!IntegrationStart", double.NaN);
            plateOrCuvetteDataAccess.SetProperty("!IntegrationEnd", double.NaN);
            plateOrCuvetteDataAccess.SetProperty("!PMTSetting", mSensitivitySettings.PmtMode.ToString());
            plateOrCuvetteDataAccess.SetProperty("!ReadsPerWell", 1);
            plateOrCuvetteDataAccess.SetProperty("!ReadType", "Luminescence");
            plateOrCuvetteDataAccess.SetProperty("!TimeResolvedOn", false);
            plateOrCuvetteDataAccess.SetProperty("!TemperatureSetPoint", 0);
            // Volume, delay, speed and shake time are written for both injectors, whether or not
            // each one is enabled. Each delay is cast to double.
            plateOrCuvetteDataAccess.SetProperty("!PInjectionVolume", mInjectionSettings.GetPInjectorSettings().InjectorVolume);
            plateOrCuvetteDataAccess.SetProperty("!PInjectionDelay", (double)mInjectionSettings.GetPInjectorSettings().InjectionDelay);
            plateOrCuvetteDataAccess.SetProperty("!PInjectionSpeed", mInjectionSettings.GetPInjectorSettings().InjectionSpeed);
            plateOrCuvetteDataAccess.SetProperty("!PInjectionShakeTime", mInjectionSettings.GetPInjectorSettings().ShakeTime);
            plateOrCuvetteDataAccess.SetProperty("!MInjectionVolume", mInjectionSettings.GetMInjectorSettings().InjectorVolume);
            plateOrCuvetteDataAccess.SetProperty("!MInjectionDelay", (double)mInjectionSettings.GetMInjectorSettings().InjectionDelay);
            plateOrCuvetteDataAccess.SetProperty("!MInjectionSpeed", mInjectionSettings.GetMInjectorSettings().InjectionSpeed);
            plateOrCuvetteDataAccess.SetProperty("!MInjectionShakeTime", mInjectionSettings.GetMInjectorSettings().ShakeTime);
        }

        public override ReaderSettingsBase ExtractValuesFromExistingReaderSettings(ReaderSettingsBase settingsToClone)
        {
            // Fills this instance from the other settings and returns this same object, not a new
            // one.
            CopyFrom(settingsToClone);
            return this;
        }

        public override bool IsExistingReaderSettingsValuesCompatible(ReaderSettingsBase settingsBaseToCompare)
        {
            // Delegates to IsCompatibleWith. That call also sets this object's read mode and type
            // from the other settings.
            return IsCompatibleWith(settingsBaseToCompare);
        }

        #region Object overrides

        /// <summary>
        /// Equal only when base.Equals holds and the read mode, read type and all six sub-settings
        /// objects match. The wavelength, time-based and plate fields are not compared here.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
            {
                return false;
            }

            var specLSettings = obj as SpectraMaxLSettings;
            // A null or non-SpectraMaxLSettings object makes this null. The lifted comparison then
            // reports a difference, so false is returned.
            if (_mReadModeSpecL != specLSettings?._mReadModeSpecL)
            {
                return false;
            }
            if (_mReadTypeSpecL != specLSettings._mReadTypeSpecL)
            {
                return false;
            }
            if (!mAutomixSettings.Equals(specLSettings.mAutomixSettings))
            {
                return false;
            }
            if (!mReadAreaSettings.Equals(specLSettings.mReadAreaSettings))
            {
                return false;
            }
            if (!mSensitivitySettings.Equals(specLSettings.mSensitivitySettings))
            {
                return false;
            }
            if (!mMoreSettings.Equals(specLSettings.mMoreSettings))
            {
                return false;
            }
            if (!mPmtSelectionsSettings.Equals(specLSettings.mPmtSelectionsSettings))
            {
                return false;
            }
            if (!mInjectionSettings.Equals(specLSettings.mInjectionSettings))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines read type, mode and every sub-settings object with a multiply-by-397
                // XOR chain. Null members contribute 0, and the unchecked block lets the
                // multiplication wrap instead of throwing.
                var hashCode = (int)_mReadTypeSpecL;
                hashCode = (hashCode * 397) ^ (int)_mReadModeSpecL;
                hashCode = (hashCode * 397) ^ (mWavelengthSettings?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (mTimeBasedSettings?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (mPlate?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (mAutomixSettings?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (mReadAreaSettings?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (mSensitivitySettings?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (mMoreSettings?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (mPmtSelectionsSettings?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (mInjectionSettings?.GetHashCode() ?? 0);
                return hashCode;
            }
        }
        #endregion

        public override bool IsPlateCompatible(PlateDescriptor plateToCheck, out string error)
        {
            // Compatible only when this reader's descriptor accepts the plate and the plate
            // belongs to this microplate group. The error is empty on success and a resource
            // message otherwise.
            var compatible = ((SpectraMaxLPlateDescriptor)mPlate).IsCompatibleWith(plateToCheck) && plateToCheck.IsExistingMicroplateCompatible(MicroplateGroup);
            error = compatible ? string.Empty : SoftMaxPro.ReadersCommon.Properties.Resources.SelectedPlateNotSupportedMessage;

            return compatible;
        }

        public override bool IsCompatibleWith(object inSettings)
        {
            // Besides checking, this method overwrites this object's read mode and type with the
            // other object's values, which rebuilds the time-based settings and the settings that
            // depend on them.
            var specLSettings = inSettings as SpectraMaxLSettings;

            if (specLSettings == null)
            {
                return false;
            }

            ReadModeSpecL = specLSettings.ReadModeSpecL;

            // This must be set before checking compatibility of time based settings.
            ReadTypeSpecL = specLSettings.ReadTypeSpecL;

            // The rebuilt time-based settings are pointed at the other settings object, so their
            // compatibility check uses that object's values.
            var timeBasedSettings = TimeBasedSettings as SpectraMaxLTimeBasedSettings;

            if (timeBasedSettings != null)
            {
                timeBasedSettings.MinimumIntervalCalculator.Settings = specLSettings;
            }

            if (!TimeBasedSettings.IsCompatibleWith(specLSettings.TimeBasedSettings))
            {
                return false;
            }

            if (!InjectionSettings.IsCompatibleWith(specLSettings.InjectionSettings))
            {
                return false;
            }

            // With both injectors on in Kinetic or FastKinetic, at least one measure baseline read
            // is required; 0 makes the settings incompatible.
            if (specLSettings.DoPreInject && specLSettings.DoMeasureInject)
            {
                if (specLSettings.IsFastKineticReadType || specLSettings.ReadTypeSpecL == ReadTypeSpecL.Kinetic)
                {
                    // For now, need pre-read for fast kinetic and kinetics
                    if (specLSettings.InjectionSettings.MInjectorSettings.NumberBaselineReads < 1)
                    {
                        return false;
                    }
                }
            }
            
            // FL mode on hardware with PMT selection needs more than one PMT selected; a selection
            // of 1 fails.
            if (IsPmtSelectionAvailable && ReadModeSpecL == ReadModeSpecL.FL)
            {
                if (specLSettings.PmtSelectionsSettings.GetNumberOfPmtsSelected() <= 1)
                {
                    return false;
                }
            }

            return true;
        }

        public override void CopyFrom(object inSettings)
        {
            // Ignores anything that is not reader settings of the same family (compared
            // case-insensitively) and of this exact class.
            var existingSettings = inSettings as ISMPReaderSettings;

            if (existingSettings == null ||
                !FamilyName.Equals(existingSettings.FamilyName, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            var specLSettings = inSettings as SpectraMaxLSettings;
            if (specLSettings == null)
            {
                return;
            }

            // Mode and type come first, so each sub-settings object already has the right subclass
            // before CopyFrom fills it.
            ReadModeSpecL = specLSettings.ReadModeSpecL;

            // Do this before setting time based settings to be compatible
            ReadTypeSpecL = specLSettings.ReadTypeSpecL;

            // A new descriptor is built from the source's well count, and then its microplate is
            // copied over.
            mPlate = new SpectraMaxLPlateDescriptor(specLSettings.Plate.NumberOfWells);

            Plate.Microplate.CopyFrom(specLSettings.Plate.Microplate);
            mTimeBasedSettings.CopyFrom(specLSettings.TimeBasedSettings);
            mWavelengthSettings.CopyFrom(specLSettings.WavelengthSettings);
            mReadAreaSettings.CopyFrom(specLSettings.ReadAreaSettings);
            mAutomixSettings.CopyFrom(specLSettings.AutomixSettings);
            mMoreSettings.CopyFrom(specLSettings.MoreSettings);
            mSensitivitySettings.CopyFrom(specLSettings.SensitivitySettings);
            mPmtSelectionsSettings.CopyFrom(specLSettings.PmtSelectionsSettings);
            mInjectionSettings.CopyFrom(specLSettings.InjectionSettings);
            // Injectable wells are recomputed for the copied plate.
            mInjectionSettings.PlateChanged(mPlate.Microplate.MicroplateID);

            IsCustomPlatesSupported = specLSettings.IsCustomPlatesSupported;

            (mWavelengthSettings as SpectraMaxLLuminescenceWavelengthSettings)?.SetNumberOfWavelengths(ReadModeSpecL == ReadModeSpecL.Luminescence ? 1 : 2);

            // Relinks the time-based settings to this object and the current PMT count, because
            // the type setter may have replaced them and CopyFrom refilled them.
            var specLTimeBasedSettings = (SpectraMaxLTimeBasedSettings)TimeBasedSettings;
            specLTimeBasedSettings.MinimumIntervalCalculator.Settings = this;
            specLTimeBasedSettings.MinimumIntervalCalculator.NumberOfPmts = SpecLNumberOfPmts;
        }

        /// <summary>
        /// Used by the copy constructor. Time-based and wavelength settings are filled in place
        /// with CopyFrom, while the plate and the other sub-settings are replaced by clones. A null
        /// source leaves everything as the base copy set it.
        /// </summary>
        private void CopySettings(SpectraMaxLSettings originalSettings)
        {
            if (originalSettings == null)
            {
                return;
            }

            ReadModeSpecL = originalSettings.ReadModeSpecL;
            ReadTypeSpecL = originalSettings.ReadTypeSpecL;

            mPlate = originalSettings.Plate.Clone() as SpectraMaxLPlateDescriptor;

            mTimeBasedSettings.CopyFrom(originalSettings.TimeBasedSettings);
            mWavelengthSettings.CopyFrom(originalSettings.WavelengthSettings);

            mReadAreaSettings = originalSettings.ReadAreaSettings.Clone() as SpectraMaxLWellSelections;
            mAutomixSettings = originalSettings.AutomixSettings.Clone() as SpectraMaxLAutomixSettings;
            mMoreSettings = originalSettings.MoreSettings.Clone() as SpectraMaxLMoreSettings;
            mSensitivitySettings = originalSettings.SensitivitySettings.Clone() as SpectraMaxLSensitivitySettings;
            mPmtSelectionsSettings = originalSettings.PmtSelectionsSettings.Clone() as SpectraMaxLPmtSelectionSettings;
            mInjectionSettings = originalSettings.InjectionSettings.Clone() as SpectraMaxLInjectionSettings;

            IsCustomPlatesSupported = originalSettings.IsCustomPlatesSupported;

            (mWavelengthSettings as SpectraMaxLLuminescenceWavelengthSettings)?.SetNumberOfWavelengths(ReadModeSpecL == ReadModeSpecL.Luminescence ? 1 : 2);

            ((SpectraMaxLTimeBasedSettings)TimeBasedSettings).MinimumIntervalCalculator.Settings = this;
            // The PMT count is assigned last, which also pushes it into the time-based settings'
            // minimum interval calculator.
            SpecLNumberOfPmts = originalSettings.SpecLNumberOfPmts;
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            // The order the items are added here must match the order
            // they are read in Deserialize(ISectionReader sectionReader) below.
            sectionWriter.WriteItem(ReadTypeSpecL, "ReadTypeSpecL");
            sectionWriter.WriteItem(ReadModeSpecL, "ReadModeSpecL");
            sectionWriter.WriteItem(TimeBasedSettings, "TimeBasedSettings");
            sectionWriter.WriteItem(WavelengthSettings, "WavelengthSettings");

            // Plate and PMT count sit between the wavelength and read area settings. Deserialize
            // reads them back from these same positions.
            sectionWriter.WriteItem(Plate, "Plate");
            sectionWriter.WriteItem(SpecLNumberOfPmts, "NumberOfPmts");

            sectionWriter.WriteItem(ReadAreaSettings, "ReadAreaSettings");
            sectionWriter.WriteItem(AutomixSettings, "AutomixSettings");
            sectionWriter.WriteItem(SensitivitySettings, "SensitivitySettings");
            sectionWriter.WriteItem(MoreSettings, "MoreSettings");
            sectionWriter.WriteItem(InjectionSettings, "InjectionSettings");
            // PmtSelectionsSettings is written last, after the injection settings, even though its
            // XML element order puts it before them.
            sectionWriter.WriteItem(PmtSelectionsSettings, "PmtSelectionsSettings");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // The order the items are recovered here must match the order that
            // they are written in Serialize(ISectionWriter sectionWriter) above.
            ReadTypeSpecL = sectionReader.GetFirst().ReadItem<ReadTypeSpecL>();

            // Must do this before retrieving time based settings for compatibility.
            ReadModeSpecL = sectionReader.GetNext().ReadItem<ReadModeSpecL>();
            // Read as the runtime type of the current time-based settings, which the read type
            // setter has just chosen.
            TimeBasedSettings = SerializableObjectUtilities.ReadItemOfParticularType<TimeBasedSettings>(sectionReader.GetNext(), TimeBasedSettings.GetType());
            // Wavelength settings are filled in place rather than replaced.
            WavelengthSettings.Deserialize(sectionReader.GetNext().ReadSection());

            Plate = sectionReader.GetNext().ReadItem<PlateDescriptor>();
            // Setting the PMT count also updates the newly read time-based settings' calculator.
            SpecLNumberOfPmts = sectionReader.GetNext().ReadItem<int>();

            ReadAreaSettings = sectionReader.GetNext().ReadItem<SpectraMaxLWellSelections>();
            // Read as the runtime type of the current automix instance, kinetic or plain, which
            // the read type setter chose.
            AutomixSettings = SerializableObjectUtilities.ReadItemOfParticularType<SpectraMaxLAutomixSettings>(sectionReader.GetNext(), AutomixSettings.GetType());
            SensitivitySettings = sectionReader.GetNext().ReadItem<SpectraMaxLSensitivitySettings>();
            MoreSettings = sectionReader.GetNext().ReadItem<SpectraMaxLMoreSettings>();
            InjectionSettings = sectionReader.GetNext().ReadItem<SpectraMaxLInjectionSettings>();
            // Injectable wells are recomputed as soon as the plate and the injection settings are
            // both loaded.
            InjectionSettings.PlateChanged(mPlate.Microplate.MicroplateID);
            PmtSelectionsSettings = sectionReader.GetNext().ReadItem<SpectraMaxLPmtSelectionSettings>();

            // Brings the M injector in line with the loaded fast kinetic integration time.
            OnIntegrationTimeChanged();

            // Always reports success.
            return true;
        }
        #region unsupported

        /// <summary>
        /// Get-only auto-properties with no initializer, so they keep their type's default value.
        /// </summary>
        public override bool IsAutoCutoff
        {
            get;
        }

        public override string EmissionType
        {
            get;
        }

        public override PmtSettingType PmtGainSetting
        {
            get;
        }

        public override int IntegrationStartTime
        {
            get;
        }

        public override int IntegrationStopTime
        {
            get;
        }
        #endregion

        #region 5XConversion

        public bool ConvertFrom5XReaderSettings(Legacy5XReaderSettings settings5X)
        {
            // Mode and type are converted first, so the later conversions find sub-settings of the
            // right subclasses.
            ReadModeSpecL = SpectraMaxLSettingsHelper.ConvertFromPothosReadType(settings5X.PothosReadType);
            ReadTypeSpecL = SpectraMaxLSettingsHelper.ConvertFromReadType5X(settings5X.ReadType5X);

            // Conversion is refused for a non-luminescence legacy mode, for MaxSignal mode and for
            // the Automix type. Mode and type have already been assigned by then.
            if (settings5X.ReadMode5X != ReadMode5X.LUMINESCENCE ||
                ReadModeSpecL == ReadModeSpecL.MaxSignal ||
                ReadTypeSpecL == ReadTypeSpecL.Automix)
            {
                return false;
            }

            // Plate conversion runs before the injection conversion and PlateChanged, both of
            // which use the converted plate.
            SpectraMaxLSettingsHelper.ConvertPlateSettingsFrom5X(settings5X, this);
            SpectraMaxLSettingsHelper.Convert5XTimeBasedSettings(settings5X, ReadTypeSpecL, TimeBasedSettings);
            SpectraMaxLSettingsHelper.ConvertSensitivitySettingsFrom5X(settings5X, SensitivitySettings);
            SpectraMaxLSettingsHelper.ConvertPmtSelectionSettingsFrom5X(settings5X, PmtSelectionsSettings);
            SpectraMaxLSettingsHelper.ConvertAutomixSettingsFrom5X(settings5X, AutomixSettings);
            SpectraMaxLSettingsHelper.ConvertMoreSettingsFrom5X(settings5X, MoreSettings);
            SpectraMaxLSettingsHelper.ConvertInjectionSettingsFrom5X(settings5X, this);
            InjectionSettings.PlateChanged(mPlate.Microplate.MicroplateID);

            OnIntegrationTimeChanged();

            return true;
        }

        #endregion

        public Collection<ReadModeSpecL> GetSupportedSpecLReadModes()
        {
            // Luminescence is always offered. FL is offered only when more than one PMT is present
            // and SpecL2WAvailable is set; for example, 2 PMTs with the flag off gives only
            // Luminescence.
            var readModesSpecL = new Collection<ReadModeSpecL>();
            readModesSpecL.Add(ReadModeSpecL.Luminescence);

            if (SpecLNumberOfPmts > 1 && SpecL2WAvailable)
            {
                readModesSpecL.Add(ReadModeSpecL.FL);
            }
            return readModesSpecL;
        }

        public Collection<ReadTypeSpecL> GetSupportedSpecLReadTypes()
        {
            // All four read types are offered, whatever the PMT count or flags.
            var readModesSpecL = new Collection<ReadTypeSpecL>()
                                 {
                                     ReadTypeSpecL.Endpoint,
                                     ReadTypeSpecL.DualRead,
                                     ReadTypeSpecL.Kinetic,
                                     ReadTypeSpecL.FastKinetic
                                 };
            return readModesSpecL;
        }

        public bool IsReadTypeSelected(ReadTypeSpecL readTypeSpecL)
        {
            // True only for the currently set read type.
            return readTypeSpecL == ReadTypeSpecL;
        }

        /// <summary>
        /// Gets or sets a value indicating whether all custom plates are supported
        /// </summary>
        public bool IsCustomPlatesSupported { get; set; }

        public IEnumerable<int> GetSupportedWellNumbers()
        {
            // Well counts come from the plate library for this microplate group.
            string microplateGroup = this.MicroplateGroup;
            return SoftMaxPro.Readers.SettingsModel.MaxlineSettings.PlateLibrary.GetAllWellType(microplateGroup);
        }

        public void OnReadAreaModified(object sender)
        {
            // Public handler. A null sender is ignored; otherwise the injection maps are trimmed
            // to the read area.
            if (sender == null)
            {
                return;
            }

            OnReadAreaModified();
        }

        private void OnReadAreaModified()
        {
            // Each enabled injector with a non-empty map keeps only the wells that are also in the
            // read area. For example, a P map of {A1, A2, B1} and a read area of {A1, B1, C1}
            // leaves {A1, B1}.
            if (this.DoPreInject && InjectionSettings.PInjectorMap.SelectedRowColumns.Count > 0)
            {
                var readAreaWells = this.ReadAreaSettings.SelectedRowColumns;
                var injWells = InjectionSettings.PInjectorMap.SelectedRowColumns;
                InjectionSettings.PInjectorMap.SelectedRowColumns = GetInjectionWellsInReadArea(injWells, readAreaWells);
            }

            if (this.DoMeasureInject && InjectionSettings.MInjectorMap.SelectedRowColumns.Count > 0)
            {
                var readAreaWells = this.ReadAreaSettings.SelectedRowColumns;
                var injWells = InjectionSettings.MInjectorMap.SelectedRowColumns;
                InjectionSettings.MInjectorMap.SelectedRowColumns = GetInjectionWellsInReadArea(injWells, readAreaWells);
            }
        }

        private List<RowColumnBase> GetInjectionWellsInReadArea(IEnumerable<RowColumnBase> injWells, IEnumerable<RowColumnBase> readAreaWells)
        {
            // Set intersection using RowColumnBase's own equality. Duplicates in the injection
            // list collapse to one entry, and the result keeps the injection list's order.
            return injWells.Intersect(readAreaWells).ToList();
        }

        #region Setting Interface conversion

        public IAutomixSettings GetAutomixSettings()
        {
            // These conversion methods expose the existing sub-settings instances through their
            // interfaces.
            return this.AutomixSettings;
        }

        public ISensitivitySettings GetSensitivitySettings()
        {
            return this.SensitivitySettings;
        }

        public IMoreSettings GetMoreSettings()
        {
            return this.MoreSettings;
        }

        public IPmtSelectionSettings GetPmtSelectionSettings()
        {
            return this.PmtSelectionsSettings;
        }

        public IInjectionSettings GetInjectionSettings()
        {
            return this.InjectionSettings;
        }


        #endregion

    }
}

/*
 * Flex3Settings is the plate reader settings model that adds fluidic (compound transfer) settings
 * and an IsForFlexRead flag on top of the Maxline settings. Plate and read-area changes are passed
 * on to FluidicSettings, the minimum read time is recomputed, and
 * TransferRelatedDependenciesUpdated is raised. Setting IsForFlexRead pushes the flag into the
 * kinetic millisecond option, the more-settings visibility and the sensitivity read direction.
 * Kinetic reads get a Flex3KineticSettings with a Flex plate-interval model. Export,
 * serialization, equality, hashing and compatibility all take the flag and the fluidic settings
 * into account. FlexReadModeAndType marks the Flex read entries as kinetic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DocumentModelInterface;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.ReaderSettings5XConverter;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReadersFlex3SettingComponents.Properties;
using SoftMaxPro.ReadersFlex3SettingComponents.View;

namespace SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel
{
    /// <summary>
    ///  Class method for Flex settings.
    /// </summary>
    public class Flex3Settings : MaxlineSettings, IFlex3MaxlineSettings
    {
        private bool _isForFlexRead;

        /// <summary>
        ///  The constructor
        /// </summary>
        public Flex3Settings() : base()
        {
            // Replaces the initializer-made instance once the base constructor has finished; the
            // UpdatePlateTypeBasedSettings call that follows re-applies the current plate to it.
            _mFluidicSettings = new FluidicSettings();
            // The event already starts with a no-op handler; keeping a subscriber means the direct
            // Invoke calls in the update methods never run on a null delegate.
            TransferRelatedDependenciesUpdated += (b, e) => { };
            // Order matters: plate-based fluidic settings come first, then the Flex kinetic
            // interval model, whose minimum read time depends on them.
            UpdatePlateTypeBasedSettings();
            UpdateFlexKineticIntervalSettings();
            InitializeReaderFeatures();
        }

        /// <summary>
        /// Instance field initializers run before the base constructor, which is what gives the
        /// overridden update methods a non-null object at that stage.
        /// </summary>
        private FluidicSettings _mFluidicSettings = new FluidicSettings(); // set before the base constructor calls UpdateReadAreaSettings

        /// <summary>
        ///  Create a new Maxline settings instance that is the same as the supplied instance.
        /// </summary>
        /// <param name="originalObject">Settings instance to use as the basis for this new one.</param>
        public Flex3Settings(Flex3Settings originalObject)
            : base(originalObject)
        {
            _mFluidicSettings = new FluidicSettings();
            TransferRelatedDependenciesUpdated += (b, e) => { };
            UpdatePlateTypeBasedSettings();
            UpdateFlexKineticIntervalSettings();
            InitializeReaderFeatures();
            // Runs after the default setup so that the copied fluidic settings and flag overwrite
            // the defaults built above.
            CopySettings(originalObject);
        }

        private void CopySettings(Flex3Settings originalObject)
        {
            // Uses Clone rather than assigning the original's reference.
            FluidicSettings = originalObject.FluidicSettings.Clone() as FluidicSettings;
            // Assigned through the property so its setter updates the kinetic, more and
            // sensitivity settings.
            IsForFlexRead = originalObject.IsForFlexRead;
            // Recomputed after both values are copied, because the minimum read time depends on
            // the flag and on the fluidic settings.
            CalculateMinimumReadTime();
        }

        /// <summary>
        /// Method to initialize feature supported by flex readers
        /// </summary>
        private void InitializeReaderFeatures()
        {
            IsCuvetteSupported = false;
        }

        /// <summary>
        /// Method to update the flex settings interval.
        /// </summary>
        private void UpdateFlexKineticIntervalSettings()
        {
            // An exact type match, so subclasses do not get the Flex plate-interval model that the
            // minimum-interval methods rely on.
            if (TimeBasedSettings.GetType() == typeof(Flex3KineticSettings))
            {
                ((Flex3KineticSettings)TimeBasedSettings).PlateMinimumInterval = new Flex3KineticPlateIntervalModel();
            }

            CalculateMinimumReadTime();
        }

        protected override void UpdatePlateTypeBasedSettings()
        {
            base.UpdatePlateTypeBasedSettings();
            // Keeps the fluidic settings in step with the newly chosen plate before the read time
            // is recomputed and listeners are told.
            FluidicSettings.UpdatePlateTypeBasedSettings(mPlate);
            CalculateMinimumReadTime();
            TransferRelatedDependenciesUpdated.Invoke(this, null);
        }

        protected override void UpdateReadAreaSettings()
        {
            base.UpdateReadAreaSettings();
            // Same chain as a plate change: fluidics follow the read area, then the read time is
            // recomputed and listeners are notified.
            FluidicSettings.UpdateReadAreaBasedSettings(ReadAreaSettings);
            CalculateMinimumReadTime();
            TransferRelatedDependenciesUpdated.Invoke(this, null);
        }

        public override void OnReadAreaModified()
        {
            base.OnReadAreaModified();
            FluidicSettings.UpdateReadAreaBasedSettings(ReadAreaSettings);
            CalculateMinimumReadTime();
            TransferRelatedDependenciesUpdated.Invoke(this, null);
        }


        public event EventHandler TransferRelatedDependenciesUpdated = (b, e) => { };

        /// <summary>
        /// Calculate Minimum Read Time
        /// </summary>
        public void CalculateMinimumReadTime()
        {
            // The fluidic minimum is computed first so the value copied into the kinetic settings
            // below is current.
            FluidicSettings.CalculateMinimumReadTime(IsForFlexRead);
            var kineticSetting = TimeBasedSettings as MaxlineKineticSettings;
            if (kineticSetting != null)
            {
                // The kinetic run-time minimum applies only when fluidics are in use on a Flex
                // read; in every other case it is 0, e.g. a non-Flex read with fluidics still gets
                // 0.
                kineticSetting.MinimumKineticRunTimeInSeconds = IsFluidicUsed && IsForFlexRead ? FluidicSettings.MinimumReadTime : 0;
            }
        }

        public override void UpdateKineticIntervalSettings()
        {
            UpdateFlexKineticIntervalSettings();
        }

        public override void Configure(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess)
        {
            base.Configure(plateOrCuvetteDataAccess);
            FluidicSettings.Configure(plateOrCuvetteDataAccess);
        }

        /// <summary>
        /// Returns an array of supported read modes such as Luminescence Truglow Top .
        /// </summary>
        /// <returns>Collection of supported read modes.</returns>
        public override System.Collections.ObjectModel.Collection<ReadMode> GetSupportedReadModes()
        {
            // A new collection is built on each call, so callers can change it without affecting
            // later calls.
            return new System.Collections.ObjectModel.Collection<ReadMode>
            {
                ReadMode.Absorbance,
                ReadMode.Fluorescence,
                ReadMode.Luminescence,
                ReadMode.TimeResolved,
                ReadMode.FluorescencePolarization
            };
        }

        /// <summary>
        /// Returns an array of supported read types - endpoint, kinetic, spectrum and time-resolved.
        /// </summary>
        /// <returns>Collection of supported read modes.</returns>
        public override System.Collections.ObjectModel.Collection<ReadType> GetSupportedReadTypes()
        {
            return CommonPlateSettingsGenerator.GetSupportedReadTypes();
        }

        /// <summary>
        /// Returns an array of supported read modes such as Luminescence Truglow Top.
        /// </summary>
        /// <returns>Array of Read Modes</returns>
        public override System.Collections.ObjectModel.Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
        {
            // Starts from the common combinations and adds fluorescence polarization endpoint and
            // kinetic, plus three Flex entries that are kinetic reads for absorbance, fluorescence
            // and luminescence.
            System.Collections.ObjectModel.Collection<ReadModeAndType> supportedReads = CommonPlateSettingsGenerator.GetSupportedReadModeAndTypeCombinations();
            supportedReads.Add(new ReadModeAndType(ReadMode.FluorescencePolarization, ReadType.Endpoint));
            supportedReads.Add(new ReadModeAndType(ReadMode.FluorescencePolarization, ReadType.Kinetic));
            supportedReads.Add(new FlexReadModeAndType(ReadMode.Absorbance));
            supportedReads.Add(new FlexReadModeAndType(ReadMode.Fluorescence));
            supportedReads.Add(new FlexReadModeAndType(ReadMode.Luminescence));
            return supportedReads;
        }

        /// <summary>
        /// Identifies whether settings belong to GUI or XML or header.
        /// </summary>
        public override SettingsType SettingsType
        {
            get
            {
                return SettingsType.Plate;
            }
        }

        public override ReaderDictionary GetReaderDictionary()
        {
            ReaderDictionary dictionary = base.GetReaderDictionary();
            // Adds the Flex flag to the base dictionary under the key IsFlexRead.
            dictionary.UpdateItem("IsFlexRead", IsForFlexRead);
            return dictionary;
        }

        protected override void UpdateSensitivitySettings()
        {
            base.UpdateSensitivitySettings();

            // Applies per-mode sensitivity defaults after the base values; absorbance is left as
            // the base set it. Fluorescence sets only the flash maximum (100), not FlashesPerRead,
            // while time-resolved defaults to 50 of 100.
            switch (mReadMode)
            {
                case ReadMode.FluorescencePolarization:
                    {
                        // Set the fields for FRET
                        mSensitivitySettings.IsAutoPMTSupported = false;
                        mSensitivitySettings.IsClearBottomPlate = mPlate.Microplate.PlateSpecification.IsClearBottom;
                        mSensitivitySettings.PmtGainSetting = SoftMaxPro.ReaderInterface.PmtSettingType.Medium;
                        mSensitivitySettings.IsReadFromBottomSupported = false;
                        mSensitivitySettings.MaximumFlashesPerRead = 100;
                        mSensitivitySettings.FlashesPerRead = 100;
                        mSensitivitySettings.IsFlashesPerReadEnable = true;
                        mSensitivitySettings.IsPMTCommandsSupported = true;
                    }
                    break;

                case ReadMode.Luminescence:
                    {
                        // Set the fields for Luminescence
                        mSensitivitySettings.IsReadFromBottomSupported = true;
                        mSensitivitySettings.IsClearBottomPlate = mPlate.Microplate.PlateSpecification.IsClearBottom;
                        mSensitivitySettings.IsIntegrationTimeEnabled = true;
                        mSensitivitySettings.MaximumFlashesPerRead = 1;
                        mSensitivitySettings.FlashesPerRead = 1;
                        mSensitivitySettings.IsFlashesPerReadEnable = false;
                        mSensitivitySettings.IsPMTCommandsSupported = false;
                    }
                    break;

                case ReadMode.Fluorescence:
                    {
                        // Set the fields for Fluorescence
                        mSensitivitySettings.IsReadFromBottomSupported = true;
                        mSensitivitySettings.IsClearBottomPlate = mPlate.Microplate.PlateSpecification.IsClearBottom;
                        mSensitivitySettings.MaximumFlashesPerRead = 100;
                        mSensitivitySettings.IsFlashesPerReadEnable = true;
                        mSensitivitySettings.IsPMTCommandsSupported = true;
                    }
                    break;

                case ReadMode.TimeResolved:
                    {
                        // Set the fields for TimeResolvedFluorescence
                        mSensitivitySettings.IsReadFromBottomSupported = true;
                        mSensitivitySettings.IsClearBottomPlate = mPlate.Microplate.PlateSpecification.IsClearBottom;
                        mSensitivitySettings.MaximumFlashesPerRead = 100;
                        mSensitivitySettings.FlashesPerRead = 50;
                        mSensitivitySettings.IsFlashesPerReadEnable = true;
                        mSensitivitySettings.IsPMTCommandsSupported = false;
                        break;
                    }
            }

            // Runs last so the Flex read direction overrides the per-mode defaults above.
            UpdateSensitivitySettingsForFlex();
        }

        protected override void UpdateMoreSettings(MoreSettings currentMoreSettings)
        {
            base.UpdateMoreSettings(currentMoreSettings);
            mMoreSettings.IsSettlingTimeDisplayed = true;
            // Fluorescence polarization allows a 10 minimum settling time; every other mode uses
            // 100.
            mMoreSettings.MinimumSettlingTime = ReadMode == ReadMode.FluorescencePolarization ? 10 : 100;
            // Runs after the line above, so a Flex read hides settling time even though it was
            // just set visible.
            UpdateMoreSettingsForFlex();
        }

        public override bool IsPlateCompatible(PlateDescriptor plateToCheck, out string error)
        {
            if (!base.IsPlateCompatible(plateToCheck, out error))
                return false;

            // The checks below run in order and the first failure sets the error message, e.g. a
            // 1536-well plate with fluidics fails on well count before volume or bottom type are
            // checked.
            int plateWellCount = plateToCheck.Microplate.PlateSpecification.NumberOfWells;
            bool isClearBottomPlate = plateToCheck.Microplate.PlateSpecification.IsClearBottom;
            bool isNonStandardPlate = !GetFluidicsSupportedWellNumbers().Contains(plateWellCount);
            // Any well volume below 10 counts as low volume and is rejected only when fluidics are
            // used.
            bool isLowVolumePlate = plateToCheck.Microplate.PlateSpecification.WellVolume < 10;

            if (IsFluidicUsed && isNonStandardPlate)
            {
                error = Resources.Only96And384PlateSupportedForFluidics_Message;
                return false;
            }

            if (IsFluidicUsed && isLowVolumePlate)
            {
                error = Resources.LowVolumePlatesInCompatibleForFlexstation_message;
                return false;
            }

            // Flex reads need a clear-bottom plate whether or not fluidics are used.
            if (IsForFlexRead && !isClearBottomPlate)
            {
                error = Resources.OnlyClearBottomPlateSupportedForFlex;
                return false;
            }

            if (IsFluidicUsed && !IsAssayPlateCompatibleWithCompoundPlate(out error))
            {
                return false;
            }

            return true;
        }

        IEnumerable<int> GetFluidicsSupportedWellNumbers()
        {
            // Only these two well counts are accepted for fluidic transfer.
            return new[] { 96, 384 };
        }

        protected override void UpdateTimeResolvedSettings()
        {
            // Spectrum reads keep their time-resolved settings in the spectrum wavelength class;
            // each call installs a new M5 time-resolved object, replacing the current one.
            if (mReadType == ReadType.Spectrum)
                ((MaxlineTimeResolvedSpectrumWavelengthSettings)mWavelengthSettings).TimeResolvedSettings = new MaxlineM5TimeResolvedSettings();
            else
                ((MaxlineTimeResolvedWavelengthSettings)mWavelengthSettings).TimeResolvedSettings = new MaxlineM5TimeResolvedSettings();
        }

        public override int IntegrationStartTime
        {
            get
            {
                // Outside time-resolved mode int.MinValue is returned as a no-value marker; the
                // stop time below uses the same rule.
                if (ReadMode == ReadMode.TimeResolved)
                    return TimeResolvedSettings.DelayTime;
                return int.MinValue;
            }
        }

        public override int IntegrationStopTime
        {
            get
            {
                if (ReadMode == ReadMode.TimeResolved)
                    return TimeResolvedSettings.IntegrationTime;
                return int.MinValue;
            }
        }

        private MaxlineM5TimeResolvedSettings TimeResolvedSettings
        {
            get
            {
                // The cast target follows the read type; "as" yields null when the stored
                // time-resolved settings are not the M5 type.
                if (mReadType == ReadType.Spectrum)
                    return ((MaxlineTimeResolvedSpectrumWavelengthSettings)mWavelengthSettings).TimeResolvedSettings as MaxlineM5TimeResolvedSettings;
                return ((MaxlineTimeResolvedWavelengthSettings)mWavelengthSettings).TimeResolvedSettings as MaxlineM5TimeResolvedSettings;
            }
        }

        /// <summary>
        /// Property of Flex Read/Non-Flex Read
        /// </summary>
        public bool IsForFlexRead
        {
            get { return _isForFlexRead; }
            set
            {
                // Stores the flag first, because the three helpers below read it.
                _isForFlexRead = value;
                UpdateKineticSettingForMilliSecondInterval();
                UpdateMoreSettingsForFlex();
                UpdateSensitivitySettingsForFlex();
            }
        }

        void UpdateSensitivitySettingsForFlex()
        {
            if (mSensitivitySettings != null)
            {
                // Flex settings requires reading from bottom and set only for kinetic reads.
                mSensitivitySettings.IsReadFromBottom = mSensitivitySettings.IsReadFromBottom || IsForFlexRead;
                mSensitivitySettings.IsReadFromBottomSupported = mSensitivitySettings.IsReadFromBottomSupported || IsForFlexRead;

                // If Flex is selected disable manual read direction.
                mSensitivitySettings.IsReadFromTopSupported = !IsForFlexRead;
            }
        }

        void UpdateMoreSettingsForFlex()
        {
            if (mMoreSettings != null)
            {
                // Flex reads hide settling time, pre-read and read order; carriage speed is hidden
                // for every read.
                mMoreSettings.IsSettlingTimeDisplayed = !IsForFlexRead;
                mMoreSettings.CanPreRead = !IsForFlexRead;
                mMoreSettings.IsCarriageSpeedDisplayed = false;
                mMoreSettings.IsReadOrderDisplayed = !IsForFlexRead;
            }
        }

        void UpdateKineticSettingForMilliSecondInterval()
        {
            (mTimeBasedSettings as MaxlineKineticSettings)?.SetAllowMilliSecondsOptionFlag(IsForFlexRead);
        }


        /// <summary>
        /// Property identifies whether the fluidic is used.
        /// </summary>
        public bool IsFluidicUsed
        {
            get
            {
                // Fluidics count only for endpoint or kinetic reads, even when the fluidic
                // settings themselves are switched on.
                return (ReadType == ReadType.Endpoint || ReadType == ReadType.Kinetic) && FluidicSettings.IsFluidicUsed;
            }
        }

        /// <summary>
        ///  Class to store fluidic settings  for Flex.
        /// </summary>
        public FluidicSettings FluidicSettings
        {
            get { return _mFluidicSettings; }
            set { _mFluidicSettings = value; }
        }

        /// <summary>
        /// Method to Calibrate air between plates.
        /// </summary>
        public bool IsAirCalibrationRequired
        {
            get
            {
                switch (ReadMode)
                {
                    case ReadMode.Absorbance:
                        // Absorbance spectrum needs air calibration for any interval other than
                        // Off, unless speed read is on; other absorbance types need Once or On.
                        if (ReadType == ReadType.Spectrum)
                        {
                            if (CalibrateInterval != CalibrationIntervalType.Off && !SpeedReadSettings.SpeedReadEnabled)
                                return true;
                        }
                        else if (CalibrateInterval == CalibrationIntervalType.Once || CalibrateInterval == CalibrationIntervalType.On)
                            return true;
                        break;
                    case ReadMode.Fluorescence:
                    case ReadMode.TimeResolved:
                    case ReadMode.Luminescence:
                    case ReadMode.FluorescencePolarization:
                        // The other listed modes need air calibration only for Once or On;
                        // unlisted modes fall through to false.
                        if (CalibrateInterval == CalibrationIntervalType.Once || CalibrateInterval == CalibrationIntervalType.On)
                            return true;
                        break;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the appropriate Compound transfer tab header
        /// </summary>
        /// <returns></returns>
        public string CompoundTransferTabHeaderText()
        {
            // The compound transfer tab title depends on whether this is a Flex read.
            return IsForFlexRead ? Resources.CompoundTransferSettingsTab_HeaderText : Resources.CompoundTransferSettingsTab_NonFlex_HeaderText;
        }

        protected override WavelengthRanges GetSupportedWavelengthRanges()
        {
            // Created lazily on the first call; all six limits are reset to 250–850 on every call.
            if (mWavelengthRanges == null)
            {
                mWavelengthRanges = new WavelengthRanges();
            }

            mWavelengthRanges.ExcitationMinimum = 250;
            mWavelengthRanges.ExcitationMaximum = 850;
            mWavelengthRanges.EmissionMinimum = 250;
            mWavelengthRanges.EmissionMaximum = 850;
            mWavelengthRanges.LuminescenceMinimum = 250;
            mWavelengthRanges.LuminescenceMaximum = 850;
            return mWavelengthRanges;
        }

        public override GALRARIX.Utilities.ParameterSuite GetSettingsParameters()
        {
            var settingsParameters = base.GetSettingsParameters();
            // The fluidic summary is added only for endpoint and kinetic reads, matching
            // IsFluidicUsed.
            if (ReadType == ReadType.Endpoint || ReadType == ReadType.Kinetic)
                settingsParameters.AddParameter(_mFluidicSettings.ParameterSummary);

            if (IsForFlexRead)
            {
                // Relies on the first parameter being the read-type suite; its display name
                // becomes FLEX only when the ID matches, ignoring case.
                var readMode = settingsParameters.Parameters[0] as ParameterSuite;
                if (readMode != null && readMode.ID.Equals("ReadType", StringComparison.CurrentCultureIgnoreCase))
                {
                    readMode.DisplayName = "FLEX";
                }
            }

            return settingsParameters;
        }

        public override XElement GetSettingsHeaderForXmlExport()
        {
            XElement settings = base.GetSettingsHeaderForXmlExport();

            // Flex reads are marked TimeTagged; the fluidic element is added only when fluidics
            // are in use.
            if (IsForFlexRead)
                settings.Add(new XAttribute("TimeTagged", "True"));

            if (IsFluidicUsed)
                settings.Add(FluidicSettings.XElement);

            return settings;
        }

        protected override XAttribute GetReadTypeXAttribute()
        {
            // Flex reads export ReadType="Flex" in place of the base read-type attribute.
            if (IsForFlexRead)
                return new XAttribute("ReadType", "Flex");
            else
                return base.GetReadTypeXAttribute();
        }

        public override string GetTabDelimitedSettingsHeaderForTextExport()
        {
            // A column is always emitted, either "TimeTags\t" or an empty "\t", so the header has
            // the same column count for Flex and non-Flex reads.
            return
                base.GetTabDelimitedSettingsHeaderForTextExport() +
                (IsForFlexRead ? "TimeTags\t" : "\t") +
                FluidicSettings.GetTabDelimitedSettingsHeaderForTextExport();
        }

        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
            {
                return false;
            }

            // Settings that are not Flex3Settings are never equal, even when the base comparison
            // passes.
            var flex5XSettings = obj as Flex3Settings;
            if (flex5XSettings == null || IsForFlexRead != flex5XSettings.IsForFlexRead)
            {
                return false;
            }

            return FluidicSettings.Equals(flex5XSettings.FluidicSettings);
        }

        public override int GetHashCode()
        {
            // Combines the same three parts that Equals compares, so equal settings hash equally.
            return base.GetHashCode() ^ IsForFlexRead.GetHashCode() ^ FluidicSettings.GetHashCode();
        }

        public override bool IsCompatibleWith(object inSettings)
        {
            if (!base.IsCompatibleWith(inSettings))
            {
                return false;
            }

            // Fluidic checks apply only when the incoming settings are Flex3Settings with fluidics
            // in use; any other settings pass on the base result alone.
            var flexSettings = inSettings as Flex3Settings;
            if (flexSettings != null)
            {
                if (flexSettings.IsFluidicUsed)
                {
                    // Updates the incoming object's minimum read time in place before it is
                    // compared.
                    flexSettings.CalculateMinimumReadTime();

                    // The run-time limit is enforced only when this instance is a Flex read, e.g.
                    // incoming run time 30 s against a 45 s minimum fails.
                    if (IsForFlexRead && flexSettings.RunTimeInSeconds < flexSettings.FluidicSettings.MinimumReadTime)
                    {
                        return false;
                    }
                    if (!FluidicSettings.IsCompatibleWith(flexSettings.FluidicSettings))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public override bool ConvertFrom5XReaderSettings(Legacy5XReaderSettings settings5X)
        {
            if (!base.ConvertFrom5XReaderSettings(settings5X))
            {
                return false;
            }

            if (ReadMode == ReadMode.TimeResolved)
            {
                // Legacy integration times are snapped onto the allowed lists for delay and
                // integration time.
                TimeResolvedSettings.DelayTime = MapValueInArray(settings5X.StartIntegrationTime, TimeResolvedSettings.DelayTimeList);
                TimeResolvedSettings.IntegrationTime = MapValueInArray(settings5X.EndIntegrationTime, TimeResolvedSettings.IntegrationTimeList);
            }

            // Set through the property after the time-resolved values, so its setter updates the
            // dependent settings.
            IsForFlexRead = settings5X.IsForFlexRead;

            return true;
        }

        /// <summary>
        /// Returns the largest entry not greater than value, assuming the list is ascending and has
        /// at least one entry. For {10, 20, 40}: 25 gives 20, 5 gives 10 (below the first entry),
        /// 50 gives 40 (the loop runs out at i = 3).
        /// </summary>
        private static int MapValueInArray(int value, IList<int> values)
        {
            var i = 1;
            for (; i < values.Count; i++)
            {
                if (values[i] > value)
                {
                    break;
                }
            }

            return values[i - 1];
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            // The write order (base, flag, fluidics) must match the read order in Deserialize.
            SerializableObjectUtilities.WriteItem(sectionWriter, IsForFlexRead, "IsForFlexRead");
            SerializableObjectUtilities.WriteItem(sectionWriter, FluidicSettings, "FluidicSettings");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // If the base consumed its own elements, reading continues with the next element;
            // otherwise it restarts from the first. Either way that element must be IsForFlexRead.
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            if (element.Name != "IsForFlexRead") { return false; }

            IsForFlexRead = SerializableObjectUtilities.ReadItem<bool>(element);
            // The fluidic settings are expected to be the element right after the flag.
            FluidicSettings = SerializableObjectUtilities.ReadItem<FluidicSettings>(sectionReader.GetNext());
            // Recomputed because both inputs of the minimum read time have just changed.
            CalculateMinimumReadTime();
            return true;
        }

        protected override void UpdateTimeBasedSettings()
        {
            if (mReadType == ReadType.Kinetic)
            {
                // Kinetic reads get Flex kinetic settings with a back reference to this object;
                // UpdateKineticIntervalSettings then attaches the Flex plate-interval model.
                Flex3KineticSettings flex3Settings = new Flex3KineticSettings();
                flex3Settings.KineticReaderSettings = this;
                mTimeBasedSettings = flex3Settings;
                UpdateKineticIntervalSettings();
            }
            else
            {
                base.UpdateTimeBasedSettings();
            }
            // Runs for every read type; the null-conditional call does nothing when the time-based
            // settings are not kinetic.
            UpdateKineticSettingForMilliSecondInterval();

        }

        public override MaxlineSettingsPaneViewModel GetSettingsViewModel()
        {
            return new Flex3SettingsPaneViewModel(this);
        }

        public override bool IsCalibrateBetweenReadsSupported()
        {
            //We do not support idle Intrument during timing statement like Delay, Pause.
            if (IsForFlexRead)
            {
                // Flex reads never allow calibration between reads, whatever the base would allow.
                return false;
            }

            return base.IsCalibrateBetweenReadsSupported();
        }

        public bool IsAssayPlateCompatibleWithCompoundPlate(out string errorMessage)
        {
            errorMessage = string.Empty;
            // The compound plate is checked against the assay plate's row count; on failure the
            // message is set and false is returned.
            if (!IsCompoundPlateCompatibleWithAssayPlate(FluidicSettings.CompoundPlate, PlateNumberOfRows))
            {
                errorMessage = Resources.ReadFailed_PlateNotCompatibleWithCompoundSource;
                return false;
            }
            return true;
        }

        /// <summary>
        ///  Identifies whether interrupt is supported. Disable for Flex.
        /// </summary>
        /// <returns></returns>
        public override bool IsInterruptOrAppendSupported()
        {
            // Interrupt and append are allowed only when the base allows them and this is not a
            // Flex read.
            return
                base.IsInterruptOrAppendSupported() &&
                !IsForFlexRead;
        }

        public static bool FluidicsSupportedFor96WellPlate(CompoundSourceLibrary.ICompoundSource compoundPlate, int plateNumberOfRows)
        {
            // An 8-row assay plate works with an 8-row compound plate, or with any compound plate
            // that reports 96-well support, e.g. a 16-row source with Supports96Wells set.
            return plateNumberOfRows == 8 && (compoundPlate.NumberOfRows == 8 || compoundPlate.Supports96Wells);
        }

        public static bool FluidicsSupportedFor384WellPlate(CompoundSourceLibrary.ICompoundSource compoundPlate, int plateNumberOfRows)
        {
            // Same rule for 16-row assay plates, using 16 rows or 384-well support.
            return plateNumberOfRows == 16 && (compoundPlate.NumberOfRows == 16 || compoundPlate.Supports384Wells);
        }

        public static bool IsCompoundPlateCompatibleWithAssayPlate(CompoundSourceLibrary.ICompoundSource compoundPlate, int plateNumberOfRows)
        {
            var validFor96WellPlate = FluidicsSupportedFor96WellPlate(compoundPlate, plateNumberOfRows);
            var validFor384WellPlate = FluidicsSupportedFor384WellPlate(compoundPlate, plateNumberOfRows);
            // Compatible if either the 96-well rule or the 384-well rule holds; any other assay
            // row count fails.
            return validFor96WellPlate || validFor384WellPlate;
        }
    }

    public class FlexReadModeAndType : ReadModeAndType
    {
        /// <summary>
        /// The read type is fixed to Kinetic; only the mode is chosen by the caller.
        /// </summary>
        public FlexReadModeAndType(ReadMode mode) : base(mode, ReadType.Kinetic)
        {
        }
    }
}

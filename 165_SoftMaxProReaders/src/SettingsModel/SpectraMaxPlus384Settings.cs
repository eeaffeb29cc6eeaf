/*
 * Describes plate settings for an absorbance-only reader that supports endpoint, kinetic and
 * spectrum reads, a 190 to 1000 wavelength range and path-check filters at 900 and 1000.
 * Constructing, copying or calling UpdateKineticIntervalSettings installs new plate and cuvette
 * interval models into the kinetic settings and sets their strip and column times.
 * GetSettingsParameters builds the parameter tree for these settings. It merges timing and
 * wavelength parameters into one suite and groups automix, speed read and more settings under a
 * separate suite.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class SpectraMaxPlus384Settings : MaxlineSettings
    {
        public const int CMinWavelength = 190;
        public const int CMaxWavelength = 1000;

        /// <summary>
        /// These properties are virtual so a subclass can report another range.
        /// GetSupportedWavelengthRanges reads them rather than the constants.
        /// </summary>
        public virtual int MinWavelength
        {
            get
            {
                return CMinWavelength;
            }
        }

        public virtual int MaxWavelength
        {
            get
            {
                return CMaxWavelength;
            }
        }

        public SpectraMaxPlus384Settings()
            : base()
        {
            UpdateReaderKineticIntervalSettings();
        }

        /// <summary>
        /// After the base copy, the copy gets its own new interval models instead of keeping ones
        /// tied to the original.
        /// </summary>
        public SpectraMaxPlus384Settings(SpectraMaxPlus384Settings originalObject)
            : base(originalObject)
        {
            UpdateReaderKineticIntervalSettings();
        }

        private void UpdateReaderKineticIntervalSettings()
        {
            // Only an exact MaxlineKineticSettings match gets the models; any other timing type,
            // including a subclass, is left as is. Each call discards the previous models and
            // anything they cached. The models then receive a StripTime of 250 and a ColTime of
            // 125, which drive the strip and column terms of the plate timing model.
            if (TimeBasedSettings.GetType() == typeof(MaxlineKineticSettings))
            {
                ((MaxlineKineticSettings)TimeBasedSettings)
                    .PlateMinimumInterval = new SpectraMaxPlus384KineticPlateIntervalModel();

                ((MaxlineKineticSettings)TimeBasedSettings)
                    .CuvetteMinimumInterval = new SpectraMaxPlus384KineticCuvetteIntervalModel();

                ((MaxlineKineticSettings)TimeBasedSettings).PlateMinimumInterval.StripTime = 250;
                ((MaxlineKineticSettings)TimeBasedSettings).PlateMinimumInterval.ColTime = 125;
            }
        }

        /// <summary>
        /// Lets callers reinstall the models on demand, using the same step the constructors run.
        /// </summary>
        public override void UpdateKineticIntervalSettings()
        {
            UpdateReaderKineticIntervalSettings();
        }

        #region Overrides

        public override string MicroplateGroup
        {
            get
            {
                return "Plus384Whisper";
            }
        }

        public override SettingsType SettingsType
        {
            get
            {
                return SettingsType.Plate;
            }
        }

        #region SettingsType related (SpectraMaxPlus384Settings)

        /// <summary>
        /// Only absorbance is supported; the combinations below pair it with each of the three read
        /// types.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<ReadMode> GetSupportedReadModes()
        {
            return new System.Collections.ObjectModel.Collection<ReadMode>
                       {
                           ReadMode.Absorbance
                       };
        }

        public override System.Collections.ObjectModel.Collection<ReadType> GetSupportedReadTypes()
        {
            return new System.Collections.ObjectModel.Collection<ReadType>
                {
                    ReadType.Endpoint,
                    ReadType.Kinetic,
                    ReadType.Spectrum
                };
        }

        public override System.Collections.ObjectModel.Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
        {
            return new System.Collections.ObjectModel.Collection<ReadModeAndType>
                    {
                        new ReadModeAndType(ReadMode.Absorbance, ReadType.Endpoint),
                        new ReadModeAndType(ReadMode.Absorbance, ReadType.Kinetic),
                        new ReadModeAndType(ReadMode.Absorbance, ReadType.Spectrum)
                    };
        }

        /// <summary>
        /// Returns a new collection on each call, which GetSupportedWavelengthRanges stores as the
        /// installed filter wavelengths.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<double> GetInstalledPathCheckFilters()
        {
            return new System.Collections.ObjectModel.Collection<double>
                {
                    900,
                    1000
                };
        }

        /// <summary>
        /// The cached object is created once, and its values are overwritten on every call, so
        /// holders of the object see the latest bounds.
        /// </summary>
        protected override WavelengthRanges GetSupportedWavelengthRanges()
        {
            if (mWavelengthRanges == null)
            {
                mWavelengthRanges = new WavelengthRanges();
            }
            mWavelengthRanges.AbsorbanceMinimum = MinWavelength;
            mWavelengthRanges.AbsorbanceMaximum = MaxWavelength;
            mWavelengthRanges.InstalledFilterWavelengths = GetInstalledPathCheckFilters();
            return mWavelengthRanges;
        }
        #endregion SettingsType related (SpectraMaxPlus384Settings)

        /// <summary>
        /// Gets the settings parameters
        /// </summary>
        /// <returns>ParameterSuite</returns>
        public override ParameterSuite GetSettingsParameters()
        {
            ParameterSuite readSettingsSuite = new ParameterSuite(Resources.ReadSettingsID);

            // The kinetic settings are pointed at this instance before their ParameterSummary is
            // read below.
            if (TimeBasedSettings.GetType() == typeof(MaxlineKineticSettings))
            {
                ((MaxlineKineticSettings)TimeBasedSettings).KineticReaderSettings = this;
            }

            ParameterSuite readSettings
                                   = TimeBasedSettings.ParameterSummary as
                                     ParameterSuite;


            // The wavelength suite's parameters are appended into the timing suite rather than
            // nested, so both appear as one group.
            foreach (IParameterBase parameter in ((WavelengthSettings.ParameterSummary as ParameterSuite).Parameters))
            {
                readSettings.AddParameter(parameter);
            }

            readSettingsSuite.AddParameter(readSettings);

            readSettingsSuite.AddParameter(ReadAreaSettings.ParameterSummary);

            // Path-check parameters are added only for absorbance endpoint reads, and only when a
            // summary exists.
            if (PathCheckSettings != null && 
                ReadType == ReadType.Endpoint && 
                ReadMode == ReadMode.Absorbance &&
                (PathCheckSettings.ParameterSummary)!=null)
            {
                readSettingsSuite.AddParameter(PathCheckSettings.ParameterSummary);
            }

            if (mPlate != null)
            {
                readSettingsSuite.AddParameter(mPlate.ParameterSummary);
            }


            ParameterSuite moreSettingssuite = new ParameterSuite(Resources.MoreSettingsID)
                {
                    DisplayName = Resources.MoreSettingsDisplay
                };


            // Automix and speed read are added only when their summaries are ValueParameter
            // objects; any other summary type is skipped.
            ValueParameter automixValue
                = mAutomixSettings.ParameterSummary as ValueParameter;
            if (automixValue != null)
            {
                moreSettingssuite.AddParameter(automixValue);
            }

            ValueParameter speedReadValue
                = SpeedReadSettings.ParameterSummary as ValueParameter;
            if (speedReadValue != null)
            {
                moreSettingssuite.AddParameter(speedReadValue);
            }



            // More settings contribute their individual parameters, flattened into the same suite
            // after automix and speed read.
            if (mMoreSettings != null)
            {
                foreach (IParameterBase parameter in ((mMoreSettings.ParameterSummary) as ParameterSuite).Parameters)
                {
                    moreSettingssuite.AddParameter(parameter);
                }
            }

            readSettingsSuite.AddParameter(moreSettingssuite);

            return readSettingsSuite;
        }
        #endregion Overrides


        #region Serializer
        /// <summary>
        /// Adds nothing to the base format; both overrides forward directly.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            return base.Deserialize(sectionReader);
        }
        #endregion Serializer
    }
}

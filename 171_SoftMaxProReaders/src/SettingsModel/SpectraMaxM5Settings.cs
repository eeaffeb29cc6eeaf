/*
 * Plate-read settings built on MaxlineSettings and adjusted through overridden hooks. Both
 * constructors swap in reader-specific minimum kinetic intervals, and
 * UpdateKineticIntervalSettings repeats that swap on request. The supported lists add fluorescence
 * polarization, and the sensitivity and more-settings hooks let the base run first and then
 * overwrite values per read mode. Time-resolved delay and integration times are reached through
 * the wavelength settings object, whose class depends on whether the read type is spectrum. Legacy
 * 5X times are snapped onto the allowed lists.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class SpectraMaxM5Settings : MaxlineSettings
    {
        public SpectraMaxM5Settings()
        {
            UpdateReaderKineticIntervalSettings();
        }

        public SpectraMaxM5Settings(SpectraMaxM5Settings originalObject) : base(originalObject)
        {
            UpdateReaderKineticIntervalSettings();
        }

        /// <summary>
        /// The check compares the exact runtime type, so a subclass of MaxlineKineticSettings keeps
        /// its own intervals. The plate and cuvette minimum models are replaced together.
        /// </summary>
        private void UpdateReaderKineticIntervalSettings()
        {
            if (TimeBasedSettings.GetType() == typeof(MaxlineKineticSettings))
            {
                ((MaxlineKineticSettings)TimeBasedSettings).PlateMinimumInterval = new SpectraMaxM5KineticPlateIntervalModel();
                ((MaxlineKineticSettings)TimeBasedSettings).CuvetteMinimumInterval = new SpectraMaxM5KineticCuvetteIntervalModel();
            }
        }

        public override void UpdateKineticIntervalSettings()
        {
            UpdateReaderKineticIntervalSettings();
        }

        public override Collection<ReadMode> GetSupportedReadModes()
        {
            return new Collection<ReadMode> { ReadMode.Absorbance, ReadMode.Fluorescence, ReadMode.Luminescence, ReadMode.TimeResolved, ReadMode.FluorescencePolarization};
        }

        public override Collection<ReadType> GetSupportedReadTypes()
        {
            return CommonPlateSettingsGenerator.GetSupportedReadTypes();
        }

        public override Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
        {
            // Starts from the common generator's pairs and appends fluorescence polarization for
            // endpoint and kinetic only, so polarization is not offered for spectrum or well scan.
            var supportedCombinations = CommonPlateSettingsGenerator.GetSupportedReadModeAndTypeCombinations();
            supportedCombinations.Add(new ReadModeAndType(ReadMode.FluorescencePolarization, ReadType.Endpoint));
            supportedCombinations.Add(new ReadModeAndType(ReadMode.FluorescencePolarization, ReadType.Kinetic));
            return supportedCombinations;
        }

        public override SettingsType SettingsType
        {
            get
            {
                return ReaderInterface.SettingsType.Plate;
            }
        }

        protected override void UpdateSensitivitySettings()
        {
            base.UpdateSensitivitySettings();

            // Any mode not listed, such as absorbance, keeps the base values. Listed modes
            // overwrite only the fields they name, so for fluorescence FlashesPerRead keeps
            // whatever the base set while its maximum becomes 100.
            switch (mReadMode)
            {
                default:
                   return;
                case ReadMode.FluorescencePolarization:
                    // Polarization turns off auto PMT and bottom reads, forces low PMT gain and
                    // fixes flashes at 100 of a maximum of 100.
                    mSensitivitySettings.IsAutoPMTSupported = false;
                    mSensitivitySettings.IsClearBottomPlate = mPlate.Microplate.PlateSpecification.IsClearBottom;
                    mSensitivitySettings.PmtGainSetting = PmtSettingType.Low;
                    mSensitivitySettings.IsReadFromBottomSupported = false;
                    mSensitivitySettings.MaximumFlashesPerRead = 100;
                    mSensitivitySettings.FlashesPerRead = 100;
                    mSensitivitySettings.IsFlashesPerReadEnable = true;                    
                    mSensitivitySettings.IsPMTCommandsSupported = true;
                    break;

                case ReadMode.Luminescence:
                    mSensitivitySettings.IsReadFromBottomSupported = true;
                    mSensitivitySettings.IsClearBottomPlate = mPlate.Microplate.PlateSpecification.IsClearBottom;
                    mSensitivitySettings.IsIntegrationTimeEnabled = true;
                    mSensitivitySettings.MaximumFlashesPerRead = 1;
                    mSensitivitySettings.FlashesPerRead = 1;
                    mSensitivitySettings.IsFlashesPerReadEnable = false;
                    mSensitivitySettings.IsPMTCommandsSupported = false;
                    break;

                case ReadMode.Fluorescence:
                    mSensitivitySettings.IsReadFromBottomSupported = true;
                    mSensitivitySettings.IsClearBottomPlate = mPlate.Microplate.PlateSpecification.IsClearBottom;
                    mSensitivitySettings.MaximumFlashesPerRead = 100;
                    mSensitivitySettings.IsFlashesPerReadEnable = true;                    
                    mSensitivitySettings.IsPMTCommandsSupported = true;
                    break;

                case ReadMode.TimeResolved:                   
                    mSensitivitySettings.IsReadFromBottomSupported = true;
                    mSensitivitySettings.IsClearBottomPlate = mPlate.Microplate.PlateSpecification.IsClearBottom;
                    mSensitivitySettings.MaximumFlashesPerRead = 100;
                    // Time-resolved starts at 50 flashes of a maximum of 100 and turns PMT
                    // commands off.
                    mSensitivitySettings.FlashesPerRead = 50;
                    mSensitivitySettings.IsFlashesPerReadEnable = true;                   
                    mSensitivitySettings.IsPMTCommandsSupported = false;
                    break;
            }
        }

        protected override void UpdateMoreSettings(MoreSettings currentMoreSettings)
        {
            base.UpdateMoreSettings(currentMoreSettings);
            mMoreSettings.IsSettlingTimeDisplayed = true;
            // Settling time is always shown. Its floor is 10 for fluorescence polarization and 100
            // for every other mode.
            mMoreSettings.MinimumSettlingTime = ReadMode != ReadMode.FluorescencePolarization ? 100 : 10;
        }

        protected override void UpdateTimeResolvedSettings()
        {
            // mWavelengthSettings must already be the spectrum variant for a spectrum read and the
            // plain variant otherwise. On a mismatch the as cast yields null and the assignment
            // throws NullReferenceException.
            if (mReadType == ReadType.Spectrum)
            {
                (mWavelengthSettings as MaxlineTimeResolvedSpectrumWavelengthSettings).TimeResolvedSettings = new MaxlineM5TimeResolvedSettings();
            }
            else
            {
                (mWavelengthSettings as MaxlineTimeResolvedWavelengthSettings).TimeResolvedSettings = new MaxlineM5TimeResolvedSettings();
            }
        }

        public override int IntegrationStartTime
        {
            get
            {
                // Only time-resolved reads report a delay; any other mode returns Int32.MinValue
                // instead of a time.
                if (ReadMode == ReadMode.TimeResolved)
                {
                    return MaxlineM5TimeResolvedSettings.DelayTime;
                }
                else
                {
                    return Int32.MinValue;
                }
            }
        }

        public override int IntegrationStopTime
        {
            get
            {
                if (ReadMode == ReadMode.TimeResolved)
                {
                    return MaxlineM5TimeResolvedSettings.IntegrationTime;
                }
                else
                {
                    return Int32.MinValue;
                }
            }
        }

        /// <summary>
        /// Resolves the M5 time-resolved settings through whichever wavelength settings class the
        /// read type implies. It is null when the held TimeResolvedSettings is another class, so
        /// the properties above rely on the M5 instance that UpdateTimeResolvedSettings installs.
        /// </summary>
        MaxlineM5TimeResolvedSettings MaxlineM5TimeResolvedSettings
        {
            get
            {
                return mReadType == ReadType.Spectrum ? (mWavelengthSettings as MaxlineTimeResolvedSpectrumWavelengthSettings).TimeResolvedSettings as MaxlineM5TimeResolvedSettings
                                                      : (mWavelengthSettings as MaxlineTimeResolvedWavelengthSettings).TimeResolvedSettings as MaxlineM5TimeResolvedSettings;
            }
        }

        protected override WavelengthRanges GetSupportedWavelengthRanges()
        {
            // The ranges object is created once and then reused. All six bounds are rewritten on
            // every call, so excitation, emission and luminescence always come back as 250 to 850.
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

        public override bool ConvertFrom5XReaderSettings(ReaderSettings5XConverter.Legacy5XReaderSettings settings5X)
        {
            // A false result from the base conversion is passed on before any time-resolved
            // mapping is done.
            if (!base.ConvertFrom5XReaderSettings(settings5X))
            {
                return false;
            }
            // Legacy start and end times need not be members of the allowed lists, so each one is
            // snapped to a list entry.
            if (ReadMode == ReadMode.TimeResolved)
            {
                this.MaxlineM5TimeResolvedSettings.DelayTime = MapValueInArray(settings5X.StartIntegrationTime, this.MaxlineM5TimeResolvedSettings.DelayTimeList);
                this.MaxlineM5TimeResolvedSettings.IntegrationTime = MapValueInArray(settings5X.EndIntegrationTime, this.MaxlineM5TimeResolvedSettings.IntegrationTimeList);
            }
            return true;
        }

        /// <summary>
        /// Walks from index 1 to the first entry greater than value and returns the entry just
        /// before it. On an ascending list that is the largest entry not above value, with the
        /// first entry as a floor. With values 10, 20, 50: 35 stops at 50 and gives 20, 5 stops at
        /// 20 and gives 10, and 100 runs off the end and gives 50. An empty list is still indexed
        /// at 0.
        /// </summary>
        private static int MapValueInArray(int value, IList<int> values)
        {
            int i = 1;
            for (; i < values.Count; i++)
            {
                if (values[i] > value)
                    break;
            }
            return values[i-1];
        }

        /// <summary>
        /// Serialization adds no fields of its own and defers entirely to MaxlineSettings.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            return base.Deserialize(sectionReader);
        }
    }
}

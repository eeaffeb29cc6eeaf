/*
 * Lists the read modes, read types and mode/type pairs offered for cuvette reads, and builds the
 * parameter tree shown for a cuvette settings object. Each method builds a new collection per
 * call, so a caller can change the result without affecting later calls. GetSettingsParameters
 * adds the time-based and wavelength summaries, adds the sensitivity summary for every mode except
 * absorbance, and places the speed-read value in a nested child group.
 */
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using System.Collections.ObjectModel;

namespace SoftMaxPro.Readers.SettingsModel
{
    public static class CommonCuvetteSettingsGenerator
    {
        public static Collection<ReadMode> GetSupportedReadModes()
        {
            return new Collection<ReadMode>()
            {ReadMode.Absorbance, ReadMode.Fluorescence };
        }

        public static Collection<ReadType> GetSupportedReadTypes()
        {
            return new Collection<ReadType>()
            {
                ReadType.Endpoint, ReadType.Kinetic, ReadType.Spectrum
            };
        }

        /// <summary>
        /// Returns nine pairs: each of Absorbance, Fluorescence and Luminescence combined with each
        /// of Endpoint, Kinetic and Spectrum.
        /// </summary>
        public static Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
        {
            return new Collection<ReadModeAndType>()
            {
                new ReadModeAndType(ReadMode.Absorbance, ReadType.Endpoint),
                new ReadModeAndType(ReadMode.Absorbance, ReadType.Kinetic),
                new ReadModeAndType(ReadMode.Absorbance, ReadType.Spectrum),
                new ReadModeAndType(ReadMode.Fluorescence, ReadType.Endpoint),
                new ReadModeAndType(ReadMode.Fluorescence, ReadType.Kinetic),
                new ReadModeAndType(ReadMode.Fluorescence, ReadType.Spectrum),
                new ReadModeAndType(ReadMode.Luminescence, ReadType.Endpoint),
                new ReadModeAndType(ReadMode.Luminescence, ReadType.Kinetic),
                new ReadModeAndType(ReadMode.Luminescence, ReadType.Spectrum),
            };
        }

        /// <summary>
        /// Method to filter settings for the Settings Libraries for display
        /// </summary>

        public static ParameterSuite GetSettingsParameters(MaxlineSettings maxlineSettings)
        {
            var settings = new ParameterSuite(SoftMaxPro.ReadersCommon.Properties.Resources.ReadSettingsID);

            // The comparison is on the exact type, so a subclass of MaxlineKineticSettings does
            // not match. The back-reference to the parent settings is set before the time-based
            // summary is added below.
            if (maxlineSettings.TimeBasedSettings.GetType() == typeof(MaxlineKineticSettings))
            {
                ((MaxlineKineticSettings)maxlineSettings.TimeBasedSettings).KineticReaderSettings = maxlineSettings;
            }

            settings.AddParameter(maxlineSettings.TimeBasedSettings.ParameterSummary);
            settings.AddParameter(maxlineSettings.WavelengthSettings.ParameterSummary);

            // Absorbance reads add no sensitivity summary; every other mode adds one.
            if (maxlineSettings.ReadMode != ReadMode.Absorbance)
            {
                settings.AddParameter(maxlineSettings.SensitivitySettings.ParameterSummary);
            }

            // The "more" group is added only when the speed-read summary is a ValueParameter. Any
            // other type, or null, leaves the group out entirely.
            var speedReadValue = maxlineSettings.SpeedReadSettings.ParameterSummary as ValueParameter;
            if (speedReadValue != null)
            {
                //create child group
                var more = new ParameterSuite(SoftMaxPro.ReadersCommon.Properties.Resources.MoreSettingsID);
                more.DisplayName = SoftMaxPro.ReadersCommon.Properties.Resources.MoreSettingsDisplay;
                more.AddParameter(speedReadValue);
                //add child
                settings.AddParameter(more);
            }
            return settings;
        }
    }
}

using System;

namespace Gimli.JsonObjects.Settings
{
    /// <summary>
    /// Measurement settings of a snapshot with the settings groups that belong to it.
    /// </summary>
    [Serializable]
    public class MeasurementSettings : MeasurementSettingsSerialize
    {
        /// <summary>
        /// Creates the settings for a read mode and read type, with default well scan settings.
        /// </summary>
        public static MeasurementSettings Generate(Mode mode, MeasurementType type)
        {
            return new MeasurementSettings { MeasurementMode = mode, MeasurementType = type, WellScan = new WellScanSettings() };
        }

        public ReadAreaSettings ReadArea { get; set; }

        public DetectionSettings DetectionSetting { get; set; }

        public ShakeSetting Shake { get; set; }

        public KineticSettings Kinetic { get; set; }

        public WavelengthSettings Wavelengths { get; set; }

        public WellScanSettings WellScan { get; set; }
    }
}

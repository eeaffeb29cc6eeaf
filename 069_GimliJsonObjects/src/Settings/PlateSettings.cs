using System;
using Gimli.JsonObjects.Labware;
using Gimli.JsonObjects.Parameter;

namespace Gimli.JsonObjects.Settings
{
    /// <summary>
    /// Settings of a plate: microplate, lid, orientation and the measurement record.
    /// </summary>
    [Serializable]
    public class PlateSettings
    {
        public Microplate Plate { get; set; }

        public GimliParameterBool IsLidded { get; set; }

        public GimliParameterString Orientation { get; set; }

        public string MicroplateName { get; set; }

        public string WellCount { get; set; }

        public string Barcode { get; set; }

        public string UserName { get; set; }

        public string InstrumentSerial { get; set; }

        public string InstrumentName { get; set; }

        public DateTime MeasureDate { get; set; }

        /// <summary>
        /// Read mode the plate settings are validated for.
        /// </summary>
        public Mode ReadMode { get; set; } = Mode.None;

        public void SetReadModeForValidation(Mode readMode)
        {
            ReadMode = readMode;
        }
    }
}

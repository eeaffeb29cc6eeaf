/*
 * Read-only view of one excitation LED, built from its XML entry. The center string is parsed with
 * the invariant culture, so "470.5" reads the same under every locale. An unparseable string
 * throws, which SmmCalibrationV10's validation checks for before creating LEDs.
 */
using System.Globalization;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    internal class SmmExcitationLED : ISmmExcitationLED
    {
        internal static SmmExcitationLED Create(ExcitationLEDXMLv0 led)
        {
            return new SmmExcitationLED()
            {
                CenterWavelengthNM = double.Parse(led.CenterWavelengthNM, CultureInfo.InvariantCulture),
                Channel = ExcitationChannel.GetChannel(led.CenterWavelengthNM),
                Power = led.Power,
                ShadingCorrectionFileName = led.ShadingCorrectionFileName
            };
        }

        private SmmExcitationLED()
        {
        }

        public ExcitationChannel Channel { get; private set; }
        public int Power { get; private set; }


        public double CenterWavelengthNM { get; private set; }


        public string ShadingCorrectionFileName { get; private set; }
    }
}

/*
 * Keeps the focus values of one XML passband, and Create is the only way to build one. The cast
 * truncates toward zero, so an offset of 12.7 becomes 12 and -3.9 becomes -3.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    internal class SmmEmissionPassband
    {
        internal static SmmEmissionPassband Create(EmissionPassbandXMLv0 passband)
        {
            return new SmmEmissionPassband
                       {
                           FocusOffsetUM = (int) passband.FocusOffsetUM,
                           FocusOffsetTemperatureC = passband.FocusOffsetTemperatureC
                       };
        }

        private SmmEmissionPassband() {}

        public int FocusOffsetUM { get; private set; }

        public double FocusOffsetTemperatureC { get; private set; }
    }
}

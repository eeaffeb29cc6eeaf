/*
 * Wraps an emission filter's position, which FilterPosition.GetPosition reads from the XML entry.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    internal class SmmEmissionFilter : ISmmEmissionFilter
    {
        private SmmEmissionFilter()
        {
        }

        internal static SmmEmissionFilter Create(EmissionFilterXMLv0 filter)
        {
            return new SmmEmissionFilter()
            {
                Position = FilterPosition.GetPosition(filter.Position)
            };
        }

        public FilterPosition Position { get; private set; }

        /// <summary>
        /// No code here sets the pixel shifts, so both stay 0.
        /// </summary>
        public int PixelShiftX { get; private set; }
        public int PixelShiftY { get; private set; }
    }
}

/*
 * Visible light bounds in nanometres, 380 to 780; TLWavelength is 0, outside that range.
 */
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Globals
{
    [Scriptable]
    public static class WavelengthConstant
    {
        public const int MinimumVisibleLightWavelength = 380; // 830THz
        public const int MaximumVisibleLightWavelength = 780; // 384THz
        public const int TLWavelength = 0;
    }
}

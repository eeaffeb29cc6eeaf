/*
 * Turns shake Mode and Intensity values into the short resource strings used in the information
 * summary. A value that has no mapped resource falls back to its enum name.
 */
using SoftMaxPro.ParadigmPlugIn.Settings;

namespace SoftMaxPro.ParadigmPlugIn.Utilities
{
    public static class Abbreviation
    {
        /// <summary>
        /// Abbreviation for Mode in Information Summary control
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static string ShakeMode(Mode mode)
        {
            switch (mode)
            {
                case Mode.Linear:
                    return Properties.Resources.AbbrLinear;
                case Mode.Orbital:
                    return Properties.Resources.AbbrOrbital;
                case Mode.DoubleOrbital:
                    return Properties.Resources.AbbrDoubleOrbital;
                default:
                    // Modes without an abbreviation resource show the enum name unchanged.
                    return mode.ToString();
            }
        }

        /// <summary>
        /// Abbreviation for Intensity in Information Summary control
        /// </summary>
        /// <param name="intensity"></param>
        /// <returns></returns>
        public static string ShakeIntensity(Intensity intensity)
        {
            switch (intensity)
            {
                case Intensity.Low:
                    return Properties.Resources.AbbrLow;
                case Intensity.Medium:
                    return Properties.Resources.AbbrMedium;
                case Intensity.High:
                    return Properties.Resources.AbbrHigh;
                default:
                    // Intensities without an abbreviation resource show the enum name unchanged.
                    return intensity.ToString();
            }
        }
    }
}

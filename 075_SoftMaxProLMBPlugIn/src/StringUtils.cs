using System.Globalization;

namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// Text forms of the plug-in's values.
    /// </summary>
    internal static class StringUtils
    {
        /// <summary>
        /// A wavelength in nanometres as shown and reported, culture-independent: 485 gives "485".
        /// </summary>
        internal static string WavelengthToString(this double wavelength)
        {
            return wavelength.ToString(CultureInfo.InvariantCulture);
        }
    }
}

/*
 * Defines two fixed dye definitions. Each has an inclusive excitation range and an inclusive
 * emission range in nanometres, and answers whether a given wavelength falls inside them.
 */
using SoftMaxPro.LMBPlugIn.Utilities;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    /// <summary>
    /// Logic for Dye Wavelength Definitions
    /// </summary>
    internal sealed class WavelengthRangeBasedDyeLogic : IDyeWavelengthLogic
    {
        private readonly string _mName;
        private readonly double _mMinExWavelength;
        private readonly double _mMaxExWavelength;
        private readonly double _mMinEmWavelength;
        private readonly double _mMaxEmWavelength;

        /// <summary>
        /// FITC dye wavelength information
        /// </summary>
        public static IDyeWavelengthLogic FITC { get; private set; }
        /// <summary>
        /// CY5 dye wavelength information
        /// </summary>
        public static IDyeWavelengthLogic CY5 { get; private set; }

        /// <summary>
        /// The arguments are the name, then the excitation minimum and maximum, then the emission
        /// minimum and maximum.
        /// </summary>
        private WavelengthRangeBasedDyeLogic(string name, double minEx, double maxEx, double minEm, double maxEm)
        {
            _mName = name;
            _mMinExWavelength = minEx;
            _mMaxExWavelength = maxEx;
            _mMinEmWavelength = minEm;
            _mMaxEmWavelength = maxEm;
        }

        static WavelengthRangeBasedDyeLogic()
        {
            // CY5 accepts excitation from 610 to 630 and emission from 703.5 to 723.5.
            CY5 = new WavelengthRangeBasedDyeLogic("CY5", 610, 630, 703.5, 723.5);
            FITC = new WavelengthRangeBasedDyeLogic("FITC", 450, 470, 531, 551);
        }

        public string Name { get { return _mName; } }

        public bool IsExcitationWavelength(double wavelengthNm)
        {
            // Both bounds are inclusive: for CY5, 630 matches but 630.1 does not.
            return wavelengthNm >= _mMinExWavelength && wavelengthNm <= _mMaxExWavelength;
        }

        public bool IsEmissionWavelength(double wavelengthNm)
        {
            return wavelengthNm >= _mMinEmWavelength && wavelengthNm <= _mMaxEmWavelength;
        }
    }
}

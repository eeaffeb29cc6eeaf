/*
 * Holds luminescence wavelength settings fixed at two wavelengths. The constructor and
 * SetNumberOfWavelengths both pass 2 to the base, whatever count is requested. The UI class type
 * comes from the base class, so the base settings UI is used.
 */
using System;
using SoftMaxPro.ParadigmPlugIn.Settings;

namespace SoftMaxPro.ReadersiD5.Settings
{
    public class ReadersiD5BretWavelengthSettings : ParadigmTuneLumiWavelengthSettings
    {
        private const int NrOfWavelengths = 2;

        public ReadersiD5BretWavelengthSettings()
            : base(NrOfWavelengths)
        {
            IsAllWavelengths = false;
        }

        public ReadersiD5BretWavelengthSettings(ReadersiD5BretWavelengthSettings originalObject)
            : base(originalObject)
        {}

        /// <summary>
        /// Ignores the requested count; a request for 4, for example, still sets 2.
        /// </summary>
        public override void SetNumberOfWavelengths(int numberOfWavelengths)
        {
            base.SetNumberOfWavelengths(NrOfWavelengths);
        }

        public override Type GetUIClassType()
        {
            return GetType().BaseType;
        }
    }
}

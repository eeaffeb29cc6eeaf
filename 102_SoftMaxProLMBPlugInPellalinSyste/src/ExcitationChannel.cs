/*
 * Wraps an excitation channel name, sharing fixed instances for "None" and the transmitted-light
 * channel "TL" and building a new instance for any other wavelength text.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    public sealed class ExcitationChannel
    {
        public static readonly ExcitationChannel None = new ExcitationChannel("None");

        public static readonly ExcitationChannel TL = new ExcitationChannel("TL");

        public string Value { get; private set; }

        /// <summary>
        /// Input is trimmed first, and " TL " and "0" both give the shared TL object. Blank text
        /// gives None, and "460" gives a fresh object whose Value is "460". The class has no Equals
        /// override, so two such fresh objects compare by reference.
        /// </summary>
        public static ExcitationChannel GetChannel(string centerWavelengthNM)
        {
            centerWavelengthNM = centerWavelengthNM.Trim();
            if (centerWavelengthNM.Equals(TL.Value))
            {
                return TL;
            }
            if (centerWavelengthNM.Equals("0"))
            {
                return TL;
            }
            if (!IsValid(centerWavelengthNM))
            {
                return None;
            }
            return new ExcitationChannel(centerWavelengthNM);
        }

        public static bool IsValid(string channel)
        {
            if (channel == null)
            {
                return false;
            }
            if (channel.Trim().Length < 1)
            {
                return false;
            }
            return true;
        }

        private ExcitationChannel()
        {
        }

        private ExcitationChannel(string value)
        {
            Value = value;
        }
    }
}

/*
 * Wavelength settings for FRET and TR-FRET reads, differing from the base only in reporting two
 * spectral samples when either flag is set and one otherwise.
 */
namespace SoftMaxPro.ReadersiD5.Settings
{
    using ParadigmPlugIn.Settings;
    public class ReadersiD5TrFretWavelengthSettings : ReadersiD5WavelengthSettings
    {
        public ReadersiD5TrFretWavelengthSettings() : base() {
        }

        public ReadersiD5TrFretWavelengthSettings(ReadersiD5TrFretWavelengthSettings originalObject)
            : base(originalObject)
        { 
        }

        public override int NumberOfSpectralSamples
        {
            get
            {
                if (IsFret || IsTrfFret)
                    return 2;
                else return 1;
            }
        }
    }
}

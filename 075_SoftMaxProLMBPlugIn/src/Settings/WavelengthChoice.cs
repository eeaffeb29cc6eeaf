/*
 * Holds one excitation/emission pairing of imaging wavelengths; the constructor stores both values
 * as given, and the two accessor methods return them unchanged with no setter exposed.
 */
namespace SoftMaxPro.LMBPlugIn.Settings
{
    internal class WavelengthChoice :IWavelengthChoice
    {
        private IImagingWavelength mEmissionWavelength;
        private IImagingWavelength mExcitationWavelength;

        public WavelengthChoice(IImagingWavelength excitationWavelength, IImagingWavelength emissionWavelength)
        {
            mExcitationWavelength = excitationWavelength;
            mEmissionWavelength = emissionWavelength;
        }

        public IImagingWavelength ExcitationWavelength()
        {
            return mExcitationWavelength;
        }

        public IImagingWavelength EmissionWavelength()
        {
            return mEmissionWavelength;
        }
    }
}

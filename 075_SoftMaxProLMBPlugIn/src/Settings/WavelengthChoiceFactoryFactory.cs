/*
 * Hands out the shared FITC/CY5 wavelength choice factory singleton.
 */
namespace SoftMaxPro.LMBPlugIn.Settings
{
    public static class WavelengthChoiceFactoryFactory
    {
        public static IWavelengthChoiceFactory GetWavelengthChoiceFactory()
        {
            return FitcCy5WavelengthChoiceFactory.Instance;
        }
    }
}

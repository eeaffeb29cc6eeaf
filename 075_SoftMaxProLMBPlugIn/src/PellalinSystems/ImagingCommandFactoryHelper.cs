
/*
 * Picks one of two factories held for the process lifetime, based on the
 * ImagingSystemSimulateTrigger setting read at each call.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal static class ImagingCommandFactoryHelper
    {
        private static IImagingCommandFactory _simulated = new ImagingCommandFactorySimulated();
        private static IImagingCommandFactory _default = new ImagingCommandFactory();
        internal static IImagingCommandFactory GetImagingCommandFactory()
        {
            return LMBPlugInSettings.Default.ImagingSystemSimulateTrigger ? _simulated : _default;
        }
    }
}

/*
 * Same launch settings as the regular parameters, except the arguments load the acquisition
 * simulator plugin in place of the camera plugin.
 */
using SoftMaxPro.Constants;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    class PellalinApplicationCallSimulatorParameters : PellalinApplicationParameters
    {
		public override string Args()
		{
			var args = "-notray -acquisitionplugin Plugins\\ImageAcquisitionSimulator";
			return args + $"PlugIn\\ -applicationDataFolder \"{SMPConstants.GetSmpApplicationDataFolder()}\"";
        }
	}
}

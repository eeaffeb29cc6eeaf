/*
 * Module-update contract that checks whether an update is needed and updates all modules, either
 * directly or through a background-task callback.
 */
using Nordanix.Controls;

namespace Apex.Device.Modules
{
	public interface IDeviceModulesUpdater
	{
		int UpdateNeeded(int deviceType, string updateFile);
		void UpdateAllModules(int deviceType, string updateFile);
		string UpdateAllModules(IBackgroundTaskCallback callBack, object args);
	}
}

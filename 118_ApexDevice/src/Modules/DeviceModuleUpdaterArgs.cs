/*
 * Carries the update file path and device type that the background-task overload of
 * UpdateAllModules unpacks from its untyped argument.
 */
namespace Apex.Device.Modules
{
    public class DeviceModuleUpdaterArgs
    {
        public DeviceModuleUpdaterArgs(string updateFile, int devType)
        {
            this.UpdateFile = updateFile;
            this.DeviceType = devType;
        }

        public string UpdateFile { get; private set; }
        public int DeviceType { get; private set; }
    }
}

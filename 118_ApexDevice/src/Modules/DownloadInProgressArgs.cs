/*
 * Event data giving how many percent of one module's download is done; FileBasedDownload raises it
 * and DeviceModulesUpdater reads it.
 */
namespace Apex.Device.Modules
{
    using System;
    public class DownloadInProgressArgs : EventArgs
    {
        public DownloadInProgressArgs(int percent)
        {
            this.PercentageDone = percent;
        }

        public int PercentageDone { get; private set; }
        public string Header { get; private set; }
    }
}

/*
 * Wraps a single status string so a progress line can travel through DataReady as acquired data
 * without any readings.
 */
using SoftMaxPro.ReaderInterface.ReadDataTypes;

namespace GALRARIX.MultiModeDeviceWrapper.DataHandling
{
    internal sealed class StatusUpdateData : IStatusUpdateData, IAcquiredData
    {
        private readonly string mStatus;

        internal StatusUpdateData(string status)
        {
            mStatus = status;
        }

        public string Status
        {
            get { return mStatus; }
        }
    }
}

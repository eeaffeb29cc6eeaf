/*
 * Event data reporting that an acquisition has finished, with its integer id, whether it was
 * canceled and whether its data should be kept; all three are fixed by the constructor.
 */
using System;

namespace BelleRo.Acquisition
{
    public class AcquisitionCompleteEventArgs : EventArgs
    {
        public AcquisitionCompleteEventArgs(int acquisitionId, bool wasCanceled, bool keepData)
        {
            AcquisitionId = acquisitionId;

            WasCanceled = wasCanceled;

            KeepData = keepData;
        }

        public int AcquisitionId { get; private set; }

        public bool WasCanceled { get; private set; }

        public bool KeepData { get; private set; }
    }
}

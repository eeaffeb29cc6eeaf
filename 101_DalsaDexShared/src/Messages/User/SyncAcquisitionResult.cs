/*
 * Sync outcome carrying whether images were deleted, two experiment size values as longs, and
 * flags for device and analysis usability.
 */
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class SyncAcquisitionResult
    {
        public bool ImagesDeleted { get; set; }
        public long ExperimentSize { get; set; }
        public long ExperimentSizeDevice { get; set; }
        public bool CurrentDeviceUsable { get; set; }
        public bool HaveUsableAnalysis { get; set; }
    }
}

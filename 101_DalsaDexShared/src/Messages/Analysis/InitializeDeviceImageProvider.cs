/*
 * Serializable setup message derived from InitializeImageProviderBase; besides the inherited
 * MetaDataReceiver actor it carries the channel list, a flag for importing from a folder, the
 * labware section count in X, a storage path, target areas, the device host and a read id.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Channels;
using DalsaDex.Shared.Models.ExperimentTemplate;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class InitializeDeviceImageProvider : InitializeImageProviderBase
    {
        public ICollection<ChannelUiModel> Channels { get; set; }
        public bool ImportFromFolder { get; set; }
        public int LabwareSectionsX { get; set; }
        public string StoragePath { get; set; }
        public TargetAreas TargetAreas { get; set; }
        public string DeviceHost { get; set; }
        public string ReadId { get; set; }


    }
}

/*
 * Holds four messages. One updates a document with AllSettings, and one updates firmware from a
 * directory path. A request and response pair adjust MeasurementSettings to a desired read mode
 * and measurement type. The request sends the current settings with the desired Mode and
 * MeasurementType, and the response returns the resulting settings.
 */
using System;
using Gimli.JsonObjects;
using Gimli.JsonObjects.Settings;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class UpdateDocumentWithSettingsMessage
    {
        public AllSettings Settings { get; set; }
    }

    [Serializable]
    public class UpdateFirmwareMessage
    {
        public string PathToUpdateDirectory { get; set; }
    }

    [Serializable]
    public class UpdateSettingsWithReadModeTypeResponseMessage : GimliResponse
    {
        public MeasurementSettings SnapshotSettings { get; set; }
    }

    [Serializable]
    public class UpdateSettingsWithReadModeTypeMessage
    {
        public MeasurementSettings SnapshotSettings { get; set; }
        public Mode DesiredReadMode { get; set; }
        public MeasurementType DesiredReadType { get; set; }
    }
}

/*
 * String keys for camera parameters, exposed to scripting through the Scriptable attribute.
 * Several constant names differ from their string values: CameraBitDepth is "BitDepth",
 * ExposureTimeInMilliseconds is "Exposure", and the high-speed keys use a "Sequence" prefix.
 * Matching must therefore use the value, not the field name.
 */
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Globals
{
    [Scriptable]
    public static class CameraParameterIds
    {
        public const string Binning = "Binning";
        public const string CameraBitDepth = "BitDepth";
        public const string LiveBinning = "LiveBinning";

        /// <summary>
        /// The key text carries no unit; milliseconds are stated only in the constant name.
        /// </summary>
        public const string ExposureTimeInMilliseconds = "Exposure";

        public const string HighSpeedAcquisitionCircularModeEnable = "SequenceCircularModeEnable";
        public const string HighSpeedAcquisitionSequenceToHardDiskEnable = "SequenceToHardDiskEnable";
        public const string HighSpeedAcquisitionSequenceHardDiskFilePath = "SequenceHardDiskFilePath";
        /// <summary>
        /// The constant says Temp but its key spells Tmp, and neither value contains the word
        /// Acquisition.
        /// </summary>
        public const string HighSpeedSequenceHardDiskFootprintInBytes = "SequenceHardDiskFootprintInBytes";
        public const string HighSpeedSequenceHardDiskTempFootprintInBytes = "SequenceHardDiskTmpFootprintInBytes";

        public const string RoiX = "RoiX";
        public const string RoiY = "RoiY";
        public const string RoiWidth = "RoiWidth";
        public const string RoiHeight = "RoiHeight";
        public const string MaxPixelWidth = "MaxPixelWidth";
        public const string MaxPixelHeight = "MaxPixelHeight";
        public const string Gain = "Gain";

        public const string ZallevelProcessingSetBackgroundCorrectionFilePath = "ZallevelProcessingSetBackgroundCorrectionFilePath";
        public const string ResetEMGainProtection = "ResetEMGainProtection";
        public const string ShowCameraInformation = "ShowCameraInformation";

        // Do not publish the following parameter Ids: this is not for external consumption per se.  But we don't
        // have a better way to indicate access security right now.
        public const string ZallevelProcessingInterfacePtr = "ZallevelProcessingInterfacePtr";
        public const string CreateZallevelProcessingInterface = "CreateZallevelProcessingInterface";
        public const string ZallevelProcessingBlackLevel = "ZallevelProcessingBlackLevel";
        public const string ZallevelProcessingModeEnum = "ZallevelProcessingModeEnum";
    }
}

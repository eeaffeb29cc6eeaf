/*
 * String keys for device parameters: position and polling, one-shot and continuous autofocus,
 * Zallevel device interfaces, laser positioning and pulsing, and Micropoint attenuation and mosaic
 * masks. Every value except Position equals its constant name. Position's value is the lowercase
 * "position", so matching must use the value as written. The laser Get Min and Get Max keys come
 * in pairs per axis, for deferred position, rest position and pulse offset. The Set keys they
 * correspond to by name are declared later in the class.
 */
namespace BelleRo.Globals
{
    public static class DeviceParameterIds
    {
        /// <summary>
        /// The only key whose text differs from its constant name; it begins with a lowercase
        /// letter.
        /// </summary>
        public const string Position = "position";
        public const string Origin = "Origin";
        public const string PollingAllowed = "PollingAllowed";

        /// <summary>
        /// One-shot keys give a search range with its minimum and maximum, and address memorized
        /// data by an id, a validity flag and the data itself.
        /// </summary>
        public const string AutofocusOneShotRange = "AutofocusOneShotRange";
        public const string AutofocusOneShotRangeMin = "AutofocusOneShotRangeMin";
        public const string AutofocusOneShotRangeMax = "AutofocusOneShotRangeMax";
        public const string AutofocusOneShotMemorizedDataId = "AutofocusOneShotMemorizedDataId";
        public const string AutofocusOneShotIsMemorizedDataValid = "AutofocusOneShotIsMemorizedDataValid";
        public const string AutofocusOneShotMemorizedData = "AutofocusOneShotMemorizedData";

        /// <summary>
        /// Continuous keys cover the on flag, an offset with its unit text and bounds, a memorized
        /// offset with its flag, a frequency in seconds, a searching flag, and status as both an
        /// enum and a string.
        /// </summary>
        public const string AutofocusContinuousIsOn = "AutofocusContinuousIsOn";
        public const string AutofocusContinuousOffset = "AutofocusContinuousOffset";
        public const string AutofocusContinuousOffsetUnitString = "AutofocusContinuousOffsetUnitString";
        public const string AutofocusContinuousOffsetMemory = "AutofocusContinuousOffsetMemory";
        public const string AutofocusContinuousOffsetIsMemorized = "AutofocusContinuousOffsetIsMemorized";
        public const string AutofocusContinuousOffsetMin = "AutofocusContinuousOffsetMin";
        public const string AutofocusContinuousOffsetMax = "AutofocusContinuousOffsetMax";
        public const string AutofocusContinuousFrequencyInSeconds = "AutofocusContinuousFrequencyInSeconds";
        public const string AutofocusContinuousIsSearching = "AutofocusContinuousIsSearching";
        public const string AutofocusContinuousStatusEnum = "AutofocusContinuousStatusEnum";
        public const string AutofocusContinuousStatusString = "AutofocusContinuousStatusString";
        /// <summary>
        /// Beep and hardware enable are separate keys from the continuous on flag, so setting one
        /// does not imply the other.
        /// </summary>
        public const string AutofocusStatusBeepEnable = "AutofocusStatusBeepEnable";
        public const string AutofocusHardwareEnable = "AutofocusHardwareEnable";

        /// <summary>
        /// Device interface keys for Zallevel hardware.
        /// </summary>
        public const string ZallevelDsdDeviceInterface = "ZallevelDsdDeviceInterface";
		/// <summary>
		/// Interface key for the metal halide device, alongside the DSD interface key above.
		/// </summary>
		public const string ZallevelMetalHalideDeviceInterface = "ZallevelMetalHalideDeviceInterface";

        // do not publish these (FYI)
        public const string LaserSetDeferredX = "LaserSetDeferredX";
        /// <summary>
        /// Bounds for the deferred X setter; the deferred Y, rest position and pulse offset groups
        /// repeat the same Min and Max pattern per axis.
        /// </summary>
        public const string LaserGetDeferredXMin = "LaserGetDeferredXMin";
        public const string LaserGetDeferredXMax = "LaserGetDeferredXMax";
        public const string LaserSetDeferredY = "LaserSetDeferredY";
        public const string LaserGetDeferredYMin = "LaserGetDeferredYMin";
        public const string LaserGetDeferredYMax = "LaserGetDeferredYMax";
        public const string LaserGetRestPositionXMin = "LaserGetRestPositionXMin";
        public const string LaserGetRestPositionXMax = "LaserGetRestPositionXMax";
        public const string LaserGetRestPositionYMin = "LaserGetRestPositionYMin";
        public const string LaserGetRestPositionYMax = "LaserGetRestPositionYMax";
        public const string LaserGetPulseOffsetXMin = "LaserGetPulseOffsetXMin";
        public const string LaserGetPulseOffsetXMax = "LaserGetPulseOffsetXMax";
        public const string LaserGetPulseOffsetYMin = "LaserGetPulseOffsetYMin";
        public const string LaserGetPulseOffsetYMax = "LaserGetPulseOffsetYMax";

        // End of block of parameters that do not need publication.

        public const string LaserPulseExposureInMsec = "LaserPulseExposureInMsec";
        /// <summary>
        /// Pulse count sits next to LaserPulseExposureInMsec, whose name gives its unit as
        /// milliseconds.
        /// </summary>
        public const string LaserPulseCount = "LaserPulseCount";
        /// <summary>
        /// Get-prefixed flags ask whether pulsing and acquisition can run at the same time and
        /// whether a pulse is underway.
        /// </summary>
        public const string LaserGetCanPulseAndAcquireAtSameTime = "LaserGetCanPulseAndAcquireAtSameTime";
        public const string LaserGetPulseInProgress = "LaserGetPulseInProgress";
        public const string LaserSetPulseShapeScanPointCount = "LaserSetPulseShapeScanPointCount"; // analog device only, but not required by all analog devices
        public const string LaserSetPulseShapeScanLineCount = "LaserSetPulseShapeScanLineCount"; // video/analog device only, but not required by all video/analog devices
        /// <summary>
        /// Rest position has Set and Move keys per axis and pulse offset has only Set keys; their
        /// Min and Max keys are in the block above.
        /// </summary>
        public const string LaserSetRestPositionX = "LaserSetRestPositionX";
        public const string LaserSetRestPositionY = "LaserSetRestPositionY";
        public const string LaserMoveRestPositionX = "LaserMoveRestPositionX";
        public const string LaserMoveRestPositionY = "LaserMoveRestPositionY";
        public const string LaserSetPulseOffsetX = "LaserSetPulseOffsetX";
        public const string LaserSetPulseOffsetY = "LaserSetPulseOffsetY";

        public const string MicropointLaserAttenuationValue = "MicropointLaserAttenuationValue";

        /// <summary>
        /// Mask width and height keys sit beside the mask itself and an external trigger switch.
        /// </summary>
        public const string MicropointMosaicMaskWidth = "MicropointMosaicMaskWidth";
        public const string MicropointMosaicMaskHeight = "MicropointMosaicMaskHeight";
        public const string MicropointMosaicMask = "MicropointMosaicMask";
        public const string MicropointMosaicExternalTrigger = "MicropointMosaicExternalTrigger";
    }
}

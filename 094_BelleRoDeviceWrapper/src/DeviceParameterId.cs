/*
 * Names device parameter identifiers as 32-bit codes. An implicit member adds one to the whole
 * value, so it keeps the high byte of the member before it.
 */
namespace BelleRo.DeviceWrapper
{
    public enum DeviceParameterId
    {
        None = 0,

        // DeviceParameters.
        ApplicationCallback = 0x60000008,
        OriginOffsetFromRefPoint = 0x30001009,
        AutofocusOneShotRange = 0x30001B5A,
        /// <summary>
        /// AutofocusOneShotRangeMin and AutofocusOneShotRangeMax are 0x30001B5B and 0x30001B5C.
        /// </summary>
        AutofocusOneShotRangeMin,
        AutofocusOneShotRangeMax,
        /// <summary>
        /// The memorized-data members keep counting the low half after 0x1B68, as 0x1B69, 0x1B6A
        /// and 0x1B6B, while the high byte changes, so each needs an initializer.
        /// </summary>
        AutofocusOneShotMemorizedDataId = 0x20001B69,
        AutofocusOneShotIsMemorizedDataValid = 0x10001B6A,
        AutofocusOneShotMemorizedData = 0x40001B6B,
        AutofocusContinuousIsOn = 0x10001B61,
        AutofocusContinuousOffset = 0x30001B5E,
        AutofocusContinuousOffsetUnitString = 0x40001B60,
        AutofocusContinuousOffsetMemory = 0x30001B65,
        AutofocusContinuousOffsetIsMemorized = 0x30001B64,
        AutofocusContinuousOffsetMin = 0x30001B66,
        /// <summary>
        /// AutofocusContinuousOffsetMax and AutofocusContinuousFrequencyInSeconds are 0x30001B67
        /// and 0x30001B68.
        /// </summary>
        AutofocusContinuousOffsetMax,
        AutofocusContinuousFrequencyInSeconds,
        AutofocusContinuousIsSearching = 0x10001B63,
        AutofocusContinuousStatusEnum = 0x50001B5D,
        AutofocusContinuousStatusString = 0x40001B5F,
        AutofocusStatusBeepEnable = 0x10001B76,
        /// <summary>
        /// AutofocusHardwareEnable is implicitly 0x10001B77.
        /// </summary>
        AutofocusHardwareEnable,

        // ZallevelDssDeviceParameters.
        ZallevelDsdDeviceInterface = 0x60004E26,
        ZallevelMetalHalideDeviceInterface = 0x60004D5C,
        ZallevelDsdDeviceEnableCalibrationMode = 0x10004E23,
        /// <summary>
        /// The service-mode and standby-mode members are 0x10004E24 and 0x10004E25.
        /// </summary>
        ZallevelDsdDeviceEnableServiceMode,
        ZallevelDsdDeviceEnableStandbyMode,
        ZallevelDsdDeviceFilterSet = 0x50004394,

        // LaserDeviceParameters
        LaserSetDeferredX = 0x3000251D,
        /// <summary>
        /// Each deferred, rest-position and pulse-offset run starts with an initializer and counts
        /// up: LaserGetDeferredXMin is 0x3000251E and LaserGetPulseOffsetYMax is 0x30002552.
        /// </summary>
        LaserGetDeferredXMin,
        LaserGetDeferredXMax,
        LaserSetDeferredY = 0x30002527,
        LaserGetDeferredYMin,
        LaserGetDeferredYMax,
        LaserGetRestPositionXMin = 0x30002545,
        LaserGetRestPositionXMax,
        LaserGetRestPositionYMin,
        LaserGetRestPositionYMax,
        LaserGetPulseOffsetXMin = 0x3000254F,
        LaserGetPulseOffsetXMax,
        LaserGetPulseOffsetYMin,
        LaserGetPulseOffsetYMax,
        LaserPulseExposureInMsec = 0x30002531,
        LaserPulseCount = 0x20002533,
        LaserGetCanPulseAndAcquireAtSameTime = 0x10002536,
        LaserGetPulseInProgress = 0x10002537,
        LaserSetPulseShapeScanPointCount = 0x20002534,
        LaserSetPulseShapeScanLineCount = 0x20002535,

        // MicropointLaserParameters
        MicropointLaserAttenuationValue = 0x20004588,

        // MosaicParameters
        MicropointMosaicMaskWidth = 0x20003909,
        MicropointMosaicMaskHeight = 0x2000390A,
        MicropointMosaicMask = 0x7000390B,
        MicropointMosaicExternalTrigger = 0x1000390C,

        // The names 025 (BelleRo.Acquisition) uses; looked up by name, a run of their own at 0x3A00.
        DSD_CALIB_MODE = 0x10003A00,
        DSD_STANDBY_MODE = 0x10003A01,
        ZallevelDSD_FilterSet = 0x70003A02,
    }
}

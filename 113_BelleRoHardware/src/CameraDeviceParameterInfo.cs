/*
 * Answers fixed questions about camera parameter ids: whether an id is kept out of the device
 * wrapper, whether it counts as deprecated on a given camera, whether it is internal-only, which
 * usage groups it belongs to, and which localized name and description to show for it. Five lists
 * are filled once when the type initializes, and the code here only reads them with linear
 * Contains scans. Text comes from the DeviceParameterStrings resource bundle through
 * LoadStringFromResource, keyed by the enum member name plus a suffix. Each public text getter
 * falls back one step when loading fails: description falls back to display name, and display name
 * falls back to the raw enum name. Only the deprecation and parameter-type answers ask a camera
 * instance.
 */
namespace BelleRo.Hardware
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using DeviceWrapper;
    using ErrorHandling;
    using Globals;
    using StatusOutput;
    using Utilities;
    using Utilities.BaseTypes;

    /// <summary>
    /// CameraDeviceParameterInfo class provides parameter information for camera hardware devices
    /// </summary>
    public static class CameraDeviceParameterInfo
    {
        #region Fields

        /// <summary>
        /// CameraParameters that aren't wrapped by the wrapper, but visible to the user in Customize dialog or Universal Controls.
        /// </summary>
        private static readonly List<CameraParameter> s_cameraParametersNotWrapped = new List<CameraParameter>
        {
            CameraParameter.None,
            CameraParameter.PvcamPortMultiplierSelection,
            CameraParameter.PvcamIsoSpeedSelection,
            CameraParameter.PvcamResetStatusLed,
            CameraParameter.SpecialGainExpress20MhzReadRate,
            CameraParameter.PrincetonJadeHoVbLevel
        };

        /// <summary>
        /// Ids reported as CameraUsage.Common by GetCameraParameterUsages. Order has no effect
        /// because membership is tested with Contains. It also holds four of the six ids in
        /// s_cameraParametersNotWrapped (the three Pvcam selections and PrincetonJadeHoVbLevel). It
        /// holds every id that IsCameraParameterForInternalUseOnly accepts except
        /// LiveModeFilteringOptions. Those ids still report a usage even though they are excluded
        /// or internal.
        /// </summary>
        private static readonly List<CameraParameter> s_commonUsageCameraParameters = new List<CameraParameter>
        {
            CameraParameter.AbsoluteSensitivityEnabled,
            CameraParameter.AbsoluteSensitivityEnabledAvailability,
            CameraParameter.AbsoluteSensitivityEnabledMax,
            CameraParameter.AccumulationCount,
            CameraParameter.AccumulationCountAvailability,
            CameraParameter.AccumulationCountMax,
            CameraParameter.AccumulationCountMin,
            CameraParameter.AccumulationRate,
            CameraParameter.AccumulationRateOld,
            CameraParameter.AdcOffset,
            CameraParameter.AdcOffsetOld,
            CameraParameter.AdcOffsetRange,
            CameraParameter.Bin,
            CameraParameter.BinOld,
            CameraParameter.ConversionFactor,
            CameraParameter.CoolerActive,
            CameraParameter.CoolerActiveOld,
            CameraParameter.CoolingFanEnabled,
            CameraParameter.CoolingFansAvailable,
            CameraParameter.CoolingMode,
            CameraParameter.CoolingModeAvailability,
            CameraParameter.CoolingModeMax,
            CameraParameter.CoolingModeOld,
            CameraParameter.CoolerTargetTemperature,
            CameraParameter.CoolerTargetTemperatureOld,
            CameraParameter.CropRegion,
            CameraParameter.ElectronMultiplierEnabled,
            CameraParameter.ElectronMultiplierEnabledAvailability,
            CameraParameter.ElectronMultiplierEnabledMax,
            CameraParameter.ElectronMultiplierGain,
            CameraParameter.ElectronMultiplierGainAvailability,
            CameraParameter.ElectronMultiplierGainMax,
            CameraParameter.ElectronMultiplierGainMin,
            CameraParameter.ElectronMultiplierGainOld,
            CameraParameter.ImeName,
            CameraParameter.ImeVersion,
            CameraParameter.IntensifierGain,
            CameraParameter.Light,
            CameraParameter.LightMax,
            CameraParameter.ReadoutMode,
            CameraParameter.ReadoutModeAvailability,
            CameraParameter.ReadoutModeOld,
            CameraParameter.ReadoutRate,
            CameraParameter.ReadoutRateMax,
            CameraParameter.ReadoutRateOld,
            CameraParameter.ReadoutTime,
            CameraParameter.ReadoutTimeOld,
            CameraParameter.SensorTemperatureReading,
            CameraParameter.SensorTemperatureSetpoint,
            CameraParameter.SensorTemperatureSetpointAvailability,
            CameraParameter.SensorTemperatureSetpointOld,
            CameraParameter.SerialNumber,
            CameraParameter.ShutterOpenBeforeTrigger,
            CameraParameter.ShutterOpenBeforeTriggerMax,
            CameraParameter.ShutterOpenDelay,
            CameraParameter.ShutterOpenDelayMax,
            CameraParameter.ShutterPeriod,
            CameraParameter.ShutterTimeExposure,
            CameraParameter.ShutterTimeExposureAvailability,
            CameraParameter.ShutterTimeExposureMax,
            CameraParameter.ShutterTimeExposureMin,
            CameraParameter.ShutterTimeExposureMode,
            CameraParameter.ShutterTimeExposureModeAvailability,
            CameraParameter.ShutterTimeExposureModeMax,
            CameraParameter.ShutterTimeExposureModeOld,
            CameraParameter.ShutterTimeExposureOld,
            CameraParameter.ShutterTimeExposureResolution,
            CameraParameter.SpectrometerGratingCenterWavelength,
            CameraParameter.BitDepth,
            CameraParameter.PixelScanningMode,
            CameraParameter.ParallelShift,
            CameraParameter.ParallelSpeed,
            CameraParameter.ScanLineDelay,
            CameraParameter.ExposureStartSignal,
            CameraParameter.ExposureEndSignal,
            CameraParameter.ShutterTriggerMode,
            CameraParameter.DcOffsetEnabled,
            CameraParameter.TriggerTimeOut,
            CameraParameter.PreExposureSequence,
            CameraParameter.PreTriggerTiming,
            CameraParameter.RepetitiveFreeRun,
            CameraParameter.RepetitiveFreeRunTimingPreTriggerTiming,
            CameraParameter.RepetitiveFreeRunNumberOfRepetitions,
            CameraParameter.LowRateWarningEnabled,
            CameraParameter.VaccumDetectionTimingAverage0,
            CameraParameter.VaccumDetectionTimingAverage1,
            CameraParameter.VaccumDetectionTimingAverage2,
            CameraParameter.VaccumDetectionTimingCapacityDetection0,
            CameraParameter.VaccumDetectionTimingCapacityDetection1,
            CameraParameter.VaccumDetectionTimingCapacityDetection2,
            CameraParameter.VaccumDetectionTimingSubtractionTiming0,
            CameraParameter.VaccumDetectionTimingSubtractionTiming1,
            CameraParameter.VaccumDetectionTimingSubtractionTiming2,
            CameraParameter.VaccumDetectionTimingSaturationTiming,
            CameraParameter.VaccumAverageTimePerPixel0,
            CameraParameter.VaccumAverageTimePerPixel1,
            CameraParameter.VaccumAverageTimePerPixel2,
            CameraParameter.VaccumAverageTimePerPixel3,
            CameraParameter.VaccumAverageTimePerPixelOffset,
            CameraParameter.VaccumAverageTimePerLine,
            CameraParameter.VaccumDetectionTimeOut,
            CameraParameter.VaccumEnabled,
            CameraParameter.VaccumMode,
            CameraParameter.VaccumAdjustmentTimingMode,
            CameraParameter.VaccumAdjustmentTiming,
            CameraParameter.VaccumVacuumActualTime0,
            CameraParameter.VaccumVacuumActualTime1,
            CameraParameter.VaccumVacuumActualTime2,
            CameraParameter.VaccumCleanCycleCount,
            CameraParameter.VaccumCleanCyclePeriod,
            CameraParameter.VaccumCleanSerialRegister,
            CameraParameter.VaccumCleanSerialRegisterCycle,
            CameraParameter.VaccumCleanParallelRegister,
            CameraParameter.VaccumCleanParallelRegisterCycle,
            CameraParameter.DelayTimeOnThetaAxisUpdateSelectionIsAvailable,
            CameraParameter.ThetaAxisPositionLimit,
            CameraParameter.TimingResetEnabled,
            CameraParameter.TimingResetCount,
            CameraParameter.TimingResetTime,
            CameraParameter.TimingVideoOutputEnabled,
            CameraParameter.SpecialGainExport20mhzUsesElectronMultiplication,
            CameraParameter.SpecialGainExport20mhzBinnedGain,
            CameraParameter.SpecialGainExport20mhzUsesColorProcess,
            CameraParameter.SpecialGainExport20mhzColorProcess,
            CameraParameter.SpecialGainExport20mhzRGain,
            CameraParameter.SpecialGainExport20mhzGGain,
            CameraParameter.SpecialGainExport20mhzBGain,
            CameraParameter.SpecialGainExport20mhzWhiteBalanceRGain,
            CameraParameter.SpecialGainExport20mhzWhiteBalanceGGain,
            CameraParameter.SpecialGainExport20mhzWhiteBalanceBGain,
            CameraParameter.SpecialGainExport20mhzColorCorrectionNumerator,
            CameraParameter.SpecialGainExport20mhzColorCorrectionDenominator,
            CameraParameter.SpecialGainExport20mhzNoiseReductionNumerator,
            CameraParameter.SpecialGainExport20mhzNoiseReductionDenominator,
            CameraParameter.SpecialGainExport10mhzUsesSmear,
            CameraParameter.SpecialGainExport10mhzBlackAdjust,
            CameraParameter.SpecialGainExport10mhzCrtContrast,
            CameraParameter.SpecialGainExport10mhzBinnedGain,
            CameraParameter.SpecialGainExport10mhzUsesColorProcess,
            CameraParameter.SpecialGainExport10mhzColorProcess,
            CameraParameter.SpecialGainExport10mhzRGain,
            CameraParameter.SpecialGainExport10mhzGGain,
            CameraParameter.SpecialGainExport10mhzBGain,
            CameraParameter.SpecialGainExport10mhzWhiteBalanceRGain,
            CameraParameter.SpecialGainExport10mhzWhiteBalanceGGain,
            CameraParameter.SpecialGainExport10mhzWhiteBalanceBGain,
            CameraParameter.SpecialGainExport10mhzColorCorrectionNumerator,
            CameraParameter.SpecialGainExport10mhzColorCorrectionDenominator,
            CameraParameter.SpecialGainExport10mhzNoiseReductionNumerator,
            CameraParameter.SpecialGainExport10mhzNoiseReductionDenominator,
            CameraParameter.SpecialGainExportIITYHamamatsuSrcGain,
            CameraParameter.SpecialGainExportIITYHamamatsuVideoGain,
            CameraParameter.SpecialGainExportIITYHamamatsuPhotocathodeVoltage,
            CameraParameter.SpecialGainExportIITYHamamatsuMcpGain,
            CameraParameter.SpecialGainExportIITYHamamatsuPhosphorGain,
            CameraParameter.SpecialGainExportIITYHamamatsuVisibleGain,
            CameraParameter.SpecialGainExportIIYHamamatsuMcpGain,
            CameraParameter.SpecialGainExportIIYHamamatsuVisibleGain,
            CameraParameter.SpecialGainExportIITXHamamatsuSrcGain,
            CameraParameter.SpecialGainExportIITXHamamatsuVideoGain,
            CameraParameter.SpecialGainExportIITXHamamatsuPhotocathodeVoltage,
            CameraParameter.SpecialGainExportIITXHamamatsuMcpGain,
            CameraParameter.SpecialGainExportIITXHamamatsuPhosphorGain,
            CameraParameter.SpecialGainExportIITXHamamatsuVisibleGain,
            CameraParameter.SpecialGainExportIIIXHamamatsuMinimumGate,
            CameraParameter.SpecialGainExportIIIXHamamatsuMaximumGate,
            CameraParameter.SpecialGainExportIIIXHamamatsuGateWidth,
            CameraParameter.SpecialGainExportIIIXHamamatsuGateDelay,
            CameraParameter.SpecialGainExportIIIXHamamatsuGatePulsePeriod,
            CameraParameter.SpecialGainExportIIIXHamamatsuGatePulseCount,
            CameraParameter.SpecialGainExportIIIXHamamatsuSrcGain,
            CameraParameter.SpecialGainExportIIIXHamamatsuVideoGain,
            CameraParameter.SpecialGainExportIIIXHamamatsuPhotocathodeVoltage,
            CameraParameter.SpecialGainExportIIIXHamamatsuMcpGain,
            CameraParameter.SpecialGainExportIIIXHamamatsuPhosphorGain,
            CameraParameter.SpecialGainExportIIIXHamamatsuVisibleGain,
            CameraParameter.SpecialGainExportIIIXHamamatsuIiOnOff,
            CameraParameter.SpecialGainExportIIIXHamamatsuVideoOnScreenDisplayOnOff,
            CameraParameter.SpecialGainExportIIIXHamamatsuVideoOnScreenDisplayPosition,
            CameraParameter.SpecialGainExportIIIXHamamatsuTriggerMode,
            CameraParameter.SpecialGainExportIIIXHamamatsuTriggerMonitorSourceLevel,
            CameraParameter.SpecialGainExportIIIXHamamatsuTriggerMonitorVisibleLevel,
            CameraParameter.SpecialGainExportIIIXHamamatsuTriggerMonitorFastLevel,
            CameraParameter.SpecialGainExportIIIXHamamatsuTriggerMonitorLevelTimeMs,
            CameraParameter.SpecialGainExportIIIYHamamatsuMcpGain,
            CameraParameter.SpecialGainExportIIIYHamamatsuVisibleGain,
            CameraParameter.SpecialGainExportIIIYHamamatsuIiOnOff,
            CameraParameter.SpecialGainExportIIIYHamamatsuVideoOnScreenDisplayOnOff,
            CameraParameter.SpecialGainExportIIIYHamamatsuVideoOnScreenDisplayPosition,
            CameraParameter.SpecialGainExportIIIYHamamatsuTriggerMode,
            CameraParameter.SpecialGainExportIIIYHamamatsuTriggerMonitorMcpLevel,
            CameraParameter.SpecialGainExportIIIYHamamatsuTriggerMonitorVisibleLevel,
            CameraParameter.PvcamGainMultEnable,
            CameraParameter.PvcamGainMultFactor,
            CameraParameter.PvcamMultiplierGainMax,
            CameraParameter.PvcamMultiplierGainMin,
            CameraParameter.PvcamTemp,
            CameraParameter.PvcamTempSetpoint,
            CameraParameter.PvcamIsoSpeedSelection,
            CameraParameter.PvcamResetStatusLed,
            CameraParameter.PvcamPortMultiplierSelection,
            CameraParameter.PrincetonJadeHoVbLevel,
            CameraParameter.CameraMaster,
            CameraParameter.StreamingFilteringOptions,
            CameraParameter.AcquisitionOwner,
            CameraParameter.SettingsRevision,
            CameraParameter.UsageModel,
            CameraParameter.DriverCapabilities,
            CameraParameter.TestImageEnabled,
            CameraParameter.TestImageEnabledOld,
            CameraParameter.TestImageExposureResult,
            CameraParameter.TestImageExposureResultOld
        };

        /// <summary>
        /// Ids reported as CameraUsage.Streaming. GetCameraParameterUsages tests this list on its
        /// own after the common list, so an id is not removed from here by appearing elsewhere; a
        /// duplicate across lists adds a second usage.
        /// </summary>
        private static readonly List<CameraParameter> s_streamingUsageCameraParameters = new List<CameraParameter>
        {
            CameraParameter.StreamingPacketCount,
            CameraParameter.StreamingExposureWide,
            CameraParameter.StreamingExposureNarrow,
            CameraParameter.StreamingExposureMicroseconds,
            CameraParameter.StreamingExposureNumerator,
            CameraParameter.StreamingExposureDenominator,
            CameraParameter.StreamingExposureLines,
            CameraParameter.StreamingEmgainDriverSetSH,
            CameraParameter.StreamingAvailableColors,
            CameraParameter.StreamingColorTemp,
            CameraParameter.StreamingUeyeExposureTime,
            CameraParameter.StreamingUeyeExposureTimeNumerator,
            CameraParameter.StreamingUeyeExposureTimeDenominator,
            CameraParameter.StreamingExtendedGain,
            CameraParameter.StreamingExtendedGainWide,
            CameraParameter.StreamingPvcamFastExposureMode,
            CameraParameter.StreamingNumCircBufs,
            CameraParameter.StreamingCircBufSize,
            CameraParameter.StreamingLiveFreeRunTimeout,
            CameraParameter.StreamingExposeSHPhase,
            CameraParameter.StreamingPvcamPixelTime,
            CameraParameter.StreamingPvcamFramesPerTrigger,
            CameraParameter.StreamingFrameCount,
            CameraParameter.StreamingFrameRate,
            CameraParameter.StreamingBufferMode,
            CameraParameter.StreamingSaveToDisk,
            CameraParameter.StreamingDiskBufferSize,
            CameraParameter.StreamingTriggerMode,
            CameraParameter.StreamingTriggerTimeout,
            CameraParameter.StreamingDisplayEnabled,
            CameraParameter.StreamingDisplayInterval,
            CameraParameter.StreamingTimestampEnabled,
            CameraParameter.StreamingDroppedFrameCount,
            CameraParameter.ShutterModeSmartStream
        };

        /// <summary>
        /// Ids reported as CameraUsage.Live. SpecialGainExpress20MhzReadRate is listed here and
        /// also in s_cameraParametersNotWrapped, so it reports a Live usage while
        /// IsCameraParameterAllowed returns false for it. LiveModeFilteringOptions is the one
        /// internal-only id that gets its usage from this list instead of the common one.
        /// </summary>
        private static readonly List<CameraParameter> s_liveUsageCameraParameters = new List<CameraParameter>
        {
            CameraParameter.LiveModeFilteringOptions,
            CameraParameter.LiveModeExposeSHPhase,
            CameraParameter.LiveModeExposeWide,
            CameraParameter.LiveModeExposeNarrow,
            CameraParameter.LiveModeExposeMicroseconds,
            CameraParameter.LiveModeExposeNumerator,
            CameraParameter.SpecialGainExpress20MhzReadRate,
            CameraParameter.LiveModeExposeDenominator,
            CameraParameter.LiveModeExposeLines,
            CameraParameter.LiveModeEmgainDriverSetSH,
            CameraParameter.LiveModeAvailableColors,
            CameraParameter.LiveModeColorTemp,
            CameraParameter.LiveModePvcamPixelTime,
            CameraParameter.LiveModePvcamFramesPerTrigger,
            CameraParameter.LiveModeExtendedGain,
            CameraParameter.LiveModeExtendedGainWide
        };

        /// <summary>
        /// Ids reported as CameraUsage.ImageXpressUltra, the last usage tested. Many entries come
        /// in current and Old pairs, and both members of a pair must be listed for both to report
        /// this usage.
        /// </summary>
        private static readonly List<CameraParameter> s_imageXpressUltraUsageCameraParameters = new List<CameraParameter>
        {
            CameraParameter.IXUsePixelBinning,
            CameraParameter.IXUsePixelBinningOld,
            CameraParameter.IXUseChipBinning,
            CameraParameter.IXUseChipBinningOld,
            CameraParameter.IXEnableShutterCamera,
            CameraParameter.IXEnableShutterCameraOld,
            CameraParameter.IXEnableBackDoorIllumination,
            CameraParameter.IXCameraVoltageLevel,
            CameraParameter.IXBackDoorIlluminationTimeOut,
            CameraParameter.IXBackDoorIlluminationWarningTime,
            CameraParameter.IXBackDoorIlluminationAlarmTime,
            CameraParameter.IXBackDoorIlluminationDimmerLevel,
            CameraParameter.IXBackDoorIlluminationDimmerLevelOld,
            CameraParameter.IXEnableTriggerOut1,
            CameraParameter.IXEnableTriggerOut1Old,
            CameraParameter.IXEnableTriggerOut2,
            CameraParameter.IXEnableTriggerOut2Old,
            CameraParameter.IXPvcamSetParam,
            CameraParameter.IXPvcamGetParamCoolerTemp,
            CameraParameter.IXPvcamSetParamCoolerSetTemp,
            CameraParameter.IXPvcamSetParamMultiplierGain,
            CameraParameter.IXPvcamSetParamMultiplierGainOld,
            CameraParameter.IXPvcamSetParamShutterOpenDelay,
            CameraParameter.IXPvcamSetParamShutterOpenDelayOld,
            CameraParameter.IXPvcamSetParamShutterCloseDelay,
            CameraParameter.IXPvcamSetParamShutterCloseDelayOld,
            CameraParameter.IXPvcamSetParamReadoutTimeout,
            CameraParameter.IXPvcamSetParamReadoutTimeoutOld,
            CameraParameter.IXPvcamSetParamExposureTime,
            CameraParameter.IXPvcamSetParamExposureTimeOld,
            CameraParameter.IXPvcamSetParamExposureTimeManual,
            CameraParameter.IXPvcamSetParamExposureTimeManualOld,
            CameraParameter.IXPvcamSetParamTriggerMode,
            CameraParameter.IXPvcamSetParamTriggerModeOld,
            CameraParameter.IXPvcamSetParamTriggerSource,
            CameraParameter.IXPvcamSetParamTriggerSourceOld,
            CameraParameter.IXPvcamSetParamTriggerSyncPolarity,
            CameraParameter.IXPvcamSetParamTriggerSyncPolarityOld,
            CameraParameter.IXPvcamSetParamFanSpeed,
            CameraParameter.IXPvcamSetParamFanSpeedOld,
            CameraParameter.IXPvcamSetParamAdcOffset,
            CameraParameter.IXPvcamSetParamAdcOffsetOld,
            CameraParameter.IXPvcamSetParamImageAspectWidth,
            CameraParameter.IXPvcamSetParamImageAspectHeight,
            CameraParameter.IXPvcamSetParamPixelTime,
            CameraParameter.IXPvcamSetParamPixelTimeOld,
            CameraParameter.IXPvcamSetParamSummingBegin,
            CameraParameter.IXPvcamSetParamSummingEnd,
            CameraParameter.IXPvcamGainMultFactor,
            CameraParameter.IXPvcamGainMultEnable,
            CameraParameter.IXPvcamGainMultEnableOld,
            CameraParameter.IXPvcamSerialNumber,
            CameraParameter.IXPvcamFirmwareVersion,
            CameraParameter.IXPvcamReadoutOffset,
            CameraParameter.IXTriggerOut1Mode,
            CameraParameter.IXTriggerOut2Mode,
            CameraParameter.IXTriggerOut1Polarity,
            CameraParameter.IXTriggerOut2Polarity,
            CameraParameter.IXTriggerOut1PulseWidth,
            CameraParameter.IXTriggerOut2PulseWidth
        };
        #endregion

        #region Internal Methods
        /// <summary>
        /// Determines if the camera parameter is allowed.
        /// </summary>
        /// <param name="idCameraParameter">Identifies the camera parameter.</param>
        /// <returns>True if parameter is allowed, false if it is not.</returns>
        internal static bool IsCameraParameterAllowed(CameraParameter idCameraParameter)
        {
            // The not-wrapped list is the only thing tested. PvcamIsoSpeedSelection and
            // CameraParameter.None return false. Any id absent from that list returns true,
            // including an integer cast to CameraParameter that names no member.
            return !s_cameraParametersNotWrapped.Contains(idCameraParameter);
        }

        /// <summary>
        /// Determines if the camera parameter is deprecated.
        /// It is used by the Universal Controls and Camera Settings dialog.
        /// </summary>
        /// <param name="camera">Camera object this parameter belongs to</param>
        /// <param name="idCameraParameter">Identifies the camera parameter</param>
        /// <returns>True if parameter is deprecated, false if it is not</returns>
        internal static bool IsCameraParameterDeprecated(CameraDevice camera, CameraParameter idCameraParameter)
        {
            // Only two ids have a dependency rule. Each is deprecated when the parameter it
            // depends on reports ParameterAvailability.Deprecated on this camera. The camera is
            // queried only for those two ids, and the id's own availability is never read here.
            // Every other id returns false with no call on the camera.
            switch (idCameraParameter)
            {
                // if the narrow exposure is deprecated, the wide exposure will also be deprecated
                case CameraParameter.LiveModeExposeWide:
                    // For example, if LiveModeExposeNarrow reports Deprecated, asking about
                    // LiveModeExposeWide returns true. Any other availability of the narrow
                    // exposure, including Available, falls through to false.
                    if (camera.GetParameterAvailability(CameraParameter.LiveModeExposeNarrow) == ParameterAvailability.Deprecated)
                    {
                        return true;
                    }

                    // Leaving the switch rather than returning sends this case to the shared false
                    // result below.
                    break;

                // if cooling mode is deprecated, the cooler target temperature will also be deprecated
                case CameraParameter.CoolerTargetTemperature:
                    // The same rule applied to cooling. CoolerTargetTemperature follows
                    // CoolingMode. CoolerTargetTemperatureOld and SensorTemperatureSetpoint have
                    // no case, so they return false whatever CoolingMode reports.
                    if (camera.GetParameterAvailability(CameraParameter.CoolingMode) == ParameterAvailability.Deprecated)
                    {
                        return true;
                    }

                    // As above, a non-deprecated CoolingMode reaches the common false result.
                    break;
            }

            // Reached for every id without a case and for the two rule ids when their dependency
            // is not deprecated.
            return false;
        }

        /// <summary>
        /// Camera parameter IDs that are for internal use only and did not require UDT
        /// change history user messages. They can be changed or removed by the UDT
        /// without notification. Any non-category-zero IDs that MUST be battery-backed
        /// to prevent change history user messages will be purged as BGCR.
        /// </summary>
        /// <param name="parameterId">Parameter Id to lookup.</param>
        /// <returns>True if parameter is for internal use only.</returns>
        public static bool IsCameraParameterForInternalUseOnly(CameraParameter parameterId)
        {
            // A fixed set of eleven ids that is separate from the usage lists. Adding an id to a
            // usage list does not make it internal, and only a new case label here does. Ten of
            // the eleven are also in s_commonUsageCameraParameters, and LiveModeFilteringOptions
            // is in the live list.
            switch (parameterId)
            {
                case CameraParameter.CameraMaster:
                case CameraParameter.UsageModel:
                case CameraParameter.StreamingFilteringOptions:
                case CameraParameter.TestImageEnabled:
                case CameraParameter.TestImageEnabledOld:
                case CameraParameter.TestImageExposureResult:
                case CameraParameter.TestImageExposureResultOld:
                case CameraParameter.LiveModeFilteringOptions:
                case CameraParameter.AcquisitionOwner:
                case CameraParameter.SettingsRevision:
                case CameraParameter.DriverCapabilities:
                    return true;
                default:
                    // Every other id, including None and values that name no enum member, counts
                    // as not internal.
                    return false;
            }
        }

        /// <summary>
        /// Load a string from the resource bundle.
        /// </summary>
        /// <param name="lookupString">Identifies the string to retrieve.</param>
        /// <returns>The string loaded from the resource bundle.</returns>
        internal static string LoadStringFromResource(string lookupString)
        {
            // Only the three library exceptions below are caught. The HardwareFailureException
            // thrown for a null result is not one of them, so it leaves this method unreported,
            // and the calling getter reports it once as a failure to locate.
            try
            {
                // ResourceManager.GetString returns null for a key that is absent from the bundle
                // rather than throwing. A null result is therefore raised as HardwareFailureException
                // so that the callers apply their fallbacks.
                string result = DeviceParameterStrings.ResourceManager.GetString(lookupString, DeviceParameterStrings.Culture);
                if (result == null)
                {
                    // The inner KeyNotFoundException carries the missing key, such as
                    // "BinDisplayName", so the failure can be traced to the exact resource entry.
                    throw new HardwareFailureException(string.Format(CultureInfo.InvariantCulture, "Could not load string resource '{0}'", lookupString), new KeyNotFoundException(lookupString));
                }

                return result;
            }
            catch (ArgumentNullException e)
            {
                // ResourceManager.GetString raises ArgumentNullException for a null key. The key
                // builders here always append a suffix, so they pass a non-null string. The
                // exception is reported as a programmer mistake before being rewrapped. A public
                // getter then reports the wrapper again, so one failure is logged twice.
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.ReportAsProgrammerMistake);
                // Rewrapping turns the three library exceptions and the null result into one
                // exception type. The display-name and description getters catch that single type
                // to apply their fallbacks.
                throw new HardwareFailureException(string.Format(CultureInfo.InvariantCulture, "Could not load string resource '{0}'", lookupString), e);
            }
            catch (InvalidOperationException e)
            {
                // GetString raises InvalidOperationException when the entry exists but holds a
                // non-string value. This is handled like the other library errors: it is reported
                // first, then rewrapped for the caller's fallback.
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.ReportAsProgrammerMistake);
                throw new HardwareFailureException(string.Format(CultureInfo.InvariantCulture, "Could not load string resource '{0}'", lookupString), e);
            }
            catch (System.Resources.MissingManifestResourceException e)
            {
                // MissingManifestResourceException means no usable resource set was found for the
                // culture or its fallback. Every lookup then fails the same way, so each getter
                // falls all the way back to the enum name.
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.ReportAsProgrammerMistake);
                throw new HardwareFailureException(string.Format(CultureInfo.InvariantCulture, "Could not load string resource '{0}'", lookupString), e);
            }
        }

        /// <summary>
        /// Load the camera parameter display name from the resource bundle.
        /// </summary>
        /// <param name="idCameraParameter">Identifies the camera parameter.</param>
        /// <returns>Display name loaded from resource.</returns>
        internal static string LoadDisplayNameFromResource(CameraParameter idCameraParameter)
        {
            // The key is the enum member name plus "DisplayName", so CameraParameter.Bin looks up
            // "BinDisplayName". For a value that names no member, Enum.GetName returns null and
            // the concatenation leaves only the suffix as the key.
            string lookupString = Enum.GetName(typeof(CameraParameter), idCameraParameter) + "DisplayName";
            // No handling here. A HardwareFailureException goes straight to
            // GetCameraParameterDisplayName, which supplies the fallback.
            return LoadStringFromResource(lookupString);
        }

        /// <summary>
        /// Load the camera parameter description from the resource bundle.
        /// </summary>
        /// <param name="idCameraParameter">Identifies the camera parameter.</param>
        /// <returns>Description is loaded from resource.</returns>
        internal static string LoadDescriptionFromResource(CameraParameter idCameraParameter)
        {
            // The key pattern is the same with the "Description" suffix, so
            // CameraParameter.AccumulationCount looks up "AccumulationCountDescription".
            string lookupString = Enum.GetName(typeof(CameraParameter), idCameraParameter) + "Description";
            // Failures propagate unhandled to GetCameraParameterDescription, which owns the
            // fallback.
            return LoadStringFromResource(lookupString);
        }
        #endregion

        /// <summary>
        /// Gets a value indicating whether the camera parameter value must be set from a list of allowed values or is a value that can be specified anywhere inside a range.
        /// </summary>
        /// <param name="camera">Established camera.</param>
        /// <param name="idCameraParameter">Identifies the camera parameter.</param>
        /// <returns>Is the parameter type, camera controlled is an enumeration, any numeric value is a range.</returns>
        public static ParameterType GetCameraParameterType(ICameraDevice camera, CameraParameter idCameraParameter)
        {
            // A pure delegation to the camera. The static lists are not consulted, so an id marked
            // not wrapped or internal gets whatever type the camera reports.
            return camera.GetParameterType(idCameraParameter);
        }

        /// <summary>
        /// Gets the name of the camera parameter.
        /// </summary>
        /// <remarks>
        /// <para>The name is equivalent to the parameter identifier, since the display name is available if needed.</para>
        /// </remarks>
        /// <param name="idCameraParameter">Identifies the camera parameter.</param>
        /// <returns>Parameter name.</returns>
        public static string GetCameraParameterName(CameraParameter idCameraParameter)
        {
            // This returns the enum identifier itself, such as "ShutterTimeExposure". It is the
            // last fallback for display text. For an undefined value Enum.GetName returns null, so
            // the display-name fallback can return null.
            return Enum.GetName(typeof(CameraParameter), idCameraParameter);
        }

        /// <summary>
        /// Gets the display name of the camera parameter.
        /// </summary>
        /// <param name="idCameraParameter">Identifies the camera parameter.</param>
        /// <returns>Display name string.</returns>
        public static string GetCameraParameterDisplayName(CameraParameter idCameraParameter)
        {
            // A missing key or a broken bundle is never thrown to the caller. The fallback always
            // produces a return value.
            try
            {
                return LoadDisplayNameFromResource(idCameraParameter);
            }
            catch (HardwareFailureException e)
            {
                // Reported as a failure to locate, distinct from the programmer-mistake report
                // made inside LoadStringFromResource.
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.ReportAsFailureToLocate);
                // The fallback is the raw identifier. For example, if "BinDisplayName" is missing,
                // the user sees "Bin".
                return GetCameraParameterName(idCameraParameter);
            }
        }

        /// <summary>
        /// Gets the description of the camera parameter.
        /// </summary>
        /// <param name="idCameraParameter">Identifies the camera parameter.</param>
        /// <returns>Description string.</returns>
        public static string GetCameraParameterDescription(CameraParameter idCameraParameter)
        {
            // Description lookup never throws HardwareFailureException to the caller, because each
            // failure steps down to a simpler text source.
            try
            {
                // Success returns the localized description, for example the "BinDescription"
                // entry for CameraParameter.Bin.
                return LoadDescriptionFromResource(idCameraParameter);
            }
            catch (HardwareFailureException e)
            {
                // This reports the missing description before trying the display name, which may
                // report its own failure in turn.
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.ReportAsFailureToLocate);
                // The fallback chains through the display-name getter. If both "BinDescription"
                // and "BinDisplayName" are missing, two failures are reported and the result is
                // "Bin". So a parameter with no resources at all gets its identifier as both name
                // and description.
                return GetCameraParameterDisplayName(idCameraParameter);
            }
        }

        /// <summary>
        /// Gets the camera usages for the camera parameter.
        /// </summary>
        /// <param name="idCameraParameter">Identifies the camera parameter.</param>
        /// <returns>A string of usages.</returns>
        public static string[] GetCameraParameterUsages(CameraParameter idCameraParameter)
        {
            // Usages are collected in a fixed order: Common, Streaming, Live, ImageXpressUltra.
            // Each list is tested independently, so one id can collect more than one usage.
            List<string> useList = new List<string>();

            // This is a separate if, not an else-if. Being common does not stop the later tests,
            // so a later list can still add its usage.
            if (s_commonUsageCameraParameters.Contains(idCameraParameter))
            {
                useList.Add(CameraUsage.Common);
            }

            // An independent test. The streaming usage is added whether or not Common was added
            // above.
            if (s_streamingUsageCameraParameters.Contains(idCameraParameter))
            {
                useList.Add(CameraUsage.Streaming);
            }

            // This test is what gives SpecialGainExpress20MhzReadRate and LiveModeFilteringOptions
            // their only usage, Live.
            if (s_liveUsageCameraParameters.Contains(idCameraParameter))
            {
                useList.Add(CameraUsage.Live);
            }

            // This is the last independent test, and it adds ImageXpressUltra after any earlier
            // usages.
            if (s_imageXpressUltraUsageCameraParameters.Contains(idCameraParameter))
            {
                useList.Add(CameraUsage.ImageXpressUltra);
            }

            // An id in none of the lists, such as CameraParameter.None or PvcamIsoSpeedSelection's
            // absent siblings, yields an empty array rather than null. Callers can enumerate the
            // result without a null check.
            return useList.ToArray();
        }
    }
}

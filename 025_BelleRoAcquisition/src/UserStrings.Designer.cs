namespace BelleRo.Acquisition {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class UserStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UserStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BelleRo.Acquisition.UserStrings", typeof(UserStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AcquisitionActionChannelStepDescription {
            get {
                return ResourceManager.GetString("AcquisitionActionChannelStepDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionActionChannelStepDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionActionChannelStepDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionActionInitialTimeStepDescription {
            get {
                return ResourceManager.GetString("AcquisitionActionInitialTimeStepDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionActionInitialTimeStepDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionActionInitialTimeStepDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionActionIsChannelConditionUsedDescription {
            get {
                return ResourceManager.GetString("AcquisitionActionIsChannelConditionUsedDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionActionIsChannelConditionUsedDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionActionIsChannelConditionUsedDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionActionIsStageConditionUsedDescription {
            get {
                return ResourceManager.GetString("AcquisitionActionIsStageConditionUsedDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionActionIsStageConditionUsedDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionActionIsStageConditionUsedDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionActionIsTimeConditionUsedDescription {
            get {
                return ResourceManager.GetString("AcquisitionActionIsTimeConditionUsedDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionActionIsTimeConditionUsedDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionActionIsTimeConditionUsedDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionActionIsZConditionUsedDescription {
            get {
                return ResourceManager.GetString("AcquisitionActionIsZConditionUsedDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionActionIsZConditionUsedDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionActionIsZConditionUsedDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionActionStageStepDescription {
            get {
                return ResourceManager.GetString("AcquisitionActionStageStepDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionActionStageStepDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionActionStageStepDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionActionTimeFrequencyDescription {
            get {
                return ResourceManager.GetString("AcquisitionActionTimeFrequencyDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionActionTimeFrequencyDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionActionTimeFrequencyDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionActionTimeIntervalDescription {
            get {
                return ResourceManager.GetString("AcquisitionActionTimeIntervalDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionActionTimeIntervalDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionActionTimeIntervalDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionActionTriggerStepDescription {
            get {
                return ResourceManager.GetString("AcquisitionActionTriggerStepDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionActionTriggerStepDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionActionTriggerStepDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionActionTriggerTypeDescription {
            get {
                return ResourceManager.GetString("AcquisitionActionTriggerTypeDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionActionTriggerTypeDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionActionTriggerTypeDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionActionZStepDescription {
            get {
                return ResourceManager.GetString("AcquisitionActionZStepDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionActionZStepDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionActionZStepDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionAddActionDescription {
            get {
                return ResourceManager.GetString("AcquisitionAddActionDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionAddActionDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionAddActionDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionAddStagePositionDescription {
            get {
                return ResourceManager.GetString("AcquisitionAddStagePositionDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionAddStagePositionDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionAddStagePositionDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionAddTimeSegment {
            get {
                return ResourceManager.GetString("AcquisitionAddTimeSegment", resourceCulture);
            }
        }
        
        public static string AcquisitionAddTimeSegmentAtEnd {
            get {
                return ResourceManager.GetString("AcquisitionAddTimeSegmentAtEnd", resourceCulture);
            }
        }
        
        public static string AcquisitionAddTimeSegmentAtEndDescription {
            get {
                return ResourceManager.GetString("AcquisitionAddTimeSegmentAtEndDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionAddTimeSegmentDescription {
            get {
                return ResourceManager.GetString("AcquisitionAddTimeSegmentDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionAutofocusDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionAutofocusDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionFrequencyDescription {
            get {
                return ResourceManager.GetString("AcquisitionFrequencyDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionFrequencyDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionFrequencyDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionFunctionName {
            get {
                return ResourceManager.GetString("AcquisitionFunctionName", resourceCulture);
            }
        }
        
        public static string AcquisitionIsDisplayUpdateDisabledDescription {
            get {
                return ResourceManager.GetString("AcquisitionIsDisplayUpdateDisabledDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionIsDisplayUpdateDisabledName {
            get {
                return ResourceManager.GetString("AcquisitionIsDisplayUpdateDisabledName", resourceCulture);
            }
        }
        
        public static string AcquisitionModeDescription {
            get {
                return ResourceManager.GetString("AcquisitionModeDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionModeDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionModeDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionMoveDownActionDescription {
            get {
                return ResourceManager.GetString("AcquisitionMoveDownActionDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionMoveDownActionDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionMoveDownActionDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionMoveToStagePositionDescription {
            get {
                return ResourceManager.GetString("AcquisitionMoveToStagePositionDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionMoveToStagePositionDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionMoveToStagePositionDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionMoveUpActionDescription {
            get {
                return ResourceManager.GetString("AcquisitionMoveUpActionDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionMoveUpActionDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionMoveUpActionDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionRateDescription {
            get {
                return ResourceManager.GetString("AcquisitionRateDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionRateDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionRateDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionRemoveActionDescription {
            get {
                return ResourceManager.GetString("AcquisitionRemoveActionDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionRemoveActionDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionRemoveActionDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionRemoveStagePositionDescription {
            get {
                return ResourceManager.GetString("AcquisitionRemoveStagePositionDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionRemoveStagePositionDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionRemoveStagePositionDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitionRemoveTimeSegment {
            get {
                return ResourceManager.GetString("AcquisitionRemoveTimeSegment", resourceCulture);
            }
        }
        
        public static string AcquisitionRemoveTimeSegmentDescription {
            get {
                return ResourceManager.GetString("AcquisitionRemoveTimeSegmentDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionUpdateStagePositionDescription {
            get {
                return ResourceManager.GetString("AcquisitionUpdateStagePositionDescription", resourceCulture);
            }
        }
        
        public static string AcquisitionUpdateStagePositionDisplayName {
            get {
                return ResourceManager.GetString("AcquisitionUpdateStagePositionDisplayName", resourceCulture);
            }
        }
        
        public static string AcquisitonActionTypeDescription {
            get {
                return ResourceManager.GetString("AcquisitonActionTypeDescription", resourceCulture);
            }
        }
        
        public static string AcquisitonActionTypeDisplayName {
            get {
                return ResourceManager.GetString("AcquisitonActionTypeDisplayName", resourceCulture);
            }
        }
        
        public static string ActiveXPositionDescription {
            get {
                return ResourceManager.GetString("ActiveXPositionDescription", resourceCulture);
            }
        }
        
        public static string ActiveXPositionDisplayName {
            get {
                return ResourceManager.GetString("ActiveXPositionDisplayName", resourceCulture);
            }
        }
        
        public static string ActiveYPositionDescription {
            get {
                return ResourceManager.GetString("ActiveYPositionDescription", resourceCulture);
            }
        }
        
        public static string ActiveYPositionDisplayName {
            get {
                return ResourceManager.GetString("ActiveYPositionDisplayName", resourceCulture);
            }
        }
        
        public static string ActiveZPositionDescription {
            get {
                return ResourceManager.GetString("ActiveZPositionDescription", resourceCulture);
            }
        }
        
        public static string ActiveZPositionDisplayName {
            get {
                return ResourceManager.GetString("ActiveZPositionDisplayName", resourceCulture);
            }
        }
        
        public static string ZallevelDsdFilterSetDescription {
            get {
                return ResourceManager.GetString("ZallevelDsdFilterSetDescription", resourceCulture);
            }
        }
        
        public static string ZallevelDsdFilterSetDisplayName {
            get {
                return ResourceManager.GetString("ZallevelDsdFilterSetDisplayName", resourceCulture);
            }
        }
        
        public static string ZallevelDsdFilterSetsUndefined {
            get {
                return ResourceManager.GetString("ZallevelDsdFilterSetsUndefined", resourceCulture);
            }
        }
        
        public static string ZallevelProcessingBlackLevelDescription {
            get {
                return ResourceManager.GetString("ZallevelProcessingBlackLevelDescription", resourceCulture);
            }
        }
        
        public static string ZallevelProcessingBlackLevelDisplayName {
            get {
                return ResourceManager.GetString("ZallevelProcessingBlackLevelDisplayName", resourceCulture);
            }
        }
        
        public static string AutoExposeFrequencyDescription {
            get {
                return ResourceManager.GetString("AutoExposeFrequencyDescription", resourceCulture);
            }
        }
        
        public static string AutoExposeFrequencyDisplayName {
            get {
                return ResourceManager.GetString("AutoExposeFrequencyDisplayName", resourceCulture);
            }
        }
        
        public static string AutoExposeFunctionName {
            get {
                return ResourceManager.GetString("AutoExposeFunctionName", resourceCulture);
            }
        }
        
        public static string AutoExposeInitialExposureDescription {
            get {
                return ResourceManager.GetString("AutoExposeInitialExposureDescription", resourceCulture);
            }
        }
        
        public static string AutoExposeInitialExposureDisplayName {
            get {
                return ResourceManager.GetString("AutoExposeInitialExposureDisplayName", resourceCulture);
            }
        }
        
        public static string AutoExposeMaximumExposureDescription {
            get {
                return ResourceManager.GetString("AutoExposeMaximumExposureDescription", resourceCulture);
            }
        }
        
        public static string AutoExposeMaximumExposureDisplayName {
            get {
                return ResourceManager.GetString("AutoExposeMaximumExposureDisplayName", resourceCulture);
            }
        }
        
        public static string AutoExposeRateDescription {
            get {
                return ResourceManager.GetString("AutoExposeRateDescription", resourceCulture);
            }
        }
        
        public static string AutoExposeRateDisplayName {
            get {
                return ResourceManager.GetString("AutoExposeRateDisplayName", resourceCulture);
            }
        }
        
        public static string AutoExposeStatusDescription {
            get {
                return ResourceManager.GetString("AutoExposeStatusDescription", resourceCulture);
            }
        }
        
        public static string AutoExposeStatusDisplayName {
            get {
                return ResourceManager.GetString("AutoExposeStatusDisplayName", resourceCulture);
            }
        }
        
        public static string AutoExposeTargetIntensityDescription {
            get {
                return ResourceManager.GetString("AutoExposeTargetIntensityDescription", resourceCulture);
            }
        }
        
        public static string AutoExposeTargetIntensityDisplayName {
            get {
                return ResourceManager.GetString("AutoExposeTargetIntensityDisplayName", resourceCulture);
            }
        }
        
        public static string AutofocusAccuracyDescription {
            get {
                return ResourceManager.GetString("AutofocusAccuracyDescription", resourceCulture);
            }
        }
        
        public static string AutofocusAccuracyDisplayName {
            get {
                return ResourceManager.GetString("AutofocusAccuracyDisplayName", resourceCulture);
            }
        }
        
        public static string AutofocusAlgorithmDescription {
            get {
                return ResourceManager.GetString("AutofocusAlgorithmDescription", resourceCulture);
            }
        }
        
        public static string AutofocusAlgorithmDisplayName {
            get {
                return ResourceManager.GetString("AutofocusAlgorithmDisplayName", resourceCulture);
            }
        }
        
        public static string AutofocusFrequencyDescription {
            get {
                return ResourceManager.GetString("AutofocusFrequencyDescription", resourceCulture);
            }
        }
        
        public static string AutofocusFrequencyDisplayName {
            get {
                return ResourceManager.GetString("AutofocusFrequencyDisplayName", resourceCulture);
            }
        }
        
        public static string AutofocusFunctionName {
            get {
                return ResourceManager.GetString("AutofocusFunctionName", resourceCulture);
            }
        }
        
        public static string AutofocusRangeDescription {
            get {
                return ResourceManager.GetString("AutofocusRangeDescription", resourceCulture);
            }
        }
        
        public static string AutofocusRangeDisplayName {
            get {
                return ResourceManager.GetString("AutofocusRangeDisplayName", resourceCulture);
            }
        }
        
        public static string AutofocusRateDescription {
            get {
                return ResourceManager.GetString("AutofocusRateDescription", resourceCulture);
            }
        }
        
        public static string AutofocusRateDisplayName {
            get {
                return ResourceManager.GetString("AutofocusRateDisplayName", resourceCulture);
            }
        }
        
        public static string AutofocusStepSizeDescription {
            get {
                return ResourceManager.GetString("AutofocusStepSizeDescription", resourceCulture);
            }
        }
        
        public static string AutofocusStepSizeDisplayName {
            get {
                return ResourceManager.GetString("AutofocusStepSizeDisplayName", resourceCulture);
            }
        }
        
        public static string AutofocusZMotorSelectorDescription {
            get {
                return ResourceManager.GetString("AutofocusZMotorSelectorDescription", resourceCulture);
            }
        }
        
        public static string AutofocusZMotorSelectorDisplayName {
            get {
                return ResourceManager.GetString("AutofocusZMotorSelectorDisplayName", resourceCulture);
            }
        }
        
        public static string CenterOnlyDescription {
            get {
                return ResourceManager.GetString("CenterOnlyDescription", resourceCulture);
            }
        }
        
        public static string CenterOnlyDisplayName {
            get {
                return ResourceManager.GetString("CenterOnlyDisplayName", resourceCulture);
            }
        }
        
        public static string ChannelDisplayDescription {
            get {
                return ResourceManager.GetString("ChannelDisplayDescription", resourceCulture);
            }
        }
        
        public static string ChannelDisplayName {
            get {
                return ResourceManager.GetString("ChannelDisplayName", resourceCulture);
            }
        }
        
        public static string ChannelIlluminationSettingDescription {
            get {
                return ResourceManager.GetString("ChannelIlluminationSettingDescription", resourceCulture);
            }
        }
        
        public static string ChannelIlluminationSettingDisplayName {
            get {
                return ResourceManager.GetString("ChannelIlluminationSettingDisplayName", resourceCulture);
            }
        }
        
        public static string ChannelSettingRemoveDeviceDescription {
            get {
                return ResourceManager.GetString("ChannelSettingRemoveDeviceDescription", resourceCulture);
            }
        }
        
        public static string ChannelSettingsAddDeviceDescription {
            get {
                return ResourceManager.GetString("ChannelSettingsAddDeviceDescription", resourceCulture);
            }
        }
        
        public static string ChannelSettingsAddDeviceDisplayname {
            get {
                return ResourceManager.GetString("ChannelSettingsAddDeviceDisplayname", resourceCulture);
            }
        }
        
        public static string ChannelSettingsDescription {
            get {
                return ResourceManager.GetString("ChannelSettingsDescription", resourceCulture);
            }
        }
        
        public static string ChannelSettingsDisplayName {
            get {
                return ResourceManager.GetString("ChannelSettingsDisplayName", resourceCulture);
            }
        }
        
        public static string ChannelSettingsRemoveDeviceDisplayname {
            get {
                return ResourceManager.GetString("ChannelSettingsRemoveDeviceDisplayname", resourceCulture);
            }
        }
        
        public static string ContinuousFocusStabilizerOffsetDisplayName {
            get {
                return ResourceManager.GetString("ContinuousFocusStabilizerOffsetDisplayName", resourceCulture);
            }
        }
        
        public static string DeviceSettingDescription {
            get {
                return ResourceManager.GetString("DeviceSettingDescription", resourceCulture);
            }
        }
        
        public static string DeviceSettingDisplayName {
            get {
                return ResourceManager.GetString("DeviceSettingDisplayName", resourceCulture);
            }
        }
        
        public static string DurationDescription {
            get {
                return ResourceManager.GetString("DurationDescription", resourceCulture);
            }
        }
        
        public static string DurationDisplayName {
            get {
                return ResourceManager.GetString("DurationDisplayName", resourceCulture);
            }
        }
        
        public static string ExposureParameterDescription {
            get {
                return ResourceManager.GetString("ExposureParameterDescription", resourceCulture);
            }
        }
        
        public static string ExposureParameterDisplayName {
            get {
                return ResourceManager.GetString("ExposureParameterDisplayName", resourceCulture);
            }
        }
        
        public static string FocusStabilizerContinuousFrequencyInSecondsDescription {
            get {
                return ResourceManager.GetString("FocusStabilizerContinuousFrequencyInSecondsDescription", resourceCulture);
            }
        }
        
        public static string FocusStabilizerContinuousFrequencyInSecondsDisplayName {
            get {
                return ResourceManager.GetString("FocusStabilizerContinuousFrequencyInSecondsDisplayName", resourceCulture);
            }
        }
        
        public static string FocusStabilizerContinuousIsOnDescription {
            get {
                return ResourceManager.GetString("FocusStabilizerContinuousIsOnDescription", resourceCulture);
            }
        }
        
        public static string FocusStabilizerContinuousIsOnDisplayName {
            get {
                return ResourceManager.GetString("FocusStabilizerContinuousIsOnDisplayName", resourceCulture);
            }
        }
        
        public static string FocusStabilizerContinuousOffsetDescription {
            get {
                return ResourceManager.GetString("FocusStabilizerContinuousOffsetDescription", resourceCulture);
            }
        }
        
        public static string FocusStabilizerContinuousOffsetDisplayName {
            get {
                return ResourceManager.GetString("FocusStabilizerContinuousOffsetDisplayName", resourceCulture);
            }
        }
        
        public static string FocusStabilizerContinuousStatusTextDescription {
            get {
                return ResourceManager.GetString("FocusStabilizerContinuousStatusTextDescription", resourceCulture);
            }
        }
        
        public static string FocusStabilizerContinuousStatusTextDisplayName {
            get {
                return ResourceManager.GetString("FocusStabilizerContinuousStatusTextDisplayName", resourceCulture);
            }
        }
        
        public static string FocusStabilizerIsHardwareEnabledDescription {
            get {
                return ResourceManager.GetString("FocusStabilizerIsHardwareEnabledDescription", resourceCulture);
            }
        }
        
        public static string FocusStabilizerIsHardwareEnabledDisplayName {
            get {
                return ResourceManager.GetString("FocusStabilizerIsHardwareEnabledDisplayName", resourceCulture);
            }
        }
        
        public static string FocusStabilizerMemorizedPositionDescription {
            get {
                return ResourceManager.GetString("FocusStabilizerMemorizedPositionDescription", resourceCulture);
            }
        }
        
        public static string FocusStabilizerMemorizedPositionDisplayName {
            get {
                return ResourceManager.GetString("FocusStabilizerMemorizedPositionDisplayName", resourceCulture);
            }
        }
        
        public static string FocusStabilizerOneShotOffsetDescription {
            get {
                return ResourceManager.GetString("FocusStabilizerOneShotOffsetDescription", resourceCulture);
            }
        }
        
        public static string FocusStabilizerOneShotOffsetDisplayName {
            get {
                return ResourceManager.GetString("FocusStabilizerOneShotOffsetDisplayName", resourceCulture);
            }
        }
        
        public static string FocusStabilizerOneShotRangeDescription {
            get {
                return ResourceManager.GetString("FocusStabilizerOneShotRangeDescription", resourceCulture);
            }
        }
        
        public static string FocusStabilizerOneShotRangeDisplayName {
            get {
                return ResourceManager.GetString("FocusStabilizerOneShotRangeDisplayName", resourceCulture);
            }
        }
        
        public static string FocusStabilizerStatusDescription {
            get {
                return ResourceManager.GetString("FocusStabilizerStatusDescription", resourceCulture);
            }
        }
        
        public static string FocusStabilizerStatusDisplayName {
            get {
                return ResourceManager.GetString("FocusStabilizerStatusDisplayName", resourceCulture);
            }
        }
        
        public static string FrapCalibrationExposureDescription {
            get {
                return ResourceManager.GetString("FrapCalibrationExposureDescription", resourceCulture);
            }
        }
        
        public static string FrapCalibrationExposureDisplayName {
            get {
                return ResourceManager.GetString("FrapCalibrationExposureDisplayName", resourceCulture);
            }
        }
        
        public static string FrapCalibrationImageIlluminationDescription {
            get {
                return ResourceManager.GetString("FrapCalibrationImageIlluminationDescription", resourceCulture);
            }
        }
        
        public static string FrapCalibrationImageIlluminationDisplayName {
            get {
                return ResourceManager.GetString("FrapCalibrationImageIlluminationDisplayName", resourceCulture);
            }
        }
        
        public static string FrapCalibrationMagnificationDescription {
            get {
                return ResourceManager.GetString("FrapCalibrationMagnificationDescription", resourceCulture);
            }
        }
        
        public static string FrapCalibrationMagnificationDisplayName {
            get {
                return ResourceManager.GetString("FrapCalibrationMagnificationDisplayName", resourceCulture);
            }
        }
        
        public static string FrapCalibrationPulseIlluminationDescription {
            get {
                return ResourceManager.GetString("FrapCalibrationPulseIlluminationDescription", resourceCulture);
            }
        }
        
        public static string FrapCalibrationPulseIlluminationDisplayName {
            get {
                return ResourceManager.GetString("FrapCalibrationPulseIlluminationDisplayName", resourceCulture);
            }
        }
        
        public static string FrapCalibrationPulseSpanDescription {
            get {
                return ResourceManager.GetString("FrapCalibrationPulseSpanDescription", resourceCulture);
            }
        }
        
        public static string FrapCalibrationPulseSpanDisplayName {
            get {
                return ResourceManager.GetString("FrapCalibrationPulseSpanDisplayName", resourceCulture);
            }
        }
        
        public static string FrapCalibrationQueryKeep {
            get {
                return ResourceManager.GetString("FrapCalibrationQueryKeep", resourceCulture);
            }
        }
        
        public static string FrapCalibrationShowImagesDescription {
            get {
                return ResourceManager.GetString("FrapCalibrationShowImagesDescription", resourceCulture);
            }
        }
        
        public static string FrapCalibrationShowImagesDisplayName {
            get {
                return ResourceManager.GetString("FrapCalibrationShowImagesDisplayName", resourceCulture);
            }
        }
        
        public static string FrapModeHighSpeedText {
            get {
                return ResourceManager.GetString("FrapModeHighSpeedText", resourceCulture);
            }
        }
        
        public static string FrapModeTimelapseText {
            get {
                return ResourceManager.GetString("FrapModeTimelapseText", resourceCulture);
            }
        }
        
        public static string FrapProtocolFileFilter {
            get {
                return ResourceManager.GetString("FrapProtocolFileFilter", resourceCulture);
            }
        }
        
        public static string FrapPulseTimePointDescription {
            get {
                return ResourceManager.GetString("FrapPulseTimePointDescription", resourceCulture);
            }
        }
        
        public static string FrapPulseTimePointDisplayName {
            get {
                return ResourceManager.GetString("FrapPulseTimePointDisplayName", resourceCulture);
            }
        }
        
        public static string FrapSettingAttenuationDescription {
            get {
                return ResourceManager.GetString("FrapSettingAttenuationDescription", resourceCulture);
            }
        }
        
        public static string FrapSettingAttenuationDisplayName {
            get {
                return ResourceManager.GetString("FrapSettingAttenuationDisplayName", resourceCulture);
            }
        }
        
        public static string FrapSettingMosaicExposureDescription {
            get {
                return ResourceManager.GetString("FrapSettingMosaicExposureDescription", resourceCulture);
            }
        }
        
        public static string FrapSettingMosaicExposureDisplayName {
            get {
                return ResourceManager.GetString("FrapSettingMosaicExposureDisplayName", resourceCulture);
            }
        }
        
        public static string FrapSettingNumberOfPulseDescription {
            get {
                return ResourceManager.GetString("FrapSettingNumberOfPulseDescription", resourceCulture);
            }
        }
        
        public static string FrapSettingNumberOfPulseDisplayName {
            get {
                return ResourceManager.GetString("FrapSettingNumberOfPulseDisplayName", resourceCulture);
            }
        }
        
        public static string HardwareSettingCollectionDescription {
            get {
                return ResourceManager.GetString("HardwareSettingCollectionDescription", resourceCulture);
            }
        }
        
        public static string HardwareSettingCollectionDisplayName {
            get {
                return ResourceManager.GetString("HardwareSettingCollectionDisplayName", resourceCulture);
            }
        }
        
        public static string HighSpeedAcquisitionExposureDisplayName {
            get {
                return ResourceManager.GetString("HighSpeedAcquisitionExposureDisplayName", resourceCulture);
            }
        }
        
        public static string HighSpeedAcquisitionImageSavingModeDescription {
            get {
                return ResourceManager.GetString("HighSpeedAcquisitionImageSavingModeDescription", resourceCulture);
            }
        }
        
        public static string HighSpeedAcquisitionImageSavingModeDisplayName {
            get {
                return ResourceManager.GetString("HighSpeedAcquisitionImageSavingModeDisplayName", resourceCulture);
            }
        }
        
        public static string HighSpeedAcquisitionKeepAcquiredDataMessage {
            get {
                return ResourceManager.GetString("HighSpeedAcquisitionKeepAcquiredDataMessage", resourceCulture);
            }
        }
        
        public static string HighSpeedAcquisitionNumberOfTimePiontsDisplayName {
            get {
                return ResourceManager.GetString("HighSpeedAcquisitionNumberOfTimePiontsDisplayName", resourceCulture);
            }
        }
        
        public static string HighSpeedAcquisitionSaveAllDataMessage {
            get {
                return ResourceManager.GetString("HighSpeedAcquisitionSaveAllDataMessage", resourceCulture);
            }
        }
        
        public static string HighSpeedAcquisitionSaveToRAMDisplayName {
            get {
                return ResourceManager.GetString("HighSpeedAcquisitionSaveToRAMDisplayName", resourceCulture);
            }
        }
        
        public static string HighSpeedAcquisitionSaveWhileAcquireDisplayName {
            get {
                return ResourceManager.GetString("HighSpeedAcquisitionSaveWhileAcquireDisplayName", resourceCulture);
            }
        }
        
        public static string HighSpeedErrorSaveTimeout {
            get {
                return ResourceManager.GetString("HighSpeedErrorSaveTimeout", resourceCulture);
            }
        }
        
        public static string HighSpeedErrorStreamSetup {
            get {
                return ResourceManager.GetString("HighSpeedErrorStreamSetup", resourceCulture);
            }
        }
        
        public static string HighSpeedErrorStreamStart {
            get {
                return ResourceManager.GetString("HighSpeedErrorStreamStart", resourceCulture);
            }
        }
        
        public static string HighSpeedErrorUnknown {
            get {
                return ResourceManager.GetString("HighSpeedErrorUnknown", resourceCulture);
            }
        }
        
        public static string HighSpeedErrorWaitForRam {
            get {
                return ResourceManager.GetString("HighSpeedErrorWaitForRam", resourceCulture);
            }
        }
        
        public static string HighSpeedErrorWaitForStreamImage {
            get {
                return ResourceManager.GetString("HighSpeedErrorWaitForStreamImage", resourceCulture);
            }
        }
        
        public static string HighSpeedIlluminationAreActiveShuttersOpenDescription {
            get {
                return ResourceManager.GetString("HighSpeedIlluminationAreActiveShuttersOpenDescription", resourceCulture);
            }
        }
        
        public static string HighSpeedIlluminationAreActiveShuttersOpenName {
            get {
                return ResourceManager.GetString("HighSpeedIlluminationAreActiveShuttersOpenName", resourceCulture);
            }
        }
        
        public static string HighSpeedInitialIlluminationDescription {
            get {
                return ResourceManager.GetString("HighSpeedInitialIlluminationDescription", resourceCulture);
            }
        }
        
        public static string HighSpeedProtocolFileFilter {
            get {
                return ResourceManager.GetString("HighSpeedProtocolFileFilter", resourceCulture);
            }
        }
        
        public static string IlluminationAreActiveShuttersOpenDescription {
            get {
                return ResourceManager.GetString("IlluminationAreActiveShuttersOpenDescription", resourceCulture);
            }
        }
        
        public static string IlluminationAreActiveShuttersOpenName {
            get {
                return ResourceManager.GetString("IlluminationAreActiveShuttersOpenName", resourceCulture);
            }
        }
        
        public static string IlluminationSettingCollectionDescription {
            get {
                return ResourceManager.GetString("IlluminationSettingCollectionDescription", resourceCulture);
            }
        }
        
        public static string IlluminationSettingCollectionDisplayName {
            get {
                return ResourceManager.GetString("IlluminationSettingCollectionDisplayName", resourceCulture);
            }
        }
        
        public static string InteractiveProtocolFileFilter {
            get {
                return ResourceManager.GetString("InteractiveProtocolFileFilter", resourceCulture);
            }
        }
        
        public static string IntervalDescription {
            get {
                return ResourceManager.GetString("IntervalDescription", resourceCulture);
            }
        }
        
        public static string IntervalDisplayName {
            get {
                return ResourceManager.GetString("IntervalDisplayName", resourceCulture);
            }
        }
        
        public static string IsActionUsedDescription {
            get {
                return ResourceManager.GetString("IsActionUsedDescription", resourceCulture);
            }
        }
        
        public static string IsActionUsedDisplayName {
            get {
                return ResourceManager.GetString("IsActionUsedDisplayName", resourceCulture);
            }
        }
        
        public static string IsAutoExposeUsedDescription {
            get {
                return ResourceManager.GetString("IsAutoExposeUsedDescription", resourceCulture);
            }
        }
        
        public static string IsAutoExposeUsedDisplayName {
            get {
                return ResourceManager.GetString("IsAutoExposeUsedDisplayName", resourceCulture);
            }
        }
        
        public static string IsAutofocusUsedDescription {
            get {
                return ResourceManager.GetString("IsAutofocusUsedDescription", resourceCulture);
            }
        }
        
        public static string IsAutofocusUsedDisplayName {
            get {
                return ResourceManager.GetString("IsAutofocusUsedDisplayName", resourceCulture);
            }
        }
        
        public static string IsChannelSeriesUsedDescription {
            get {
                return ResourceManager.GetString("IsChannelSeriesUsedDescription", resourceCulture);
            }
        }
        
        public static string IsChannelSeriesUsedDisplayName {
            get {
                return ResourceManager.GetString("IsChannelSeriesUsedDisplayName", resourceCulture);
            }
        }
        
        public static string IsMouseWheelControlOnDescription {
            get {
                return ResourceManager.GetString("IsMouseWheelControlOnDescription", resourceCulture);
            }
        }
        
        public static string IsMouseWheelControlOnDisplayName {
            get {
                return ResourceManager.GetString("IsMouseWheelControlOnDisplayName", resourceCulture);
            }
        }
        
        public static string IsOnlyBestFocusImageDisplayedDescription {
            get {
                return ResourceManager.GetString("IsOnlyBestFocusImageDisplayedDescription", resourceCulture);
            }
        }
        
        public static string IsOnlyBestFocusImageDisplayedDisplayName {
            get {
                return ResourceManager.GetString("IsOnlyBestFocusImageDisplayedDisplayName", resourceCulture);
            }
        }
        
        public static string IsStageSeriesUsedDescription {
            get {
                return ResourceManager.GetString("IsStageSeriesUsedDescription", resourceCulture);
            }
        }
        
        public static string IsStageSeriesUsedDisplayName {
            get {
                return ResourceManager.GetString("IsStageSeriesUsedDisplayName", resourceCulture);
            }
        }
        
        public static string IsTimeSeriesUsedDescription {
            get {
                return ResourceManager.GetString("IsTimeSeriesUsedDescription", resourceCulture);
            }
        }
        
        public static string IsTimeSeriesUsedDisplayName {
            get {
                return ResourceManager.GetString("IsTimeSeriesUsedDisplayName", resourceCulture);
            }
        }
        
        public static string IsTravelOffsetUsedDescription {
            get {
                return ResourceManager.GetString("IsTravelOffsetUsedDescription", resourceCulture);
            }
        }
        
        public static string IsTravelOffsetUsedDisplayName {
            get {
                return ResourceManager.GetString("IsTravelOffsetUsedDisplayName", resourceCulture);
            }
        }
        
        public static string IsZSeriesUsedDescription {
            get {
                return ResourceManager.GetString("IsZSeriesUsedDescription", resourceCulture);
            }
        }
        
        public static string IsZSeriesUsedDisplayName {
            get {
                return ResourceManager.GetString("IsZSeriesUsedDisplayName", resourceCulture);
            }
        }
        
        public static string MagnificationSettingCalibrationUnitsDescription {
            get {
                return ResourceManager.GetString("MagnificationSettingCalibrationUnitsDescription", resourceCulture);
            }
        }
        
        public static string MagnificationSettingCalibrationUnitsDisplayName {
            get {
                return ResourceManager.GetString("MagnificationSettingCalibrationUnitsDisplayName", resourceCulture);
            }
        }
        
        public static string MagnificationSettingCalibrationValueDescription {
            get {
                return ResourceManager.GetString("MagnificationSettingCalibrationValueDescription", resourceCulture);
            }
        }
        
        public static string MagnificationSettingCalibrationValueDisplayName {
            get {
                return ResourceManager.GetString("MagnificationSettingCalibrationValueDisplayName", resourceCulture);
            }
        }
        
        public static string MagnificationSettingCollectionDescription {
            get {
                return ResourceManager.GetString("MagnificationSettingCollectionDescription", resourceCulture);
            }
        }
        
        public static string MagnificationSettingCollectionDisplayName {
            get {
                return ResourceManager.GetString("MagnificationSettingCollectionDisplayName", resourceCulture);
            }
        }
        
        public static string MagnificationSettingDefaultCalibrationUnitsLabel {
            get {
                return ResourceManager.GetString("MagnificationSettingDefaultCalibrationUnitsLabel", resourceCulture);
            }
        }
        
        public static string MagnificationSettingIsManualDescription {
            get {
                return ResourceManager.GetString("MagnificationSettingIsManualDescription", resourceCulture);
            }
        }
        
        public static string MagnificationSettingIsManualDisplayName {
            get {
                return ResourceManager.GetString("MagnificationSettingIsManualDisplayName", resourceCulture);
            }
        }
        
        public static string MagnificationSettingMagnificationDescription {
            get {
                return ResourceManager.GetString("MagnificationSettingMagnificationDescription", resourceCulture);
            }
        }
        
        public static string MagnificationSettingMagnificationDisplayName {
            get {
                return ResourceManager.GetString("MagnificationSettingMagnificationDisplayName", resourceCulture);
            }
        }
        
        public static string MagnificationSettingManualMoveMessage {
            get {
                return ResourceManager.GetString("MagnificationSettingManualMoveMessage", resourceCulture);
            }
        }
        
        public static string MagnificationSettingNoneCalibrationUnitsLabel {
            get {
                return ResourceManager.GetString("MagnificationSettingNoneCalibrationUnitsLabel", resourceCulture);
            }
        }
        
        public static string MagnificationSettingObjectiveNumericalApertureDescription {
            get {
                return ResourceManager.GetString("MagnificationSettingObjectiveNumericalApertureDescription", resourceCulture);
            }
        }
        
        public static string MagnificationSettingObjectiveNumericalApertureDisplayName {
            get {
                return ResourceManager.GetString("MagnificationSettingObjectiveNumericalApertureDisplayName", resourceCulture);
            }
        }
        
        public static string MagnificationSettingObjectiveRefractionIndexDescription {
            get {
                return ResourceManager.GetString("MagnificationSettingObjectiveRefractionIndexDescription", resourceCulture);
            }
        }
        
        public static string MagnificationSettingObjectiveRefractionIndexDisplayName {
            get {
                return ResourceManager.GetString("MagnificationSettingObjectiveRefractionIndexDisplayName", resourceCulture);
            }
        }
        
        public static string MagnificationSettingObjectiveRefractionIndexMediaTypeDescription {
            get {
                return ResourceManager.GetString("MagnificationSettingObjectiveRefractionIndexMediaTypeDescription", resourceCulture);
            }
        }
        
        public static string MagnificationSettingObjectiveRefractionIndexMediaTypeDisplayName {
            get {
                return ResourceManager.GetString("MagnificationSettingObjectiveRefractionIndexMediaTypeDisplayName", resourceCulture);
            }
        }
        
        public static string MagnificationSettingShouldDisplayManualMessageDescription {
            get {
                return ResourceManager.GetString("MagnificationSettingShouldDisplayManualMessageDescription", resourceCulture);
            }
        }
        
        public static string MagnificationSettingShouldDisplayManualMessageName {
            get {
                return ResourceManager.GetString("MagnificationSettingShouldDisplayManualMessageName", resourceCulture);
            }
        }
        
        public static string MagnificationSettingXOffsetDescription {
            get {
                return ResourceManager.GetString("MagnificationSettingXOffsetDescription", resourceCulture);
            }
        }
        
        public static string MagnificationSettingXOffsetDisplayName {
            get {
                return ResourceManager.GetString("MagnificationSettingXOffsetDisplayName", resourceCulture);
            }
        }
        
        public static string MagnificationSettingYOffsetDescription {
            get {
                return ResourceManager.GetString("MagnificationSettingYOffsetDescription", resourceCulture);
            }
        }
        
        public static string MagnificationSettingYOffsetDisplayName {
            get {
                return ResourceManager.GetString("MagnificationSettingYOffsetDisplayName", resourceCulture);
            }
        }
        
        public static string MagnificationSettingZEscapeDistanceDescription {
            get {
                return ResourceManager.GetString("MagnificationSettingZEscapeDistanceDescription", resourceCulture);
            }
        }
        
        public static string MagnificationSettingZEscapeDistanceDisplayName {
            get {
                return ResourceManager.GetString("MagnificationSettingZEscapeDistanceDisplayName", resourceCulture);
            }
        }
        
        public static string MagnificationSettingZOffsetDescription {
            get {
                return ResourceManager.GetString("MagnificationSettingZOffsetDescription", resourceCulture);
            }
        }
        
        public static string MagnificationSettingZOffsetDisplayName {
            get {
                return ResourceManager.GetString("MagnificationSettingZOffsetDisplayName", resourceCulture);
            }
        }
        
        public static string MdaProtocolFileFilter {
            get {
                return ResourceManager.GetString("MdaProtocolFileFilter", resourceCulture);
            }
        }
        
        public static string MouseControlSettingItemDeviceNameDescription {
            get {
                return ResourceManager.GetString("MouseControlSettingItemDeviceNameDescription", resourceCulture);
            }
        }
        
        public static string MouseControlSettingItemDeviceNameDisplayName {
            get {
                return ResourceManager.GetString("MouseControlSettingItemDeviceNameDisplayName", resourceCulture);
            }
        }
        
        public static string MouseControlSettingItemSpinUnitDescription {
            get {
                return ResourceManager.GetString("MouseControlSettingItemSpinUnitDescription", resourceCulture);
            }
        }
        
        public static string MouseControlSettingItemSpinUnitDisplayName {
            get {
                return ResourceManager.GetString("MouseControlSettingItemSpinUnitDisplayName", resourceCulture);
            }
        }
        
        public static string NoValidRegionForPulseErrorMessage {
            get {
                return ResourceManager.GetString("NoValidRegionForPulseErrorMessage", resourceCulture);
            }
        }
        
        public static string NumberOfChannelStepsDescription {
            get {
                return ResourceManager.GetString("NumberOfChannelStepsDescription", resourceCulture);
            }
        }
        
        public static string NumberOfChannelStepsDisplayName {
            get {
                return ResourceManager.GetString("NumberOfChannelStepsDisplayName", resourceCulture);
            }
        }
        
        public static string NumberOfStageStepsDescription {
            get {
                return ResourceManager.GetString("NumberOfStageStepsDescription", resourceCulture);
            }
        }
        
        public static string NumberOfStageStepsDisplayName {
            get {
                return ResourceManager.GetString("NumberOfStageStepsDisplayName", resourceCulture);
            }
        }
        
        public static string NumberOfTimePointsDescription {
            get {
                return ResourceManager.GetString("NumberOfTimePointsDescription", resourceCulture);
            }
        }
        
        public static string NumberOfTimePointsDisplayName {
            get {
                return ResourceManager.GetString("NumberOfTimePointsDisplayName", resourceCulture);
            }
        }
        
        public static string NumberOfZStepsDescription {
            get {
                return ResourceManager.GetString("NumberOfZStepsDescription", resourceCulture);
            }
        }
        
        public static string NumberOfZStepsDisplayName {
            get {
                return ResourceManager.GetString("NumberOfZStepsDisplayName", resourceCulture);
            }
        }
        
        public static string PerChannelCameraParameters {
            get {
                return ResourceManager.GetString("PerChannelCameraParameters", resourceCulture);
            }
        }
        
        public static string PerChannelCameraParametersDescription {
            get {
                return ResourceManager.GetString("PerChannelCameraParametersDescription", resourceCulture);
            }
        }
        
        public static string ProtocolSeriesIsUsedDescription {
            get {
                return ResourceManager.GetString("ProtocolSeriesIsUsedDescription", resourceCulture);
            }
        }
        
        public static string ProtocolSeriesIsUsedDisplayName {
            get {
                return ResourceManager.GetString("ProtocolSeriesIsUsedDisplayName", resourceCulture);
            }
        }
        
        public static string ProtocolSeriesNumberOfStepDisplayName {
            get {
                return ResourceManager.GetString("ProtocolSeriesNumberOfStepDisplayName", resourceCulture);
            }
        }
        
        public static string ProtocolSeriesNumberOfStepsDescription {
            get {
                return ResourceManager.GetString("ProtocolSeriesNumberOfStepsDescription", resourceCulture);
            }
        }
        
        public static string ScratchFolderName {
            get {
                return ResourceManager.GetString("ScratchFolderName", resourceCulture);
            }
        }
        
        public static string SecondsUntilNextAcquisitionDescription {
            get {
                return ResourceManager.GetString("SecondsUntilNextAcquisitionDescription", resourceCulture);
            }
        }
        
        public static string SecondsUntilNextAcquisitionDisplayName {
            get {
                return ResourceManager.GetString("SecondsUntilNextAcquisitionDisplayName", resourceCulture);
            }
        }
        
        public static string SerializeMovesDescription {
            get {
                return ResourceManager.GetString("SerializeMovesDescription", resourceCulture);
            }
        }
        
        public static string SerializeMovesDisplayName {
            get {
                return ResourceManager.GetString("SerializeMovesDisplayName", resourceCulture);
            }
        }
        
        public static string SetStagePositionFocusDescription {
            get {
                return ResourceManager.GetString("SetStagePositionFocusDescription", resourceCulture);
            }
        }
        
        public static string SetStagePositionFocusDisplayName {
            get {
                return ResourceManager.GetString("SetStagePositionFocusDisplayName", resourceCulture);
            }
        }
        
        public static string SnapFunctionName {
            get {
                return ResourceManager.GetString("SnapFunctionName", resourceCulture);
            }
        }
        
        public static string StagePositionFocusStabilizerOffsetDescription {
            get {
                return ResourceManager.GetString("StagePositionFocusStabilizerOffsetDescription", resourceCulture);
            }
        }
        
        public static string StagePositionFocusStabilizerOffsetDisplayName {
            get {
                return ResourceManager.GetString("StagePositionFocusStabilizerOffsetDisplayName", resourceCulture);
            }
        }
        
        public static string StagePositionLabelDescription {
            get {
                return ResourceManager.GetString("StagePositionLabelDescription", resourceCulture);
            }
        }
        
        public static string StagePositionLabelDisplayName {
            get {
                return ResourceManager.GetString("StagePositionLabelDisplayName", resourceCulture);
            }
        }
        
        public static string StagePositionsDescription {
            get {
                return ResourceManager.GetString("StagePositionsDescription", resourceCulture);
            }
        }
        
        public static string StagePositionsDisplayName {
            get {
                return ResourceManager.GetString("StagePositionsDisplayName", resourceCulture);
            }
        }
        
        public static string StatusDescription {
            get {
                return ResourceManager.GetString("StatusDescription", resourceCulture);
            }
        }
        
        public static string StatusDisplayName {
            get {
                return ResourceManager.GetString("StatusDisplayName", resourceCulture);
            }
        }
        
        public static string TimeSegmentsDescription {
            get {
                return ResourceManager.GetString("TimeSegmentsDescription", resourceCulture);
            }
        }
        
        public static string TimeSegmentsDisplayName {
            get {
                return ResourceManager.GetString("TimeSegmentsDisplayName", resourceCulture);
            }
        }
        
        public static string TravelOffsetDescription {
            get {
                return ResourceManager.GetString("TravelOffsetDescription", resourceCulture);
            }
        }
        
        public static string TravelOffsetDisplayName {
            get {
                return ResourceManager.GetString("TravelOffsetDisplayName", resourceCulture);
            }
        }
        
        public static string TravelOffsetZMotorDescription {
            get {
                return ResourceManager.GetString("TravelOffsetZMotorDescription", resourceCulture);
            }
        }
        
        public static string TravelOffsetZMotorDisplayName {
            get {
                return ResourceManager.GetString("TravelOffsetZMotorDisplayName", resourceCulture);
            }
        }
        
        public static string WaveLengthDescription {
            get {
                return ResourceManager.GetString("WaveLengthDescription", resourceCulture);
            }
        }
        
        public static string WavelengthDisplayName {
            get {
                return ResourceManager.GetString("WavelengthDisplayName", resourceCulture);
            }
        }
        
        public static string XPositionDescription {
            get {
                return ResourceManager.GetString("XPositionDescription", resourceCulture);
            }
        }
        
        public static string XPositionDisplayName {
            get {
                return ResourceManager.GetString("XPositionDisplayName", resourceCulture);
            }
        }
        
        public static string XSelectedDeviceNameDescription {
            get {
                return ResourceManager.GetString("XSelectedDeviceNameDescription", resourceCulture);
            }
        }
        
        public static string XSelectedDeviceNameDisplayName {
            get {
                return ResourceManager.GetString("XSelectedDeviceNameDisplayName", resourceCulture);
            }
        }
        
        public static string YPositionDescription {
            get {
                return ResourceManager.GetString("YPositionDescription", resourceCulture);
            }
        }
        
        public static string YPositionDisplayName {
            get {
                return ResourceManager.GetString("YPositionDisplayName", resourceCulture);
            }
        }
        
        public static string YSelectedDeviceNameDescription {
            get {
                return ResourceManager.GetString("YSelectedDeviceNameDescription", resourceCulture);
            }
        }
        
        public static string YSelectedDeviceNameDisplayName {
            get {
                return ResourceManager.GetString("YSelectedDeviceNameDisplayName", resourceCulture);
            }
        }
        
        public static string Z1SelectedDeviceNameDescription {
            get {
                return ResourceManager.GetString("Z1SelectedDeviceNameDescription", resourceCulture);
            }
        }
        
        public static string Z1SelectedDeviceNameDisplayName {
            get {
                return ResourceManager.GetString("Z1SelectedDeviceNameDisplayName", resourceCulture);
            }
        }
        
        public static string Z2PositionDescription {
            get {
                return ResourceManager.GetString("Z2PositionDescription", resourceCulture);
            }
        }
        
        public static string Z2PositionDisplayName {
            get {
                return ResourceManager.GetString("Z2PositionDisplayName", resourceCulture);
            }
        }
        
        public static string Z2SelectedDeviceNameDescription {
            get {
                return ResourceManager.GetString("Z2SelectedDeviceNameDescription", resourceCulture);
            }
        }
        
        public static string Z2SelectedDeviceNameDisplayName {
            get {
                return ResourceManager.GetString("Z2SelectedDeviceNameDisplayName", resourceCulture);
            }
        }
        
        public static string ZNestedWithinChannelDescription {
            get {
                return ResourceManager.GetString("ZNestedWithinChannelDescription", resourceCulture);
            }
        }
        
        public static string ZNestedWithinChannelDisplayName {
            get {
                return ResourceManager.GetString("ZNestedWithinChannelDisplayName", resourceCulture);
            }
        }
        
        public static string ZOffsetDescription {
            get {
                return ResourceManager.GetString("ZOffsetDescription", resourceCulture);
            }
        }
        
        public static string ZOffsetDisplayName {
            get {
                return ResourceManager.GetString("ZOffsetDisplayName", resourceCulture);
            }
        }
        
        public static string ZPositionDescription {
            get {
                return ResourceManager.GetString("ZPositionDescription", resourceCulture);
            }
        }
        
        public static string ZPositionDisplayName {
            get {
                return ResourceManager.GetString("ZPositionDisplayName", resourceCulture);
            }
        }
        
        public static string ZRangeDescription {
            get {
                return ResourceManager.GetString("ZRangeDescription", resourceCulture);
            }
        }
        
        public static string ZRangeDisplayName {
            get {
                return ResourceManager.GetString("ZRangeDisplayName", resourceCulture);
            }
        }
        
        public static string ZSeriesDescription {
            get {
                return ResourceManager.GetString("ZSeriesDescription", resourceCulture);
            }
        }
        
        public static string ZSeriesDisplayName {
            get {
                return ResourceManager.GetString("ZSeriesDisplayName", resourceCulture);
            }
        }
        
        public static string ZSeriesZMotorDescription {
            get {
                return ResourceManager.GetString("ZSeriesZMotorDescription", resourceCulture);
            }
        }
        
        public static string ZSeriesZMotorDisplayName {
            get {
                return ResourceManager.GetString("ZSeriesZMotorDisplayName", resourceCulture);
            }
        }
        
        public static string ZStepSizeDescription {
            get {
                return ResourceManager.GetString("ZStepSizeDescription", resourceCulture);
            }
        }
        
        public static string ZStepSizeDisplayName {
            get {
                return ResourceManager.GetString("ZStepSizeDisplayName", resourceCulture);
            }
        }
    }
}

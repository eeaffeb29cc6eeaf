/*
 * Gives each DMS parameter name a DeviceParameterId, so parameter access named in DMS terms
 * reaches the device layer directly. The ids fall into one-shot range and memorized-data
 * parameters, continuous offset, state and status parameters, and general autofocus switches. Each
 * member is a compile-time const.
 */
using BelleRo.DeviceWrapper;

namespace BelleRo.Hardware
{
    /// <summary>
    /// DMS component parameter constants, by their DMS names, as the device parameter ids they are.
    /// </summary>
    internal static class DmsParameterConstants
    {
        /// <summary>
        /// The DMS name and the id share no words here; this member is the one mapping to
        /// OriginOffsetFromRefPoint.
        /// </summary>
        public const DeviceParameterId KCpInputLineReferenceMtr = DeviceParameterId.OriginOffsetFromRefPoint;
        public const DeviceParameterId KCpAutofocusSingleStepRangeMtr = DeviceParameterId.AutofocusOneShotRange;
        /// <summary>
        /// Min and max go with the one-shot range above but map to ids separate from the range
        /// itself.
        /// </summary>
        public const DeviceParameterId KCpAutofocusSingleStepMinMtr = DeviceParameterId.AutofocusOneShotRangeMin;
        public const DeviceParameterId KCpAutofocusSingleStepMaxMtr = DeviceParameterId.AutofocusOneShotRangeMax;
        public const DeviceParameterId KCpAutofocusMemorizedDataIdMtr = DeviceParameterId.AutofocusOneShotMemorizedDataId;
        public const DeviceParameterId KCpAutofocusMemorizedDataOkMtr = DeviceParameterId.AutofocusOneShotIsMemorizedDataValid;
        public const DeviceParameterId KCpAutofocusMemorizedDataMtr = DeviceParameterId.AutofocusOneShotMemorizedData;
        public const DeviceParameterId KCpAutofocusContinuousStateMtr = DeviceParameterId.AutofocusContinuousIsOn;
        public const DeviceParameterId KCpAutofocusContinuousOffsetMtr = DeviceParameterId.AutofocusContinuousOffset;
        /// <summary>
        /// Despite its DMS name, this maps to the continuous offset unit string, not to a numeric
        /// value.
        /// </summary>
        public const DeviceParameterId KCpAutofocusOffsetResolutionMtr = DeviceParameterId.AutofocusContinuousOffsetUnitString;
        public const DeviceParameterId KCpAutofocusContinuousMemorizedOffsetMtr = DeviceParameterId.AutofocusContinuousOffsetMemory;
        public const DeviceParameterId KCpAutofocusContinuousMemorizedDataOkMtr = DeviceParameterId.AutofocusContinuousOffsetIsMemorized;
        public const DeviceParameterId KCpAutofocusContinuousOffsetMinimumMtr = DeviceParameterId.AutofocusContinuousOffsetMin;
        public const DeviceParameterId KCpAutofocusContinuousOffsetMaximumMtr = DeviceParameterId.AutofocusContinuousOffsetMax;
        public const DeviceParameterId KCpAutofocusContinuousFrequencyMtr = DeviceParameterId.AutofocusContinuousFrequencyInSeconds;
        public const DeviceParameterId KCpAutofocusContinuousInitialScanningMtr = DeviceParameterId.AutofocusContinuousIsSearching;
        /// <summary>
        /// The status comes in two forms: the Mtr-suffixed constant maps to the enum id, and the
        /// next one maps to the string id.
        /// </summary>
        public const DeviceParameterId KCpAutofocusContinuousStatusMtr = DeviceParameterId.AutofocusContinuousStatusEnum;
        public const DeviceParameterId KCpAutofocusContinuousStatus = DeviceParameterId.AutofocusContinuousStatusString;
        public const DeviceParameterId KCpAutofocusBeepEnable = DeviceParameterId.AutofocusStatusBeepEnable;
        public const DeviceParameterId KCpAutofocusHardwareEnable = DeviceParameterId.AutofocusHardwareEnable;
        /// <summary>
        /// Maps to ZallevelMetalHalideDeviceInterface; the DMS name and the id share no words.
        /// </summary>
        public const DeviceParameterId KCpCommandFocus410ZLens = DeviceParameterId.ZallevelMetalHalideDeviceInterface;
    }
}

/*
 * Gives each DMS function name a DeviceFunctionId, so code written against DMS names calls the
 * device layer directly. Each member is a const, so its value is compiled into every use and
 * nothing is looked up at run time.
 */
using BelleRo.DeviceWrapper;

namespace BelleRo.Hardware
{
    /// <summary>
    /// DMS component function constants, by their DMS names, as the device function ids they are.
    /// </summary>
    internal static class DmsFunctionConstants
    {
        public const DeviceFunctionId KCfAutofocusSingleStepExecute = DeviceFunctionId.AutofocusOneShot;
        /// <summary>
        /// The save, remove and load constants map to the one-shot memorize, remove-memorized-data
        /// and to-memorized-data functions, so memorized data here belongs to one-shot autofocus.
        /// </summary>
        public const DeviceFunctionId KCfAutofocusMemorizedDataSave = DeviceFunctionId.AutofocusOneShotMemorizeData;
        public const DeviceFunctionId KCfAutofocusMemorizedDataRemove = DeviceFunctionId.AutofocusOneShotRemoveMemorizedData;
        public const DeviceFunctionId KCfAutofocusMemorizedDataLoad = DeviceFunctionId.AutofocusOneShotToMemorizedData;
        public const DeviceFunctionId KCfAutofocusContinuousStart = DeviceFunctionId.AutofocusContinuousOn;
        public const DeviceFunctionId KCfAutofocusContinuousStop = DeviceFunctionId.AutofocusContinuousOff;
        /// <summary>
        /// The DMS name and the id differ here; search by AutofocusContinuousGoToOffsetMemory when
        /// tracing device calls.
        /// </summary>
        public const DeviceFunctionId KCfZallevelMtrAutofocusContinuousGoToMemorizedOffset = DeviceFunctionId.AutofocusContinuousGoToOffsetMemory;
        public const DeviceFunctionId KCfAutofocusContinuousPreparationSetup = DeviceFunctionId.AutofocusContinuousInitializeOffset;
        public const DeviceFunctionId KCfAutofocusContinuousMemorize = DeviceFunctionId.AutofocusContinuousMemorizeOffset;
        public const DeviceFunctionId KCfZallevelMtrAutofocusContinuousFocusChange = DeviceFunctionId.AutofocusContinuousFindOffset;
        public const DeviceFunctionId KCfAutofocusContinuousSetOriginToCurrentPositionAndUpdateReferencePoint = DeviceFunctionId.InitializeOriginAndReferencePoint;
    }
}

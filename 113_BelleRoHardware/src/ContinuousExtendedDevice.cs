/*
 * Extends a continuous device with user travel limits, origin handling and a set of autofocus
 * parameters and functions published through the device's parameter suite. When parameters are
 * built, the base set is created first, then this class adds the user-limit entries and any
 * optional autofocus entries and functions the component reports as available, and finally sets
 * the origin to the current position and updates the reference point. The user-limit getters, the
 * origin setter and the availability checks run their device work through the synchronization
 * context's Send, so the work runs on that context and the caller waits for it. SetWrapper must
 * have supplied a non-null device before those members run, because they dereference the extended
 * wrapper.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

using BelleRo.DeviceWrapper;
using BelleRo.Globals;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
 
namespace BelleRo.Hardware
{

    /// <summary>
    /// Device whose parameter suite gains user limits, an origin entry and autofocus controls, all
    /// read through a second, extended wrapper obtained from the same component object that the
    /// base class wraps.
    /// </summary>
    internal class ContinuousExtendedDevice : ContinuousBasicDevice
    {
        #region Construction

        /// <summary>
        /// Instantiates a new instance
        /// </summary>
        public ContinuousExtendedDevice(SynchronizationContext context, DmsSession dmsSession, string name, int componentID)
            : base(context, dmsSession, name, componentID)
        {
        }

        #endregion  Construction
        
        /// <summary>
        /// Initializes the wrapper used by the base class to access the device
        /// </summary>
        protected override void SetWrapper(SyledorComponentClass device)
        {
            // The base wrapper is set first so that the base class and the extended wrapper always
            // refer to the same component object.
            base.SetWrapper(device);
            if (device != null)
            {
                _extendedWrapper = device.ToContinuousExtended();
            }
            else 
            { 
                // A null device means the device is being detached, so the extended wrapper
                // created for the previous device is disposed here.
                if (_extendedWrapper != null)
                {
                    _extendedWrapper.Dispose();
                }
                // After this, the limit getters and SetOriginToCurrentPosition would dereference a
                // null wrapper inside Send, so they must not be called until a device is set
                // again.
                _extendedWrapper = null;
            }
        }

        /// <summary>
        /// Creates a map of all known parameters
        /// </summary>
        protected override void CreateParameters()
        {
            // The base parameters are built before any extended ones are added to the same
            // collection.
            base.CreateParameters();

            // The base class can leave Parameters null; then no extended entries are added, but
            // origin initialization below still runs.
            if (Parameters != null)
            {
                _PropagateExtendedParameters(Parameters);
            }

            // Runs after every entry is registered; if the device call fails with
            // DeviceWrapperFailureException, the PeripheralDeviceException it raises ends
            // CreateParameters.
            _InitializeDeviceOriginAndReferencePoint();
        }

        /// <summary>
        /// Builds the continuous extended parameter set.
        /// </summary>
        /// <param name="parameterCollection">the collection to add to</param>
        private void _PropagateExtendedParameters(DeviceParameterSuite parameterCollection)
        {
            // The three user-limit entries are added on every device, with a null setter so they
            // are read-only, and they read through the extended wrapper rather than a generic
            // parameter ID.
            parameterCollection.Add(new PeripheralDeviceParameter<double>(ContinuousExtendedDevice._minimumUserLimitName, UserStrings.ContinuousExtendedDeviceParameterMinimumUserLimitDisplayName, UserStrings.ContinuousExtendedDeviceParameterMinimumUserLimitDescription, null, _GetMinUserLimit));
            parameterCollection.Add(new PeripheralDeviceParameter<double>(ContinuousExtendedDevice._maximumUserLimitName, UserStrings.ContinuousExtendedDeviceParameterMaximumUserLimitDisplayName, UserStrings.ContinuousExtendedDeviceParameterMaximumUserLimitDescription, null, _GetMaxUserLimit));
            parameterCollection.Add(new PeripheralDeviceParameter<bool>(ContinuousExtendedDevice._userLimitEnforcedName, UserStrings.ContinuousExtendedDeviceParameterUserLimitEnforcedFlagDisplayName, UserStrings.ContinuousExtendedDeviceParameterUserLimitEnforcedFlagDescription, null, _GetUserLimitsEnforced));

            // The origin entry is read/write and is added only when the component reports the
            // parameter; if it is missing, only a device used as ZMotor treats that as an error.
            if (_IsParameterAvailable(DmsParameterConstants.KCpInputLineReferenceMtr))
            {
                parameterCollection.Add(new PeripheralDeviceParameter<double>("Origin", UserStrings.ContinuousExtendedDeviceParameterOriginDisplayName, UserStrings.ContinuousExtendedDeviceParameterOriginDescription, SetDoubleParameter, GetDoubleParameter, DmsParameterConstants.KCpInputLineReferenceMtr));	
            }
            else 
            {
                if (Usage == DeviceUsage.ZMotor)
                {
                    // The three user-limit entries have already been added when this is thrown, so
                    // the collection is left partially filled.
                    throw new PeripheralDeviceException("Continuous extended device does not have expected origin parameter: " + Name); 
                }
            }

            // On one shot autofocus
            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusSingleStepRangeMtr))
            {
                // Each optional entry follows one pattern: it is added only when the component
                // reports the ID as available, a SetXParameter delegate makes it writable, and a
                // null setter makes it read-only.
                parameterCollection.Add(new PeripheralDeviceParameter<double>("AutofocusOneShotRange", UserStrings.ContinuousExtendedDeviceParameterOneShotAutofocusRangeDisplayName, UserStrings.ContinuousExtendedDeviceParameterOneShotAutofocusRangeDescription, SetDoubleParameter, GetDoubleParameter, DmsParameterConstants.KCpAutofocusSingleStepRangeMtr));
            }
            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusSingleStepMinMtr))
            {
                parameterCollection.Add(new PeripheralDeviceParameter<double>("AutofocusOneShotRangeMin", UserStrings.ContinuousExtendedDeviceParameterOneShotAutofocusRangeMinimumDisplayName, UserStrings.ContinuousExtendedDeviceParameterOneShotAutofocusRangeMinimumDescription, null, GetDoubleParameter, DmsParameterConstants.KCpAutofocusSingleStepMinMtr));
            }
            
            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusSingleStepMaxMtr))
            {
                parameterCollection.Add(new PeripheralDeviceParameter<double>("AutofocusOneShotRangeMax", UserStrings.ContinuousExtendedDeviceParameterOneShotAutofocusRangeMaximumDisplayName, UserStrings.ContinuousExtendedDeviceParameterOneShotAutofocusRangeMaximumDescription, null, GetDoubleParameter, DmsParameterConstants.KCpAutofocusSingleStepMaxMtr));
            }

            // on Memorized One Shot Autofocus data
            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusMemorizedDataIdMtr))
            {
                parameterCollection.Add(new PeripheralDeviceParameter<int>("AutofocusOneShotMemorizedDataId", UserStrings.ContinuousExtendedDeviceParameterOneShotAutofocusMemoryIDDisplayName, UserStrings.ContinuousExtendedDeviceParameterOneShotAutofocusMemoryIDDescription, SetIntParameter, GetIntParameter, DmsParameterConstants.KCpAutofocusMemorizedDataIdMtr));
            }

            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusMemorizedDataOkMtr))
            {
                parameterCollection.Add(new PeripheralDeviceParameter<bool>("AutofocusOneShotIsMemorizedDataValid", UserStrings.ContinuousExtendedDeviceParameterIsOneShotAutofocusMemoryIDValidDisplayName, UserStrings.ContinuousExtendedDeviceParameterIsOneShotAutofocusMemoryIDValidDescription, null, GetBoolParameter, DmsParameterConstants.KCpAutofocusMemorizedDataOkMtr));
            }

            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusMemorizedDataMtr))
            {
                parameterCollection.Add(new PeripheralDeviceParameter<string>("AutofocusOneShotMemorizedData", UserStrings.ContinuousExtendedDeviceParameterOneShotAutofocusMemorizedDataDisplayName, UserStrings.ContinuousExtendedDeviceParameterOneShotAutofocusMemorizedDataDescription, SetStringParameter, GetStringParameter, DmsParameterConstants.KCpAutofocusMemorizedDataMtr));
            }

            // On Continuous Autofocus
            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusContinuousStateMtr))
            {
                // Entries built with PollWhenEnabled are the continuous on/off state, offset, both
                // status entries and hardware enable; the other entries use the constructor
                // overload without a polling mode.
                parameterCollection.Add(new PeripheralDeviceParameter<bool>("AutofocusContinuousIsOn", UserStrings.ContinuousExtendedDeviceParameterIsContinuousAutofocusOnDisplayName, UserStrings.ContinuousExtendedDeviceParameterIsContinuousAutofocusOnDescription, null, GetBoolParameter, DmsParameterConstants.KCpAutofocusContinuousStateMtr, DeviceParameterPollingMode.PollWhenEnabled));
            }
            
            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusContinuousOffsetMtr))
            {
                parameterCollection.Add(new PeripheralDeviceParameter<double>("AutofocusContinuousOffset", UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusOffsetDisplayName, UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusOffsetDescription, SetDoubleParameter, GetDoubleParameter, DmsParameterConstants.KCpAutofocusContinuousOffsetMtr, DeviceParameterPollingMode.PollWhenEnabled));
            }
            
            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusOffsetResolutionMtr))
            {
                parameterCollection.Add(new PeripheralDeviceParameter<string>("AutofocusContinuousOffsetUnitString", UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusOffsetUnitsDisplayName, UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusOffsetUnitsDescription, null, GetStringParameter, DmsParameterConstants.KCpAutofocusOffsetResolutionMtr));
            }
            
            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusContinuousMemorizedOffsetMtr))
            {
                parameterCollection.Add(new PeripheralDeviceParameter<double>("AutofocusContinuousOffsetMemory", UserStrings.ContinuousExtendedDeviceParameterMemorizedContinuousAutofocusOffsetDisplayName, UserStrings.ContinuousExtendedDeviceParameterMemorizedContinuousAutofocusOffsetDescription, null, GetDoubleParameter, DmsParameterConstants.KCpAutofocusContinuousMemorizedOffsetMtr));
            }
            
            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusContinuousMemorizedDataOkMtr))
            {
                parameterCollection.Add(new PeripheralDeviceParameter<bool>("AutofocusContinuousOffsetIsMemorized", UserStrings.ContinuousExtendedDeviceParameterIsContinuousAutofocusOffsetMemorizedDisplayName, UserStrings.ContinuousExtendedDeviceParameterIsContinuousAutofocusOffsetMemorizedDescription, null, GetBoolParameter, DmsParameterConstants.KCpAutofocusContinuousMemorizedDataOkMtr));
            }
            
            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusContinuousOffsetMinimumMtr))
            {
                parameterCollection.Add(new PeripheralDeviceParameter<double>("AutofocusContinuousOffsetMin", UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusOffsetMinimumDisplayName, UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusOffsetMinimumDescription, null, GetDoubleParameter, DmsParameterConstants.KCpAutofocusContinuousOffsetMinimumMtr));
            }
            
            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusContinuousOffsetMaximumMtr))
            {
                parameterCollection.Add(new PeripheralDeviceParameter<double>("AutofocusContinuousOffsetMax", UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusOffsetMaximumDisplayName, UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusOffsetMaximumDescription, null, GetDoubleParameter, DmsParameterConstants.KCpAutofocusContinuousOffsetMaximumMtr));
            }

            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusContinuousFrequencyMtr))
            {
                parameterCollection.Add(new PeripheralDeviceParameter<double>("AutofocusContinuousFrequencyInSeconds", UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusFrequencyInSecondsDisplayName, UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusFrequencyInSecondsDescription, SetDoubleParameter, GetDoubleParameter, DmsParameterConstants.KCpAutofocusContinuousFrequencyMtr));
            }
            
            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusContinuousInitialScanningMtr))
            {
                parameterCollection.Add(new PeripheralDeviceParameter<bool>("AutofocusContinuousIsSearching", UserStrings.ContinuousExtendedDeviceParameterIsContinuousAutofocusSearchingDisplayName, UserStrings.ContinuousExtendedDeviceParameterIsContinuousAutofocusSearchingDescription, null, GetBoolParameter, DmsParameterConstants.KCpAutofocusContinuousInitialScanningMtr));
            }
            
            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusContinuousStatusMtr))
            {
                // The enum form of the status goes through a custom getter that reads the integer
                // status and casts it, rather than the generic getters.
                parameterCollection.Add(new PeripheralDeviceParameter<FocusStabilizerContinuousStatus>("AutofocusContinuousStatusEnum", UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusStatusDisplayName, UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusStatusDescription, null, _GetAutofocusContinuousStatusEnum, DmsParameterConstants.KCpAutofocusContinuousStatusMtr, DeviceParameterPollingMode.PollWhenEnabled));
            }
            
            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusContinuousStatus))
            {
                // This string status uses a different ID from the enum status above, so a device
                // can publish both, one, or neither.
                parameterCollection.Add(new PeripheralDeviceParameter<string>("AutofocusContinuousStatusString", UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusStatusStringDisplayName, UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusStatusStringDescription, null, GetStringParameter, DmsParameterConstants.KCpAutofocusContinuousStatus, DeviceParameterPollingMode.PollWhenEnabled));
            }

            // Other
            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusBeepEnable))
            {
                parameterCollection.Add(new PeripheralDeviceParameter<bool>("AutofocusStatusBeepEnable", UserStrings.ContinuousExtendedDeviceParameterAutofocusStatusBeepEnableStateDisplayName, UserStrings.ContinuousExtendedDeviceParameterAutofocusStatusBeepEnableStateDescription, SetBoolParameter, GetBoolParameter, DmsParameterConstants.KCpAutofocusBeepEnable));
            }
            
            if (_IsParameterAvailable(DmsParameterConstants.KCpAutofocusHardwareEnable))
            {
                parameterCollection.Add(new PeripheralDeviceParameter<bool>("AutofocusHardwareEnable", UserStrings.ContinuousExtendedDeviceParameterAutofocusHardwareEnableStateDisplayName, UserStrings.ContinuousExtendedDeviceParameterAutofocusHardwareEnableStateDescription, SetBoolParameter, GetBoolParameter, DmsParameterConstants.KCpAutofocusHardwareEnable, DeviceParameterPollingMode.PollWhenEnabled));
            }

            // Functions are added as PeripheralDeviceFunction entries bound to CallFunction with
            // their function ID, and only when _IsFunctionAvailable confirms the component
            // supports them.
            if (_IsFunctionAvailable(DmsFunctionConstants.KCfAutofocusSingleStepExecute))
            {
                parameterCollection.Add(new PeripheralDeviceFunction("AutofocusOneShot", UserStrings.ContinuousExtendedDeviceParameterOneShotAutofocusDisplayName, UserStrings.ContinuousExtendedDeviceParameterOneShotAutofocusDescription, CallFunction, DmsFunctionConstants.KCfAutofocusSingleStepExecute));
            }
            if (_IsFunctionAvailable(DmsFunctionConstants.KCfAutofocusMemorizedDataSave))
            {
                parameterCollection.Add(new PeripheralDeviceFunction("AutofocusOneShotMemorizeData", UserStrings.ContinuousExtendedDeviceParameterMemorizeAutofocusDataDisplayName, UserStrings.ContinuousExtendedDeviceParameterMemorizeAutofocusDataDescription, CallFunction, DmsFunctionConstants.KCfAutofocusMemorizedDataSave));
            }
            if (_IsFunctionAvailable(DmsFunctionConstants.KCfAutofocusMemorizedDataRemove))
            {
                parameterCollection.Add(new PeripheralDeviceFunction("AutofocusOneShotRemoveMemorizedData", UserStrings.ContinuousExtendedDeviceParameterRemoveMemorizedAutofocusDataDisplayName, UserStrings.ContinuousExtendedDeviceParameterRemoveMemorizedAutofocusDataDescription, CallFunction, DmsFunctionConstants.KCfAutofocusMemorizedDataRemove));
            }
            if (_IsFunctionAvailable(DmsFunctionConstants.KCfAutofocusMemorizedDataLoad))
            {
                parameterCollection.Add(new PeripheralDeviceFunction("AutofocusOneShotToMemorizedData", UserStrings.ContinuousExtendedDeviceParameterApplyMemorizedZOffsetAndAutofocusDisplayName, UserStrings.ContinuousExtendedDeviceParameterApplyMemorizedZOffsetAndAutofocusDescription, CallFunction, DmsFunctionConstants.KCfAutofocusMemorizedDataLoad));
            }
            if (_IsFunctionAvailable(DmsFunctionConstants.KCfAutofocusContinuousStart))
            {
                parameterCollection.Add(new PeripheralDeviceFunction("AutofocusContinuousOn", UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusOnDisplayName, UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusOnDescription, CallFunction, DmsFunctionConstants.KCfAutofocusContinuousStart));
            }
            if (_IsFunctionAvailable(DmsFunctionConstants.KCfAutofocusContinuousStop))
            {
                parameterCollection.Add(new PeripheralDeviceFunction("AutofocusContinuousOff", UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusOffDisplayName, UserStrings.ContinuousExtendedDeviceParameterContinuousAutofocusOffDescription, CallFunction, DmsFunctionConstants.KCfAutofocusContinuousStop));
            }
            if (_IsFunctionAvailable(DmsFunctionConstants.KCfZallevelMtrAutofocusContinuousGoToMemorizedOffset))
            {
                parameterCollection.Add(new PeripheralDeviceFunction("AutofocusContinuousGoToOffsetMemory", UserStrings.ContinuousExtendedDeviceParameterApplyOffsetMemoryDisplayName, UserStrings.ContinuousExtendedDeviceParameterApplyOffsetMemoryDescription, CallFunction, DmsFunctionConstants.KCfZallevelMtrAutofocusContinuousGoToMemorizedOffset));
            }
            if (_IsFunctionAvailable(DmsFunctionConstants.KCfAutofocusContinuousPreparationSetup))
            {
                parameterCollection.Add(new PeripheralDeviceFunction("AutofocusContinuousInitializeOffset", UserStrings.ContinuousExtendedDeviceParameterInitializeContinuousAutofocusOffsetDisplayName, UserStrings.ContinuousExtendedDeviceParameterInitializeContinuousAutofocusOffsetDescription, CallFunction, DmsFunctionConstants.KCfAutofocusContinuousPreparationSetup));
            }
            if (_IsFunctionAvailable(DmsFunctionConstants.KCfAutofocusContinuousMemorize))
            {
                parameterCollection.Add(new PeripheralDeviceFunction("AutofocusContinuousMemorizeOffset", UserStrings.ContinuousExtendedDeviceParameterMemorizeContinuousAutofocusOffsetDisplayName, UserStrings.ContinuousExtendedDeviceParameterMemorizeContinuousAutofocusOffsetDescription, CallFunction, DmsFunctionConstants.KCfAutofocusContinuousMemorize));
            }
            if (_IsFunctionAvailable(DmsFunctionConstants.KCfZallevelMtrAutofocusContinuousFocusChange))
            {
                parameterCollection.Add(new PeripheralDeviceFunction("AutofocusContinuousFindOffset", UserStrings.ContinuousExtendedDeviceParameterFindContinuousAutofocusOffsetDisplayName, UserStrings.ContinuousExtendedDeviceParameterFindContinuousAutofocusOffsetDescription, CallFunction, DmsFunctionConstants.KCfZallevelMtrAutofocusContinuousFocusChange));
            }

            // The holder wraps the component's command parameter as an IntPtr-typed entry under
            // the given name; when Create returns null, no entry is added and building continues.
            DeviceParentParameterHolder holder = DeviceParentParameterHolder.Create(SyledorComponent,
                                                                                    DmsParameterConstants.KCpCommandFocus410ZLens,
                                                                                    typeof(IntPtr),
                                                                                    "ZallevelMetalHalideDeviceInterface",
                                                                                    true);

            if (holder != null)
            {
                parameterCollection.Add(holder.DeviceParameter);
            }
        }

        /// <summary>
        /// The method must keep the DeviceParameterId-taking delegate signature required by
        /// PeripheralDeviceParameter, so it cannot become the property this analyzer rule suggests.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        private double _GetMinUserLimit(DeviceParameterId unusedId)
        {
            // The wrapper returns both limits in one call, so a throwaway maximum is also read and
            // only the minimum is returned.
            double minUserLimit = 0.0;
            // Checked before the try block, so a missing device is reported by CheckDeviceExists
            // itself and is not wrapped by the catch below.
            CheckDeviceExists();
            try
            {
                double maxUserLimit = 0.0;
                // Send runs the delegate synchronously on the context, passing this as the state;
                // the captured local written by ref is therefore set by the time Send returns.
                _context.Send(delegate(object obj)
                {
                    ((ContinuousExtendedDevice)obj)._extendedWrapper.GetUserLimits(ref minUserLimit, ref maxUserLimit);
                }, this);
            }
            catch (System.Runtime.InteropServices.ExternalException ex)
            {
                // Only ExternalException is caught; it is reported as a critical error and
                // rethrown as a PeripheralDeviceException carrying the device name and the
                // original exception.
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.CriticalErrorDetected);
                throw new PeripheralDeviceException("Failed to get the value for the ContinuousExtendedDevice", Name, ex);
            }
            return minUserLimit;
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        private double _GetMaxUserLimit(DeviceParameterId unusedId)
        {
            // Mirror of _GetMinUserLimit: the same combined call is made and only the maximum is
            // kept.
            double maxUserLimit = 0.0;
            CheckDeviceExists();
            try
            {
                // Throwaway minimum needed only because GetUserLimits fills both values.
                double minUserLimit = 0.0;
                _context.Send(delegate(object obj)
                {
                    ((ContinuousExtendedDevice)obj)._extendedWrapper.GetUserLimits(ref minUserLimit, ref maxUserLimit);
                }, this);
            }
            catch (System.Runtime.InteropServices.ExternalException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.CriticalErrorDetected);
                throw new PeripheralDeviceException("Failed to get the value for the ContinuousExtendedDevice", Name, ex);
            }
            return maxUserLimit;
        }

        /// <summary>
        /// Unlike the limit getters, this does not call CheckDeviceExists and catches nothing, so
        /// any failure reaches the caller unwrapped.
        /// </summary>
        private bool _GetUserLimitsEnforced(DeviceParameterId unusedId)
        {
            bool isEnforced = false;
            _context.Send(delegate(object obj)
            {
                // Any exceptions will be caught by the _context.Send() method and rethrown here.
                isEnforced = ((ContinuousExtendedDevice)obj)._extendedWrapper.GetUserLimitsEnforced();
            }, this);
            return isEnforced;
        }

        /// <summary>
        /// Public entry point; only DeviceWrapperFailureException is reported as critical and
        /// wrapped, and other exception types propagate unchanged.
        /// </summary>
        public void SetOriginToCurrentPosition()
        {
            try
            {
                _context.Send(delegate(object obj)
                {
                    // Any exceptions will be caught by the _context.Send() method and rethrown here.
                    ((ContinuousExtendedDevice)obj)._extendedWrapper.SetOriginToCurrentPosition();
                }, this);
            }
            catch (DeviceWrapperFailureException e)
            {
                ExceptionReporter.Reporter.HandleException(e,
                    ExceptionStatus.CriticalErrorDetected);
                throw new PeripheralDeviceException("Failed to set the device origin to current position", Name, e);
            }
        }

        /// <summary>
        /// Query failures are treated as "not available": they are reported as a non-critical error
        /// and the parameter is omitted, so building the suite continues.
        /// </summary>
        private bool _IsParameterAvailable(DeviceParameterId parameterId) 
        {
            bool isSupported = false;
            try
            {
                _context.Send(delegate(object obj)
                {
                    // Any exceptions will be caught by the _context.Send() method and rethrown here.
                    isSupported = (((ContinuousExtendedDevice)obj).SyledorComponent.IsParameterAvailable(parameterId));
                }, this);
            }
            catch (DeviceWrapperFailureException e)
            {
                ExceptionReporter.Reporter.HandleException(e,
                    ExceptionStatus.ErrorDetected);
                // Makes the fallback explicit even though the catch could only be reached before
                // the delegate assigned a result.
                isSupported = false;
            }

            return isSupported;
        }

        /// <summary>
        /// The parameterId argument is ignored and a fixed status ID is always read; the integer is
        /// cast to the enum without range checking, so an unexpected device value becomes an
        /// undefined enum value.
        /// </summary>
        private FocusStabilizerContinuousStatus _GetAutofocusContinuousStatusEnum(DeviceParameterId parameterId)
        {
            return ((FocusStabilizerContinuousStatus)GetIntParameter(DmsParameterConstants.KCpAutofocusContinuousStatusMtr));
        }

        /// <summary>
        /// Same rule as _IsParameterAvailable, applied to function IDs: a failed query is reported
        /// as a non-critical error and the function is not published.
        /// </summary>
        private bool _IsFunctionAvailable(DeviceFunctionId functionId)
        {
            bool isSupported = false;
            try
            {
                _context.Send(delegate(object obj)
                {
                    // Any exceptions will be caught by the _context.Send() method and rethrown here.
                    isSupported = (((ContinuousExtendedDevice)obj).SyledorComponent.IsFunctionAvailable(functionId));
                }, this);
            }
            catch (DeviceWrapperFailureException e)
            {
                ExceptionReporter.Reporter.HandleException(e,
                    ExceptionStatus.ErrorDetected);
                isSupported = false;
            }

            return isSupported;
        }

        /// <summary>
        /// Called at the end of every CreateParameters run; unlike the optional functions above,
        /// this call is not guarded by an availability check.
        /// </summary>
        private void _InitializeDeviceOriginAndReferencePoint()
        {
            try
            {
                // Only DeviceWrapperFailureException from this call is caught; it is reported as
                // critical and rethrown as PeripheralDeviceException, failing CreateParameters.
                CallFunction(DmsFunctionConstants.KCfAutofocusContinuousSetOriginToCurrentPositionAndUpdateReferencePoint);
            }
            catch (DeviceWrapperFailureException e)
            {
                ExceptionReporter.Reporter.HandleException(e,
                    ExceptionStatus.CriticalErrorDetected);
                throw new PeripheralDeviceException("Failed to initialize the device origin and reference point", Name, e);
            }
        }
        
        /// <summary>
        /// Keys under which the user-limit entries are registered in the parameter suite; callers
        /// look them up by these strings.
        /// </summary>
        private const string _maximumUserLimitName = "maximumUserLimit";
        private const string _minimumUserLimitName = "minimumUserLimit";
        private const string _userLimitEnforcedName = "userLimitEnforced";
        /// <summary>
        /// Extended view of the current component, created in SetWrapper and disposed there when
        /// the device is cleared; every member that reads through it depends on it being non-null.
        /// </summary>
        private SyledorCmpContinuousExtendedClass _extendedWrapper;
    }
}

namespace BelleRo.Acquisition
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading;
    using BelleRo.ErrorHandling;
    using BelleRo.Globals;
    using BelleRo.Hardware;
    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Core;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// <para>
    /// The <see cref="FocusStabilizerRunner" /> encapsulates the behavior of acquisition. 
    /// This class provides an abstraction for the configuration of settings, 
    /// and execution of methods for a variety of focus stabilization related processes.
    /// </para>
    /// <para>
    /// One-shot, which uses autofocus on a single point to correct unexpected 
    /// deviation of objects from the focal plane.
    /// </para>
    /// <para>
    /// Continuous mode, where the focus follows the stage Z position.
    /// </para>
    /// <para>
    /// Memorized position, which is the focus setting that can be 
    /// saved to a site, and returned to.
    /// </para>
    /// <para>
    /// One-shot offset, which is the difference between the current Z position
    /// and the focused Z position.
    /// </para>
    /// <para>
    /// Memorized positions and one-shot offsets are respectively held in 
    /// the <see cref="FocusStabilizerRunner.FocusStabilizerSetting.MemorizedPosition"/>
    /// and the <see cref="FocusStabilizerRunner.FocusStabilizerSetting.OneShotOffset"/>
    /// parameter.
    /// </para>
    /// <para>
    /// <see cref="FocusStabilizerRunner" /> reads the device parameters that represent the states
    /// of the focus stabilizer settings, and represents those device states using 
    /// parameters and events. Clients are notified through events and parameter 
    /// changes when relevant attributes of the focus stabilizer settings change.
    /// </para>
    /// <para>
    /// Additional and convenience functionality is exported at the top level, outside 
    /// the <see cref="FocusStabilizerRunner.FocusStabilizerSetting" /> heirarchy, 
    /// as well, providing easier acccess:
    /// </para>
    /// <para>
    /// The <see cref="FocusStabilizerRunner.RunOneShotSynchronous" /> or
    /// <see cref="FocusStabilizerRunner.RunOneShotAsynchronous" /> methods let the client ask for a one-shot calculation to be performed.
    /// The progress is given by the <see cref="FocusStabilizerRunner.Status" /> parameter.
    /// </para>
    /// <para>
    /// The <see cref="FocusStabilizerRunner.CalculateMemorizedPositionSynchronous" /> or
    /// <see cref="FocusStabilizerRunner.CalculateMemorizedPositionAsynchronous" /> allows the client to calculate a memorized position,
    /// while <see cref="FocusStabilizerRunner.GoToMemorizedPositionSynchronous" /> or 
    /// <see cref="FocusStabilizerRunner.GoToMemorizedPositionAsynchronous" /> methods will move the focuser to the saved memorized position.
    /// </para>
    /// <para>
    /// The <see cref="FocusStabilizerRunner.CalculateOneShotOffsetSynchronous"/> or
    /// <see cref="FocusStabilizerRunner.CalculateOneShotOffsetAsynchronous"/> method will calculate the delta offset between the current Z position
    /// and the focused Z position.   Once this is quantified, this delta offset can be set on another
    /// individual site, or, if the plate is punctual, on all of the sites of the plate.
    /// </para>
    /// <para>
    /// Finally, there are methods (<see cref="FocusStabilizerRunner.EnableContinuousSynchronous" /> and  
    /// <see cref="FocusStabilizerRunner.EnableContinuousAsynchronous" />) to enable the continuous mode of autofocus; as long as this mode is active, 
    /// the Z motor position cannot be modified.
    /// </para>
    /// <para>
    /// In order to safely manage the focus, it is hence necessary to encapuslate these commands between
    /// a call to <see cref="FocusStabilizerRunner.EnableContinuousAsynchronous" /> or 
    /// <see cref="FocusStabilizerRunner.EnableContinuousSynchronous" /> with <c>true</c>
    /// to start continuous focus followed by some amount of actions on the machine, 
    /// followed by a call to the same methods with <c>false</c> to stop continuous focus.
    /// </para>
    /// <para>
    /// Alternatively, the <see cref="FocusStabilizerRunner.FindContinuousFocusOffsetAsynchronous"/> or
    /// <see cref="FocusStabilizerRunner.FindContinuousFocusOffsetSynchronous"/>
    /// finds the offset between the current focus value and the current calculated continuous focus value.
    /// </para>
    /// <para>
    /// The outer event <see cref="FocusStabilizerRunner.StatusChanged" /> indicates a change to
    /// the Focus Status, allowing the host application to perform any required operations, to
    /// handle the individual focus status steps as they run.
    /// </para>
    /// <para>
    /// The outer event <see cref="FocusStabilizerRunner.CalculateMemorizedPositionCompleted" />
    /// allows the client to set the memorized position once it has been calculated.
    /// </para>
    /// <para>
    /// The outer event <see cref="FocusStabilizerRunner.CalculateOneShotOffsetCompleted" />
    /// allows the client to perform any required actions when the one shot offset has been calculated.
    /// </para>
    /// <para>
    /// The outer event <see cref="FocusStabilizerRunner.FindContinuousFocusOffsetCompleted"/>
    /// allows the client to perform any required actions when the continuous focus offset has been calculated.
    /// </para>
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class FocusStabilizerRunner : ParameterSuite, IFocusStabilizerRunner, IFocusStabilizerRunnerAcquisition
    {
        private const string FocusStabilizerID = "FocusStabilizer";
        private const string FocusStabilizerStatusID = "FocusStabilizerStatus";
        private const string FocusStabilizerStatusTextID = "FocusStabilizerStatusText";
        private const string ContinuousFocusStabilizerIsOnID = "ContinuousFocusStabilizerIsOn";
        /// <summary>
        /// Default timeout for synchronous device reads and queue waits. Memorize and find-offset
        /// use 30000 ms instead.
        /// </summary>
        private const int _waitForDevicesTimeoutInMilliseconds = 10000;
        private const string ResourceFacilityName = "FocusStabilizerRunner";
        /// <summary>
        /// Every memorize, store, remove and go-to uses this single device slot, so only one
        /// memorized position exists at a time.
        /// </summary>
        private const int _memorizedPositionId = 1;
        private readonly BackgroundJobRunner _runOneShotJob;
        private readonly BackgroundJobRunner _calculateOneShotOffsetJob;
        private readonly BackgroundJobRunner _calculateMemorizedPositionJob;
        private readonly BackgroundJobRunner _goToMemorizedPositionJob;
        private readonly BackgroundJobRunner _findContinuousFocusOffsetJob;
        private readonly BackgroundJobRunner _startContinuousFocusJob;
        private readonly object _oneShotStatusLock;
        private string _deviceName;
        private FocusStabilizerSetting _focusStabilizerSetting;
        private readonly System.Collections.Generic.Dictionary<AcquisitionClientParameter, PropertyChangedEventHandler> _subscribedContinuousEvents;
        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper("FocusStabilizerRunner");

        /// <summary>
        /// Initializes a new instance of the <see cref="FocusStabilizerRunner" /> class
        /// </summary>
        public FocusStabilizerRunner()
            : base(FocusStabilizerID)
        {
            this._runOneShotJob = ThreadManager.CreateJobRunner("RunOneShotFocusStabilizer");
            this._calculateOneShotOffsetJob = ThreadManager.CreateJobRunner("CalculateOneShotFocusStabilizerOffset");
            this._calculateMemorizedPositionJob = ThreadManager.CreateJobRunner("CalculateMemorizedPosition");
            this._goToMemorizedPositionJob = ThreadManager.CreateJobRunner("GoToMemorizedPosition");
            this._findContinuousFocusOffsetJob = ThreadManager.CreateJobRunner("FindContinuousFocusOffset");
            this._startContinuousFocusJob = ThreadManager.CreateJobRunner("StartContinuousFocus");

            this.Status = ValueParameter<FocusStabilizerStatus>.Create(
                this,
                FocusStabilizerStatusID,
                UserStrings.FocusStabilizerStatusDisplayName,
                UserStrings.FocusStabilizerStatusDescription,
                FocusStabilizerStatus.Idle);

            this.ContinuousStatusText = ValueParameter<string>.Create(
                this,
                FocusStabilizerStatusTextID,
                UserStrings.FocusStabilizerContinuousStatusTextDisplayName,
                UserStrings.FocusStabilizerContinuousStatusTextDescription,
                string.Empty);

            this.ContinuousIsOn = ValueParameter<bool>.Create(
                this,
                ContinuousFocusStabilizerIsOnID,
                UserStrings.FocusStabilizerContinuousIsOnDisplayName,
                UserStrings.FocusStabilizerContinuousIsOnDescription,
                false);

            this.Status.UiIsVisible = false;
            this._oneShotStatusLock = new object();
            this._subscribedContinuousEvents = new System.Collections.Generic.Dictionary<AcquisitionClientParameter, PropertyChangedEventHandler>();
            AcquisitionManager.Manager.AutofocusZMotor.ClientParameterConnectionChanged += this._HandleAutofocusZMotorConnectionChanged;
            this.FocusStabilizerSetting = new FocusStabilizerSetting();
        }

        /// <summary>
        /// Asynchronous enable and disable have no completion event; a failure shows up only as a
        /// notification.
        /// </summary>
        private void _HandleStartContinuousRunnerJobCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                s_notificationHelper.Error(NotificationId.EnableFocusStabilizerContinuousFailed);
            }
        }

        private void _HandleStartContinuousRunnerJob(object sender, DoWorkEventArgs e)
        {
            object offset = this.GetContinuousOffset();
            bool on = (bool)e.Argument;
            this.DoEnableContinuous(offset, on);
        }

        /// <summary>
        /// The status returns to Idle before the result event, so handlers see the runner free. A
        /// failed or non-double result is delivered as null rather than skipped, so listeners are
        /// always told.
        /// </summary>
        private void _HandleFindContinuousFocusOffsetRunnerJobCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this._CompleteFocusStabilizer();
            double? result = null;
            if ((e.Error == null) && (e.Result is double))
            {
                result = (double)e.Result;
            }

            this._CompleteFindContinuousFocusOffset(result);
            if (e.Error != null)
            {
                s_notificationHelper.Error(NotificationId.FindContinuousFocusOffsetFailed);
            }
        }

        private void _HandleFindContinuousFocusOffsetRunnerJob(object sender, DoWorkEventArgs e)
        {
            e.Result = this._CalculateContinuousFocusOffset();
        }

        /// <summary>
        /// Outer event to allow a client to monitor the focus stabilizer's status
        /// while it runs one-shot, find focus offset, calculate memorized position, or go to memorized position.
        /// </summary>
        public event EventHandler<FocusStabilizerStatusChangedEventArgs> StatusChanged;

        /// <summary>
        /// Outer event to allow a client to retrieve the one shot offset
        /// once it is calculated after the call to <see cref="CalculateOneShotOffsetAsynchronous()" />
        /// </summary>
        public event EventHandler<FocusStabilizerCalculateOffsetCompletedEventArgs> CalculateOneShotOffsetCompleted;

        /// <summary>
        /// Outer event to allow a client to retrieve the memorized position
        /// once it is calculated after the call to <see cref="CalculateMemorizedPositionAsynchronous()" />
        /// </summary>
        public event EventHandler<FocusStabilizerCalculateMemorizedPositionCompletedEventArgs> CalculateMemorizedPositionCompleted;

        /// <summary>
        /// Outer event to allow a client to retrieve the focus offset.
        /// </summary>
        public event EventHandler<FocusStabilizerCalculateOffsetCompletedEventArgs> FindContinuousFocusOffsetCompleted;

        /// <summary>
        /// Gets the focus stabilizer setting captured by this class; changes to its continuous offset,
        /// continuous frequency and memorized position are forwarded to the device.
        /// </summary>
        public FocusStabilizerSetting FocusStabilizerSetting
        {
            get
            {
                return this._focusStabilizerSetting;
            }

            // Detaches from the old setting before storing the new one so the runner never listens
            // to two settings at once. Setting null is tolerated by both helpers.
            private set
            {
                this._UnsubscribeFromSettingEvents();
                this._focusStabilizerSetting = value;
                this._SubscribeToSettingEvents();
            }
        }

        private void _SubscribeToSettingEvents()
        {
            if (this._focusStabilizerSetting != null)
            {
                this._focusStabilizerSetting.ContinuousOffset.PropertyChanged += this._HandleContinuousOffsetPropertyChanged;
                this._focusStabilizerSetting.ContinuousFrequencyInSeconds.PropertyChanged += this._HandleContinuousFrequencyInSecondsPropertyChanged;
                this._focusStabilizerSetting.MemorizedPosition.PropertyChanged += this._HandleMemorizedPositionPropertyChanged;
            }
        }

        private void _UnsubscribeFromSettingEvents()
        {
            if (this._focusStabilizerSetting != null)
            {
                this._focusStabilizerSetting.ContinuousOffset.PropertyChanged -= this._HandleContinuousOffsetPropertyChanged;
                this._focusStabilizerSetting.ContinuousFrequencyInSeconds.PropertyChanged -= this._HandleContinuousFrequencyInSecondsPropertyChanged;
                this._focusStabilizerSetting.MemorizedPosition.PropertyChanged -= this._HandleMemorizedPositionPropertyChanged;
            }
        }

        /// <summary>
        /// Only changes to Value reach the device. Device failures are reported and raised as
        /// notifications rather than thrown into the setting's change notification.
        /// </summary>
        private void _HandleContinuousOffsetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                try
                {
                    this._SetContinuousOffset();
                }
                catch (AcquisitionFailureException acqEx)
                {
                    ExceptionReporter.Reporter.HandleException(acqEx);
                    s_notificationHelper.Error(NotificationId.StabilizerContinuousOffsetFailed);
                }
            }
        }

        private void _HandleContinuousStatusEnumClientParameterChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "Value")
            {
                this._UpdateContinuousIsOn();
            }
        }

        private void _HandleContinuousFrequencyInSecondsPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "Value")
            {
                this._SetContinuousFrequencyInSeconds();
            }
        }

        /// <summary>
        /// Fires whenever the stored position changes. An empty value clears the device slot, and
        /// data the device rejects is raised as a notification.
        /// </summary>
        private void _HandleMemorizedPositionPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "Value")
            {
                try
                {
                    this._SetMemorizedPosition();
                }
                catch (AcquisitionFailureException acqEx)
                {
                    ExceptionReporter.Reporter.HandleException(acqEx);
                    s_notificationHelper.Error(NotificationId.MemorizedContinuousOffsetFailed);
                }
            }
        }

        private void _HandleContinuousIsOnClientParameterChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "Value")
            {
                this._UpdateContinuousIsOn();
            }
        }

        private void _HandleContinuousStatusStringClientParameterChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "Value")
            {
                this._UpdateContinuousStatusString();
            }
        }

        private void _UpdateContinuousStatusString()
        {
            // Skips the update when the text parameter was hidden because the device has no status
            // string.
            if (this.ContinuousStatusText.GetIsAvailable() && this.ContinuousStatusText.GetIsModifiable())
            {
                string status = string.Empty;
                AcquisitionClientParameter statusString = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusContinuousStatusString");
                if (statusString != null)
                {
                    status = (string)statusString.Value;
                }

                this.ContinuousStatusText.SetValue(status);
            }
        }

        private void _HandleHardwareEnabledParameterChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "Value")
            {
                bool isEnabled = false;
                // The device value is re-read rather than taken from the sender, and the setting
                // is set to false if the parameter has gone.
                AcquisitionClientParameter zMotorHardwareEnableParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusHardwareEnable");
                if (zMotorHardwareEnableParameter != null)
                {
                    isEnabled = (bool)zMotorHardwareEnableParameter.Value;
                }

                this.FocusStabilizerSetting.IsHardwareEnabled.SetValue(isEnabled);
            }
        }

        /// <summary>
        /// Hides the status text as well as detaching, since after a device change the text may
        /// have no backing parameter until resubscription shows it again.
        /// </summary>
        private void _UnsubscribeFromContinuousEvents()
        {
            this.ContinuousStatusText.SetIsAvailable(false);
            this.ContinuousStatusText.SetIsVisible(false);
            foreach (var c in this._subscribedContinuousEvents)
            {
                c.Key.PropertyChanged -= c.Value;
            }

            this._subscribedContinuousEvents.Clear();
        }

        /// <summary>
        /// Each subscription is recorded with its handler so _UnsubscribeFromContinuousEvents can
        /// detach exactly those. Calling this twice without unsubscribing in between would throw
        /// from Dictionary.Add on the duplicate key.
        /// </summary>
        private void _SubscribeToContinuousEvents()
        {
            AcquisitionClientParameter statusEnumParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusContinuousStatusEnum");
            if (statusEnumParameter != null)
            {
                statusEnumParameter.PropertyChanged += this._HandleContinuousStatusEnumClientParameterChanged;
                this._subscribedContinuousEvents.Add(statusEnumParameter, this._HandleContinuousStatusEnumClientParameterChanged);
            }

            AcquisitionClientParameter statusStringParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusContinuousStatusString");
            if (statusStringParameter != null)
            {
                this.ContinuousStatusText.SetIsAvailable(true);
                this.ContinuousStatusText.SetIsVisible(true);
                statusStringParameter.PropertyChanged += this._HandleContinuousStatusStringClientParameterChanged;
                this._subscribedContinuousEvents.Add(statusStringParameter, this._HandleContinuousStatusStringClientParameterChanged);
            }
            else
            {
                this.ContinuousStatusText.SetIsAvailable(false);
                this.ContinuousStatusText.SetIsVisible(false);
            }

            AcquisitionClientParameter hardwareEnabled = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusHardwareEnable");
            if (hardwareEnabled != null)
            {
                hardwareEnabled.PropertyChanged += this._HandleHardwareEnabledParameterChanged;
                this._subscribedContinuousEvents.Add(hardwareEnabled, this._HandleHardwareEnabledParameterChanged);
            }

            AcquisitionClientParameter isOnParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusContinuousIsOn");
            if (isOnParameter != null)
            {
                isOnParameter.PropertyChanged += this._HandleContinuousIsOnClientParameterChanged;
                this._subscribedContinuousEvents.Add(isOnParameter, this._HandleContinuousIsOnClientParameterChanged);
            }
        }

        /// <summary>
        /// On a device change, handlers are detached from the old device's parameters before
        /// _deviceName switches, because the subscription dictionary holds the old parameter
        /// objects. State is refreshed before new subscriptions, so the first reading does not
        /// depend on a change event arriving.
        /// </summary>
        private void _HandleAutofocusZMotorConnectionChanged(object sender, ClientParameterConnectionChangedEventArgs args)
        {
            this._UnsubscribeFromContinuousEvents();
            this._deviceName = args.NewDeviceName;
            this._UpdateContinuousIsOn();
            this._SubscribeToContinuousEvents();
            this._UpdateContinuousStatusString();
        }

        /// <summary>
        /// Derives the on/off state from the device. The boolean "AutofocusContinuousIsOn"
        /// parameter wins when present; otherwise the status enum counts as on only when it equals
        /// On; with neither parameter, or with no device connected, the state is off.
        /// </summary>
        private void _UpdateContinuousIsOn()
        {
            bool result = false;
            AcquisitionClientParameter parameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusContinuousIsOn");
            if (parameter != null)
            {
                result = (bool)parameter.Value;
            }
            else
            {
                AcquisitionClientParameter statusEnum = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusContinuousStatusEnum");
                if (statusEnum != null)
                {
                    FocusStabilizerContinuousStatus focusStabilizerContinuousStatus = (FocusStabilizerContinuousStatus)statusEnum.Value;
                    result = focusStabilizerContinuousStatus == FocusStabilizerContinuousStatus.On;
                }
            }

            // The Z lock is applied before ContinuousIsOn is published, so any observer reacting
            // to ContinuousIsOn already sees the motors in the matching blocked or unblocked
            // state.
            this._BlockZMotorDevices(result);
            this.ContinuousIsOn.SetValue(result);
        }

        /// <summary>
        /// Same precedence as _UpdateContinuousIsOn, but it reads fresh values from the device with
        /// a 10000 ms timeout. A read failure is reported and treated as off rather than rethrown.
        /// </summary>
        private bool _GetContinuousIsOnSynchronous()
        {
            AcquisitionClientParameter parameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusContinuousIsOn");
            if (parameter != null)
            {
                try
                {
                    return (bool)parameter.SynchronousGetValue(_waitForDevicesTimeoutInMilliseconds);
                }
                catch (AcquisitionFailureException e)
                {
                    ExceptionReporter.Reporter.HandleException(e);
                    return false;
                }
            }
            else
            {
                AcquisitionClientParameter statusEnum = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusContinuousStatusEnum");
                if (statusEnum != null)
                {
                    FocusStabilizerContinuousStatus continuousStatusEnumValue;
                    try
                    {
                        continuousStatusEnumValue = (FocusStabilizerContinuousStatus)statusEnum.SynchronousGetValue(_waitForDevicesTimeoutInMilliseconds);
                    }
                    catch (AcquisitionFailureException e)
                    {
                        ExceptionReporter.Reporter.HandleException(e);
                        continuousStatusEnumValue = FocusStabilizerContinuousStatus.Off;
                    }

                    return continuousStatusEnumValue == FocusStabilizerContinuousStatus.On;
                }
            }

            return false;
        }

        private void _SetContinuousOffset()
        {
            AcquisitionClientParameter continuousOffsetClientParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusContinuousOffset");
            if (continuousOffsetClientParameter != null)
            {
                continuousOffsetClientParameter.Value = this.FocusStabilizerSetting.ContinuousOffset.GetValue();
            }
        }

        /// <summary>
        /// Accepts null as "leave the offset unchanged" and returns early; that is how the disable
        /// paths pass null. A double is written to the device, and any other type throws
        /// ArgumentException, which the AcquisitionFailureException handler in DoEnableContinuous
        /// does not catch. A string never reaches this point, since DoEnableContinuous routes
        /// strings to the memorized-position path.
        /// </summary>
        private void _SetContinuousOffset(object offset)
        {
            if (offset == null)
            {
                return;
            }

            if (offset is double)
            {
                AcquisitionClientParameter continuousOffsetClientParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusContinuousOffset");
                if (continuousOffsetClientParameter == null)
                {
                    throw new AcquisitionFailureException("Trying to set focus stabilizer continuous offset as a double, but AutofocusContinuousOffset parameter is not available");
                }

                continuousOffsetClientParameter.Value = (double)offset;
            }
            else
            {
                throw new global::System.ArgumentException("Invalid continuous offset");
            }
        }

        private void _SetContinuousFrequencyInSeconds()
        {
            AcquisitionClientParameter continuousFrequency = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusContinuousFrequencyInSeconds");
            if (continuousFrequency != null)
            {
                continuousFrequency.Value = this.FocusStabilizerSetting.ContinuousFrequencyInSeconds.GetValue();
            }
        }

        private void _SetMemorizedPosition()
        {
            string offset = this.FocusStabilizerSetting.MemorizedPosition.GetValue();
            this._SetMemorizedPosition(offset);
        }

        /// <summary>
        /// Writes a memorized-position string to the device under the fixed slot id. A null or
        /// empty string clears the slot through the remove function instead of writing. If any of
        /// the four device members is missing, this returns silently, unlike
        /// _DoGoToMemorizedPosition, which checks its own set first.
        /// </summary>
        private void _SetMemorizedPosition(string offset)
        {
            AcquisitionClientParameter idParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusOneShotMemorizedDataId");
            AcquisitionClientParameter offsetParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusOneShotMemorizedData");
            AcquisitionClientParameter isValidParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusOneShotIsMemorizedDataValid");
            AcquisitionClientAction removeOffsetFunction = AcquisitionManager.Manager.TryGetDeviceFunction(this._deviceName, "AutofocusOneShotRemoveMemorizedData");

            if (offsetParameter == null || removeOffsetFunction == null || isValidParameter == null || idParameter == null)
            {
                return;
            }

            // The slot id must be set before the data is written or removed, because both act on
            // the currently selected slot.
            idParameter.Value = _memorizedPositionId;

            if (string.IsNullOrEmpty(offset))
            {
                removeOffsetFunction.Execute();
            }
            else
            {
                offsetParameter.Value = offset;

                // After writing, the device is asked whether it accepted the data. Rejected data
                // throws, so a bad string surfaces to the caller instead of being used later by
                // go-to.
                bool isValid = (bool)isValidParameter.SynchronousGetValue(_waitForDevicesTimeoutInMilliseconds);
                if (!isValid)
                {
                    throw new AcquisitionFailureException("The memorized continuous offset data is not valid");
                }
            }
        }

        /// <summary>
        /// Gets the status of the focus stabilizer, which can indicate if the focus stabilizer is idle, running one-shot, etc.
        /// </summary>
        public ValueParameter<FocusStabilizerStatus> Status { get; private set; }

        /// <summary>
        /// Gets text that describes the current status of continuous mode.
        /// </summary>
        public ValueParameter<string> ContinuousStatusText { get; private set; }

        /// <summary>
        /// Gets a value indicating whether continuous mode is on.
        /// </summary>
        public ValueParameter<bool> ContinuousIsOn { get; private set; }

        /// <summary>
        /// Gets a value indicating if continuous focus is currently on, or off.
        /// </summary>
        public bool ContinuousIsOnSynchronous
        {
            get
            {
                return this._GetContinuousIsOnSynchronous();
            }
        }

        /// <summary>
        /// Runs one-shot to correct focus deviation. This call runs asynchronously
        /// in a different thread, allowing the caller to monitor the <see cref="Status" /> parameter
        /// and the <see cref="StatusChanged" /> event.
        /// </summary>
        public void RunOneShotAsynchronous()
        {
            // Status becomes Running even when the job is already busy and no new job starts; that
            // existing job's completion handler later resets the status to Idle.
            this._CheckAcquisitionStatus("Cannot run focus stabilizer while an acquisition is active");
            this._SetStatus(FocusStabilizerStatus.Running);
            if (!this._runOneShotJob.IsBusy)
            {
                this._runOneShotJob.BeginJob(this._HandleRunOneShotRunnerJob, this._HandleRunOneShotRunnerJobCompleted);
            }
        }

        /// <summary>
        /// Runs one-shot to correct focus deviation once. This call runs synchronously
        /// in the same thread. 
        /// </summary>
        /// <param name="offset">The offset added to the focused Z position; 0 leaves the focused position unchanged.</param>
        public void RunOneShotSynchronous(double offset)
        {
            this._CheckAcquisitionStatus("Cannot run focus stabilizer while an acquisition is active");
            this._SetStatus(FocusStabilizerStatus.Running);
            try
            {
                this.DoRunOneShot(offset);
            }
            finally
            {
                this._CompleteFocusStabilizer();
            }
        }

        /// <summary>
        /// Runs one-shot to correct focus deviation once. This call runs synchronously
        /// in the same thread. 
        /// </summary>
        /// <param name="offset">The offset added to the focused Z position; 0 leaves the focused position unchanged.</param>
        /// <returns>The resulting Z position.</returns>
        public double DoRunOneShot(double offset)
        {
            if (this.FocusStabilizerSetting == null)
            {
                throw new AcquisitionFailureException("Focus stabilizer setting is null");
            }

            if (!this.FocusStabilizerSetting.OneShotStateAccess.GetIsAvailable())
            {
                throw new AcquisitionFailureException("One shot focus stabilizer is not available");
            }

            try
            {
                // One-shot and continuous focus are not run together; continuous mode is turned
                // off first, which also unlocks Z, and it is not turned back on afterwards.
                if (this.ContinuousIsOn.GetValue())
                {
                    this.DoEnableContinuous(null, false);
                }

                AcquisitionClientParameter oneShotRangeParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusOneShotRange");
                if (oneShotRangeParameter != null)
                {
                    // The requested range is clamped to the device limits when those limits exist.
                    // For example, with min 10 and max 200, a range of 5 becomes 10 and 500
                    // becomes 200.
                    double range = this.FocusStabilizerSetting.OneShotRange.GetValue();
                    AcquisitionClientParameter rangeMinParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusOneShotRangeMin");
                    if (rangeMinParameter != null)
                    {
                        double rangeMin = (double)rangeMinParameter.Value;
                        if (range < rangeMin)
                        {
                            range = rangeMin;
                        }
                    }

                    AcquisitionClientParameter rangeMaxParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusOneShotRangeMax");
                    if (rangeMaxParameter != null)
                    {
                        double rangeMax = (double)rangeMaxParameter.Value;
                        if (range > rangeMax)
                        {
                            range = rangeMax;
                        }
                    }

                    oneShotRangeParameter.Value = range;
                    // The queue is flushed so the new range takes effect before the one-shot
                    // command runs.
                    DeviceQueueManager.PushWaitForAllPeripheralOperations();
                }

                AcquisitionClientAction oneShotParameter = AcquisitionManager.Manager.TryGetDeviceFunction(this._deviceName, "AutofocusOneShot");
                if (oneShotParameter == null)
                {
                    throw new AcquisitionFailureException("One shot parameter is null");
                }

                oneShotParameter.Execute();

                ClientParameterHolder<double> zMotorDistanceParameter = AcquisitionManager.Manager.AutofocusZMotor;
                // The Z position is read back after the one-shot so the returned value reflects
                // where focus landed. A nonzero offset moves Z further, and the returned value
                // includes that offset; for example, landing at 1200 with offset 5 returns 1205.
                double currentZPosition = (double)zMotorDistanceParameter.ClientParameter.SynchronousGetValue(_waitForDevicesTimeoutInMilliseconds);
                if (offset != 0)
                {
                    currentZPosition += offset;
                    zMotorDistanceParameter.Value = currentZPosition;
                }

                return currentZPosition;
            }
            catch (AcquisitionFailureException ex)
            {
                // The failure is reported with Continue and rethrown wrapped. The status is not
                // reset here; the caller's finally or completion handler sets Idle.
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Continue);
                throw new AcquisitionFailureException("One shot focus stabilizer failed", ex);
            }
        }

        /// <summary>
        /// Calculates the memorized position of the Z Motor. This call runs synchronously
        /// in the same thread.
        /// </summary>
        /// <returns>The memorized position, if it was available.</returns>
        public string CalculateMemorizedPositionSynchronous()
        {
            this._CheckAcquisitionStatus("Cannot calculate memorized focus stabilizer position while an acquisition is active");
            this._SetStatus(FocusStabilizerStatus.Running);
            // The completion event is raised from the finally block even when memorizing throws,
            // in which case it carries an empty string.
            string calculatedValue = string.Empty;
            try
            {
                calculatedValue = this._DoCalculateMemorizedPosition();
                return calculatedValue;
            }
            finally
            {
                this._CompleteFocusStabilizer();
                this._CompleteCalculateMemorizedPosition(calculatedValue);
            }
        }

        /// <summary>
        /// Calculates the memorized position. This call runs asynchronously in a different thread
        /// To set the value subscribe to the CalculateMemorizedPositionCompleted event.
        /// </summary>
        public void CalculateMemorizedPositionAsynchronous()
        {
            this._CheckAcquisitionStatus("Cannot calculate memorized focus stabilizer position while an acquisition is active");
            this._SetStatus(FocusStabilizerStatus.Running);
            if (!this._calculateMemorizedPositionJob.IsBusy)
            {
                this._calculateMemorizedPositionJob.BeginJob(this._HandleCalculateMemorizedPositionRunnerJob, this._HandleCalculateMemorizedPositionRunnerJobCompleted);
            }
        }

        /// <summary>
        /// Memorizes the current focus into the fixed slot and returns the device's data string.
        /// All four device members are required, and a missing one throws, unlike
        /// _SetMemorizedPosition.
        /// </summary>
        private string _DoCalculateMemorizedPosition()
        {
            AcquisitionClientParameter idParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusOneShotMemorizedDataId");
            AcquisitionClientAction memorizeAction = AcquisitionManager.Manager.TryGetDeviceFunction(this._deviceName, "AutofocusOneShotMemorizeData");
            AcquisitionClientParameter memorizedData = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusOneShotMemorizedData");
            AcquisitionClientParameter isValid = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusOneShotIsMemorizedDataValid");
            if (memorizedData == null || memorizeAction == null || isValid == null || idParameter == null)
            {
                throw new AcquisitionFailureException("Some parameters necessary for memorizing the memorized position are missing");
            }

            // Pending operations are drained first so the memorized data describes the settled
            // position rather than one still in motion.
            DeviceQueueManager.PushWaitForAllPeripheralOperations();

            idParameter.Value = _memorizedPositionId;
            memorizeAction.Execute();

            // Memorizing can take longer than ordinary device reads, so validity is awaited for
            // 30000 ms instead of the usual 10000 ms.
            const int HardcodedWaitTimeInMilliseconds = 30000;
            bool isValidValue = (bool)isValid.SynchronousGetValue(HardcodedWaitTimeInMilliseconds);
            if (!isValidValue)
            {
                throw new AcquisitionFailureException("The memorized continuous offset data is not valid");
            }

            string memorizedPosition = (string)memorizedData.SynchronousGetValue(_waitForDevicesTimeoutInMilliseconds);
            return memorizedPosition;
        }

        /// <summary>
        /// A null offset uses the setting's stored memorized position; a non-null offset is written
        /// to the device first. Continuous mode is switched off beforehand because going to the
        /// position moves Z.
        /// </summary>
        private void _DoGoToMemorizedPosition(string offset)
        {
            if (this.ContinuousIsOn.GetValue())
            {
                this.DoEnableContinuous(null, false);
            }

            AcquisitionClientParameter idParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusOneShotMemorizedDataId");
            AcquisitionClientParameter isValidParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusOneShotIsMemorizedDataValid");
            AcquisitionClientAction goToOffsetParameter = AcquisitionManager.Manager.TryGetDeviceFunction(this._deviceName, "AutofocusOneShotToMemorizedData");
            if (goToOffsetParameter == null || isValidParameter == null || idParameter == null)
            {
                throw new AcquisitionFailureException("Some parameters necessary for going to the memorized position are missing");
            }

            if (offset != null)
            {
                this._SetMemorizedPosition(offset);
            }
            else
            {
                this._SetMemorizedPosition();
            }

            DeviceQueueManager.PushWaitForAllPeripheralOperations();
            goToOffsetParameter.Execute();
            // Blocks until the device queue is idle, so synchronous callers return only after the
            // move has been issued and processed.
            DeviceQueueManager.WaitForQueueIdle(_waitForDevicesTimeoutInMilliseconds);
        }

        /// <summary>
        /// Goes to the previously saved memorized position. This call runs asynchronously 
        /// in a different thread
        /// </summary>
        public void GoToMemorizedPositionAsynchronous()
        {
            this._CheckAcquisitionStatus("Cannot go to memorized position while an acquisition is active");
            this._SetStatus(FocusStabilizerStatus.Running);
            if (!this._goToMemorizedPositionJob.IsBusy)
            {
                this._goToMemorizedPositionJob.BeginJob(this._HandleGoToMemorizedPositionRunnerJob, this._HandleGoToMemorizedPositionRunnerJobCompleted);
            }
        }

        /// <summary>
        /// Goes to the previously saved memorized position. This call runs synchronously
        /// </summary>
        public void GoToMemorizedPositionSynchronous()
        {
            this._CheckAcquisitionStatus("Cannot go to memorized position while an acquisition is active");
            this._SetStatus(FocusStabilizerStatus.Running);
            try
            {
                this._DoGoToMemorizedPosition(null);
            }
            finally
            {
                this._CompleteFocusStabilizer();
            }
        }

        /// <summary>
        /// Enables or disables continuous acquisition. This call runs asynchronously 
        /// in a different thread
        /// </summary>
        /// <param name="enable">A value indicating if continuous auto focus should be enabled or not.</param>
        public void EnableContinuousAsynchronous(bool enable)
        {
            // Unlike the other asynchronous entry points, this sets no Running status, so
            // StatusChanged is not raised for continuous on/off.
            this._CheckAcquisitionStatus("Cannot enable continuous focus stabilizer while an acquisition is active");
            if (!this.FocusStabilizerSetting.ContinuousStateAccess.GetIsAvailable())
            {
                throw new AcquisitionFailureException("Continuous focus stabilizer is not available");
            }

            if (!this._startContinuousFocusJob.IsBusy)
            {
                // The enable flag travels as the job argument. The offset is read from the device
                // inside the job, not on the calling thread.
                this._startContinuousFocusJob.BeginJob(this._HandleStartContinuousRunnerJob, this._HandleStartContinuousRunnerJobCompleted, enable);
            }
        }

        /// <summary>
        /// Enables or disables continuous acquisition. This call runs synchronously
        /// </summary>
        /// <param name="enable">A value indicating if continuous auto focus should be enabled or not.</param>
        public void EnableContinuousSynchronous(bool enable)
        {
            this._CheckAcquisitionStatus("Cannot enable continuous focus stabilizer while an acquisition is active");
            try
            {
                var offset = this.GetContinuousOffset();
                this.DoEnableContinuous(offset, enable);
            }
            catch (AcquisitionFailureException e)
            {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Continue);
                throw new AcquisitionFailureException("Continuous focus stabilizer failed", e);
            }
        }

        /// <summary>
        /// Finds the focus offset calculated using the defined continuous focus offset. This call runs synchronously
        /// </summary>
        /// <returns>The offset.</returns>
        public double FindContinuousFocusOffsetSynchronous()
        {
            this._CheckAcquisitionStatus("Cannot run find continuous autofocus offset while an acquisition is active");
            this._SetStatus(FocusStabilizerStatus.Running);
            // If the calculation throws, result stays null; the finally block still raises the
            // completion event with null.
            double? result = null;
            try
            {
                result = this._CalculateContinuousFocusOffset();
                return result.Value;
            }
            catch (AcquisitionFailureException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Continue);
                throw new AcquisitionFailureException("Find continuous autofocus offset failed", ex);
            }
            finally
            {
                this._CompleteFocusStabilizer();
                this._CompleteFindContinuousFocusOffset(result);
            }
        }

        /// <summary>
        /// Gets the offset used for continuous focus.
        /// </summary>
        /// <returns>The continuous offset.</returns>
        public object GetContinuousOffset()
        {
            // Returns the device's raw value (a double, or null when the parameter is absent).
            // DoEnableContinuous accepts both.
            AcquisitionClientParameter continuousOffsetClientParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusContinuousOffset");
            if (continuousOffsetClientParameter == null)
            {
                return null;
            }
            else
            {
                return continuousOffsetClientParameter.Value;
            }
        }

        /// <summary>
        /// Polls "AutofocusContinuousIsSearching" every 10 ms for up to 5 seconds. If it is still
        /// searching after that, only a warning is raised and the caller continues. Without that
        /// parameter, this returns immediately.
        /// </summary>
        private void _WaitForContinuousFocusToStabilize()
        {
            AcquisitionClientParameter isSearchingParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusContinuousIsSearching");
            if (isSearchingParameter != null)
            {
                const double WaitForReadyTimeoutInSeconds = 5;
                DateTime startTime = DateTime.Now;
                bool isSearching = true;
                while (isSearching && DateTime.Now < (startTime + TimeSpan.FromSeconds(WaitForReadyTimeoutInSeconds)))
                {
                    Thread.Sleep(10);
                    isSearching = (bool)isSearchingParameter.SynchronousGetValue(_waitForDevicesTimeoutInMilliseconds);
                }

                if (isSearching)
                {
                    s_notificationHelper.Warning(NotificationId.AutofocusContinousIsStillSearchingAfterDelay);
                }
            }
        }

        /// <summary>
        /// Call to enable or disable continuous acquisition. This call runs synchronously
        /// </summary>
        /// <param name="offset">The offset at which to enable continuous focus.</param>
        /// <param name="enable">A value indicating if continuous auto focus should be enabled or not.</param>
        public void DoEnableContinuous(object offset, bool enable)
        {
            if (this.FocusStabilizerSetting == null)
            {
                throw new AcquisitionFailureException("Focus stabilizer setting is null");
            }

            if (!this.FocusStabilizerSetting.ContinuousStateAccess.GetIsAvailable())
            {
                throw new AcquisitionFailureException("Continuous focus stabilizer is not available");
            }

            try
            {
                // A string offset means a memorized position: enabling with one goes to that
                // position instead of switching continuous mode on. A double, or null, takes the
                // normal on/off path.
                string memorizedPositionOffset = offset as string;
                if (memorizedPositionOffset != null && enable == true)
                {
                    this._DoGoToMemorizedPosition(memorizedPositionOffset);
                }
                else
                {
                    if (enable)
                    {
                        this._SetContinuousOffset(offset);
                        this._SetContinuousFrequencyInSeconds();

                        // Z is locked before the On command is queued, so no Z move can slip in
                        // between continuous focus starting and the lock taking effect.
                        this._BlockZMotorDevices(true);
                        AcquisitionClientAction lockValue = AcquisitionManager.Manager.TryGetDeviceFunction(this._deviceName, "AutofocusContinuousOn");
                        if (lockValue == null)
                        {
                            throw new AcquisitionFailureException("Continuous On parameter is null");
                        }

                        // Queued peripheral operations are flushed first so that earlier Z moves
                        // finish before continuous focus takes over.
                        DeviceQueueManager.PushWaitForAllPeripheralOperations();
                        lockValue.Execute();
                    }
                    else
                    {
                        AcquisitionClientAction unlockValue = AcquisitionManager.Manager.TryGetDeviceFunction(this._deviceName, "AutofocusContinuousOff");
                        if (unlockValue == null)
                        {
                            throw new AcquisitionFailureException("Continuous Off parameter is null");
                        }

                        unlockValue.Execute();

                        // Unlocking happens only after the Off command has executed, so Z stays
                        // locked while continuous focus may still be active.
                        this._BlockZMotorDevices(false);
                    }

                    // The lock is reconciled against the device's reported status. If the device
                    // did not end up On (for example, On was requested but refused), Z is
                    // unblocked so it does not stay locked needlessly.
                    AcquisitionClientParameter statusEnum = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusContinuousStatusEnum");
                    if (statusEnum != null)
                    {
                        // The synchronous read refreshes the cached Value, which is then inspected
                        // on the next line.
                        statusEnum.SynchronousGetValue(_waitForDevicesTimeoutInMilliseconds);
                        if ((FocusStabilizerContinuousStatus)statusEnum.Value != FocusStabilizerContinuousStatus.On)
                        {
                            this._BlockZMotorDevices(false);
                        }
                    }

                    if (enable)
                    {
                        // Only after enabling does this wait for the initial search to settle, so
                        // callers return with focus acquired or a warning raised.
                        this._WaitForContinuousFocusToStabilize();
                    }
                }
            }
            catch (AcquisitionFailureException ex)
            {
                // Any failure unlocks Z, so a failed enable never leaves the focus drive frozen.
                this._BlockZMotorDevices(false);
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Continue);
                throw new AcquisitionFailureException("Enable/disable continuous focus stabilizer failed", ex);
            }
        }

        /// <summary>
        /// Makes the position parameter of every Z1 motor read-only while blocked, so nothing can
        /// move Z under continuous focus; passing false restores modifiability. Every entry in
        /// Z1MotorCollection must resolve to a "position" parameter, because the loop dereferences
        /// each result without a null check.
        /// </summary>
        private void _BlockZMotorDevices(bool shouldBlock)
        {
            SelectableCollectionParameter<ValueParameter<string>> zMotorCollection = AcquisitionManager.StageSettings.Z1MotorCollection;
            foreach (AcquisitionClientParameter positionParameter in zMotorCollection.Select(zMotorName => AcquisitionManager.Manager.TryGetDeviceParameter(zMotorName.GetValue(), "position")))
            {
                positionParameter.SetIsModifiable(!shouldBlock);
            }
        }

        /// <summary>
        /// Runs the device's find-offset routine with Z locked and returns the offset it produces.
        /// All three availability checks must pass before anything is touched.
        /// </summary>
        private double _CalculateContinuousFocusOffset()
        {
            if (this.FocusStabilizerSetting == null)
            {
                throw new AcquisitionFailureException("Focus stabilizer setting is null");
            }

            if (!this.FocusStabilizerSetting.ContinuousStateAccess.GetIsAvailable())
            {
                throw new AcquisitionFailureException("Continuous focus stabilizer is not available");
            }

            if (!this.FocusStabilizerSetting.FindContinuousOffsetStateAccess.GetIsAvailable())
            {
                throw new AcquisitionFailureException("Find continuous offset is not available");
            }

            try
            {
                AcquisitionClientAction continuousCalibrateFindOffsetParameter = AcquisitionManager.Manager.TryGetDeviceFunction(this._deviceName, "AutofocusContinuousFindOffset");
                if (continuousCalibrateFindOffsetParameter == null)
                {
                    throw new AcquisitionFailureException("Find continuous focus offset parameter is null");
                }

                this._BlockZMotorDevices(true);
                DeviceQueueManager.PushWaitForAllPeripheralOperations();
                continuousCalibrateFindOffsetParameter.Execute();

                AcquisitionClientParameter continuousOffsetClientParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "AutofocusContinuousOffset");
                if (continuousOffsetClientParameter != null)
                {
                    // Finding the offset can take up to 30000 ms. The synchronous read waits for
                    // the new value before Value is cast on the next lines.
                    const int FindOffsetWaitTimeInMilliseconds = 30000;
                    continuousOffsetClientParameter.SynchronousGetValue(FindOffsetWaitTimeInMilliseconds);
                    this._BlockZMotorDevices(false);
                    return (double)continuousOffsetClientParameter.Value;
                }

                // Reaching this point means the find-offset action ran but there is no offset
                // parameter to read. The catch below unlocks Z, because the successful path's
                // unlock was skipped.
                throw new AcquisitionFailureException("Continuous offset parameter is null");
            }
            catch (AcquisitionFailureException ex)
            {
                this._BlockZMotorDevices(false);
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Continue);
                throw new AcquisitionFailureException("Calculate continuous focus offset failed", ex);
            }
        }

        /// <summary>
        /// Calculates one shot offset
        /// Precondition: A uniformly oriented plate needs to be loaded and an imaged well needs to be selected
        /// The offset is calculated with respect to this imaged well so when the offset is set on another well 
        /// the offsets should match, causing the wells to be in focus simultaneously   
        /// </summary>
        /// <returns>The the difference between the current focus and the one shot focus.</returns>
        public double CalculateOneShotOffsetSynchronous()
        {
            this._CheckAcquisitionStatus("Cannot calculate one shot offset while an acquisition is active");
            this._SetStatus(FocusStabilizerStatus.Running);
            // The completion event is raised on failure too, with null, before the exception
            // propagates.
            double? offset = null;
            try
            {
                offset = this._DoCalculateOneShotOffset();
                return offset.Value;
            }
            finally
            {
                this._CompleteFocusStabilizer();
                this._CompleteCalculateOneShotOffset(offset);
            }
        }

        /// <summary>
        /// Calculates the one shot offset. 
        /// To set the value subscribe to the CalculateOneShotOffsetCompleted event.
        /// Precondition: A uniformly oriented plate needs to be loaded and an imaged well needs to be selected
        /// The offset is calculated with respect to this imaged well so when the offset is set on another well 
        /// the offsets should match, causing the wells to be in focus simultaneously   
        /// </summary>
        public void CalculateOneShotOffsetAsynchronous()
        {
            this._CheckAcquisitionStatus("Cannot calculate one shot offset while an acquisition is active");
            this._SetStatus(FocusStabilizerStatus.Running);
            if (!this._calculateOneShotOffsetJob.IsBusy)
            {
                this._calculateOneShotOffsetJob.BeginJob(this._HandleCalculateOneShotOffsetRunnerJob, this._HandleCalculateOneShotOffsetRunnerJobCompleted);
            }
        }

        /// <summary>
        /// Finds the focus offset. To set the value subscribe to the <see cref="FindContinuousFocusOffsetCompleted" /> event.
        /// </summary>
        public void FindContinuousFocusOffsetAsynchronous()
        {
            this._CheckAcquisitionStatus("Cannot find continuous focus offset while an acquisition is active");
            this._SetStatus(FocusStabilizerStatus.Running);
            if (!this._findContinuousFocusOffsetJob.IsBusy)
            {
                this._findContinuousFocusOffsetJob.BeginJob(this._HandleFindContinuousFocusOffsetRunnerJob, this._HandleFindContinuousFocusOffsetRunnerJobCompleted);
            }
        }

        /// <summary>
        /// All operations are refused while a snap is not available, meaning an acquisition owns
        /// the hardware.
        /// </summary>
        private void _CheckAcquisitionStatus(string exceptionText)
        {
            AcquisitionStatusMonitor monitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            if (monitor.IsSnapAvailable == false)
            {
                throw new AcquisitionFailureException(exceptionText);
            }
        }

        /// <summary>
        /// The lock serializes only the parameter write. The event is raised outside the lock so
        /// handlers cannot deadlock against another thread setting the status.
        /// </summary>
        private void _SetStatus(FocusStabilizerStatus status)
        {
            lock (this._oneShotStatusLock)
            {
                this.Status.SetValue(status);
            }

            this._RaiseStatusChanged(new FocusStabilizerStatusChangedEventArgs(status));
        }

        /// <summary>
        /// The one-shot offset is the start Z minus the focused Z, measured without an added
        /// offset. Z is then moved back to the start, so the stage ends where it began. For
        /// example, starting at 1000 and focusing at 980 gives 20.
        /// </summary>
        private double _DoCalculateOneShotOffset()
        {
            double startPos;
            AcquisitionClientParameter zMotorDistanceParameter = AcquisitionManager.Manager.TryGetDeviceParameter(this._deviceName, "position");
            if (zMotorDistanceParameter == null)
            {
                throw new AcquisitionFailureException("Focus stabilizer could not find the Z position parameter");
            }

            try
            {
                startPos = (double)zMotorDistanceParameter.SynchronousGetValue(_waitForDevicesTimeoutInMilliseconds);
            }
            catch (AcquisitionFailureException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Continue);
                // These wrappers do not pass the inner exception; the detail goes only to the
                // exception reporter.
                throw new AcquisitionFailureException("Focus stabilizer could not read current Z position to calculate one shot offset");
            }

            try
            {
                double oneShotPosition = this.DoRunOneShot(0);
                var diffPos = startPos - oneShotPosition;
                zMotorDistanceParameter.Value = startPos;

                return diffPos;
            }
            catch (AcquisitionFailureException ex)
            {
                // On failure, Z is still restored to the start position before rethrowing, so a
                // failed measurement does not leave the stage at the focused position.
                AcquisitionManager.Manager.AutofocusZMotor.Value = startPos;
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Continue);
                throw new AcquisitionFailureException("Focus stabilizer could not calculate one shot offset");
            }
        }

        private void _HandleRunOneShotRunnerJobCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this._CompleteFocusStabilizer();
            if (e.Error != null)
            {
                s_notificationHelper.Error(NotificationId.FocusStabilizerOneShotFailed);
            }
        }

        /// <summary>
        /// The asynchronous one-shot takes its offset from the setting, whereas the synchronous
        /// version takes it from the caller.
        /// </summary>
        private void _HandleRunOneShotRunnerJob(object sender, DoWorkEventArgs e)
        {
            this.DoRunOneShot(this.FocusStabilizerSetting.OneShotOffset.GetValue());
        }

        /// <summary>
        /// Completion always raises the offset event: the result on success, null on any error.
        /// </summary>
        private void _HandleCalculateOneShotOffsetRunnerJobCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this._CompleteFocusStabilizer();

            double? result = null;
            if ((e.Error == null) && (e.Result is double))
            {
                result = (double)e.Result;
            }

            this._CompleteCalculateOneShotOffset(result);
            if (e.Error != null)
            {
                s_notificationHelper.Error(NotificationId.FocusStabilizerOneShotCalculationFailed);
            }
        }

        private void _HandleCalculateOneShotOffsetRunnerJob(object sender, DoWorkEventArgs e)
        {
            e.Result = this._DoCalculateOneShotOffset();
        }

        private void _CompleteCalculateOneShotOffset(double? offset)
        {
            this._RaiseOneShotOffsetCompleted(new FocusStabilizerCalculateOffsetCompletedEventArgs(offset));
        }

        private void _CompleteFindContinuousFocusOffset(double? offset)
        {
            this._RaiseFindContinuousFocusOffsetCompleted(new FocusStabilizerCalculateOffsetCompletedEventArgs(offset));
        }

        private void _RaiseFindContinuousFocusOffsetCompleted(FocusStabilizerCalculateOffsetCompletedEventArgs args)
        {
            var handler = this.FindContinuousFocusOffsetCompleted;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void _HandleCalculateMemorizedPositionRunnerJob(object sender, DoWorkEventArgs e)
        {
            e.Result = this._DoCalculateMemorizedPosition();
        }

        /// <summary>
        /// A failure is delivered as an empty string, which _SetMemorizedPosition would treat as
        /// "remove the memorized data" if a listener stores it.
        /// </summary>
        private void _HandleCalculateMemorizedPositionRunnerJobCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this._CompleteFocusStabilizer();

            string result = string.Empty;
            if ((e.Error == null) && (e.Result is string))
            {
                result = (string)e.Result;
            }

            this._CompleteCalculateMemorizedPosition(result);
            if (e.Error != null)
            {
                s_notificationHelper.Error(NotificationId.FocusStabilizerMemorizedPositionCalculationFailed);
            }
        }

        private void _CompleteCalculateMemorizedPosition(string position)
        {
            this._RaiseCalculateMemorizedPositionCompleted(new FocusStabilizerCalculateMemorizedPositionCompletedEventArgs(position));
        }

        private void _HandleGoToMemorizedPositionRunnerJob(object sender, DoWorkEventArgs e)
        {
            this._DoGoToMemorizedPosition(null);
        }

        private void _HandleGoToMemorizedPositionRunnerJobCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this._CompleteFocusStabilizer();
            if (e.Error != null)
            {
                s_notificationHelper.Error(NotificationId.FocusStabilizerMemorizedPositionGoToFailed);
            }
        }

        private void _CompleteFocusStabilizer()
        {
            this._SetStatus(FocusStabilizerStatus.Idle);
        }

        private void _RaiseStatusChanged(FocusStabilizerStatusChangedEventArgs e)
        {
            EventHandler<FocusStabilizerStatusChangedEventArgs> handler = this.StatusChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void _RaiseOneShotOffsetCompleted(FocusStabilizerCalculateOffsetCompletedEventArgs e)
        {
            EventHandler<FocusStabilizerCalculateOffsetCompletedEventArgs> handler = this.CalculateOneShotOffsetCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void _RaiseCalculateMemorizedPositionCompleted(FocusStabilizerCalculateMemorizedPositionCompletedEventArgs e)
        {
            EventHandler<FocusStabilizerCalculateMemorizedPositionCompletedEventArgs> handler = this.CalculateMemorizedPositionCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}

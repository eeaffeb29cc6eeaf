namespace BelleRo.Acquisition
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Threading;

    using BelleRo.Hardware;
    using BelleRo.Utilities;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// This class is responsible for maintaining and monitoring the AcquisitionStatus
    /// depending on what the AcquisitionStatus control parameters are set to.
    /// </summary>
    public class AcquisitionStatusMonitor : INotifyPropertyChanged
    {
        #region Constants

        private const string StatusID = "ProtocolStatus";

        #endregion Constants

        #region Fields

        private readonly object _statusLock;
        private bool _isInLiveMode;
        private bool _isInSingleSnap;
        private bool _isProtocolActive;
        private bool _isProtocolFrozen;
        private bool _isProtocolPaused;
        private bool _isSnapAvailable;
        private bool _isRequestCancelAvailable;
        private bool _isAcquireAvailable;
        private bool _isDeviceControlAvailable;
        private bool _isRequestFreezeAvailable;
        private bool _isRequestPauseAvailable;
        private bool _isRequestResumeAvailable;
        private bool _isAutofocusRunning;
        private bool _isFocusStabilizerRunning;
        private bool _isAutoExposeRunning;
        private bool _isFrapPulseRunning;
        private int _pendingPlaneReadyEventCounter;
        private ProtocolControlRequest _pendingRequest;
        private int _activationRegistrationId;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AcquisitionStatusMonitor"/> class.
        /// </summary>
        public AcquisitionStatusMonitor()
        {
            _statusLock = new object();
            // Starts as Unavailable. The call below then recomputes it from the current camera.
            Status = ValueParameter<AcquisitionStatus>.Create(null, StatusID, UserStrings.StatusDisplayName, UserStrings.StatusDescription, AcquisitionStatus.Unavailable);
            // Runs the full recompute once, so the availability flags and explanation are set
            // before first use.
            _InitializeProtocolStatus();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            AcquisitionManager.ActiveCameraChanged += _HandleActiveCameraChange;
            // The returned id is the only handle Shutdown has for unregistering these delegates.
            _activationRegistrationId = AcquisitionManager.Manager.ProtocolManager.RegisterActivationDelegates(_ActivationHandler, _DeactivationHandler);
            FrapPulseRunnerBase.FrapPulseRunnerStatusChanged += _HandleFrapPulseStatusChanged;
        }

        private void _HandleFrapPulseStatusChanged(object sender, EventArgs e)
        {
            // The runner's status is read outside the lock. The comparison and assignment happen
            // inside it, and an unchanged value skips the recompute.
            bool frapPulseRunning = FrapPulseRunnerBase.Status == FrapPulseStatus.Running;
            _UpdateStatusParameters(() =>
            {
                _isFrapPulseRunning = frapPulseRunning;
            },
            () => _isFrapPulseRunning != frapPulseRunning);
        }

        /// <summary>
        /// Notifies the AcquisitionStatusMonitor that a plane ready event has been queued.
        /// </summary>
        internal void PlaneReadyEventQueued()
        {
            // Queued and handled notifications may come from different threads, hence the
            // interlocked counter instead of _statusLock.
            Interlocked.Increment(ref _pendingPlaneReadyEventCounter);
        }

        /// <summary>
        /// Handles the an acquisition protocol being deactivated.
        /// </summary>
        /// <param name="oldProtocol">The old protocol.</param>
        private void _DeactivationHandler(IAcquisitionProtocol oldProtocol)
        {
            // Mirrors _ActivationHandler so that handlers never stay attached to a protocol that
            // is no longer active.
            if (oldProtocol.AutoExposeRunner != null)
            {
                oldProtocol.AutoExposeRunner.AutoExposeStatusChanged -= _HandleAutoExposeStatusChanged;
            }

            if (oldProtocol.AutofocusRunner != null)
            {
                oldProtocol.AutofocusRunner.AutofocusStatusChanged -= _HandleAutofocusStatusChanged;
            }

            if (oldProtocol.FocusStabilizerRunner != null)
            {
                oldProtocol.FocusStabilizerRunner.StatusChanged -= _HandleFocusStabilizerStatusChanged;
            }
        }

        /// <summary>
        /// Handles the an acquisition protocol being activated.
        /// </summary>
        /// <param name="newProtocol">The newly activated protocol.</param>
        private void _ActivationHandler(IAcquisitionProtocol newProtocol)
        {
            // Runners that are null on the protocol are skipped. Their running flags are then not
            // changed by this protocol.
            if (newProtocol.AutoExposeRunner != null)
            {
                newProtocol.AutoExposeRunner.AutoExposeStatusChanged += _HandleAutoExposeStatusChanged;
            }

            if (newProtocol.AutofocusRunner != null)
            {
                newProtocol.AutofocusRunner.AutofocusStatusChanged += _HandleAutofocusStatusChanged;
            }

            if (newProtocol.FocusStabilizerRunner != null)
            {
                newProtocol.FocusStabilizerRunner.StatusChanged += _HandleFocusStabilizerStatusChanged;
            }
        }

        /// <summary>
        /// Shuts down this instance.
        /// </summary>
        public void Shutdown()
        {
            // Undoes each subscription made in Initialize. Otherwise the static events would keep
            // this instance reachable and keep calling it.
            AcquisitionManager.ActiveCameraChanged -= _HandleActiveCameraChange;
            AcquisitionManager.Manager.ProtocolManager.UnregisterActivationDelegates(_activationRegistrationId);
            FrapPulseRunnerBase.FrapPulseRunnerStatusChanged -= _HandleFrapPulseStatusChanged;
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>The status.</value>
        public ValueParameter<AcquisitionStatus> Status { get; private set; }

        /// <summary>
        /// Gets a value indicating whether all pending events have been processed 
        /// and the system is reporting that we are in an inactive state.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is status active; otherwise, <c>false</c>.
        /// </value>
        public bool IsStatusInactive
        {
            get
            {
                AcquisitionStatus statusValue = Status.GetValue();
                // Inactive needs both an idle-like status and zero pending plane events. For
                // example, Idle with one event queued still returns false.
                return (statusValue == AcquisitionStatus.Idle || statusValue == AcquisitionStatus.Unavailable) && (_pendingPlaneReadyEventCounter == 0);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is in live mode.
        /// </summary>
        /// <value><c>true</c> if this instance is in live mode; otherwise, <c>false</c>.</value>
        public bool IsInLiveMode
        {
            get
            {
                bool lockObtained = false;
                bool result;
                try
                {
                    // The lockObtained flag lets the finally block release the monitor only when
                    // Enter actually acquired it.
                    Monitor.Enter(_statusLock, ref lockObtained);
                    result = _isInLiveMode;
                }
                finally
                {
                    if (lockObtained)
                    {
                        Monitor.Exit(_statusLock);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is in single snap mode. Only the acquisition status control is allowed to change
        /// this value.
        /// </summary>
        /// <value><c>true</c> if this instance is in single snap mode; otherwise, <c>false</c>.</value>
        internal bool IsInSingleSnap
        {
            get
            {
                bool lockObtained = false;
                bool result;
                try
                {
                    Monitor.Enter(_statusLock, ref lockObtained);
                    result = _isInSingleSnap;
                }
                finally
                {
                    if (lockObtained)
                    {
                        Monitor.Exit(_statusLock);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether protocol is currently being processed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if protocol is being processed; otherwise, <c>false</c>.
        /// </value>
        public bool IsProtocolActive
        {
            get
            {
                bool lockObtained = false;
                bool result;
                try
                {
                    Monitor.Enter(_statusLock, ref lockObtained);
                    result = _isProtocolActive;
                }
                finally
                {
                    if (lockObtained)
                    {
                        Monitor.Exit(_statusLock);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is snap available.
        /// </summary>
        /// <value><c>true</c> if this instance is snap available; otherwise, <c>false</c>.</value>
        public bool IsSnapAvailable
        {
            get
            {
                bool lockObtained = false;
                bool result;
                try
                {
                    Monitor.Enter(_statusLock, ref lockObtained);
                    result = _isSnapAvailable;
                }
                finally
                {
                    if (lockObtained)
                    {
                        Monitor.Exit(_statusLock);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [internal] is protocol paused.
        /// </summary>
        /// <value><c>true</c> if [is protocol paused]; otherwise, <c>false</c>.</value>
        internal bool IsProtocolPaused
        {
            get
            {
                bool lockObtained = false;
                bool result;
                try
                {
                    Monitor.Enter(_statusLock, ref lockObtained);
                    result = _isProtocolPaused;
                }
                finally
                {
                    if (lockObtained)
                    {
                        Monitor.Exit(_statusLock);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [internal] is protocol frozen.
        /// </summary>
        /// <value><c>true</c> if [is protocol frozen]; otherwise, <c>false</c>.</value>
        internal bool IsProtocolFrozen
        {
            get
            {
                bool lockObtained = false;
                bool result;
                try
                {
                    Monitor.Enter(_statusLock, ref lockObtained);
                    result = _isProtocolFrozen;
                }
                finally
                {
                    if (lockObtained)
                    {
                        Monitor.Exit(_statusLock);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is acquire available.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is acquire available; otherwise, <c>false</c>.
        /// </value>
        public bool IsAcquireAvailable
        {
            get
            {
                bool lockObtained = false;
                bool result;
                try
                {
                    Monitor.Enter(_statusLock, ref lockObtained);
                    result = _isAcquireAvailable;
                }
                finally
                {
                    if (lockObtained)
                    {
                        Monitor.Exit(_statusLock);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is device control available.
        /// </summary>
        /// <value><c>true</c> if this instance is device control available; otherwise, <c>false</c>.</value>
        public bool IsDeviceControlAvailable
        {
            get
            {
                bool lockObtained = false;
                bool result;
                try
                {
                    Monitor.Enter(_statusLock, ref lockObtained);
                    result = _isDeviceControlAvailable;
                }
                finally
                {
                    if (lockObtained)
                    {
                        Monitor.Exit(_statusLock);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is freeze request available.
        /// </summary>
        /// <value><c>true</c> if this instance is freeze request available; otherwise, <c>false</c>.</value>
        public bool IsRequestFreezeAvailable
        {
            get
            {
                bool lockObtained = false;
                bool result;
                try
                {
                    Monitor.Enter(_statusLock, ref lockObtained);
                    result = _isRequestFreezeAvailable;
                }
                finally
                {
                    if (lockObtained)
                    {
                        Monitor.Exit(_statusLock);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is pause request available.
        /// </summary>
        /// <value><c>true</c> if this instance is pause request available; otherwise, <c>false</c>.</value>
        public bool IsRequestPauseAvailable
        {
            get
            {
                bool lockObtained = false;
                bool result;
                try
                {
                    Monitor.Enter(_statusLock, ref lockObtained);
                    result = _isRequestPauseAvailable;
                }
                finally
                {
                    if (lockObtained)
                    {
                        Monitor.Exit(_statusLock);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is resume request available.
        /// </summary>
        /// <value><c>true</c> if this instance is resume request available; otherwise, <c>false</c>.</value>
        public bool IsRequestResumeAvailable
        {
            get
            {
                bool lockObtained = false;
                bool result;
                try
                {
                    Monitor.Enter(_statusLock, ref lockObtained);
                    result = _isRequestResumeAvailable;
                }
                finally
                {
                    if (lockObtained)
                    {
                        Monitor.Exit(_statusLock);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is cancel request available.
        /// </summary>
        /// <value><c>true</c> if this instance is cancel request available; otherwise, <c>false</c>.</value>
        public bool IsRequestCancelAvailable
        {
            get
            {
                bool lockObtained = false;
                bool result;
                try
                {
                    Monitor.Enter(_statusLock, ref lockObtained);
                    result = _isRequestCancelAvailable;
                }
                finally
                {
                    if (lockObtained)
                    {
                        Monitor.Exit(_statusLock);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is autofocus running.
        /// </summary>
        /// <value><c>true</c> if this instance is autofocus running; otherwise, <c>false</c>.</value>
        public bool IsAutofocusRunning
        {
            get
            {
                bool lockObtained = false;
                bool result;
                try
                {
                    Monitor.Enter(_statusLock, ref lockObtained);
                    result = _isAutofocusRunning;
                }
                finally
                {
                    if (lockObtained)
                    {
                        Monitor.Exit(_statusLock);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is frap pulse running.
        /// </summary>
        public bool IsFrapPulseRunning
        {
            get
            {
                bool lockObtained = false;
                bool result;
                try
                {
                    Monitor.Enter(_statusLock, ref lockObtained);
                    result = _isFrapPulseRunning;
                }
                finally
                {
                    if (lockObtained)
                    {
                        Monitor.Exit(_statusLock);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is focus stabilizer running.
        /// </summary>
        /// <value><c>true</c> if this instance is focus stabilizer running; otherwise, <c>false</c>.</value>
        public bool IsFocusStabilizerRunning
        {
            get
            {
                bool lockObtained = false;
                bool result;
                try
                {
                    Monitor.Enter(_statusLock, ref lockObtained);
                    result = _isFocusStabilizerRunning;
                }
                finally
                {
                    if (lockObtained)
                    {
                        Monitor.Exit(_statusLock);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is auto expose runner running.
        /// </summary>
        /// <value><c>true</c> if this instance is auto expose runner running; otherwise, <c>false</c>.</value>
        public bool IsAutoExposeRunning
        {
            get
            {
                bool lockObtained = false;
                bool result;
                try
                {
                    Monitor.Enter(_statusLock, ref lockObtained);
                    result = _isAutoExposeRunning;
                }
                finally
                {
                    if (lockObtained)
                    {
                        Monitor.Exit(_statusLock);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the pending request.
        /// </summary>
        /// <value>The pending request.</value>
        internal ProtocolControlRequest PendingRequest
        {
            get
            {
                bool lockObtained = false;
                ProtocolControlRequest result;
                try
                {
                    Monitor.Enter(_statusLock, ref lockObtained);
                    result = _pendingRequest;
                }
                finally
                {
                    if (lockObtained)
                    {
                        Monitor.Exit(_statusLock);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Handles the autofocus status changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void _HandleAutofocusStatusChanged(
            object sender,
            EventArgs e)
        {
            // Events arriving when no protocol is active are ignored.
            IAcquisitionProtocol currentProtocol = AcquisitionManager.Manager.ProtocolManager.ActiveProtocol;
            if (currentProtocol != null)
            {
                ValueParameter<AutofocusStatus> statusParam = currentProtocol.AutofocusRunner.Status;
                bool autofocusRunning = statusParam.GetValue() == AutofocusStatus.Running;
                _UpdateStatusParameters(() =>
                {
                    _isAutofocusRunning = autofocusRunning;
                },
                () => _isAutofocusRunning != autofocusRunning);
            }
        }

        /// <summary>
        /// Handles the focus stabilization status changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void _HandleFocusStabilizerStatusChanged(
            object sender,
            EventArgs e)
        {
            IAcquisitionProtocol currentProtocol = AcquisitionManager.Manager.ProtocolManager.ActiveProtocol;
            if (currentProtocol != null)
            {
                ValueParameter<FocusStabilizerStatus> statusParam = currentProtocol.FocusStabilizerRunner.Status;
                bool focusStabilizerRunning = statusParam.GetValue() == FocusStabilizerStatus.Running;
                _UpdateStatusParameters(() =>
                {
                    _isFocusStabilizerRunning = focusStabilizerRunning;
                },
                () => _isFocusStabilizerRunning != focusStabilizerRunning);
            }
        }

        /// <summary>
        /// Handles the auto expose status changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void _HandleAutoExposeStatusChanged(
            object sender, 
            EventArgs e)
        {
            // Auto-expose state is read from the static AutoExposeRunner.AutoExpose, not from the
            // protocol that raised the event.
            ValueParameter<AutoExposeStatus> statusParam = AutoExposeRunner.AutoExpose.Status;
                
            bool autoExposeRunning = statusParam.GetValue() == AutoExposeStatus.Running;
            _UpdateStatusParameters(() =>
                {
                    _isAutoExposeRunning = autoExposeRunning;
                },
                () => _isAutoExposeRunning != autoExposeRunning);
        }

        /// <summary>
        /// Notification than an acquisition protocol has completed.
        /// </summary>
        internal void ProtocolAcquisitionCompleted()
        {
            _UpdateStatusParameters(
                () =>
                    {
                        // Clears every protocol flag so the status falls back to Live or Idle,
                        // unless an automatic operation is still running.
                        _pendingRequest = ProtocolControlRequest.None;
                        _isProtocolFrozen = false;
                        _isProtocolPaused = false;
                        _isProtocolActive = false;
                    });
        }

        /// <summary>
        /// Updates the status parameters.
        /// </summary>
        /// <param name="updateAction">The update action.</param>
        /// <param name="updateCondition">The update condition. Only perform updateAction if it is true. Can be null to skip.</param>
        /// <returns>Returns true if ACQ status may have been changed, false otherwise.</returns>
        private bool _UpdateStatusParameters(
            Action updateAction, 
            Func<bool> updateCondition = null)
        {
            // Stays Idle when no branch below matches. A pending request on an inactive protocol
            // therefore does not show up in the status.
            AcquisitionStatus newStatus = AcquisitionStatus.Idle;

            lock (_statusLock)
            {
                // The condition is checked under the same lock as the update, so check and change
                // happen as one step. When it is false, nothing is recomputed and the method
                // returns false.
                if ((updateCondition != null) && (!updateCondition()))
                {
                    return false;
                }

                updateAction();

                // The branches are ranked: no camera, then single snap, then a pending request,
                // then live mode, then any running operation, then Idle. Reordering them changes
                // which state wins when several flags are set at once.
                if (HardwareManager.ActiveCamera == null)
                {
                    newStatus = AcquisitionStatus.Unavailable;
                }
                else if (_isInSingleSnap)
                {
                    // _isInSingleSnap is only changed internally via the AcquisitionStatus control. If true,
                    // we are in single snap - it doesn't matter what we're doing
                    newStatus = AcquisitionStatus.Snap;
                }
                else if (_isProtocolActive && (_pendingRequest != ProtocolControlRequest.None))
                {
                    switch (_pendingRequest)
                    {
                        case ProtocolControlRequest.Cancel:
                            newStatus = AcquisitionStatus.CancelRequested;
                            break;
                        case ProtocolControlRequest.Pause:
                            newStatus = AcquisitionStatus.PauseRequested;
                            break;
                        case ProtocolControlRequest.Resume:
                            newStatus = AcquisitionStatus.ResumeRequested;
                            break;
                        case ProtocolControlRequest.Freeze:
                            newStatus = AcquisitionStatus.FreezeRequested;
                            break;
                    }
                }
                else if (_isInLiveMode && !_isFocusStabilizerRunning)
                {
                    // We don't currently have a way of summarizing a protocol as live or not...
                    newStatus = _isProtocolActive ? AcquisitionStatus.PausedLive : AcquisitionStatus.Live;
                }
                else if (_isProtocolActive || _isAutofocusRunning || _isAutoExposeRunning || _isFocusStabilizerRunning || _isFrapPulseRunning)
                {
                    if (_isProtocolFrozen)
                    {
                        newStatus = AcquisitionStatus.Frozen;
                    }
                    else if (_isProtocolPaused)
                    {
                        newStatus = AcquisitionStatus.Paused;
                    }
                    else
                    {
                        newStatus = AcquisitionStatus.Acquiring;
                    }
                }

                // Every availability flag is derived from the newly computed status while still
                // under the lock. The getters therefore never see flags that disagree with each
                // other.
                _isAcquireAvailable = newStatus == AcquisitionStatus.Idle || newStatus == AcquisitionStatus.Live;
                _isSnapAvailable = newStatus == AcquisitionStatus.Idle || newStatus == AcquisitionStatus.Live || newStatus == AcquisitionStatus.Paused || newStatus == AcquisitionStatus.PausedLive;
                // Device control is also allowed when no camera is present (Unavailable), not only
                // when snapping is possible.
                _isDeviceControlAvailable = _isSnapAvailable || newStatus == AcquisitionStatus.Unavailable;
                // The explanation text is only filled when device control is refused. For example,
                // while acquiring it reads "Acquisition Status is Acquiring".
                if (!_isDeviceControlAvailable)
                {
                    IsDeviceControlAvailableExplanation = string.Format(CultureInfo.CurrentCulture, "Acquisition Status is {0}", Enum.GetName(typeof(AcquisitionStatus), newStatus));
                }
                else
                {
                    IsDeviceControlAvailableExplanation = string.Empty;
                }

                // Freeze, pause and cancel are withheld from a plain Acquiring status while
                // autofocus, auto-expose, focus stabilisation or a pulse is running.
                bool autoOpRunning = _isAutofocusRunning || _isAutoExposeRunning || _isFocusStabilizerRunning || _isFrapPulseRunning;

                // Freeze stays available during ResumeRequested, so a pending resume can be
                // overwritten by a freeze.
                _isRequestFreezeAvailable = ((newStatus == AcquisitionStatus.Acquiring) && (!autoOpRunning)) || (newStatus == AcquisitionStatus.ResumeRequested);
                // Pause may replace a pending freeze or resume. It may also be requested while
                // frozen.
                _isRequestPauseAvailable = (((newStatus == AcquisitionStatus.Acquiring) && (!autoOpRunning)) || (newStatus == AcquisitionStatus.Frozen) || (newStatus == AcquisitionStatus.FreezeRequested) || (newStatus == AcquisitionStatus.ResumeRequested));
                _isRequestResumeAvailable = ((newStatus == AcquisitionStatus.Paused) || (newStatus == AcquisitionStatus.PausedLive) || (newStatus == AcquisitionStatus.PauseRequested));
                // Cancel is available in every protocol state except Idle, Live, Snap,
                // Unavailable, CancelRequested, and Acquiring while an automatic operation runs.
                _isRequestCancelAvailable = ((newStatus == AcquisitionStatus.Acquiring) && (!autoOpRunning)) || (newStatus == AcquisitionStatus.Frozen) || (newStatus == AcquisitionStatus.FreezeRequested) || (newStatus == AcquisitionStatus.Paused) || (newStatus == AcquisitionStatus.PausedLive) || (newStatus == AcquisitionStatus.PauseRequested) || (newStatus == AcquisitionStatus.ResumeRequested);
            }

            // Status is written outside the lock, so its change listeners run without holding
            // _statusLock. Two concurrent updates may publish their results in either order.
            if (Status.GetValue() != newStatus)
            {
                Status.SetValue(newStatus);
            }

            // Returns true whenever the update ran, even if the computed status equals the old
            // one.
            return true;
        }

        /// <summary>
        /// Gets the is device control available explanation.
        /// </summary>
        /// <value>The is device control available explanation.</value>
        public string IsDeviceControlAvailableExplanation { get; private set; }

        /// <summary>
        /// Requests a freeze of the acquisition protocol after the current plane.
        /// </summary>
        public void RequestFreeze()
        {
            _UpdateStatusParameters(
                () =>
                {
                    _pendingRequest = ProtocolControlRequest.Freeze;
                },
                () => _isRequestFreezeAvailable);
        }

        /// <summary>
        /// Thaws the acquisition protocol and drops any pending freeze request.
        /// </summary>
        public void Thaw()
        {
            _UpdateStatusParameters(
                () =>
                {
                    // Thaw clears only a pending freeze. Pending pause, resume or cancel requests
                    // survive it.
                    if (_pendingRequest == ProtocolControlRequest.Freeze)
                    {
                        _pendingRequest = ProtocolControlRequest.None;
                    }

                    _isProtocolFrozen = false;
                });
        }

        /// <summary>
        /// Requests a pause of the acquisition protocol after the current plane.
        /// </summary>
        public void RequestPause()
        {
            _UpdateStatusParameters(
                () =>
                    {
                        _pendingRequest = ProtocolControlRequest.Pause;
                    },
                () => _isRequestPauseAvailable);
        }

        /// <summary>
        /// Requests a resume of the acquisition protocol.
        /// </summary>
        public void RequestResume()
        {
            _UpdateStatusParameters(
                () =>
                    {
                        _pendingRequest = ProtocolControlRequest.Resume;
                    },
                () => _isRequestResumeAvailable);
        }

        /// <summary>
        /// Requests a cancel of the acquisition protocol after the current plane.
        /// </summary>
        public void RequestCancel()
        {
            _UpdateStatusParameters(
                () =>
                    {
                        _pendingRequest = ProtocolControlRequest.Cancel;
                    },
                () => _isRequestCancelAvailable);
        }

        /// <summary>
        /// Sets the protocol status to freeze if there is a pending request to freeze.
        /// </summary>
        /// <returns>True if status was changed, false otherwise.</returns>
        internal bool SetProtocolStatusToFreeze()
        {
            return _UpdateStatusParameters(
                () =>
                    {
                        // Only succeeds when a freeze was requested. Otherwise it returns false
                        // and the frozen flag is left alone.
                        _isProtocolFrozen = true;
                        _pendingRequest = ProtocolControlRequest.None;
                    },
                () => _pendingRequest == ProtocolControlRequest.Freeze
                    );
        }

        /// <summary>
        /// Sets the protocol status to paused.
        /// </summary>
        internal void SetProtocolStatusToPaused()
        {
            _UpdateStatusParameters(
                () =>
                    {
                        _isProtocolPaused = true;
                        _pendingRequest = ProtocolControlRequest.None;
                    });
        }

        /// <summary>
        /// Initializes the protocol status.
        /// </summary>
        private void _InitializeProtocolStatus()
        {
            _UpdateStatusParameters(
                () =>
                    {
                        _pendingRequest = ProtocolControlRequest.None;
                        _isSnapAvailable = true;
                        _isProtocolPaused = false;
                        _isProtocolActive = false;
                        _isProtocolFrozen = false;
                    });
        }

        /// <summary>
        /// Sets the protocol status to acquire.
        /// </summary>
        internal void SetProtocolStatusToAcquire()
        {
            _UpdateStatusParameters(
                () =>
                    {
                        // Starting a protocol drops requests left over from an earlier run, along
                        // with paused and frozen state.
                        _pendingRequest = ProtocolControlRequest.None;
                        _isProtocolPaused = false;
                        _isProtocolFrozen = false;
                        _isProtocolActive = true;
                    });
        }

        /// <summary>
        /// Sets the live mode status.
        /// </summary>
        /// <param name="newLiveMode">if set to <c>true</c> [new live mode].</param>
        internal void SetLiveModeStatus(bool newLiveMode)
        {
            if (_UpdateStatusParameters(
                () =>
                    {
                        _isInLiveMode = newLiveMode;
                    },
                () => newLiveMode != _isInLiveMode))
            {
                // IsInLiveMode is the only property that raises PropertyChanged, and only when the
                // live-mode value actually changed.
                _RaisePropertyChanged("IsInLiveMode");
            }
        }

        /// <summary>
        /// Sets the single snap mode status.
        /// </summary>
        /// <param name="newSingleSnapMode">if set to <c>true</c> [new single snap mode].</param>
        internal void SetSingleSnapModeStatus(bool newSingleSnapMode)
        {
            _UpdateStatusParameters(
                () =>
                {
                    // Single snap outranks every state except a missing camera while it is set.
                    _isInSingleSnap = newSingleSnapMode;
                },
                () => _isInSingleSnap != newSingleSnapMode);
        }

        /// <summary>
        /// Notifies the AcquisitionStatusMonitor that a plane ready event has been completed.
        /// </summary>
        internal void PlaneReadyEventHandled()
        {
            // Each call must pair with an earlier PlaneReadyEventQueued. Otherwise the counter
            // goes negative and IsStatusInactive stays false.
            Interlocked.Decrement(ref _pendingPlaneReadyEventCounter);
        }

        /// <summary>
        /// Notification that an acquisition protocol has come out of its pause.
        /// </summary>
        internal void ProtocolPauseComplete()
        {
            _UpdateStatusParameters(
                () =>
                    {
                        _isProtocolPaused = false;
                        // Only a pending Resume is consumed here. A request made during the pause,
                        // such as Cancel, stays pending.
                        if (_pendingRequest == ProtocolControlRequest.Resume)
                        {
                            _pendingRequest = ProtocolControlRequest.None;
                        }
                    });
        }

        /// <summary>
        /// Handles the active camera change.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void _HandleActiveCameraChange(
            object sender,
            EventArgs e)
        {
            // CameraChanging is published first so listeners always see a transition. The status
            // is then recomputed from the new camera, and with no camera it becomes Unavailable.
            Status.SetValue(AcquisitionStatus.CameraChanging);
            // The empty action forces a recompute with no field change.
            _UpdateStatusParameters(() => { });
        }

        #endregion Public Methods

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the property changed.
        /// </summary>
        /// <param name="info">The info.</param>
        private void _RaisePropertyChanged(string info)
        {
            // The handler is copied to a local so that an unsubscribe on another thread between
            // the null check and the call cannot cause a null dereference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion INotifyPropertyChanged Members
    }
}

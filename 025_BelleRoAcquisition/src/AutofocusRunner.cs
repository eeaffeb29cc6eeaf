/*
 * Finds the Z position with the highest focus score by snapping images while moving the autofocus
 * Z motor. It first visits evenly spaced positions across a range centred on a given Z, then
 * narrows in around the best one. AcquisitionRunAutofocus drives the loop: _MoveToInitialPosition
 * resets the search state, and each pass snaps, scores the pixels and records the position. Each
 * pass then either keeps the best step-search result or calls _FindNextBinarySearchRange, and
 * _CalculateZPosition turns the step counter into the next motor target. RunAutofocus runs this on
 * the caller's thread and AsynchronousAutofocus on a background job; both set Status to Running
 * under _statusLock and back to Idle afterwards, raising AutofocusStatusChanged each time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.Hardware;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class AutofocusRunner : ParameterSuite, IAutofocusRunner
    {
        public AutofocusRunner()
            : base(AutofocusID)
        {
            // create jobs
            _autofocusJob = ThreadManager.CreateJobRunner(AutofocusID);

            // create parameters
            Status = ValueParameter<AutofocusStatus>.Create(this,
                AutofocusStatusID,
                UserStrings.StatusDisplayName,
                UserStrings.StatusDescription,
                AutofocusStatus.Idle);

            this.Status.UiIsVisible = false;

            // init data membes
            _listOfScores = new List<KeyValuePair<double, double>>();
            _statusLock = new object();
            this.AutofocusSetting = new AutofocusSetting();
        }

        public int CurrentAutofocusStep
        {
            get { return _currentStep; }
        }

        /// <summary>
        /// Number of step-search intervals, ceil(Range / StepSize), or 0 if either is not positive;
        /// the local range holds StepSize and step holds Range. Example: Range 10, StepSize 3 gives
        /// ceil(3.33) = 4, so the step phase snaps at steps 0..4, five positions.
        /// </summary>
        public int CountOfStepSearchMoves
        {
            get
            {
                if (this.AutofocusSetting != null)
                {
                    var range = this.AutofocusSetting.StepSize.GetValue();
                    var step = this.AutofocusSetting.Range.GetValue();
                    if (range <= 0 || step <= 0) return 0;
                    var count = Math.Ceiling(step / range);
                    return Convert.ToInt32(count);
                }
                return 0; 
            }
        }

        /// <summary>
        /// Recomputes _adjustedStepSearchStepSize as a side effect, so reading this changes state.
        /// Returns 0 when that spacing is no larger than Accuracy or Range is below Accuracy, else
        /// ceil(log2(spacing / Accuracy)) + 1. Example: Range 10, StepSize 3 gives spacing 10 / 5 =
        /// 2; with Accuracy 0.5, log2(4) = 2, so 3 moves.
        /// </summary>
        public int CountOfBinarySearchMoves
        {
            get
            {
                if (this.AutofocusSetting == null) return 0;

                ReCalculateStepSearchStepSize();
                if (_adjustedStepSearchStepSize <= this.AutofocusSetting.Accuracy.GetValue() ||
                    this.AutofocusSetting.Range.GetValue() < this.AutofocusSetting.Accuracy.GetValue())
                {
                    return 0;
                }
                var count = Math.Log(_adjustedStepSearchStepSize / this.AutofocusSetting.Accuracy.GetValue(), 2);
                var ceilingCount = (int) Math.Ceiling(count);
                return (ceilingCount + 1);
            }
        }
        
        public AutofocusSetting AutofocusSetting { get; private set; }
        
        public ValueParameter<AutofocusStatus> Status { get; private set; }

        /// <summary>
        /// Returns at once; _centerZ is stored because the job handler reads it rather than taking
        /// an argument. If the job is already busy, Status is still set to Running and the event
        /// raised, but no new job starts.
        /// </summary>
        public void AsynchronousAutofocus(double centerZ)
        {
            _centerZ = centerZ;

            // acquisition status check
            var acqStatusMonitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            if (!acqStatusMonitor.IsSnapAvailable)
            {
                throw new AcquisitionFailureException(
                    "Cannot run autofocus while another acquisition is active.");
            }

            lock (_statusLock)
            {
                // start Autofocus, a very concise state
                Status.SetValue(AutofocusStatus.Running);
            }

            // raise an event to notify listeners of AutofocusStatus change
            _RaiseAutoFocusStatusChanged(new EventArgs());

            if (!_autofocusJob.IsBusy)
            {
                // apply active channel to the device
                AcquisitionManager.Manager.ProtocolManager.ApplyActiveChannelSetting();

                _autofocusJob.BeginJob(_HandleAutofocusRunnerJob, _HandleAutofocusRunnerJobCompleted, 0);
            }
        }

        /// <summary>
        /// Synchronous search returning the best position, or the best so far if cancelled. The
        /// loop snaps once per step index 0..countOfTotalMoves, and _listOfScores gets one entry
        /// per step, so a list index equals its step. Status is left to the callers.
        /// </summary>
        public double AcquisitionRunAutofocus(double centerZ, bool saveSnappedImage)
        {
            if (this.AutofocusSetting == null)
            {
                throw new AcquisitionFailureException("Autofocus setting is null");
            }
            // save for last
            AcquisitionData savedData = null;
            try
            {
                _centerZ = centerZ;
                
                AcquisitionSnap acqSnap = AcquisitionManager.Manager.AcquisitionSnap;
                if (acqSnap == null)
                {
                    throw new AcquisitionFailureException("Acquisition snap is null");
                }
                _MoveToInitialPosition();

                int countOfStepSearchMoves = CountOfStepSearchMoves;
                int countOfBinarySearchMoves = CountOfBinarySearchMoves;
                int countOfTotalMoves = countOfBinarySearchMoves + countOfStepSearchMoves;

                // Snaps are shown only when IsOnlyBestFocusImageDisplayed is set; the same flag
                // gates saving the last image below.
                bool runInvisibly = !this.AutofocusSetting.IsOnlyBestFocusImageDisplayed.GetValue();

                while (_currentStep <= countOfTotalMoves)
                {
                    // Checked only between snaps; after a break the motor is not moved to the best
                    // position.
                    if (_isCancelRequested)
                    {
                        break;
                    }

                    // snap image
                    if (savedData != null)
                    {
                        savedData.Release();
                        savedData = null;
                    }
                    savedData = acqSnap.InternalSnapWithoutCheckingStatus(runInvisibly);

                    if (savedData == null)
                    {
                        throw new AcquisitionFailureException(
                            "Autofocus failed because acquisition data not available");
                    }

                    // calculate focus score for this snap
                    var score = PixelsProcessingOperator.FocusEvaluator(savedData.Pixels, (AutofocusAlgorithm)this.AutofocusSetting.Algorithm.GetValue());

                    // calculate Z position for this snap
                    double position = _CalculateZPosition();

                    // save the postion and score in to a list
                    _listOfScores.Add(new KeyValuePair<double, double>(position, score));

                    // animate the Z device
                    if (_currentStep <= countOfStepSearchMoves)
                    {
                        // Step phase: ties keep the earlier position; _bestFocusScore starts at
                        // -1, so any higher first score replaces it.
                        if (score > _bestFocusScore)
                        {
                            _bestFocusScore = score;
                            _bestFocusPosition = position;
                        }
                    }
                    else
                    {
                        _FindNextBinarySearchRange();
                    }
                    // The counter advances before the next target is calculated, so the motor is
                    // already at the next step's Z for the following snap; after the final step it
                    // still moves once more.
                    _currentStep++;

                    double finalZPosition = _CalculateZPosition();
                    // When the client parameter is not modifiable the motor stays put, yet
                    // positions are recorded as calculated.
                    if (_autoFocusClientParameter.UiIsModifiable)
                    {
                        _autoFocusClientParameter.Value = finalZPosition;
                        // this call internally synchronizes the Z device - which slows us down
                        DeviceQueueManager.PushWaitForAllPeripheralOperations();
                    }
                }
                if (!_isCancelRequested)
                {
                    if (_autoFocusClientParameter.UiIsModifiable)
                    {
                        _autoFocusClientParameter.Value = _bestFocusPosition;
                        // this call will causes internal synchronization of the Z device - which slows us down
                        DeviceQueueManager.PushWaitForAllPeripheralOperations();
                        DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
                    }
                }

                // This is the snap from the final step, which need not be at the best position.
                if (savedData != null)
                {
                    if (!runInvisibly)
                    {
                        if (saveSnappedImage)
                        {
                            acqSnap.SaveAndDisplaySnapImage(savedData, UserStrings.AutofocusFunctionName);
                        }
                    }
                }
            }
            catch (AcquisitionFailureException e)
            {
                // handle all failures in AF throw new exception
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Critical);
                // Only AcquisitionFailureException is reported and rewrapped; other exceptions
                // pass through unreported.
                throw new AcquisitionFailureException("Auto focus failed", e);
            }
            finally
            {
                // The last snap is released here, also when a step throws; earlier snaps are
                // released in the loop before the next snap.
                if (savedData != null)
                {
                    savedData.Release();
                }
            }
            return _bestFocusPosition;
        }

        [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly")]
        public event EventHandler<EventArgs> AutofocusStatusChanged;

        /// <summary>
        /// Only sets a flag polled by the loop; _MoveToInitialPosition clears it, so a request made
        /// before a run starts has no effect.
        /// </summary>
        public void RequestCancel()
        {
            _isCancelRequested = true;
        }

        /// <summary>
        /// Status returns to Idle first, then any error the job threw goes to the notification
        /// helper.
        /// </summary>
        private void _HandleAutofocusRunnerJobCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            _CompleteAutoFocus();
            if (e.Error != null)
            {
                s_notificationHelper.Error(NotificationCode.AutofocusRunnerJobError, new[] { e.Error.Message });
            }
        }

        private void _HandleAutofocusRunnerJob(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            AcquisitionRunAutofocus(_centerZ, true);
        }

        /// <summary>
        /// Same check and Running status as AsynchronousAutofocus, but the finally block returns
        /// Status to Idle even when the search throws.
        /// </summary>
        public double RunAutofocus(double centerZ)
        {
            // acquisition status check
            var acqStatusMonitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            if (!acqStatusMonitor.IsSnapAvailable)
            {
                throw new AcquisitionFailureException(
                    "Cannot acquire while another acquisition is active.");
            }
            double position;
            lock (_statusLock)
            {
                // start Autofocus, a very concise state
                Status.SetValue(AutofocusStatus.Running);
            }

            // raise an event to notify listeners of AutofocusStatus change
            _RaiseAutoFocusStatusChanged(new EventArgs());

            try
            {
                AcquisitionManager.Manager.ProtocolManager.ApplyActiveChannelSetting();
                position = AcquisitionRunAutofocus(centerZ, true);
            }
            finally 
            {
                _CompleteAutoFocus();
            }

            return position;
        }
        
        /// <summary>
        /// Divides Range into CountOfStepSearchMoves + 1 equal intervals; step positions sit at
        /// interval centres, so they fill the range. Range 10 with 4 moves gives 2.
        /// </summary>
        private void ReCalculateStepSearchStepSize()
        {
            _adjustedStepSearchStepSize = this.AutofocusSetting.Range.GetValue() / (CountOfStepSearchMoves + 1);
        }

        private void _CompleteAutoFocus()
        {
            lock (_statusLock)
            {
                // finish Autofocus, back to idle
                Status.SetValue(AutofocusStatus.Idle);
            }

            // raise an event to notify listeners of AutofocusStatus change
            _RaiseAutoFocusStatusChanged(new EventArgs());
        }

        /// <summary>
        /// Binary step 1 only records its score. At step 2 the better of the two points snapped at
        /// best ± half spacing becomes one bracket end, and the new best if it scores at least as
        /// well. From step 3 on, a midpoint scoring at least the best becomes best and upper bound
        /// with the old best as lower; otherwise it replaces the lower bound. Either way
        /// _binarySearchUpperBound ends equal to _bestFocusPosition, so upper means the better end,
        /// not the larger Z.
        /// </summary>
        private void _FindNextBinarySearchRange()
        {
            if (_currentStep - CountOfStepSearchMoves == 2)
            {
                if (_listOfScores.Count < _currentStep)
                {
                    throw new AcquisitionFailureException("Find binary search range failed"); 
                }
                int peakIndex;
                if (_listOfScores[_currentStep].Value >= _listOfScores[_currentStep - 1].Value)
                {
                    peakIndex = _currentStep;
                }
                else
                {
                    peakIndex = _currentStep - 1;
                }
                
                if (_listOfScores[peakIndex].Value >= _bestFocusScore)
                {
                    _binarySearchUpperBound = _listOfScores[peakIndex].Key;
                    _binarySearchLowerBound = _bestFocusPosition;
                    _bestFocusScore = _listOfScores[peakIndex].Value;
                    _bestFocusPosition = _listOfScores[peakIndex].Key;
                }
                else
                {
                    _binarySearchUpperBound = _bestFocusPosition;
                    _binarySearchLowerBound = _listOfScores[peakIndex].Key;
                }
            }
            if (_currentStep - CountOfStepSearchMoves > 2)
            {
                if (_listOfScores.Count <= _currentStep)
                {
                    throw new AcquisitionFailureException("Find binary search range failed");
                }
                if (_listOfScores[_currentStep].Value >= _bestFocusScore)
                {
                    _binarySearchLowerBound = _binarySearchUpperBound;
                    _binarySearchUpperBound = _listOfScores[_currentStep].Key;
                    _bestFocusScore = _listOfScores[_currentStep].Value;
                    _bestFocusPosition = _listOfScores[_currentStep].Key;
                }
                else
                {
                    _binarySearchLowerBound = _listOfScores[_currentStep].Key;
                }
            }
        }

        /// <summary>
        /// Counts are read once by the loop while positions are recomputed from settings on every
        /// step, so they agree only if the settings stay unchanged during a run.
        /// </summary>
        private void _MoveToInitialPosition()
        {
            _listOfScores.Clear();
            _isCancelRequested = false;
            _currentStep = 0;
            _bestFocusScore = -1;
            _bestFocusPosition = double.MinValue;
            ReCalculateStepSearchStepSize();

            if (AcquisitionManager.Manager.AutofocusZMotor == null)
            {
                throw new AcquisitionFailureException("Autofocus Z motor is unknown");
            }

            if (!AcquisitionManager.Manager.AutofocusZMotor.IsConnected)
            {
                throw new AcquisitionFailureException("Autofocus Z motor is not connected"); 
            }

            _autoFocusClientParameter = AcquisitionManager.Manager.AutofocusZMotor.ClientParameter;

            // initialize the position of the first movement
            double finalZPosition = _CalculateZPosition();
            if (_autoFocusClientParameter.UiIsModifiable)
            {
                _autoFocusClientParameter.Value = finalZPosition;
                // this call internally syncronizes our Z device - which slows us down
                DeviceQueueManager.PushWaitForAllPeripheralOperations();
            }
        }

        /// <summary>
        /// Example: centre 0, Range 10, Accuracy 0.5 accepts [-5.0005, 5.0005].
        /// </summary>
        private bool _IsPositionOutOfRange(double position)
        {
            bool isOutOfRange = false;

            // instead of using double.Epsilon directly, use it adaptively (* 0.001) in case the accuracy is large
            double lower = _centerZ + (-this.AutofocusSetting.Range.GetValue() / 2) - this.AutofocusSetting.Accuracy.GetValue() * 0.001;
            double upper = _centerZ + this.AutofocusSetting.Range.GetValue() / 2 + this.AutofocusSetting.Accuracy.GetValue() * 0.001;

            if (position > upper || position < lower)
            {
                isOutOfRange = true;
            }
            return isOutOfRange;
        }

        /// <summary>
        /// Step phase: lowerBound + spacing/2 + spacing × step, e.g. centre 0, Range 10, spacing 2
        /// gives -4, -2, 0, 2, 4. Binary steps 1 and 2 go to best minus then plus half the spacing
        /// (Math.Sign gives -1, then +1), e.g. best 2 gives 1 and 3. Later steps take the bracket
        /// midpoint, which is not range-checked.
        /// </summary>
        private double _CalculateZPosition()
        {
            if (this.AutofocusSetting == null)
            {
                throw new AcquisitionFailureException("Autofocus setting is null");
            }
            double lowerBound = _centerZ + (-this.AutofocusSetting.Range.GetValue() / 2);  // now lowerBound points to the start of the Z's range
            if (_currentStep <= CountOfStepSearchMoves)
            {
                // it is on the step search phase
                double stepSearchStepSize = _adjustedStepSearchStepSize;
                double stepSearchPostion = lowerBound + stepSearchStepSize / 2 + stepSearchStepSize * _currentStep;
                if (_IsPositionOutOfRange(stepSearchPostion))
                {
                    throw new AcquisitionFailureException("Invalid focus position");
                }
                return stepSearchPostion;
            }

            // it is on the binary search phase
            int currentBinaryStep = _currentStep - CountOfStepSearchMoves;

            if (currentBinaryStep <= 0)
            {
                throw new AcquisitionFailureException("Invalid binary search step");
            }

            if (currentBinaryStep <= 2)
            {
                // first two steps before peak detection
                double currentBinaryMove = _bestFocusPosition +
                                           Math.Sign(currentBinaryStep - 1.5)*
                                           _adjustedStepSearchStepSize/2;
                if (_IsPositionOutOfRange(currentBinaryMove))
                {
                    throw new AcquisitionFailureException("Invalid focus position");
                }
                return currentBinaryMove;
            }
            return (_binarySearchUpperBound + _binarySearchLowerBound) / 2;
        }

        /// <summary>
        /// Listeners receive a null sender; the delegate is copied so a handler removed between
        /// check and call cannot cause a null call.
        /// </summary>
        private void _RaiseAutoFocusStatusChanged(EventArgs e)
        {
            var thisEvent = AutofocusStatusChanged;
            if (thisEvent != null)
            {
                thisEvent(null, e);
            }
        }

        private const string AutofocusID = "Autofocus";
        private const string AutofocusStatusID = "AutofocusStatus";
        private const string ResourceFacilityName = "AutofocusRunner";
        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(ResourceFacilityName);

        private readonly BackgroundJobRunner _autofocusJob;

        /// <summary>
        /// (Z position, focus score) pairs, one per step, indexed by step number.
        /// </summary>
        private readonly List<KeyValuePair<double, double>> _listOfScores;
        private readonly object _statusLock;
        private double _adjustedStepSearchStepSize;
        private AcquisitionClientParameter _autoFocusClientParameter;
        private double _bestFocusPosition;
        private double _bestFocusScore;
        private double _binarySearchLowerBound;
        private double _binarySearchUpperBound;
        private double _centerZ;

        private int _currentStep;

        private bool _isCancelRequested;
    }
}

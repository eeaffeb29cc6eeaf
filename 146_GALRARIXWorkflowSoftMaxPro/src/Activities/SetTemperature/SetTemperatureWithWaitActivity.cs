/*
 * Sets the instrument's plate temperature from a text value and can wait until the instrument
 * reaches it. ExecuteAsync validates the entry against the instrument's range, tracks a log record
 * and runs ExecuteSetTemperature on a pool thread. That worker links the cancel and pause tokens,
 * waits for the instrument to be idle, sends the set point and then polls until the target is
 * reached. Cancel and EndExecute signal the shared event so any waiting thread is released, and
 * EndExecute tracks which outcome occurred.
 */
using System;
using System.Threading;
using System.Activities;
using System.Diagnostics;
using System.Threading.Tasks;
using SoftMaxPro;
using SoftMaxPro.Services;
using System.Activities.Tracking;
using GALRARIX.Workflow.SoftMaxPro.ActivityValidation;
using GALRARIX.Workflow.SoftMaxPro.Properties;

namespace GALRARIX.Workflow.SoftMaxPro.Activities.SetTemperature
{
    public class SetTemperatureWithWaitActivity : ValidatedAsyncActivity<bool>, IDisposable
    {
        /// <summary>
        /// Instrument temperature wrapper.
        /// </summary>
        private TemperatureFromInstrument _temperatureFromInstrument;

        /// <summary>
        /// To set and wait event.
        /// </summary>
        private ManualResetEventSlim _waitForSetTemperatureToFinishEvent;

        /// <summary>
        /// Check whether set temperature supported.
        /// </summary>
        private bool _isSetTemperatureSupported;

        /// <summary>
        /// Wait to true and Temperature control is on. Wait for instrument to reach target temperature.
        /// </summary>
        public bool WaitTemperatureToRise { get; set; }

        /// <summary>
        /// Temperature to set in instrument.
        /// </summary>
        public string TemperatureToSet { get; set; }

        /// <summary>
        /// Promote activity to on/off temperature control.
        /// </summary>
        public bool IsTemperatureControlOn { get; set; }

        /// <summary>
        /// Gets temperature control range from instrument.
        /// </summary>
        public double MinimumTemperature { get; set; }

        /// <summary>
        /// Gets temperature control range from instrument.
        /// </summary>
        public double MaximumTemperature { get; set; }

        /// <summary>
        /// Cancellation token.
        /// </summary>
        public CancellationToken Token { get; private set; }


        /// <summary>
        /// Maximum shake time.
        /// </summary>
        public int MaximumShakeTime;

        /// <summary>
        /// Minimum shake time.
        /// </summary>
        public int MinimumShakeTime;

        /// <summary>
        /// Defaults are control on, waiting enabled, 25 degrees and a range of 15 to 45; during
        /// validation MaximumTemperature is replaced with the instrument's value when an instrument
        /// is available.
        /// </summary>
        public SetTemperatureWithWaitActivity()
        {
            DisplayName = "Set Temperature";
            WaitTemperatureToRise = true;
            IsTemperatureControlOn = true;
            TemperatureToSet = "25";
            MinimumTemperature = 15;
            MaximumTemperature = 45;
        }

        protected override Task<bool> ExecuteAsync(AsyncCodeActivityContext context, CancellationToken cancelToken)
        {
            context.GetExtension<ILogger>()?.Debug($"[{nameof(SetTemperatureWithWaitActivity)}] ExecuteAsync.");

            // Validation
            var validationResult = IsActivityValid(context);
            // Validation also runs at execution time, so an out-of-range or non-numeric entry
            // fails the activity with ValidationException before any instrument call.
            if (!validationResult.IsValid)
            {
                throw new ValidationException(validationResult.Message);
            }

            var pauseToken = context.GetExtension<PauseRequestService>();
            Token = cancelToken;
            _isSetTemperatureSupported = false;
     
            string logMessage;
            if (!IsTemperatureControlOn)
            {
                // Turning control off overwrites TemperatureToSet on the activity itself, so the
                // stored value stays "0.0" after the run and the instrument is sent 0.
                TemperatureToSet = "0.0";
                logMessage = string.Format(Resources.SetTemperature_SetTemperatureLogMessage, TemperatureToSet);
            }
            else
            {
                logMessage = string.Format(Resources.SetTemperature_SetTemperatureLogMessage, TemperatureToSet) + 
                (WaitTemperatureToRise ? Resources.SetTemperature_SetTempearatureAndWaitToRiseLogMessage : "");
            }
            context.Track(new SmpCustomTrackingRecord(logMessage, TraceLevel.Info));

            // Set temperature.
            return Task.Run(() => ExecuteSetTemperature(cancelToken, pauseToken.Token), cancelToken);
        }
    
   
        private bool ExecuteSetTemperature(CancellationToken cancelToken, CancellationToken pauseToken)
        {
            // The linked source reports cancellation when either the workflow cancels or a pause
            // is requested, so a pause also ends the idle waits and makes the method return false.
            var localTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, pauseToken);

            // Obtain instrument object.
            var instrument = ApplicationServiceProvider.Instrument;

            if (IsTemperatureControlOn)
            {
                // The event is created already signalled, so the wait that follows does not block.
                _waitForSetTemperatureToFinishEvent = new ManualResetEventSlim(true);
                SafeWaitForSetTemperatureToFinish(localTokenSource.Token);
            }

            // A parse failure leaves tempRealSet at 0; with control on, validation has already
            // rejected non-numeric text, and with control off the text is "0.0".
            Double.TryParse(TemperatureToSet, out double tempRealSet);
            WaitForInstrumentIdleState(localTokenSource.Token);

            // With control off the set point of 0 is still sent, but its result is not used and
            // execution falls through to the final return.
            if (instrument.SetTemperature(tempRealSet) && IsTemperatureControlOn)
            {
                _isSetTemperatureSupported = true;
                _temperatureFromInstrument = new TemperatureFromInstrument(instrument, tempRealSet);

                WaitForInstrumentIdleState(localTokenSource.Token);
                // Each pass waits at least one second inside WaitForInstrumentIdleState, so the
                // target is checked about once per second; with WaitTemperatureToRise false the
                // loop is skipped and the method returns as soon as the set point is accepted.
                while (!_temperatureFromInstrument.IsInstrumentTempertureAtTarget() && WaitTemperatureToRise)
                {
                    if (pauseToken.IsCancellationRequested)
                    {
                        // On pause the set point drops to 0 and the loop ends; because the linked
                        // token is then cancelled, the method returns false.
                        instrument.SetTemperature(0);
                        SafeWaitForSetTemperatureToFinish(cancelToken);
                        break;
                    }

                    if (cancelToken.IsCancellationRequested)
                    {
                        instrument.SetTemperature(0);
                        break;
                    }

                    WaitForInstrumentIdleState(localTokenSource.Token);
                }

                return !localTokenSource.IsCancellationRequested;
            }

            // Reached when control is off or the instrument rejects the setting; the off path
            // succeeds unless cancelled, a rejected setting returns false.
            return !IsTemperatureControlOn && !localTokenSource.IsCancellationRequested;
        }

        /// <summary>
        /// Swallows the cancellation exception so that a cancelled wait simply returns instead of
        /// faulting the task.
        /// </summary>
        private void SafeWaitForSetTemperatureToFinish(CancellationToken cancellationToken)
        {
            try
            {
                _waitForSetTemperatureToFinishEvent.Wait(cancellationToken);
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Releasing the event before the base cancel lets a worker blocked in
        /// SafeWaitForSetTemperatureToFinish continue; the event is created only when control is
        /// on, hence the guard and the null check.
        /// </summary>
        protected override void Cancel(AsyncCodeActivityContext context)
        {
            if (IsTemperatureControlOn)
            {
                _waitForSetTemperatureToFinishEvent?.Set(); //need to signal so that no one is stuck
            }
            base.Cancel(context);
        }

        protected override bool EndExecute(AsyncCodeActivityContext context, IAsyncResult result)
        {
            // Get logger
            var logger = context.GetExtension<ILogger>();
            logger?.Debug($"[{nameof(SetTemperatureWithWaitActivity)}] EndExecute.");

            // figure out if instrument supports set temp
            if (!((Task)result).IsFaulted && !context.IsCancellationRequested && _isSetTemperatureSupported)
            {
                var message = Resources.SetTemperature_FinishLogMsg;
                logger?.Debug($"[{nameof(SetTemperatureWithWaitActivity)}] EndExecute.  {message}");
            }
            else if(!IsTemperatureControlOn)
            {
                // With control off, _isSetTemperatureSupported stays false from the reset in
                // ExecuteAsync, so the first test always fails and this turn-off record is
                // tracked.
                context.Track(new SmpCustomTrackingRecord(Resources.SetTemperature_TurnOffLogMsg, TraceLevel.Info));
            }
            else
            {
                // With control on, a faulted or cancelled run, or one where the instrument
                // rejected the set point, is tracked here as not supported.
                context.Track(new SmpCustomTrackingRecord(Resources.SetTemperature_NotSupportedLogMsg, TraceLevel.Info));
            }

            if (context.IsCancellationRequested)
            {
                logger?.Debug($"[{nameof(SetTemperatureWithWaitActivity)}] EndExecute. Canceled");
                // MarkCanceled records the activity as cancelled rather than completed.
                context.MarkCanceled();
            }

            if (IsTemperatureControlOn)
            {
                _waitForSetTemperatureToFinishEvent?.Set();
            }

            return base.EndExecute(context, result);
        }

        protected override ValidationResult IsActivityValid(ActivityContext env)
        {
            // The instrument's reported maximum replaces the stored one whenever a provider and an
            // instrument are present; otherwise the previous value (45 by default) is kept, and
            // the minimum is never updated here.
            MaximumTemperature = ApplicationServiceProvider?.Instrument?.MaximumTemperature() ?? MaximumTemperature;

            if (IsTemperatureControlOn)
            {
                var errorMessage = string.Format(Resources.SetTemperatureActivity_ErrorToolTip, MinimumTemperature, MaximumTemperature);

                if (string.IsNullOrEmpty(TemperatureToSet) || !Double.TryParse(TemperatureToSet, out var temp))
                {
                    return new ValidationResult(false, errorMessage);
                }

                // Validate if temperature is between range.
                if (temp < MinimumTemperature || temp > MaximumTemperature)
                {
                    // For example, with a range of 15 to 45, "50" or "10" fails here while "37.5"
                    // passes; with control off no range check is made at all.
                    return new ValidationResult(false, errorMessage);
                }
            }
            return ValidationResult.ValidResult;
        }

        public void Dispose()
        {
        }
    }
}

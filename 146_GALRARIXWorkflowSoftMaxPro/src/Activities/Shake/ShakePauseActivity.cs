/*
 * Shakes the plate for a whole number of seconds entered as text. ExecuteAsync validates the
 * value, tracks a log record and starts ExecuteShake on a pool thread. The worker waits for the
 * instrument to go idle, starts shaking and then loops until _isShakeDone is set. That happens
 * when a one-second timer has counted up to the requested time, or on pause, workflow cancellation
 * or Cancel. The timer callback, Cancel and the worker share _isShakeDone, the shake event and the
 * instrument, and EndExecute logs the outcome.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Activities;
using System.Diagnostics;
using System.Threading.Tasks;
using SoftMaxPro;
using SoftMaxPro.Services;
using System.Activities.Tracking;
using System.Timers;
using GALRARIX.Workflow.SoftMaxPro.ActivityValidation;
using GALRARIX.Workflow.SoftMaxPro.Properties;
using Timer = System.Timers.Timer;

namespace GALRARIX.Workflow.SoftMaxPro.Activities.Shake
{
    public class ShakePauseActivity : ValidatedAsyncActivity<bool>, IDisposable
    {
        private ManualResetEventSlim _waitForShakeToFinishEvent;
        /// <summary>
        /// Cancellation token.
        /// </summary>
        private CancellationToken _cancellationToken;

        private int _shakeWaitTime;

        private int _shakeTime;
        /// <summary>
        /// One timer instance is reused across runs; InitializeShakeTimer re-attaches its handler
        /// each time.
        /// </summary>
        private readonly Timer _shakeTimer = new Timer();

        private bool _isShakeDone;

        private bool _isShakeSupported;

        public string ShakeTimeToSet { get; set; }

        /// <summary>
        /// Maximum shake time.
        /// </summary>
        public int MaximumShakeTime;

        /// <summary>
        /// Minimum shake time.
        /// </summary>
        public int MinimumShakeTime;

        /// <summary>
        /// Defaults are 5 seconds, with an allowed range of 1 to 999.
        /// </summary>
        public ShakePauseActivity()
        {
            DisplayName = "Shake"; //Initialize display name.

            ShakeTimeToSet = "5";
            MinimumShakeTime = 1;
            MaximumShakeTime = 999;
            _isShakeDone = false;
            _isShakeSupported = false;
        }

        protected override Task<bool> ExecuteAsync(AsyncCodeActivityContext context, CancellationToken cancelToken)
        {
            context.GetExtension<ILogger>()?.Debug($"[{nameof(ShakePauseActivity)}] ExecuteAsync.");

            // Validation
            var validationResult = IsActivityValid(context);
            if (!validationResult.IsValid)
            {
                throw new ValidationException(validationResult.Message);
            }

            var pauseToken = context.GetExtension<PauseRequestService>();
            _cancellationToken = cancelToken;
            // Both flags are reset on every run because the same instance can run again; a stale
            // true would end the loop at once or log success.
            _isShakeDone = false;
            _isShakeSupported = false;
            
            var logMessage = string.Format(Properties.Resources.ShakePauseActivity_ShakingForLogMessage, ShakeTimeToSet);
            context.Track(new SmpCustomTrackingRecord(logMessage, TraceLevel.Info));

            // Shake
            return Task.Run(() => ExecuteShake(cancelToken, pauseToken.Token), cancelToken);
        }

        private bool ExecuteShake(CancellationToken cancelToken, CancellationToken pauseToken)
        {
            var instrument = ApplicationServiceProvider.Instrument;

            // The first idle wait uses only the cancel token, so an instrument that does not go
            // idle within the default timeout raises TimeoutException unless the user cancelled.
            if (!WaitForInstrumentIdleState(cancelToken))
            {
                //if operation has been canceled by user then no need to throw timeout exception.
                if (cancelToken.IsCancellationRequested)
                {
                    return false;
                }

                throw new TimeoutException(Resources.ReadPlateActivity_FailedToStartInstrumentBusyMessage);
            }

            _waitForShakeToFinishEvent = new ManualResetEventSlim(true);
            // The linked token also fires on pause, so the later waits end early and the final
            // return is false after a pause or a cancel.
            var localTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, pauseToken);
            WaitForInstrumentIdleState(localTokenSource.Token);
            SafeWaitForShakeToFinish(localTokenSource.Token);

            // If StartShake returns false the loop is skipped, _isShakeSupported stays false and
            // EndExecute tracks the not-supported record.
            if (instrument.StartShake())
            {
                _isShakeSupported = true;
                // Validation has already ensured the text is an integer between 1 and 999, so the
                // parse succeeds here; for example, "5" gives five timer ticks, about five
                // seconds.
                Int32.TryParse(ShakeTimeToSet, NumberStyles.Integer, CultureInfo.CurrentCulture, out var shakeTimeReal);
                _shakeTime = shakeTimeReal;
                InitializeShakeTimer();
                _shakeWaitTime = 0;
                // The loop rechecks the flag and tokens with no delay; it ends when
                // OnShakeStartTimer or Cancel sets _isShakeDone, or when a token fires below.
                while (!_isShakeDone)
                {
                    if (pauseToken.IsCancellationRequested)
                    {
                        // On pause the shake stops and the timer is disabled; the wait that
                        // follows uses only the cancel token.
                        instrument.StopShake();
                        _isShakeDone = true;
                        _shakeTimer.Enabled = false;
                        SafeWaitForShakeToFinish(cancelToken);

                    }
                    if (cancelToken.IsCancellationRequested)
                    {
                        instrument.StopShake();
                        _isShakeDone = true;
                        _shakeTimer.Enabled = false;
                    }
                }
            }
            WaitForInstrumentIdleState(localTokenSource.Token);
            return !localTokenSource.IsCancellationRequested;
        }

        private void SafeWaitForShakeToFinish(CancellationToken cancellationToken)
        {
            try
            {
                _waitForShakeToFinishEvent.Wait(cancellationToken);
            }
            catch (OperationCanceledException)
            {
            }
        }


        /// <summary>
        /// Cancel activity.
        /// </summary>
        protected override void Cancel(AsyncCodeActivityContext context)
        {
            // Stopping the instrument, signalling the event and setting the flag together release
            // the worker loop and any pending wait.
            ApplicationServiceProvider.Instrument.StopShake();
            _waitForShakeToFinishEvent?.Set(); //need to signal so that no one is stuck
            _isShakeDone = true;
            base.Cancel(context);
        }

        protected override bool EndExecute(AsyncCodeActivityContext context, IAsyncResult result)
        {
            // Signalling first ensures no thread is left waiting on the event once the activity
            // finishes.
            _waitForShakeToFinishEvent?.Set();
            var logger = context.GetExtension<ILogger>();
            logger?.Debug($"[{nameof(ShakePauseActivity)}] EndExecute.");

            if (!((Task)result).IsFaulted && !context.IsCancellationRequested && _isShakeSupported)
            {
                var message = Resources.Shake_FinishLogMsg;
                logger?.Debug(message);

                // arbitrary wait time
                Thread.Sleep(100);

            }
            else
            {
                // This record is tracked for any faulted or cancelled run, as well as when
                // StartShake returned false.
                context.Track(new SmpCustomTrackingRecord(Resources.Shake_NotSupportedLogMsg, TraceLevel.Info));
            }

            if (context.IsCancellationRequested)
            {
                context.MarkCanceled();
            }

            return base.EndExecute(context, result);
        }

        public void InitializeShakeTimer()
        {
            // Removing the handler before adding it keeps a single handler attached, so repeated
            // runs do not count each tick twice.
            _shakeTimer.Elapsed -= OnShakeStartTimer;
            _shakeTimer.Elapsed += OnShakeStartTimer;
            _shakeTimer.Interval = 1000;
            _shakeTimer.Enabled = true;
        }

        public void OnShakeStartTimer(Object source, ElapsedEventArgs e)
        {
            try
            {
                // Runs on a timer thread once per second; when the count equals the requested
                // seconds, the timer is disabled, shaking stops and the flag releases the worker
                // loop.
                _shakeWaitTime++;
                if (_shakeWaitTime == _shakeTime)
                {
                    // Stop shaking instrument.
                    _shakeTimer.Enabled = false;
                    ApplicationServiceProvider.Instrument.StopShake();
                    _waitForShakeToFinishEvent.Set();
                    _isShakeDone = true;
                }
            }

            catch (Exception ex)
            {
                // Exceptions are written to the console and swallowed so they do not escape the
                // timer callback.
                Console.WriteLine(@"OnShakeStartTimer(): " + ex.Message);
            }
        }

        /// <summary>
        /// Validates the user shake value
        /// </summary>
        /// <param name="shakeValue"></param>
        public bool ValidateShakeValue(string shakeValue)
        {
            // The designer calls this on every text change, and the text is stored on the activity
            // even when it is out of range. For example, "1000" parses but exceeds 999, so it is
            // stored and false is returned. "abc" fails to parse, so "0.0" is stored, which later
            // fails IsActivityValid's integer parse.
            var isValid = Int32.TryParse(shakeValue, NumberStyles.Integer, CultureInfo.CurrentCulture, out var shakeValueToTry);

            if (isValid)
            {
                if (shakeValueToTry < MinimumShakeTime || shakeValueToTry > MaximumShakeTime)
                {
                    ShakeTimeToSet = shakeValue;
                    return false;
                }

                ShakeTimeToSet = shakeValue;
            }
            else
            {
                ShakeTimeToSet = "0.0";
                return false;
            }

            return true;
        }

        protected override ValidationResult IsActivityValid(ActivityContext env)
        {
            // Unlike ValidateShakeValue, this execution-time check never changes ShakeTimeToSet.
            var errorMessage = $"The shake time must be between  {MinimumShakeTime} and {MaximumShakeTime}.";

            if (string.IsNullOrEmpty(ShakeTimeToSet) || !Int32.TryParse(ShakeTimeToSet, out var temp))
            {
                return new ValidationResult(false, errorMessage);
            }

            // Validate if shake time is between range.
            if (temp < MinimumShakeTime || temp > MaximumShakeTime)
            {
                return new ValidationResult(false, errorMessage);
            }
            return ValidationResult.ValidResult;
        }

        public void Dispose()
        {
            
        }
    }
}

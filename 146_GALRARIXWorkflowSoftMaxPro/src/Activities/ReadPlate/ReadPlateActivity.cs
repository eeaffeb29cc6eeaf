using System;
using System.Activities;
using System.Activities.Tracking;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using GALRARIX.Workflow.SoftMaxPro.ActivityValidation;
using GALRARIX.Workflow.SoftMaxPro.Properties;
using SoftMaxPro;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.Activities.ReadPlate
{
    public class ReadPlateActivity : ValidatedAsyncActivity<bool>, IDisposable
    {
        /// <summary>
        /// Idle timeout in milliseconds (60 s), used only after a read ends.
        /// </summary>
        private const int ExtendedInstrumentIdleTimeout = 60000;

        private ManualResetEventSlim _waitForReadToFinishEvent;

        private CancellationToken _cancellationToken;

        public string SectionNameToRead { get; set; }

        public string ExperimentNameToRead { get; set; }

        #region Constructors and Private Methods

        public ReadPlateActivity()
        {
            DisplayName = Resources.ReadActivity_DisplayName;
        }

        private IEnumerable<IPlateSectionPublic> GetAvailablePlateSections()
        {
            // A missing document service, document or section list gives an empty sequence instead
            // of null.
            return DocumentServices?.Document?.AllSections?.OfType<IPlateSectionPublic>() 
                   ?? Array.Empty<IPlateSectionPublic>();
        }

        /// <summary>
        /// The available plate section with the given name in the given experiment, or null.
        /// </summary>
        private IPlateSectionPublic FindPlateSection(string sectionName, string experimentName)
        {
            return GetAvailablePlateSections().FirstOrDefault(obj =>
                obj.Name == sectionName && obj.GetExperimentName() == experimentName);
        }

        /// <summary>
        /// Execute the read experiment.
        /// </summary>
        /// <param name="context">Activity context.</param>
        /// <param name="cancelToken">Cancellation token used to cancel reads.</param>
        /// <returns>True if activity executed without canceling, False otherwise.</returns>
        protected override Task<bool> ExecuteAsync(AsyncCodeActivityContext context, CancellationToken cancelToken)
        {
            var logger = context.GetExtension<ILogger>();
            logger?.Debug($"[{nameof(ReadPlateActivity)}] ExecuteAsync.");

            var pauseToken = context.GetExtension<PauseRequestService>();
            // Kept for EndExecute, which has no token of its own but still has to honour user
            // cancellation while it waits for idle.
            _cancellationToken = cancelToken;
            // See if the selected section is valid/available
            var sectionToRead = GetValidSectionToRead(context);
            if (sectionToRead != null)
            {
                context.Track(
                    new SmpCustomTrackingRecord(
                        $"Starting experiment \"{sectionToRead.GetExperimentName()}\" section \"{sectionToRead.Name}\" read.",
                        TraceLevel.Info));
            }
            else
            {
                context.Track(new SmpCustomTrackingRecord("Instrument was not able to start a read on selected section.", TraceLevel.Info));
            }
            // Asynchronously execute the read and wait for it to finish
            var task = Task.Run(() => ExecuteRead(sectionToRead, cancelToken, pauseToken.Token, logger), cancelToken);
            return task;
        }

        /// <summary>
        /// Gets a valid plate section to start a read on.
        /// </summary>
        /// <param name="context">Activity execution context.</param>
        /// <returns>Returns an object derived from <see cref="IPlateSectionPublic"/> of null if none could be started.</returns>
        private IPlateSectionPublic GetValidSectionToRead(AsyncCodeActivityContext context)
        {
            var logger = context.GetExtension<ILogger>();
            var sectionName = this.SectionNameToRead;
            var experimentName = this.ExperimentNameToRead;
            // Validation runs again at execution time because the document may have changed since
            // design time.
            var vr = this.IsActivityValid(context);
            if (!vr.IsValid)
            {
                throw new ValidationException(vr.Message);
            }

            var sectionToRead = FindPlateSection(sectionName, experimentName);

            if (sectionToRead == null)
            {
                var message = string.Format(Resources.ReadPlateActivity_SectionNotExistMessage, sectionName);
                logger?.Debug(message);
            }

            // if not idle, then return null to indicate the read couldn't start.
            if (!this.ApplicationServiceProvider.Instrument.IsIdle)
            {
                var message = string.Format(Resources.ReadPlateActivity_NotAbleToStartREadMessage, sectionName);
                logger?.Debug(message);
                sectionToRead = null;
            }

            return sectionToRead;
        }

        /// <summary>
        /// Executes the read
        /// </summary>
        /// <param name="sectionToRead"></param>
        /// <param name="cancelToken"></param>
        /// <param name="pauseToken"></param>
        /// <param name="logger"></param>
        /// <returns>True if the read completed, false if was canceled.</returns>
        private bool ExecuteRead(
            IPlateSectionPublic sectionToRead,
            CancellationToken cancelToken,
            CancellationToken pauseToken,
            ILogger logger)
        {
            var instrument = this.ApplicationServiceProvider.Instrument;

            // The timeout is false for both cancellation and a genuine timeout, so cancellation is
            // checked first to return false instead of throwing.
            if (!WaitForInstrumentIdleState(cancelToken))
            {
                if (cancelToken.IsCancellationRequested)
                {
                    return false; // cancelled
                }

                throw new TimeoutException(Resources.ReadPlateActivity_FailedToStartInstrumentBusyMessage);
            }

            // The section may have been left unset because the instrument was busy when execution
            // began; now that it is idle, look the section up again.
            if (sectionToRead == null)
            {
                sectionToRead = FindPlateSection(SectionNameToRead, ExperimentNameToRead);
            }

            // Create a merged token source that merges both processes that can cancel a read - user and pause
            var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, pauseToken);

            if (sectionToRead == null)
            {
                logger?.Debug("Instrument was not able to start a read on section.");

                return !linkedTokenSource.IsCancellationRequested;
            }

            // Wait for the read to finish
            instrument.ReaderStopped += this.InstrumentOnReaderStopped;
            // A new event is created for each read. The handler sets whichever event is current.
            _waitForReadToFinishEvent = new ManualResetEventSlim(false);
            if (!instrument.StartRead(sectionToRead))
            {
                var message = Resources.ReadPlateActivity_CanceledByUserMessage;
                logger?.Debug(message);

                // A failed start is not treated as an error. The result reflects only whether
                // cancellation or pause was requested.
                return !linkedTokenSource.IsCancellationRequested;
            }
            SafeWaitForReadToFinish(linkedTokenSource.Token);

            // If the read was interrupted by the pause button, finish the read
            if (pauseToken.IsCancellationRequested)
            {
                // instrument was told to pause, tell it to resume now
                this.ApplicationServiceProvider.Instrument.InterruptRead();
                this.SafeWaitForReadToFinish(cancelToken);
            }

            // If the read was canceled, stop it
            if (cancelToken.IsCancellationRequested )
            {
                this.ApplicationServiceProvider.Instrument.StopRead();
            }

            // Wait for the instrument to reach idle state
            WaitForInstrumentIdleState(linkedTokenSource.Token);

            // A pause counts as not completed, the same as a cancel.
            return !linkedTokenSource.IsCancellationRequested;
        }

        /// <summary>
        /// Safe method of executing wait for read to finish that ignores the OperationCanceledException.
        /// </summary>
        private void SafeWaitForReadToFinish(CancellationToken cancellationToken)
        {
            // WaitEvent.Wait OperationCanceledException can happen when the token is canceled
            try
            {
                _waitForReadToFinishEvent.Wait(cancellationToken);
            }
            catch (OperationCanceledException)
            {
                //intentionally left blank
            }
        }

        /// <summary>
        /// Event handler for the instrument when its reader
        /// stops executing.
        /// </summary>
        /// <param name="sender">Instrument.</param>
        /// <param name="eventArgs">Event args</param>
        private void InstrumentOnReaderStopped(object sender, EventArgs eventArgs)
        {
            // This can run on the instrument's thread, and it relies on _waitForReadToFinishEvent
            // having been created before StartRead.
            _waitForReadToFinishEvent.Set();
        }

        protected override void Cancel(AsyncCodeActivityContext context)
        {
            // tell the instrument to cancel the read as teh activity is being canceled.
            context.Track(new SmpCustomTrackingRecord("Stopping read.", TraceLevel.Info));
            // The stop request goes straight to the instrument because the worker task may be
            // blocked waiting for the reader to stop.
            ApplicationServiceProvider.Instrument.StopRead();

            base.Cancel(context);
        }

        /// <summary>
        /// Ends executions.
        /// </summary>
        /// <param name="context">Activity context.</param>
        /// <param name="result">Status of the task.</param>
        /// <returns>Flag indicating if the activity ended gracefully without cancel.</returns>
        protected override bool EndExecute(AsyncCodeActivityContext context, IAsyncResult result)
        {
            var logger = context.GetExtension<ILogger>();
            logger?.Debug($"[{nameof(ReadPlateActivity)}] EndExecute.");

            // The extended idle wait happens only for a successful, uncancelled run. A faulted or
            // cancelled run skips it and goes straight to cleanup.
            if (!((Task)result).IsFaulted && !context.IsCancellationRequested)
            {
                // wait for the instrument to report that its idle, indicating it might not report readerStopped
                var message = "Finishing read, waiting for instrument to idle";
                logger?.Debug($"[{nameof(ReadPlateActivity)}] {message}.");
                context.Track(new SmpCustomTrackingRecord(message, TraceLevel.Info));

                // Gives the instrument time to leave idle before polling, so a stale idle state is
                // not taken as the end of the read.
                Thread.Sleep(1000); // wait for the instrument to start idling state
                if (!WaitForInstrumentIdleState(_cancellationToken, ReadPlateActivity.ExtendedInstrumentIdleTimeout))
                {
                    context.Track(
                        new SmpCustomTrackingRecord(
                            Resources.ReadPlateActivity_FailedToEndInstrumentBusyMessage,
                            TraceLevel.Error));
                    throw new TimeoutException(Resources.ReadPlateActivity_FailedToEndInstrumentBusyMessage);
                }

                context.Track(new SmpCustomTrackingRecord("Finished read.", TraceLevel.Info));
            }

            if (context.IsCancellationRequested)
            {
                context.MarkCanceled();
            }

            // Unsubscribes on every path. Otherwise later reads would set a stale event on this
            // activity.
            ApplicationServiceProvider.Instrument.ReaderStopped -= InstrumentOnReaderStopped;

            return base.EndExecute(context, result);
        }

        #endregion

        #region Parent Overrides

        protected override ValidationResult IsActivityValid(ActivityContext env)
        {
            var sectionName = this.SectionNameToRead;
            var experimentName = this.ExperimentNameToRead;
            // With no document service, as at design time, validation cannot check the section and
            // always passes.
            if (this.DocumentServices == null)
            {
                return ValidationResult.ValidResult;
            }
            if (string.IsNullOrEmpty(sectionName))
            {
                return new ValidationResult(false, "Plate section was not selected for read.\r\nMake valid plate selection.");
            }

            // The section must match both its name and its experiment name. The same check is
            // repeated when the activity executes.
            var sectionToRead = FindPlateSection(sectionName, experimentName);
            if (sectionToRead == null)
            {
                var message = string.Format(Resources.ReadPlateActivity_SectionNotExistMessage, sectionName);
                return new ValidationResult(false, message);
            }
            return ValidationResult.ValidResult;
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
        }

        #endregion
    }
}

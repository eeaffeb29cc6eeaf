using System;
using System.Collections.Generic;
using GALRARIX.CommonComponents.ErrorHandling;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Implements a set of IImagingOperation objects that should be executed in the order arrived in,
    /// if one operation fails subsequent operations will not be executed.
    /// </summary>
    internal class ImagingMultiCommandOperation : ErrorHandlingImplDisposable, IImagingOperation
    {
        /// <summary>
        /// The caller's queue is used as is, not copied. CleanUp disposes and clears it, so the
        /// caller must not reuse it afterwards.
        /// </summary>
        private Queue<IImagingOperation> _operationsToExecute;
        private IImagingOperation _currentOperation;
        private readonly object _lockObject = new object();

        /// <summary>
        /// Factory constructor
        /// </summary>
        /// <param name="operationsToExecute"></param>
        /// <returns></returns>
        internal static ImagingMultiCommandOperation GetOperation(Queue<IImagingOperation> operationsToExecute)
        {
            return new ImagingMultiCommandOperation(operationsToExecute);
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="operationsToExecute">Operations to execute.</param>
        private ImagingMultiCommandOperation(Queue<IImagingOperation> operationsToExecute)
        {
            _operationsToExecute = operationsToExecute;
        }

        /// <summary>
        /// Hooks up the event handlers required for this class.
        /// </summary>
        private void HookUpEvents()
        {
            // With no current operation there is nothing to subscribe to; ExecuteNextOperation
            // reports that case separately.
            if (_currentOperation == null) return;
            _currentOperation.DataResults += _currentOperation_DataResults;
            _currentOperation.ImageCaptured += _currentOperation_ImageCaptured;
            _currentOperation.OperationDone += _currentOperation_OperationDone;
            _currentOperation.OnError += _currentOperation_OnError;
        }

        /// <summary>
        /// Cleans up any resources not yet cleaned.
        /// </summary>
        private void CleanUp()
        {
            // Unhooks and disposes the current operation first, then disposes every operation
            // still waiting in the queue.
            lock (_lockObject)
            {
                UnhookEvents();
                foreach (IImagingOperation op in _operationsToExecute)
                {
                    if (op != null) op.Dispose();
                }
                _operationsToExecute.Clear();
            }
        }

        /// <summary>
        /// Handles any errors that actually bubbled up back to this level.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="error"></param>
        private void _currentOperation_OnError(object sender, IComponentError error)
        {
            SetLastError(error);
        }

        /// <summary>
        /// Handles the completion of the current operation, determines if we still have operations to complete, if so
        /// it continues, otherwise it sends out the operation done event.
        /// </summary>
        /// <param name="state">The OperationState</param>
        private void _currentOperation_OperationDone(IOperationState state)
        {
            // Successful steps are reported one at a time, wrapped in MultiOperationDoneResults,
            // so listeners can tell which step finished. Failed steps report nothing here.
            if (state.IsSuccess && DataResults != null)
            {
                // BeginInvoke raises the event on a thread-pool thread, so handlers run
                // asynchronously and must not assume they run on the caller's thread.
                DataResults.BeginInvoke(this, new MultiOperationDoneResults(_currentOperation), null, null);
            }

            lock (_lockObject)
            {
                // OperationDone is raised only after the last queued step completes, and it
                // carries the last step's state. Earlier completions just start the next step.
                if (_operationsToExecute.Count == 0)
                {
                    CleanUp();
                    if (OperationDone != null)
                    {
                        OperationDone.BeginInvoke(state, null, null);
                    }
                    return;
                }
                else
                {
                    // This runs inside the lock, so the next step's Execute starts on the thread
                    // that raised OperationDone for the previous one.
                    ExecuteNextOperation();
                }
            }
        }

        /// <summary>
        /// Handles the ImageCaptured event by raising of our own
        /// </summary>
        /// <param name="capturedImageInfo"></param>
        private void _currentOperation_ImageCaptured(CapturedImageInfo capturedImageInfo)
        {
            if (ImageCaptured != null) ImageCaptured.BeginInvoke(capturedImageInfo, null, null);
        }

        /// <summary>
        /// Fowards DataResults event to the outside.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _currentOperation_DataResults(object sender, DataResultsArgs e)
        {
            if (DataResults != null) DataResults.BeginInvoke(this, e, null, null);
        }

        /// <summary>
        /// Cleans up objects we maintain
        /// </summary>
        protected override void OnErrorCleanUp()
        {
            CleanUp();
        }

        /// <summary>
        /// Unhooks the events of the current operation (if it exists).
        /// </summary>
        protected override void UnhookEvents()
        {
            if (_currentOperation == null) return;
            _currentOperation.DataResults -= _currentOperation_DataResults;
            _currentOperation.ImageCaptured -= _currentOperation_ImageCaptured;
            _currentOperation.OperationDone -= _currentOperation_OperationDone;
            _currentOperation.OnError -= _currentOperation_OnError;
            _currentOperation.Dispose();
            _currentOperation = null;
        }


        #region IImagingOperation Members

        /// <summary>
        /// Stops the current operation and cleans up while it does this it forces a OperationDone call with a canceled
        /// response.
        /// </summary>
        public void Stop()
        {
            lock (_lockObject)
            {
                // Stop is sent before the cleanup disposes the operation. Listeners always get a
                // canceled state, even if the current step had just finished.
                if (_currentOperation != null) _currentOperation.Stop();
                CleanUp();
                if (OperationDone != null) OperationDone.BeginInvoke(OperationState.s_OperationCanceled, null, null);
            }
        }

        /// <summary>
        /// Takes the next operation from the queue and executes it.
        /// </summary>
        private void ExecuteNextOperation()
        {
            try
            {
                // Detaches and disposes the previous step first, so late events from it cannot
                // reach this chain.
                UnhookEvents();
                
                // Skips null entries in the queue; only a non-null operation is executed.
                while (_operationsToExecute.Count > 0 && _currentOperation == null)
                    _currentOperation = _operationsToExecute.Dequeue();

                // An empty queue, or one holding only nulls, is reported as canceled, never as
                // success.
                if (_currentOperation == null)
                {
                    if (OperationDone != null) OperationDone.BeginInvoke(OperationState.s_OperationCanceled, null, null);
                    return;
                }
                HookUpEvents();
                _currentOperation.Execute();
            }
            catch (Exception e)
            {
                // The failure goes to the error handler instead of being thrown. That handler's
                // OnErrorCleanUp then disposes the queue, so no later steps run.
                SetLastError(AcquisitionErrors.ImageAcquisitionError, e, false);
            }
        }

        /// <summary>
        /// Executes the next operation in the queue, if it cant it asserts it is done.
        /// </summary>
        public void Execute()
        {
            ExecuteNextOperation();
        }

        /// <summary>
        /// The event indicating the operation is complete, since many operations raise this event including
        /// our own, it is wise to check the returning state object to determine which operation is raised.
        /// </summary>
        public event CommandWithStateHandler OperationDone;

        /// <summary>
        /// Forwards ImageCaptured event from the underlying operation
        /// </summary>
        public event ImageResultsHandler ImageCaptured;

        /// <summary>
        /// Forwards the DataResults event.
        /// </summary>
        public event EventHandler<DataResultsArgs> DataResults;

        /// <summary>
        /// A wrapper class to smuggle in the reporting Imaging operation
        /// </summary>
        internal class MultiOperationDoneResults : DataResultsArgs
        {
            /// <summary>
            /// This carries the completed step itself. Because CleanUp disposes it right
            /// afterwards, listeners should read it promptly.
            /// </summary>
            internal IImagingOperation ReportingOperation { get; private set; }
            internal MultiOperationDoneResults(IImagingOperation imagingOperation)
            {
                ReportingOperation = imagingOperation;
            }
        }

        #endregion


        /// <summary>
        /// Disposes of unmanaged resources and performs other cleanup operations before the
        /// <see cref="SoftMaxPro.LMBPlugIn.PellalinSystems.ImagingMultiCommandOperation" />
        /// is reclaimed by garbage collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // CleanUp can run more than once; after the first run the queue is empty and the
            // current operation is null.
            base.Dispose(disposing);
            CleanUp();
        }

        int IErrorHandling.SetLastError(IComponentError eError)
        {
            return SetLastError(eError);
        }
    }
  }

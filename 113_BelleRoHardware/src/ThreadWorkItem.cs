using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using BelleRo.DeviceWrapper;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Hardware
{
    /// <summary>
    /// Represents a single work item to be processed on the STA thread.
    /// <remarks>
    /// The work item delegate is a signature which means it should be written as a lambda expression
    /// in the caller.
    /// </remarks>
    /// </summary>
    internal class ThreadWorkItem : IDisposable
    {
        /// <summary>
        /// Runs on the worker thread while the sending thread waits on _event.
        /// </summary>
        private readonly SendOrPostCallback _method;
        private readonly object _state;
        private readonly ManualResetEvent _event;
        private Exception _ex;
        private bool _alreadyDisposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThreadWorkItem"/> class.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <param name="state">The state.</param>
        public ThreadWorkItem(SendOrPostCallback method, object state)
        {
            _method = method;
            _state = state;
            // Starts unset; it stays set once Run finishes, so a late WaitForCompletion returns at
            // once.
            _event = new ManualResetEvent(false);
        }

        /// <summary>
        /// Waits for the work item to finish on the STA thread.
        /// </summary>
        public void WaitForCompletion()
        {
            // Blocks with no timeout; if the worker thread never runs this item, the caller waits
            // forever.
            _event.WaitOne();
        }

        /// <summary>
        /// Runs the lambda delegate block for this work item based upon the sync context Send message.
        /// <remarks>
        /// Note that this method has to catch all exceptions and propagate them to the sender
        /// context and throw to recreate them on the one consuming them from the work item.
        /// </remarks>
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Run()
        {
            try
            {
                // Any exception is caught so the worker thread survives and the error reaches the
                // waiting sender.
                _method(_state);
            }
            catch (Exception e)
            {
                // Keep the exception alive down in  this context
                // so we can propagate out to callers of the Synchronizer object.
                // The callers of this class will have a different object and context
                // so we can't just propagate the same exception up.
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Handled);
                // Kept so ThrowOnFailure can throw it again on the sending thread after the wait
                // ends.
                _ex = e;
            }
            finally
            {
                // Always signal we're done with this work.
                _event.Set();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ThreadWorkItem"/> has failed.
        /// </summary>
        /// <value><c>true</c> if failed; otherwise, <c>false</c>.</value>
        public bool Failed
        {
            // Valid only after WaitForCompletion returns; before then it may read false while the
            // work is still running.
            get { return _ex != null; }
        }

        /// <summary>
        /// Checks to see if any exceptions were raised and throws them.
        /// </summary>
        /// <exception cref="DeviceWrapperFailureException">Wraps all exceptions..</exception>
        public void ThrowOnFailure()
        {
            // Check if any exceptions were encountered.
            if (Failed)
            {
                // The error is reported twice: once as Handled on the worker thread and again here
                // as a Warning.
                ExceptionReporter.Reporter.HandleException(_ex, ExceptionStatus.Warning);

                // By generalizing here, we will only have one set of exceptions in the MM code to listen 
                // for which simplifies a greater number of other libraries.
                throw new DeviceWrapperFailureException("Device Operation Failure", _ex);
            }
        }

        /// <summary>
        /// Disposes of this single thread.
        /// </summary>
        public void Dispose()
        {
            // Send never disposes its work item, so each item's event handle stays open until the
            // object is collected.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of the specified is disposing.
        /// </summary>
        /// <param name="isDisposing">if set to <c>true</c> [is disposing].</param>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                // Closing the event while a sender still waits on it would make WaitForCompletion
                // fail, so dispose only after the wait has returned.
                _event.Close();
            }

            _alreadyDisposed = true;
        }
    }
}

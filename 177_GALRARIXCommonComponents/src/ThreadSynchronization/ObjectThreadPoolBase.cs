/*
 * Base for work items queued to a thread pool that share one ThreadSynchronization. Each callback
 * runs Execute and reports success or failure to it, and skips the work once a failure has been
 * recorded and continuing is switched off. An exception from Execute counts as a failure and is
 * stored as the last error.
 */
using System;
using GALRARIX.CommonComponents.ErrorHandling;

namespace GALRARIX.CommonComponents.ThreadSynchronization
{
    public abstract class ObjectThreadPoolBase : ErrorHandlingImp
    {
        readonly ThreadSynchronization _synchronization;
        readonly object _lock = new object();

        protected ObjectThreadPoolBase(ThreadSynchronization synchronization)
        {
            _synchronization = synchronization;
            IsThrowException = false;
        }

        protected abstract bool Execute( );

        protected bool IsThreadFail()
        {
            return _synchronization.IsFail;
        }

        protected bool StopAllThreads()
        {
            // Assigns false to ContinueIfFail and returns that value, so the result is always
            // false; after that, callbacks return early once IsFail is set.
            return _synchronization.ContinueIfFail = false;
        }

        public void ThreadPoolCallback(object threadContext)
        {
            // The lock belongs to this instance, so it serializes callbacks on the same object
            // only, not across objects.
            lock (_lock)
            {
                // Starts true so that an exception thrown by Execute is reported as a failure.
                var fail = true;
                try
                {
                    if (_synchronization.IsFail && ! _synchronization.ContinueIfFail)
                    {
                        // Skipped callbacks do not call OnEvent; Complete was already set by the
                        // failure that caused the skip.
                        return;
                    }
                    
                    fail = ! Execute();
                    _synchronization.OnEvent(fail);
                }
                catch (Exception ex)
                {
                    _synchronization.OnEvent(fail);
                    base.SetLastError(ErrorCommon.MultiThreadError, ex, false);
                }
            }
        }
    }
}

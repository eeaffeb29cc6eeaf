using System;
using System.Threading;
using System.Threading.Tasks;
using GALRARIX.Workflow.Args;
// using GALRARIX.Workflow.SoftMaxPro.Extensions; (nothing of it is used, and no part holds such a namespace)
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.Activities
{
    /// <summary>
    /// Poll at regular intervals to see if certain bookmark has completed.
    /// </summary>
    /// <remarks>
    /// smp bookmark observers are called on the workflow's invocation thread, so
    /// we cannot call .Result, .Wait, or get await a task here!
    /// </remarks>
    public abstract class PollingBookmarkObserver : IBookmarkObserver
    {
        public abstract string Name { get; }
        protected abstract bool IsDoneWaiting();

        private Task _pollTask;
        protected bool CancelRequested { get; private set; }
        public int PollWaitTimeMs { get; set; }

        public PollingBookmarkObserver()
        {
            PollWaitTimeMs = 1000;
        }
        
        /// <summary>
        /// Starts at most one poll task. Calling Activate again only clears the cancel flag.
        /// </summary>
        public virtual void Activate()
        {
            CancelRequested = false;
            if (_pollTask == null)
            {
                _pollTask = Task.Run(()=>PollMethod());
            }
        }

        /// <summary>
        /// Waits at most three poll intervals, 3000 ms by default, for the loop to notice the
        /// cancel request. The task reference is cleared even if the task is still running.
        /// </summary>
        public virtual void Cancel()
        {
            if (_pollTask == null)
            {
                return;
            }
            CancelRequested = true;
            _pollTask.Wait(PollWaitTimeMs*3);
            _pollTask = null;
        }

        /// <summary>
        /// IsDoneWaiting is checked before the first sleep. An exception from it resumes the
        /// bookmark with that exception rather than being lost on the pool thread.
        /// </summary>
        private void PollMethod()
        {
            try
            {
                while (!IsDoneWaiting())
                {
                    if (CancelRequested)
                    {
                        return;
                    }
                    Thread.Sleep(PollWaitTimeMs);
                }
            }
            catch (Exception e)
            {
                OnResume(new BookmarkResumingEventArgs(Name, e));
                return;
            }
            OnResume(new BookmarkResumingEventArgs(Name, null));
        }

        public virtual event EventHandler<BookmarkResumingEventArgs> Resume;

        /// <summary>
        /// Clearing the task after raising the event lets a later Activate start a new poll.
        /// </summary>
        protected virtual void OnResume(BookmarkResumingEventArgs e)
        {
            Resume?.Invoke(this, e);
            _pollTask = null;
        }
    }
}

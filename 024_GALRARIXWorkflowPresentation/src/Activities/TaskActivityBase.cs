/*
 * Adapts a Task-returning ExecuteAsync to the Begin/End pattern that AsyncCodeActivity expects.
 * BeginExecute creates a cancellation source and stores it in the context's UserState. It then
 * starts the task and mirrors its outcome into a TaskCompletionSource whose task serves as the
 * IAsyncResult. EndExecute reads the result and rethrows failures unwrapped. Cancel reaches the
 * same source through UserState.
 */
using System;
using System.Activities;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.ExceptionServices;

namespace GALRARIX.Workflow.Presentation.Activities
{
    public abstract class TaskActivityBase<T> : AsyncCodeActivity<T>
    {
        /// <summary>
        /// Subclasses do the work here and should observe the token, which is cancelled when the
        /// workflow cancels this activity.
        /// </summary>
        protected abstract Task<T> ExecuteAsync(AsyncCodeActivityContext context, CancellationToken cancelToken);

        protected override IAsyncResult BeginExecute(AsyncCodeActivityContext context, AsyncCallback callback, object state)
        {
            var cancelToken = new CancellationTokenSource();
            // Kept in UserState because Cancel receives only the context and needs this source to
            // signal the running task.
            context.UserState = cancelToken;
            var task = ExecuteAsync(context, cancelToken.Token);
            // Passing state makes the returned task's AsyncState equal to the state the workflow
            // runtime supplied, as the IAsyncResult contract requires.
            var tcs = new TaskCompletionSource<T>(state);
            task.ContinueWith(t =>
            {
                if (t.IsFaulted && t.Exception != null)
                {
                    // Only the inner exceptions are forwarded, so the completion task does not
                    // hold an AggregateException nested inside another one.
                    tcs.TrySetException(t.Exception.InnerExceptions);
                }
                else if (t.IsCanceled)
                {
                    tcs.TrySetCanceled();
                }
                else
                {
                    tcs.TrySetResult(t.Result);
                }

                // The callback gets the completion task itself, which is the same object
                // BeginExecute returned and EndExecute later casts back.
                callback?.Invoke(tcs.Task);
            });
            return tcs.Task;
        }

        protected override T EndExecute(AsyncCodeActivityContext context, IAsyncResult result)
        {
            var respose = ((Task<T>)result);
            try
            {
                // Result blocks until completion and wraps any failure in an AggregateException.
                return respose.Result;
            }
            catch (AggregateException ex)
            {
                // Rethrows the first inner exception with its original stack trace, so callers see
                // the real exception type instead of the wrapper.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }

            // Needed only because the compiler cannot tell that Throw never returns.
            return default(T);
        }

        protected override void Cancel(AsyncCodeActivityContext context)
        {
            ((CancellationTokenSource)context.UserState).Cancel();
            // Signals the token first, then lets the base class mark the activity as cancelled.
            base.Cancel(context);
        }
    }
}

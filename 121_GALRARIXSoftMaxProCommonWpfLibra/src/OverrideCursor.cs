using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// A process-wide wait cursor shared by all callers. CreateInstance must be called before
    /// Instance is used.
    /// </summary>
    public class OverrideCursor
    {
        #region Variable
        private static OverrideCursor mInstance;

        /// <summary>
        /// Holds the token for the current cursor to identify which cursor is in displaying have prefernece
        /// if more then 1 cursor is waiting for exection
        /// </summary>
        private object mCurrentToken;
        private Cursor mLastCursorBeforeWait;
        private readonly DispatcherObject mDispatcherObject;
        #endregion
     
        #region Property
        public static OverrideCursor Instance
        {
            get { return mInstance; }
        }
        #endregion
        public static void CreateInstance(DispatcherObject dispatcherObject)
        {
            mInstance = new OverrideCursor(dispatcherObject);
        }
        private OverrideCursor(DispatcherObject dispatcherObject)
        {
            mDispatcherObject = dispatcherObject;
        }


        /// <summary>
        /// Shows the wait cursor and returns a token that identifies this wait.
        /// </summary>
        public Object Wait()
        {
            // Mouse.OverrideCursor must be set on the UI thread. Calls from other threads are
            // marshalled there and block until they finish.
            if (mDispatcherObject.CheckAccess())
            {
                // The previous cursor is saved only when the wait cursor is not already showing,
                // so a second Wait does not save the wait cursor as the cursor to restore.
                if (Mouse.OverrideCursor != Cursors.Wait)
                {
                    mLastCursorBeforeWait = Mouse.OverrideCursor;
                }

                Mouse.OverrideCursor = Cursors.Wait;
                // Each Wait replaces the token, so only the most recent caller's StopWait restores
                // the cursor.
                mCurrentToken = new object();
                return mCurrentToken;
            }
            else
            {
                var operation = mDispatcherObject.Dispatcher.BeginInvoke(new Func<object>(Wait));
                // Blocks the calling worker thread until the UI thread has run Wait.
                operation.Wait();
                return operation.Result;          
            }

        }

        public void StopWait(object token)
        {
            if (mDispatcherObject.CheckAccess())
            {
                //Ensure that the token passed is same as the current last token If not do not change the cursor
                if (mCurrentToken != null && mCurrentToken != token)
                {
                    return;
                }

                //Restore the cursor that was shown before the wait
                Mouse.OverrideCursor = mLastCursorBeforeWait;
                mLastCursorBeforeWait = null;
                mCurrentToken = null; 

            }
            else
            {
                // Marshalled without waiting. The two-element array supplies the sender and
                // event-args arguments for the EventHandler.
                mDispatcherObject.Dispatcher.BeginInvoke(new EventHandler((obj, e) => StopWait(token)), new object[2]);
            }
           
        }

    }
}

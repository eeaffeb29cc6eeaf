using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace SoftMaxProApp
{
    /// <summary>
    /// Class to override mouse cursor. 
    /// This class is copied so we can have our own overridecursor object, so it is possible to call other modal dialog from main window, is used in dispatcher coding.
    /// </summary>
    public class OverrideCursor2
    {
        /// <summary>
        /// static single instance of this class
        /// </summary>
        private static OverrideCursor2 mInstance = null;

        /// <summary>
        /// holds the current token value that is to be passed to startwait to make sure only the same token can call stop wait
        /// </summary>
        private object mCurrentToken = null;

        /// <summary>
        /// keeps track of the last cursor to return to after call to stopwait
        /// </summary>
        private Cursor mLastCursorBeforeWait = null;

        /// <summary>
        /// has a refence of the UI thread main dispatcher object that can be used to invoke actions
        /// </summary>
        private readonly DispatcherObject mDispatcherObject;

        #region Constructors

        /// <summary>
        /// singleton instance must first be created once at the start of the application.
        /// </summary>
        public static OverrideCursor2 Instance
        {
            // Returns null until CreateInstance has run, so callers must not use this before
            // startup has created it.
            get
            {
                return mInstance;
            }
        }

        /// <summary>
        /// this method must be called once for the singleton instance to be valid
        /// </summary>
        /// <param name="dispatcherObject"></param>
        public static void CreateInstance(DispatcherObject dispatcherObject)
        {
            // Calling this again replaces the singleton, which drops any pending token and saved
            // cursor held by the earlier instance.
            mInstance = new OverrideCursor2(dispatcherObject);
        }

        /// <summary>
        /// constructor is private and only called once
        /// </summary>
        /// <param name="dispatcherObject"></param>
        private OverrideCursor2(DispatcherObject dispatcherObject)
        {
            mDispatcherObject = dispatcherObject;
        }

        #endregion

        #region Methods
        


        /// <summary>
        /// starts the spin wait cursor and returns a unique token
        /// </summary>
        /// <returns></returns>
        public object Wait()
        {
            // Mouse.OverrideCursor may only be touched on the UI thread, so off-thread callers are
            // marshalled below.
            if (mDispatcherObject.CheckAccess())
            {
                // Keeps the saved cursor from being overwritten by Wait on nested calls, so
                // StopWait restores the cursor from before the first Wait.
                if (System.Windows.Input.Mouse.OverrideCursor != Cursors.Wait)
                {
                    mLastCursorBeforeWait = System.Windows.Input.Mouse.OverrideCursor;
                }
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
                // Each call issues a fresh token, so only the most recent caller of Wait can end
                // the wait; older tokens are ignored by StopWait.
                mCurrentToken = new object();
                return mCurrentToken;
            }

            object token = null;
            // Blocks the calling thread until the UI thread has run Wait, so the token returned is
            // the one it created; if the UI thread is itself blocked on this thread, this
            // deadlocks.
            mDispatcherObject.Dispatcher.BeginInvoke(new EventHandler((c, d) =>
            {
                token = Wait();
            }), null, null).Wait();
            return token;
        }

        /// <summary>
        /// stops the wait cursor, last cursor before wait was called will be restored
        /// </summary>
        /// <param name="token"> token by value</param>
        public void StopWait(object token)
        {
            if(mDispatcherObject.CheckAccess())
            {
                // A null current token lets any token, including null, restore the cursor.
                if (mCurrentToken != null && mCurrentToken != token)
                {
                    return;
                }
                System.Windows.Input.Mouse.OverrideCursor = mLastCursorBeforeWait;
                mLastCursorBeforeWait = null;
                mCurrentToken = null;
                return;
            }

            // Unlike Wait, this does not block the caller; the restore happens later on the UI
            // thread.
            mDispatcherObject.Dispatcher.BeginInvoke(new EventHandler((c, d) =>
            {
                StopWait(token);
            }), null, null);
        }


        
        #endregion

    }
}

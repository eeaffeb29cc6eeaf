/*
 * Keeps one running instance per application GUID by using a named global auto-reset event.
 * ApplicationStart tries to open that event. If it already exists, it signals the event to wake
 * the first instance and returns false. Otherwise it creates the event and registers a thread-pool
 * wait on it. Each signal then runs a callback that queues BringApplicationToFront on the
 * application's dispatcher. ApplicationExit removes that wait. Both methods take mLock and share
 * one dictionary of waits, keyed by GUID.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Helper class to restrict an application to a single instance 
    /// </summary>
    public static class SingleInstanceWpfApplication
    {
        /// <summary>
        /// Holds at most one registered wait per GUID, so that repeated starts can replace it and
        /// exit can unregister it.
        /// </summary>
        private static Dictionary<Guid, RegisteredWaitHandle> mRegisteredWaitHandles = new Dictionary<Guid, RegisteredWaitHandle>();

        private static readonly Object mLock = new Object();

        private delegate void NoArgDelegate();


        /// <summary>
        /// Calls to start the singleton instance of the applcation and restircts to single identified by message box.
        /// </summary>
        /// <param name="singletonInstanceApplication">The instance that implments ISingeltonInstanceApplication</param>
        /// <returns>True if succesfully started</returns>
        public static bool ApplicationStart(ISingletonInstanceApplication singletonInstanceApplication)

        {
            lock (mLock)

            {
                // The "Global\" prefix makes the name visible across sessions, not only within the
                // current one.
                string mutexName = @"Global\" + singletonInstanceApplication.GetApplicationGuid();
                var applicationGuid = singletonInstanceApplication.GetApplicationGuid();
                EventWaitHandle eventWaitHandle = null;
                Boolean success = true;

                try
                {
                    eventWaitHandle = EventWaitHandle.OpenExisting(mutexName);
                    // The open succeeded, which means another instance owns the event; the handle
                    // is kept so that it can be signalled below.
                    success = false;
                }
                catch (WaitHandleCannotBeOpenedException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                    // The event exists but cannot be opened, so the call fails with
                    // eventWaitHandle still null, which leads to the message box branch.
                    success = false;
                }

                if (success)
                {
                    bool createdNew;
                    // createdNew is false if another process created the name after OpenExisting
                    // failed. In that case the call returns false without signalling anything and
                    // without showing a message.
                    eventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset,mutexName, out createdNew);
                    success = createdNew;

                    if (createdNew)
                    {
                        // Timeout.Infinite means timedOut is never true. Passing false keeps the
                        // wait armed, so every Set by a later instance fires the callback. The
                        // callback casts this state to Application, so the argument must derive
                        // from Application.
                        RegisteredWaitHandle registeredWaitHandle = ThreadPool.RegisterWaitForSingleObject(eventWaitHandle, WaitOrTimerCallback, singletonInstanceApplication, Timeout.Infinite, false);
                        // Any earlier wait under the same GUID is unregistered before it is
                        // replaced, so that only one callback stays armed.
                        if (mRegisteredWaitHandles.ContainsKey(applicationGuid))
                        {
                            if (mRegisteredWaitHandles[applicationGuid] != null)
                            {
                                mRegisteredWaitHandles[applicationGuid].Unregister(null);
                            }
                            mRegisteredWaitHandles[applicationGuid] = registeredWaitHandle;
                        }
                        else
                        {
                            mRegisteredWaitHandles.Add(applicationGuid, registeredWaitHandle);
                        }
                        eventWaitHandle.Close();
                    }
                }
                else
                {
                    // A non-null handle here comes only from a successful OpenExisting. Because
                    // the event is auto-reset, each Set releases the first instance's wait once.
                    if (eventWaitHandle != null)
                    {
                        eventWaitHandle.Set();
                    }
                    else
                    {
                        if (singletonInstanceApplication.ShowMessageBoxOnAnotherInstanceOpen)
                        {
                            MessageBox.Show(Resources.SingleInstanceWPFApplication_MessageBox);
                        }
                    }
                }
                return success;
            }
        }

        /// <summary>
        /// Does nothing for a GUID that was never registered. Otherwise it stops the wait, so later
        /// instances no longer bring this window forward.
        /// </summary>
        public static void ApplicationExit(ISingletonInstanceApplication singletonInstanceApplication)

        {
            lock (mLock)
            {
                var applicationGuid = singletonInstanceApplication.GetApplicationGuid();
                if (!mRegisteredWaitHandles.ContainsKey(applicationGuid))
                {
                    return;
                }

                if (mRegisteredWaitHandles[applicationGuid] != null)
                {
                    mRegisteredWaitHandles[applicationGuid].Unregister(null);
                }

                mRegisteredWaitHandles.Remove(applicationGuid);

            }
        }

        private static void WaitOrTimerCallback(object state, bool timedOut)
        {
            Application application = (Application)state;
            if(application != null && timedOut == false)
            {
                // The callback runs on a thread-pool thread, so any window access has to be queued
                // to the UI dispatcher.
                application.Dispatcher.BeginInvoke(new NoArgDelegate(BringApplicationToFront), null);
            }

        }

        private static void BringApplicationToFront()
        {
            // Uses Application.Current rather than the callback's state object.
            var application = Application.Current;

            if (application == null)
                return;

            var mainWindow = application.MainWindow;
            if (mainWindow != null)
            {
                mainWindow.Activate();
                if (mainWindow.WindowState == WindowState.Minimized)
                {
                    mainWindow.WindowState = WindowState.Normal;
                }
                // Setting Topmost to true and then back to false lifts the window above the others
                // without pinning it there.
                mainWindow.Topmost = true;
                mainWindow.Topmost = false;
            }
        }

    }
}

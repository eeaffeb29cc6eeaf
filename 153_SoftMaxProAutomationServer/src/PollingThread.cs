/*
 * Runs a background thread that calls a PollingClient's Poll in a loop and lets other threads
 * suspend and resume that loop through a handshake. Create starts the thread already suspended, so
 * after OnThreadStart it parks in WaitUntilNeeded until Resume opens the gate. Each loop pass
 * first checks for suspension, then either blocks or sleeps mSleepMS, and polls only while mNeeded
 * is true. Destroy suspends, clears mNeeded and resumes, so the worker wakes, skips
 * OnThreadResume, leaves the loop and calls OnThreadFinish.
 */
using System;
using System.Threading;
using SoftMaxPro.Logger;

namespace SoftMaxPro.AutomationServer
{
    public class PollingThread                                                   
    {
        /// <summary>
        /// Null before Create and after a successful Destroy; Create refuses to start a second
        /// thread while it is set.
        /// </summary>
        private Thread mThread;

        /// <summary>
        /// Gate the worker blocks on while suspended; Suspend and Create reset it, Resume sets it.
        /// </summary>
        private ManualResetEvent mSuspendEvent = new ManualResetEvent(false);
        /// <summary>
        /// Set by the worker once it has left the suspended wait.
        /// </summary>
        private ManualResetEvent mResumeAcknowledgeEvent= new ManualResetEvent(false);
        /// <summary>
        /// Set by the worker just before it blocks on the gate.
        /// </summary>
        private ManualResetEvent mSuspendAcknowledgeEvent = new ManualResetEvent(false);

        PollingClient mClient;

        /// <summary>
        /// Loop condition returned by WaitUntilNeeded; Destroy and Assassinate clear it.
        /// </summary>
        private bool mNeeded;
        private bool mSuspended;

        /// <summary>
        /// With 0, polls run back to back without sleeping.
        /// </summary>
        private int mSleepMS;


        public bool IsSuspended
        {
            get
            {
                return mSuspended;
            }
        }

        public bool IsCurrentThread
        {
            get
            {
                // Requires a created thread, because mThread is null before Create.
                return Thread.CurrentThread.ManagedThreadId  == mThread.ManagedThreadId;
            }
        }
       
        /// <summary>
        /// Suspension is checked only here, so a Suspend issued during Poll takes effect after that
        /// Poll returns.
        /// </summary>
        protected bool WaitUntilNeeded()                                              
        {
            if (mSuspended)
            {
                mClient.OnThreadSuspend();

                mSuspendAcknowledgeEvent.Set();
                mSuspendEvent.WaitOne();

                // After Destroy clears mNeeded, the resume callback is skipped and the loop ends.
                if (mNeeded)
                {
                    mClient.OnThreadResume();
                }
                
                mResumeAcknowledgeEvent.Set();
            }
            else if(mSleepMS != 0)
            {
                Thread.Sleep(mSleepMS);
            }

            return mNeeded;
        }
               
        /// <summary>
        /// Returns false when there is no client, and also on timeout even though the gate is
        /// already open.
        /// </summary>
        public bool Resume(int timeOut)                         
        {
            if (mClient == null)
            {
                return false;
            }
           
            mSuspended = false;

            // Both acknowledgements are cleared before the gate opens, so a stale signal is not
            // taken as this resume's answer.
            mSuspendAcknowledgeEvent.Reset();
            mResumeAcknowledgeEvent.Reset();

            mSuspendEvent.Set();
            
            if (!mResumeAcknowledgeEvent.WaitOne(timeOut))
            {
                return false;
            }
            
            return true;
        }
                
        public bool Suspend(int timeOut)                                    
        {
            // A call while already suspended returns true at once.
            if (!mSuspended)
            {
                mSuspended = true;

                mSuspendEvent.Reset();

                // On the polling thread itself there is no wait, because the worker can only
                // acknowledge after returning to WaitUntilNeeded.
                if (!IsCurrentThread && !mSuspendAcknowledgeEvent.WaitOne(timeOut))
                {
                    return false;
                }
            }
            return true;
        }
                
        public bool Destroy(int timeOut)                                    
        {
            SmpLogger.Trace(TraceEventId.Automation, "Automation Server - PollingThread.Destroy", "Start Destroy");
            if (mThread == null)
            {
                return true;
            }

            if (!Suspend(timeOut))
            {
                return false;
            }

            SmpLogger.Trace(TraceEventId.Automation, "Automation Server - PollingThread.Destroy", "mNeeded = false");
            mNeeded = false;

            // Result ignored; the IsAlive loop below decides success.
            Resume(timeOut);

            // With timeOut 100, the loop gives up once the count reaches 110, after 11 sleeps.
            int totalTimeOut = 0;

            while (mThread.IsAlive)
            {
                Thread.Sleep(10);

                totalTimeOut += 10;

                if (totalTimeOut > timeOut)
                {
                    return false;
                }
            }

            // Cleared only on success, so after a failed Destroy, Create keeps returning false.
            mThread = null;
            mClient = null;

            return true;
        }
               
        /// <summary>
        /// Ends the thread without the suspend handshake and leaves mThread set.
        /// </summary>
        public void Assassinate()
        {
            mNeeded = false;
            mThread.Abort();
        }
                
        protected void ThreadProc()       
        {
            SmpLogger.Trace(TraceEventId.Automation, "Automation Server", "PollingThread started");

            try
            {
                // If start fails, the thread exits without polling or calling OnThreadFinish.
                if (!mClient.OnThreadStart())
                {
                    return;
                }
                   
                while (WaitUntilNeeded())
                {
                    mClient.Poll();
                }

                SmpLogger.Trace(TraceEventId.Automation, "Automation Server", "PollingThread loop exited");

                mClient.OnThreadFinish();
            }
            catch (Exception ex)
            {
                SmpLogger.Trace(TraceEventId.Automation, "Automation Server - Error", ex.ToString());
            }       
            finally
            {
                SmpLogger.Trace(TraceEventId.Automation, "Automation Server", "PollingThread exiting");
            }
        }
                        
        public bool Create(PollingClient client, int sleepMS)    
        {
            mClient = client;            
            mSleepMS = sleepMS;
            
            if (mThread != null)
            {
                return false;
            }

            mNeeded = true;
            // Starts suspended, so no Poll runs until the first Resume.
            mSuspended = true;

            mThread = new Thread(new ThreadStart(ThreadProc));
            mThread.IsBackground = true;

            mSuspendEvent.Reset();

            mThread.Start();

            Thread.Sleep(100);

            return true;
        }
    }
}

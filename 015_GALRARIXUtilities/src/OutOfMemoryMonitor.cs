/*
 * Polls process memory on a timer and raises MemoryLowEvent once enough consecutive checks fail.
 * Each tick compares the working set with a limit and tries to reserve memory through
 * MemoryFailPoint. If either check fails, a counter goes up; once it reaches the threshold, that
 * tick and every later failing tick raise the event, unless only changes are reported. A passing
 * tick resets the counter and the low flag and can keep the system awake. Each constructor starts
 * the timer, and Dispose stops it.
 */
using System.Timers;
using GALRARIX.CommonComponents.Logging;
using System;
using System.Runtime;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace GALRARIX.Utilities
{
  public class OutOfMemoryMonitor : IDisposable
  {
    private const double Seconds = 1000;
    /// <summary>
    /// The empty handler lets the event be invoked without a null check.
    /// </summary>
    public event EventHandler<MemoryMonitorEventArgs> MemoryLowEvent = delegate { };

    private const long MegaByte = 1024 * 1024;
    private const int DefaultSizeInMBs = 200;
    private Timer mCheckSystemOutOfMemoryTimer = null;

    public OutOfMemoryMonitor()
    {
      StartCheckMemoryTimer();
    }
    public OutOfMemoryMonitor(int count)
    {
      mCountToRaiseEvent = count;
      StartCheckMemoryTimer();
    }

    public OutOfMemoryMonitor(int countToRaiseEvent, bool raiseEventOnlyOnChange)
    {
      mRaiseEventsOnlyOnChanges = raiseEventOnlyOnChange;
      mCountToRaiseEvent = countToRaiseEvent;
      StartCheckMemoryTimer();
    }

    public OutOfMemoryMonitor(int countToRaiseEvent, bool raiseEventOnlyOnChange, double timerIntervalInSeconds)
    {
      // Seconds holds milliseconds per second, so 5 becomes 5000 ms. Fields must be set before
      // StartCheckMemoryTimer, which reads the interval only once.
      mTimerInterval = timerIntervalInSeconds * Seconds;
      mRaiseEventsOnlyOnChanges = raiseEventOnlyOnChange;
      mCountToRaiseEvent = countToRaiseEvent;
      StartCheckMemoryTimer();
    }

    private int mGateSizeInMBs = DefaultSizeInMBs;
    private long mMemoryLimit = 1600L * MegaByte;
    private double mTimerInterval = (30) * Seconds;
    private int mOutOfMemoryCount = 0;
    private int mCountToRaiseEvent = 3;
    private bool mRaiseEventsOnlyOnChanges = false;
    private bool mMemoryLevelLow = false;

    // Used to force no sleep.
    private bool mPreventSleepModes = false;
    public bool PreventSleepModes
    {
      get
      {
        return mPreventSleepModes;
      }

      set
      {
        mPreventSleepModes = value;
      }
    }

    private bool MemoryLevelLow
    {
      set { mMemoryLevelLow = value; }
    }

    private void StartCheckMemoryTimer()
    {
      mCheckSystemOutOfMemoryTimer = new Timer();
      mCheckSystemOutOfMemoryTimer.Interval = mTimerInterval;
      mCheckSystemOutOfMemoryTimer.Elapsed += new ElapsedEventHandler(mCheckSystemOutOfMemoryTimer_Elapsed);
      mCheckSystemOutOfMemoryTimer.AutoReset = true;
      mCheckSystemOutOfMemoryTimer.Enabled = true;
      mCheckSystemOutOfMemoryTimer.Start();
    }

    private void mCheckSystemOutOfMemoryTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
      // This short-circuits: when usage is already over the limit, the fail-point gate is not
      // tried.
      if (!CheckMemoryUsage() || !CheckMemoryGate())
      {
        mOutOfMemoryCount++;
        // With the default threshold of 3, the first two failing ticks are silent. The counter is
        // not reset when the event is raised, so the fourth and later failing ticks raise it
        // again.
        if (mOutOfMemoryCount >= mCountToRaiseEvent)
        {
          OnMemoryLow(true);
        }
      }
      else
      {
        // Clearing the flag makes the next low episode count as a change.
        MemoryLevelLow = false;
        mOutOfMemoryCount = 0;

        if (PreventSleepModes) NativeMethods.KeepAwake();
      }
    }

    #region NativeMethods helper
    /// <summary>
    /// KeepAwake is only called on passing ticks, so no wake request is sent while memory checks
    /// fail.
    /// </summary>
    private static class NativeMethods
    {
      [DllImport("kernel32.dll")]
      private static extern uint SetThreadExecutionState(uint esFlags);

      // Forces the computer into the working state by resetting the system idle timer.
      private const uint ES_SYSTEM_REQUIRED = 0x00000001;

      // MSDN Reference http://msdn.microsoft.com/en-us/library/aa373208.aspx
      public static void KeepAwake()
      {
        // For atomicity, each call of SetThreadExecutionState should be made to set a single state or a Boolean
        // combination of states. Do not make multiple calls to SetThreadExecutionState to set multiple states because
        // the states could be set inconsistently if other threads intervene between such consecutive calls.
        SetThreadExecutionState(ES_SYSTEM_REQUIRED);
      }
    } // class NativeMethods
    #endregion

    private bool CheckMemoryGate()
    {
      MemoryFailPoint failPoint = null;
      try
      {
        // The fail point is disposed at once, so it only tests whether the reservation could be
        // granted.
        failPoint = new MemoryFailPoint(mGateSizeInMBs);
      }
      catch (InsufficientMemoryException)
      {
        // Only the first failure at the default size adjusts the limits. The limit becomes the
        // current working set plus 200 MB, so 900 MB in use gives 1100 MB. The gate then becomes
        // smaller, so this block does not run again.
        if (mGateSizeInMBs == DefaultSizeInMBs)
        {
          mMemoryLimit = GetMemoryUsage() + (mGateSizeInMBs * MegaByte);
          mGateSizeInMBs = 10; // We are going to keep breaching so much so that it makes no point in deleting this while you are running.
        }
        return false;
      }
      finally
      {
        if (failPoint != null) failPoint.Dispose();
      }

      return true;
    }

    private bool CheckMemoryUsage()
    {
      return GetMemoryUsage() < mMemoryLimit;
    }

    private static long GetMemoryUsage()
    {
      var currentProcess = Process.GetCurrentProcess();
      var workingSet = currentProcess.WorkingSet64;
      return workingSet;
    }

    private void OnMemoryLow(bool isLow)
    {
      // The comparison is made before the stored level is overwritten. With only-on-change
      // reporting, a repeated low report is therefore dropped.
      var changed = isLow != mMemoryLevelLow;
      MemoryLevelLow = isLow;
      if (mRaiseEventsOnlyOnChanges && !changed) return;
      var memoryState = isLow ? MemoryState.Low : MemoryState.Ok;
      var memoryArgs = new MemoryMonitorEventArgs(changed, memoryState);
      MemoryLowEvent(this, memoryArgs);
    }

    #region Implementation of IDisposable
    private bool disposed = false;

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion

    #region Private function for IDisposable
    /// <summary>
    /// The timer is unhooked, stopped and disposed once; later calls do nothing.
    /// </summary>
    private void Dispose(bool disposing)
    {
      if (!disposed)
      {
        if (disposing)
        {
          // Free any other managed objects here.
          if (mCheckSystemOutOfMemoryTimer != null)
          {
            mCheckSystemOutOfMemoryTimer.Elapsed -= new ElapsedEventHandler(mCheckSystemOutOfMemoryTimer_Elapsed);
            mCheckSystemOutOfMemoryTimer.Stop();
            mCheckSystemOutOfMemoryTimer.Dispose();
          }
        }
      }
      disposed = true;
    }
    #endregion
  }
}

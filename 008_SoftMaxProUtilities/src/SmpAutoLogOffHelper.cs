using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Timers;

namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// User is logged off when no activity in a specific time interval.
    /// When this happens, user is logged off, and, if there is an open project, user is asked if he wants to save the project.
    /// </summary>
    public class SmpAutoLogOffHelper
    {
        /// <summary>
        /// Inactivity timer.
        /// </summary>
        private Timer mInactivityTimer = new Timer();
        
        /// <summary>
        /// A Windows Forms timer raises Tick on the thread that created it, so the log-off event
        /// runs there. The field is static, so there is one timer per process.
        /// </summary>
        private static System.Windows.Forms.Timer mTimer = null;

        public delegate void MakeAutoLogOff();

        /// <summary>
        /// Called when SMP Pro is to log off.
        /// </summary>
        public static event MakeAutoLogOff MakeAutoLogOffEvent = null;

        private struct LASTINPUTINFO
        {
            [MarshalAs(UnmanagedType.U4)]
            public int cbSize;

            [MarshalAs(UnmanagedType.U4)]
            public int dwTime;

            public static readonly int SizeOf = Marshal.SizeOf(typeof(LASTINPUTINFO));
        }

        /// <summary>
        /// Inactivity time til log off, in seconds.
        /// </summary>
        private static int mLogOffTime = 0;
        public static int LogOffTime
        {
            get { return mLogOffTime; }
            set { mLogOffTime = value; }
        }

        /// <summary>
        /// Checks the system keyboard and mouse activity.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        /// <summary>
        /// Timer tick event handler. Programs a log off if period of inactivity utilized.
        /// </summary>
        private static void TimerTick(object sender, EventArgs e)
        {
            if (null != mTimer)
            {
                Trace.Write(GetLastInputTime());

                // Both values are in seconds. GetLastInputTime never returns less than 0, so a
                // LogOffTime of 0 or less logs off on the first tick.
                if (GetLastInputTime() < LogOffTime)
                {
                    Trace.Write("-");
                    return;
                }

                // Time has run out.
                mTimer.Stop();
                // The timer is already stopped when the event fires, so the event is raised once.
                // StartAutoLogoffOption restarts it.
                if (null != MakeAutoLogOffEvent)
                {
                    MakeAutoLogOffEvent();
                }
            }
        }

        public static void StartAutoLogoffOption()
        {
            // The first call creates and enables the timer. Later calls only restart a stopped
            // timer.
            if (mTimer == null)
            {
                // Timer was never initialized. Start it with an interval of 15 seconds (15000 milliseconds).
                mTimer = new System.Windows.Forms.Timer();
                // Idle time is checked every 15 s, so log-off can come up to 15 s after LogOffTime
                // is reached.
                mTimer.Interval = 15000;
                mTimer.Tick += new EventHandler(TimerTick);
                mTimer.Enabled = true;
                return;
            }

            if (false == mTimer.Enabled)
            {
                mTimer.Start();
            }
        }

        /// <summary>
        /// Gets the last time user interacted with mouse, or keyboard.
        /// </summary>
        private static int GetLastInputTime()
        {
            int idleTime = 0;
            LASTINPUTINFO lastInputInfo = new LASTINPUTINFO();
            // GetLastInputInfo requires cbSize to hold the structure size.
            lastInputInfo.cbSize = Marshal.SizeOf(lastInputInfo);
            lastInputInfo.dwTime = 0;

            int envTicks = Environment.TickCount;

            if (GetLastInputInfo(ref lastInputInfo))
            {
                // Both values are milliseconds since system start. If the call fails, idle stays 0
                // and the user counts as active.
                idleTime = envTicks - lastInputInfo.dwTime;
            }

            if (idleTime <= 0)
            {
                return 0;
            }

            // Integer division truncates: 14999 ms gives 14 s.
            return (idleTime / 1000);
        }
    }
}

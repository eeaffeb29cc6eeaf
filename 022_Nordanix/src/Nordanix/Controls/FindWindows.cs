using System;
using System.Collections.Generic;

using System.Diagnostics;
using System.Runtime.InteropServices;

using System.Windows.Forms;

namespace Nordanix.Controls
{
    /// <summary>
    /// Provides interface to the external DLL that allows bring a window to front
    /// </summary>
    public class FindWindows
    {
        private const int WS_SHOWNORMAL = 1;
        private const int SW_MINIMIZE = 6;

        private System.Windows.Forms.Timer timer1;
        private string _title;

        [DllImport("User32.dll")]
        static extern IntPtr FindWindow(String szWindowClass, String szTitle);

        [DllImport("user32.dll", EntryPoint = "SystemParametersInfo")]
        public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, uint pvParam, uint fWinIni);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        /// <summary>
        /// Default constructor
        /// </summary>
        public FindWindows()
        {
            timer1 = new System.Windows.Forms.Timer();
            timer1.Stop();
            timer1.Interval = 1000;
            timer1.Tick += new EventHandler(timer1_Tick);
        }
        ~FindWindows()
        {
            timer1.Stop();
            timer1.Tick -= new EventHandler(timer1_Tick);
        }
        /// <summary>
        /// Stops the timer while working so a slow lookup cannot stack ticks, then restarts it, so
        /// the window is pushed to the front about once a second until Stop is called.
        /// </summary>
        void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Stop();
            try
            {
                // FindWindow returns a zero handle when no window has this title;
                // SetForegroundWindow then returns false and no exception is raised.
                IntPtr hwnd = FindDialog(null, _title);
                FindWindows.SetForegroundWindow(hwnd);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("FindWindows::Timer1_Tick: " + ex.Message);
            }

            timer1.Start();
        }
        /// <summary>
        /// Starts the timer made to periodically make the window with the title
        /// passed into this method go to the top
        /// </summary>
        /// <param name="szTitle">Title of the window to bring to the front</param>
        public void StartMakeDialogTop(String szTitle)
        {
            _title = szTitle;
            // Calls the tick directly so the first attempt happens immediately and the timer
            // starts from there.
            timer1_Tick(timer1, null);
        }
        /// <summary>
        /// Stops the timer that repeatedly makes the window with the supplied title bar go to the top
        /// </summary>
        public void Stop()
        {
            timer1.Stop();
        }

        /// <summary>
        /// Finds the window by the class and the title
        /// </summary>
        /// <param name="szWindowClass">Window Class Name to find (can be 'null')</param>
        /// <param name="szTitle">Window Title (can be 'null')</param>
        /// <returns></returns>
        public static IntPtr FindDialog(string szWindowClass, string szTitle)
        {
            return FindWindow(szWindowClass, szTitle);
        }

        /// <summary>
        /// Bring the Specified window Handle to the top of the Z-Stack
        /// </summary>
        /// <param name="pHwnd">Window Handle</param>
        /// <param name="minimizefirst"> De-iconize the window first</param>
        /// <returns>bool indicating success or failure</returns>
        public static bool BringDialogToTop(IntPtr pHwnd, bool minimizefirst)
        {
            try
            {

                bool rc;
                // The foreground lock timeout is set to zero around the switch so Windows allows
                // taking the foreground, then set again afterwards; the last argument asks for the
                // change to be saved and broadcast.
                SystemParametersInfo(0x2001, 0, 0, 3);
                if (minimizefirst)
                {
                    // Minimizing first and then restoring makes a window that was hidden behind
                    // others come back as a restored window.
                    ShowWindowAsync(pHwnd, SW_MINIMIZE);
                }
                ShowWindowAsync(pHwnd, WS_SHOWNORMAL);
                // Only the result of SetForegroundWindow is returned; the ShowWindowAsync calls
                // are asynchronous and unchecked.
                rc = SetForegroundWindow(pHwnd);
                SystemParametersInfo(0x2001, 200000, 200000, 3);
                return rc;
            }
            catch (Exception e)
            {
                Trace.WriteLine("BringDialogToTop: " + e.Message);
            }

            return false;
        }
    }
}

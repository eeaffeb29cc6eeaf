using System.Diagnostics;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary.Model
{
    /// <summary>
    /// Inactivity clock for the auto log-off: user input in a dialog starts it again.
    /// </summary>
    public static class AutoLogOffHelper
    {
        private static readonly Stopwatch s_inactivity = Stopwatch.StartNew();

        public static void ResetLogoffTimer()
        {
            s_inactivity.Restart();
        }
    }
}

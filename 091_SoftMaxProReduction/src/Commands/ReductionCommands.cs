using System.Windows.Input;
using SoftMaxPro.Reduction.UI;

namespace SoftMaxPro.Reduction.Commands
{
    /// <summary>
    /// Static class containing commands for reduction parameters dialog
    /// </summary>
    public static class ReductionCommands
    {
        /// <summary>
        /// Class constructor which initialize command for OK button
        /// </summary>
        static ReductionCommands()
        {
            // The owner type ReductionDialog scopes the routed command; the "OK" text is fixed
            // here rather than taken from the localized resources.
            OkCommand = new RoutedUICommand("OK", "Ok Command", typeof (ReductionDialog));
        }

        /// <summary> Gets ok command for reduction parameters dialog </summary>
        public static RoutedUICommand OkCommand { get; private set; }
    }
}

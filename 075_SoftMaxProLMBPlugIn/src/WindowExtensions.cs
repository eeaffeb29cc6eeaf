using System.Windows;
using SoftMaxPro.LMBPlugIn.PellalinControls;

namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// The window an element sits in, or the application's main window when it sits in none.
    /// </summary>
    internal static class WindowExtensions
    {
        internal static Window GetParentWindow(this DependencyObject element)
        {
            return PellalinUIControlsHelper.GetParentWindow(element);
        }

        internal static Window FindParentWindow(this DependencyObject element)
        {
            return PellalinUIControlsHelper.GetParentWindow(element);
        }
    }
}

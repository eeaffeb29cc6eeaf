// Stands in for the outside global mouse/keyboard hook library (Gma.UserActivityMonitor.HookManager),
// which is not served here. It installs no system-wide hook, so subscribing and unsubscribing do
// nothing and no global mouse event is ever raised.
namespace Gma.UserActivityMonitor
{
    public static class HookManager
    {
        public static void EnsureSubscribedToGlobalMouseEvents()
        {
        }

        public static void ForceUnsunscribeFromGlobalMouseEvents()
        {
        }

        public static event System.Windows.Forms.MouseEventHandler MouseWheel
        {
            add { }
            remove { }
        }
    }
}

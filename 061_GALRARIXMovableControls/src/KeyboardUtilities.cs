using System.Windows.Input;

namespace GALRARIX.MovableControls
{
    /// <summary>
    /// Keyboard state the container and its behaviours ask for while selecting controls.
    /// </summary>
    internal static class KeyboardUtilities
    {
        /// <summary>
        /// True while either Ctrl key is held down.
        /// </summary>
        public static bool IsCtrlKeyPressed()
        {
            return (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
        }
    }
}

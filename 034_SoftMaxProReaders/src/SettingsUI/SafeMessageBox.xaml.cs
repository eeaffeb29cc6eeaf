/*
 * Shows a native Win32 message box that stays on top of other windows and has no owner window. It
 * converts WPF button choices and Windows Forms icons into the native flag bits and maps the
 * native return code back to a WPF MessageBoxResult.
 */
using System.Windows;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace SoftMaxPro.Readers.SettingsUI
{
    public static class SafeMessageBox
    {
        /// <summary>
        /// Combined into the native type flags to keep the box above other windows.
        /// </summary>
        private const uint MbTopMost = 0x40000;

        [DllImport("user32.dll", EntryPoint = "MessageBox", CharSet = CharSet.Unicode)]
        private static extern MessageBoxResult MessageBox(System.IntPtr hWnd, string text, string caption, uint type);

        /// <summary>
        /// Windows Forms gives Error and Stop the same value as Hand, and Exclamation the same
        /// value as Warning, so those land in the matching cases. None and any other icon fall back
        /// to the asterisk icon.
        /// </summary>
        private static MBIcons ToMBIcons(this MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Hand:
                    return MBIcons.MB_ICONHAND;
                case MessageBoxIcon.Question:
                    return MBIcons.MB_ICONQUESTION;
                case MessageBoxIcon.Asterisk:
                    return MBIcons.MB_ICONASTERISK;
                case MessageBoxIcon.Warning:
                    return MBIcons.MB_ICONEXCLAMATION;
                case MessageBoxIcon.None:
                    return MBIcons.MB_ICONASTERISK;
                default:
                    return MBIcons.MB_ICONASTERISK;
            }
        }

        /// <summary>
        /// Abort is reported as Cancel. Any other native code has no case here and becomes None.
        /// </summary>
        private static MessageBoxResult ToMessageResultBox(this MBReturn mbReturn)
        {
            switch (mbReturn)
            {
                case MBReturn.IDOK:
                    return MessageBoxResult.OK;
                case MBReturn.IDYES:
                    return MessageBoxResult.Yes;
                case MBReturn.IDNO:
                    return MessageBoxResult.No;
                case MBReturn.IDCANCEL:
                    return MessageBoxResult.Cancel;
                case MBReturn.IDABORT:
                    return MessageBoxResult.Cancel;
                default:
                    return MessageBoxResult.None;
            }
        }

        /// <summary>
        /// Buttons without a case, such as values outside the four listed, fall back to a plain OK
        /// button.
        /// </summary>
        private static MBButtons ToMessageBoxButton(this System.Windows.MessageBoxButton button)
        {
            switch (button)
            {
                case MessageBoxButton.OK:
                    return MBButtons.MB_OK;
                case MessageBoxButton.YesNo:
                    return MBButtons.MB_YESNO;
                case MessageBoxButton.YesNoCancel:
                    return MBButtons.MB_YESNOCANCEL;
                case MessageBoxButton.OKCancel:
                    return MBButtons.MB_OKCANCEL;
                default:
                    return MBButtons.MB_OK;
            }
        }

        public static System.Windows.MessageBoxResult MessageBoxTopMost(
            string message,
            string title,
            System.Windows.MessageBoxButton button, 
            System.Windows.Forms.MessageBoxIcon icon)
        {
            // Button, icon and topmost bits are OR'd into a single type value. IntPtr.Zero means
            // no owner window, which is why the topmost flag is needed to keep the box visible.
            uint mbType = (uint)ToMessageBoxButton(button) | (uint)ToMBIcons(icon) | MbTopMost;
            return ToMessageResultBox((MBReturn)MessageBox(System.IntPtr.Zero, message, title, mbType));
        }
    }
}

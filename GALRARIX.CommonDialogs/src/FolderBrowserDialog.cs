using System;
using System.Windows;
using System.Windows.Interop;

namespace GALRARIX.CommonDialogs
{
    /// <summary>
    /// Picks a folder. SelectedPath keeps its value when the user cancels.
    /// </summary>
    public class FolderBrowserDialog
    {
        public string DialogTitle { get; set; }

        public string SelectedPath { get; set; }

        public bool ShowDialog()
        {
            return ShowDialog(null);
        }

        /// <summary>
        /// True when the user chose a folder; a null owner shows the dialog without one.
        /// </summary>
        public bool ShowDialog(Window owner)
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { Description = DialogTitle ?? string.Empty, SelectedPath = SelectedPath ?? string.Empty })
            {
                var result = owner == null
                    ? dialog.ShowDialog()
                    : dialog.ShowDialog(new OwnerWindow(new WindowInteropHelper(owner).Handle));
                if (result != System.Windows.Forms.DialogResult.OK)
                {
                    return false;
                }

                SelectedPath = dialog.SelectedPath;
                return true;
            }
        }

        private class OwnerWindow : System.Windows.Forms.IWin32Window
        {
            public OwnerWindow(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }
    }
}

/*
 * Implements IDialog with the Microsoft.Win32 file dialogs and the WPF message box; both file
 * methods share ShowFileDialog.
 */
using System.Windows;
using Microsoft.Win32;

namespace GALRARIX.Licensing.Presentation.Wpf.ViewModels
{
    /// <summary>
    /// IDialog on the WPF common file dialogs and the message box.
    /// </summary>
    internal class WpfDialogs : IDialog
    {
        public bool ShowSaveFileDialog(string filter, string initialDirectory, out string fileName)
        {
            return ShowFileDialog(new SaveFileDialog(), filter, initialDirectory, out fileName);
        }

        public bool ShowOpenFileDialog(string filter, string initialDirectory, out string fileName)
        {
            return ShowFileDialog(new OpenFileDialog(), filter, initialDirectory, out fileName);
        }

        public void ShowErrorMessage(string title, string message)
        {
            // MessageBox.Show takes the message before the caption, the reverse of this method's
            // parameter order.
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private static bool ShowFileDialog(FileDialog dialog, string filter, string initialDirectory, out string fileName)
        {
            dialog.Filter = filter;
            dialog.InitialDirectory = initialDirectory;
            // ShowDialog returns a nullable bool and only true counts, so cancel or close leaves
            // fileName null and returns false.
            var result = dialog.ShowDialog() == true;
            fileName = result ? dialog.FileName : null;
            return result;
        }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace AcquisitionPlanUI.Utilities
{
    /// <summary>
    /// Puts the editor's questions to the user in message boxes; the plate editor comes as its own
    /// window (or null when none could be made).
    /// </summary>
    internal sealed class InteractionService : IInteractionService
    {
        public bool NotifyUserAndGetAcknowledge(string message, string caption)
        {
            return MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        public void ShowPlateEditor(Control editorControl)
        {
            (editorControl as Window)?.ShowDialog();
        }
    }
}

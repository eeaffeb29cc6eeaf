using System.Windows.Controls;

namespace AcquisitionPlanUI.Utilities
{
    /// <summary>
    /// The questions and dialogs the editor's view models put to the user.
    /// </summary>
    internal interface IInteractionService
    {
        /// <summary>
        /// Asks a yes/no question; true when the user answers yes.
        /// </summary>
        bool NotifyUserAndGetAcknowledge(string message, string caption);

        /// <summary>
        /// Shows the plate editor control modally.
        /// </summary>
        void ShowPlateEditor(Control editorControl);
    }
}

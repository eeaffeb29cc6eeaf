/*
 * Declares UI operations for scrolling to a statement and asking the user to confirm.
 */
namespace GALRARIX.SoftMaxProGxP.Interfaces
{
    /// <summary>
    ///     Interface for UI.
    /// </summary>
    public interface IUiManager
    {
        void ScrollIntoView(int statementIndex = -1);
        bool ConfirmationDialog(string confirmationText, string confirmationTitle);
    }
}

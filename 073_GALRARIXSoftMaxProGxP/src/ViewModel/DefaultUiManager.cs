/*
 * Provides an IUiManager that does nothing: scroll requests are ignored, and every confirmation is
 * answered false, meaning declined.
 */
using GALRARIX.SoftMaxProGxP.Interfaces;

namespace GALRARIX.SoftMaxProGxP.ViewModel
{
    internal class DefaultUiManager : IUiManager
    {
        public void ScrollIntoView(int statementIndex = -1)
        {
        }

        public bool ConfirmationDialog(string confirmationText, string confirmationTitle)
        {
            return false;
        }
    }
}

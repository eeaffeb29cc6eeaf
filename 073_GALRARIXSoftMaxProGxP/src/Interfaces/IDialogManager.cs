namespace GALRARIX.SoftMaxProGxP.Interfaces
{
    /// <summary>
    /// Interface for Dialog.
    /// </summary>
    public interface IDialogManager
    {
        void ShowUI();
        void CloseUI();
    }
}

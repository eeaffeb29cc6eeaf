namespace SoftMaxPro.ViewController.Services
{
    /// <summary>
    /// Restores the document's original view.
    /// </summary>
    public interface IOriginalView
    {
        /// <summary>
        /// Sets the original view.
        /// </summary>
        void SetOriginalViewOnDocument();
    }
}

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Exposes content for data that may be copied and/or pasted about within the application.
    /// </summary>
    public interface ICopyPasteTarget
    {
        /// <summary>
        /// Returns a value indicating whether user has selected data.
        /// </summary>
        /// <remarks>Such as a view.IsSelectionEnabled property or view.AllowMulti-rowSelection.</remarks>
        /// <returns>A value indicating whether user has selected data.</returns>
        bool IsCopyEnabled();

        /// <summary>If the target can paste, return whether it can (and should) paste.</summary>
        /// <remarks>If paste cannot occur, (such as because the user has selected a region with invalid tags)
        /// This code should add an alert.</remarks>
        /// <returns>True if the target will accept paste operation.</returns>
        bool IsPasteEnabled();

        /// <summary>
        /// Get the copyable objects from the target.
        /// </summary>
        /// <remarks>Typically this sets the Clipboard object.</remarks>
        void Copy();

        /// <summary>
        /// Sets the target object data from the clipboard object.
        /// </summary>
        /// <remarks>Typically this reads from the Clipboard object and puts into the object.</remarks>
        /// <returns>True if paste was successful.</returns>
        bool Paste();
    }
}

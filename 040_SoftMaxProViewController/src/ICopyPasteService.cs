namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Performs copy and paste operations within the application.
    /// </summary>
    internal interface ICopyPasteService
    {
        /// <summary>Returns a value indicating whether copying is permitted and supported.</summary>
        bool IsCopyPermittedAndSupported();

        /// <summary>Returns a value indicating whether pasting is enabled.</summary>
        bool IsPasteEnabled();

        /// <summary>Copies the current content.</summary>
        void Copy();

        /// <summary>Pastes the copied content.</summary>
        /// <returns>True if paste was successful.</returns>
        bool Paste();

        /// <summary>Gets the copied content as a string.</summary>
        string GetCopyContentAsString();

        /// <summary>Returns a value indicating whether the copy holds internal data.</summary>
        bool CopyHasInternalData();
    }
}

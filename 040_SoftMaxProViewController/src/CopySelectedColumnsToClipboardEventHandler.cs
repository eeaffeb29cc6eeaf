namespace SoftMaxPro.ViewController
{
    /// <summary>Handles a request to copy the selected columns to the clipboard.</summary>
    public delegate void CopySelectedColumnsToClipboardEventHandler();
}

namespace GALRARIX.CommonDialogs
{
    /// <summary>
    /// Picks an existing file to open.
    /// </summary>
    public class OpenFileDialog : FileDialog
    {
        public OpenFileDialog()
            : base(new Microsoft.Win32.OpenFileDialog())
        {
        }
    }
}

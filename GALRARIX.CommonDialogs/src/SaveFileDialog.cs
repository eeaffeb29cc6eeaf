namespace GALRARIX.CommonDialogs
{
    /// <summary>
    /// Picks the file to save to.
    /// </summary>
    public class SaveFileDialog : FileDialog
    {
        private readonly Microsoft.Win32.SaveFileDialog _dialog;

        public SaveFileDialog()
            : this(new Microsoft.Win32.SaveFileDialog())
        {
        }

        private SaveFileDialog(Microsoft.Win32.SaveFileDialog dialog)
            : base(dialog)
        {
            _dialog = dialog;
        }

        /// <summary>
        /// Asks before an existing file is chosen.
        /// </summary>
        public bool OverwritePrompt
        {
            get { return _dialog.OverwritePrompt; }
            set { _dialog.OverwritePrompt = value; }
        }
    }
}

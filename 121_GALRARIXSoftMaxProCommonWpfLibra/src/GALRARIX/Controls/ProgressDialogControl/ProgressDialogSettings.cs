namespace GALRARIX.Controls.ProgressDialogControl
{
    /// <summary>
    /// Which parts of the progress dialog are shown.
    /// </summary>
    public class ProgressDialogSettings
    {
        /// <summary>
        /// Label and indeterminate progress bar only.
        /// </summary>
        public static ProgressDialogSettings WithLabelOnly = new ProgressDialogSettings(false, false, true);

        /// <summary>
        /// Label, sub label and indeterminate progress bar.
        /// </summary>
        public static ProgressDialogSettings WithSubLabel = new ProgressDialogSettings(true, false, true);

        /// <summary>
        /// Label, sub label, indeterminate progress bar and cancel button.
        /// </summary>
        public static ProgressDialogSettings WithSubLabelAndCancel = new ProgressDialogSettings(true, true, true);

        public ProgressDialogSettings(bool showSubLabel, bool showCancelButton, bool showProgressBarIndeterminate)
        {
            ShowSubLabel = showSubLabel;
            ShowCancelButton = showCancelButton;
            ShowProgressBarIndeterminate = showProgressBarIndeterminate;
        }

        public bool ShowSubLabel { get; private set; }

        public bool ShowCancelButton { get; private set; }

        public bool ShowProgressBarIndeterminate { get; private set; }
    }
}

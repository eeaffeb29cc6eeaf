using System.ComponentModel;

namespace GALRARIX.Controls.ProgressDialogControl
{
    /// <summary>
    /// How the operation run by the progress dialog ended.
    /// </summary>
    public class ProgressDialogResult
    {
        public ProgressDialogResult(RunWorkerCompletedEventArgs e)
        {
            Canceled = e.Cancelled;
            OperationFailed = e.Error != null;
        }

        public bool Canceled { get; private set; }

        public bool OperationFailed { get; private set; }
    }
}

using System.ComponentModel;

namespace GALRARIX.Controls.ProgressDialogControl
{
    /// <summary>
    /// Lets the running operation report progress and see a cancel request.
    /// </summary>
    public class ProgressDialogContext
    {
        private readonly BackgroundWorker _worker;
        private readonly DoWorkEventArgs _arguments;

        public ProgressDialogContext(BackgroundWorker worker, DoWorkEventArgs arguments)
        {
            _worker = worker;
            _arguments = arguments;
        }

        /// <summary>
        /// Shows the percentage on the progress bar and the message in the sub label.
        /// </summary>
        public void Report(int percentProgress, string message)
        {
            _worker.ReportProgress(percentProgress, message);
        }

        /// <summary>
        /// Marks the operation as cancelled once cancellation was requested, and tells whether it
        /// was.
        /// </summary>
        public bool CheckCancellationPending()
        {
            if (_worker.CancellationPending)
            {
                _arguments.Cancel = true;
            }
            return _arguments.Cancel;
        }
    }
}

using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace GALRARIX.Controls.ProgressDialogControl
{
    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog : Window, IDisposable
    {
        #region Properties
        public delegate void VoidOperation();

        /// <summary>
        /// Provides context of operation progress
        /// </summary>
        public static ProgressDialogContext Current { get; set; }

        // Volatile indicates that a field might be modified by multiple threads that are
        // executing at the same time.
        private volatile bool _isBusy;
        private BackgroundWorker _worker;
        private bool _alreadyDisposed;

        /// <summary>
        /// Fires when exception error is occured during operation
        /// </summary>
        public event ProgressDialogError ErrorEvent;

        /// <summary>
        /// Gets or sets progress label
        /// </summary>
        public string Label
        {
            get { return TextLabel.Text; }
            set
            {
                TextLabel.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets progress sub label
        /// </summary>
        public string SubLabel
        {
            get { return SubTextLabel.Text; }
            set
            {
                SubTextLabel.Text = value;
            }
        }

        /// <summary>
        /// Gets the operation result if this is Func
        /// </summary>
        internal ProgressDialogResult Result { get; private set; }

        /// <summary>
        /// Fires to cancel operation
        /// </summary>
        public event VoidOperation Cancel;

        /// <summary>
        /// Shows the progress dialog modally when true
        /// </summary>
        public bool IsDialog = true;

        #endregion

        /// <summary>
        /// Create new instance of ProgressDialog
        /// </summary>
        /// <param name="settings">
        /// Settings for ProgressDialog customization.
        /// If null, progress dialog does not contain cancel button with sub label. Only label and indeterminate progress bar is shown
        /// Use static Settings.WithLabelOnly
        /// </param>
        public ProgressDialog(ProgressDialogSettings settings)
        {
            InitializeComponent();

            // A null settings value gives a label-only dialog.
            if (settings == null)
            {
                settings = ProgressDialogSettings.WithLabelOnly;
            }

            if (settings.ShowSubLabel)
            {
                // The extra height leaves room for the sub label row.
                Height = 140;
                MinHeight = 140;

                SubTextLabel.Visibility = Visibility.Visible;
            }
            else
            {
                Height = 110;
                MinHeight = 110;

                SubTextLabel.Visibility = Visibility.Collapsed;
            }

            CancelButton.Visibility = settings.ShowCancelButton ? Visibility.Visible : Visibility.Collapsed;

            ProgressBar.IsIndeterminate = settings.ShowProgressBarIndeterminate;
        }

        /// <summary>
        /// BeginInvoke runs the handlers on a thread-pool thread, so they must marshal to the UI
        /// themselves. It accepts only a single subscriber and throws when two or more are
        /// attached.
        /// </summary>
        private void SetLastError(Exception ex)
        {
            if (ErrorEvent != null)
            {
                ErrorEvent.BeginInvoke(ex, null, null);
            }
        }

        /// <summary>
        /// Starts operation with message is shown in progress dialog
        /// </summary>
        /// <param name="operation">Operation to execute</param>
        /// <returns>ProgressDialogResult object that contains information about operation result</returns>        
        public ProgressDialogResult Execute(object operation)
        {
            if (operation == null)
            {
                throw new ArgumentNullException("operation");
            }

            ProgressDialogResult dialogResult = null;

            // OnClosing refuses to close the window while this is true. It is cleared only in the
            // completion callback, just before Close.
            _isBusy = true;

            _worker = new BackgroundWorker();
            _worker.WorkerReportsProgress = true;
            _worker.WorkerSupportsCancellation = true;

            _worker.DoWork += (s, e) =>
            {
                try
                {
                    // Current is static, so only one running operation is visible through it. A
                    // second concurrent dialog would overwrite it.
                    Current = new ProgressDialogContext(s as BackgroundWorker, e);

                    if (operation is Action)
                    {
                        ((Action)operation)();
                    }
                    else if (operation is Func<object>)
                    {
                        e.Result = ((Func<object>)operation)();
                    }
                    else
                    {
                        // An unsupported operation type is reported through ErrorEvent, not
                        // thrown, so the worker still completes normally.
                        SetLastError(new InvalidOperationException("Operation type is not supported"));
                    }

                    Current.CheckCancellationPending();
                }
                catch (ProgressDialogException)
                {
                    // This is fine, report nothing
                }
                catch (Exception ex)
                {
                    // An exception raised while cancellation is pending is treated as part of
                    // cancelling and is not reported.
                    if (!Current.CheckCancellationPending())
                    {
                        // Otherwise report that there was an error, or let the worker fail when
                        // nothing listens for it
                        if (ErrorEvent == null)
                        {
                            throw;
                        }

                        SetLastError(ex);
                    }
                }
                finally
                {
                    Current = null;
                }
            };

            // Handle operation finish
            _worker.RunWorkerCompleted += (
                s,
                e) =>
            {
                // In a WPF application this runs on the thread that called RunWorkerAsync.
                // dialogResult is therefore set before the Close below, and before ShowDialog
                // returns.
                dialogResult = new ProgressDialogResult(e);

                // The close is queued rather than called here, so it happens after this completion
                // handler has returned.
                Dispatcher.BeginInvoke(
                    DispatcherPriority.Send,
                    new SendOrPostCallback(
                        delegate
                        {
                            _isBusy = false;

                            Close();
                        }),
                    null);
            };

            // Update sub label and progress bar on each progress report
            _worker.ProgressChanged += (
                s,
                e) =>
            {
                // Once cancel is requested, further reports are ignored so the "Please wait" sub
                // label stays visible.
                if (!_worker.CancellationPending)
                {
                    SubLabel = e.UserState as string ?? string.Empty;
                    ProgressBar.Value = e.ProgressPercentage;
                }
            };

            // Starting background operation
            _worker.RunWorkerAsync();

            // IsDialog must be set before Execute. With Show the method returns before the worker
            // finishes, so the returned result is normally still null.
            if (IsDialog)
            {
                ShowDialog();
            }
            else
            {
                Show();
            }

            return dialogResult;
        }

        private void OnCancelButtonClick(
          object sender,
          RoutedEventArgs e)
        {
            if (_worker != null && _worker.WorkerSupportsCancellation)
            {
                SubLabel = "Please wait while process will be canceled...";
                // Disabling the button stops repeated clicks from raising Cancel more than once.
                CancelButton.IsEnabled = false;

                AsyncCallback callbackCancell;
                callbackCancell = ProcessCancellResults;

                // Cancel handlers run on a thread-pool thread. CancelAsync is issued only after
                // they return, through ProcessCancellResults.
                if (Cancel != null)
                {
                    Cancel.BeginInvoke(callbackCancell, null);
                }
                else
                {
                    _worker.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Sets the cancel for the background worker.  This is for call from outside thist class to CancelAsync
        /// </summary>
        public void SetCancel()
        {
            if (_worker != null && _worker.WorkerSupportsCancellation)
            {
                _worker.CancelAsync();
            }
        }

        /// <summary>
        /// This runs on the thread-pool thread that ran the Cancel handlers.
        /// </summary>
        private void ProcessCancellResults(IAsyncResult resultAsync)
        {
            if (_worker != null && _worker.WorkerSupportsCancellation)
            {
                _worker.CancelAsync();
            }
        }

        /// <summary>
        /// Stops user from attempting to close Progress Dialog before thread operation is not complete.  When IsBusy = false, the ProgressDialog may close.  See: grep for 'BeginInvoke(DispatcherPriority.Send'
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            // while busy disallow close ProgressDialog
            e.Cancel = _isBusy;
        }

        #region Local progress dialog

        /// <summary>
        /// Starts async operation with message if current process is busy
        /// </summary>
        /// <param name="owner">Owner window</param>
        /// <param name="label">Label is shown in progress dialog</param>
        /// <param name="operation">Operation to execute</param>
        /// <returns>ProgressDialogResult object that contains information about operation result</returns>
        public static ProgressDialogResult Execute(
            Window owner,
            string label,
            Action operation)
        {
            return ExecuteInternal(owner, label, operation, null);
        }

        /// <summary>
        /// Starts async operation with message if current process is busy
        /// </summary>
        /// <param name="owner">Owner window</param>
        /// <param name="label">Label is shown in progress dialog</param>
        /// <param name="operation">Operation to execute</param>
        /// <param name="settings">Settings for progress dialog</param>
        /// <returns>ProgressDialogResult object that contains information about operation result</returns>        
        public static ProgressDialogResult Execute(
            Window owner,
            string label,
            Action operation,
            ProgressDialogSettings settings)
        {
            return ExecuteInternal(owner, label, operation, settings);
        }

        /// <summary>
        /// Starts async operation with message if current process is busy
        /// </summary>
        /// <param name="owner">Owner window</param>
        /// <param name="label">Label is shown in progress dialog</param>
        /// <param name="operationWithResult">Operation to execute</param>
        /// <returns>ProgressDialogResult object that contains information about operation result</returns>
        public static ProgressDialogResult Execute(
            Window owner,
            string label,
            Func<object> operationWithResult)
        {
            return ExecuteInternal(owner, label, operationWithResult, null);
        }

        /// <summary>
        /// Starts async operation with message if current process is busy
        /// </summary>
        /// <param name="owner">Owner window</param>
        /// <param name="label">Label is shown in progress dialog</param>
        /// <param name="operationWithResult">Operation to execute</param>
        /// <param name="settings">Settings for progress dialog</param>
        /// <returns>ProgressDialogResult object that contains information about operation result</returns>
        public static ProgressDialogResult Execute(
            Window owner,
            string label,
            Func<object> operationWithResult,
            ProgressDialogSettings settings)
        {
            return ExecuteInternal(owner, label, operationWithResult, settings);
        }
        #endregion

        /// <summary>
        /// Executes a.k.a branch control logic
        /// </summary>
        public static void Execute(
          Window owner,
          string label,
          Action operation,
          Action<ProgressDialogResult> successOperation,
          Action<ProgressDialogResult> failureOperation = null,
          Action<ProgressDialogResult> cancelledOperation = null)
        {
            ProgressDialogResult pdr = ExecuteInternal(owner, label, operation, null);

            // Cancel is checked before failure. If the matching handler is null, a cancelled or
            // failed result falls through to successOperation.
            if (pdr.Canceled && cancelledOperation != null)
            {
                cancelledOperation(pdr);
            }
            else
            {
                if (pdr.OperationFailed && failureOperation != null)
                {
                    failureOperation(pdr);
                }
                else
                {
                    if (successOperation != null)
                    {
                        successOperation(pdr);
                    }
                }
            }
        }

        public static ProgressDialogResult ExecuteInternal(
          Window owner,
          string label,
          object operation,
          ProgressDialogSettings settings)
        {
            ProgressDialog progressDialog = new ProgressDialog(settings);
            progressDialog.Owner = owner;

            // A null or empty label keeps the label's existing text.
            if (!string.IsNullOrEmpty(label))
            {
                progressDialog.Label = label;
            }

            return progressDialog.Execute(operation);
        }

        public void Dispose()
        {
            Dispose(isDisposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            // Repeated Dispose calls are no-ops. Only the worker is released; the window is not
            // closed.
            if (_alreadyDisposed)
            {
                return;
            }

            if (
                isDisposing)
            {
                if (_worker != null)
                {
                    // CancelAsync only requests cancellation, and the operation may still be
                    // running after this.
                    _worker.CancelAsync();
                    _worker.Dispose();
                    _worker = null;
                }
            }
            _alreadyDisposed = true;
        }
    }
}

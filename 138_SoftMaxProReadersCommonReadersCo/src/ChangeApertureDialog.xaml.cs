/*
 * Shows a modal aperture-change dialog: OK asks the reader to change its aperture, and the dialog
 * then waits for the reader's callback or for a watchdog timer, whichever calls
 * ChangeApertureCompleted first. Both completion paths stop the timer, clear IsOperationRunning,
 * keep any CommandResponse they bring in ChangeApertureResults, and marshal the button and message
 * update to the UI thread. While IsOperationRunning is true, both Cancel and window closing are
 * refused, so the caller only gets the window back after completion.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.CommonReadersControls.Interface;
using SoftMaxPro.Readers.CommonReadersControls.Properties;
using SoftMaxPro.ReadersSpecLResourceHelper;
using SoftMaxPro.DynamicHelp;

namespace SoftMaxPro.Readers.CommonReadersControls.ControlsUI
{
    /// <summary>
    /// Interaction logic for ChangeApertureDialog.xaml
    /// </summary>
    public sealed partial class ChangeApertureDialog
    {
        private readonly ReaderModelBase _reader;
        private readonly IReaderHardwareInfo _hardwareInfo;
        private readonly string _message;
        private readonly bool _isSimulated;
        /// <summary>
        /// Routed command that the window's help binding handles by opening this dialog's help
        /// topic.
        /// </summary>
        public static RoutedCommand DialogHelp = new RoutedCommand();

        /// <summary>
        /// Watchdog delay in milliseconds, set on each StartHungOperationTimer call.
        /// </summary>
        private int _hungTimeout;
        /// <summary>
        /// One-shot timer that reports a failure if the reader never calls back; null when it is
        /// not armed.
        /// </summary>
        private Timer _hungOperationTimer;

        public ChangeApertureDialog(ReaderModelBase reader, IReaderHardwareInfo hardwareInfo, string message, bool isSimulated)
        {
            InitializeComponent();

            _reader = reader;
            _hardwareInfo = hardwareInfo;
            _message = message;
            _isSimulated = isSimulated;

            mMessage.Text = message;

            IsOperationRunning = false;

            // Defaults to Success, so a caller reading the results after the dialog is cancelled
            // before any operation sees a success response.
            ChangeApertureResults = new CommandResponse { Result = CommandResult.Success };
        }

        public bool IsOperationRunning { get; set; }

        public CommandResponse ChangeApertureResults { get; set; }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // The OK button is hidden for good, so the change can be started only once per dialog.
            mOkButton.IsEnabled = false;
            mOkButton.Visibility = Visibility.Hidden;
            mCancelButton.IsEnabled = false;

            mMessage.Text = _message + Properties.Resources.ChangingAperture;

            var operationControl = _reader as IReaderOperationsControl;

            if (operationControl == null)
            {
                return;
            }

            IsOperationRunning = true;

            // Started before the request, so a reader that reports back at once stops it.
            StartHungOperationTimer();

            OperationCallback operationCallback = ChangeApertureCompleted;
            // Keeps the reader's immediate response; a later CommandResponse passed to the
            // callback replaces it.
            ChangeApertureResults = operationControl.ChangeAperture(operationCallback);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsOperationRunning)
            {
                // Cancel is ignored mid-operation; once done, the same button reads Close and sets
                // DialogResult false.
                return;
            }

            DialogResult = false;
        }

        private void StartHungOperationTimer()
        {
            // Simulated readers get 5000 ms and real ones 30000 ms, but without auto aperture both
            // get 1,800,000 ms (30 × 60 × 1000).
            _hungTimeout = _isSimulated ? 5000 : 30000;

            if (!_hardwareInfo.AutoAperture)
            {
                _hungTimeout = 30*60*1000; // 30 minutes;
            }

            if (_hungOperationTimer == null)
            {
                _hungOperationTimer = new Timer(HungOperationTimeElapsed);
            }

            // A period of 0 makes the timer fire once, after _hungTimeout milliseconds.
            _hungOperationTimer.Change(_hungTimeout, 0);
        }

        private void StopHungOperationTimer()
        {
            if (_hungOperationTimer == null)
            {
                return;
            }

            // Due time -1 disarms the timer before disposal, and nulling it lets a later start
            // create a fresh one.
            _hungOperationTimer.Change(-1, 0);
            _hungOperationTimer.Dispose();
            _hungOperationTimer = null;
        }

        /// <summary>
        /// Runs on a thread-pool thread and feeds a Failed response into the normal completion
        /// path.
        /// </summary>
        private void HungOperationTimeElapsed(object state)
        {
            var response = new CommandResponse
                {
                    Result = CommandResult.Failed
                };

            ChangeApertureCompleted(response);
        }

        /// <summary>
        /// May run off the UI thread, so controls are only touched through Dispatcher.Invoke below.
        /// </summary>
        private void ChangeApertureCompleted(object obj)
        {
            StopHungOperationTimer();

            IsOperationRunning = false;

            var response = obj as CommandResponse;

            // A null or non-CommandResponse argument leaves the earlier ChangeApertureResults
            // unchanged.
            if (response != null)
            {
                ChangeApertureResults = response;
            }

            Dispatcher.Invoke(new Action(UpdateUi));
        }

        private void UpdateUi()
        {
            mCancelButton.Content = Properties.Resources.Close;
            mCancelButton.IsEnabled = true;

            mMessage.Text = _message + Properties.Resources.ChangeApertureCompleted;
        }

        private static void NavigateToTopicIdInHelpFile()
        {
            const string helpTopicIdentifier = "HelpTopicId_OP_ChangeAperture";

            // Turns the resource key into the help topic id that the help viewer opens.
            var helpTopicId = ReadersSpecLResourceHelper.ResourceHelper.GetHelpTopicId(helpTopicIdentifier);

            DynamicHelp.DynamicHelp.ShowHelpTopic(null, helpTopicId);
        }

        private void HelpCommandBinding_Executed(object sender,ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Opens help whenever F1 is down while a key event reaches the window.
            var needToOpenHelp = IsF1KeyDown(e.KeyboardDevice);
            if (needToOpenHelp)
            {
               NavigateToTopicIdInHelpFile();

            }
        }
        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            var needToOpenHelp = keyboardDevice.IsKeyDown(Key.F1);
            return needToOpenHelp;
        }

        private void ChangeApertureDialog_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (IsOperationRunning)
            {
                e.Cancel = true;
            }
        }
    }
}

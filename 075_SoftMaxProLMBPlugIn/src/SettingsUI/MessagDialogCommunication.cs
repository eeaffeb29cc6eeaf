using System;
using System.Windows;

namespace SoftMaxPro.LMBPlugIn.SettingsUI
{
    /// <summary>
    /// Class that does the communication between command plan and the dialog. it should be shared by both
    /// </summary>
    class MessagDialogCommunication: IMessageDialogNotification
    {         
        // Send an event for each type of notification
        public event PellalinSystems.VoidCommand CancelRequest;
        public event PellalinSystems.VoidCommand Hide;
        public event TextNotification Show;
        public event TextNotification Error;
        public event TextNotification Info;

        /// <summary>
        /// Cancel runs synchronously: listeners on CancelRequest run before Hide is raised.
        /// </summary>
        public void Cancel()
        {
            if (null != CancelRequest)
            {
                CancelRequest();
            }
            if (null != Hide)
            {
                Hide();
            }
        }

        public void ShowDialog(string message)
        {
            if (null != Show)
            {
                // Show is started asynchronously, as Error and Info are; the dialog's handler only
                // posts ShowDialog to the window's Dispatcher, so it does not block. BeginInvoke on
                // a delegate needs a single subscriber.
                Show.BeginInvoke(message, null, null);
            }
        }

        public void ShowError(string message)
        {
            if (null != Error)
            {
                Error.BeginInvoke(message, null, null);
            }
        }

        public void ShowInfo(string message)
        {
            if (null != Info)
            {
                Info.BeginInvoke(message, null, null);
            }
        }

        public void HideDialog()
        {
            if (null != Hide)
            {
                Hide();
            }
        }
    }


    /// <summary>
    /// Implementation of the callback that will allow the dialog to communicate with the command plan.
    /// </summary>
    class MessageDialogCallbackImpl: IMessageDialogCallback
    {

        MessageDialog _messageDialog;
        /// <summary>
        /// The cancel handler's return value is read through EndInvoke in
        /// ProcessCancellResults.
        /// </summary>
        public event CommandNotification CancelRequest;

        internal void SetMessageDialog(MessageDialog messageDialog)
        {
            _messageDialog = messageDialog;
        }

        public void SetCancel()
        {
            if (null != CancelRequest)
            {
                var asyncCallback = new AsyncCallback(ProcessCancellResults);
                // The handler runs on a thread-pool thread, so the cancel button does not block
                // the UI.
                var handler = CancelRequest;
                handler.BeginInvoke(asyncCallback, handler);
            }
        }

        private void ProcessCancellResults(IAsyncResult resultAsync)
        {
            // AsyncState holds the handler that was started, so its result is read with EndInvoke.
            if (((CommandNotification)resultAsync.AsyncState).EndInvoke(resultAsync))
            {
                var dialog = _messageDialog;
                if (null != dialog)
                {
                    dialog.Dispatcher.BeginInvoke(new Action(dialog.HideHandlerDialog));

                }
            }
        }
    }

}

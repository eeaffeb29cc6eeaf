using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SoftMaxPro.LMBPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for MessageDialog.xaml
    /// </summary>
    public partial class MessageDialog : Window, INotifyPropertyChanged
    {
        bool _hideRequest = false;

        private UIElement _parent;

        private IMessageDialogNotification _notificationToDialog;

        private MessageDialogCallbackImpl _callback;

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="dialogNotification"></param>
        internal MessageDialog(IMessageDialogNotification dialogNotification, MessageDialogCallbackImpl callback)
        {
            _notificationToDialog = dialogNotification;
            // Starts hidden; it appears only through ShowHandlerDialog or a Show notification.
            this.Visibility = Visibility.Hidden;

            //Keeping a reference of the callback to assing later the messageBox
            _callback = callback;
            // The callback gets this dialog so that a confirmed cancel can hide it.
            _callback.SetMessageDialog(this);
            HookEvents();
            InitializeComponent();
        }

        /// <summary>
        /// Bind events for notification
        /// </summary>
        protected void HookEvents()
        {
            if (null != _notificationToDialog)
            {
                // Listen the notifications to communicate the dialog comamnds.
                _notificationToDialog.CancelRequest += new PellalinSystems.VoidCommand(_notificationToDialog_CancelRequest);
                _notificationToDialog.Error += new TextNotification(_notificationToDialog_Error);
                _notificationToDialog.Hide += new PellalinSystems.VoidCommand(_notificationToDialog_Hide);
                _notificationToDialog.Info += new TextNotification(_notificationToDialog_Info);
                _notificationToDialog.Show += new TextNotification(_notificationToDialog_Show);
            }
        }

        /// <summary>
        /// Unbind events for notification
        /// </summary>
        protected void UnhookEvents()
        {
            if (null != _notificationToDialog)
            {
                // Removing a new delegate for the same method and target detaches the handler
                // attached in HookEvents.
                _notificationToDialog.CancelRequest -= new PellalinSystems.VoidCommand(_notificationToDialog_CancelRequest);
                _notificationToDialog.Error -= new TextNotification(_notificationToDialog_Error);
                _notificationToDialog.Hide -= new PellalinSystems.VoidCommand(_notificationToDialog_Hide);
                _notificationToDialog.Info -= new TextNotification(_notificationToDialog_Info);
                _notificationToDialog.Show -= new TextNotification(_notificationToDialog_Show);
            }
        }

        /// <summary>
        /// Handler to show the dialog for notification
        /// </summary>
        /// <param name="message"></param>
        void _notificationToDialog_Show(string message)
        {
            // Notifications arrive on a thread-pool thread through BeginInvoke, so this handler
            // passes the call to the window's dispatcher thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate() { this.ShowDialog(); });
        }

        /// <summary>
        /// Handler to set the message in the dialog for notification
        /// </summary>
        /// <param name="message"></param>
        void _notificationToDialog_Info(string message)
        {
            SetMessage(message);
        }

        /// <summary>
        /// Handler to Hide the dialog for notification.
        /// </summary>
        void _notificationToDialog_Hide()
        {
            // HideDialog raises this on the caller's thread, so the call is passed to the
            // window's dispatcher thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate() { Hide(); });
        }

        /// <summary>
        /// Handler to Set the error message for notification
        /// </summary>
        /// <param name="message"></param>
        void _notificationToDialog_Error(string message)
        {
            SetMessage(message);
        }

        /// <summary>
        /// Handler to report cancel command, this should Hide the dialog, 
        /// and the command plug in is comunicated via callback.
        /// </summary>
        void _notificationToDialog_CancelRequest()
        { 
            HideHandlerDialog();
        }


        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is not hidden here; it hides only when the cancel handler reports
            // success, or when a CancelRequest notification arrives.
            _callback.SetCancel();
        }

        public void SetParent(UIElement parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// This raises PropertyChanged, so changes after the binding first reads it
        /// refresh the text box.
        /// </summary>
        public string MessageText
        {
            get { return _messageText; }
            set
            {
                _messageText = value;
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("MessageText"));
                }
            }
        }

        private string _messageText;

        public event PropertyChangedEventHandler PropertyChanged;

        public void SetMessage(string message)
        {
            this.MessageText = message;
        }

        /// <summary>
        /// Ending _hideRequest lets ShowHandlerDialog's wait loop return to its caller.
        /// </summary>
        public void HideHandlerDialog()
        {
            
            //Stop the waiting loop
            _hideRequest = true;

            //Hide the dialog
            this.Visibility = Visibility.Hidden;

            //Unlock the child
            _parent.IsEnabled = true;
        }

        /// <summary>
        /// Blocks the caller until HideHandlerDialog runs or the dispatcher shuts down, while the
        /// parent stays disabled.
        /// </summary>
        public void ShowHandlerDialog(string message)
        {

            this.MessageText = message;

            //Show the dialog
            this.Visibility = Visibility.Visible;

            //Lock the child
            _parent.IsEnabled = false;

            //Activate watcher flag
            _hideRequest = false;
            
            //Wait loop until while the dialog is active.
            //The use of the dispatcher allow UI processing that allow interaction.
            while (!_hideRequest)
            {
                // Without this exit, shutting down the dispatcher would leave the loop running
                // forever.
                if (this.Dispatcher.HasShutdownStarted || this.Dispatcher.HasShutdownFinished)
                {
                    break;
                }
                // A synchronous background-priority no-op lets pending input and rendering run
                // first, so the Cancel button still responds during the wait.
                this.Dispatcher.Invoke(DispatcherPriority.Background, (ThreadStart)delegate() { } );
                // The short pause keeps the loop from spinning the CPU between dispatcher passes.
                Thread.Sleep(20);
            }
        }
     }
}

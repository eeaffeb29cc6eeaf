/*
 * Hosts the automation endpoint as one shared WCF service object: the constructor hooks reader and
 * application status events from the document controller, and client calls are handed on to an
 * AutomationCommands queue. A session starts with ConnectNotifications, which captures the
 * client's callback channel, locks the main window and shows a dialog whose close action is
 * TerminateClient. Reader status changes are mapped to the client's enum and pushed through the
 * callback only when they differ from the last value pushed. The session ends from the client
 * through ClientDisconnection, or from the server through Close or TerminateClient, each of which
 * stops or suspends the command queue.
 */
namespace SoftMaxPro.AutomationServer
{
    using SoftMaxPro.AutomationInterface;
    using SoftMaxPro.ReaderInterface;
    using System;
    using System.ServiceModel;
    using System.Windows;
    using System.Windows.Threading;
    using System.Runtime.CompilerServices;
    using global::SoftMaxPro.Logger;
    using SoftMaxPro.AutomationExtensions;
    using SoftMaxPro.Enums;
    using SoftMaxPro.ViewController;
    using SoftMaxPro.Utilities;
    using GALRARIX.CommonComponents.Logging;

    /// <summary>
    /// This class contain the method which client calls on the server 
    /// This class also connect with the instrument and send data.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class AutomationService : IAutomationService, IDisposable
    {
        private DocumentController mDocumentController;
        private readonly object mLock = new object();

        /// <summary>
        /// Last status pushed to the client; the constructor seeds it from the reader, so the first
        /// report goes out only on a real change.
        /// </summary>
        private SMPInstrument mStatus = new SMPInstrument();
        /// <summary>
        /// Callback channel of the connected client, null when none is attached; SendStatus skips
        /// sending while it is null.
        /// </summary>
        private IAutomationNotification mCallback;
        private AutomationCommands mCommandQueue;

        private AutomationDialog mAutomationDialog;

        /// <summary>
        /// Sets mStatus from the reader's current state right after subscribing, so SendStatus
        /// compares against the real state rather than the default of a new SMPInstrument.
        /// </summary>
        public AutomationService(DocumentController documentController, Dispatcher dispatcher)
        {
            mDocumentController = documentController;
            mDocumentController.ReadController.ReaderStatusChanged += ReadController_ReaderStatusChanged;
            mDocumentController.ApplicationStatusChanged += this.mDocumentController_ApplicationAutomationStateChanged;

            mStatus.InstrumentStatus = ConvertReaderStatus(mDocumentController.ReadController.ReaderStatusEnum);

            this.mCommandQueue = new AutomationCommands(documentController, dispatcher);
        }

        /// <summary>
        /// Subscribed in the constructor; passes each new application automation state on to the
        /// command queue.
        /// </summary>
        void mDocumentController_ApplicationAutomationStateChanged(object sender, ApplicationAutomationStateChangedEventArgs e)
        {
            this.mCommandQueue.ApplicationAutomationStateChange(e.NewApplicationAutomationState);
        }

        //WCF methods-----------------------------------------------------------
        public void ConnectNotifications()
        {
            // client call
            this.mCallback = OperationContext.Current.GetCallbackChannel<IAutomationNotification>();
            //disable main application while automation connects
            this.mDocumentController.SetIsInAutomationMode(true);
            // The main window stays disabled until TerminateClient or ClientDisconnection enables
            // it again.
            Application.Current.MainWindow.IsEnabled = false;
            this.mAutomationDialog = new AutomationDialog();
            this.mAutomationDialog.Owner = Application.Current.MainWindow;              // automation dialog closed when main app closed.
            this.mAutomationDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.mAutomationDialog.Show();
            this.mAutomationDialog.AppendMessage(Properties.Resources.AutomationDailog_ClientConnection);
            // Closing the connection from the dialog runs TerminateClient, which ends the session
            // from the server side.
            this.mAutomationDialog.CloseConnection = TerminateClient;
            // The queue is given both the callback and the dialog, so it is initialised only after
            // both exist.
            this.mCommandQueue.Initialize(this.mCallback, this.mAutomationDialog);
            // OperationContext.Current is set only during a WCF call, so the address the incoming
            // message came through must be read here; its host and port go to the dialog.
            var address = OperationContext.Current.IncomingMessageProperties.Via;
            this.mAutomationDialog.AppendMessage(Properties.Resources.AutomationDialog_IPAddress + " " + address.Host +  " " + Properties.Resources.AutomationDialog_port + "  " + address.Port);
            
        }

        /// <summary>
        /// Tells the client the server is shutting down, then shuts the command queue down whether
        /// or not that call succeeded; the three catches log a dropped, closed or faulted channel.
        /// </summary>
        public void Close()
        {
            try
            {
                // call WCF
                if (mCallback != null)
                {
                    mCallback.ShuttingDownCallback();
                }

                mCallback = null;
            }
            catch (CommunicationException ex)
            {
                SmpLogger.Trace(TraceEventId.Automation, "Automation Server - Error", ex.Message);
            }
            catch (ObjectDisposedException ex)
            {
                SmpLogger.Trace(TraceEventId.Automation, "Automation Server - Error: "
                                + "The communication object is in a closing or closed state and cannot be modified.",
                                ex.Message);
            }
            catch (InvalidOperationException ex)
            {
                SmpLogger.Trace(TraceEventId.Automation, "Automation Server - Error: "
                                + "The communication object is in Faulted state.",
                                ex.Message);
            }
            // cleanup
            this.mCommandQueue.Shutdown();
        }

        /// <summary>
        /// Ends the session from the server side: the queue is shut down first, then the main
        /// window is enabled again, the client is told, and the messaging proxy is stopped. Any
        /// failure of the callback is ignored, so the cleanup after it still runs.
        /// </summary>
        public void TerminateClient()
        {
            this.mCommandQueue.Shutdown();

            //close any messaging proxy
            this.mDocumentController.SetIsInAutomationMode(false);
            Application.Current.MainWindow.IsEnabled = true;

            try
            {
                // call WCF
                if (mCallback != null)
                {
                    mCallback.ShuttingDownCallback();
                }
            }
            catch (Exception)
            {
                // If the user selects abort in debug mode, then a WCF exception occurs.
            }

            this.mCallback = null;

            this.mDocumentController.StopMessagingProxy();
        }
        
        // Called by WCF and initiated by the client connection
        public void ClientDisconnection()
        {
            // Runs when the client ends the session: the dialog closes, the main window is enabled
            // again, and the queue is suspended for ten times AutomationCommands.cTimeout rather
            // than shut down.
            SmpLogger.Trace(TraceEventId.Automation, "Automation Server", "ClientDisconnection called");
            this.mAutomationDialog.Close();

            this.mDocumentController.SetIsInAutomationMode(false);
            Application.Current.MainWindow.IsEnabled = true;

            // Client termination of server connection.
            this.mCommandQueue.Suspend(AutomationCommands.cTimeout * 10);
            this.mCallback = null;
        }

        public int SendCommand(AutomationCommand command)
        {
            // The 'as' cast yields null for any command that is not an SMPAutomationCommand; the
            // value returned is whatever AddCommand reports.
            return this.mCommandQueue.AddCommand(command as SMPAutomationCommand);
        }

        #region DELEGATION OF READCONTROLLER AND VIEWCONTROLLER EVENTS

        void ReadController_ReaderStatusChanged(object sender, StatusChangedEventArgs e)
        {
            // Raised by the read controller; the reader status is mapped to the client's enum
            // before it is sent.
            this.SendStatus(ConvertReaderStatus(e.NewReaderStatus));
        }

        /// <summary>
        /// Pushes a status only when the mapped value differs from the last one pushed, under
        /// mLock, so two concurrent events cannot both pass the comparison. Example: Ready and then
        /// ReaderStopped both map to Idle, so the second one is dropped. With no client attached it
        /// returns before updating mStatus, so after a client connects a change is measured against
        /// the last status actually sent.
        /// </summary>
        private void SendStatus(SMPInstrumentStatus instrumentStatus)
        {
            lock (this.mLock)
            {
                SMPInstrument newStatus = new SMPInstrument();
                newStatus.InstrumentStatus = instrumentStatus;

                if (newStatus.InstrumentStatus == this.mStatus.InstrumentStatus || this.mCallback == null)
                {
                    return;
                }
                // Saved before the call, so a status whose send fails with CommunicationException
                // still counts as sent.
                mStatus.InstrumentStatus = newStatus.InstrumentStatus;          //Save state match client state.

                try
                {
                    // call WCF
                    if (mCallback != null)
                    {
// ReSharper disable once SuspiciousTypeConversion.Global
                        mCallback.InstrumentStateChanged(newStatus);
                    }
                }
                catch (CommunicationException ex)
                {
                    SmpLogger.Trace(TraceEventId.Automation, "Automation Server - Error", ex.Message);
                }
            }
        }


        /// <summary>
        /// This method convert ReaderStatus to automation interface's InstrumentStatus. 
        /// This is needed because reader interface is a serializable file,it's enum
        /// can't be serialized 
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static SMPInstrumentStatus ConvertReaderStatus(ReaderStatus status)
        {
            // Several reader states share one client state: Reading, Started and Busy all become
            // Busy, and Error and Failed both become Error. Any unlisted value falls to Offline.
            switch (status)
            {
                case ReaderStatus.NotConnected:
                    return SMPInstrumentStatus.Offline;
                case ReaderStatus.NotReady:
                    return SMPInstrumentStatus.Initializing;
                case ReaderStatus.Ready:
                case ReaderStatus.ReaderStopped:
                    return SMPInstrumentStatus.Idle;
                case ReaderStatus.Reading:
                case ReaderStatus.Started:
                    return SMPInstrumentStatus.Busy;
                case ReaderStatus.Busy:
                    return SMPInstrumentStatus.Busy;
                case ReaderStatus.Stopping:
                    return SMPInstrumentStatus.Stopping;
                case ReaderStatus.Error:
                case ReaderStatus.Failed:
                    return SMPInstrumentStatus.Error;
                default:
                    return SMPInstrumentStatus.Offline;
            }
        }

        #endregion

        // called from AutomationServer() by Closing Event
        public void ApplicationError(string text)
        {
            // Passes the message on to the command queue.
            this.mCommandQueue.ApplicationError(text);
        }
        
        /// <summary>
        /// Dispose pattern: releases the dialog once and skips finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Set after the first Dispose, so later calls do nothing.
        /// </summary>
        private bool disposed;

        // Protected implementation of Dispose pattern.
        protected void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    this.mAutomationDialog?.Dispose();

                    UnsubscribeEvents();
                }
            }
            disposed = true;
        }

        static void UnsubscribeEvents()
        {
        }
    }
}

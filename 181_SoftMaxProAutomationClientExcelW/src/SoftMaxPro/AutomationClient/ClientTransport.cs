/*
 * Wraps a duplex WCF net.tcp connection to an automation server. Initialize builds the binding and
 * channel factory, puts a NetDataContractSerializer-based behavior in place of each data-contract
 * serializer behavior, creates the channel and registers for notifications. The server's callbacks
 * for instrument state, errors, command completion and shutdown are raised again as events.
 * SendCommand resets a manual-reset event, and a completion that reports an empty queue sets it
 * again. Dispose starts a background disconnect that waits up to a minute on that event, then
 * tells the server and closes the factory. bIsOpen, mIsDisconnecting and the disconnect task are
 * state shared by these paths.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;

using SoftMaxPro.AutomationInterface;


namespace SoftMaxPro.AutomationClient
{
    // Create a proxy with given client Callback contract and endpoint configuration
    // Use the ChannelFactory.CreateChannel method to return the channel

    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Single, UseSynchronizationContext=false)]
    class ClientTransport : IAutomationNotification, IDisposable
    {
        /// <summary>
        /// Sixty thousand milliseconds, used both for the wait for the command queue to drain and
        /// for the wait on an earlier disconnect task.
        /// </summary>
        private const Int32 DisconnectMillisecondsTimeout = 1000 * 60; // Wait one minute
        #region Private Members
        private DuplexChannelFactory<IAutomationService> mChannelFactory = null;
        private IAutomationService mAutomationService = null;

        /// <summary>
        /// Set only after ConnectNotifications succeeds; cleared by the factory's Closing and
        /// Faulted handlers and by EndDisconnect.
        /// </summary>
        private Boolean bIsOpen = false;
        /// <summary>
        /// Signaled means no command is known to be waiting for a reply; it is created signaled, so
        /// a disconnect with no commands sent does not wait.
        /// </summary>
        private System.Threading.ManualResetEvent mCommandQueueEmptyEvent;
        private Boolean mIsDisconnecting = false;
        private Task _disconnectTask;
        #endregion

        #region Client site accessible members

        internal String ClientError { get; private set; }
        /// <summary>
        /// Uses a send timeout of one minute.
        /// </summary>
        internal Boolean Initialize(String server, Int32 port)
        {
            return Initialize(server, port, new TimeSpan(0,1,0));
        }

        internal Boolean Initialize(String server, Int32 port, TimeSpan sendTimeout)
        {
            // An open transport returns true without rebuilding anything, so a new server, port or
            // timeout is ignored until the transport is no longer open.
            if (bIsOpen) return true;

            NetTcpBinding tcpBinding = new NetTcpBinding();
            // An unlimited receive timeout keeps the idle duplex session from being dropped while
            // it only waits for callbacks.
            tcpBinding.ReceiveTimeout = TimeSpan.MaxValue;
            tcpBinding.SendTimeout = sendTimeout;
            // Messages, arrays, reads and strings above 1,000,000 are refused by the binding's
            // quotas.
            tcpBinding.MaxReceivedMessageSize = 1000000;
            tcpBinding.MaxBufferSize = 1000000;
            tcpBinding.ReaderQuotas.MaxArrayLength = 1000000;
            tcpBinding.ReaderQuotas.MaxBytesPerRead = 1000000;
            tcpBinding.ReaderQuotas.MaxStringContentLength = 1000000;
            tcpBinding.Security.Mode = SecurityMode.Transport;

            String address = String.Format("net.tcp://{0}:{1}/AutomationServer", server, port);
            // Passing this as the callback instance routes server callbacks to the
            // IAutomationNotification methods below; by the class attribute they run one at a time
            // and not on a captured synchronization context.
            mChannelFactory = new DuplexChannelFactory<IAutomationService>(this, tcpBinding, new EndpointAddress(address));

            {
                // The swap keeps each behavior at its original index and has to happen before
                // CreateChannel opens the factory, because that is when operation behaviors are
                // applied.
                foreach (System.ServiceModel.Description.OperationDescription op in mChannelFactory.Endpoint.Contract.Operations)
                {
                    System.ServiceModel.Description.DataContractSerializerOperationBehavior dataContractBehavior =
                        op.Behaviors.Find<System.ServiceModel.Description.DataContractSerializerOperationBehavior>();
                    if (dataContractBehavior != null)
                    {
                        Int32 index = op.Behaviors.IndexOf(dataContractBehavior);
                        op.Behaviors.Remove(dataContractBehavior);
                        op.Behaviors.Insert(index, new SoftMaxPro.AutomationExtensions.NetDataContractSerializerOperationBehavior(op));
                    }
                }
            }

            mAutomationService = mChannelFactory.CreateChannel();
            mChannelFactory.Closing += this.mChannelFactory_Closing;
            mChannelFactory.Faulted += this.mChannelFactory_Faulted;

            // A fresh, signaled event is made on each successful pass through here.
            mCommandQueueEmptyEvent = new System.Threading.ManualResetEvent(true);

            try
            {
                // This is the first call over the channel. Only CommunicationException is caught,
                // and its message is stored in ClientError; other exception types propagate to the
                // caller.
                mAutomationService.ConnectNotifications();
            }
            catch (CommunicationException e)
            {
                bIsOpen = false;
                ClientError = e.Message;
                return false;
            }
            bIsOpen = true;
            return true;
        }

        void mChannelFactory_Faulted(object sender, EventArgs e)
        {
            bIsOpen = false;

        }

        void mChannelFactory_Closing(object sender, EventArgs e)
        {
            bIsOpen = false;
        }


        /// <summary>
        /// A previous disconnect must have finished cleanly before a new one starts. The flag is
        /// set before the task starts, so SendCommand and Dispose reject calls at once.
        /// </summary>
        private void AsyncDisconnect() 
        {
            ValidateDisconnectState();
            mIsDisconnecting = true;
            _disconnectTask = Task.Factory.StartNew(() =>
                {
                    if (mChannelFactory != null)
                    {
                        // Waits up to one minute for a CommandComplete that reports an empty
                        // queue. If the wait times out, the result is false, but the disconnect
                        // still goes ahead.
                        Boolean receivedAllReplies = mCommandQueueEmptyEvent.WaitOne(DisconnectMillisecondsTimeout);
                        try
                        {
                            // The handlers are removed before closing, so closing the factory does
                            // not call back into this object.
                            mChannelFactory.Closing -= this.mChannelFactory_Closing;
                            mChannelFactory.Faulted -= this.mChannelFactory_Faulted;
                            mAutomationService.ClientDisconnection();
                            mChannelFactory.Close();
                            mChannelFactory = null;
                        } catch (Exception)
                        {
                            // mChannelFactory is cleared only after Close succeeds, so any failure
                            // before that leaves it set and the factory is aborted.
                            if (mChannelFactory != null)
                                mChannelFactory.Abort();
                        }
                        finally
                        {
                            // The TimeoutException thrown here faults the task, and
                            // ValidateDisconnectState reports it on the next disconnect.
                            if (!receivedAllReplies)
                            {
                                EndDisconnect();
                                throw new TimeoutException("Failed to disconnect while waiting for all of the command replies.");
                            }
                        }
                    }
                    EndDisconnect();
                });
        }

        /// <summary>
        /// Marks the transport closed and disposed once a disconnect ends, so it can be
        /// initialized again.
        /// </summary>
        private void EndDisconnect()
        {
            bIsOpen = false;
            mIsDisconnecting = false;
            mCommandQueueEmptyEvent.Dispose();
            IsDisposed = true;
        }
        #endregion
        /// <summary>
        /// Waits up to one minute for an earlier disconnect task. A task that has already faulted
        /// is reported as an InvalidOperationException that wraps its exception.
        /// </summary>
        private void ValidateDisconnectState()
        {
            if (_disconnectTask == null)
                return;
            if (_disconnectTask.Exception != null)
                throw new InvalidOperationException("Previous disconnect reported an error.", _disconnectTask.Exception);
            var completed = _disconnectTask.Wait(DisconnectMillisecondsTimeout);
            if (!completed)
                throw new TimeoutException("Previous disconnect attempt did not complete with in expected time.");
            _disconnectTask = null;
        }

        #region IDisposable Implemantation
        public bool IsDisposed { get; private set; }

        public Boolean IsDisconnecting { get { return mIsDisconnecting; } }

        /// <summary>
        /// Returns at once, with the teardown running on a background task. A second call while
        /// that task runs throws ClientTransportException.
        /// </summary>
        public void Dispose()
        {
            if (IsDisconnecting)
                throw new ClientTransportException(Resources.DisposeInProgress);
            AsyncDisconnect();
        }
        #endregion
        
        #region Implement IAutomationNotification : Callback Functions

        internal event EventHandler<SMPAutomationClient.CommandStatusEventArg> CommandCompletedEvent = delegate { };
        internal event EventHandler<SMPAutomationClient.ErrorEventArgs> ErrorReportEvent = delegate { };
        internal event EventHandler<SMPAutomationClient.InstrumentStatusEventArgs> InstrumentStatusChangedEvent = delegate { };

        private string mCurrentStatus = string.Empty;

        /// <summary>
        /// A status that is not the extension's instrument type is reported as the UNKNOWN string.
        /// The string is stored and then passed to the event.
        /// </summary>
        public void InstrumentStateChanged(InstrumentStatus status)
        {
            SoftMaxPro.AutomationExtensions.SMPInstrument smpStatus = status as SoftMaxPro.AutomationExtensions.SMPInstrument;
            mCurrentStatus = smpStatus != null ? SoftMaxPro.AutomationExtensions.SMPInstrument.InstrumentStatusToString(smpStatus.InstrumentStatus) : SoftMaxPro.AutomationExtensions.SMPInstrument.UNKNOWN;
            InstrumentStatusChangedEvent(this, new SMPAutomationClient.InstrumentStatusEventArgs(mCurrentStatus));
        }


        public void ApplicationError(ErrorInfo error)
        {
            SoftMaxPro.AutomationExtensions.SMPErrorInfo smpError = error as SoftMaxPro.AutomationExtensions.SMPErrorInfo;
            ErrorReportEvent(this, new SMPAutomationClient.ErrorEventArgs(smpError.ErrorMessage, smpError.CommandID));
        }

        /// <summary>
        /// A shutdown from the server takes the same disconnect path, so it throws if a disconnect
        /// is already in progress.
        /// </summary>
        public void ShuttingDownCallback()
        {
            this.Dispose();
        }

        /// <summary>
        /// An empty queue sets the event that a pending disconnect waits on. Missing data is
        /// reported as -1, an empty string and -1.0.
        /// </summary>
        public void CommandComplete(int queueID, bool queueEmpty, int commandID, InstrumentData data)
        {
            // The results come in the field the command fills; a command without data leaves them
            // empty, as the server logs them.
            SoftMaxPro.AutomationExtensions.SMPInstrumentData smpData = data as SoftMaxPro.AutomationExtensions.SMPInstrumentData;
            if (queueEmpty)
                mCommandQueueEmptyEvent.Set();
            CommandCompletedEvent(this, new SMPAutomationClient.CommandStatusEventArg(queueID, queueEmpty, commandID,
                smpData != null ? smpData.intData : -1, smpData != null ? smpData.stringData : string.Empty, smpData != null ? smpData.doubleData : -1d));
        }
        #endregion

        public string GetLastClientError()
        {
            return ClientError;
        }

        /// <summary>
        /// The event is reset before sending, so a disconnect that starts after this waits for the
        /// matching queue-empty reply. The server's return value is passed back unchanged.
        /// </summary>
        public Int32 SendCommand(AutomationCommand command)
        {
            if (IsDisconnecting)
                throw new ClientTransportException(Resources.CommandWhileDisposing);
            mCommandQueueEmptyEvent.Reset();
            return mAutomationService.SendCommand(command);
        }

    }

    /// <summary>
    /// Thrown when Dispose is called during a disconnect, or when a command is sent during one.
    /// </summary>
    [Serializable]
    class ClientTransportException : System.Exception
    {
        internal ClientTransportException()
        { }
        
        internal ClientTransportException(string message) : base(message) { }
    }


}

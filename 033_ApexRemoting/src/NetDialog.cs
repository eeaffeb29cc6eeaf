/*
 * Carries command exchanges with a remote instrument over actor messages and keeps one
 * NetConnection at a time. The constructor points the event receiver's callbacks at this dialog,
 * so data, heartbeats and retake notices arrive here. Each sent command sets how many replies to
 * expect. Each incoming string is reported to the base class and counted down, and once the count
 * reaches zero the next command of an active sequence is sent. A string starting with a dash, or a
 * broken connection, ends that flow. Closing releases control unless the connection broke.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.Remoting;
using Akka.Actor;
using Castle.Core.Internal;
using Gimli.JsonObjects;
using DalsaDex.Common.Akka.Interfaces;
using Apex.Remoting.Actors;
using Apex.Remoting.Messages;
using Apex.Remoting.Properties;
using Gimli.Shared.Actors;
using Gimli.Shared.Actors.Messages;
using Gimli.Shared.Actors.Messages.Instrument;
using Gimli.Shared.Actors.Messages.Outbound;
using GALRARIX.CommonComponents.Logging;

namespace Apex.Remoting
{
    /// <summary>
    /// The NetDialog class implements the communication with instruments.
    /// </summary>
    public class NetDialog : CommunicationDialog
    {
        private readonly string mAttendeeId;
        private readonly IActorService mActorService;
        private readonly IInstrumentEventReceiver mEventReceiver;
        /// <summary>
        /// Set by the broken-connection event; makes OnEnded close without asking to release
        /// control.
        /// </summary>
        private bool mIsConnBroken;
        private NetConnection mConn;
        /// <summary>
        /// Replies expected for each command of the current sequence; SendSequence saves it for
        /// OnNextCommand.
        /// </summary>
        private int mRespPerCommand;

        public NetDialog(String attendeeId, CommDevice dev, IActorService actorService, IInstrumentEventReceiver eventReceiver)
            : base(attendeeId, dev, DeviceStates.Online)
        {
            mAttendeeId = attendeeId;
            mActorService = actorService;
            mEventReceiver = eventReceiver;
            CreateConnection(dev, actorService);
        }

        private void CreateConnection(CommDevice dev, IActorService actorService)
        {
            // The callbacks are bound again each time, and the same receiver is handed to every
            // new connection, including the one rebuilt after CheckForListener.
            InitEventReceiver();
            // The device IP address serves as the instrument identity inside NetConnection.
            mConn = new NetConnection(dev.ConnectPort.IpAddress, mAttendeeId, actorService, mEventReceiver);
            mConn.MessageReceived += _conn_MessageReceived;
            mConn.UpdateInProgress += _conn_UpdateInProgress;
            mConn.ConnBrokenEventHandler += _conn_ConnBroken;
            // Open clears the control flag, so InitialHandshake asks for control again on this
            // connection.
            mConn.Open();
        }

        private void InitEventReceiver()
        {
            mEventReceiver.DataEventHandler = DataEventHandler;
            mEventReceiver.HeartbeatEventHandler = HeartbeatEventHandler;
            mEventReceiver.RetakeControlEventHandler = RetakeControlEventHandler;
        }

        private void DataEventHandler(string dataEvent)
        {
            _conn_MessageReceived(dataEvent);
        }

        private void HeartbeatEventHandler()
        {
            System.Diagnostics.Trace.WriteLine(">>> _____ Resetting ConnBroken Timer. _____ <<<");
            // Each heartbeat restarts the connection's 70-second broken-connection countdown.
            mConn.ResetConnBrokenTimer();
        }

        private void RetakeControlEventHandler()
        {
            // The retake notice goes through the normal message path, so it is reported and
            // counted like any data string.
            _conn_MessageReceived(InProcessServerStub.OnboardDisconnectMessage);
        }

     

        public override string CheckForListener()
        {
            // Refused while replies are pending. The connection is closed without releasing
            // control, the query runs, and the finally block rebuilds the connection even when the
            // query throws.
            if (IsActive)
                throw new RemotingException(Resources.Dialog_Error_UnableCheckingPortStateOnActiveCommunication);

            DestroyConnection(false);

            try
            {
                return CheckForListener(Device.ConnectPort.IpAddress);
            }
            finally
            {
                CreateConnection(Device, mActorService);
            }
        }

        public string CheckForListener(string port)
        {
            string devId;
            try
            {
                // Any exception maps to an empty string, the same result as no listener found.
                devId = mConn.CheckForListener(port);
            }
            catch (Exception ex)
            {
                devId = string.Empty;
                LoggerFactory.Logger.Error($"NetDialog.CheckForListener() Exception in CheckForListener and port {port}: {ex}");
            }

            return devId;
        }

        public override bool IsActive => mConn.Active;

        public override bool InitialHandshake()
        {
            // Takes control of the instrument; returns false if it is busy, owned by another
            // outbound, or gives no state reply.
            return mConn.PrepareCmdState();
        }

        public override void SendCommand(string sender, string cmd, int nrResp, int timeOut)
        {
            base.SendCommand(sender, cmd, nrResp, timeOut);

            // The activity change is raised only on the step from idle to busy.
            if (!IsActive)
                OnActivityChanged(true);

            SendCmd(cmd, nrResp, timeOut);
        }

        private void SendCmd(string cmd, int nrResp, int timeOut)
        {
            // Set before sending, so IsActive is true while replies are outstanding. The early
            // returns below are undone by the dash-prefixed message they report.
            mConn.ToReceive = nrResp;
            const string paramSeparator = "==param==";

            string methodToCall = MethodNames.ExecuteFirmwareCommand;
            // Example: cmd ver, nrResp 1 and timeOut 500 give ver==param==1==param==500.
            string parameters = $"{cmd}{paramSeparator}{nrResp}{paramSeparator}{timeOut}";

            // Example: ExecuteCommand Foo a b selects the general method with parameters
            // Foo==param==a b; the reply count and timeout are not sent in this form. The command
            // needs a word after the keyword, or com[1] throws.
            if (cmd.ToLowerInvariant().StartsWith("executecommand"))
            {
                methodToCall = MethodNames.ExecuteCommand;
                string[] com = cmd.Split(' ');
                parameters = com[1] + paramSeparator;
                for (int i = 2; i < com.Length; i++)
                {
                    if (i > 2)
                        parameters += " ";
                    parameters += com[i];
                }
            }

            InstrumentState instrStatus = mConn.GetInstrumentState();

            // A missing state or a missing outbound owner means control is not held.
            if (instrStatus?.OutboundId == null)
            {
                Trace.WriteLine($"The reader is not connected while sending command {cmd}");
                // The dash prefix makes _conn_MessageReceived clear the sequence and zero the
                // reply count.
                mEventReceiver.DataEventHandler("- Reader not connected");
                return;
            }

            // Control counts as held here only when the owner id contains this host's name.
            if (!instrStatus.OutboundId.Contains(HelperMethods.GetLocalHostName()))
            {
                Trace.WriteLine($"The reader connection lost while sending command {cmd}");
                mEventReceiver.DataEventHandler("- Reader connection lost");
                return;
            }

            Trace.WriteLine($"SendCmd(): cmd: {cmd}"); 

            // Sent with Tell, so the method returns without waiting; replies arrive later as data
            // events.
            mActorService.Get<RemoteInstrumentServiceRoutingActor>().Tell(new OutboundCommandMessage()
            {
                CommandType = methodToCall, CommandParameters = parameters, EventlistenerId = mAttendeeId
            }.CreateRequestMessage());
        }

        public override void SendSequence(string sender, string[] cmd, int nrResp, int timeOut)
        {
            // Built only for the busy error text.
            string allCommands = string.Empty;
            foreach (string c in cmd)
                allCommands += $", {c}";

            // A new sequence is refused while replies to an earlier command are still due.
            if (IsActive)
                throw new ApplicationException($"Instrument is busy in NetDialog: SendSequence() with commands: {allCommands}");

            mRespPerCommand = nrResp;
            base.SendSequence(sender, cmd, nrResp, timeOut);
        }

        protected override void OnNextCommand(string cmd, int timeOut)
        {
            base.OnNextCommand(cmd, timeOut);
            // Every command in a sequence expects the same reply count.
            SendCmd(cmd, mRespPerCommand, timeOut);

            if (_stopRequested)
                mConn.Stop();
        }

        protected override void OnEnded(bool doUnlock)
        {
            // DestroyConnection needs to called before onboard is able to send the disconnect message
            if (mIsConnBroken)
            {
                // A broken connection is closed without sending the release request.
                DestroyConnection(false);
            }
            else
            {
                DestroyConnection(doUnlock);
            }
        }

        private void DestroyConnection(bool doUnlock)
        {
            // Message and progress handlers are unhooked before closing, so later replies from
            // this connection do not reach this dialog.
            mConn.MessageReceived -= _conn_MessageReceived;
            mConn.UpdateInProgress -= _conn_UpdateInProgress;
            mConn.Close(doUnlock);
        }

        public override void Stop()
        {
            // Returns while the base class's stop timer runs, so repeated Stop calls send only one
            // abort.
            if (stopTimer.Enabled) return;
            base.Stop();
            // The abort is addressed by listener id, not by instrument.
            mActorService.Get<RemoteInstrumentServiceRoutingActor>().Tell(new AbortMessage()
            {
                EventlistenerId = mAttendeeId
            }.CreateRequestMessage());
        }

        protected override void Reset()
        {
            // nothing to do here
        }

        private void _conn_MessageReceived(string msg)
        {
            // Every string is reported first, negative ones included.
            OnMessageReceived(msg, 0, null, null);
            // A leading dash marks a negative reply, such as the reader-not-connected text from
            // SendCmd.
            if (msg.StartsWith("-"))
            {
                // Received not acknowledged -> Clear remaining commands to send.
                ClearCmdSequence();
                mConn.ToReceive = 0;
                return;
            }

            mConn.DecrementToReceive();

            // Example: with 2 replies expected, the first message leaves 1 and the sequence waits;
            // the second reaches 0 and the next command is sent.
            if (!IsActive && IsSeqenceActive)
                NextCommand();
        }


        private void _conn_UpdateInProgress(string status,
            int pecentDone,
            Exception error)
        {
            RemotingException err = null;

            // Only the message text is kept; the original exception type and stack trace are not
            // passed on.
            if (error != null)
                err = new RemotingException(error.Message);
            OnFWUpdateInProgress(this, status, pecentDone, err);
        }

        private void _conn_ConnBroken(object sender, ConnBrokenEventArgs args)
        {
            mIsConnBroken = true;
            // Reported directly, without going through _conn_MessageReceived, so the reply count
            // and the sequence are left unchanged.
            OnMessageReceived(args.Msg, 0, null, null);
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder",
        Justification = "Reviewed.")]
        public static class MethodNames
        {
            /// <summary>
            /// Sent as CommandType in SendCmd to choose between firmware and general command
            /// handling.
            /// </summary>
            public const string ExecuteFirmwareCommand = "906F7BA2-EB4A-4CF5-A078-DBE62EAD2701_FWCMD";
            public const string ExecuteCommand = "12E52F8F-8C34-41C2-A46B-C7CAD8D3F88D_GeneralCMD";
        }
    }
}

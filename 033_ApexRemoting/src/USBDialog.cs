/*
 * Adapts a UsbConnection to CommunicationDialog. The constructor opens the connection and
 * subscribes to its message and upload-progress events, and IsActive mirrors whether the
 * connection still waits for replies. In sequence mode, each non-error reply that leaves the
 * connection idle triggers NextCommand, while an error reply clears the sequence. CheckForListener
 * closes the connection for its probe and reopens it in every case.
 */
using System;
using System.Diagnostics;
using System.Runtime.Remoting;

using Apex.Remoting.Properties;

namespace Apex.Remoting
{
	#region USBDialog

	public class USBDialog : CommunicationDialog
	{
		private UsbConnection _conn;
	    private int _respPerCommand;

		public USBDialog(string attendeeId, CommDevice dev) : base(attendeeId, dev, DeviceStates.Online)
		{
            CreateConnection(dev);
		}

        private void CreateConnection (CommDevice dev)
        {
            _conn = new UsbConnection (dev.ConnectPort.SystemName, USBPortFactory.Generate ());
            _conn.MessageReceived += _conn_MessageReceived;
            _conn.UpdateInProgress += _conn_UpdateInProgress;
            _conn.Open ();
        }

        /// <summary>
        /// Only the error message is carried over into the RemotingException.
        /// </summary>
        private void _conn_UpdateInProgress(string status, int pecentDone, Exception error)
        {
            RemotingException re = null;
            if (error != null)
                re = new RemotingException(error.Message);
            OnFWUpdateInProgress(this, status, pecentDone, re);
        }

		protected override void OnEnded(bool doUnlock)
		{
            DestroyConnection ();
		}

        private void DestroyConnection ()
        {
            _conn.MessageReceived -= _conn_MessageReceived;
            _conn.UpdateInProgress -= _conn_UpdateInProgress;
            _conn.Close ();
        }

        public override void SendCommand (string sender, string cmd, int nrResp, int timeOut)
		{
			base.SendCommand (sender, cmd, nrResp, timeOut);
	        // InitialHandshake is an empty hook for subclasses and runs before every single
	        // command.
	        if (!IsActive) OnActivityChanged(true);
            InitialHandshake();
			_conn.Send(cmd, nrResp, timeOut);
		}

        public override void SendSequence (string sender, string[] cmd, int nrResp, int timeOut)
	    {
            string cmdsForLogging = string.Empty;
            foreach (string s in cmd)
            {
                // The joined text starts with ", " and only feeds the busy exception message.
                cmdsForLogging = cmdsForLogging + ", " + s;
            }
            if (IsActive)
                throw new ApplicationException(string.Format("Instrument is busy in USBDialog: SendSequence() with commands: {0}", cmdsForLogging));

			// Stored for OnNextCommand, which passes the same reply count for every command of the
			// sequence.
			_respPerCommand = nrResp;
			base.SendSequence (sender, cmd, nrResp, timeOut);
		}

	    public override void Stop()
	    {
            // A Stop while stopTimer is enabled does not reach the connection again.
            if (stopTimer.Enabled)
                return;
	        
            base.Stop();
			_conn.Stop();
		}

	    public override bool IsActive
		{
			get {return _conn.Active;}
		}
		
		protected virtual void InitialHandshake()
		{}

        protected override void Reset()
        {
            Trace.WriteLine("USBDialog::Reset()");
            _conn.Reset();
        }

        #region FW-Upload

        public override void FWUpdate (FWUpdatePackage fup)
        {
            base.FWUpdate (fup);
            _conn.UploadFile (fup.UpdateType, fup.UpdateStream);
        }

        #endregion FW-Upload

        public override string CheckForListener ()
        {
            if (IsActive)
                throw new RemotingException (Resources.Dialog_Error_UnableCheckingPortStateOnActiveCommunication);

            // The connection stays closed during the probe and is reopened by the finally block,
            // even when the probe throws.
            DestroyConnection ();
            try
            {
                return CheckForListener (Device.ConnectPort);
            }
            finally
            {
                CreateConnection (Device);
            }
        }

        public static string CheckForListener(ConnectablePort port)
        {
            return FTDComm.CheckForListener (port.SystemName);
        }

        /// <summary>
        /// Runs on the connection's receive thread after UsbConnection has already lowered its
        /// count, so IsActive is false once the last expected reply of a command is in.
        /// </summary>
        private void _conn_MessageReceived(string msg)
        {
            OnMessageReceived(msg, 0, null, null);

            if (msg.StartsWith("-"))
            {
                ClearCmdSequence();
                return;
            }

            if (!IsActive && IsSeqenceActive)
                NextCommand();
        }

        protected override void OnNextCommand (string cmd, int timeOut)
        {
            base.OnNextCommand (cmd, timeOut);
            _conn.Send(cmd, _respPerCommand, timeOut);
            // A stop requested during a sequence cancels the command just sent.
            if (_stopRequested)
                _conn.Stop ();
        }

        internal UsbConnection Sink {
            get {
                return _conn;
            }
        }
	}

	#endregion USBDialog
}

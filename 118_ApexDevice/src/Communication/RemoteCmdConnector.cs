/*
 * Sends instrument commands through a remoting ICommServer and collects the replies that come back
 * through the CommClientSink callbacks. Plug joins the server under a per-instance GUID name,
 * takes control of the instrument's device and checks the link with a default command; Unplug
 * releases control and disposes. Send tracks one command at a time by resetting a manual done
 * event and handing the commands to the server. When asked to wait, it pumps messages until
 * replies fill the InstrCmd and EndSession sets the event. Incoming messages are either instrument
 * requests, raised as events, or command replies.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using Nordanix.ResourceReader;
using static Nordanix.ResourceReader.Resources;
using Apex.Device.InstrumentRequests;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Remoting;

namespace Apex.Device.Communication
{
	public class RemoteCmdConnector : CommClientSink, ICmdConnector
	{
		private Control _syncControl;
		private OnResponseDelegate _dlg;
		private InstrCmd _curCmd = null;
		private bool _pluged;
		private ApartmentState _apartmentState;
		/// <summary>
		/// Signalled means idle; it is reset while a command is pending, and SafeOnResponse uses
		/// that to decide whether a reply has a receiver.
		/// </summary>
		private ManualResetEvent _doneEvent = new ManualResetEvent(true);
		/// <summary>
		/// Identifies this client to the server in Join, GainControl, every send and Exit.
		/// </summary>
		private string _name = Guid.NewGuid().ToString();
		internal const string ShutdownRequest = "POWER_OFF_REQ";
		private InstrumentBase _instr;
		private ICommServer _comm;
		private readonly string _defaultCmd;
		private InstrumentRequests.InstrumentRequests mInstrumentRequests;

		#region ICmdConnector Members

		public event EventHandler<ConnectionStatusChangedArgs> ConnectionStatusChanged;
		public event EventHandler<InstrumentRequestArgs> InstrumentRequestReceived;
		public void SetInstrumetRequests(InstrumentRequests.InstrumentRequests instrumentRequests)
		{
			mInstrumentRequests = instrumentRequests;
		}
		/// <summary>
		/// Stores the undelivered response for further processing
		/// </summary>
		public string UndeliveredResponse { get; private set; }

		/// <summary>
		/// After processing this message the UndeliveredResponse must be set to null in order to prevent processing again of the message 
		/// </summary>
		/// <param name="cmd"></param>
		public void ProcessUndeliveredResponse(InstrCmd cmd)
		{
			// Resetting the event makes SafeOnResponse add the stored reply to cmd instead of
			// storing it again; if that completes cmd, EndSession sets the event.
			_curCmd = cmd;
			_doneEvent.Reset();
			OnResponse(UndeliveredResponse, 0, null, null);
		}
		#endregion

		protected CmdResponseEventHandler _responseHandler;
		protected CmdResponseEventHandler _temperatureResponseHandler;

		/// <summary>
		/// Uses "STAT" as the command that checks the link during Plug.
		/// </summary>
		internal RemoteCmdConnector(InstrumentBase instr, ICommServer serverProxy)
			: this(instr, serverProxy, "STAT")
		{
		}

		internal RemoteCmdConnector(InstrumentBase instr, ICommServer serverProxy, string defaultCommand)
			: base(false)
		{
			_comm = serverProxy;
			_dlg = SafeOnResponse;
			_instr = instr;
			_defaultCmd = defaultCommand;
			// The apartment captured here decides how OnResponse delivers replies: directly for
			// MTA, otherwise marshalled through _syncControl.
			_apartmentState = Thread.CurrentThread.GetApartmentState();
			FWUtils.USBTrace("RemoteCommandConnector - Instantiated on thread: " + _apartmentState);
		}

		internal static ICommServer GetServerProxy()
		{
			bool success;
			return
				ServerConfig.ConfigureAndConnectToServer(
					DirectoryLookup.GetTemplateDir + "Client.exe.config",
					out success);
		}

		protected void Dispose(bool disposing)
		{
			// _syncControl exists only after Plug; disposing it also ends any WaitForDone loop
			// through its IsDisposed check.
			_syncControl.Dispose();
			_comm.Exit(_name);
		}

		public void Plug(bool doScan)
		{
			_pluged = false;
			bool scan = doScan;

			// Showing the form creates its window handle, which BeginInvoke in OnResponse needs,
			// and hiding it right away keeps it invisible.
			HiddenForm hiddenForm = new HiddenForm();
			hiddenForm.Show();
			hiddenForm.Hide(); // Hide on start,
			_syncControl = hiddenForm;

			try
			{
				if (scan)
				{
					ScanPort();
				}
				else
				{
					_comm.Join(_name, this);
					_comm.GainControl(_name, _instr.CommDevice, DeviceStates.Online);
					// The check command waits for completion, so a dead link surfaces as an
					// exception before _pluged is set.
					Send(new InstrCmd(_defaultCmd, 1, 3), true);
					_pluged = true;
				}
			}
			catch (Exception e)
			{
				// Releases control and disposes first, then rethrows, converted by
				// CheckDeviceMessage when an instrument is known.
				Unplug();
				if (this._instr != null)
				{
					throw _instr.CheckDeviceMessage(e);
				}
				else
				{
					throw e;
				}
			}
		}
		private void ScanPort()
		{
			_comm.Join(_name, this);
			if (_instr.CommDevice.State == DeviceStates.Offline)
			{
				string devs = _comm.Devices.Length.ToString();
			}

			_comm.GainControl(_name, _instr.CommDevice, DeviceStates.Online);

			try
			{
				Send(new InstrCmd(_defaultCmd, 1, 3), true);
				_pluged = true;
			}
			catch (Exception e)
			{
				// Control is handed back before the generic not-found error is thrown, and Plug's
				// catch then unplugs as well.
				_comm.ReleaseControl(_name, true);
				throw new ApplicationException(Text.GetText("AstmCommandConnector_InstrumentNotFound"));
			}
		}

		public void Unplug()
		{
			try
			{
				// Ending an active session sets the done event, so a Send waiting in WaitForDone
				// stops waiting.
				if (Active)
				{
					EndSession();
				}

				_comm.ReleaseControl(_name, true);
				Dispose(true);
			}
			catch (Exception)
			{
				;
			}

			_pluged = false;
		}

		public string Send(InstrCmd ic, bool wait4Done)
		{
			// A second command while the current one is not done is logged with all its command
			// texts and refused through ThrowInstrumentBusy.
			if (Active)
			{
                string strCommands = string.Empty;
                foreach (string command in ic.Commands)
                {
                    strCommands += command + ", ";
                }

				GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Error(
					$"Instrument is busy in RemoteCommandConnector: Send() Active: {Active} ic.CommandText: {strCommands} at " + Environment.StackTrace);
				Remoting.CommunicationDialog.ThrowInstrumentBusy();
			}

			// Waits up to 500 ms for a previous session to finish, then resets the event.
			StartSession();

			_curCmd = ic;
			// Clears any stored reply so a stale one is not mistaken for an answer to this
			// command.
			UndeliveredResponse = string.Empty;
			FWUtils.USBTrace("CommandConnector::Send() " + ic.Commands[0] + " - Est: " + ic.EstimatedTime + " - TimeOut: " + ic.TimeOut);

			if (ic.Commands.Length > 1)
			{
				// The response count is split with integer division, so RespNr 6 over 3 commands
				// expects 2 replies per command.
				_comm.SendSequence(_name, ic.Commands, ic.RespNr/ic.Commands.Length, ic.TimeOut);
			}
			else
			{
				_comm.SendCommand(_name, ic.Commands[0], ic.RespNr, ic.TimeOut);
			}

			if (wait4Done)
			{
				FWUtils.USBTrace("Waiting for done!");
				WaitForDone();
				if (_curCmd.Error != null)
				{
					throw _curCmd.Error;
				}

				return _curCmd.Response;
			}

			FWUtils.USBTrace("CommandConnector::Send() " + ic.Commands[0] + " - Done.");
			return null;
		}

		public bool IsPluged
		{
			get { return _pluged; }
		}

		public void Stop()
		{
			_comm.Stop(_name);
		}

		public InstrCmd CurrentCommand
		{
			get { return _curCmd; }
		}

		public bool Active
		{
			get
			{
				if (_curCmd == null)
				{
					return false;
				}

				return !_curCmd.IsDone();
			}
		}

		/// <summary>
		/// Called on a remoting thread. For an STA owner the reply is posted to the UI thread with
		/// BeginInvoke and handled later, so the InstrCmd is updated on that thread.
		/// </summary>
		public void OnResponse(string s, int n, string s1, string s2)
		{
			if (_apartmentState == ApartmentState.MTA)
			{
				SafeOnResponse(s, n, s1, s2);
			}
			else
			{
				_syncControl.BeginInvoke(_dlg, new object[] { s, n, s1, s2 });
			}
		}

		public void SafeOnResponse(string s, int n, string s1, string s2)
		{
			FWUtils.USBTrace("RemoteCommandConnector::OnResponse()" + s + " " + n + " on Thread " + Thread.CurrentThread.ManagedThreadId);
			// WaitOne(0) tests the event without blocking; signalled means no command is pending,
			// so the reply is logged and kept in UndeliveredResponse.
			if (_doneEvent.WaitOne(0, false))
			{
				GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Warning("Instrument response received but will not be delivered: " + s);
				UndeliveredResponse = s;
				return;
			}

			// A negative n marks an error whose text is in s1, stored with a "- " prefix.
			if (n < 0)
			{
				_curCmd.AddResponse("- " + s1);
			}
			else
			{
				_curCmd.AddResponse(s);
			}
			if (_curCmd.IsDone())
			{
				EndSession();
			}
		}

		private FWUpdateForm _upDlg;
		private FWTypes _fwType;
		public void FWUpdate(FWTypes type, string file, int wait2Reconnect)
		{
			_fwType = type;
			_upDlg = new FWUpdateForm(null);   
			// The upload runs on a thread-pool thread while ShowDialog blocks this thread with a
			// modal progress dialog fed by SafeUpdateInProgress.
			System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncStartUpdate), new object[] { file });
			_upDlg.ShowDialog();
		}

		private void AsyncStartUpdate(object info)
		{
			object[] args = info as object[];
			string file = (string)args[0];

			try
			{
			using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				_upDlg.SafeUpdateInProgress(Text.GetText("CommClient_PreparingfilesforUpload"), 0, null);
				System.Threading.Thread.Sleep(500);
 
				int n = (int) fs.Length;
				// The certificate is computed over the raw file, which reads the stream, so the
				// position is reset before the bytes are read again.
				byte[] b = ServerConfig.CalculateCertificate(fs);
				fs.Position = 0;
 
				byte[] bbin = new byte[n];
				int nReaded = fs.Read(bbin, 0, n);

				MemoryStream ms = new MemoryStream();
 
				// leaveOpen is true, so closing the GZipStream writes all compressed data while
				// the MemoryStream stays usable for the upload.
				GZipStream outFile = new GZipStream(ms, CompressionMode.Compress, true);
				outFile.Write(bbin, 0, bbin.Length);
				outFile.Close();

				try 
				{
					ms.Position = 0;			
					_upDlg.SafeUpdateInProgress(Text.GetText("CommClientUploading_the_file"), 0, null);
					System.Threading.Thread.Sleep(500);
					// Sends the compressed stream together with the certificate and the
					// uncompressed length n.
					_comm.UploadFW(_name, _instr.CommDevice, this._fwType, ms, b, n);
				} 
				catch (Exception re1) 
				{
					_upDlg.SafeUpdateInProgress("", 0, re1);
				}
			}
			}
			catch (Exception ex)
			{
				// Errors are handed to the dialog instead of escaping the worker thread.
				_upDlg.SafeUpdateInProgress("", 0, ex);
			}

		}

		private void StartSession()
		{
			if (!_doneEvent.WaitOne(0, false))
			{
				_doneEvent.WaitOne(500, false);
			}

			_doneEvent.Reset();
		}

		private void WaitForDone()
		{
			// Polls every 10 ms and pumps messages; for an STA owner the replies arrive through
			// BeginInvoke on this same thread, so without DoEvents the event would never be set.
			while (!_doneEvent.WaitOne(10, false))
			{
				Application.DoEvents();
				// Stops waiting once Dispose has destroyed the sync control, for example during
				// Unplug.
				if (_syncControl.IsDisposed)
				{
					break;
				}
			}
		}

		private void EndSession()
		{
			FWUtils.USBTrace("EndSession()");
			_responseHandler = null;
			_doneEvent.Set();
		}

		private void PlugNoCheck()
		{
			_pluged = false;

			try
			{
				_comm.Join(_name, this);
				_comm.GainControl(_name, _instr.CommDevice, DeviceStates.Online);
				_pluged = true;
			}
			catch (Exception e)
			{
				Unplug();
				if (this._instr != null)
				{
					throw _instr.CheckDeviceMessage(e);
				}
				else
				{
					throw e;
				}
			}
		}

		protected override void OnMessageReceived(string member, ICommDevice dev, string msg, int n, string s1, string s2)
		{
			// A message starting with any configured request command goes to
			// InstrumentRequestReceived; everything else is handled as a command reply.
			if (IsInstrumentRequest(msg))
			{
				OnInstrumentRequestReceived(msg);
			}
			else
			{
				OnResponse(msg, n, s1, s2);
			}
		}

		private bool IsInstrumentRequest(string msg)
		{
			bool isInstrumentRequest = false;
			// Without configured requests every message counts as a reply.
			if (mInstrumentRequests == null)
			{
				return false;
			}
			for (int i = 0; i < mInstrumentRequests.Requests.Count; i++)
			{
				InstrumentRequest instrumentRequest = mInstrumentRequests.Requests[i];
				if (msg.StartsWith(instrumentRequest.Command))
				{
					isInstrumentRequest = true;
					break;
				}
			}
			return isInstrumentRequest;
		}

		protected override void OnFWUpdateProgress(string member, ICommDevice dev, string status, int pecentDone, System.Runtime.Remoting.RemotingException error)
		{
			// Progress is forwarded only while the update dialog exists and is not disposed.
			if (this._upDlg != null)
			{
				if (_upDlg.IsDisposed == false)
				{
					_upDlg.SafeUpdateInProgress(status, pecentDone, error);
				}
			}
		}

		protected override void OnControlLost(string member, string machine, ICommDevice dev)
		{
			base.OnControlLost(member, machine, dev);
			// Losing control to another client is reported as a Closed connection.
			OnConnectionStatusChanged(ConnectionStatus.Closed, Text.GetText("InprocessServerStub_DeviceNotControlledcaller"));
		}

		protected void OnConnectionStatusChanged(ConnectionStatus status, string errorMessage)
		{
			if (ConnectionStatusChanged != null)
			{
				ConnectionStatusChanged(this, new ConnectionStatusChangedArgs(status, errorMessage));
			}
		}

		private void OnInstrumentRequestReceived(string msg)
		{
			if (InstrumentRequestReceived != null)
			{
				InstrumentRequestArgs args = new InstrumentRequestArgs(msg);
				// Each handler is started asynchronously on its own, so the thread delivering the
				// message is not blocked and one failing handler does not stop the others.
				foreach (Delegate d in InstrumentRequestReceived.GetInvocationList())
				{
					((EventHandler<InstrumentRequestArgs>)d).BeginInvoke(this, args, null, null);
				}
			}
		}
		/// <summary>
		/// Matches OnResponse's signature so SafeOnResponse can be posted through
		/// Control.BeginInvoke.
		/// </summary>
		private delegate void OnResponseDelegate(string s, int n, string s1, string s2);
	}
}

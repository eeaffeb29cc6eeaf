/*
 * Abstract base for a dialog that holds a CommDevice in one usage from construction until End. It
 * refuses sends while busy, feeds timed command sequences, and forwards diagnostic, message,
 * activity and firmware-update events. SendSequence queues the commands, and seqTimer releases one
 * per tick; NextCommand re-arms the timer for the next one. Ending a dialog that is still active
 * makes it headless: it is parked in a static list and, once activity drops, ended on a
 * thread-pool worker. The session id and the headless flag are guarded by _sync, and the headless
 * list by a lock on the type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Compression;
using System.Runtime.Remoting;
using System.Threading;
using System.Timers;
using Nordanix.Utilities;
using DalsaDex.ActorHost;
using GALRARIX.CommonComponents.Logging;
using Timer = System.Timers.Timer;

namespace Apex.Remoting
{
	public abstract class CommunicationDialog : IDiagnostic, ICommunicationDialog
	{
		/// <summary>
		/// Dialogs ended while still active; every access happens under lock
		/// (typeof(CommunicationDialog)), and FinalizeHeadlessHlp removes them once they have
		/// ended.
		/// </summary>
		private static ArrayList _headlessDlgs = new ArrayList();

		public static bool TraceDiagMsg = false;

		public static NotifySpiesOnDiagMsgHandler DiagMsgHandler = null;

		/// <summary>
		/// OnPollingMessage forwards only when TraceDiagMsg is set and both PollingDevice and
		/// DiagMsgHandler are non-null.
		/// </summary>
		public static CommDevice PollingDevice = null;

		private string mAttendeeId;

		private CommDevice _dev;

		private bool _headless;

		private string seqSender;

		private int seqTimeout;

		private int cmdTimeout;

		private int nrOfResp;

		private DeviceStates _usage;

		protected bool _stopRequested;

		protected FWTypes _fwType;

		/// <summary>
		/// -1 means no session; EndSession restores it.
		/// </summary>
		private int _session = -1;

		private Queue<string> cmdSeq = new Queue<string>();

		/// <summary>
		/// Each tick handler stops the timer, so one start releases exactly one queued command.
		/// </summary>
		private Timer seqTimer = new Timer();

		/// <summary>
		/// Ten-second watchdog; a received message starting with "-" stops it, and on elapse an
		/// active dialog is reset.
		/// </summary>
		protected Timer stopTimer = new Timer();

		protected object _sync = new object();

		/// <summary>
		/// Milliseconds slept before every SendCommand and before each sequence command.
		/// </summary>
		public static int WaitBeforeSendTime = 50;

		public static bool ReaderDiagnosticMode = false;

		public abstract bool IsActive { get; }

		public CommDevice Device => _dev;

		public string Controler => mAttendeeId;

		public bool IsHeadless => _headless;

		public event DlgMessageReceivedHandler MessageReceived;

		public event ActivityChangedHandler ActivityChanged;

		public event FWUpdateInProgressHandler FWUpdateInProgress;

		public event SequenceCommandHandler SequenceCommandSent;

		public CommunicationDialog(string attendeeId, CommDevice dev, DeviceStates usage)
		{
			mAttendeeId = attendeeId;
			_dev = dev;
			_usage = usage;
			// Pairs with LeaveDialog(_usage) in End, which uses the same usage value.
			dev.EnterDialog(usage);
			seqTimer.Elapsed += seqTimer_Elapsed;
			stopTimer.Elapsed += stopTimer_Elapsed;
			stopTimer.Interval = 10000.0;
		}

		/// <summary>
		/// Detaches the timer handlers and drops references; any exception is only traced.
		/// </summary>
		~CommunicationDialog()
		{
			try
			{
				if (seqTimer != null)
				{
					seqTimer.Elapsed -= seqTimer_Elapsed;
				}
				if (stopTimer != null)
				{
					stopTimer.Elapsed -= stopTimer_Elapsed;
				}
				_dev = null;
				cmdSeq.Clear();
				_sync = null;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Error disposing CommunicationDialog: " + ex.Message);
			}
		}

		public virtual bool InitialHandshake()
		{
			return true;
		}

		protected abstract void Reset();

		public static void ThrowInstrumentBusy()
		{
			throw new ApplicationException(Nordanix.ResourceReader.Resources.Text.GetText("RawPortDailog_InstrumentisBusy"));
		}

		public static void FinalizeHeadless()
		{
			// Runs on the thread pool because the helper can sleep about one second per active
			// dialog while holding the type lock.
			ThreadPool.QueueUserWorkItem(FinalizeHeadlessHlp);
		}

		public static CommunicationDialog GetHeadlessDialogWith(CommDevice dev)
		{
			lock (typeof(CommunicationDialog))
			{
				foreach (CommunicationDialog headlessDlg in _headlessDlgs)
				{
					if (headlessDlg.Device == dev)
					{
						return headlessDlg;
					}
				}
			}
			return null;
		}

		private static void FinalizeHeadlessHlp(object state)
		{
			Trace.WriteLine("######FinalizeHeadless started");
			lock (typeof(CommunicationDialog))
			{
				ArrayList arrayList = new ArrayList();
				foreach (CommunicationDialog headlessDlg in _headlessDlgs)
				{
					// An active dialog gets one 1 s grace period; if it is still active it stays
					// listed for a later pass.
					if (headlessDlg.IsActive)
					{
						Thread.Sleep(1000);
					}
					if (!headlessDlg.IsActive)
					{
						headlessDlg.End(ignoreActive: false, doUnlock: true);
						arrayList.Add(headlessDlg);
						Trace.WriteLine("######Headless dialog ended " + headlessDlg.Device);
					}
				}
				// Removal happens in a second loop because removing from the ArrayList inside the
				// first foreach would throw InvalidOperationException.
				foreach (CommunicationDialog item in arrayList)
				{
					_headlessDlgs.Remove(item);
					Trace.WriteLine("######Headless dialog removed " + item.Device);
				}
			}
			Trace.WriteLine("######FinalizeHeadless done");
		}

		protected static void OnPollingMessage(NotificationTypes type, string msg)
		{
			if (TraceDiagMsg && PollingDevice != null && DiagMsgHandler != null)
			{
				DiagMsgHandler(type, msg, PollingDevice);
			}
		}

		protected void OnDiagMessage(NotificationTypes type, string msg)
		{
			if (TraceDiagMsg && DiagMsgHandler != null)
			{
				DiagMsgHandler(type, msg, Device);
			}
		}

		protected void OnMessageReceived(string msg, int err, string descr, string src)
		{
			// A reply starting with "-" ends the watchdog before listeners see it.
			if (msg.StartsWith("-"))
			{
				stopTimer.Stop();
			}
			if (this.MessageReceived != null)
			{
				this.MessageReceived(this, msg, err, descr, src);
			}
			// After the handlers run, loss of activity raises ActivityChanged(false), which for a
			// headless dialog triggers FinalizeHeadless.
			if (!IsActive)
			{
				OnActivityChanged(active: false);
			}
		}

		protected void OnActivityChanged(bool active)
		{
			if (this.ActivityChanged != null)
			{
				this.ActivityChanged(active);
			}
			if (!active && _headless)
			{
				FinalizeHeadless();
			}
		}

		protected void OnFWUpdateInProgress(CommunicationDialog dlg, string msg, int percDone, RemotingException error)
		{
			// The device leaves the firmware-update state on 100 percent or on error, before
			// listeners are told.
			if (percDone == 100 || error != null)
			{
				_dev.EndFWUpdate();
			}
			if (this.FWUpdateInProgress != null)
			{
				this.FWUpdateInProgress(dlg, msg, percDone, error);
			}
		}

		public virtual void SendCommand(string sender, string cmd, int nrResp, int timeOut)
		{
			// Busy means active or the device is in firmware update; the base only waits and
			// records the timeout and response count that FinalizeWhenDone checks.
			if (IsActive || _dev.State == DeviceStates.FWUpdate)
			{
				LoggerFactory.Logger.Error($"Instrument is busy int Dialog: SendCommand() cmd: {cmd}, IsActive: {IsActive}, _dev.State: {_dev.State} at " + Environment.StackTrace);
				ThrowInstrumentBusy();
			}
			Thread.Sleep(WaitBeforeSendTime);
			cmdTimeout = timeOut;
			nrOfResp = nrResp;
		}

		public virtual void Stop()
		{
			seqTimer.Stop();
			// SendSequence clears this flag again.
			_stopRequested = true;
		}

		private void stopTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			stopTimer.Stop();
			// If the dialog is still active on timeout, it is reset and a communication-error text
			// is delivered as a received message with error 0.
			if (IsActive)
			{
				Reset();
				OnMessageReceived(Nordanix.ResourceReader.Resources.Text.GetText("CummunicationError"), 0, "", "");
			}
		}

		public virtual void SendSequence(string sender, string[] cmd, int nrRespPerCommand, int timeOut)
		{
			seqSender = sender;
			seqTimeout = timeOut;
			// The first command goes out about 100 ms plus WaitBeforeSendTime after the call, e.g.
			// about 150 ms with the default 50.
			seqTimer.Interval = 100.0;
			_stopRequested = false;
			// Any unsent commands of an earlier sequence are discarded.
			cmdSeq.Clear();
			for (int i = 0; i < cmd.Length; i++)
			{
				cmdSeq.Enqueue(cmd[i]);
			}
			seqTimer.Start();
		}

		public void End(bool ignoreActive, bool doUnlock)
		{
			// Ending while active only defers through FinalizeWhenDone; the device is not left
			// yet.
			if (!ignoreActive && IsActive)
			{
				FinalizeWhenDone();
				return;
			}
			// Activity is read before OnEnded so the branch below uses the state at call time.
			bool isActive = IsActive;
			OnEnded(doUnlock);
			// Example: End(true, …) on an active dialog sets the device offline; every other path
			// reaching here leaves the dialog normally.
			if (isActive & ignoreActive)
			{
				_dev.SetOffline();
			}
			else
			{
				_dev.LeaveDialog(_usage);
			}
		}

		protected abstract void OnEnded(bool doUnlock);

		public void StartSession(int sessionId)
		{
			lock (_sync)
			{
				_session = sessionId;
			}
		}

		public void EndSession()
		{
			lock (_sync)
			{
				_session = -1;
			}
		}

		public int SessionID
		{
			get
			{
				lock (_sync)
				{
					return _session;
				}
			}
		}

		protected void FinalizeWhenDone()
		{
			// Check-and-set under _sync makes repeat calls return early, so the dialog is listed
			// once.
			lock (_sync)
			{
				if (_headless)
				{
					return;
				}
				_headless = true;
			}
			lock (typeof(CommunicationDialog))
			{
				_headlessDlgs.Add(this);
			}
			Trace.WriteLine("######Headless dialog added " + _dev);
			try
			{
				// Only long work is stopped, meaning a timeout over 60 or more than one expected
				// response; e.g. timeout 30 with 1 response is left to finish. Exceptions are
				// swallowed.
				if (IsActive && (cmdTimeout > 60 || nrOfResp > 1))
				{
					OnPollingMessage(NotificationTypes.NotificationCommand, "STOP");
					Stop();
				}
			}
			catch
			{
			}
		}

		public virtual void FWUpdate(FWUpdatePackage fup)
		{
			// An empty stream is rejected before the device enters the firmware-update state.
			if (fup.UpdateStream.Length == 0L)
			{
				throw new RemotingException(global::Apex.Remoting.Properties.Resources.Dialog_Error_FileIsEmpty);
			}
			_fwType = fup.UpdateType;
			_dev.StartFWUpdate();
		}

		public virtual string CheckForListener()
		{
			throw new RemotingException(Nordanix.ResourceReader.Resources.Text.GetText("Dialog_NotSupportedforCommType"));
		}

		private void seqTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// One command is dequeued per tick, rewritten for diagnostics if needed, and passed on
			// with the sequence timeout.
			seqTimer.Stop();
			Thread.Sleep(WaitBeforeSendTime);
			Trace.WriteLine("seqTimer_Elapsed - sending next command");
			string command = cmdSeq.Dequeue();
			EnsureReaderDiagnostic(ref command);
			OnNextCommand(command, seqTimeout);
		}

		protected virtual void OnNextCommand(string cmd, int timeOut)
		{
			OnSequenceCommandSent(cmd);
		}

		protected void NextCommand()
		{
			seqTimer.Start();
		}

		/// <summary>
		/// True while queued commands remain.
		/// </summary>
		protected bool IsSeqenceActive
		{
			get
			{
				if (cmdSeq.Count <= 0)
				{
					return false;
				}
				return true;
			}
		}

		protected void OnSequenceCommandSent(string cmd)
		{
			if (this.SequenceCommandSent != null)
			{
				this.SequenceCommandSent(this, cmd);
			}
		}

		public void OnTextSent(string text)
		{
			OnDiagMessage(NotificationTypes.NotificationCommand, text);
		}

		public void OnTextReceived(string text)
		{
			OnDiagMessage(NotificationTypes.NotificationMessage, text);
		}

		public void EnsureReaderDiagnostic(ref string command)
		{
			// Rewrites only when the global mode is on and the command is recognised as a
			// measurement command.
			if (ReaderDiagnosticMode && InstrumentDiagnostic.IsMeasurementCommand(command))
			{
				command = InstrumentDiagnostic.ActivateDiagnostic(command);
			}
		}

		protected void ClearCmdSequence()
		{
			cmdSeq.Clear();
		}
	}
}

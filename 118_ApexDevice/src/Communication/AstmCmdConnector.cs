/*
 * Talks to an instrument over a serial port through AlASTMCommClass. ScanPort tries each
 * configured baud rate until a "STAT" command succeeds. Send forwards a single command or an
 * array, and OnResponse adds each reply to the current InstrCmd. An auto-reset done event links
 * them: Send resets it, and EndSession sets it once the command has an error or the async-end
 * marker arrives with the command done. When asked to wait, Send pumps the message loop until that
 * happens. _curCmd holds the one command being tracked.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using VelvoVex;
using static Nordanix.ResourceReader.Resources;
using Apex.Device.Communication;
using Apex.Extensibility.Device;

namespace Apex.Device.Communication
{
	public partial class AstmCmdConnector : ICmdConnector
	{
		private AlASTMCommClass _comm;
		private AutoResetEvent _doneEvent = new AutoResetEvent(false);
		/// <summary>
		/// Set while scanning and cleared by EndSession; passed to every SendCmd call.
		/// </summary>
		private bool _ingoreASTM;
		private ComPort _cp;
		private InstrCmd _curCmd;
		private bool _pluged;
		private uint[] _rates;
		private uint _msWait2Next;
		private InstrumentBase _instr;
		protected CmdResponseEventHandler _responseHandler;
		protected CmdResponseEventHandler _temperatureResponseHandler;

		#region ICmdConnector

		public event EventHandler<ConnectionStatusChangedArgs> ConnectionStatusChanged;
		public event EventHandler<InstrumentRequestArgs> InstrumentRequestReceived;
		public string UndeliveredResponse { get; }
		public void ProcessUndeliveredResponse(InstrCmd ic)
		{
			//no process done on undelivered responses
		}

		#endregion

		public AstmCmdConnector(ComPort cp, uint[] availRates, uint msWait2Next, InstrumentBase instr)
		{
			_comm = new AlASTMCommClass();
			_cp = cp;
			_rates = availRates;
			_msWait2Next = msWait2Next;
			_instr = instr;
		}

		/// <summary>
		/// Baud rates are tried in array order and the first one that answers "STAT" wins; a failed
		/// rate is uninitialised before the next is tried.
		/// </summary>
		private void ScanPort()
		{
			string actCmd;
			_ingoreASTM = true;
			foreach (uint baud in _rates)
			{
				_comm.Init(_cp.ConventionName, (int) baud, _cp.Parity.ToString(), _cp.DataBits, _cp.StopBits, false, "STOP", "+");
				try
				{
					_comm.SendCmd(true, _ingoreASTM, "STAT", 1, 1, 1, "", out actCmd);
					_pluged = true;
				}
				catch (Exception e)
				{
					_comm.UnInit();
					continue;
				}
				// Leaving the loop here keeps the port initialised at the working rate.
				break;
			}

			// Reached with _pluged false when every rate failed or the rate list is empty.
			if (!_pluged)
			{
               throw new ApplicationException(Text.GetText("AstmCommandConnector_InstrumentNotFound"));
			}
		}

		public void Unplug()
		{
			this.Dispose(true);
			_pluged = false;
		}

		public string Send(InstrCmd ic, bool wait4Done)
		{
			StartSession();
			_curCmd = ic;

			System.Diagnostics.Trace.WriteLine("CommandConnector::Send() " + ic.Commands[0]);
			String actCmds;
			if (ic.Commands.Length > 1)
			{
				IntPtr[] cmdArray = new IntPtr[ic.Commands.Length];
				for (int n = 0; n < ic.Commands.Length; n++)
				{
					cmdArray[n] = Marshal.StringToBSTR(ic.Commands[n]);
				}

				// The expected response count is split evenly over the commands with integer
				// division, so RespNr 6 over 3 commands expects 2 replies each.
				_comm.SendCmdArray(ic.Commands.Length, ref cmdArray[0], (uint) ic.TimeOut, (uint) ic.TimeOut, 75, (uint) ic.RespNr / (uint) ic.Commands.Length, ic.EndsWith, out actCmds);
			}
			else
			{
				_comm.SendCmd(false, _ingoreASTM, ic.Commands[0], (uint) ic.TimeOut, (uint) ic.TimeOut, (uint) ic.RespNr, ic.EndsWith, out actCmds);
			}

			if (wait4Done)
			{
				Trace.WriteLine("Waiting for done!");
				WaitForDone();
				if (_curCmd.Error != null)
				{
					// An error recorded by OnResponse surfaces to the caller as an exception
					// rather than as a response string.
					throw _curCmd.Error;
				}

				return ic.Response;
			}

			System.Diagnostics.Trace.WriteLine("CommandConnector::Send()- Done.");
			return null;
		}

		public bool IsPluged
		{
			get { return _pluged; }
		}

		public void Stop()
		{
			_comm.Stop();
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
		/// A negative n marks an error whose text is in s1, stored with a "- " prefix. The
		/// "\rAsyncEnd\r" marker is not added as a response, and it ends the session only if the
		/// command already counts as done.
		/// </summary>
		protected void OnResponse(string s, int n, string s1, string s2)
		{
			System.Diagnostics.Trace.WriteLine("CommandConnector::OnResponse()" + s + " " + n.ToString());
			if (s != "\rAsyncEnd\r")
			{
				if (n < 0)
				{
					_curCmd.AddResponse("- " + s1);
				}
				else
				{
					_curCmd.AddResponse(s);
				}

				if (_curCmd.Error != null)
				{
					EndSession();
				}
			}
			else
			{
				if (_curCmd.IsDone())
				{
					EndSession();
				}
			}
		}

		/// <summary>
		/// If not plugged, a scanning Plug is tried first, then PlugNoCheck; wasPlugged tells
		/// FWUpdateExt which of these succeeded.
		/// </summary>
		public void FWUpdate(string file, int wait2Reconnect) 
		{
			bool wasPlugged = true;
			if (!_pluged)
			{
				try
				{
					Plug(true);
					wasPlugged = true;
				}
				catch (Exception ex)
				{
					try 
					{
						PlugNoCheck();
						wasPlugged = false;
					} 
					catch (Exception)
					{
						throw;
					}
				}
			}

			try
			{
				_comm.FWUpdateExt(file, wasPlugged, 0, wait2Reconnect);
			}
			catch (Exception e1)
			{
				throw;
			}
			finally
			{
				// Runs whether or not the update threw, so the port is always released.
				Unplug();
			}

			// Reconnects with a scan only after a successful update, because a failure has already
			// been rethrown.
			Plug(true);
		}

		private void StartSession()
		{
			_doneEvent.Reset();
		}

		private void WaitForDone()
		{
			// Polls every 10 ms and calls DoEvents so the calling UI thread keeps handling
			// messages while it waits.
			while (!_doneEvent.WaitOne(10, false))
			{
				Application.DoEvents();
			}
		}
		private void EndSession()
		{
			Trace.WriteLine("EndSession()");
			_ingoreASTM = false;
			_responseHandler = null;
			_doneEvent.Set();
		}
	}
}

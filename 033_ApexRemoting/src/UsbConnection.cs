/*
 * Owns one USB port, opened by serial number through a factory, and a background receive thread
 * that turns incoming text into MessageReceived events. Send frames a command and sets ToReceive
 * to the number of replies expected. The thread stitches frames and counts replies down, and
 * reports a time-out or port error as a message starting with "-". While nothing is expected, it
 * answers device-initiated ENQ requests and holds back stray replies. Uploads stop the thread; an
 * uploader then drives the port through the IConnectionBase methods until progress reaches 100
 * percent or an error, which restarts it.
 */
using System;
using System.Text;
using System.Linq;
using System.IO;
using System.Threading;
using System.Diagnostics;
using Apex.Remoting.Utilities;

using Trace = System.Diagnostics.Trace;

namespace Apex.Remoting
{
	#region USBConnection

	internal class UsbConnection : IDisposable, IUpdateSupport, IConnectionBase
	{
        private Thread _thr;
	    /// <summary>
	    /// Set by StopReceiving; ReceivingProc and ReadAndProcessIncomingMessage end when they see
	    /// it.
	    /// </summary>
	    private AutoResetEvent _stop;
        /// <summary>
        /// Set by Stop while replies are pending. It stays set until an error reply arrives; until
        /// then ordinary replies are dropped and STOP is resent.
        /// </summary>
        private ManualResetEvent _cancel;
		private string _sn;
		private IUSBPort _port;
		/// <summary>
		/// _start and _timeOut define the reply deadline; _timeOut is in seconds, as TimeOuted
		/// compares it with TotalSeconds.
		/// </summary>
		private DateTime _start;
		private int _toReceive;
		private int _timeOut;
        private IUSBPortFactory _usbPortFactory;
		/// <summary>
		/// Held by Send for the whole write. CheckForDeviceRequest only tries to take it, so the
		/// receive thread does not read the port in the middle of a send.
		/// </summary>
		private readonly object _transportLock = new object ();
        /// <summary>
        /// Last message given to Send; an empty one lets a held-back INFO: reply be delivered.
        /// </summary>
        private string mSentMessage;
        private IAsyncUploader _uploader;
        /// <summary>
        /// A reply that arrived while none was expected, kept until
        /// CheckAndProcessUndeliveredResponse hands it out.
        /// </summary>
        private string mUndeliveredResponse = string.Empty;

        private int _nrOfStopsSent;
        /// <summary>
        /// The limit for STOP repeats, and also the 50 ms poll interval of the receive loops.
        /// </summary>
        private const int MaxNrOfStopsToSend = 50;

        public UsbConnection (string sn, IUSBPortFactory portFactory)
        {
            _sn = sn;
            _usbPortFactory = portFactory;

            NrOfRepeatsOnError = 0;
        }

        ~UsbConnection () {
            Trace.WriteLine("~USBConnection()");
            Dispose (false);
        }

        public bool IsOpen
        {
            get { return _port != null && _port.IsOpen; }
        }

        /// <summary>
        /// Must run before Send, which uses _port. Any earlier thread is stopped and any earlier
        /// port closed first.
        /// </summary>
        public void Open() 
        {
            StopReceiving();
            CloseHlp();
            _port = _usbPortFactory.OpenWithSN(_sn);
            StartReceiving();
        }

		public void Send (string msg, int nrResp, int timeout)
		{
            if (Active)
		        throw new ApplicationException(string.Format("Instrument is busy in USBConnection: Send() with msg: {0}", msg));

            string newResponse;
            // Special messages are answered by SpecialUsbCommands without a device round trip.
            // Their reply, if any, is raised directly without changing ToReceive.
            if (SpecialUsbCommands.HandleSpecialMsg(msg, _port, out newResponse))
            {
                if (!string.IsNullOrEmpty(newResponse))
                    MessageReceived(newResponse);
                return;
            }

			lock (_transportLock)
			{
                _port.ResetRxEvent();

				mSentMessage = msg;
                // An empty message sends nothing but still waits for nrResp replies.
                if (msg != string.Empty)
                {
                    mUndeliveredResponse = String.Empty;
                    // NrOfRepeatsOnError is 0 by default, which means one attempt. With 2, a
                    // message is written up to three times and only the last failure is thrown.
                    for (int i = 0; i <= NrOfRepeatsOnError; ++i)
                    {
                        bool isOk = true;
                        try
                        {
                            FormatAndSend(msg);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("USBConnection-Send: " + ex.Message);
                            if (i >= NrOfRepeatsOnError)
                                throw;
                            isOk = false;
                        }
                        if (isOk)
                            break;
                    }
                }
                _timeOut = timeout;
                _start = DateTime.Now;
                _nrOfStopsSent = 0;
				// ToReceive is set last, so the receive thread starts waiting only once the
				// deadline and the STOP counter are ready.
				ToReceive = nrResp;
			}
		}

	    public void Close()
	    {
            Dispose();
	    }

	    public void Stop()
	    {
            // Without pending replies there is nothing to cancel, so the call has no effect.
            if (Active)
			    _cancel.Set ();
		}

	    public event MessageReceivedHandler MessageReceived;

	    public bool Active
		{
			get { return ToReceive > 0; }
		}

        public void Reset()
        {
            // Drops any pending wait by restarting the receive thread with a zero count.
            StopReceiving();
            ToReceive = 0;
            StartReceiving();
        }

        public void UploadFile(FWTypes fwType, Stream updateFile)
        {
            // The receive thread stays stopped until OnUpdateInProgress reports 100 percent or an
            // error. A second upload request while one is running is ignored.
            StopReceiving();
            if (_uploader != null && _uploader.IsUploading)
                return;

            _uploader = AsyncUploaderFactory.Generate(fwType, this);
            _uploader.StartUpload(updateFile);
        }

        public void AbortUploading()
        {
            if (_uploader != null)
                _uploader.AbortUploading();
        }

	    public event UpdateProgressHandler UpdateInProgress;

        public int NrOfRepeatsOnError { get; set; }

		protected int ToReceive
		{
			get { lock(this) { return _toReceive; } }
            set { lock (this) { _toReceive = value; } }
		}

	    protected virtual void OnMessageReceived (string msg)
	    {
            // While a cancel is pending, ordinary replies are swallowed until an error reply
            // arrives.
            if (_cancel != null && _cancel.WaitOne(0, false) && !msg.StartsWith("-"))
                return;

            // A reply starting with "-" is an error: it clears the cancel and ends the wait,
            // however many replies were still due.
            if (msg.StartsWith("-"))
            {
                if (_cancel != null) _cancel.Reset ();
                ToReceive = 0;
            }
            else if ( IsNotDeviceRequest(msg) )
            {
                // A reply that arrives with nothing expected is stored in mUndeliveredResponse
                // instead of being raised.
                if (ToReceive == 0)
                {
                    FWUtils.USBTrace("Instrument response received but will not be immediatly delivered: " + msg);
                    mUndeliveredResponse = msg;
                    return;
                }
                Interlocked.Decrement (ref _toReceive);
			}

		    if (MessageReceived != null) MessageReceived(msg);
		}

        /// <summary>
        /// Returns false for requests the instrument starts itself: POWER_OFF_REQ, slide loading
        /// and hood state. Those are raised without counting against ToReceive.
        /// </summary>
        private static bool IsNotDeviceRequest(string msg)
        {
            var ret = msg.Equals("POWER_OFF_REQ") || IsSlideLoadingDeviceRequest(msg) || IsLeftHoodStateChangedDeviceRequest(msg);
            return !ret;
        }

        private static bool IsLeftHoodStateChangedDeviceRequest(string msg)
        {
            var ret = msg.StartsWith("HOOD_");
            return ret;
        }

        private static bool IsSlideLoadingDeviceRequest(string msg)
        {
            return msg.Contains("FP A ") || msg.Contains("FP B ") || msg.Contains("SP A") || msg.Contains("SP B");
        }

	    private void CloseHlp()
	    {
	        if (_port != null)_port.Close ();
	    }

		private bool TimeOuted()
		{
			// Example: with _timeOut 5, the wait expires once more than 5 s have passed since
			// Send.
			return DateTime.Now.Subtract(_start).TotalSeconds > _timeOut;
		}

		private void StartReceiving()
		{
            _thr = new Thread(ReceivingProc);
            _thr.Name = "RcvProc" + ((_sn != null) ? "-" + _sn : "");
            _stop = new AutoResetEvent(false);
            _cancel = new ManualResetEvent(false);
            _thr.Start();
		}

		private void StopReceiving()
		{
            if (_thr == null || !_thr.IsAlive)
                return;

			_stop.Set ();
			// The receive thread cannot wait for itself; it exits on its own once the stop is seen.
			if (_thr == Thread.CurrentThread)
			{
				_thr = null;
				return;
			}
			// A thread that does not end within 1 s is aborted.
			if (_stop != null && ! _thr.Join (1000))
				_thr.Abort ();
			_thr = null;
		}

		private void ReceivingProc()
		{
            var resp = new StringBuilder();
            // Each pass waits up to 50 ms for a stop and checks the port state and, when idle,
            // device requests. It then serves pending replies until ToReceive is 0.
            while (!_stop.WaitOne(MaxNrOfStopsToSend, false))
            {
                CheckState();
                CheckForDeviceRequest();
                resp.Length = 0;
                while (ToReceive > 0)
                {
                    // A held-back INFO: reply counts as the awaited reply and ends this round.
                    if (CheckAndProcessUndeliveredResponse()) break;

                    if (TimeOuted())
                    {
                        FWUtils.USBTrace("TimedOut!!! : Start=" + _start.ToString("dd.MM HH:mm:ss.fff") + "_timeOut=" + _timeOut);
                        _port.Reset();
                        // The time-out becomes an error reply, which sets ToReceive to 0 and ends
                        // the inner loop.
                        OnMessageReceived("- Communication Error: Time out");
                    }
                    else
                    {
                        if (!ReadAndProcessIncomingMessage(resp)) return;
                        if (_stop.WaitOne(0, false)) return;
                        CheckForCancelCommand();
                        CheckState();
                    }
                }
            }
            FWUtils.USBTrace("ReceivingProc exiting!");
		}

        private bool CheckAndProcessUndeliveredResponse()
        {
            // Applies only after a Send with an empty message, that is, when a reply is awaited
            // without a command.
            if (string.IsNullOrEmpty(mSentMessage) && mUndeliveredResponse.Contains("INFO:"))
            {
                FWUtils.USBTrace("CheckAndProcessUndeliveredResponse() - processing: " + mUndeliveredResponse);
                Thread.Sleep(200);
                OnMessageReceived(mUndeliveredResponse);
                mUndeliveredResponse = string.Empty;
                return true;
            }
            return false;
        }

        private bool ReadAndProcessIncomingMessage(StringBuilder resp)
        {
            // Keeps reading while data arrives within 50 ms at a time. It returns false only when
            // a stop is seen, and read errors become "- " replies.
            while (_port.WaitOnReceive.WaitOne(MaxNrOfStopsToSend, false))
            {
                try
                {
                    Trace.WriteLine("ReceivingProc receiving!");

                    if (_stop.WaitOne(0, false)) return false;

                    string msg = _port.Read();
                    if (msg.Length > 0)
                    {
                        ProcessMessage(msg, resp);
                    }
                }
                catch (Exception ex)
                {
                    OnMessageReceived("- " + ex.Message);
                }
            }

            return true;
        }

        private void CheckState()
        {
            try
            {
                _port.CheckModem();
            }
            catch (Exception ex)
            {
                OnMessageReceived("- " + ex.Message);
                // Close runs on the receive thread here, so StopReceiving is called from the
                // thread it would otherwise wait for.
                Close();
            }
        }

        private void CheckForDeviceRequest()
        {
            // Skipped while Send holds the lock or a reply is awaited; otherwise it waits up to
            // 200 ms for data.
            if (!Monitor.TryEnter(_transportLock)) return;
            
            try
            {
                if (ToReceive > 0) return;

                if (!_port.WaitOnReceive.WaitOne(200, false)) return;

                string msg = _port.Read();
                // An ENQ is answered with ACK, and the following frames are read until the port
                // stays quiet for 200 ms.
                if (msg.Equals("\x05"))
                {
                    Trace.WriteLine("CheckForDeviceRequest: enq received - sending acq");
                    FWUtils.USBTrace("CheckForDeviceRequest: enq received - sending acq");
                    _port.Write("\x06");
                    var resp = new StringBuilder();
                    while (_port.WaitOnReceive.WaitOne(200, false))
                    {
                        msg = _port.Read();
                        if (msg.Length > 0)
                        {
                            Trace.WriteLine("CheckForDeviceRequest() received: " + msg);
                            FWUtils.USBTrace("CheckForDeviceRequest() received: " + msg);
                            ProcessMessage(msg, resp);
                        }
                    }
                }
                else if(msg.StartsWith("\x02+"))
                {
                    // A framed "+" reply with nothing awaited is handed to MessageStitcher with
                    // OnMessageReceived as callback, where a non-request reply is held back.
                    FWUtils.USBTrace("CheckForDeviceRequest: missed response - processing");
                    var resp = new StringBuilder();
                    ProcessMessage(msg, resp);
                }
            }
            catch (Exception ex)
            {
                OnMessageReceived("- " + ex.Message);
            }
            finally
            {
                Monitor.Exit(_transportLock);
            }
        }

        private void CheckForCancelCommand()
        {
            if (_cancel.WaitOne(0, false))
            {
                FormatAndSend("STOP");
                Trace.WriteLine("ReceivingProc(): Sending STOP. Nr: " + _nrOfStopsSent.ToString("0") + " / " + MaxNrOfStopsToSend.ToString("0"));
                FWUtils.USBTrace("ReceivingProc(): Sending STOP. Nr: " + _nrOfStopsSent.ToString("0") + " / " +  MaxNrOfStopsToSend.ToString("0"));
                Thread.Sleep(250);
                // Each pass with a pending cancel sends STOP and sleeps 250 ms. After the 51st
                // send, roughly 13 s, an E140 error reply ends the wait.
                if (++_nrOfStopsSent > MaxNrOfStopsToSend)
                {
                    OnMessageReceived("- E140: {SRV}");
                }
            }
        }

        private void ProcessMessage (string s, StringBuilder resp)
        {
            MessageStitcher.ProcessMessage(s, resp, OnMessageReceived);
        }

        #region IUSBConnection Members

        public void OnUpdateInProgress(string status, int percentDone, Exception err)
        {
            if (UpdateInProgress != null) UpdateInProgress(status, percentDone, err);

            // An upload ends by reporting 100 percent or an error, and either one restarts the
            // receive thread stopped by UploadFile.
            if (percentDone == 100 || err != null)
                StartReceiving();
        }

        public string GetMessage(int msTimeOut)
        {
            _port.WaitOnReceive.WaitOne(msTimeOut, false);
            return _port.Read();
        }

        /// <summary>
        /// To avoid partial messages, repeat receiving until the endChar is received
        /// </summary>
        /// <param name="msTimeOut"></param>
        /// <param name="endChar"></param>
        /// <returns>complete message as one string</returns>
        public string GetMessage(int msTimeOut, char endChar)
        {
            // Example: with a 100 ms budget, a chunk after 30 ms leaves 70 ms and one after 90 ms
            // leaves 10. Reading stops early when the text ends with endChar. The first wait
            // always happens, even with a zero budget.
            var sb = new StringBuilder();
            DateTime start = DateTime.Now;
            int totalTimeOut = msTimeOut;
            do
            {
                _port.WaitOnReceive.WaitOne(msTimeOut, false);
                sb.Append(_port.Read());
                // The remaining budget is the original timeout minus the total elapsed time, so it
                // follows the wall clock.
                msTimeOut = totalTimeOut - (int)(DateTime.Now - start).TotalMilliseconds;

                if (sb.Length > 0 && sb[sb.Length - 1] == endChar)
                    break;
            } while (msTimeOut > 0);

            return sb.ToString();
        }

        public void GetAck(int msTimeOut)
        {
            // Reads one character; anything other than ACK throws.
            if (!GetNextChar(msTimeOut).Equals("\x06"))
                throw new Exception(Nordanix.ResourceReader.Resources.Text.GetText("USNConnection_NoAck"));
        }

        public int FormatAndSend(string msg)
        {
            return _port.Write(FormatMessage(msg));
        }

        public string FormatMessage(string msg)
        {
            // Wraps the message between Proto.STX and Proto.ETX, the frame that every command and
            // FWUploader's expected "+" use.
            return string.Format("{0}{1}{2}", Proto.STX, msg, Proto.ETX);
        }

        #endregion IUSBConnection Members

        internal string GetNextChar(int msTimeOut)
        {
            _port.WaitOnReceive.WaitOne(msTimeOut, false);
            string letter = _port.Read(1);
            Trace.WriteLine("Receiving " + DebuggingHelper.ConvertForDiag(letter));
            return letter;
        }

        internal bool SendEnqAndGetAck(int msTimeout)
        {
            try
            {
                _port.Write("\x05");

                var ret = GetNextChar(msTimeout);
                // A "!" reply means busy. The exception is caught below, so the caller sees false,
                // as for any other failure.
                if (ret.Equals("!"))
                    throw new ApplicationException("Instrument is busy in USBConnection: SendEnqAndGetAck()");

                return ret.Equals("\x06"); 
            }
            catch (Exception ex)
            {
                Trace.WriteLine("SendEnqAndGetAck failed " + ex.Message);
                return false;
            }
        }

        #region IDisposable Members

        public void Dispose ()
        {
            // Dispose(true) also closes the port; the finalizer path only stops the thread.
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        protected void Dispose(bool disposing)
        {
            lock (this)
            {
                Trace.WriteLine("USBConnection::Dispose()");
                StopReceiving();
                if (disposing)
                    CloseHlp();
            }
        }

        #endregion IDisposable Members
    }

	#endregion USBConnection
}

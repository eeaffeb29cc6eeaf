/*
 * Runs command and response traffic with an instrument over a serial port through an ASTM
 * communication object. For probing and firmware updates it switches to raw serial access.
 * SendCommand and SendSequence set a count of outstanding replies under _sync and send through
 * _astm. _astm_OnResponse counts replies and "\rAsyncEnd\r" markers down, and holds the last reply
 * of a command until its end marker arrives. A firmware update either hands the port to a
 * SerialUpdateSupport, whose progress handler sets up ASTM again at 100% or on an error, or sends
 * HEX lines through _astm on a pool thread.
 */
using Nordanix.ResourceReader;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Runtime.Remoting;
using System.Threading;
using System.Windows.Forms;
using static Nordanix.ResourceReader.Resources;

namespace Apex.Remoting
{
    public partial class SerialASTMDialog : CommunicationDialog
    {
        /// <summary>
        /// ASTM link to the instrument; it is released in OnEnded and CheckForListener and set up
        /// again afterwards.
        /// </summary>
        private VelvoVex.AlASTMCommClass _astm;
        /// <summary>
        /// Replies still expected, including sequence end markers; read through Resp2Get and
        /// written under _sync, while _astm_OnResponse decrements it with Interlocked.
        /// </summary>
        private int _resp2get;
        /// <summary>
        /// Hold the last reply of the current command until its end marker releases it; cleared
        /// whenever a new positive count is set.
        /// </summary>
        private string _bstrResponse, _strSource, _strDescription;
        private int _lError;
        /// <summary>
        /// _port is the port's system name passed to _astm.Init; _portName is its Name, used for
        /// raw SerialUpdateSupport connections.
        /// </summary>
        private string _port, _portName;
        private string _devName;
        /// <summary>
        /// Rate the dialog works at; CheckForListener switches the instrument back to it if probing
        /// found another rate.
        /// </summary>
        private int _bdrate;
        /// <summary>
        /// Reply count per command in a sequence, read by OnNextCommand.
        /// </summary>
        private int _respPerCommand;

        /// <summary>
        /// Raw connection used for firmware upload and for sending a bare EOT; replaced on each
        /// use.
        /// </summary>
        private SerialUpdateSupport _conn;

        /// <summary>
        /// Copies the connection settings from the device, then sets up the ASTM link.
        /// </summary>
        public SerialASTMDialog(string attendeeId, CommDevice dev)
            : base(attendeeId, dev, DeviceStates.Online)
        {
            _port = dev.ConnectPort.SystemName;
            _portName = dev.ConnectPort.Name;
            _bdrate = dev.ConnectPort.BaudRate;
            _devName = dev.ToString();

            InitASTMCom();
        }

        #region overrides

        public override bool IsActive
        {
            get
            {
                return Resp2Get > 0;
            }
        }
        #endregion

        /// <summary>
        /// Stores the new count, then reports activity from the count read back; a positive count
        /// also clears the held reply so a new command starts with no stale data.
        /// </summary>
        protected void SetResponses(int value)
        {
            lock (_sync)
            {
                _resp2get = value;
            }

            OnActivityChanged(Resp2Get > 0);

            if (value > 0)
            {
                _bstrResponse = "";
                _lError = 0;
                _strDescription = "";
                _strSource = "";
            }
        }

        private int Resp2Get
        {
            get
            {
                lock (_sync)
                {
                    return _resp2get;
                }
            }
        }
        #region Overrides

        // Free communication port when Dialog is closed
        protected override void OnEnded(bool doUnlock)
        {
            // Drops any pending receive, then tries UnInit until it succeeds; the do/while counts
            // i from 50 down to 0, so there are at most 51 attempts, each failure logged.
            int val = 0;
            _astm.AbandonReceive(ref val);
            int i = 50;
            do
            {
                try
                {
                    _astm.UnInit();
                    break;
                }
                catch (Exception err)
                {
                    Trace.WriteLine(string.Format("Uninitializing ASTM failed: {0}", err.Message));
                }
            }
            while (i-- > 0);
            // The count is zeroed directly, so no activity-change notification is raised here,
            // unlike SetResponses(0).
            lock (_sync)
            {
                _resp2get = 0;
            }
        }

        public override void SendCommand(string sender, string cmd, int nrResp, int timeOut)
        {

            // The base class sees the command before the busy check, so it is called even when
            // this method then throws.
            base.SendCommand(sender, cmd, nrResp, timeOut);
            if (IsActive)
            {
                // A command is refused while replies from an earlier one are outstanding.
                System.ApplicationException ex = new ApplicationException(Text.GetText("RawPortDailog_InstrumentisBusy"));
                throw ex;
            }
            // The count is set before anything is sent, so IsActive is already true when the
            // request goes out.
            SetResponses(nrResp);
            // The bootloader query is queued to a pool thread and this method returns at once,
            // leaving the count as set.
            if (cmd.Equals("<BL_VERSION>"))
            {
                ThreadPool.QueueUserWorkItem(GetBootLoaderVersion);
                return;
            }
            string strResp;
            // The same timeout is passed for both timeout arguments and the reply count goes out
            // as unsigned; replies arrive later through _astm_OnResponse.
            _astm.SendCmd(false, false, cmd, (uint)timeOut, (uint)timeOut, (uint)nrResp, "", out strResp);
        }

        /// <summary>
        /// Opens a short raw connection by port name, writes an EOT through CloseASTMSession, and
        /// closes it; every failure is swallowed.
        /// </summary>
        private void ChokeOutstandingResponses()
        {
            try
            {
                OpenSimpleProtocolTunel();
                _conn.CloseASTMSession();
                CloseSimpleProtocolTunel();
            }
            catch
            {
            }
        }

        private void OpenSimpleProtocolTunel()
        {
            _conn = new SerialUpdateSupport(_portName, _bdrate);
            _conn.Open();
        }

        private void CloseSimpleProtocolTunel()
        {
            _conn.Close();
            _conn = null;
        }

        public override void SendSequence(string sender, string[] cmd, int nrRespPerCommand, int timeOut)
        {
            if (IsActive)
            {
                System.ApplicationException ex = new ApplicationException(Text.GetText("RawPortDailog_InstrumentisBusy"));
                throw ex;
            }

            // The count covers each reply plus one end marker per command, minus one for the final
            // marker, which ends the sequence without a decrement. Example: 3 commands with 2
            // replies each give 3 * 3 - 1 = 8; five replies and two markers bring it to 1, the
            // last reply is held, and the last marker sets 0 and reports that reply.
            SetResponses(cmd.Length * (nrRespPerCommand + 1) - 1);
            // Set before the base class starts the sequence, because OnNextCommand sends each
            // command with this count.
            _respPerCommand = nrRespPerCommand;
            base.SendSequence(sender, cmd, nrRespPerCommand, timeOut);
        }

        public override void Stop()
        {
            // Nothing happens while stopTimer is enabled; otherwise the base stop runs before the
            // ASTM link is told to stop.
            if (stopTimer.Enabled)
                return;
            base.Stop();
            _astm.Stop();
        }

        public override void FWUpdate(FWUpdatePackage fup)
        {
            if (fup.UpdateType == FWTypes.Instrument)
            {
                // The dialog is passed as the diagnostic sink, so the raw connection's sent and
                // received text reaches it.
                _conn = new SerialUpdateSupport(_portName, _bdrate, this);
                _conn.UpdateInProgress += _conn_UpdateInProgress;
                base.FWUpdate(fup);
                // OnEnded releases the ASTM link before the raw connection opens the same connect
                // port.
                OnEnded(true);
                _conn.Open();
                // UploadFile starts a background thread and returns; progress, completion and
                // errors arrive through _conn_UpdateInProgress.
                _conn.UploadFile(fup.UpdateStream, true);
            }
            else
            {
                base.FWUpdate(fup);
                // Other update types go through _astm on a pool thread that receives the update
                // stream as its state.
                ThreadPool.QueueUserWorkItem(UploadPicFWHlp, fup.UpdateStream);
            }
        }

        private void _conn_UpdateInProgress(string status, int pecentDone, Exception error)
        {
            // Only the message of an error is carried into the RemotingException.
            RemotingException rerror = error == null ? null : new RemotingException(error.Message);
            // got error or 100% -> reinit ASTM
            if (pecentDone == 100 || rerror != null)
            {
                try
                {
                    InitASTMCom();
                }
                catch { }
            }
            // Progress is forwarded after any re-initialization, so listeners seeing 100% find the
            // ASTM link set up again unless InitASTMCom threw.
            OnFWUpdateInProgress(this, status, pecentDone, rerror);
        }
        #endregion

        public override string CheckForListener()
        {
            // Probing needs the port, so it is refused while replies are outstanding, and _astm is
            // released first.
            if (IsActive)
                throw new RemotingException(Text.GetText("SerialDailig_CannotCheckthePost"));
            _astm.UnInit();
            try
            {
                return CheckForListener(Device.ConnectPort);
            }
            finally
            {
                // The probe writes the rate that answered into Device.ConnectPort; if that differs
                // from _bdrate, SetRate tells the instrument to return to _bdrate, and _astm is
                // set up at _bdrate whether or not the probe succeeded.
                if (_bdrate != Device.ConnectPort.BaudRate)
                    SetRate(Device.ConnectPort, _bdrate);
                _astm.Init(_port, _bdrate, "E", 7, 1, false, "STOP", "+");
            }
        }

        /// <summary>
        /// Tries 38400, then 9600. A rate is used only if a raw ENQ gets an ACK; then "?" is sent
        /// through a fresh ASTM object, with polling messages for both sides. The first rate that
        /// answers is stored in port.BaudRate and its reply returned. An exception releases the
        /// ASTM object and moves on, and an empty string means no rate answered.
        /// </summary>
        public static string CheckForListener(ConnectablePort port)
        {
            VelvoVex.AlASTMCommClass astm = new VelvoVex.AlASTMCommClass();
            string resp;
            foreach (int bdrate in new int[] { 38400, 9600 })
            {
                try
                {
                    if (!GetAckOnEnq(port.Name, bdrate))
                        continue;
                    astm.Init(port.SystemName, bdrate, "E", 7, 1, false, "STOP", "+");
                    OnPollingMessage(NotificationTypes.NotificationCommand, "? @" + bdrate.ToString());
                    astm.SendCmd(true, true, "?", 30, 30, 1, "", out resp);
                    OnPollingMessage(NotificationTypes.NotificationMessage, resp);
                    port.BaudRate = bdrate;
                    astm.UnInit();
                    return resp;
                }
                catch (Exception)
                {
                    SafeUninit(astm);
                }

                Thread.Sleep(0);
            }
            return String.Empty;
        }

        private static void SafeUninit(VelvoVex.AlASTMCommClass astm)
        {
            try
            {
                astm.UnInit();
            }
            catch { }
        }

        /// <summary>
        /// Opens the port raw with even parity, 7 data bits and 1 stop bit, clears both buffers,
        /// writes ENQ (0x05) and reads one character within 150 ms. True only when that character
        /// is ACK (6); a timeout or any other failure closes the port and gives false.
        /// </summary>
        private static bool GetAckOnEnq(string portName, int baudRate)
        {
            SerialPort _port = new SerialPort(portName, baudRate, Parity.Even, 7, StopBits.One);
            try
            {
                _port.Open();
                _port.WriteTimeout = 500;
                _port.DiscardInBuffer();
                _port.DiscardOutBuffer();

                OnPollingMessage(NotificationTypes.NotificationCommand, @"<ENQ> @" + baudRate.ToString());
                _port.Write("\x0005");
                _port.ReadTimeout = 150;
                int c = _port.ReadChar();
                OnPollingMessage(NotificationTypes.NotificationMessage, c.ToString());
                _port.Close();
                return (c == 6); // c should be ACK
            }
            catch (Exception)
            {
                _port.Close();
                return false;
            }
        }

        /// <summary>
        /// Raises DTR and RTS and treats the port as wired when carrier detect or CTS is asserted;
        /// any failure gives false, and a created port is always closed.
        /// </summary>
        private static bool IsPortWired(string port)
        {
            SerialPort testPort = null;
            bool res = false;
            try
            {
                testPort = new SerialPort(port);
                testPort.Open();
                testPort.DtrEnable = true;
                testPort.RtsEnable = true;
                res = testPort.CDHolding || testPort.CtsHolding;
            }
            catch (Exception)
            {
                res = false;
            }
            finally
            {
                if (testPort != null)
                    testPort.Close();
            }
            return res;
        }

        /// <summary>
        /// Sends "BAUD n" at the port's current rate, with n from
        /// SerialUpdateSupport.GetCommandCodeForBaudrate; for 9600 the text is "BAUD 0".
        /// port.BaudRate changes only when the send did not throw; on failure the ASTM object is
        /// released and the old rate stays.
        /// </summary>
        public static void SetRate(ConnectablePort port, int rate)
        {
            string cmdSetBaud = string.Format("BAUD {0}", SerialUpdateSupport.GetCommandCodeForBaudrate(rate));
            VelvoVex.AlASTMCommClass astm = new VelvoVex.AlASTMCommClass();
            try
            {
                astm.Init(port.SystemName, port.BaudRate, "E", 7, 1, false, "STOP", "+");
                string stg;
                astm.SendCmd(true, true, cmdSetBaud, 1, 1, 1, "", out stg);
                port.BaudRate = rate;
                astm.UnInit();
            }
            catch (Exception)
            {
                astm.UnInit();
            }
        }

        /// <summary>
        /// The end marker is checked before error replies. At count 1 it ends the command and
        /// reports the held reply; otherwise it decrements and starts the next command of the
        /// sequence.
        /// </summary>
        private void _astm_OnResponse(string bstrResponse, int lError,
            string strDescription, string strSource)
        {
            Trace.WriteLine("_astm_OnResponse " + bstrResponse);

            if (bstrResponse == "\rAsyncEnd\r")
            {
                if (Resp2Get == 1)
                {
                    SetResponses(0);
                    OnMessageReceived(_bstrResponse, _lError,
                        _strDescription, _strSource);
                }
                else
                {
                    Interlocked.Decrement(ref _resp2get);
                    NextCommand();
                }
                return;
            }

            // A reply starting with '-' or a nonzero error code ends the whole command or sequence
            // at once; for negative codes the reported text becomes "- " plus the description.
            if (bstrResponse.StartsWith("-") || lError != 0)
            {
                SetResponses(0);
                ClearCmdSequence();
                if (lError < 0)
                    bstrResponse = "- " + strDescription;
                OnMessageReceived(bstrResponse, lError, strDescription, strSource);
                return;
            }

            // At count 1 the reply is held, not reported, so the caller receives it when the end
            // marker arrives.
            if (Resp2Get == 1)
            {
                _bstrResponse = bstrResponse;
                _lError = lError;
                _strDescription = strDescription;
                _strSource = strSource;

                return;
            }
            // Earlier replies are counted down and reported as they arrive.
            Interlocked.Decrement(ref _resp2get);
            OnMessageReceived(bstrResponse, lError, strDescription, strSource);
        }

        /// <summary>
        /// Sends the next sequence command with the per-command reply count, waits 100 ms, and
        /// stops the link if a stop was requested meanwhile.
        /// </summary>
        protected override void OnNextCommand(string cmd, int timeOut)
        {
            base.OnNextCommand(cmd, timeOut);
            string resp;
            _astm.SendCmd(false, false, cmd, (uint)timeOut, (uint)timeOut, (uint)_respPerCommand, "", out resp);
            Thread.Sleep(100);
            if (_stopRequested)
                _astm.Stop();
        }

        /// <summary>
        /// Drops any pending receive and zeroes the count through SetResponses, so activity
        /// listeners see the dialog go idle.
        /// </summary>
        protected override void Reset()
        {
            Trace.WriteLine(@"SerialDialog::Reset()");
            int val = 0;
            _astm.AbandonReceive(ref val);
            SetResponses(0);
        }

        /// <summary>
        /// Makes up to three attempts: at the current rate, then at 9600 if the dialog rate is
        /// 38400 (38400 otherwise), then at 19200; errors while switching rates are ignored.
        /// </summary>
        void UploadPicFWHlp(object info)
        {
            Stream sFile = info as System.IO.Stream;
            if (sFile == null)
                return;
            long startPos = sFile.Position;
            Trace.WriteLine("UploadPicFWHlp started!");
            bool sent2old = false;
            for (int i = 0; i < 3; i++)
            {
                // For a device name not starting with "COM", i becomes 3: no case matches, so one
                // attempt runs at the current rate and the loop ends after it.
                if (!_devName.StartsWith("COM"))
                    i = 3;
                try
                {
                    switch (i)
                    {
                        case 1:
                            _astm.UnInit();
                            if (_bdrate == 38400)
                                _astm.Init(_port, 9600, "E", 7, 1, false, "STOP", "+");
                            else _astm.Init(_port, 38400, "E", 7, 1, false, "STOP", "+");
                            break;
                        case 2:
                            _astm.UnInit();
                            _astm.Init(_port, 19200, "E", 7, 1, false, "STOP", "+");
                            break;
                    }
                }
                catch
                {

                }
                try
                {
                    Trace.WriteLine("Sending PICUP");
                    SendLineAndWaitForResponse("PICUP");
                    // Rewinding lets a retry send the file from its start; ParseHEXFile leaves the
                    // stream open for this.
                    sFile.Position = startPos;
                    ParseHEXFile(sFile);
                    sent2old = true;
                }
                catch (Exception er)
                {
                    Trace.WriteLine("FWUpdateProc exception SerialDialog: " + er.Message);
                    continue;
                }
                break;
            }
            try
            {
                // If every attempt failed, 100% is still raised with no error, so listeners see
                // the update end.
                if (!sent2old)
                    OnFWUpdateInProgress(this, "", 100, null);
            }
            catch { }

            // The stream is disposed here whatever the outcome.
            sFile.Dispose();
            Trace.WriteLine("UploadPicFWHlp exiting!");
        }

        /// <summary>
        /// Sends each converted, non-empty line and reports progress in steps of one tenth of the
        /// stream length. Example: a 5000-byte stream gives blocks of 500, so after each 500 or so
        /// characters of converted lines, 10, 20, 30 and so on are reported. A stream under 10
        /// bytes gives a block of 0 and a report after every line.
        /// </summary>
        void ParseHEXFile(System.IO.Stream loc)
        {
            Trace.WriteLine("#Parsing file started#");
            OnFWUpdateInProgress(this, "Updating PIC Firmware", 0, null);

            int statblkSize = (int)loc.Length / 10;
            // The final true keeps the stream open when the reader is disposed.
            using (StreamReader sr = new StreamReader(loc, System.Text.Encoding.UTF8, true, 1024, true))
            {
                string line;
                int statPercent = 1;
                int readBytes = 0;
                while ((line = sr.ReadLine()) != null)
                {
                    // A line ConvertLine rejects ends the session at once with the closing
                    // commands, skipping the rest of the file.
                    if (!FWUtils.ConvertLine(ref line))
                    {
                        FinishSession();
                        break;
                    }
                    if (line.Length == 0)
                        continue;

                    SendLineAndWaitForResponse(line);
                    Trace.WriteLine(line);
                    readBytes += line.Length;
                    if (readBytes >= statblkSize)
                    {
                        OnFWUpdateInProgress(this, "", statPercent * 10, null);
                        Trace.WriteLine(statPercent.ToString());
                        statPercent++;
                        readBytes = 0;
                    }
                    // The last line triggers the closing commands and the 100% report.
                    if (sr.EndOfStream)
                        FinishSession();
                }
            }
            Trace.WriteLine("#Parsing file ended#");
        }

        /// <summary>
        /// Sends "\rend" and then "RES", each checked for a reply, and then reports 100%; a failed
        /// reply throws before the report.
        /// </summary>
        private void FinishSession()
        {
            SendLineAndWaitForResponse("\rend");
            SendLineAndWaitForResponse("RES");
            OnFWUpdateInProgress(this, "", 100, null);
        }

        /// <summary>
        /// Sends one line with timeouts of 3 and retries it once when the reply is empty or starts
        /// with '-'; a second such reply throws with the reply appended to the localized message.
        /// </summary>
        private void SendLineAndWaitForResponse(string line)
        {
            string resp;
            _astm.SendCmd(true, false, line, 3, 3, 1, "", out resp);
            if (resp.StartsWith("-") || resp == string.Empty)
                _astm.SendCmd(true, false, line, 3, 3, 1, "", out resp);
            if (resp.StartsWith("-") || resp == string.Empty)
                throw new InvalidOperationException(Text.GetText("SerialDailig_ErrorinDownload") + resp);
            Trace.WriteLine(resp);
        }


    }
}

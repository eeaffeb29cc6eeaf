/*
 * Drives the instrument's serial port directly, with even parity, 7 data bits and 1 stop bit, for
 * firmware upload and short ENQ/ACK exchanges. UploadFile stops any receiving thread and runs
 * FWUpdateProc on its own thread. That thread does an optional reset, sends DOWNLOAD at 9600 until
 * the loader answers with STX and a boot marker, switches to the configured rate, sends PROGRAM,
 * and sends each file line framed and acknowledged. Progress goes out through UpdateInProgress,
 * which closes the port at 100% or on an error. Send, ReceivingProc and Active share a reply
 * counter under lock(this), and both threads watch one _stop event that each start replaces.
 */
using System;
using Nordanix.ResourceReader;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.IO;
using System.IO.Ports;
using System.Runtime.Remoting;
using static Nordanix.ResourceReader.Resources;

namespace Apex.Remoting
{
	/// <summary>
	/// Communication with serial port using ASTM protocol. Uploading fw support
	/// </summary>
	public class SerialUpdateSupport:IDisposable,IUpdateSupport
	{
         /// <summary>
         /// _thr runs ReceivingProc and _upldThr runs FWUpdateProc; each is joined for up to a
         /// second and aborted if still alive.
         /// </summary>
         private Thread _thr,_upldThr;
         /// <summary>
         /// Stop signal for whichever background thread started last; StartReceiving and
         /// StartUploading each create a new one.
         /// </summary>
         private AutoResetEvent _stop;
         /// <summary>
         /// Port name passed to the SerialPort constructor.
         /// </summary>
         private string _sn;
         private SerialPort _port;
         private DateTime _start;
         /// <summary>
         /// _toReceive is the count of replies still expected, _timeOut (seconds) and _start bound
         /// how long Send waits, and _bdrate is the rate the upload switches to.
         /// </summary>
         private int _toReceive,_timeOut,_bdrate;
         /// <summary>
         /// Optional sink for sent and received text; null with the two-argument constructor.
         /// </summary>
         private IDiagnostic diag;
         
         /// <summary>
         /// Stream to upload, and whether a reset is sent first; set by UploadFile for
         /// FWUpdateProc.
         /// </summary>
         private Stream dnlFile;
         private bool sendRes;

         public SerialUpdateSupport(string sn,int baudRate)
         {
             _sn = sn;
             _bdrate = baudRate;
         }

         public SerialUpdateSupport(string sn, int baudRate,IDiagnostic diag):this(sn,baudRate)
         {
             this.diag = diag;
         }
         #region IDisposable Members

         ~SerialUpdateSupport()
         {
            Trace.WriteLine("~SerialConnection()");
            // Finalizer calls Dispose(false)
            Dispose(false);
         }
        

        public void Dispose()
        {
            // Public implementation of Dispose pattern callable by consumers.
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// Both paths stop the receiving thread under lock(this); the port is closed only on an
        /// explicit Dispose or Close, and the upload thread is not touched here.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            lock (this)
            {
                Trace.WriteLine("SerialConnection::Dispose()");
                StopReceiving();
                if (disposing)
                {
                    CloseHlp();
                }
         
            }
        }
        #endregion

         #region Methods

         #region open/close

         public bool IsOpen
         {
             get
             {
                 return _port != null && _port.IsOpen;
             }
         }
         /// <summary>
         /// Creates a new port object on each call; Open throws if the port cannot be opened.
         /// </summary>
         public void Open()
         {
             _port = new SerialPort(_sn, _bdrate, Parity.Even, 7, StopBits.One);
             _port.Open();
         }

         /// <summary>
         /// Refused while replies are still expected within the timeout; otherwise resets the
         /// counter and the timer and writes msg unframed.
         /// </summary>
         public void Send(string msg,int nrResp,int timeout)
         {
             if (Active)
             {
                 System.ApplicationException ex = new ApplicationException(Nordanix.ResourceReader.Resources.Text.GetText("RawPortDailog_InstrumentisBusy"));
                 throw ex;
             }

             ToReceive = nrResp;
             _timeOut = timeout;
             _start = DateTime.Now;
             _port.Write(msg);
         }

         /// <summary>
         /// Goes through Dispose, so the finalizer is suppressed afterwards.
         /// </summary>
         public void Close()
         {
             Dispose();
         }

         /// <summary>
         /// Ends waiting by zeroing the counter; nothing is written to the port.
         /// </summary>
         public void Stop()
         {
             if (Active)
                 ToReceive = 0;
         }

         #endregion

         #region Properties

         public event MessageReceivedHandler MessageReceived;

         public bool Active
         {
             get
             {
                 // A count of zero or below means idle. A NACK sets it to zero, and extra replies
                 // can push it below zero. A send older than its timeout also counts as idle.
                 if (ToReceive <= 0 || TimeOuted())
                     return false;
                 return true;
             }
         }
         #endregion

         #region FW Upload Support

         /// <summary>
         /// The receiving thread is stopped first so it does not read the port while the upload
         /// thread does. The stream and flag are stored before StartUploading, which does nothing
         /// if an upload is already running.
         /// </summary>
         public void UploadFile(System.IO.Stream updateFile, bool sendReset)
         {
            StopReceiving();
            dnlFile = updateFile;
             sendRes=sendReset;
             StartUploading();
             
         }

         public bool IsUploadingFile
         {
             get
             {
                 return _upldThr != null && _upldThr.IsAlive;
             }
         }

         /// <summary>
         /// Signals _stop, which ParseDNLFile checks before each line and turns into an exception;
         /// the thread gets one second to end before it is aborted.
         /// </summary>
         public void AbortUploading()
         {
             Trace.WriteLine("AbortUploading()");

             if (!IsUploadingFile)
                 return;
             _stop.Set();
             _upldThr.Join(1000);
             if (_upldThr.IsAlive)
                 _upldThr.Abort();

             _upldThr = null;
         }

         #endregion
         #region Events

         public event UpdateProgressHandler UpdateInProgress;

         #endregion
        #endregion
         #region Protected methods

         /// <summary>
         /// Reads and writes go under lock(this); OnMessageReceived decrements the field with
         /// Interlocked instead.
         /// </summary>
         protected int ToReceive
         {
             get
             {
                 lock (this)
                 {
                     return _toReceive;
                 }
             }
             set
             {
                 lock (this)
                 {
                     _toReceive = value;
                 }
             }
         }

         /// <summary>
         /// At 100% or on an error the port is closed before listeners run, so a handler that
         /// reopens it, as the dialog's does, finds it free.
         /// </summary>
         protected void OnUpdateInProgress(string status, int percentDone, Exception err)
         {

             if ((percentDone == 100 || err != null) && _port != null && _port.IsOpen)
                 _port.Close();

             if (UpdateInProgress != null)
                 UpdateInProgress(status, percentDone, err);
         }

         /// <summary>
         /// Handlers run after the counter changes, so Active already reflects the reply they
         /// receive.
         /// </summary>
         protected virtual void OnMessageReceived(string msg)
         {
             if (msg.StartsWith("-"))
                 ToReceive = 0; // nack received -> do not wait for further responses
             else
                 Interlocked.Decrement(ref _toReceive);
             if (MessageReceived != null)
                 MessageReceived(msg);
         }

         #endregion
         #region Private methods



         /// <summary>
         /// A running upload is left alone; otherwise a new thread and a new unset stop event are
         /// created before the thread starts.
         /// </summary>
         private void StartUploading()
         {
             if (IsUploadingFile)
                 return;
             _upldThr =new Thread(FWUpdateProc);
             _stop = new AutoResetEvent(false);
             _upldThr.Start();
         }

         private void CloseHlp()
         {
             if (_port != null)
                 _port.Close();
         }

         /// <summary>
         /// Example: with _timeOut 5, a send 5.2 seconds ago counts as timed out, one 4.9 seconds
         /// ago does not.
         /// </summary>
         private bool TimeOuted()
         {
             if ((DateTime.Now.Subtract(_start)).TotalSeconds > _timeOut)
                 return true;
             return false;
         }

         private void StartReceiving()
         {
            
             _thr = new Thread(ReceivingProc);
             _stop = new AutoResetEvent(false);
             _thr.Start();
         }
        
         /// <summary>
         /// Does nothing when no receiving thread is alive; otherwise it signals, joins for one
         /// second and aborts as AbortUploading does.
         /// </summary>
         private void StopReceiving()
         {
             if (_thr == null || !_thr.IsAlive)
                 return;
             
             _stop.Set();
             _thr.Join(1000);
             if (_thr.IsAlive)
                 _thr.Abort();
           
             _thr = null;
         }

         /// <summary>
         /// Checks the stop event every 50 ms. While replies are expected it reads up to ETX
         /// (0x03); a read failure is reported as a '-' message, which zeroes the counter and
         /// leaves the inner loop.
         /// </summary>
         private void ReceivingProc()
         {
            
             Trace.WriteLine("ReceivingProc started!");
             StringBuilder resp = new StringBuilder();
             
             while (!_stop.WaitOne(50, false))
             {
                 while (ToReceive > 0)
                 {
                     try
                     {
                         if (_stop.WaitOne(0, false))
                             return;
                         string s = _port.ReadTo("\x03");
                         ProcessMessage(s, resp);
                     }
                     catch (Exception er)
                     {
                         OnMessageReceived("- " + er.Message);
                     }
                 }
             }

            Trace.WriteLine("ReceivingProc exiting!");
        }

         /// <summary>
         /// Appends each fragment to resp and raises the accumulated text only when the fragment
         /// itself ends with ETX.
         /// </summary>
         private void ProcessMessage(string s, StringBuilder resp)
         {
             resp.Append(s);
             if (s.EndsWith("\x3"))
                 OnMessageReceived(resp.ToString());
         }

         private string GetMessage(int msTimeOut)
         {
             return ReadTo("\x3", msTimeOut);
         }

         /// <summary>
         /// Sets the read timeout in milliseconds, which stays on the port for later reads, and
         /// returns the text before the delimiter, or an empty string on timeout.
         /// </summary>
         private string ReadTo(string endsWith, int msTimeOut)
         {
             try
             {
                 _port.ReadTimeout = msTimeOut;
                 return _port.ReadTo(endsWith);
             }
             catch (TimeoutException)
             {
                 return "";
             }
         }

		/// <summary>
		/// Reads one character within msTimeOut milliseconds and throws unless it is ACK (6); a
		/// timeout surfaces as the port's TimeoutException.
		/// </summary>
		private void GetAck(int msTimeOut)
		{
			_port.ReadTimeout=msTimeOut;
			int c=_port.ReadChar();
			if(c!=6)
			{
				string s=string.Format(Text.GetText("SerialConnection_NoAckReceived"),c.ToString());
				throw new Exception(s);
			}
		}
		
        /// <summary>
        /// Works like GetAck for any expected code; callers pass 2 (STX) to detect the loader.
        /// </summary>
        private void GetChar(int c, int msTimeOut)
        {
            _port.ReadTimeout =msTimeOut;
            if (_port.ReadChar() != c)
            {
                throw new Exception(Text.GetText("SerialConncetion_ReceivedFailed"));
            }
        }

        /// <summary>
        /// First resets the instrument with RES at up to three rates: the current one, then the
        /// other of 9600 and 38400, then 19200. The port is reopened around each change and the
        /// loop stops at the first answer; if all three fail, the failures are only logged.
        /// </summary>
        public string GetBootLoaderVersion()
        {
            Trace.WriteLine("GetBootLoaderVersion started!");
            if (!_port.IsOpen)
                _port.Open();

            for (int i = 0; i < 3; i++)
            {
                try
                {
                    switch (i)
                    {
                        case 1:
                            _port.Close();
                            if (_port.BaudRate == 38400)
                                _port.BaudRate = 9600;
                            else _port.BaudRate = 38400;
                            _port.Open();
                            break;
                        case 2:
                            _port.Close();
                            _port.BaudRate = 19200;
                            _port.Open();
                            break;
                    }
                }
                catch
                {

                }
                try
                {
                    Trace.WriteLine("Sending RES");
                    SendRES();
                    string stg = GetASTMResponse();
                    Trace.WriteLine("Response on RES: " + stg);
                }
                catch (TimeoutException te)
                {
                    Trace.WriteLine(String.Format(@"Sending RES Using Port {0} TimeOutError: {1}", _port.PortName, te.Message));
                    continue;
                }
                catch (Exception e)
                {
                    Trace.WriteLine(String.Format(@"Sending RES Using Port {0} Error: {1}", _port.PortName, e.Message));
                    continue;
                }
                break;
            }
            // The loader is then addressed at 9600: DOWNLOAD is sent up to 50 times with 100 ms
            // each for STX, and the rest of the reply is read to ETX within 200 ms and must
            // contain "_BOOT_V_".
            Trace.WriteLine(String.Format("Using Port {0} for GetBootLoaderVersion with RecBytesThreshold {1}", _port.PortName, _port.ReceivedBytesThreshold));
            _port.Close();
            Trace.WriteLine(String.Format("Port Closed: {0}", !_port.IsOpen));
            _port.BaudRate = 9600;
            Trace.WriteLine(String.Format("Setting BaudRate Closed: {0}", _port.BaudRate));
            _port.Open();
            Trace.WriteLine(String.Format("Port Opening: {0}", _port.IsOpen));
            string s = string.Empty;
            bool ok = false;
            for(int i = 0; i < 50; i++)
            {
                Trace.WriteLine("Sending DOWNLOAD");
                SendWithHS("DOWNLOAD");
            
                try
                {
                    Trace.WriteLine("Reading Char");
                    GetChar(2, 100);
                    ok = true;
                }
                catch (Exception err)
                {
                    Trace.WriteLine(string.Format("Download Error: {0}", err.Message));
                     continue;
                }
                  break;
            }

            if (!ok)
            {
                Trace.WriteLine(@"Download: ok not set, throwing an error");
                throw new Exception("Wrong response on DOWNLOAD");
            }

            s = GetMessage(200);
            Trace.WriteLine("DOWNLOAD response: " + s);
            if (s.Length == 0 || s.IndexOf("_BOOT_V_") == -1)
            {
                Trace.WriteLine(String.Format("Download wrong response: {0}", s));
                throw new Exception("Wrong response on DOWNLOAD (" + s + ")");
            }
            // After a 10-second pause the reply is returned, with the port still open at 9600.
            Thread.Sleep(10000);
            Trace.WriteLine("GetBootLoaderVersion exiting!");
            return s;
        }

        /// <summary>
        /// Any exception in the sequence ends the thread with a 100% report carrying the error,
        /// which also closes the port.
        /// </summary>
        private void FWUpdateProc()
         {
             
             Trace.WriteLine("FWUpdateProc started!");
             try
             {
                 if (!_port.IsOpen)
                     _port.Open();
                 // Send to instrument to get into firmware
                 if(sendRes)
                     LetFWMakeReset();
                 Trace.WriteLine(String.Format("Using Port {0} for FWUpdate with RecBytesThreshold {1}", _port.PortName, _port.ReceivedBytesThreshold));
                 // The loader is addressed at 9600 whatever rate the reset used; the rate changes
                 // on the open port.
                 _port.BaudRate = 9600;
                 Trace.WriteLine(String.Format("Setting BaudRate Closed: {0}", _port.BaudRate));
                 string s = string.Empty;
                 bool ok = false;
                 OnUpdateInProgress("Connecting to loader", 0, null);
                 OnTextSent("DOWNLOAD@" + _port.BaudRate.ToString());
                 // Sends up to 100 DOWNLOAD frames, giving each 50 ms for an STX, and stops at the
                 // first STX.
                 for (int i=0; i<100; i++)
               {
                 Trace.WriteLine("Sending DOWNLOAD");
                 SendWithHS("DOWNLOAD");
                 try
                 {
                   Trace.WriteLine("Reading Char");
                   GetChar(2, 50);
                   ok = true;
                   break;
                 }
                 catch (Exception err)
                 {
                   Trace.WriteLine(String.Format("Download Error: {0}",err.Message));
                 }
              }
             
                 if(!ok)
                 {
                     Trace.WriteLine(@"Download: ok not set, throwing an error");
                     throw new Exception(Text.GetText("SerialConnection_wrongorNoResponse"));
                 }

                 // receive message version
                 s = GetMessage(1000);
                 OnTextReceived(s);
                 Trace.WriteLine("DOWNLOAD response: " + s);
                 if (s.Length == 0 || s.IndexOf("_BOOT_V_") == -1)
                 {
                     Trace.WriteLine(String.Format("Download wrong response: {0}", s));
                     throw new Exception("Wrong response on DOWNLOAD (" + s + ")");
                 }

                 Thread.Sleep(500);

                 OnUpdateInProgress("Setting baud rate @" + _bdrate.ToString(), 0, null);

                 // The rate code goes to the loader as framed digits while still at 9600; example:
                 // _bdrate 38400 gives "2". The local port switches to _bdrate only after a pause,
                 // and PROGRAM is then sent at the new rate.
                 s = GetCommandCodeForBaudrate(_bdrate).ToString();
                 SendWithHS(s);
                 OnTextSent(s + "@" + _port.BaudRate.ToString());
                 Thread.Sleep(500);
                 _port.BaudRate =_bdrate;
                Thread.Sleep(500);
                 Trace.WriteLine("Sending PROGRAM");
                 OnUpdateInProgress("Selecting program", 0, null);
                 SendWithHS("PROGRAM");
                 OnTextSent("PROGRAM@" + _port.BaudRate.ToString());
                 GetAck(120000); // 2 mins
                 // ParseDNLFile reports 100% itself at the last line.
                 ParseDNLFile(dnlFile);
             }
            catch (Exception er)
            {
                Trace.WriteLine("FWUpdateProc exception SerialConnection: " + er.Message);
                OnUpdateInProgress("", 100, er);
            }
             Trace.WriteLine("FWUpdateProc exiting!");
         }
		
        /// <summary>
        /// Tries RES at the current rate, then the other of 9600 and 38400, then 19200, clearing
        /// both buffers before each try and stopping at the first answered reset. If all three
        /// fail, no exception is raised and the upload goes on.
        /// </summary>
        void LetFWMakeReset()
        {
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    switch (i)
                    {
                        case 1:
                            if (_port.BaudRate == 38400)
                                _port.BaudRate = 9600;
                            else _port.BaudRate = 38400;
                            break;
                        case 2:
                            _port.BaudRate = 19200;
                            break;
                    }
                    _port.DiscardOutBuffer();
                    _port.DiscardInBuffer();
                    
                }
                catch
                {

                }
                try
                {
                    OnUpdateInProgress("Sending RESET @" + _port.BaudRate.ToString(), 0, null);
                    Trace.WriteLine("Sending RES");
                    OnTextSent("RES@" + _port.BaudRate.ToString());
                    SendRES();
                    string stg = GetASTMResponse();
                    OnTextReceived(stg);
                    Trace.WriteLine("Response on RES: " + stg);
                }
                catch (TimeoutException te)
                {
                    Trace.WriteLine(String.Format(@"Sending RES Using Port {0} TimeOutError: {1}", _port.PortName, te.Message));
                    OnTextReceived(te.Message);
                    continue;
                }
                catch (Exception e)
                {
                    Trace.WriteLine(String.Format(@"Sending RES Using Port {0} Error: {1}", _port.PortName, e.Message));
                    OnTextReceived(e.Message);
                    continue;
                }
                break;
            }
        }
		
        /// <summary>
        /// Expects the instrument to open with ENQ, read with the timeout left by the last GetAck.
        /// It acknowledges, reads the record up to LF within 500 ms (empty on timeout),
        /// acknowledges again, and reads one more character without checking it.
        /// </summary>
        string GetASTMResponse()
        {
            int c = _port.ReadChar();
            if (c != 0x05) // ENQ
                throw new Exception("Wrong response on RES");
            _port.Write("\x0006"); //ACK
            //read until <cr><lf>
            string stg = ReadTo((char.ConvertFromUtf32(0x0a)), 500);
            _port.Write("\x0006"); // ACK
            c = _port.ReadChar(); // expect EOT
            return stg;
        }

        /// <summary>
        /// Sends ENQ, then one literal RES frame once the ACK arrives, waits for that frame's ACK
        /// and closes with EOT; each ACK must arrive within 500 ms or the call throws.
        /// </summary>
        void SendRES()
        {
            _port.Write("\x0005"); // ENQ
            GetAck(500);
            Thread.Sleep(30);
            _port.Write("\x0002" + "1RES" + "\x0003" + "1E" + "\r" + "\n");
            Thread.Sleep(30);
            GetAck(500);
            SendEOT();
        }

        /// <summary>
        /// Writes only EOT, so the port must already be open.
        /// </summary>
        public void CloseASTMSession()
        {
            SendEOT();
        }
        
        /// <summary>
        /// Opens at 9600, switches to each rate from 115200 down to 9600, writes ENQ and waits 200
        /// ms for any character, whose value is not checked. The first rate that gets a character
        /// receives an EOT and is stored in port.BaudRate. The returned string is empty in every
        /// case, so success shows only in the port object.
        /// </summary>
        public static string CheckForListener(ConnectablePort port)
        {
            SerialPort _port = new SerialPort(port.Name, 9600, Parity.Even, 7, StopBits.One);
            string resp = string.Empty;
            int[] _baudRates = { 115200, 57600, 38400, 19200, 9600 };

            for (int i = 0; i < _baudRates.Length; i++)
            {
                try
                {
                    _port.Open();
                    _port.BaudRate = _baudRates[i];
                    _port.ReadTimeout = 200;
                    _port.Write("\x0005");
                    int c = _port.ReadChar(); // wait for ack

                    _port.Write("\x0004"); // EOT

                    port.BaudRate = _baudRates[i];
                    break;
                }
                catch
                {
                    continue;
                }
                finally
                {
                    // The finally closes the port after every rate, including the one that
                    // answered, so each try reopens it.
                    _port.Close();
                }
            }

            return resp;
        }

        void SendEOT()
        {
            _port.Write("\x0004"); // EOT
        }

         /// <summary>
         /// Frames msg between STX (0x02) and ETX (0x03) with nothing else added.
         /// </summary>
         void SendWithHS(string msg)
         {
             _port.Write("\x0002" + msg + "\x0003");
         }

         /// <summary>
         /// Sends each line framed and needs its ACK within 500 ms; the stop event is checked
         /// before every line. Progress rises by one percent per block of one hundredth of the
         /// stream length. Example: 20000 bytes give blocks of 200. Under 100 bytes the block is 0
         /// and every line raises the percentage.
         /// </summary>
         void ParseDNLFile(Stream file)
        {
            Trace.WriteLine("#Parsing file started#");
             OnUpdateInProgress(Text.GetText("SerialConnection_DownloadtoInstrumentinProgress"), 0, null);
            
            int statblkSize = (int)file.Length / 100;
            // Disposing the reader also closes the uploaded stream.
            using(StreamReader sr= new StreamReader(file))
            {
                string line;
                int statPercent = 1;
                int readBytes = 0;
                while ((line = sr.ReadLine()) != null)
                {
                    if (_stop.WaitOne(0, false))
                        throw new Exception(Text.GetText("SerialConnection_FwUploadError"));

                    SendWithHS(line);
                    GetAck(500);
                    readBytes += line.Length;
                    // Line lengths leave out line ends, so the percentage falls behind the real
                    // file position. The final line always reports 100.
                    if (readBytes >= statblkSize)
                    {
                        OnUpdateInProgress("", statPercent++, null);
                        readBytes = 0;
                    }
                    if (sr.EndOfStream)
                        OnUpdateInProgress("", 100, null);
                }
            }
        }
         
         #endregion
        
         /// <summary>
         /// Maps 9600, 19200, 38400, 57600, 115200 and 230400 to 0 through 5; any other rate gives
         /// 2, the code for 38400. Example: 115200 gives 4.
         /// </summary>
         public static int GetCommandCodeForBaudrate(int baudRate)
        {
            switch (baudRate)
            {
                case 230400:
                    return 5;
                case 115200:
                    return 4;
                case 57600:
                    return 3;
                case 38400:
                    return 2;
                case 19200:
                    return 1;
                case 9600:
                    return 0;
            }
            return 2;
        }

         /// <summary>
         /// Both text hooks do nothing when no diagnostic sink was given.
         /// </summary>
         protected void OnTextSent(String text)
         {
             if (diag != null)
                 diag.OnTextSent(text);
         }

         protected void OnTextReceived(String text)
         {
             if (diag != null)
                 diag.OnTextReceived(text);
         }

     }
}

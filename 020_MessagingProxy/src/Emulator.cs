/*
 * Acts as a bridge between another process and an automation client. It creates a hidden
 * message-only window, parses each incoming WM_COPYDATA text of the form "COMMAND:parameters",
 * calls the matching client method, and replies with WM_COPYDATA to the window handle the sender
 * placed in dwData. Most commands block inside the window procedure, pumping the WPF dispatcher
 * until the client's CommandCompleted event clears m_commandPending or 30 seconds pass, while read
 * and workflow starts return at once and answer later. Client events update shared fields (the
 * status reply text, a pending error, queue IDs) that the window procedure and CommandCompleted
 * both read.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using SoftMaxPro.AutomationClient;

namespace MessagingProxy
{
    /// <summary>
    /// Owns the message window and the automation client; Dispose detaches the client events and
    /// destroys the window.
    /// </summary>
    public class Emulator : IDisposable
    {
        /// <summary>
        /// Mirrors the values the Win32 message filter can report back in CHANGEFILTERSTRUCT.info.
        /// </summary>
        public enum MessageFilterInfo : uint
        {
            None = 0,
            AlreadyAllowed = 1,
            AlreadyDisAllowed = 2,
            AllowedHigher = 3
        }

        /// <summary>
        /// Actions accepted by ChangeWindowMessageFilterEx; only Allow is used here.
        /// </summary>
        public enum ChangeWindowMessageFilterExAction : uint
        {
           Reset = 0,
           Allow = 1,
           DisAllow = 2
        }

        /// <summary>
        /// Bit flags for SendMessageTimeout; SendResult ORs two of them together depending on
        /// mIsStop.
        /// </summary>
        public enum SendMessageTimeoutFlags : uint
        {
            SMTO_NORMAL = 0,
            SMTO_BLOCK = 1,
            SMTO_ABORTIFHUNG = 2,
            SMTO_NOTIMEOUTIFNOTHUNG = 0x8,
        }

        /// <summary>
        /// Sequential layout so the native call sees size followed by info; size must be filled in
        /// before the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CHANGEFILTERSTRUCT
        {
            public uint size;
            public MessageFilterInfo info;
        }

        /// <summary>
        /// Layout used to read an incoming WM_COPYDATA payload, with lpData marshaled straight into
        /// a managed ANSI string.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        /// <summary>
        /// Layout used for outgoing replies, where lpData is a raw pointer to an ANSI buffer that
        /// SendResult allocates and frees itself.
        /// </summary>
        public struct SENDCOPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        /// <summary>
        /// Created with the instance, but only usable after Initialize succeeds in
        /// InitializeAutomationClient.
        /// </summary>
        private SMPAutomationClient mAutomationClient = new SMPAutomationClient();
        /// <summary>
        /// Reply text for RETURNSTATUS, switched between Idle and Busy by the client events and by
        /// commands that start long operations.
        /// </summary>
        private string mStatusString = "ReturnStatus:\t\r\rState:\tIdle\r";

        /// <summary>
        /// Held as a field so the window procedure delegate stays referenced for as long as this
        /// object lives, since native code only keeps a function pointer to it.
        /// </summary>
        private WNDCLASS mWNDCLASS;
        private delegate IntPtr WndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
        const int WS_CAPTION = 0x00C00000;
        const int WS_SYSMENU = 0x00080000;

        /// <summary>
        /// Last received WM_COPYDATA payload; its dwData is reused by SendResult as the handle of
        /// the window to reply to.
        /// </summary>
        private COPYDATASTRUCT mCopyData;
        private const int WM_COPYDATA = 0x4A;
        /// <summary>
        /// Well-known parent value that makes CreateWindowExW build a message-only window, which
        /// gets sent messages but no broadcasts.
        /// </summary>
        private const int HWND_MESSAGE = -3;
        /// <summary>
        /// System-wide ID from RegisterWindowMessage; senders pass it in wParam, and CustomWndProc
        /// ignores WM_COPYDATA carrying any other wParam.
        /// </summary>
        static uint sMsgID;

        /// <summary>
        /// Win32 error code for a class name that is already registered, which is tolerated so a
        /// second instance in the process can still create its window.
        /// </summary>
        private const int ERROR_CLASS_ALREADY_EXISTS = 1410;

        [DllImport("user32.dll", SetLastError = true)]
        static extern ushort RegisterClassW([In] ref WNDCLASS lpWndClass);

        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr CreateWindowExW(
           UInt32 dwExStyle,
           [MarshalAs(UnmanagedType.LPWStr)] string lpClassName,
           [MarshalAs(UnmanagedType.LPWStr)] string lpWindowName,
           UInt32 dwStyle,
           Int32 x,
           Int32 y,
           Int32 nWidth,
           Int32 nHeight,
           IntPtr hWndParent,
           IntPtr hMenu,
           IntPtr hInstance,
           IntPtr lpParam);

        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr DefWindowProcW(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool DestroyWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessageTimeout(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam, SendMessageTimeoutFlags fuFlags, uint uTimeout, out IntPtr lpdwResult);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern uint RegisterWindowMessage(string lpString);
        [DllImport("user32.dll")]
        public static extern bool ChangeWindowMessageFilterEx(IntPtr hWnd, uint msg, ChangeWindowMessageFilterExAction action, ref CHANGEFILTERSTRUCT changeInfo);
        /// <summary>
        /// Result of the client's Initialize; it gates both event handling in CustomWndProc and
        /// startup of the application.
        /// </summary>
        private bool mAutomationClientInitialized = false;
        /// <summary>
        /// Set while a blocking command waits; CommandCompleted clears it, which ends the wait loop
        /// in SynchronousCommandResult.
        /// </summary>
        private bool m_commandPending = false;
        /// <summary>
        /// Queue ID of the last completed command; -1 lets SynchronousCommandResult(fn) skip
        /// waiting when completion already arrived during fn.
        /// </summary>
        private int m_commandQueueId = 0;
        /// <summary>
        /// True only while handling STOP, so the reply is sent with abort-if-hung flags instead of
        /// waiting without a timeout.
        /// </summary>
        private bool mIsStop = false;
        /// <summary>
        /// Queue ID of the current read or workflow, so its later completion is answered with
        /// "OKRead" instead of "OK".
        /// </summary>
        private int m_readID = -1;
        private int m_numberOfPlateSectionsID = -1;
        /// <summary>
        /// Holds 62 only between a SELECTDOCUMENT request and its completion, marking that the
        /// completion's string result must be sent back.
        /// </summary>
        private int m_SelectDocumentId = -1;
        /// <summary>
        /// Error text waiting to be reported; CommandCompleted sends it in place of the normal
        /// reply and then clears it.
        /// </summary>
        private string mError = string.Empty;

        /// <summary>
        /// Default start: after a successful client initialization it also launches the external
        /// executable.
        /// </summary>
        public Emulator()
        {
            InitializeAutomationClient();
            if(AutomationInitialized())
            {
                StartStakMax();
            }
        }

        /// <summary>
        /// Used when the first command-line argument is "AutomationMode"; it sets up the window and
        /// client but launches nothing.
        /// </summary>
        public Emulator(bool startAutomationMode)
        {
            InitializeAutomationClient();
        }

        /// <summary>
        /// Order matters: the window and message ID exist before the client is initialized, so
        /// handlers attached afterwards can reply through them.
        /// </summary>
        private void InitializeAutomationClient()
        {
            mWNDCLASS = new WNDCLASS();
            mWNDCLASS.lpszClassName = "SOFTMaxPROMainWnd";
            mWNDCLASS.lpfnWndProc = CustomWndProc;
            // A zero result with any error other than ERROR_CLASS_ALREADY_EXISTS aborts
            // construction with an exception.
            ushort res = RegisterClassW(ref mWNDCLASS);
            int rr = Marshal.GetLastWin32Error();
            if (res == 0 && rr != ERROR_CLASS_ALREADY_EXISTS)
            {
                throw new System.Exception("Could not register window class");
            }
            m_hwnd = CreateWindowExW(0, "SOFTMaxPROMainWnd", "SOFTmax Pro", 0, 0, 0, 0, 0, (IntPtr)HWND_MESSAGE, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            // Calling RegisterWindowMessage with the same string returns the same ID in every
            // process, which is how sender and receiver agree on wParam.
            sMsgID = RegisterWindowMessage("SOFTMaxPROMsg");

            CHANGEFILTERSTRUCT filter = new CHANGEFILTERSTRUCT();
            filter.size = (uint)Marshal.SizeOf(filter);
            filter.info = MessageFilterInfo.None;
            // Lets WM_COPYDATA through User Interface Privilege Isolation, so a sender at a lower
            // integrity level can still reach this window.
            ChangeWindowMessageFilterEx(m_hwnd, WM_COPYDATA, ChangeWindowMessageFilterExAction.Allow, ref filter);

            // Handlers are attached only on success, so with a failed client no completion or
            // status event ever reaches this object.
            mAutomationClientInitialized = mAutomationClient.Initialize(TimeSpan.MaxValue);
            if (mAutomationClientInitialized)
            {
                mAutomationClient.CommandCompleted += new EventHandler<SMPAutomationClient.CommandStatusEventArg>(CommandCompleted);
                mAutomationClient.InstrumentStatusChanged += new EventHandler<SMPAutomationClient.InstrumentStatusEventArgs>(InstrumentStatus);
                mAutomationClient.ErrorReport += new EventHandler<SMPAutomationClient.ErrorEventArgs>(ErrorHandler);
            }
        }

        public bool AutomationInitialized()
        {
            return mAutomationClientInitialized;
        }

        /// <summary>
        /// Failures to start are logged and swallowed, so startup continues whether or not the
        /// executable ran.
        /// </summary>
        private void StartStakMax()
        {
            try
            {
                System.Diagnostics.Process.Start("StakMax.exe");
            }
            catch (System.ComponentModel.Win32Exception exception)
            {
                GALRARIX.ExceptionLogging.ExceptionLogger.LogException(exception);
            }
            catch(System.ObjectDisposedException exception)
            {
                GALRARIX.ExceptionLogging.ExceptionLogger.LogException(exception);
            }
            catch (System.IO.FileNotFoundException)
            {
                // The logger may be null, in which case the missing file is not reported at all.
                if(GALRARIX.CommonComponents.Logging.LoggerFactory.Logger != null)
                {
                    GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Error("StakMax.exe not found");
                } 
            }
        }

        /// <summary>
        /// Sends the reply for a finished command and then releases the blocking wait. A pending
        /// error wins over everything else; otherwise a match on m_readID sends "OKRead", a match
        /// on the plate-section query sends its string result, and any other ID sends "OK".
        /// </summary>
        private void CommandCompleted(object sender, SMPAutomationClient.CommandStatusEventArg e)
        {
            if (e.QueueID != -1)
            {
                if(!string.IsNullOrEmpty(mError))
                {
                    SendResult(mError);
                    mError = "";
                }
                else if (e.QueueID == m_readID)
                {
                    SendResult("OKRead");
                }
                else if (e.QueueID == m_numberOfPlateSectionsID)
                {
                    SendResult(e.StringResult);
                }
                else
                {
                    SendResult("OK");
                }
            }
            else
            {
                // Completions with queue ID -1 reply with the string result only for a pending
                // SELECTDOCUMENT, then reset the marker.
                if(m_SelectDocumentId == 62)
                {
                    SendResult(e.StringResult);
                    m_SelectDocumentId = -1;
                }
                else
                {
                    SendResult("OK");
                }
            }
            // Cleared after the reply is sent, so the waiting window procedure returns only once
            // the sender has the answer.
            m_commandPending = false;
            m_commandQueueId = e.QueueID;
        }

        /// <summary>
        /// Any status text containing "Idle" maps to Idle; every other status, including an empty
        /// one, maps to Busy.
        /// </summary>
        private void InstrumentStatus(object sender, SMPAutomationClient.InstrumentStatusEventArgs e)
        {
            if (e.Status.Contains("Idle"))
            {
                mStatusString = "ReturnStatus:\t\r\rState:\tIdle\r";
            }
            else
            {
                mStatusString = "ReturnStatus:\t\r\rState:\tBusy\r";
            }
        }

        /// <summary>
        /// Two exact error texts only adjust the reported state; any other non-empty error is
        /// stored as "Error" for the next completion reply.
        /// </summary>
        private void ErrorHandler(object sender, SMPAutomationClient.ErrorEventArgs e)
        {
            if (e.Error == "Reader offline - unable to perform read.")
            {
                mStatusString = "ReturnStatus:\t\r\rState:\tIdle\r";
            }
            else if (e.Error == "Reader not in idle state - unable to perform  read.")
            {
                mStatusString = "ReturnStatus:\t\r\rState:\tBusy\r";
            }
            else if(!string.IsNullOrEmpty(e.Error))
            {
                mError = "Error";
            }
        }

        /// <summary>
        /// Empty results send nothing, which is what happens for RETURNSTATUS after another command
        /// has cleared mStatusString.
        /// </summary>
        private void SendResult(string result)
        {
            if (result.Length > 0)
            {
                //Marshal data from a managed object to an unmanaged block of memory
                IntPtr ptrCopyData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SENDCOPYDATASTRUCT)));
                //Call SendMessage Synchronously.  This will block until the data is sent and handled.
                SENDCOPYDATASTRUCT message = new SENDCOPYDATASTRUCT();
                message.dwData = IntPtr.Zero;
                // The extra byte covers the terminating null that StringToHGlobalAnsi writes; for
                // "OK" cbData is 3.
                message.cbData = System.Text.Encoding.Default.GetByteCount(result) + 1;
                message.lpData = Marshal.StringToHGlobalAnsi(result);
                Marshal.StructureToPtr(message, ptrCopyData, false);

                IntPtr result2;
                // Blocks until the receiver handles the message. During STOP it gives up after
                // 5000 ms or when the target is hung; otherwise it waits without a time limit
                // unless the target is hung.
                SendMessageTimeout(mCopyData.dwData, WM_COPYDATA, (IntPtr)sMsgID, ptrCopyData, mIsStop ? 
                    SendMessageTimeoutFlags.SMTO_BLOCK | SendMessageTimeoutFlags.SMTO_ABORTIFHUNG :
                    SendMessageTimeoutFlags.SMTO_NOTIMEOUTIFNOTHUNG | SendMessageTimeoutFlags.SMTO_BLOCK, 5000, out result2);

                // Both buffers are freed only after the synchronous send returns, because the
                // receiver reads them during the call.
                Marshal.FreeHGlobal(message.lpData);
                Marshal.FreeHGlobal(ptrCopyData);
            }
        }

        /// <summary>
        /// Splits at the first colon only. "OPENDOCUMENT:C:\a.sda" gives command "OPENDOCUMENT" and
        /// parameters "C:\a.sda"; "VERSION" or "NEWNOTES:" leave parameters unchanged.
        /// </summary>
        private void ParseMessage(string message, ref string command, ref string parameters)
        {
            int pos = message.IndexOf(':');
            if (pos < 0)
            {
                command = message;
            }
            else
            {
                command = message.Substring(0, pos);
                if(message.Length > (pos+1))
                {
                    parameters = message.Substring(pos + 1);
                }
            }
        }

        private static readonly DispatcherOperationCallback exitCallback = new
                          DispatcherOperationCallback(Emulator.ExitFrame);

        /// <summary>
        /// Ends the nested frame pushed by DoEvents once the dispatcher reaches this
        /// background-priority callback.
        /// </summary>
        private static object ExitFrame(object f)
        {
            ((DispatcherFrame)f).Continue = false;
            return null;
        }

        // sleep while pumping COM messages and WPF messages
        public static void DoEvents()
        {
            // The exit callback is queued at Background priority, so all pending higher-priority
            // work (input, rendering, COM calls) runs before the frame ends.
            DispatcherFrame frame = new DispatcherFrame();
            DispatcherOperation exitOperation = Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, exitCallback, frame);
            Dispatcher.PushFrame(frame);
            // If the frame ended some other way, the queued exit is aborted so it cannot end a
            // later frame.
            if (exitOperation.Status != DispatcherOperationStatus.Completed)
            {
                exitOperation.Abort();
            }
        }

        public delegate void SendCommandDelegate();

        /// <summary>
        /// Marks the command as pending before calling fn, so a completion event raised during fn
        /// is not overwritten. If that completion arrived with queue ID -1, it returns at once;
        /// otherwise it waits.
        /// </summary>
        private IntPtr SynchronousCommandResult(SendCommandDelegate fn)
        {
            m_commandPending = true;
            m_commandQueueId = 0;
            fn();
            IntPtr err;
            if (!m_commandPending && m_commandQueueId == -1)
            {
                err = (IntPtr)1;
            }
            else
            {
                err = SynchronousCommandResult();
            }
            return err;
        }

        /// <summary>
        /// Pumps messages until CommandCompleted clears the flag or 30000 ms pass, and returns 1 in
        /// both cases.
        /// </summary>
        private IntPtr SynchronousCommandResult()
        {
            m_commandPending = true;
            Stopwatch watch = new Stopwatch();
            watch.Start();
            while (m_commandPending && watch.ElapsedMilliseconds < 30000)
            {
                DoEvents();
            }
            watch.Stop();
            return (IntPtr)1;
        }

        /// <summary>
        /// Handles only WM_COPYDATA carrying the registered ID, and only once the client is
        /// initialized; everything else, and any command that breaks out of the switch, goes to
        /// DefWindowProcW.
        /// </summary>
        private IntPtr CustomWndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg == WM_COPYDATA && (int)wParam == (int)sMsgID && mAutomationClientInitialized)
            {
                // Reset for every message so only the STOP path changes how the reply is sent.
                mIsStop = false;
                //Marshal data from an unmanaged block of memory to a managed object
                mCopyData = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
               
                // mCopyData.lpData has the message
                string command;
                string parameters = string.Empty;
                command = string.Empty;
                ParseMessage(mCopyData.lpData, ref command, ref parameters);

                // Any command except RETURNSTATUS clears the status text, so later RETURNSTATUS
                // requests send nothing until an event or a read sets it again.
                if (command.ToUpper() != "RETURNSTATUS")
                {
                    mStatusString = "";
                }

                // Matching is case-insensitive because the command is upper-cased; returning 1
                // tells the sender the message was handled.
                switch (command.ToUpper())
                {
                    case "VERSION":
                        SendResult("7.x");
                        return (IntPtr)1;
                    case "RETURNSTATUS":
                        SendResult(mStatusString);
                        return (IntPtr)1;
                    case "GETAUTOSAVESTATE":
                        SendResult("1");
                        return (IntPtr)1;
                    case "OPENDRAWER":
                        // With fewer than four space-separated tokens the plain overload is used;
                        // otherwise tokens 1 to 3 are parsed and token 0 is skipped, so "x 1 2
                        // true" passes 1, 2 and true.
                        string[] strOpenDrawerParameters = parameters != null ? parameters.Split(new char[] {' '}) : new string[0];
                        if(strOpenDrawerParameters.Length < 4)
                        {
                            mAutomationClient.OpenDrawer();
                        }
                        else
                        {
                            int openDrawerArg1;
                            int openDrawerArg2;
                            bool openDrawerArg3;
                            if (!int.TryParse(strOpenDrawerParameters[1], out openDrawerArg1) ||
                                !int.TryParse(strOpenDrawerParameters[2], out openDrawerArg2) ||
                                !bool.TryParse(strOpenDrawerParameters[3], out openDrawerArg3))
                            {
                                break;
                            }
                            mAutomationClient.OpenDrawer(openDrawerArg1, openDrawerArg2, openDrawerArg3);
                        }
                        return SynchronousCommandResult();
                    case "CLOSEDRAWER":
                        mAutomationClient.CloseDrawer();
                        return SynchronousCommandResult();
                    case "NEWEXPERIMENT":
                        mAutomationClient.NewExperiment();
                        return SynchronousCommandResult();
                    case "NEWPLATE":
                        mAutomationClient.NewPlate();
                        return SynchronousCommandResult();
                    case "NEWNOTES":
                        mAutomationClient.NewNotes(parameters);
                        return SynchronousCommandResult();
                    case "SELECTNEXTPLATESECTION":
                        mAutomationClient.SelectNextPlateSection();
                        return SynchronousCommandResult();
                    // Returns without waiting; the status shows Busy and the later completion
                    // matching m_readID replies "OKRead".
                    case "READ":
                        mStatusString = "ReturnStatus:\t\r\rState:\tBusy\r";
                        m_readID = mAutomationClient.StartRead();
                        return (IntPtr)1;
                    case "APPEND":
                        mStatusString = "ReturnStatus:\t\r\rState:\tBusy\r";
                        m_readID = mAutomationClient.AppendRead();
                        return (IntPtr)1;  
                    // Sets mIsStop before the call so the reply raised for this command uses the
                    // abort-if-hung send flags.
                    case "STOP":
                        mIsStop = true;
                        return SynchronousCommandResult(() => mAutomationClient.StopRead());
                    case "INTERRUPT":
                        return SynchronousCommandResult(() => mAutomationClient.InterruptRead());
                    case "CLOSE":
                        mAutomationClient.CloseDocument();
                        return SynchronousCommandResult();
                    case "CLOSEALL":
                        mAutomationClient.CloseAllDocuments();
                        return SynchronousCommandResult();
                    case "NEW":
                        mAutomationClient.NewDocument();
                        return SynchronousCommandResult();
                    case "GETNUMPLATESECTIONS":
                        // Stores the queue ID so CommandCompleted sends the client's string result
                        // instead of "OK".
                        m_numberOfPlateSectionsID = mAutomationClient.GetNumberPlateSections();
                        return SynchronousCommandResult();
                    case "QUIT":
                        mAutomationClient.Quit();
                        return SynchronousCommandResult();
                    case "OPENASSAY":
                    case "OPENDOCUMENT":
                        mAutomationClient.OpenFile(parameters);
                        return SynchronousCommandResult();	
                    case "IMPORTTEMPLATE":
                        mAutomationClient.ImportPlateTemplate(parameters);
                        return SynchronousCommandResult();
                    case "EXPORTAS":
                        {
                           // With the "-a:" marker the file name is the text after it, and the
                           // marker's presence is passed as the last argument; "-a:out.xml" gives
                           // "out.xml", the XML format and true.
                           int argIdx = parameters.IndexOf("-a:");
                           string fileName = argIdx >= 0 ? parameters.Substring(argIdx + 3) : parameters;
                           SMPAutomationClient.ExportAsFormat xml = parameters.ToUpper().EndsWith(".XML") ?
                                               SMPAutomationClient.ExportAsFormat.XML :
                                               SMPAutomationClient.ExportAsFormat.COLUMNS;
                           mAutomationClient.ExportSectionAs(fileName, xml, argIdx >= 0);
                        }
                        return SynchronousCommandResult();
                    case "SAVEAS":
                        mAutomationClient.SaveAs(parameters);
                        return SynchronousCommandResult();
                    case "SELECTSECTNUM":
                        // A non-numeric section number breaks out of the switch, so no client call
                        // is made and DefWindowProcW handles the message.
                        int sectionNumber;
                        if (!int.TryParse(parameters, out sectionNumber))
                        {
                            break;
                        }
                        mAutomationClient.SelectSection(sectionNumber);
                        return SynchronousCommandResult();
                    case "SELECTSECT":
                        mAutomationClient.SelectSection(parameters);
                        return SynchronousCommandResult();
                    case "NAMECURSECTION":
                        mAutomationClient.SetTitleOfNextDataSection(parameters);
                        return SynchronousCommandResult();
                    case "APPENDCURSECTIONTITLE":
                        mAutomationClient.AppendTitle(parameters);
                        return SynchronousCommandResult();
                    case "APPENDCURPLATETITLE":
                        mAutomationClient.AppendTitleOfNextDataSection(parameters);
                        return SynchronousCommandResult();
                    case "SHAKE":
                        mAutomationClient.SetShake(parameters.ToUpper() == "ON");
                        return SynchronousCommandResult();
                    case "TRAYLOCK":
                        mAutomationClient.SetTrayLock(parameters.ToUpper() == "ON");
                        return SynchronousCommandResult();
                    case "SETTEMP":
                        double temperature;
                        if (!Double.TryParse(parameters, out temperature))
                        {
                            break;
                        }
                        mAutomationClient.SetTemperature(temperature);
                        return SynchronousCommandResult();
                    case "SETFOLDERAS":
                        mAutomationClient.SetProtocolFolder(parameters);
                        return SynchronousCommandResult();
                    case "SUSPENDCALCULATION":
                        mAutomationClient.SuspendCalculation();
                        return SynchronousCommandResult();
                    case "SELECTDOCUMENT":
                        // The first token must parse as a bool; the second and third default to
                        // true when absent, so "True False" passes true, false and true.
                        string[] selectDocumentParam = parameters != null ? parameters.Split(new char[]{ ' ' }) : new string[] { "True","True","True" };
                        bool selectDocumentArg1;
                        bool selectDocumentArg2 = true;
                        bool selectDocumentArg3 = true;
                        if (!bool.TryParse(selectDocumentParam[0], out selectDocumentArg1) ||
                            (selectDocumentParam.Length > 1 && !bool.TryParse(selectDocumentParam[1], out selectDocumentArg2)) ||
                            (selectDocumentParam.Length > 2 && !bool.TryParse(selectDocumentParam[2], out selectDocumentArg3)))
                        {
                            break;
                        }
                        // Set only after parsing succeeds, so a failed parse leaves the earlier
                        // marker value in place.
                        m_SelectDocumentId = 62;
                        return SynchronousCommandResult(() => mAutomationClient.SelectDocument(selectDocumentArg1,
                                                                                               selectDocumentArg2,
                                                                                               selectDocumentArg3));
                    case "RESUMECALCULATION":
                        mAutomationClient.ResumeCalculation();
                        return SynchronousCommandResult();
                    case "LOGON":
                        // Parameters are read as user:password:domain, and missing parts stay
                        // empty; "bob:pw" gives an empty domain.
                        string[] Logonparts = parameters.Split(new char[] {':' });
                        string user = "";
                        string password = "";
                        string domain = "";
                        if(Logonparts.Length > 0) { user = Logonparts[0]; }
                        if(Logonparts.Length > 1) { password = Logonparts[1]; }
                        if (Logonparts.Length > 2) { domain = Logonparts[2]; }
                        mAutomationClient.Logon(user, password, domain);
                        return SynchronousCommandResult();
                    case "LOGOFF":
                        mAutomationClient.Logoff();
                        return SynchronousCommandResult();
                    case "SETUSERNAME":
                        mAutomationClient.SetUserName(parameters);
                        return SynchronousCommandResult();
                    // Like READ, this returns at once and its completion is matched through
                    // m_readID.
                    case "STARTWORKFLOW":
                        mStatusString = "ReturnStatus:\t\r\rState:\tBusy\r";
                        m_readID = mAutomationClient.StartWorkflow();
                        return (IntPtr)1;
                    case "CANCELWORKFLOW":
                        return SynchronousCommandResult(() => mAutomationClient.CancelWorkflow());
                    case "PAUSEWORKFLOW":
                        return SynchronousCommandResult(() => mAutomationClient.PauseWorkflow());
                    case "RESUMEWORKFLOW":
                        mStatusString = "ReturnStatus:\t\r\rState:\tBusy\r";
                        m_readID = mAutomationClient.ResumeWorkflow();
                        return (IntPtr)1;
                }
            }
            return DefWindowProcW(hWnd, msg, wParam, lParam);
        }

        /// <summary>
        /// Field order and Unicode marshaling must follow the native window class layout that
        /// RegisterClassW reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WNDCLASS
        {
            public uint style;
            public WndProc lpfnWndProc;
            public int cbClsExtra;
            public int cbWndExtra;
            public IntPtr hInstance;
            public IntPtr hIcon;
            public IntPtr hCursor;
            public IntPtr hbrBackground;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpszMenuName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpszClassName;
        }

        private bool m_disposed = false;
        private IntPtr m_hwnd = IntPtr.Zero;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Event handlers are removed only on an explicit Dispose; the window is destroyed in
        /// either case, and only once, because the handle is zeroed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    // A new delegate instance still removes the handler, since delegates compare
                    // equal by target and method.
                    mAutomationClient.CommandCompleted -= new EventHandler<SMPAutomationClient.CommandStatusEventArg>(CommandCompleted);
                    mAutomationClient.InstrumentStatusChanged -= new EventHandler<SMPAutomationClient.InstrumentStatusEventArgs>(InstrumentStatus);
                    mAutomationClient.ErrorReport -= new EventHandler<SMPAutomationClient.ErrorEventArgs>(ErrorHandler);
                }
                if (m_hwnd != IntPtr.Zero) { DestroyWindow(m_hwnd); m_hwnd = IntPtr.Zero; }
                m_disposed = true;
            }
        }
    }
}

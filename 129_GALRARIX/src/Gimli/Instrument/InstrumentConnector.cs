/*
 * Connects to an instrument through an Apex.Remoting comm server and turns its text messages into
 * events. Generate rejects a null server; the constructor then joins it, refreshes the device list
 * and takes control of each offline device whose type contains a recognition string. Incoming text
 * arrives in OnMessageReceived. "FP slide filter" raises FilterPos, "SP slide" raises SlidePos,
 * any other six-part message raises Pos, and the shutdown request raises ShutdownRequested.
 * Outgoing commands go through SendCommand with this connector's attendee ID. SendToInstrument
 * clears IsResultReady, and the connector's own Pos handler sets it again, so a caller can poll it
 * after sending.
 */
namespace Gimli.Instrument
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using Apex.Remoting;

    /// <summary>
    ///     Responsible for handling communication with instrument.
    /// </summary>
    public class InstrumentConnector : CommClientSink, IInstrumentConnector
    {
        /// <summary>
        /// Picks which message TestEvent builds.
        /// </summary>
        public enum PosEvent
        {
            Filter = 0,
            Slide,
        }

        #region private consts

        /// <summary>
        /// Message from the instrument that raises ShutdownRequested.
        /// </summary>
        private const string ShutdownReq = "POWER_OFF_REQ";
        /// <summary>
        /// Command sent by Shutdown.
        /// </summary>
        private const string ShutdownCmd = "POWEROFF";
        /// <summary>
        /// Sent by Acknowledge to move the instrument to the next tag position.
        /// </summary>
        private const string GoToNextTagPosCmd = "+";

        /// <summary>
        /// First word of a filter-position message, followed by slide and filter.
        /// </summary>
        private const string OnFilterPosNot = "FP";
        /// <summary>
        /// First word of a slide-position message, followed by slide.
        /// </summary>
        private const string OnSlidePosNot  = "SP";

        #endregion

        #region static variables

        /// <summary>
        /// Static, so all connectors in the process share one refresh throttle; it starts at
        /// DateTime.MinValue, so the first refresh always runs.
        /// </summary>
        private static DateTime _lastRefreshTime;
        private const int       RefreshTimeMinumInterval = 20;   // in seconds

        #endregion

        #region non private consts

        /// <summary>
        /// Matched as substrings of the lower-cased device type.
        /// </summary>
        protected const string RecognitionString1 = "jx";    // for JT-200
        protected const string RecognitionString2 = "id5";   // for JT-300

        #endregion

        #region protected variables

        protected object Reader;

        #endregion

        #region private variables

        private readonly ICommServer mCommServer;

        #endregion

        /// <summary>
        /// The null check here lets the constructor and the server calls use mCommServer directly.
        /// </summary>
        public static IInstrumentConnector Generate(ICommServer commServer)
        {
            if (commServer == null)
            {
                throw new ArgumentNullException();
            }
            
            return new InstrumentConnector(commServer);
        }

        public bool IsIdle { get; set; } = true;
        
        #region Constructor

        // Initializes new instance of the instrument connector.
        protected InstrumentConnector(ICommServer commServer) : base(false)
        {
            mCommServer = commServer;
            // Stays false unless EstablishConnection takes control of a matching device.
            Connected = false;

            // Subscribed before connecting, so every later Pos raise also sets IsResultReady.
            Pos += PosEventHandler;

            // Failures while connecting are traced, not thrown, so callers must check Connected
            // after construction.
            EstablishConnection();
        }

        #endregion

        public void SendToInstrument(string command, int resp, int timeout)
        {
            // Cleared before sending, so only a Pos message that arrives afterwards marks the
            // result as ready.
            IsResultReady = false;
            mCommServer?.SendCommand(AttendeeID, command, resp, timeout);
        }

        public bool Connected { get; private set; }



        public bool IsResultReady { get; set; }

        /// <summary>
        /// Each read builds a new connection from the Client.exe.config in the templates folder;
        /// the out flag is discarded.
        /// </summary>
        public static ICommServer DefaultCommServerConnection
        {
            get
            {
                bool   th;
                string cfgFile = GetMultimodePath() + @"templates\Client.exe.config";
                return ServerConfig.ConfigureAndConnectToServer(cfgFile, out th);
            }
        }

        protected void ServerJoin()
        {
            mCommServer.Join(AttendeeID, this);
        }

        protected void ServerRefresh()
        {
            // For example, a refresh 12 seconds after the last one is skipped, while one 25
            // seconds after it runs and moves the timestamp.
            if ((DateTime.Now - _lastRefreshTime).TotalSeconds > RefreshTimeMinumInterval)
            {
                Trace.WriteLine("###############CommServer refresh");
                mCommServer.Refresh(DeviceListTypes.Connected | DeviceListTypes.Disconnected);
                _lastRefreshTime = DateTime.Now;
            }
        }
        
        protected void ServerExit()
        {
            mCommServer.Exit(AttendeeID);
        }
        

        /// <summary>
        /// Establish connection to instrument: Join, Refresh, GainControl.
        /// </summary>
        private void EstablishConnection()
        {
            try
            {
                ServerJoin();
                ServerRefresh();
                
                foreach (ICommDevice dev in mCommServer.Devices)
                {
                    // Lower-cased so the type is matched against the lower-case recognition
                    // strings whatever its case.
                    string model = dev.Type.ToLower();
                    Trace.WriteLine($@"Instrument {model} on {dev.Port} with Serial#: {dev.SerialNr} is {dev.State.ToString()}");

                    if (model.Contains(RecognitionString1) ||
                        model.Contains(RecognitionString2))
                    {
                        // Only offline devices are taken over; a matching device in any other
                        // state is left alone and does not set Connected.
                        if (dev.State == DeviceStates.Offline)
                        {
                            mCommServer.GainControl(AttendeeID, dev, DeviceStates.Offline);
                            Connected = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from a single device, ends the loop over the
                // remaining devices.
                Trace.WriteLine("DeviceDetector::IsConnected: " + e.Message);
            }
        }

        

        public void ReleaseDevice()
        {
            try
            {
                // Connected is cleared only if ReleaseControl returns; a RemotingException leaves
                // it unchanged, and other exceptions propagate.
                mCommServer.ReleaseControl(AttendeeID, true);
                Connected = false;
            }
            catch (System.Runtime.Remoting.RemotingException e)
            {
                Trace.WriteLine("ReleaseControl: " + e.Message);
            }
        }

        public void Shutdown()
        {
            try
            {
                // Passes 1 in the response slot and 5 in the timeout slot, as SendToInstrument
                // names them; only RemotingException is caught.
                mCommServer.SendCommand(AttendeeID, ShutdownCmd, 1, 5);
            }
            catch (System.Runtime.Remoting.RemotingException e)
            {
                Trace.WriteLine("Shutdown failed: " + e.Message);
            }
        }

        #region Shutdown Request

        public event EventHandler        ShutdownRequested;

        protected void OnShutdownRequested()
        {
            ShutdownRequested?.Invoke(this, new EventArgs());
        }
        #endregion

        /// <summary>
        /// Signals the instrument to proceed to next tag.
        /// </summary>
        public void Acknowledge()
        {
            try
            {
                // Passes 0 in the response slot; every exception is traced and swallowed, so the
                // caller gets no sign of failure.
                mCommServer.SendCommand(AttendeeID, GoToNextTagPosCmd, 0, 5);
            }
            catch (Exception e)
            {
                Trace.WriteLine($@"Acknowledging filter/slide tag reading: {e.Message}");
            }
        }

        /// <summary>
        /// Board position change with tag events.
        /// </summary>
        public event EventHandler<FilterTagEventArgs> FilterPos;
        public event EventHandler<SlideTagEventArgs>  SlidePos;

        public event EventHandler<PosEventArgs> Pos;

        #region On board pos change with tag

        /// <summary>
        /// Handlers run asynchronously on the thread pool through BeginInvoke. BeginInvoke throws
        /// if more than one handler is subscribed, so FilterPos and SlidePos support a single
        /// subscriber; Pos begins each of its handlers separately.
        /// </summary>
        public void OnFilterPos(InstrumentRequestSlide slide, int filter)
        {
            // Each raise gets a new args object, and the completion callback returns without
            // reading the result.
            FilterPos?.BeginInvoke(this, new FilterTagEventArgs(slide, filter),
                ar =>
                {
                    return;
                }, new Object());
        }

        public void OnSlidePos(InstrumentRequestSlide slide)
        {
            SlidePos?.BeginInvoke(this, new SlideTagEventArgs(slide),
                ar =>
                {
                    return;
                }, new Object());
        }

        public void OnPos(int pos)
        {
            // Copied to a local, so an unsubscribe after the null check cannot turn the list null
            // or change it during the loop.
            EventHandler<PosEventArgs> handlers = Pos;
            if (handlers == null)
            {
                return;
            }

            // Each handler gets its own args object and its own asynchronous call, PosEventHandler
            // included.
            foreach (EventHandler<PosEventArgs> handler in handlers.GetInvocationList())
            {
                handler.BeginInvoke(this, new PosEventArgs(pos),
                    ar =>
                    {
                        return;
                    }, new Object());
            }
        }
        #endregion

        private static string GetMultimodePath()
        {
            // DefaultCommServerConnection appends the config file's relative path to this folder.
            return @"C:\ProgramData\Multimode\Detection Software\";
        }

        #region PosEvents extract functions

        private int ExtractPosition(string wholeCmd, string param)
        {
            // Int32.Parse throws FormatException or OverflowException on a bad value, and that
            // exception leaves OnMessageReceived.
            return Int32.Parse(param);
        }

        private InstrumentRequestSlide ExtractSlideForReadReq(string wholeCmd, string param)
        {
            // param1 -> slide: A or B
            if (param == "A")
            {
                return InstrumentRequestSlide.A;
            }

            if (param == "B")
            {
                return InstrumentRequestSlide.B;
            }

            string errNotification = $@"Error extracting slide param of FP/SP req: {wholeCmd}";
            Trace.WriteLine(errNotification);
            throw new ArgumentException(errNotification);
        }

        private int ExtractFilterForReadReq(string wholeCmd, string param)
        {
            int filter;

            // param2 -> filter: 1-6
            if (!Int32.TryParse(param, out filter))
            {
                string errNotification = $@"Error extracting filter param of FP/SP req: {wholeCmd}";
                Trace.WriteLine(errNotification);
                throw new ArgumentException(errNotification);
            }

            // For example, "FP A 7" parses but fails here, since filters run from 1 to 6.
            if (filter < 1 || filter > 6)
            {
                string errNotification = $@"Invalid extracting filter param of FP/SP req: {wholeCmd}";
                Trace.WriteLine(errNotification);
                throw new ArgumentException(errNotification);
            }

            return filter;
        }

        /// <summary>
        /// Parse string received from the instrument (comm server), extract parameters (slide, filter) and trigger respective event.
        /// </summary>
        protected override void OnMessageReceived(string member, ICommDevice dev, string msg, int n, string s1, string s2)
        {
            Trace.WriteLine($@"Instrument - OnMessageReceived: {msg}");
            // After ShutdownRequested is raised, the message still goes through the switch; with
            // no whitespace it splits into one part, fails the six-part test and is traced as not
            // recognised.
            if (msg.Equals(ShutdownReq))
            {
                OnShutdownRequested();
            }

            // Split() with no arguments breaks on any whitespace and keeps empty entries, so a
            // doubled space shifts the indices.
            string[] cmdSeq = msg.Split();

            switch (cmdSeq[0])
            {
                // For example, "FP B 3" gives slide B and filter 3; a message with too few parts
                // throws IndexOutOfRangeException, and the slide is checked before the filter.
                case OnFilterPosNot:
                    OnFilterPos(ExtractSlideForReadReq(msg, cmdSeq[1]), ExtractFilterForReadReq(msg, cmdSeq[2]));
                    break;
                
                case OnSlidePosNot:
                    OnSlidePos(ExtractSlideForReadReq(msg, cmdSeq[1]));
                    break;
                
                default:
                    // Any six-part message counts as a position report, whatever its first word;
                    // for example, a message whose second part is 12 raises Pos with 12.
                    if (6 == msg.Split().Count())
                    {
                        OnPos(ExtractPosition(msg, cmdSeq[1]));
                        break;
                    }
                    Trace.WriteLine($@"OnMessageReceived: the request was not recognised: {msg}!");
                    break;
            }
        }


        /// <summary>
        /// Runs a built message through the same parsing with a null device; param1 is the slide
        /// and param2 the filter.
        /// </summary>
        public void TestEvent(PosEvent posEvent, string param1, string param2)
        {
            if (posEvent == PosEvent.Filter)
            {
                OnMessageReceived("somememmber", null, $"FP {param1} {param2}", 0, "", "");
            }
            else if (posEvent == PosEvent.Slide)
            {
                OnMessageReceived("somememmber", null, $"SP {param1}", 0, "", "");
            }
        }

        /// <summary>
        /// Subscribed to Pos in the constructor.
        /// </summary>
        public void PosEventHandler(Object source, PosEventArgs ev)
        {
            IsResultReady = true;
        }

        #endregion
    }
}

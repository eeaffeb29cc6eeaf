/*
 * Client side of a comm-server link to NFC instruments: on construction it joins the server,
 * refreshes the device list and takes control of each offline device that matches the wanted
 * module. SendCommand clears the previous reply and sends; replies arrive asynchronously in
 * OnMessageReceived, which stores the text and sets IsResultReady for callers that poll it.
 * MapResponseToStatusCode then turns a reply into an NfcResponseStatus when it is one of the fixed
 * status texts. ReleaseDevice and ServerExit give control back to the server.
 */
using System;
using Apex.Remoting;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Remoting;
using GALRARIX.Nfc.Common.StrTagManipulator;


namespace GALRARIX.Nfc.Common.TagConnecting
{
    public class TagConnector : CommClientSink, ITagConnector
    {
        protected object Reader;
        private readonly ICommServer mCommServer;
        /// <summary>
        /// Static, so the device-list refresh is throttled across all connectors in the process;
        /// its default value lets the first refresh run.
        /// </summary>
        private static DateTime _lastRefreshTime;
        /// <summary>
        /// Interval in seconds.
        /// </summary>
        private const int RefreshTimeMinumInterval = 20;

        public string Result { get; set; } = string.Empty;

        public static ITagConnector Generate(ICommServer commServer)
        {
            if (null == commServer)
            {
                throw new ArgumentNullException();
            }

            return new TagConnector(commServer);
        }

        public static ITagConnector Generate(ICommServer commServer, string targetModuleName)
        {
            if (null == commServer)
            {
                throw new ArgumentNullException();
            }

            return new TagConnector(commServer, targetModuleName);
        }

        protected TagConnector(ICommServer commServer) : base(false)
        {
            mCommServer = commServer;
            Connected = false;
			// A null module name means any device whose string contains "nfc" matches.
			EstablishConnection(null);
        }

        protected TagConnector(ICommServer commServer, string targetModuleName) : base(false)
        {
            mCommServer = commServer;
            Connected = false;
            EstablishConnection(targetModuleName);
        }

        public TagConnector() : base(false)
        {
            mCommServer = DefaultCommServerConnection;
            Connected = false;
			EstablishConnection(null);
        }


        ~TagConnector()
        {
            // Gives control of the device back when the object is finalized.
            ReleaseDevice();
        }

        public bool Connected { get; private set; }
        // ==============================================================================
        public static ICommServer DefaultCommServerConnection
        {
            get
            {
                // Runs on every read: builds the client config path under the fixed install folder
                // and connects with it; the connect status flag is discarded.
                var strCommServerConfig = GetMultimodePath() + @"templates\Client.exe.config";
                bool connectingStatus;
                return ServerConfig.ConfigureAndConnectToServer(strCommServerConfig, out connectingStatus);
            }
        }

        protected void ServerJoin()
        {
            mCommServer.Join(AttendeeID, this);
        }

        protected void ServerRefresh()
        {
            // Refreshes only when more than 20 seconds have passed since the last refresh by any
            // instance.
            if ((DateTime.Now - _lastRefreshTime).TotalSeconds > RefreshTimeMinumInterval)
            {
                Trace.WriteLine("###############CommServer refresh");
                mCommServer.Refresh(DeviceListTypes.Connected | DeviceListTypes.Disconnected);
                _lastRefreshTime = DateTime.Now;
            }
        }

        public void ServerExit()
        {
            mCommServer.Exit(AttendeeID);
        }
        // ==============================================================================
        // Release this tag device.
        public void ReleaseDevice()
        {
            try
            {
                mCommServer.ReleaseControl(AttendeeID, true);
                // Reached only when ReleaseControl returns; a RemotingException is logged and
                // leaves Connected unchanged, and other exceptions propagate.
                Connected = false;
            }
            catch (RemotingException e)
            {
                Trace.WriteLine("ReleaseControl: " + e.Message);
            }
        }

        // connect to the tag device.
        private void EstablishConnection(string moduleName)
        {
			try
			{
				ServerJoin();
				ServerRefresh();
				// Every matching offline device is taken over, not just the first; Connected turns
				// true if any is.
				foreach (var dev in mCommServer.Devices)
				{
                    // The lowered type is used only in the trace line; matching uses
                    // dev.ToString().
                    var strModuleName = dev.Type.ToLower();
                    Trace.WriteLine($"Instrument {strModuleName} on {dev.Port} with Serial#: {dev.SerialNr} is {dev.State.ToString()}");
					if (IsTheRightModule(dev.ToString(), moduleName) && dev.State == DeviceStates.Offline)
					{ 
						mCommServer.GainControl(AttendeeID, dev, DeviceStates.Offline);
						Connected = true;
					}
				}
			}
			catch (Exception e)
			{
				// Any failure is logged and swallowed, leaving Connected false unless a device was
				// already taken.
				Trace.WriteLine("DeviceDetector::IsConnected: " + e.Message);
			}                     
        }

		private bool IsTheRightModule(string currentModuleName, string targetModuleName)
		{
			var result = false;

			// With a target name, only an exact, case-sensitive match of the whole device string
			// counts; without one, a case-sensitive "nfc" substring is enough.
			if (string.IsNullOrWhiteSpace(targetModuleName))
            {
				if (currentModuleName.Contains(RecognitionString)) result = true;
            }
            else if (currentModuleName.Equals(targetModuleName)) result = true;


			return result;
		}

		// Set when result is returned
        public bool IsResultReady { get; set; }

        public NfcResponseStatus Status { get; set; }

        protected const string RecognitionString = "nfc";

        public void SendCommand(string cmd)
        {
            // Cleared before sending so a poller cannot take the previous reply for this
            // command's.
            IsResultReady = false;
            Result = string.Empty;

            try
            {
                mCommServer.SendCommand(AttendeeID, cmd, 1, 5);
            }
            catch (Exception e)
            {
                // Errors are logged, not rethrown, so callers see a failed send as no reply and
                // then a timeout.
                Trace.WriteLine($"SendComm(\"{cmd}\") failed - {e.InnerException?.Message}");
            }
        }

        public MapResponseToStatusCodeData MapResponseToStatusCode()
        {
            MapResponseToStatusCodeData data = new MapResponseToStatusCodeData();
            data.StatusCode = NfcResponseStatus.Ok;
            var success = false;

            Trace.WriteLine($"MapResponseToStatusCode(): Result {Result}");

            // Matches the whole reply including the trailing CR LF; e.g. "OK" without it, or
            // "ok\r\n", falls through.
            switch (Result)
            {
                case "OK\r\n":
                    Status = data.StatusCode = NfcResponseStatus.Ok;
                    success = true;
                    break;
                case "IP\r\n":
                    Status = data.StatusCode = NfcResponseStatus.Ip;
                    success = true;
                    break;
                case "PE\r\n":
                    Status = data.StatusCode = NfcResponseStatus.Pe;
                    success = true;
                    break;
                case "NT\r\n":
                    Status = data.StatusCode = NfcResponseStatus.Nt;
                    success = true;
                    break;
            }

            // For an unrecognized reply, StatusCode stays Ok, Status is left unchanged, Success is
            // false and Result carries the raw text.
            data.Result = Result;
            data.Success = success;

            return data;
        }

        private static string GetMultimodePath()
        {
            return @"C:\ProgramData\Multimode\Detection Software\";
        }

		protected override void OnMessageReceived(
			string member,
			ICommDevice dev,
			string msg,
			int n,
			string s1,
			string s2
		)
		{
			// Cuts the message at the first NUL, e.g. "OK\r\n\0\0" becomes "OK\r\n", so it can
			// match the status texts.
			var index = msg.IndexOf('\0');
			Result = -1 != index ? msg.Substring(0, index) : msg;
			// Set after Result, so a poller that sees the flag also sees the text.
			IsResultReady = true;
		}
    }
}

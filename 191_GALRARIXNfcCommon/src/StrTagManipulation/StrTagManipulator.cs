/*
 * Runs string-tag operations on an NFC terminal by formatting short text commands, sending them
 * through an ITagConnector, then polling the connector until its reply flag is set or a time limit
 * passes. Reading has two phases: a tag-info command locates the UID, and the data command is sent
 * only when a UID is found. Erase, write and lock share one send-and-wait routine. IsActive marks
 * an operation in progress; ReadTagData waits briefly for it to clear, and the operations clear it
 * when done. Replies are turned into an NfcResponseStatus by the connector's mapping, and a known
 * status text means no tag data.
 */
using System;
using System.Diagnostics;
using System.Threading;
using GALRARIX.Nfc.Common.TagConnecting;
using Apex.Remoting;
using System.Runtime.Remoting;

namespace GALRARIX.Nfc.Common.StrTagManipulation
{
	public class StrTagManipulator : IStrTagManipulator
	{
		/// <summary>
		/// Connector that carries commands to the terminal and holds its latest reply; every
		/// operation goes through it, so it must be set before any call.
		/// </summary>
		public ITagConnector TagConnector;
		/// <summary>
		/// In each template {0} is the one-based antenna number, computed as the NfcAntenna value
		/// plus one (A→1, B→2, C→3); the write template appends the tag text after "1,".
		/// </summary>
		private const string CmdPatternReadTagInfo = "TI {0}:";
		private const string CmdPatternReadTagData = "RT {0}:1,";
		private const string CmdPatternEraseTagData = "ET {0}:";
		private const string CmdPatternWriteTagData = "WT {0}:1,{1}";
		private const string CmdPatternLockTagData = "LT {0}:";

		/// <summary>
		/// Set while an operation runs; ReadTagData waits on it before starting and gives up with
		/// Bu if it stays set.
		/// </summary>
		public bool IsActive { get; set; }

		public Action StopNfcTerminal { get; set; }

		// construct method, if parameter is tagconnector, use the tagconnector. Otherwise search the tagconnector
		protected StrTagManipulator(Action stopNfcTerminal)
		{
			// Uses the factory's shared default comm server.
			TagConnector = TagConnectorFactory.GenerateDefaultNfcConnector();
			StopNfcTerminal = stopNfcTerminal;
		}

		protected StrTagManipulator(ITagConnector tagConnector, Action stopNfcTerminal)
		{
			TagConnector = tagConnector;
			StopNfcTerminal = stopNfcTerminal;
		}

		protected StrTagManipulator(ICommServer commServer, Action stopNfcTerminal)
		{
			TagConnector = TagConnectorFactory.GenerateNfcConnector(commServer);
			StopNfcTerminal = stopNfcTerminal;
		}

		protected StrTagManipulator(ICommServer commServer, Action stopNfcTerminal, string targetModuleName)
		{
			TagConnector = TagConnectorFactory.GenerateNfcConnector(commServer, targetModuleName);
            StopNfcTerminal = stopNfcTerminal;
        }

		~StrTagManipulator()
		{
			TagConnector = null;
		}

		/// <summary>
		/// These Generate methods are the public way to build instances, since the constructors are
		/// protected.
		/// </summary>
		public static StrTagManipulator Generate(Action stopNfcTerminal)
		{
			return new StrTagManipulator(stopNfcTerminal);
		}

		public static StrTagManipulator Generate(ICommServer commServer, Action stopNfcTerminal)
		{
			return new StrTagManipulator(commServer, stopNfcTerminal);
		}

		public static StrTagManipulator Generate(ITagConnector tagConnector, Action stopNfcTerminal)
		{
			return new StrTagManipulator(tagConnector, stopNfcTerminal);
		}

        public static StrTagManipulator Generate(ICommServer commServer, Action stopNfcTerminal, string moduleName)
        {
            return new StrTagManipulator(commServer, stopNfcTerminal, moduleName);
        }

		// read tag data using given antenna
		public string ReadTagData(NfcAntenna antenna, out NfcResponseStatus statusCode, out string uid)
		{
            uid = string.Empty;

            // Waits at most 5 × 100 ms = 500 ms for a previous operation to clear IsActive.
            var abortCounter = 0;
            while (IsActive && abortCounter < 5)
			{
				Thread.Sleep(100);
                ++abortCounter;
			}
			
			// Antennas other than A first trigger the stop callback, if one is set, even when the
			// read is then refused because the flag is still set.
			if (NfcAntenna.A != antenna)
			{
                StopNfcTerminal?.Invoke();
            }

			if (IsActive)
			{
				Trace.WriteLine($"StrTagManipulator::ReadTagData(): IsActive true after {abortCounter} tries.");
				statusCode = NfcResponseStatus.Bu;
				return "";
			}

			IsActive = true;
            // Phase one: the tag-info reply must contain a UID; its status is overwritten by phase
            // two when that runs.
            ReadTagData_Uid(antenna, out statusCode, out uid);

		    string tag = string.Empty;

            // Without a UID no data command is sent, and an empty string is returned with the
            // tag-info status.
            if (!string.IsNullOrEmpty(uid))
            {
                ReadTagData_StrTag(antenna, out statusCode, out tag);
            }
            else
            {
                Trace.WriteLine("ReadTagData(): uid is null or empty!!!");
            }

			IsActive = false;

            return tag;
		}

	    private void ReadTagData_StrTag(NfcAntenna antenna, out NfcResponseStatus statusCode, out string strTag)
	    {
            strTag = string.Empty;
			statusCode = NfcResponseStatus.Ok;

			// Taken before sending, so the time spent sending counts against the reply timeout.
			var startTime = DateTime.Now;
			// E.g. antenna B gives "RT 2:1,".
			var cmd = string.Format(CmdPatternReadTagData, (((int) antenna) + 1));

            try
            {
			    TagConnector.SendCommand(cmd);
            }
			catch (RemotingException)
			{
				// Reports Bu and an empty tag instead of letting the remoting error reach the
				// caller.
				IsActive = false;
				statusCode = NfcResponseStatus.Bu;
				strTag = "";
                return;
			}

            // Waits for the reply and maps it; the tag text comes back only when the reply is not
            // a known status text.
            strTag = ProcessReadTagResult(startTime, out statusCode);
		}

	    private void ReadTagData_Uid(NfcAntenna antenna, out NfcResponseStatus statusCode, out string uid)
	    {
            uid = string.Empty;
            statusCode = NfcResponseStatus.Ok;

            var startTime = DateTime.Now;

            var cmd = string.Format(CmdPatternReadTagInfo, (((int)antenna) + 1));
			try
			{
			    TagConnector.SendCommand(cmd);
			}
			catch (RemotingException)
			{
				IsActive = false;
				statusCode = NfcResponseStatus.Bu;
				uid = "";
				return;
			}

		    var tagInfo = ProcessReadTagInfoResult(startTime, out statusCode);

            // The UID is not necessarily listed first, so it is searched by string.

            try
            {
                if (!string.IsNullOrWhiteSpace(tagInfo))
                {
                    // Case-insensitive search; e.g. in "TYPE: X UID: 04A1B2\r\n" the match begins
                    // at "UID:".
                    var indexStartUid = tagInfo.IndexOf("UID:", StringComparison.InvariantCultureIgnoreCase);
                    if (-1 == indexStartUid)
                    {
                        uid = String.Empty;
                        return;
                    }

                    // skip "UID:" placeholder
                    indexStartUid += 5;

                    // The start has been moved five characters past the match, the four of "UID:"
                    // plus one more; the UID runs to the next space or line break, giving "04A1B2"
                    // in the example above. With no terminator after it the UID stays empty.
                    var indexEndUid = tagInfo.IndexOfAny(new[] { ' ', '\n', '\r' }, indexStartUid);
                    if (-1 == indexEndUid)
                    {
                        uid = String.Empty;
                        return;
                    }

                    uid = tagInfo.Substring(indexStartUid, indexEndUid - indexStartUid);
                }
                else
                {
                    uid = String.Empty;
                }
            }
            catch (Exception)
            {
                // Any exception from the search, such as a start index past the end when "UID:"
                // ends the reply, leaves the UID empty.
                uid = String.Empty;
            }
		}

		#region private methods

		private bool IsTimeOutInMSecs(int msecs, DateTime startTime)
		{
			// True once at least msecs milliseconds have passed since startTime, measured on local
			// wall-clock time.
			return DateTime.Now - startTime >= TimeSpan.FromMilliseconds(msecs);
		}

		// wait for the result until timeout. return value whether the result is ready.
		protected bool WaitForResult(DateTime startTime)
		{
			// Polls every 10 ms until the connector sets its reply flag or 1100 ms have passed
			// since startTime.
			while (!TagConnector.IsResultReady && !IsTimeOutInMSecs(1100, startTime))
			{
				Thread.Sleep(10);
			}

			// Reads the flag again, so a reply that arrives right at the limit still counts.
			return TagConnector.IsResultReady;
		}

		//process result according to status code
        // A response that is no known status code carries the tag data;
        // it is returned with the state set to Ok.
        private string ProcessResultAccordingToResponseStatus(out NfcResponseStatus statusCode)
        {
            var formattedTag = "";
            // E.g. reply "NT\r\n" maps with Success true and yields status Nt and an empty string;
            // reply "ABC\r\n" yields Success false, so "ABC\r\n" is returned with Ok.
            var mapData = TagConnector.MapResponseToStatusCode();
            statusCode = mapData.StatusCode;
            formattedTag = mapData.Result;

            if (!mapData.Success)
            {
                // Also writes Ok back into the connector's Status, so later reads of that property
                // see Ok.
                statusCode = TagConnector.Status = NfcResponseStatus.Ok;
            }
            else
            {
                formattedTag = "";
            }

            return formattedTag;
        }

		// process the result of RT&ReadTag_UID
		protected string ProcessReadTagResult(DateTime startTime, out NfcResponseStatus statusCode)
		{
            string tag;

			if (WaitForResult(startTime))
			{
				tag = ProcessResultAccordingToResponseStatus(out statusCode);
			}
			else
			{
				// On timeout the connector's Status is set to Bu as well.
				statusCode = TagConnector.Status = NfcResponseStatus.Bu; // timeout
                tag = ""; 
			}
            
			return tag;
		}

		// process the result of TI
        private string ProcessReadTagInfoResult(DateTime startTime, out NfcResponseStatus statusCode)
		{
			// Tag-info replies are waited for and mapped exactly like data replies.
			return ProcessReadTagResult(startTime, out statusCode);
		}
		#endregion

		// erase the tag data
		public void EraseTagData(NfcAntenna antenna, out NfcResponseStatus statusCode)
		{
		    var cmd = string.Format(CmdPatternEraseTagData, (((int)antenna) + 1));
            // The method name, e.g. "EraseTagData", only labels the trace message when sending
            // fails.
            var cmdString = System.Reflection.MethodBase.GetCurrentMethod().Name;
            DoWithTag(out statusCode, cmd, cmdString);
		}

		// write data to active tag
		public void WriteTagData(NfcAntenna antenna, string tag, out NfcResponseStatus statusCode)
		{
			var cmd = string.Format(CmdPatternWriteTagData, (((int)antenna) + 1), tag);
            var cmdString = System.Reflection.MethodBase.GetCurrentMethod().Name;
            DoWithTag(out statusCode, cmd, cmdString);
		}

		// lock the tag
		public void LockTagData(NfcAntenna antenna, out NfcResponseStatus statusCode)
		{
			var cmd = string.Format(CmdPatternLockTagData, (((int)antenna) + 1));
            var cmdString = System.Reflection.MethodBase.GetCurrentMethod().Name;
            DoWithTag(out statusCode, cmd, cmdString);
		}

		// send the command to tag device and get the result.
		private void DoWithTag(out NfcResponseStatus statusCode, string cmd, string funcName)
		{
			IsActive = true;

			// Starts at Nt, which stays the result when a reply arrives that is not one of the
			// known status texts.
			statusCode = NfcResponseStatus.Nt;

			var startTime = DateTime.Now;
			// A send failure is only logged; the method still waits and then ends on timeout with
			// Bu.
			try
			{
				TagConnector.SendCommand(cmd);
			}
			catch (Exception e)
			{
				Trace.WriteLine($"{funcName} failed: {e.Message}");
				IsActive = false;
			}

			// Polls continuously, without sleeping, for up to one second from startTime.
			while (!TagConnector.IsResultReady && DateTime.Now - startTime < TimeSpan.FromSeconds(1))
			{
			}

			if (TagConnector.IsResultReady)
			{
                var mapData = TagConnector.MapResponseToStatusCode();
                var statusCodeMapped = mapData.StatusCode;
                var resultMapped = mapData.Result;

				if (mapData.Success)
				{
					// The mapping has just set Status, so this equals mapData.StatusCode.
					statusCode = TagConnector.Status;
					Trace.WriteLine($"DoWithTag(): if (TagConnector.MapResponseToStatusCode()) (statusCode {statusCode})");
				}
			}
			else // timeout 
			{
				// No reply within one second: Bu, also stored in the connector's Status.
				statusCode = TagConnector.Status = NfcResponseStatus.Bu;
				Trace.WriteLine($"DoWithTag(): ELSE of if (TagConnector.IsResultReady) (statusCode {statusCode})");
            }

			IsActive = false;
		}

        /// <summary>
        /// Needs TagConnector to be the concrete TagConnector class; the cast throws
        /// InvalidCastException otherwise.
        /// </summary>
        public bool IsConnected()
        {
            return ((GALRARIX.Nfc.Common.TagConnecting.TagConnector)TagConnector).Connected;
        }

	}
}

/*
 * Sends a firmware image to the device line by line. Execute first reads the whole file into
 * memory, then pauses normal receiving, sends a PGM open string, a fixed reset record and every
 * file line, retrying each up to three times, and waits two seconds before receiving resumes. The
 * wrapped PGM command is never sent; it supplies the Response on which every error lands and all
 * the reported properties. ExecuteAsync starts the same work on a task and returns that shared
 * Response at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GALRARIX.Hw.Communication.Fw.Interfaces;
using GALRARIX.Hw.Communication.PellalinFwProtocol;

namespace Hw.Communication.MiniMax
{ 
    public class MiniMaxCommandFwDownload : IFwTypedCommand<string>
    {
        private readonly string _fileName;
        /// <summary>
        /// Execute never sends this object; it exists for its Response and properties, which this
        /// class forwards.
        /// </summary>
        private readonly IFwTypedCommand<string> _pgmCommand;

        /// <summary>
        /// Internal, so instances come from MiniMaxCommandFactory.CreateFWDownloadCommand.
        /// </summary>
        internal MiniMaxCommandFwDownload(string fileName)
        {
            _fileName = fileName;
            _pgmCommand = new FwCommand<string>("PGM", "open", 240000);
        }

        // Returns true if successfully read a reset checksum
        public static bool SendResetChecksumRecord(IFwCommunication pellalinComm)
        {
            // Counts down 3, 2, 1; the first reply that begins with STX and then '+' returns true,
            // and any other reply just uses up an attempt.
            for (var attempt = 3; attempt > 0; --attempt)
            {
                string resp = pellalinComm.WriteAndGetResponse(":020000040000FA\r");
                if (resp.StartsWith(String.Format(CultureInfo.InvariantCulture, "{0}+", ProtocolConstants.STX), StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        public IFwTypedResponse<string> Execute(IFwCommunication pellalinComm)
        {
            var lines = new List<string>();
            StreamReader downloadFile = null;
            // The file is read completely before any traffic, so an unreadable file fails without
            // touching the device or pausing receiving.
            try
            {
                downloadFile = new StreamReader(_fileName);
                while (!downloadFile.EndOfStream)
                {
                    lines.Add(downloadFile.ReadLine());
                }
            }
            catch (Exception e)
            {
                Response.SetError(String.Format(CultureInfo.CurrentCulture, "Unable to read firmware file {0}: {1}", _fileName, e.Message));
                return Response;
            }
            finally
            {
                // Closes the reader on both the success and the error path.
                if (downloadFile != null) downloadFile.Close();
            }

            // Receiving is paused outside the try, and the finally below restarts it, so every
            // return inside the try, including the error returns, resumes receiving.
            pellalinComm.StopReceiving();
            try
            {
                // The open command is framed by hand with STX, the next sequence number and ETX
                // instead of through the wrapped command.
                string enterPgmModeCommand = String.Format(CultureInfo.InvariantCulture,
                                                              ProtocolConstants.STX + "PGM " + CommandSequence.GetNext() + " open" + ProtocolConstants.ETX);
                // This first reply is only used as text in the error message if the reset record
                // fails.
                string response = pellalinComm.WriteAndGetResponse(enterPgmModeCommand);
                if (!SendResetChecksumRecord(pellalinComm))
                {
                    Response.SetError(String.Format(CultureInfo.CurrentCulture, "Unexpected response loading firmware: {0}", response));
                    return Response;
                }

                foreach (var line in lines)
                {
                    // Each line gets up to three attempts; if attempt is still above zero after
                    // the loop, the line was accepted.
                    var attempt = 3;
                    string fault = null;
                    for (; attempt > 0; --attempt)
                    {
                        // Each line is sent with a trailing carriage return, and 10000 is passed
                        // with it.
                        response = pellalinComm.WriteAndGetResponse(line + "\r", 10000);
                        if (response.StartsWith(String.Format(CultureInfo.InvariantCulture, "{0}+", ProtocolConstants.STX),
                                                StringComparison.OrdinalIgnoreCase))
                        {
                            break;
                        }
                        // A reply starting with STX and '-' keeps only the first such reply as the
                        // fault and retries. Any other reply ends the line at once: an empty reply
                        // sets the timeout text, while other text leaves fault as it was. So
                        // replies "-a", "-b", "-c" fail with the "-a" reply.
                        if (!response.StartsWith(String.Format(CultureInfo.InvariantCulture, "{0}-", ProtocolConstants.STX), StringComparison.OrdinalIgnoreCase))
                        {
                            attempt = 0;
                            if (response.Length < 1) fault = "Timed out waiting for response from MiniMax";
                            break;
                        }
                        else if (fault == null) fault = response;
                    }

                    // Both running out of retries and an unexpected reply leave attempt at 0,
                    // which stops the download at this line.
                    if (attempt == 0)
                    {
                        Response.SetError(String.Format(CultureInfo.CurrentCulture, "Unable to download firmware file {0}: {1}", _fileName, fault));
                        return Response;
                    }
                }

                // Holds the two-second pause after the last line, before the finally restarts
                // receiving.
                Thread.Sleep(2000);
            }
            catch (Exception e)
            {
                // Errors raised while sending are reported on the Response as well, and the
                // finally still restarts receiving.
                Response.SetError(String.Format(CultureInfo.CurrentCulture, "Exception downloading firmware: {0}", e.Message));
                return Response;
            }
            finally
            {
                pellalinComm.StartReceiving();
            }

            return Response;
        }


        /// <summary>
        /// Starts the asynchronous request for the command. The long running command will be executed
        /// on a separate thread. If the command fails the error is set on the Response.
        /// </summary>
        /// <param name="pellalinComm"></param>
        public IFwTypedResponse<string> ExecuteAsync(IFwCommunication pellalinComm)
        {
            // The state argument is unused, because the lambda captures pellalinComm, and
            // Execute's return value is dropped. Callers get the same Response object, which may
            // still be filling in when this returns.
            Task.Factory.StartNew(g => Execute(pellalinComm), pellalinComm);
            return Response;
        }

        /// <summary>
        /// This event (if set) will be called when the command has finished execution.
        /// </summary>
        public event EventHandler CommandCompletedEventHandler;

        /// <summary>
        /// Returns the response of the command.
        /// </summary>
        public IFwTypedResponse<string> Response
        {
            get { return _pgmCommand.Response; }
        }

        /// <summary>
        /// These report the wrapped command's values, which need not match the sequence number
        /// Execute put into its hand-built PGM string.
        /// </summary>
        public string CommandName
        {
            get { return _pgmCommand.CommandName; }
        }
        public int SequenceNumber
        {
            get { return _pgmCommand.SequenceNumber; }
        }
        public string Parameters
        {
            get { return _pgmCommand.Parameters; }
        }
        
        /// <summary>
        /// Returns the full command string.
        /// </summary>
        public string CommandString
        {
            get { return _pgmCommand.CommandString; }
        }
        /// <summary>
        /// Returns the response without any command echo and prompts.
        /// </summary>
        public IFwResponse RawResponse
        {
            get { return _pgmCommand.RawResponse; }
        }
        /// <summary>
        /// Returns true command has reset timeout when response is received.
        /// </summary>
        public bool ResetTimeoutOnResponse
        {
            get { return _pgmCommand.ResetTimeoutOnResponse; }
        }
        /// <summary>
        /// Gets or sets the timeout in milli seconds to wait for response
        /// after the command has been sent.
        /// </summary>
        public int TimeoutMs
        {
            get { return _pgmCommand.TimeoutMs; }
            set { _pgmCommand.TimeoutMs = value; }
        }
        /// <summary>
        /// Gets the timeout time when the command will timeout.
        /// </summary>
        public DateTime TimeoutDateTime
        {
            get { return _pgmCommand.TimeoutDateTime; }
            set { _pgmCommand.TimeoutDateTime = value; }
        }
        
        /// <summary>
        /// With no subscribers this returns without calling the wrapped command's OnCommandDone.
        /// Otherwise the handlers are attached to the wrapped command first, so that its completion
        /// call reaches them.
        /// </summary>
        public void OnCommandDone()
        {
            if (CommandCompletedEventHandler == null)
                return;
            _pgmCommand.CommandCompletedEventHandler += CommandCompletedEventHandler;
            _pgmCommand.OnCommandDone();
        }
    }
}

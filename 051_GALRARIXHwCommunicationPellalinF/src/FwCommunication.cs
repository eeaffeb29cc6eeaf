using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Hw.Communication.Fw.Interfaces;


namespace GALRARIX.Hw.Communication.PellalinFwProtocol
{
    /// <summary>
    /// Handles asynchronous serial communications with the fw.
    /// </summary>
    internal sealed class FwCommunication : IFwCommunication, IDisposable
    {
        /// <summary>
        /// The system will first wait for this amount of time before the first response is sent back.
        /// </summary>
        private const int IntialResponseTimeoutMS = 300;  
        /// <summary>
        /// Dictionary of commands sent and awaiting responses 
        /// </summary>
        private readonly Dictionary<int, IFwCommand> _activeCommands = new Dictionary<int, IFwCommand>();
        /// <summary>
        /// Non-null means the receive thread has been started; the thread sets it back to null when
        /// it exits.
        /// </summary>
        private Thread _thr;

        /// <summary>
        /// Communication port (USB VCP currently)
        /// </summary>
        private readonly IFwTransport _fwTransport;

        /// <summary>
        /// Software logging
        /// </summary>
        private readonly ISoftwareLog _logger;

        /// <summary>
        /// stops the receive thread.
        /// </summary>
        private AutoResetEvent _stop;

        private bool _disposed;
        private readonly Object _receiveThreadLock = new Object();

        /// <summary>
        /// Pellalin Communication handler
        /// </summary>
        /// <param name="fwTransport"></param>
        /// <param name="logger"></param>
        internal FwCommunication(IFwTransport fwTransport, ISoftwareLog logger)
        {
            if (fwTransport == null)
            {
                throw new ArgumentNullException("usbPort");
            }
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }
            _fwTransport = fwTransport;
            _logger = logger;
        }

        public void StartReceiving()
        {
            // Shares the lock with WriteAndGetResponse, so a direct write-and-wait cannot overlap
            // a start or stop.
            lock (_receiveThreadLock)
            {

                // Already running: the call is a no-op, and pending commands are not cleared.
                if (_thr != null)
                {
                    return;
                }

                // Make sure the active command list is empty.
                ClearActiveCommandListWithError("Receiving thread starting.", null);

                // The active list is emptied before the thread exists, so stale commands from an
                // earlier session complete with an error.
                _thr = new Thread(ReceivingThread) { Name = "PellalinCommRcv" };
                _stop = new AutoResetEvent(false);
                _thr.Start();
            }
        }

        public void StopReceiving()
        {
            lock (_receiveThreadLock)
            {
                // Make sure the active command list is empty.
                ClearActiveCommandListWithError("Receiving thread stopped.", null);

                // Pending commands are failed before the thread stops, so no caller stays blocked
                // waiting for a reply that will never be read.
                if ((_thr != null) && (_thr.IsAlive))
                {
                    // Signal the thread to stop nicely
                    try
                    {
                        _stop.Set();
                        // Wait for it to finish
                        if (!_thr.Join(1000))
                        {
                            // Give up waiting and abort it
                            _thr.Abort();
                        }
                    }
                    catch (Exception e)
                    {
                        _logger.Warning("Exception stopping receive thread: " + e.Message);
                    }
                    // Cleared here as well as in the thread's finally block, so a restart works
                    // even after an abort.
                    _thr = null;
                }
            }
        }

        // This method is used to write a message and then wait some short time
        // for a response to be received.   It is not intended for general use.
        // It is intended for use during initialization,
        // and perhaps during reset or shutdown, where we do not want the complexity
        // of the general command/response mechanism.
        public string WriteAndGetResponse(string msg)
        {
            return WriteAndGetResponse(msg,IntialResponseTimeoutMS);
        }
        
        // This method is used to write a message and then wait some short time
        // for a response to be received.   It is not intended for general use.
        // It is intended for use during initialization,
        // and perhaps during reset or shutdown, where we do not want the complexity
        // of the  general command/response mechanism.
        public string WriteAndGetResponse(string msg, int timeoutMS)
        {
            // Holds the receive lock so that start and stop cannot run in the middle of this
            // exchange. The receive thread itself is not locked out, so if it is running it may
            // read the same bytes.
            lock (_receiveThreadLock)
            {

                var sb = string.Empty;

                // Send the message
                _fwTransport.Write(msg);

                // Wait for a response.
                // Loop for a while until we receive the whole message or we time out.
                for (int numLoops = 3; numLoops > 0; numLoops--)
                {
                    // Tries at most three times, each waiting up to timeoutMS. With the default of
                    // 300 ms the worst case is about 900 ms.
                    if (_fwTransport.WaitOnReceive.WaitOne(timeoutMS, false))
                    {
                        sb += _fwTransport.Read();
                        // Completion is judged only by the presence of ETX; the returned text
                        // still has its STX and ETX and is not parsed.
                        if (sb.Contains(ProtocolConstants.ETX.ToString(CultureInfo.InvariantCulture)))
                        {
                            return sb;
                        }
                    }
                    else
                    {
                        _logger.Debug(string.Format(CultureInfo.CurrentCulture, "PellalinComm WriteAndGetResponse USB port WaitOnReceive timed out"));
                    }
                }
                _logger.Warning(string.Format(CultureInfo.CurrentCulture, "PellalinComm WriteAndGetResponse failed to get valid response"));
                // On timeout this returns whatever partial text arrived, possibly an empty string,
                // instead of throwing.
                return sb;
            }
        }

        // Execute a command from another thread and return the response.
        public IFwTypedResponse<T> ExecuteCommand<T>(IFwTypedCommand<T> command)
        {
            // Subscribes before sending, because the reply can complete the command on the receive
            // thread before WaitOne is reached.
            var commandDoneSignal = new ManualResetEvent(false);
            command.CommandCompletedEventHandler += (param0, param1) => commandDoneSignal.Set();
            // A failed send has already called OnCommandDone with the error set; returning here
            // avoids waiting on it.
            if (ExecuteCommmandAsync(command).IsError)
            {
                return command.Response;
            }
            // Waits with no timeout. Completion depends on the receive thread's timeout sweep or
            // on the list being cleared.
            commandDoneSignal.WaitOne();
            return command.Response;
        }

        public IFwTypedResponse<T> ExecuteCommmandAsync<T>(IFwTypedCommand<T> command)
        {
            if (!SendCommand(command))
            {
                _logger.Warning("ExecuteCommmandAsync failed to send command: " + command.CommandString);
            }
            return command.Response;
        }

        /// <summary>
        /// Send a command to the Pellalin FW
        /// </summary>
        /// <param name="fwCommand"></param>
        /// <returns>True if sent</returns>
        private bool SendCommand(IFwCommand fwCommand)
        {
            // Send now (Non-blocking)
            try
            {

                // Without the receive thread nothing would ever complete or time out the command,
                // so it is failed at once.
                if (!IsReceiveThreadRunning())
                {
                    throw new FwCommunicationException("Receive thread is not running.");
                }

                 _logger.Info("sending: " + fwCommand.CommandString);

                // Critical block
                lock (_activeCommands)
                {
                    // Write, deadline and registration happen under the same lock the reader uses.
                    // A reply therefore cannot be looked up before the command is in the list.
                    _fwTransport.Write(GetFullCommandString(fwCommand.CommandString));
                    // Set timeout to current time plus timeout period in ms
                    fwCommand.TimeoutDateTime = DateTime.Now.AddMilliseconds(fwCommand.TimeoutMs);
                    // Throws if the sequence number is already active, for example after the
                    // 16-bit counter wraps while an old command is still waiting. That failure
                    // goes to the catch and fails the new command.
                    _activeCommands.Add(fwCommand.SequenceNumber, fwCommand);
                }
            }
            catch (Exception e)
            {
                // cleanup!
                _logger.Error("failed to send " + fwCommand.CommandName + ": " + e.Message);
                // Every failure path still ends in OnCommandDone, so a synchronous caller waiting
                // on the done event is released.
                fwCommand.RawResponse.SetError(e.Message);
                fwCommand.OnCommandDone();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the full command string, including STX+ETX characters.
        /// </summary>
        /// <param name="commandString"></param>
        /// <returns></returns>
        internal static string GetFullCommandString(string commandString)
        {
            return string.Format(CultureInfo.InvariantCulture,
                "{0}{1}{2}",
                ProtocolConstants.STX,
                commandString,
                ProtocolConstants.ETX);
        }

        private bool IsReceiveThreadRunning()
        {
            return _thr != null;
        }

        private void ReceivingThread()
        {
            _logger.Debug("ReceivingThread started!");
            var resp = new StringBuilder();
            try
            {
                // Run this thread until it is asked to exit
                while (!_stop.WaitOne(50, false))
                {
                    // See if there is a message pending
                    while (IsMessagePending())
                    {
                        // Check if we've received anything in the buffer
                        // There may be multiple messages or just part of one.
                        // Loop until we've received the entire response.
                        while (_fwTransport.WaitOnReceive.WaitOne(50, false))
                        {
                            try
                            {
                                if (_stop.WaitOne(0, false))
                                {
                                    // If the stop event has been triggered, then there is nothing for
                                    // this thread to do.  It is already falling through to the end of
                                    // the thread.
                                    return;
                                }

                                // Read from the USB port
                                var bytes = _fwTransport.Read();
                                if (bytes.Length > 0)
                                {
                                    ProcessMessage(bytes,resp);
                                }
                            }
                            catch (Exception e)
                            {
                                // Something bad happened so cleanup and bail out!
                                OnMessageError(e.Message);
                            }
                        }
                    }
                }
                _logger.Debug("ReceivingThread exiting!");
            }
            catch (Exception e)
            {
                _logger.Warning(string.Format(CultureInfo.CurrentCulture,
                    "ReceivingThread exiting on exception: {0}",
                    e.Message));
            }
            finally
            {
                // The thread is exiting so clear this, NULL indicates
                // that the thread is not started.
                _thr = null;
            }
        }

        /// <summary>
        /// Checks for a message pending.
        /// Looks at the receive buffer and updates the active response object
        /// with any chars in the receive buffer.  When a full message is ready, then
        /// send an event to whoever is waiting for the message (must have registered
        /// before dispatching the command). Always checks for sent messages that have timed out.
        /// Call this function in a loop to receive all the pending messages.
        /// </summary>
        /// <returns>False if there are no messages pending.</returns>
        private bool IsMessagePending()
        {
            // Collects the expired commands first and completes them afterwards, because
            // SetCommandDone removes entries and removing during the foreach would invalidate the
            // enumerator.
            lock (_activeCommands)
            {
                if (_activeCommands.Count == 0)
                {
                    // No point in going any further, we're not awaiting any 
                    // responses.
                    return false;
                }

                // Loop throught the list and check if any of the commands we are waiting for
                // have timed out.  We build up a list so that we can iterate it later and call the 
                // command done signal.
                var timedOutCommands = new List<IFwCommand>();

                var now = DateTime.Now;
                foreach (var kvp in _activeCommands)
                {
                    var command = kvp.Value;

                    // Timeout Date Time will be used for message timeout
                    if (command.TimeoutDateTime <= now)
                    {
                        // We have timed out!
                        timedOutCommands.Add(command);
                    }
                }

                // If we have timed out commands, then set the timeout
                // as the error message and call the command done.
                foreach (var command in timedOutCommands)
                {
                    SetCommandDone(command, "Timed out waiting for reply.", null);
                }

                // Check again since our timeouts could have cleared the active list.
                return (_activeCommands.Count != 0);
            }
        }

        /// <summary>
        /// Processes a raw string of incoming data, recursively if need be, in the event the string contains a whole
        ///     or partial message, and combines the partial message when the rest of it arrives. Not thread safe with respect to resp.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="resp"></param>
        private void ProcessMessage(string s, StringBuilder resp)
        {
            var firstSTX = s.IndexOf(ProtocolConstants.STX);
            var firstETX = s.IndexOf(ProtocolConstants.ETX);

            // A leading STX drops any unfinished message already in resp.
            if (firstSTX == 0) // STX is the first character
            {
                // IndexOf returns the first ETX. If that ETX is not last, the string holds more
                // than one frame and the recursive path below handles it.
                if (firstETX == s.Length - 1) // ETX is the last character
                {
                    s = s.Substring(1, s.Length - 2); // Strip off the STX and ETX
                    OnMessageReceived(s);
                    return;
                }
                if (firstETX == -1) // no ETX found in string
                {
                    resp.Length = 0; // Clear the string builder in case it had a message in it
                    resp.Append(s.Substring(1, s.Length - 1)); // Starts with STX, remove it and add rest to buffer
                    return;
                }
                // ETX is in the middle of the string, extract the message and process again
                OnMessageReceived(s.Substring(1, firstETX - 1));
                s = s.Substring(firstETX + 1);
                ProcessMessage(s, resp);
                return;
            }

            if (firstSTX == -1) // no STX found in string
            {
                if (firstETX == s.Length - 1) // ETX is the last character
                {
                    // Completes a message whose start arrived in an earlier read. resp is not
                    // cleared afterwards; the next STX-led fragment clears it.
                    resp.Append(s.Substring(0, s.Length - 1)); // Strip off the trailing ETX
                    OnMessageReceived(resp.ToString());
                    return;
                }
                if (firstETX == -1) // ETX not found either
                {
                    resp.Append(s); // No special characters, add to StringBuilder for the case of a partial message
                    return;
                }
                // An ETX in the middle with no STX at all cannot be framed, so every active
                // command fails.
                OnMessageError("Garbled response, communication error?");
                return;
            }

            // If we get heres, we have an STX but not at the beginning of the string
            // So first, we check for the existence of data before the STX and add that to any partial message we already have
            // Then we have to process the rest of the string
            if (firstSTX > firstETX)
            {
                if (firstETX == -1)
                {
                    OnMessageError("Garbled response, communication error?");
                    return;
                }
                resp.Append(s.Substring(0, firstETX));
                OnMessageReceived(resp.ToString());

                s = s.Substring(firstETX + 1);
                ProcessMessage(s, resp);
                return;
            }

            // Error condition, garbled message?
            OnMessageError("Garbled response, communication error?");
        }

        /// <summary>
        /// Execute this callback when a message cannot be processed due to some type of communications error. 
        /// </summary>
        /// <param name="error">Human-readable error message</param>
        private void OnMessageError(string error)
        {
            // Log error and set all active commands to ERROR
            _logger.Warning("Invalid response from MiniMax: " + error);

            // Abandon all communication, return failure
            ClearActiveCommandListWithError(error, null);
        }

        /// <summary>
        /// Callback function for receiving a response from the Pellalin FW
        /// </summary>
        /// <param name="message"></param>
        private void OnMessageReceived(string message)
        {
            // The lock is re-entrant, so SetCommandDone and ClearActiveCommandListWithError can
            // lock again from here.
            lock (_activeCommands)
            {
                int seq = 0;
                int responsesLeft = 0;
                string responseData = "";
                bool isAnErrorResponse = false;
                string errorMessage = "";

                // Parsing success?
                if (!FwCommandHelper.ParseResponse(message, ref seq, ref responsesLeft,
                                                     ref responseData, ref isAnErrorResponse, ref errorMessage))
                {
                    _logger.Warning("bad message format in response: " + message);
                    // An unparseable reply cannot be matched to any command, so every active
                    // command is failed and given the raw text.
                    ClearActiveCommandListWithError(errorMessage, message);
                    return;
                }
                // Look up the command that this is a response to
                IFwCommand fwCommand;

                if (!_activeCommands.TryGetValue(seq, out fwCommand))
                {
                    // The reply is dropped; the command it belonged to may already have timed out
                    // and been removed.
                    _logger.Warning(string.Format(CultureInfo.CurrentCulture,
                        "unexpected response from MiniMax: no active command with the sequence number in message: {0}",
                        message));
                    return;
                }

                _logger.Info(fwCommand.CommandName + " -> " + message);

                if (isAnErrorResponse)
                {
                    // An error reply ends the command even if the firmware had promised more
                    // replies.
                    fwCommand.RawResponse.ResponsesLeft = 0;
                    SetCommandDone(fwCommand, errorMessage, errorMessage);
                }
                else
                {
                    fwCommand.RawResponse.ResponsesLeft = responsesLeft;

                    fwCommand.RawResponse.ResponseList.Add(responseData);

                    // If we are not waiting on any more responses, then reassign the response owner
                    // and signal the waiting thread that the command is complete.
                    if (fwCommand.RawResponse.ResponsesLeft < 1)
                    {
                        SetCommandDone(fwCommand, null, null);
                    }
                    else if (fwCommand.ResetTimeoutOnResponse)
                    {
                        // More messages are coming, reset timeout
                        fwCommand.TimeoutDateTime = DateTime.Now.AddMilliseconds(fwCommand.TimeoutMs);
                    }
                }
            }
        }

        private void SetCommandDone(IFwCommand command, string errorMessage, string lastResponse)
        {
            // A null errorMessage means success; lastResponse is recorded only on the error path.
            if (errorMessage != null)
            {
                command.RawResponse.SetError(errorMessage);
                if (lastResponse != null)
                {
                    command.RawResponse.ResponseList.Add(lastResponse);
                }
            }

            lock (_activeCommands)
            {
                _activeCommands.Remove(command.SequenceNumber);
            }

            LogCommandDone(command);

            // Called while the caller may still hold the _activeCommands lock. Handlers run
            // asynchronously through BeginInvoke, so they do not run under that lock.
            command.OnCommandDone();
        }

        private void ClearActiveCommandListWithError(string errorMessage, string lastResponse)
        {
            lock (_activeCommands)
            {
                // SetCommandDone removes each command, so this loop empties the dictionary one
                // entry at a time.
                while (_activeCommands.Count > 0)
                {
                    // get the last command, the API guarantees that this will not
                    // be null.
                    var command = _activeCommands.Last().Value;
                    SetCommandDone(command, errorMessage, lastResponse);
                }
            }
        }

        private void LogCommandDone(IFwCommand command)
        {
            if (command.RawResponse.IsError)
            {
                _logger.Info(string.Format(CultureInfo.CurrentCulture,
                    "command completed with error: {0} -> {1}",
                    command.CommandString, command.RawResponse.ErrorMessage));
            }
            else
            {
                _logger.Info(string.Format(CultureInfo.CurrentCulture,
                    "command completed successfully: {0}",
                    command.CommandString));
            }
        }

        #region IDisposable interface

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            // Fails active commands before aborting, so a caller blocked in ExecuteCommand is
            // released by disposal.
            ClearActiveCommandListWithError("Communication disposed.", null);
            if (_thr != null)
            {
                try
                {
                    if (_thr.IsAlive)
                    {
                        _thr.Abort();
                    }
                }
                catch (Exception e)
                {
                    _logger.Warning("Exception stopping receive thread: " + e.Message);
                }
                _thr = null;
            }

            if (_stop != null)
            {
                _stop.Dispose();
            }
            _stop = null;
            _disposed = true;
        }

        /// <summary>
        /// The finalizer runs the full Dispose path on the finalizer thread, including aborting the
        /// thread.
        /// </summary>
        ~FwCommunication()
        {
            Dispose();
        }

        #endregion
    }
}

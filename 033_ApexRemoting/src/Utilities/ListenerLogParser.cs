using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Apex.Remoting.Utilities
{
    /// <summary>
    /// Replays a recorded communication log by answering a sent command with the responses logged
    /// for it.
    /// </summary>
    public class ListenerLogParser
    {
        public ListenerLogParser(string logFile)
        {
            // -1 makes continual playback start its search at index 0.
            mIndexOfLastFound = -1;
            ParseLogFile(logFile);
        }

        private int mIndexOfLastFound;
        private readonly List<DeviceCommand> mCommandList = new List<DeviceCommand>();

        /// <summary>
        /// Parses the log file defined by logFile.
        /// </summary>
        /// <remarks>Note that in order to allow analysis of multiple files these files will not be cleared out
        /// when ParseLogFile is called
        /// </remarks>
        private void ParseLogFile(string logFile)
        {
            // A missing file fails in the constructor, before any command is read.
            if (!File.Exists(logFile))
            {
                throw new Exception("Log file does not exist.");
            }

            DeviceCommand command = null;
            using (StreamReader streamReader = File.OpenText(logFile))
            {
                string currentLine;
                while ((currentLine = streamReader.ReadLine()) != null)
                {
                    // Receive lines before the first send line have no command to attach to and
                    // are dropped.
                    var currentLogLine = new LogLine(currentLine);
                    if (currentLogLine.LineType == LogLineTypes.SendLine)
                    {
                        command = new DeviceCommand(currentLogLine.Text);
                        mCommandList.Add(command);
                    }

                    else if (currentLogLine.LineType == LogLineTypes.ReceiveLine)
                    {
                        if (command != null)
                        {
                            command.Responses.Add(currentLogLine.Text);
                        }
                    }
                    else
                    {
                        // A line that is neither send nor receive continues the last response and
                        // is joined to it with a carriage return; with no response yet it is
                        // dropped.
                        if (command != null && command.Responses.Count > 0)
                        {
                            int lastResponseIdx = command.Responses.Count - 1;
                            string lastResponse = command.Responses[lastResponseIdx];
                            command.Responses.RemoveAt(lastResponseIdx);
                            command.Responses.Insert(lastResponseIdx,
                                lastResponse + "\r" + currentLogLine.Text);
                        }
                    }
                    
                }    
            }
           
        }

        /// <summary>
        /// Gets the command list.
        /// </summary>
        public List<DeviceCommand> CommandList
        {
            get { return mCommandList; }
        }

        /// <param name="continualPlayback">If set to true the log file will be searched for the sentCommand from the last found index. This way the
        /// log file is played back from the last found command and not from the beginning. This allows simulation of communication sequences.
        /// </param>
        public DeviceCommand GetResponseOn(DeviceCommand sentCommand, bool continualPlayback)
        {

            // With continual playback the search starts one past the last match, so the same
            // command text returns successive log entries in order.
            for (int i = continualPlayback ? mIndexOfLastFound + 1 : 0; i < this.CommandList.Count; i++)
            {
                DeviceCommand cmd =
                    this.CommandList[i];

                // A match needs both the same text and the same number of responses as the sent
                // command requests.
                if (cmd.CommandText == sentCommand.CommandText 
                        && cmd.Responses.Count == sentCommand.NrOfResponses)
                {
                    OnCursorMoved(i, cmd);
                    mIndexOfLastFound = i;
                    return cmd;
                }
            }

            // On a miss the cursor resets to -1, so the next continual search starts again from
            // the beginning.
            OnCursorMoved(-1, sentCommand);
            mIndexOfLastFound = -1;
            return DeviceCommand.Rejected;
        }

        public event EventHandler<CursorMovedEventArgs> CursorMoved;

        protected void OnCursorMoved(int index, DeviceCommand cmd)
        {
            if (CursorMoved != null)
            {
                CursorMoved(this, new CursorMovedEventArgs(index, cmd));
            }
        }
    }
}

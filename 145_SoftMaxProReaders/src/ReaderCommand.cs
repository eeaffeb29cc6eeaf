using System;
using GALRARIX.DeviceInterface;

namespace SoftMaxPro.Readers
{
    public class ReaderCommand : SerialCommandBase, ICloneable
    {
        /// <summary>
        /// Public field, not copied by Clone, so a cloned command starts with no handler.
        /// </summary>
        public CommandResponseHandler ResponseHandler;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="command">Command Text</param>
        /// <param name="timeoutDuration">Command Timeout Duration</param>
        /// <param name="terminatingCharacter">Character Array</param>
        /// <param name="numberOfTerminatingCharacters">Integer</param>

        public ReaderCommand(string command, int timeoutDuration, char[] terminatingCharacter, int numberOfTerminatingCharacters = 1)
        {
            CommandString = command;
            CommandTimeout = timeoutDuration;
            AssignTerminatingCharacter(terminatingCharacter);
            NumberOfTerminatingCharacters = numberOfTerminatingCharacters;
        }

        /// <summary>
        /// Reads until the &gt; end-of-data character; CommandTimeout -1 leaves the wait to
        /// EndOfDataTimeout.
        /// </summary>
        public ReaderCommand(string commandToWaitUntilEndOfData, int endOfDataTimeout)
        {
            //Service command for waiting for response until it sees '>'. 
            CommandString = commandToWaitUntilEndOfData;
            ReadUntilEndOfData = true;
            CommandTimeout = -1;
            AssignTerminatingCharacter(new char[] { '>' });
            NumberOfTerminatingCharacters = 1;
            EndOfDataTimeout = endOfDataTimeout;
        }

        public object Clone()
        {
            // The clone uses the four-argument constructor, then carries over ReadUntilEndOfData and
            // EndOfDataTimeout.
            ReaderCommand clone = new ReaderCommand(CommandString, CommandTimeout, TerminatingCharacter(), NumberOfTerminatingCharacters);
            clone.ReadUntilEndOfData = ReadUntilEndOfData;
            clone.EndOfDataTimeout = EndOfDataTimeout;
            return clone;
        }
    }
}

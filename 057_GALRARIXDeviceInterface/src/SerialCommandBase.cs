namespace GALRARIX.DeviceInterface
{
    /// <summary>
    /// Base class for all commands sent through the serial port
    /// </summary>
    public abstract class SerialCommandBase
    {
        /// <summary>
        /// Holds the caller's array itself, so changes made to that array after assignment show up
        /// in this command and in any command copied from it.
        /// </summary>
        private char[] _terminatingCharacter;

        /// <summary>
        /// Creates an instance of SerialCommandBase
        /// </summary>
        protected SerialCommandBase()
        {
        }

        /// <summary>
        /// Creates an instance of SerialCommandBase using the parameters from an existing instance
        /// </summary>
        /// <param name="originalCommand">SerialCommandBase to copy parameters from</param>
        protected SerialCommandBase(SerialCommandBase originalCommand)
        {
            this.CommandString = originalCommand.CommandString;
            this.CommandTimeout = originalCommand.CommandTimeout;
            // The terminating array is shared with the original command, not cloned, so editing
            // its elements affects both commands.
            this.AssignTerminatingCharacter(originalCommand.TerminatingCharacter());
            this.NumberOfTerminatingCharacters = originalCommand.NumberOfTerminatingCharacters;
            // Copies every setting, so a derived command can reuse a template command and only
            // change what differs.
            this.ReadUntilEndOfData = originalCommand.ReadUntilEndOfData;
            // EndOfDataTimeout only matters when ReadUntilEndOfData is true, but it is copied
            // either way so the copy behaves the same if the flag is switched on later.
            this.EndOfDataTimeout = originalCommand.EndOfDataTimeout;
        }

        /// <summary>
        /// String being send through the serial port
        /// </summary>
        public string CommandString { get; set; }

        /// <summary>
        /// Command timeout
        /// </summary>
        public int CommandTimeout { get; set; }

        /// <summary>
        /// Retrieves the terminating characters for this command
        /// </summary>
        /// <returns>Terminating characters</returns>
        public char[] TerminatingCharacter()
        {
            return _terminatingCharacter;
        }

        /// <summary>
        /// Assigns terminating characters for this command
        /// </summary>
        /// <param name="characters">Terminating characters</param>
        public void AssignTerminatingCharacter(char[] characters)
        {
            _terminatingCharacter = characters;
        }

        /// <summary>
        /// Number of terminating characters required to tell when to stop reading 
        /// with the standard read function
        /// </summary>
        public int NumberOfTerminatingCharacters { get; set; }

        /// <summary>
        /// Determines whether command should read continually until no more information 
        /// is given by board
        /// </summary>
        public bool ReadUntilEndOfData { get; set; }

        /// <summary>
        /// End of data timeout in milli seconds only used with the ReadUntilEndOfData flag
        /// </summary>
        public int EndOfDataTimeout { get; set; }
    }
}

using System;
using GALRARIX.Hw.Communication.Fw.Interfaces;


namespace GALRARIX.Hw.Communication.PellalinFwProtocol
{
    /// <summary>
    /// Delegate for defining a function to convert a string into a type T
    /// </summary>
    /// <typeparam name="T">Type to convert to</typeparam>
    /// <param name="responseString">response</param>
    /// <returns></returns>
    public delegate T ResponseParser<out T>(string responseString);

    /// <summary>
    /// Represents a command that is sent to the Pellalin FW and a strongly typed response.
    /// </summary>
    public class FwCommand<T> : IFwTypedCommand<T>
    {
        /// <summary>
        /// Signaled when the command is done.
        /// </summary>
        public event EventHandler CommandCompletedEventHandler;

        /// <summary>
        /// Name of the command.
        /// </summary>
        private readonly string _commandName;

        /// <summary>
        /// Gets the command name.
        /// </summary>
        public string CommandName
        {
            get { return _commandName; }
        }

        /// <summary>
        /// Sequence number of this command.
        /// </summary>
        private readonly int _sequenceNumber;

        /// <summary>
        /// Gets the parameters of this command.
        /// </summary>
        public string Parameters
        {
            get { return _parameters; }
        }

        /// <summary>
        /// Each time the Pellalin FW sends back a response, the response
        /// timeout will be updated if this is set to true.  If set
        /// to false, then the total time for the command INCLUDING
        /// its response is what is specified in TimeoutMs.
        /// </summary>
        public bool ResetTimeoutOnResponse { get; private set; }

        /// <summary>
        /// Command Parameters
        /// </summary>
        private readonly string _parameters;

        /// <summary>
        /// Get the whole command string that is sent to the Pellalin FW
        /// </summary>
        public string CommandString { get { return _commandString; } }

        /// <summary>
        /// The Command string to send
        /// </summary>
        private readonly string _commandString;

        /// <summary>
        /// Gets the raw response to this command.
        /// </summary>
        public IFwResponse RawResponse { get { return _response; } }

        /// <summary>
        /// Response from Command
        /// </summary>
        private readonly IFwTypedResponse<T> _response;


        /// <summary>
        /// Gets the strongly typed response for this command.  This could be a
        /// an enumeration, basic type or some custom type converted from
        /// a string.
        /// </summary>
        public IFwTypedResponse<T> Response
        {
            get
            {
                return _response;
            }
        }

        /// <summary>
        /// Timeout that the command waits for the response in ms.
        /// </summary>
        public int TimeoutMs { get; set; }

        /// <summary>
        /// The time at which the command times out.
        /// </summary>
        public DateTime TimeoutDateTime { get; set; }

        /// <summary>
        /// Dispatch the CommandDone event
        /// </summary>
        public void OnCommandDone()
        {
            // Subscribers run on a thread-pool thread. BeginInvoke on a multicast delegate throws,
            // so this allows at most one subscriber.
            if (CommandCompletedEventHandler != null)
            {
                CommandCompletedEventHandler.BeginInvoke(this, EventArgs.Empty, null, null);
            }
        }

        /// <summary>
        /// Constructor for the Pellalin FW Command object.
        /// </summary>
        /// <param name="commandName">Pellalin FW Command Name</param>
        /// <param name="parameters">Parameters</param>
        /// <param name="timeoutMs">Timeout in ms</param>
        /// <param name="resetTimeoutOnResponse">Reset timeout time upon response</param>
        /// <param name="responseParser">Parser object</param>
        public FwCommand(string commandName,string parameters, int timeoutMs, bool resetTimeoutOnResponse, ResponseParser<T> responseParser)
        {
            // Placeholder deadline; SendCommand resets it to now plus TimeoutMs when the command
            // is written.
            TimeoutDateTime = DateTime.Now;
            _commandName = commandName;
            _parameters = parameters;
            // Each instance takes a new number when it is built, so resending the same object
            // reuses its number.
            _sequenceNumber = CommandSequence.GetNext();
            // Wire text is "name seq params". With empty parameters it keeps a trailing space, for
            // example "PING 12 ".
            _commandString = _commandName + " " + _sequenceNumber + " " + _parameters;
            TimeoutMs = timeoutMs;
            ResetTimeoutOnResponse = resetTimeoutOnResponse;

            // Create a response
            _response = new FwResponseImpl<T>(this, responseParser);
        }

        /// <summary>
        /// Constructor for the Pellalin FW Command object with timeout, no response parser.
        /// </summary>
        /// <param name="commandName">Pellalin FW Command Name</param>
        /// <param name="parameters">Parameters</param>
        /// <param name="timeoutMs">Timeout in ms</param>
        public FwCommand(string commandName, string parameters, int timeoutMs)
            : this(commandName, parameters, timeoutMs, false, null)
        {
        }

        /// <summary>
        /// Constructor for the Pellalin FW Command object with no parameters.
        /// </summary>
        /// <param name="commandName">Pellalin FW Command Name</param>
        public FwCommand(string commandName)
            : this(commandName, "", 300, false, null)
        {
        }

        /// <summary>
        /// Constructor for the Pellalin FW Command object with no parameters.
        /// </summary>
        /// <param name="commandName">Pellalin FW Command Name</param>
        /// <param name="parameters">Parameters</param>
        public FwCommand(string commandName, string parameters)
            : this(commandName, parameters, 300, false, null)
        {
        }

        /// <summary>
        /// Constructor for the Pellalin FW Command object with no parameters.
        /// </summary>
        /// <param name="commandName">Pellalin FW Command Name</param>
        /// <param name="timeoutMs">Timeout in ms</param>
        public FwCommand(string commandName, int timeoutMs)
            : this(commandName, "", timeoutMs, false, null)
        {
        }

        /// <summary>
        /// Constructor for the Pellalin FW Command object with a response parser.
        /// </summary>
        /// <param name="commandName">Pellalin FW Command Name</param>
        /// <param name="responseParser">Parser object</param>
        public FwCommand(string commandName, ResponseParser<T> responseParser)
            : this(commandName, "", 300, false, responseParser)
        {
        }

        /// <summary>
        /// Execute this command on the Communication layer
        /// </summary>
        /// <param name="fwCommunication">communications layer.</param>
        /// <returns></returns>
        public virtual IFwTypedResponse<T> Execute(IFwCommunication fwCommunication)
        {
            // Set timeout to now, for a start
            TimeoutDateTime = DateTime.Now;
            
            // Blocks until the reply arrives or the timeout is reached. If the send fails it
            // returns at once with the error set.
            return fwCommunication.ExecuteCommand(this);
        }
        /// <summary>
        /// Execute this command on the Communication layer in an Aynchronous way
        /// </summary>
        /// <param name="fwCommunication">communications layer</param>
        /// <returns></returns>
        public virtual IFwTypedResponse<T> ExecuteAsync(IFwCommunication fwCommunication)
        {
            // Set timeout to now, for a start
            TimeoutDateTime = DateTime.Now;
            
            return fwCommunication.ExecuteCommmandAsync(this);
        }

        /// <summary>
        /// Command sequence number.
        /// </summary>
        public int SequenceNumber
        {
            get
            {
                return _sequenceNumber;
            }
        }

    


    }
}

namespace GALRARIX.DeviceInterface
{
    /// <summary>
    /// Possible values returned by the communication class
    /// </summary>
    public enum CommunicationResult
    {
        /// <summary>
        /// Ok. Command executed successfully and all expected data received.
        /// </summary>
        Ok,

        /// <summary>
        /// Board did not respond or did not supply all data but command executed successfully
        /// </summary>
        OkNotReceived,

        /// <summary>
        /// Didn't receive a response from board.
        /// Lost communication with Board
        /// </summary>
        Timeout,

        /// <summary>
        /// ReaderModel has communication problems
        /// </summary>
        HardwareFailure,

        /// <summary>
        /// Virtual hardware. Real hardware might not have virtual functionality 
        /// e.g. does a board support CompletePoll()
        /// </summary>
        InvalidHardware,

        /// <summary>
        /// Port not connected, port held by another user, reader answered with an error
        /// </summary>
        NotConnected,
        PortInUse,
        NotOk,
        // Names the SpecL model (137) uses.
        InvalidResponce = 8,
        PortNotOpen = 9,
        CommReturnedError = 10,
    }


    /// <summary>
    /// Base class for all communication responses
    /// </summary>
    /// <seealso cref="CommunicationResult" />
    public abstract class CommunicationResponse
    {
        /// <summary>
        /// Command result
        /// </summary>
        public CommunicationResult CommandResult { get; set; }
    }
}

namespace GALRARIX.DeviceInterface
{
    /// <summary>
    /// Serial communication response. Instances are returned from Communication implementations when
    /// commands are sent to the board
    /// </summary>
    public class SerialCommandResponse : CommunicationResponse
    {
        /// <summary>
        /// String received from board (if any)
        /// </summary>
        public string ResponseString { get; set; }
    }
}

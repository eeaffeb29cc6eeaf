namespace Apex.Remoting
{
    /// <summary>
    /// interface for something that you can send/receive messages to/from
    /// </summary>
    public interface ICommunicationPort
    {
        /// <summary>
        /// send message to device/port
        /// </summary>
        /// <param name="message">message to send</param>
        void Write(string message);
        /// <summary>
        /// read message from device/port in a blocking manner
        /// </summary>
        /// <returns>message if timeout occurs</returns>
        string Read();
        /// <summary>
        /// read message to with the provided endoing char from device/port in a blocking manner
        /// </summary>
        /// <param name="endChar">end of message char</param>
        /// <param name="msTimeOut">timout in ms</param>
        /// <returns></returns>
        string ReadTo(char endChar, int msTimeOut);
        /// <summary>
        /// read message to with the provided end of message string from device/port in a blocking manner
        /// </summary>
        /// <param name="endMessage">end of message char</param>
        /// <param name="msTimeOut">timout in ms</param>
        /// <returns>message if timeout occurs</returns>
        string ReadTo(string endMessage, int msTimeOut);
        /// <summary>
        /// open the port
        /// </summary>
        void Open();
        /// <summary>
        /// close the port
        /// </summary>
        void Close();
    }
}

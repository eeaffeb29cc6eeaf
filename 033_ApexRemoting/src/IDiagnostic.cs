namespace Apex.Remoting
{
    /// <summary>
    /// diagnostic interface
    /// </summary> 
    public interface IDiagnostic
    {
        /// <summary>
        /// raised whenever diagnostic messages need to get sent
        /// </summary>
        /// <param name="text">text to send</param>
        void OnTextSent(string text);
        /// <summary>
        /// raised whenever diagnostic messages need to get received
        /// </summary>
        /// <param name="text">text to send</param>
        void OnTextReceived(string text);
    }
}

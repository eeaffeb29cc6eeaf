namespace Apex.Remoting
{
    using System;

    /// <summary>
    /// Message holds the exception text when IsError is true.
    /// </summary>
    public class MessageReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageReceivedEventArgs" /> class.
        /// </summary>
        public MessageReceivedEventArgs(string message, bool isError)
        {
            Message = message;
            IsError = isError;
        }

        public bool IsError { get; private set; }

        public string Message { get; private set; }
    }
}

using System;

namespace Apex.Remoting
{
    /// <summary>
    /// interface for something that has the abilty to receive a stream of messages and notify anyone who cares
    /// </summary>
    public interface ICommunicationReceiver
    {
        /// <summary>
        /// start async receiving on the port, 
        /// raise MessageReceived when all finished
        /// </summary>
        /// <param name="nrOfResponses">resp to expect</param>
        /// <param name="msTimeOut">no way of knowing MS</param>
        void StartReceiving(int nrOfResponses, int msTimeOut);
        /// <summary>
        /// start async receiving on the port, 
        /// raise MessageReceived when all finished, needed to special case readers that send 2 responses
        /// (the communication xml definitions don't allow for multiple responses per command in normal clients)
        /// </summary>
        /// <param name="nrOfResponses">resp to expect</param>
        /// <param name="msTimeOut">no way of knowing MS</param>
        /// <param name="chunkEnd">end chunk char literal</param>
        void StartReceivingWithChunks(int nrOfResponses, int msTimeOut, string chunkEnd);
        /// <summary>
        /// stop receiving on the port
        /// </summary>
        void StopReceiving();
        /// <summary>
        /// are we currenlt still trying to receive responses
        /// </summary>
        bool IsReceiving { get; }
		/// <summary>
        /// raised when we have received all the messages and is done
        /// </summary>
        event EventHandler<MessageReceivedEventArgs> MessageReceived;
        /// <summary>
        /// requeue a currently combined message
        /// </summary>
        void Close();
        /// <summary>
        /// this is unknown to the consumer and is incremented by even the device dialog
        /// </summary>
        int MessagesLeft { get;}
    }
}

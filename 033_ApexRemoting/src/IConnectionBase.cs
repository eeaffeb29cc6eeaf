using System;

namespace Apex.Remoting
{
    /// <summary>
    /// common element between the shared comm services and the specialized connections that talk to 
    /// them ... one way channel players will implement these methods to replace the remoting they use now
    /// </summary>
    internal interface IConnectionBase
    {
        /// <summary>
        /// report any rema download status   
        /// </summary>
        void OnUpdateInProgress(string status, int percentDone, Exception err);
        /// <summary>
        /// send message to the other side
        /// </summary>
        /// <param name="msg">msg to send</param>
        /// <returns></returns>
        int FormatAndSend(string msg);
        /// <summary>
        /// get arbitrary message
        /// </summary>
        /// <param name="msTimeOut">timeout in ms</param>
        /// <returns>message or null on timeout</returns>
        string GetMessage(int msTimeOut);
        /// <summary>
        /// get message until a specified ending character is reached, or timeout has passed ...
        /// </summary>
        /// <param name="msTimeOut">timeout in ms</param>
        /// <param name="endChar">end char of the message</param>
        /// <returns>message or null on timeout</returns>
        string GetMessage(int msTimeOut, char endChar);
        /// <summary>
        /// return message from other side, keep all CommunicationProtocol things in that class, not in this guy
        /// </summary>
        /// <param name="msTimeOut">timeout in ms</param>
        void GetAck(int msTimeOut);
        /// <summary>
        /// keep all CommunicationProtocol things in that class, not in this guy
        /// </summary>
        /// <param name="msg">msg to send</param>
        /// <returns>message formated per protocol</returns>
        string FormatMessage(string msg);
        /// <summary>
        /// event raised when we receive a full msg from the device or remote client
        /// </summary>
        event MessageReceivedHandler MessageReceived;
    }
}

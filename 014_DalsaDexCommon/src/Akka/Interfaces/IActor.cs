#region Using

using System.Threading.Tasks;
using DalsaDex.Common.Messages;

#endregion

namespace DalsaDex.Common.Akka.Interfaces
{
    /// <summary>
    /// Interface for Akka.Net actor
    /// </summary>
    public interface IActor
    {
        /// <summary>
        /// Sends message to the actor, waiting for response
        /// </summary>
        /// <typeparam name="TResult">Message type</typeparam>
        /// <param name="message">Message to send</param>
        /// <param name="timeout">Optional operation request timeout (milliseconds). If not set, the default value specified in configuration is used</param>
        /// <returns>Task returned at the moment</returns>
        Task<TResult> Ask<TResult>(object message, int? timeout = null) where TResult : ResponseMessageBase;

        /// <summary>
        /// Sends message to the actor, without waiting for response
        /// </summary>
        /// <param name="message">Message to send</param>
        void Tell(object message);

        /// <summary>
        /// Sends message to the actor, without waiting for response, pretending as a sender
        /// </summary>
        /// <param name="message">Message to send</param>
        void Forward(object message);

        /// <summary>
        /// Creates actor path in format: host/serviceName
        /// </summary>
        /// <returns>Actor path string</returns>
        string PathStr { get; }
    }
}

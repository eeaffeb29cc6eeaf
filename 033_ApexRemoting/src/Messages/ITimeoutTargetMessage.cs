/*
 * Internal contract for messages with a settable retry count and target string.
 */
namespace Apex.Remoting.Messages
{
    internal interface ITimeoutTargetMessage
    {
        int ResolveRetries { get; set; }
        string MessageTarget { get; set; }
    }
}

/*
 * Status request with a target and a retry count; 0 means 2.
 */
using Gimli.Shared.Actors.Messages.Instrument;

namespace Apex.Remoting.Messages
{
    public class GetStatusWithTimeoutMessage : TargettedMessage, ITimeoutTargetMessage
    {
        public int ResolveRetries { get; set; }
    }
}

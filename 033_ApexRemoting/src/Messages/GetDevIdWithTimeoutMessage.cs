/*
 * Device-id request with a target and a retry count; 0 means 2.
 */
using Gimli.Shared.Actors.Messages.Instrument;

namespace Apex.Remoting.Messages
{
    public class GetDevIdWithTimeoutMessage : TargettedMessage, ITimeoutTargetMessage
    {
        public int ResolveRetries { get; set; }
    }
}

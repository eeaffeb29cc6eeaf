/*
 * Carries a reader connection string between actors and derives from GimliResponse.
 */
using Gimli.Shared.Actors;
using Gimli.Shared.Actors.Messages;

namespace Apex.Remoting.Messages
{
    internal class SetConnectionInfoMessage : GimliResponse
    {
        public SetConnectionInfoMessage()
        {
        }

        internal string CurrentReaderConnectionInfo { get; set; }
    }
}

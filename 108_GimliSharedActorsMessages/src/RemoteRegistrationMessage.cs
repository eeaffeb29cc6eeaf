/*
 * Registration message that carries a connection string and a flag for whether the remote
 * registers as master.
 */
using System;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class RemoteRegistrationMessage : GimliResponse
    {
        public string ConnectionString { get; set; }
        public bool AsMaster { get; set; }

    }
}

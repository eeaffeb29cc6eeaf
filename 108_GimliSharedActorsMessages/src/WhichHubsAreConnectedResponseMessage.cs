/*
 * Response that lists connected clients and hubs as two separate lists of strings.
 */
using System;
using System.Collections.Generic;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class WhichHubsAreConnectedResponseMessage : GimliResponse
    {
        public List<string> Clients { get; set; }
        public List<string> Hubs { get; set; }

    }
}

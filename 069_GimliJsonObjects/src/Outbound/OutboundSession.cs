using System;

namespace Gimli.JsonObjects.Outbound
{
    /// <summary>
    /// The session of the outbound (remote) client that controls the instrument.
    /// </summary>
    [Serializable]
    public class OutboundSession
    {
    }
}

using System;

namespace Gimli.Shared.Actors.Messages
{
    /// <summary>
    /// Asks a service whether it is initialized; answered with an Ok GimliResponse if so.
    /// </summary>
    [Serializable]
    public class IsServiceInitializedMessage
    {
    }
}

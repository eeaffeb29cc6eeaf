using System;

namespace Gimli.Shared.Actors.Messages
{
    /// <summary>
    /// Read state data that changed, as part of a reader state response.
    /// </summary>
    [Serializable]
    public class DataChangedMessage
    {
    }
}

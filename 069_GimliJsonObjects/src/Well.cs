using System;

namespace Gimli.JsonObjects
{
    /// <summary>
    /// A measured well of a snapshot.
    /// </summary>
    [Serializable]
    public class Well
    {
    }
}

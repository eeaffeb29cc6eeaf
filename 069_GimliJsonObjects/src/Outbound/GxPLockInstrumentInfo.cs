using System;

namespace Gimli.JsonObjects.Outbound
{
    /// <summary>
    /// Locks (true) or unlocks (false) the instrument for GxP.
    /// </summary>
    [Serializable]
    public class GxPLockInstrumentInfo
    {
        public bool Lock { get; set; }
    }
}

using System;

namespace Gimli.JsonObjects
{
    /// <summary>
    /// Data-reduction settings applied to a document's snapshot.
    /// </summary>
    [Serializable]
    public class SnapshotReductionSettings
    {
    }
}

/*
 * Labware data extended with a name and an integer counter.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using Labware;

    [Serializable]
    public class CachedLabwareData : LabwareData
    {
        public string Name { get; set; }
        
        public int Counter { get; set; }
    }
}

/*
 * Serializable record with a name, a type string and optional unsigned section counts in X and Y;
 * null means unset.
 */
using System;
using DalsaDex.Shared.Models.Labware;
    
namespace DalsaDex.Shared.Messages.Labware
{
    [Serializable]
    public class GetLabwareTypesResult
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public uint? SectionsX { get; set; }
        public uint? SectionsY { get; set; }
    }
}

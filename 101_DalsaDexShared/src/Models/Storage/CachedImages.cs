/*
 * Groups source images into lists keyed by string, with one pair of integer sizes for the whole
 * set.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using System.Collections.Generic;
    using Experiment;
    
    [Serializable]
    public class CachedImages
    {
        public Dictionary<string, List<SourceImageBase>> Images { get; set; }

        public int SizeX { get; set; }

        public int SizeY { get; set; }
    }
}

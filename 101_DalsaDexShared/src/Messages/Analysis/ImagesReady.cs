/*
 * Serializable message carrying a sequence of SourceImage items, not initialised here and so
 * possibly null.
 */
using DalsaDex.Shared.Models.Storage;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class ImagesReady
    {
        public IEnumerable<SourceImage> Images { get; set; }
    }
}

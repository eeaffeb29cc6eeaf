/*
 * Serializable message carrying source images together with per-site message data.
 */
using DalsaDex.Shared.Models.Storage;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class ImagesReadyProcessed
    {
        public IEnumerable<SourceImage> Images { get; set; }
        /// <summary>
        /// Each outer tuple pairs a string with a list of string pairs.
        /// </summary>
        public IEnumerable<Tuple<string, List<Tuple<string, string>>>> ProcessSiteMessages { get; set; }
    }
}

/*
 * Serializable reply listing AnalysisServiceBase items.
 */
using DalsaDex.Shared.Models.Analysis;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class GetAnalysisServicesResult
    {
        /// <summary>
        /// Services starts as an empty List, so readers can enumerate it without a null check
        /// unless a caller assigns null later.
        /// </summary>
        public GetAnalysisServicesResult()
        {
            Services = new List<AnalysisServiceBase>();
        }

        public ICollection<AnalysisServiceBase> Services { get; set; }
    }
}

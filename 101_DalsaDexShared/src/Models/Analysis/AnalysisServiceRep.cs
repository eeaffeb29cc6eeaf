/*
 * Analysis service description that adds the module names it offers; the copy constructor takes
 * the base fields and derives Host and Port.
 */
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class AnalysisServiceRep : AnalysisServiceBase
    {
        public AnalysisServiceRep()
        {
        }

        public AnalysisServiceRep(AnalysisServiceBase src) : base(src)
        {
        }

        public IEnumerable<string> Modules { get; set; }
    }
}

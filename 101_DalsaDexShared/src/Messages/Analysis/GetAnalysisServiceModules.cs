/*
 * Serializable request carrying an AnalysisServiceBase instance together with a license token
 * string.
 */
using System;
using DalsaDex.Shared.Models.Analysis;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class GetAnalysisServiceModules
    {
        public AnalysisServiceBase Service { get; set; }
        public string LicenseToken { get; set; }
    }
}

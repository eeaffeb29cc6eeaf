/*
 * Request and reply for listing analysis templates; the request carries no data, and the reply
 * starts with an empty list so Templates is not null unless reassigned.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Analysis;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class GetAnalysisTemplates
    {
        public GetAnalysisTemplates()
        {

        }
    }

    [Serializable]
    public class GetAnalysisTemplatesResult
    {

        public ICollection<AnalysisTemplateBase> Templates { get; set; }
        public GetAnalysisTemplatesResult()
        {
            Templates = new List<AnalysisTemplateBase>();
        }
    }
}

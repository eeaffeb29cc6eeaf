/*
 * Request and reply for fetching one analysis template by id. The request rejects a null or empty
 * id when it is built, while the reply wraps whatever template it is given, null included.
 */
using System;
using DalsaDex.Shared.Models.Analysis;

namespace DalsaDex.Shared.Messages.Analysis
{
    using System;
    using DalsaDex.Shared.Models.Analysis;

    [Serializable]
    public class GetAnalysisTemplate
    {
        public GetAnalysisTemplate(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("Analysis Template Id");
            }

            Id = id;
        }

        /// <summary>
        /// The setter is public, so the non-empty rule holds only for an id passed through the
        /// constructor.
        /// </summary>
        public string Id { get; set; }
    }

    [Serializable]
    public class GetAnalysisTemplateResult
    {

        public AnalysisTemplateRep Template { get; set; }
        public GetAnalysisTemplateResult(AnalysisTemplateRep template)
        {
            Template = template;
        }
    }
}

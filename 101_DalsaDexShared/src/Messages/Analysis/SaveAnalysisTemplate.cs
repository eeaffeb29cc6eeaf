/*
 * Request and reply for storing an analysis template: the request needs a non-null template and
 * carries an overwrite flag, and the reply hands a template back.
 */
using System;
using DalsaDex.Shared.Models.Analysis;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public sealed class SaveAnalysisTemplate
    {
        public SaveAnalysisTemplate(AnalysisTemplateRep analysisTemplate, bool overwrite)
        {
            if (analysisTemplate == null)
            {
                throw new ArgumentException("analysisTemplate");
            }

            AnalysisTemplate = analysisTemplate;
            Overwrite = overwrite;
        }

        /// <summary>
        /// Get-only, so the template is fixed once the constructor has checked it for null, while
        /// Overwrite can still be changed afterwards.
        /// </summary>
        public AnalysisTemplateRep AnalysisTemplate { get; }
        public bool Overwrite { get; set; }
    }

    [Serializable]
    public sealed class SaveAnalysisTemplateResult
    {
        public SaveAnalysisTemplateResult(AnalysisTemplateRep analysisTemplate)
        {
            AnalysisTemplate = analysisTemplate;
        }

        public AnalysisTemplateRep AnalysisTemplate { get; }
    }
}

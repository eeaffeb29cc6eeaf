/*
 * Asks for an analysis template to be selected within an acquisition, naming the acquisition by
 * token id and the template by id.
 */
using System;
using DalsaDex.Shared.Models.Analysis;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class SelectAnalysisTemplateInAcquisition
    {
        /// <summary>
        /// This constructor skips validation, and every property has a public setter, so the
        /// non-empty checks on both ids hold only for the two-argument constructor.
        /// </summary>
        public SelectAnalysisTemplateInAcquisition()
        {
        }

        public SelectAnalysisTemplateInAcquisition(string tokenId, string analysisTemplateId)
        {
            if (string.IsNullOrEmpty(tokenId))
            {
                throw new ArgumentException("tokenId");
            }
            if (string.IsNullOrEmpty(analysisTemplateId))
            {
                throw new ArgumentException("analysisTemplateId");
            }
            TokenId = tokenId;
            AnalysisTemplateId = analysisTemplateId;
        }

        public string TokenId { get; set; }

        public string AnalysisTemplateId { get; set; }

        /// <summary>
        /// Neither constructor sets this, so it stays null unless assigned.
        /// </summary>
        public AnalysisTemplateRep AnalysisTemplate { get; set; }
    }
}

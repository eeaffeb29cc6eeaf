/*
 * Request applying analysis template changes to the acquisition behind a token id. The token and
 * the changes are checked once, then stay read-only.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Shared.Models.Analysis;
using DalsaDex.Shared.Models.ExperimentTemplate;
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class ChangeAcquisitionAnalysisTemplate
    {
        public ChangeAcquisitionAnalysisTemplate(string tokenId, AnalysisTemplateChanges changes)
        {
            // A null or empty token throws ArgumentException, and "tokenId" is passed as the
            // exception message, not as ParamName.
            if (String.IsNullOrEmpty(tokenId))
            {
                throw new ArgumentException("tokenId");
            }

            if (changes == null)
            {
                throw new ArgumentException("changes");
            }

            this.TokenId = tokenId;
            this.Changes = changes;
        }

        public string TokenId { get; }
        public AnalysisTemplateChanges Changes { get; }
        /// <summary>
        /// Acquisition and Sender can still be assigned after construction, unlike TokenId and
        /// Changes.
        /// </summary>
        public AcquisitionRep Acquisition { get; set; }
        public IActor Sender { get; set; }
    }
}

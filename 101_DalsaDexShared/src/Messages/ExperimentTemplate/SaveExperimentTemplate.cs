/*
 * Sealed serializable request to save an experiment template with its acquisition, a token id and
 * an overwrite flag. Two constructors exist: one for code callers that requires an AcquisitionRep,
 * and one marked for Json.NET that takes the base template type.
 */
using System;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages;
using DalsaDex.Shared.Models.ExperimentTemplate;

namespace DalsaDex.Shared.Messages.ExperimentTemplate
{
    [Serializable]
    public sealed class SaveExperimentTemplate
    {
        /// <summary>
        /// Requires non-null template and acquisition, throwing ArgumentException rather than
        /// ArgumentNullException; tokenId is stored unchecked, so null or empty is accepted.
        /// </summary>
        public SaveExperimentTemplate(
            string tokenId, ExperimentTemplateRep template, AcquisitionRep acquisition, bool overwrite)
        {
            if (template == null)
            {
                throw new ArgumentException("template");
            }

            if (acquisition == null)
            {
                throw new ArgumentException("acquisition");
            }
            
            this.TokenId = tokenId;
            this.Template = template;
            this.Acquisition = acquisition;
            this.Overwrite = overwrite;
        }

        /// <summary>
        /// Json.NET uses this overload; Acquisition is then filled in from its own property.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public SaveExperimentTemplate(string tokenId, ExperimentTemplateBase template, bool overwrite)
        {
            // Unlike the four-argument overload, this one rejects a null or empty tokenId.
            if (string.IsNullOrEmpty(tokenId))
            {
                throw new ArgumentException("tokenId");
            }

            if (template == null)
            {
                throw new ArgumentException("template");
            }

            this.Template = template;
            this.TokenId = tokenId;
            this.Overwrite = overwrite;
        }

        public string TokenId { get; }

        public ExperimentTemplateBase Template { get; }

        /// <summary>
        /// Json.NET writes a private setter only when the property carries JsonProperty; without
        /// the attribute Acquisition would stay null after deserialising.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public AcquisitionRep Acquisition { get; private set; }

        /// <summary>
        /// Publicly settable, unlike TokenId and Template, which are fixed at construction.
        /// </summary>
        public bool Overwrite { get; set; }

        /// <summary>
        /// Neither constructor sets this; callers assign it afterwards.
        /// </summary>
        public IActor Sender { get; set; }
    }
}

/*
 * Request to save an experiment template under a token id. Both arguments are checked in the
 * constructor and are read-only afterwards.
 */
using DalsaDex.Shared.Models.ExperimentTemplate;
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class SaveUserExperimentTemplate
    {
        public SaveUserExperimentTemplate(string tokenId, ExperimentTemplateBase template)
        {
            // An empty token throws ArgumentException with the name as its message. A null
            // template throws ArgumentNullException whose ParamName is "template".
            if (String.IsNullOrEmpty(tokenId))
            {
                throw new ArgumentException("tokenId");
            }

            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            this.TokenId = tokenId;
            this.Template = template;
        }

        public string TokenId { get; }
        public ExperimentTemplateBase Template { get; }
    }
}

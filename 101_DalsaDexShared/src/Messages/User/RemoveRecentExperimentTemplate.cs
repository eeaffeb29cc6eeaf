/*
 * Request naming a user id and an array of template ids.
 */
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public class RemoveRecentExperimentTemplate
    {			
        public string UserId { get; set; }
        public string[] TemplateIds { get; set; }
    }
}

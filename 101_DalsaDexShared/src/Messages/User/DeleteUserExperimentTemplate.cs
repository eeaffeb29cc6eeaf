/*
 * Request to delete a user experiment template by id. The id must be non-empty and is fixed at
 * construction. Sender is not checked, may be null and stays settable.
 */
using DalsaDex.Common.Akka.Interfaces;
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class DeleteUserExperimentTemplate
    {
        public DeleteUserExperimentTemplate(string id, IActor sender)
        {
            if (String.IsNullOrEmpty(id))
            {
                throw new ArgumentException("id");
            }

            this.Id = id;
            this.Sender = sender;
        }

        public string Id { get; }
        public IActor Sender { get; set; }
    }
}

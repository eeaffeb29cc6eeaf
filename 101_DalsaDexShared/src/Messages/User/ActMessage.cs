/*
 * Serializable message carrying only a user identifier, as a Guid.
 */
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public class ActMessage
    {
        public Guid UserIdentifier { get; set; }
    }
}

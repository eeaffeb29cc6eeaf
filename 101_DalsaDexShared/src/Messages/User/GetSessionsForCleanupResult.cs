/*
 * Result holding an enumerable of session models for the cleanup request.
 */
using DalsaDex.Shared.Models.User;
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.User
{
	[Serializable]
    public class GetSessionsForCleanupResult
    {
        public IEnumerable<SessionModel> Sessions { get; set; }
    }
}

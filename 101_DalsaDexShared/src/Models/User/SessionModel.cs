/*
 * Pairs a user id with a session id.
 */
namespace DalsaDex.Shared.Models.User
{
    using System;
    
    [Serializable]
    public class SessionModel
    {
        public string UserId { get; set; }
        public string SessionId { get; set; }
    }
}

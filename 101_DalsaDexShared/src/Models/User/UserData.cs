/*
 * Pairs a user id with a user name.
 */
namespace DalsaDex.Shared.Models.User
{
    using System;
    
    [Serializable]
    public class UserData
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}

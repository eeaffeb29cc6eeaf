/*
 * Links a user id to a user name and a language value.
 */
namespace DalsaDex.Shared.Models.User
{
    using System;
    
    [Serializable]
    public sealed class UserMapperModel
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string Language { get; set; }
    }
}

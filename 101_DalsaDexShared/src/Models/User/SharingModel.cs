/*
 * Sharing choice made of a public flag and a collection of user strings.
 */
namespace DalsaDex.Shared.Models.User
{
    using System;
    using System.Collections.Generic;
    
    [Serializable]
    public class SharingModel
    {
        public bool Public { get; set; }
        public ICollection<string> Users { get; set; }
    }
}

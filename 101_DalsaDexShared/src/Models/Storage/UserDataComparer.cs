/*
 * Treats two UserData as equal when both Id and Name match; the hash adds both hashes, so a null
 * Name throws.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System.Collections.Generic;

    using DalsaDex.Shared.Models.User;

    public class UserDataComparer : IEqualityComparer<UserData>
    {
        public bool Equals(UserData x, UserData y)
        {
            return x.Id == y.Id && x.Name == y.Name;
        }

        public int GetHashCode(UserData obj)
        {
            return obj.Name.GetHashCode() + obj.Id.GetHashCode();
        }
    }
}

/*
 * Wraps a user Id string. It can be created empty, from an Id, or as a copy of another SharedUser.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class SharedUser
    {
        public SharedUser()
        {
        }

        public SharedUser(String Id)
        {
            this.Id = Id;
        }

        public SharedUser(SharedUser User)
        {
            Id = User.Id;
        }

        public String Id
        {
            get;
            set;
        }
    }
}

using System;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class SharedUserExtended : SharedUser
    {
        public SharedUserExtended()
        {
        }

        /// <summary>
        /// The base copy constructor takes the user's Id; passing a null user throws a
        /// NullReferenceException there. experimentId is stored as given.
        /// </summary>
        public SharedUserExtended(string experimentId, SharedUser user)
            : base(user)
        {
            ExperimentId = experimentId;
        }

        public String ExperimentId
        {
            get;
            set;
        }
    }
}

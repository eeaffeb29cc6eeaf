using System;

namespace DalsaDex.ActorHost.InternalMessages
{
    /// <summary>
    /// Told to itself by an ActorReceiveBase actor when a watched actor terminated.
    /// </summary>
    [Serializable]
    public class ActorTerminatedInternal
    {
        public bool AddressTerminated { get; set; }

        public bool ExistenceConfirmed { get; set; }

        public ActorRef ActorRef { get; set; }

        public string ParentPath { get; set; }
    }
}

/*
 * Request syncing an acquisition for a token id. Both the token and the acquisition must be
 * present, or the constructor throws. OverwriteName is the only member settable afterwards, and it
 * defaults to false.
 */
using DalsaDex.Shared.Models.ExperimentTemplate;
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class SyncAcquisition
    {
        public SyncAcquisition(string tokenId, Acquisition acquisition)
        {
            if (String.IsNullOrEmpty(tokenId))
                throw new ArgumentException("tokenId");

            // A null acquisition throws ArgumentException here, not ArgumentNullException.
            if (acquisition == null)
                throw new ArgumentException("acquisition");

            this.TokenId = tokenId;
            this.Acquisition = acquisition;
        }

        public string TokenId { get; }
        public Acquisition Acquisition { get; }
        public bool OverwriteName { get; set; }
    }
}

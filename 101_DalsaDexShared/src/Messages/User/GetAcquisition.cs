/*
 * Request for the acquisition identified by a token. A null or empty token throws
 * ArgumentException at construction.
 */
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class GetAcquisition
    {
        public GetAcquisition(string tokenId)
        {
            if (String.IsNullOrEmpty(tokenId))
            {
                throw new ArgumentException("tokenId");
            }

            this.TokenId = tokenId;
        }

        public string TokenId { get; }
    }
}

/*
 * Request naming an acquisition by token id. The token must be non-empty, or the constructor
 * throws ArgumentException.
 */
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class DeleteAcquisition
    {
        public DeleteAcquisition(string tokenId)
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

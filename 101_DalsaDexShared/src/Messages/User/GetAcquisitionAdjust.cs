/*
 * Request keyed by token id. Unlike GetAcquisition, this constructor stores the token without any
 * check.
 */
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class GetAcquisitionAdjust
    {
        public GetAcquisitionAdjust(string tokenId)
        {
            this.TokenId = tokenId;
        }

        public string TokenId { get; }
    }
}

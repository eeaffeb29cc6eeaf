/*
 * Serializable message wrapping one stain repository model; the constructor stores the given model
 * as is, null included.
 */
using System;
using DalsaDex.Shared.Models.Library;

namespace DalsaDex.Shared.Messages.Stain
{
    [Serializable]
    public class AddStain
    {
        public AddStain(StainRepositoryModel stain)
        {
            Stain = stain;
        }

        public StainRepositoryModel Stain { get; set; }
    }
}

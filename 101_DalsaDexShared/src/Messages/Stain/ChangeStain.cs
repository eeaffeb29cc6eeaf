/*
 * Serializable message wrapping one stain repository model, set by the constructor as given and
 * still publicly settable afterward.
 */
using System;
using DalsaDex.Shared.Models.Library;

namespace DalsaDex.Shared.Messages.Stain
{
    [Serializable]
    public class ChangeStain
    {
        public ChangeStain(StainRepositoryModel stain)
        {
            Stain = stain;
        }

        public StainRepositoryModel Stain { get; set; }
    }
}

/*
 * Serializable reply wrapping a single stain repository model, null unless set.
 */
using System;
using DalsaDex.Shared.Models.Library;

namespace DalsaDex.Shared.Messages.Stain
{
    [Serializable]
    public class StainResult
    {
        public StainRepositoryModel Stain { get; set; }
    }
}

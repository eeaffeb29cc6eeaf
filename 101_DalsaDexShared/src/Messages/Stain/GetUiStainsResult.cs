/*
 * Serializable reply carrying a sequence of StainUiModel objects in its Templates property.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Library;

namespace DalsaDex.Shared.Messages.Stain
{
    [Serializable]
    public class GetUiStainsResult
    {
        public IEnumerable<StainUiModel> Templates { get; set; }
    }
}

/*
 * Serializable reply carrying a sequence of stain repository models, null unless assigned.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Library;

namespace DalsaDex.Shared.Messages.Stain
{
    [Serializable]
    public class GetRepositoryStainsResult
    {
        public IEnumerable<StainRepositoryModel> Stains { get; set; }
    }
}

/*
 * Serializable request carrying a list of stain changes, null unless the caller assigns one.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.User;

namespace DalsaDex.Shared.Messages.Stain
{
    [Serializable]
    public class GetStainTemplates
    {
        public IList<StainChange> StainChanges { get; set; }
    }
}

/*
 * Serializable message with an acquisition token id, a shape id, an optional ManualPropertyEmum
 * value and a Rectangle area.
 */
using DalsaDex.Shared.Models;
using DalsaDex.Shared.Models.Analysis;
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class ClickToFindParameters
    {
        public string AcquisitionTokenId { get; set; }
        public string ShapeId { get; set; }
        /// <summary>
        /// Nullable, so leaving it unset is distinct from any enum value.
        /// </summary>
        public ManualPropertyEmum? Manual { get; set; }
        public Rectangle Area { get; set; }
    }
}

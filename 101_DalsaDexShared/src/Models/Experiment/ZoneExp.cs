using System;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Zone experiment template
    /// </summary>
    [Serializable]
    public class ZoneExp
    {
        /// <summary>
        /// Gets or sets the top.
        /// </summary>
        /// <value>
        /// The top.
        /// </value>
        public float Top { get; set; }

        /// <summary>
        /// Gets or sets the left.
        /// </summary>
        /// <value>
        /// The left.
        /// </value>
        public float Left { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public float Width { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public float Height { get; set; }

        /// <summary>
        /// Gets or sets the slide.
        /// </summary>
        /// <value>
        /// The ChartsSummary zone index.
        /// </value>
        public int? ZoneIndex { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneExp"/> class.
        /// </summary>
        public ZoneExp()
        {
        }
    }
}

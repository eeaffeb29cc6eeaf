using System;

namespace DalsaDex.Shared.Models.ExperimentTemplate
{
    /// <summary>
    /// Represents an analysis zone position in micrometers.
    /// Biological Workstations organize laboratory tasks around folders called datasets.
    /// Datasets have a containerized structure in which data is collected during high-content screening procedures.
    /// One dataset contains all the data related to one or more slides, such as slide layout, image channels,
    /// captured images, protocol information, analysis parameters and of course all the results of each machine-vision analysis route.
    /// </summary>
    [Serializable]
    public class Zone
    {
        /// <summary>
        /// Gets or sets the zone top coordinate
        /// </summary>
        /// <value>
        /// The top.
        /// </value>
        public float Top { get; set; }

        /// <summary>
        /// Gets or sets the zone left coordinate
        /// </summary>
        /// <value>
        /// The left.
        /// </value>
        public float Left { get; set; }

        /// <summary>
        /// Gets or sets the zone width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public float Width { get; set; }

        /// <summary>
        /// Gets or sets the zone height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public float Height { get; set; }

        /// <summary>
        /// Gets or sets the ChartsSummary index.
        /// </summary>
        /// <value>
        /// The ChartsSummary index.
        /// </value>
        public int? Slide { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Zone"/> is included in the analysis process.
        /// </summary>
        /// <value>
        ///   <c>true</c> if analysis; otherwise, <c>false</c>.
        /// </value>
        public bool Analysis { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Zone"/> is excluded from the analysis process.
        /// </summary>
        /// <value>
        ///   <c>true</c> if exclude; otherwise, <c>false</c>.
        /// </value>
        public bool Exclude { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Zone"/> class.
        /// </summary>
        public Zone()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Zone"/> class.
        /// </summary>
        /// <param name="src">The source.</param>
        public Zone(Zone src)
        {
            // A plain member-by-member copy; a null source throws.
            Top = src.Top;
            Left = src.Left;
            Width = src.Width;
            Height = src.Height;
            Slide = src.Slide;
            Analysis = src.Analysis;
            Exclude = src.Exclude;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Zone"/> class.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public Zone(Zone src, float left, float top, float width, float height)
        {
            // Takes the geometry from the arguments and only Slide, Analysis and Exclude from the
            // source, which is how Intersect keeps the zone's flags.
            Left = left;
            Top = top;
            Width = width;
            Height = height;
            Slide = src.Slide;
            Analysis = src.Analysis;
            Exclude = src.Exclude;
        }

        /// <summary>
        /// Gets the intersection zone.
        /// </summary>
        /// <param name="dst">The destination.</param>
        /// <returns></returns>
        public Zone Intersect(Zone dst)
        {
            // An axis-aligned rectangle intersection. For example, a zone at (0,0) sized 10x10 and
            // another at (5,5) sized 10x10 overlap in a zone at (5,5) sized 5x5.
            var left = Math.Max(Left, dst.Left);
            var right = Math.Min(Left + Width, dst.Left + dst.Width);
            var top = Math.Max(Top, dst.Top);
            var bottom = Math.Min(Top + Height, dst.Top + dst.Height);

            // The test uses >=, so zones that only touch along an edge return a zero-width or
            // zero-height zone instead of null.
            if (right >= left && bottom >= top)
                return new Zone(this, left, top, right - left, bottom - top);
            // Null means the zones do not overlap at all; callers must check for it.
            return null;
        }
    }
}

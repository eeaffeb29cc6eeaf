using System;

namespace DalsaDex.Shared.Models.ExperimentTemplate
{
    /// <summary>
    /// Represents an analysis zone position in nanometers.
    /// </summary>
    /// <remarks>
    /// Biological Workstations organize laboratory tasks around folders called datasets.
    /// Datasets have a containerized structure in which data is collected during high-content screening procedures.
    /// One dataset contains all the data related to one or more slides, such as slide layout, image channels,
    /// captured images, protocol information, analysis parameters and of course all the results of each machine-vision analysis route.
    /// Notes: Initial version of the experiment file used to save the coordinates in nanometers.
    /// Now it should be in micrometers and backward compatibility should be maintained by the acquisition service.
    /// </remarks>
    [Serializable]
    public class ZoneNM
    {
        /// <summary>
        /// Gets or sets the zone top.
        /// </summary>
        /// <value>
        /// The top.
        /// </value>
        public int Top { get; set; }

        /// <summary>
        /// Gets or sets the zone left.
        /// </summary>
        /// <value>
        /// The left.
        /// </value>
        public int Left { get; set; }

        /// <summary>
        /// Gets or sets the zone width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public int Width { get; set; }

        /// <summary>
        /// Gets or sets the zone height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public int Height { get; set; }

        /// <summary>
        /// Gets or sets the ChartsSummary.
        /// </summary>
        /// <value>
        /// The ChartsSummary (if applicable).
        /// </value>
        public int? Slide { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneNM"/> class.
        /// </summary>
        public ZoneNM()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Zone"/> class.
        /// </summary>
        /// <param name="src">The source.</param>
        public ZoneNM(Zone src)
        {
            // The cast truncates toward zero and does no unit scaling, so 12.9 becomes 12 and -0.5
            // becomes 0. The numbers are carried over as they are, whatever unit the source holds.
            Top = (int)src.Top;
            Left = (int)src.Left;
            Width = (int)src.Width;
            Height = (int)src.Height;
            Slide = src.Slide;
        }
    }
}

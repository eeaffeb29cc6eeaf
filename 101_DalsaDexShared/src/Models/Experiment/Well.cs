using System;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Represents a well used to provide more specific annotations associated with an experiment.
    /// </summary> 
    [Serializable]
    public class Well
    {
        /// <summary>
        /// Database ID of the row with the image. Note: Since version 4.0 acquisition service stores in experiments also images with negative Ids.
        /// The stage images marked with -1 value and transfection images markes with -2 value.
        /// The first available Acquired image (channel according to random color stain presented) gets an id = 1
        /// The second available Acquired image (channel according to random color stain presented) gets an id = 2
        /// and so on. …
        /// The zone (ChartsSummary) images are saved immediately after each acquired image with next successive Ids
        /// (image indexing started from available acquired image with next successive corresponding channel according to Experiment channel definition order)
        /// The last -1 Id value is reserved for stage image,
        /// and the last stage image (-2) is reserved for transfection image
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the ChartsSummary zone index.
        /// </summary>
        public int ZoneIndex { get; set; }

        /// <summary>
        /// Gets or sets the ChartsSummary name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets the pixel X offset from the top-left corner of the container(well plate or slide) in the experiment.
        /// </summary>
        public int CoordX { get; set; }

        /// <summary>
        /// Gets or sets the pixel Y offset from the top-left corner of the container(well plate or slide) in the experiment.
        /// </summary>
        public int CoordY { get; set; }

        /// <summary>
        /// Gets or sets the ChartsSummary width.
        /// </summary>
        public int SizeX { get; set; }

        /// <summary>
        /// Gets or sets the ChartsSummary height.
        /// </summary>
        public int SizeY { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Well"/> has images.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has images; otherwise, <c>false</c>.
        /// </value>
        public bool HasImages { get; set; }               
    }
}

using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.ExperimentTemplate
{
    /// <summary>
    /// Sets the exposure and the focus values for each channel.
    /// </summary>
    [Serializable]
    public class CaptureParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CaptureParameters"/> class.
        /// </summary>
        public CaptureParameters()
        {
            // The default is 1, which the property comment lists as Locations mode, not 0.
            CapturingMode = 1;
            // Points at the first image even though Images is still null at this stage.
            SelectedImageIndex = 0;            
        }

        /// <summary>
        /// Gets or sets the capturing mode (0 Images 1 Locations 2 Scanning) .
        /// </summary>
        /// <value>
        /// The capturing mode.
        /// </value>
        public int CapturingMode { get; set; }

        /// <summary>
        /// Gets or sets the channel image coordinates according to maximum image count (e.g. in 8x8 mode - 64 rows.
        /// </summary>
        public ImageCoordinate[] Coordinates { get; set; }

        /// <summary>
        /// Gets or sets the index of the selected image in the list below.
        /// </summary>
        /// <value>
        /// The index of the selected image.
        /// </value>
        public int SelectedImageIndex { get; set; }

        /// <summary>
        /// Gets or sets the images.
        /// </summary>
        public IList<ImageModel> Images { get; set; }
    }
}

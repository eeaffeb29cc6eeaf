using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Core.DisplayOperations
{
    /// <summary>
    /// Interface for SaturationMarkerProcessor. This is an interface for the output terminus of the display pipe.
    /// </summary>
    /// <version> 1.0.0.0 </version>
    [CLSCompliant(true)]
    public interface ISaturationMarkerProcessor
    {
        /// <summary>
        /// Creates a channel image based upon the Original pixels and the rendered pixels. And also uses the additional information of saturation marker processing (created scaled pixels from original pixels) if any otherwise uses the same rendered (intensity scaled by color scaling function - grayscale to rgb) pixels.
        /// </summary>
        /// <param name="originalPixels"> 
        /// This is the original pixels/image loaded.
        /// </param>
        /// <param name="pixels">
        /// This is the image rendered for operations such as scaling, colorize etc.
        /// </param>
        /// <param name="metadata"> 
        /// This holds the image attaching metadata.
        /// </param>
        /// <returns> 
        /// Return an image for display.
        /// </returns>
        /// <version> 1.0.0.0 </version>
        Pixels Render(Pixels originalPixels, Pixels pixels, Dictionary<string, Object> metadata);             
    }

    
}

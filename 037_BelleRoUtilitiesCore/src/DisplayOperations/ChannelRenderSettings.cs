using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Globals;

namespace BelleRo.Utilities.Core.DisplayOperations
{
    /// <summary>
    /// Interface for the pixel scale interfaces. This is an interface for the output terminus of the display pipe for multiple channel images.
    /// </summary>
    /// <version> 1.0.0.0 </version>
    public interface IChannelRenderSettings
    {
        /// <summary>
        /// Gets an instance of pixel scaling with default settings.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        ImageScaleProcessor ScaleFunction { get; }

        /// <summary>
        /// Gets the active scaling function.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        FixedEnumParameter<ScalingFunction> SelectedScalingFunction { get; }

        /// <summary>
        /// Gets the active color function.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        Gray8ToRgb ColorFunction { get; }

        /// <summary>
        /// Gets the value representing whether to render the image for display.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        ValueParameter<Boolean> IsDisplayed { get; }

        /// <summary>
        /// Gets the value representing name of the channel.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        ValueParameter<String> ChannelName { get; }        
    }
        
    /// <summary>
    /// Interface for the multichannel scale interfaces. This is an interface for the output terminus of the display pipe for multiple channel images with saturation marker processing.
    /// </summary>
    /// <version> 1.0.0.0 </version>
    public interface IMultiChannelRenderSettings
    {
        /// <summary>
        /// Gets a value representing whether to show saturation markers.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        ValueParameter<Boolean> ShowSaturationMarkers { get; }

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

    /// <summary>
    /// RGB triple related to the Grayscale image.
    /// </summary>
    /// <param name="width"> Width of the pixel data markers array. </param>
    /// <param name="height"> Height of the pixel data markers array. </param>
    /// <param name="stride"> Stride of the pixel data markers array. </param>
    /// <param name="pixelData">The pixels data marker array.</param>
    /// <version> 1.0.0.0 </version>
    public delegate Int32[] ApplyGray8ToRgb(    
    Int32 width,
    Int32 height,
    Int32 stride,
    Byte[] pixelData);

    /// <summary>
    /// Interface for the Grayscale related classes.
    /// </summary>
    /// <version> 1.0.0.0 </version>
    internal interface IGray8ToRgb
    {            
        /// <summary>
        /// Delegates the task to the color function supported by calling class. 
        /// </summary>
        /// <param name="width"> Width of the pixel data markers array. </param>
        /// <param name="height"> Height of the pixel data markers array. </param>
        /// <param name="stride"> Stride of the pixel data markers array. </param>
        /// <param name="pixelData">The pixels data marker array.</param>
        /// <version> 1.0.0.0 </version>
        Int32[] Apply(
            Int32 width,
            Int32 height,
            Int32 stride,
            Byte[] pixelData);
    }    
}

using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace BelleRo.Measurement
{
    /// <summary>
    /// Obtains the pixels and metadata of the source plane at a location, in the context the
    /// source image came from.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
    public delegate void GetImageAndMetadata(SinglePlaneLocation location, out Pixels pixels, out PlaneMetadata metadata);
}

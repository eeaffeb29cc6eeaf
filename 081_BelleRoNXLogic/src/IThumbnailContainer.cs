/*
 * CLS-compliant contract that exposes a thumbnail together with its pixel data.
 */
using BelleRo.Utilities;
using BelleRo.Utilities.Image;

namespace BelleRo.NX.Logic
{
    [ System.CLSCompliant( true ) ]
    public interface IThumbnailContainer
    {
        IThumbnail Thumbnail { get; }
        Pixels ThumbnailPixels { get; }
    }
}

using System;

namespace BelleRo.Utilities.Image
{
    /// <summary>
    /// The display picture of a plane segmentation, repainted from its objects on Refresh.
    /// </summary>
    internal interface ISegmentationPixels : IDisposable
    {
        Pixels Pixels { get; }

        void Refresh();
    }
}

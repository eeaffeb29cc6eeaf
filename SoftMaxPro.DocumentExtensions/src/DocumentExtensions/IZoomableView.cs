using System;

namespace SoftMaxPro.DocumentExtensions
{
    /// <summary>
    /// A document view that can be zoomed; ZoomFactor is 1 at normal size.
    /// </summary>
    public interface IZoomableView
    {
        event EventHandler ZoomFactorChanged;

        double ZoomFactor { get; }

        void ZoomIn();

        void ZoomOut();

        double GetMinimumZoom();

        double GetMaximumZoom();
    }
}

namespace Pellalin.NX.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using BelleRo.NX.DataVisualizationControls;
    using BelleRo.NX.Logic;
    using Rectangle = BelleRo.Utilities.Rectangle;

    /// <summary>
    /// Region display that follows the zoom, pan and scroll of the well display container.
    /// </summary>
    public class WellRegionDisplay : RegionDisplay
    {
        /// <summary>
        /// Updates the zoom.
        /// </summary>
        protected override void UpdateZoom()
        {
            var regionManager = RegionManager;
            if (regionManager != null)
            {
                double ratio = _Ratio;
                double zoom = _Zoom;

                // The region manager takes the combined source-to-screen and zoom scale.
                regionManager.Zoom = ratio*zoom;

                var wSource = ratio*regionManager.SourcePixelsWidth;
                var hSource = ratio*regionManager.SourcePixelsHeight;

                // Scales about the centre of the scaled source area and then adds the shared pan
                // and scroll. Example: width 400 at zoom 2 shifts by -200 before Pan is added.
                var dx = (-wSource*(zoom - 1)/2) + _Pan;
                var dy = (-hSource*(zoom - 1)/2) + _Scroll;

                RenderTransform = new MatrixTransform(zoom, 0, 0, zoom, dx, dy);
            }
        }

        /// <summary>
        /// Content arrangement.
        /// </summary>
        /// <param name="arrangeSize">The computed size that is used to arrange the content.</param>
        /// <returns>
        /// The size of the control.
        /// </returns>
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeSize)
        {
            // Recomputed on every arrange, because Zoom, Pan, Scroll and the ratio are all
            // AffectsArrange and inherited from the container.
            UpdateZoom();
            return base.ArrangeOverride(arrangeSize);
        }

        private double _Zoom
        {
            // Read through the inherited attached property, so the value comes from the enclosing
            // WellDisplayContainer.
            get { return (double)GetValue(WellDisplayContainer.ZoomProperty); }
        }

        private double _Ratio
        {
            get { return (double)GetValue(WellDisplayContainer.SourceToScreenPixelRatioProperty); }
        }

        private double _Pan
        {
            get { return (double)GetValue(WellDisplayContainer.PanProperty); }
        }

        private double _Scroll
        {
            get { return (double)GetValue(WellDisplayContainer.ScrollProperty); }
        }
    }
}

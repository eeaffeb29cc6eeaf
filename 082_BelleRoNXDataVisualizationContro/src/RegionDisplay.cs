/*
 * Shows a region manager's drawing as an image: setting RegionManager replaces Source with its
 * RegionDrawing, or with an empty DrawingImage when null, and each Zoom change is forwarded to the
 * manager through UpdateZoom.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using BelleRo.Utilities;

namespace BelleRo.NX.DataVisualizationControls
{
    public class RegionDisplay : Image
    {
        public static readonly DependencyProperty RegionManagerProperty =
            DependencyProperty.Register(
                "RegionManager",
                typeof(IRegionManager),
                typeof(RegionDisplay),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    _OnRegionManagerChanged));

        private static void _OnRegionManagerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RegionDisplay image = (RegionDisplay)d;
            image._UpdateFromSource();
        }


        public IRegionManager RegionManager
        {
            get { return (IRegionManager)GetValue(RegionManagerProperty); }
            set { SetValue(RegionManagerProperty, value); }
        }
        
        public RegionDisplay()
        {
            // Starting from an empty DrawingImage means Source is not null before a manager is
            // set.
            Source = new DrawingImage();
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.NearestNeighbor);
        }


        private void _UpdateFromSource()
        {
            Source = (RegionManager != null) ? RegionManager.RegionDrawing : new DrawingImage();
        }

        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register(
                "Zoom",
                typeof(double),
                typeof(RegionDisplay),
                new FrameworkPropertyMetadata(
                    (double)1, 
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    _OnZoomChanged));

        private static void _OnZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RegionDisplay image = (RegionDisplay)d;
            image.UpdateZoom();
        }

        /// <summary>
        /// Forwards Zoom only when a manager is set, the element has been laid out with nonzero
        /// height and the manager reports source pixels; otherwise this change is not passed on.
        /// Derived classes may override it.
        /// </summary>
        protected virtual void UpdateZoom()
        {
            if ((RegionManager != null) && (ActualHeight > 0) && (RegionManager.SourcePixelsHeight > 0))
            {
                RegionManager.Zoom = Zoom;
            }
        }
        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

    }
}

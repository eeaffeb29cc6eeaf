/*
 * Builds a zoomable image view: a Grid that holds nested grids, a ZoomControl and an Image whose
 * source is bound to SettingsAppliedImageBitmapSource on the DataContext. When it is created with
 * a view model, its own dependency properties and the ZoomControl's zoom, mode and zoom-box
 * properties are bound to matching view-model properties. Region selections raised by the
 * ZoomControl become either a crop rectangle, pushed out through OnScreenCropRect, or a plain
 * selection, pushed out through SelectedRegion. The constructor is private, so instances come only
 * from the static Generate methods, which run Initialize before returning.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using WPFExtensions.Controls;
using Image = System.Windows.Controls.Image;

namespace GALRARIX.ZoomableImageControl
{
    internal class ImageControl : Grid, IImageControl
    {
        /// <summary>
        /// Created in the constructor so that Generate can bind its properties before Initialize
        /// sets its content and subscribes to RegionSelected.
        /// </summary>
        private readonly ZoomControl mZoomControl;
        private Image mImage;
        private Grid mGrid;

        /// <summary>
        /// Defaults to true. OnAllowCropModified copies later changes onto the ZoomControl's draw
        /// button. The default itself is not copied, because WPF calls the callback only when the
        /// value changes.
        /// </summary>
        public static readonly DependencyProperty AllowCropProperty =
            DependencyProperty.Register("AllowCrop", typeof (bool), typeof (ImageControl),
                new PropertyMetadata(true, OnAllowCropModified));

        public static readonly DependencyProperty OnScreenCropRectProperty =
            DependencyProperty.Register("OnScreenCropRect", typeof (Rect), typeof (ImageControl));

        /// <summary>
        /// Written by UpdateSelectedRect and bound OneWayToSource, so the view model receives
        /// selections but never sets this value back.
        /// </summary>
        public static readonly DependencyProperty SelectedRegionProperty =
            DependencyProperty.Register("SelectedRegion", typeof (Rect), typeof (ImageControl), new PropertyMetadata(new Rect()));

        /// <summary>
        /// No bindings and no DataContext are set here, so the image source binding only resolves
        /// once a DataContext is set on the control or inherited from a parent.
        /// </summary>
        internal static IImageControl Generate()
        {
            var ui = new ImageControl();
            ui.Initialize();

            return ui;
        }

        /// <summary>
        /// The bindings are declared before DataContext is assigned in the last step. Their paths
        /// resolve against the view model once it is set.
        /// </summary>
        public static IImageControl Generate(ImageControlViewModel imageControlViewModel)
        {
            var ui = new ImageControl();

            //Handles data messages from inside out
            ui.SetBinding(SelectedRegionProperty, new Binding("SelectedRegion") { Mode = BindingMode.OneWayToSource });
            ui.SetBinding(AllowCropProperty, new Binding("AllowCrop") { Mode = BindingMode.TwoWay });
            ui.SetBinding(OnScreenCropRectProperty, new Binding("OnScreenCropRegion") { Mode = BindingMode.TwoWay });

            //Handles ui messages outside in

            ui.mZoomControl.SetBinding(ZoomControl.ZoomTransformProperty,
                new Binding("ZoomTransformInfo") { Mode = BindingMode.TwoWay });

            ui.mZoomControl.SetBinding(ZoomControl.ModeProperty, new Binding("ZoomControlMode") { Mode = BindingMode.TwoWay });

            ui.mZoomControl.SetBinding(ZoomControl.ModifierModeProperty,
                new Binding("ZoomControlSelectionMode") { Mode = BindingMode.TwoWay });

            ui.mZoomControl.SetBinding(ZoomControl.ZoomBoxProperty,
                new Binding("ZoomBoxRect") { Mode = BindingMode.TwoWay });

            ui.Initialize();
            ui.DataContext = imageControlViewModel;

            return ui;
        }

        private ImageControl()
        {
            mZoomControl = new ZoomControl();
        }

        /// <summary>
        /// Builds the tree Grid &gt; Grid &gt; Grid &gt; ZoomControl &gt; Image and hooks region
        /// selection. Generate calls this once per instance.
        /// </summary>
        private void Initialize()
        {
            mImage = new Image();
            mImage.SourceUpdated += (o, e) =>
                                    {
                                        mImage.Stretch = Stretch.Uniform;
                                        mImage.InvalidateVisual();
                                    };

            // OneWay: the displayed bitmap comes from the view model's rendered output and is
            // never written back.
            mImage.SetBinding(Image.SourceProperty, new Binding("SettingsAppliedImageBitmapSource"){Mode = BindingMode.OneWay});
            mZoomControl.Content = mImage;
            mZoomControl.RegionSelected += ZoomControlOnRegionSelected;

            var grid = new Grid();
            grid.Children.Add(mZoomControl);

            mGrid = new Grid();
            // Left margin 5 and right margin -5 shift the zoom area 5 pixels to the right without
            // narrowing it. The bottom margin of 3 leaves a strip below.
            grid.Margin = new Thickness(5, 0, -5, 3);
            mGrid.Children.Add(grid);

            mImage.Focusable = true;
            Children.Add(mGrid);
        }

        public bool AllowCrop
        {
            get { return (bool)GetValue(AllowCropProperty); }
            set { SetValue(AllowCropProperty, value); }
        }

        public Rect OnScreenCropRect
        {
            get { return (Rect)GetValue(OnScreenCropRectProperty); }
            set { SetValue(OnScreenCropRectProperty, value); }
        }

        public Rect SelectedRegion
        {
            get { return (Rect)GetValue(SelectedRegionProperty); }
            set { SetValue(SelectedRegionProperty, value); }
        }

        /// <summary>
        /// Copies the new AllowCrop value to IsDrawButtonEnabled and treats any non-bool value as
        /// false.
        /// </summary>
        private static void OnAllowCropModified(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var imageControl = dependencyObject as ImageControl;
            if (imageControl != null)
            {
                imageControl.mZoomControl.IsDrawButtonEnabled = dependencyPropertyChangedEventArgs.NewValue as bool? ?? false;
            }
        }

        private void UpdateSelectedRect()
        {
            Rect selectedRect = GetSelectedRect();
            SelectedRegion = selectedRect;
        }

        /// <summary>
        /// Returns the ZoomControl's selection. It returns a zero rectangle instead when the image
        /// is not attached to a presentation source, or when the selection is empty or lacks a
        /// positive width or height.
        /// </summary>
        private Rect GetSelectedRect()
        {
            if (PresentationSource.FromVisual(mImage) == null)
            {
                return new Rect(0,0,0,0);
            }

            Rect selectedZoomRect = mZoomControl.GetRectOnZoomContent();

            if (selectedZoomRect.IsEmpty || selectedZoomRect.Height < double.Epsilon || selectedZoomRect.Width < double.Epsilon)
            {
                return new Rect(0, 0, 0, 0);
            }

            return selectedZoomRect;
        }

        /// <summary>
        /// In SelectCropRegion mode an accepted crop switches the ZoomControl back to Zoom with no
        /// modifier, while a rejected one leaves both modes unchanged. Every other mode only
        /// publishes the selection through SelectedRegion.
        /// </summary>
        private void ZoomControlOnRegionSelected(object sender, RegionSelectedEventArgs eventArgs)
        {
            if (eventArgs.Mode == ZoomViewModifierMode.SelectCropRegion)
            {
                if (!CropCanExecute()) return;

                OnCropExecuted();

                mZoomControl.Mode = ZoomControlModes.Zoom;
                mZoomControl.ModifierMode = ZoomViewModifierMode.None;
            }
            else
            {
                UpdateSelectedRect();
            }
        }

        /// <summary>
        /// Publishes the crop through OnScreenCropRect, which the view model turns into
        /// percentages, and then resets the zoom box. A degenerate selection leaves both untouched.
        /// </summary>
        private void OnCropExecuted()
        {
            var selectedZoomRect = mZoomControl.GetRectOnZoomContent();

            if (selectedZoomRect.IsEmpty || selectedZoomRect.Height < double.Epsilon || selectedZoomRect.Width < double.Epsilon)
            {
                return;
            }

            OnScreenCropRect = selectedZoomRect;
            mZoomControl.ZoomBoxReset();
        }

        /// <summary>
        /// Cropping needs an image source, a ZoomControl attached to a presentation source and a
        /// selection with nonzero area.
        /// </summary>
        private bool CropCanExecute()
        {
            if (mImage.Source == null) return false;
            if (PresentationSource.FromVisual(mZoomControl) == null) return false;

            var selectedZoomRect = mZoomControl.GetRectOnZoomContent();

            if (selectedZoomRect.IsEmpty ||  Math.Abs(selectedZoomRect.Height * selectedZoomRect.Width ) < double.Epsilon)
            {
                return false;
            }

            return true;
        }

        public UIElement GetControlUI()
        {
            return this;
        }

        #region IDisposable

        #region Finalization

        /// <summary>
        /// Public implementation of the Dispose method for the derived classes.
        /// Changed to public non virtual as in
        /// http://msdn.microsoft.com/en-us/library/b1yfkh5e.aspx.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Finalization

        private bool mDisposed;

        /// <summary>
        /// Dispose the derived class. Cleans up managed and nmanaged resources.
        /// </summary>
        /// <param name="disposing">True if Dispose from Dispose (), false if from finalizer.</param>
        private void Dispose(bool disposing)
        {
            if (!mDisposed)
            {
                if (disposing)
                {
                    // Managed resources
                    if (mImage != null)
                    {
                        mImage = null;
                    }
                }
            }

            // No more cleanup required in base
            mDisposed = true;
        }

        #endregion IDisposable
    }
}

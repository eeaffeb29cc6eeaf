using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using BelleRo.Globals;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using Key = System.Windows.Input.Key;

namespace BelleRo.NX.DataVisualizationControls {
    public class LiveImageDisplay : DVGridElement, System.Windows.Markup.IComponentConnector {
        public static readonly DependencyProperty HighQualityScalingProperty =
            DependencyProperty.Register("HighQualityScaling", typeof(bool), typeof(LiveImageDisplay),
                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, _HighQualityScalingChanged));
       public static readonly DependencyProperty PixelDataProperty =
            DependencyProperty.Register("PixelData", typeof(Pixels), typeof(LiveImageDisplay),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, null));

        public static readonly DependencyProperty ZoomControlProperty =
            DependencyProperty.Register("ZoomControl", typeof(ImageZoomControl), typeof(LiveImageDisplay),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, _HandleChanged));

        static readonly DependencyProperty MouseRouterProperty =
            DependencyProperty.Register("MouseRouter", typeof(object), typeof(LiveImageDisplay),
                                        new FrameworkPropertyMetadata(null, _OnMouseRouterChanged));

        public static readonly DependencyProperty RegionVisibilityProperty = DependencyProperty.Register(
            "RegionVisibility", typeof(Visibility), typeof(LiveImageDisplay), new PropertyMetadata(Visibility.Visible, _RegionVisibilityChanged));

        ZoomHandler _zoomhandler;
        bool _isRegionClicked;
        bool _mouseDown;
        IMouseRouter _mouseRouter;

        public LiveImageDisplay() {
            InitializeComponent();
            SetBinding(MouseRouterProperty, "MouseRouter");

            var rawValueBinding = new Binding("MouseRouter.MouseCursor") { Converter = new DVCursorTypeToCursorConverter() };

            Focusable = true;
            SetBinding(CursorProperty, rawValueBinding);
        }

        public bool HighQualityScaling {
            get { return (bool) GetValue(HighQualityScalingProperty); }
            set { SetValue(HighQualityScalingProperty, value); }
        }

        static void _HighQualityScalingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
        }

        /**
         *  The code-behind is used because the handling is an accurate translation of the mouse
         *  coordinates from the on-screen representation to the real world, a fundamental part
         *  of the API called MouseRouter
         */

        public Pixels PixelData {
            get { return (Pixels) GetValue(PixelDataProperty); }
            set { SetValue(PixelDataProperty, value); }
        }

        bool _IsPanable() {
            return !_isRegionClicked || _IsMouseRedirected();
        }

        public ImageZoomControl ZoomControl {
            get { return (ImageZoomControl) GetValue(ZoomControlProperty); }
            set { SetValue(ZoomControlProperty, value); }
        }

        static void _HandleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var control = d as LiveImageDisplay;
            if (control != null) {
                control.ZoomControl = (ImageZoomControl) e.NewValue;
                if (control._zoomhandler == null) {
                    control._zoomhandler = new ZoomHandler(control.ZoomControl);
                }
            }
        }

        bool _IsMouseRedirected() {
            return Keyboard.IsKeyDown(Key.Space);
        }

        // Overridden these events to add mouse control over the image.
        protected override void OnMouseDown(MouseButtonEventArgs e) {
            Focus();

            _mouseDown = true;
            if (_mouseRouter == null) {
                base.OnMouseDown(e);
                return;
            }
            if (_zoomhandler == null) {
                return;
            }

            Mouse.Capture(this);

            if (_IsMouseRedirected()) {
                _zoomhandler.HandleMouseDown(e, this);
            } else {
                var newMousePosition = _GetPixelCoordinate(e.GetPosition(PixelControl));
                _isRegionClicked = _mouseRouter.MouseDown(DataContext, _GetActiveLayer(), newMousePosition, e);
                if (_IsPanable()) {
                    _zoomhandler.HandleMouseDown(e, this);
                } else {
                    _zoomhandler.InitialClickPosition = e.GetPosition(this);
                }
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e) {
            _mouseDown = false;
            if (_mouseRouter == null) {
                base.OnMouseUp(e);
                return;
            }
            if (_zoomhandler == null) {
                return;
            }

            if (!_IsMouseRedirected()) {
                var newMousePosition = _GetPixelCoordinate(e.GetPosition(PixelControl));
                _mouseRouter.MouseUp(DataContext, _GetActiveLayer(), newMousePosition, e);
            }
            _zoomhandler.HandleMouseUp();
            Mouse.Capture(null);
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            if (_mouseRouter == null) {
                base.OnMouseMove(e);
                return;
            }
            if (_zoomhandler == null) {
                return;
            }

            if (_IsMouseRedirected()) {
                if (_mouseDown) {
                    _zoomhandler.HandleMouseMove(e, this, false);
                }
            } else {
                var newMousePosition = _GetPixelCoordinate(e.GetPosition(PixelControl));
                _mouseRouter.MouseMove(DataContext, _GetActiveLayer(), newMousePosition, e);
                if (_IsPanable()) {
                    _zoomhandler.HandleMouseMove(e, this, false);
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            if (e.Key.Equals(Key.Space) && _mouseDown && _zoomhandler != null) {
                _zoomhandler.HandleKeyDown();
            }
        }

        protected override void OnKeyUp(KeyEventArgs e) {
            if (_zoomhandler != null) {
                _zoomhandler.HandleKeyUp();
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e) {
            if (_zoomhandler == null) {
                return;
            }

            _zoomhandler.HandleMouseWheel(e);

            Action action = () => {
                if (_mouseRouter == null) {
                    return;
                }
                var newMousePosition = _GetPixelCoordinate(e.GetPosition(PixelControl));
                _mouseRouter.MouseMove(DataContext, _GetActiveLayer(), newMousePosition, e);
            };

            AppContext.BeginInvokeAtLowPriority(action);
        }

        ImageDisplayLayer _GetActiveLayer() {
            return ImageDisplayLayer.Graphical;
        }

        protected override void OnMouseLeave(MouseEventArgs e) {
            if (_mouseRouter == null) {
                base.OnMouseLeave(e);
                return;
            }
            _mouseRouter.MouseLeave(DataContext, e);
        }

        /// <summary>
        /// Gets the coordinate from the on-screen representation of the image to the real world
        /// </summary>
        /// <param name="imagePosition">the X and Y position based on the on-screen representation of the image</param>
        /// <returns>The position in image pixel coordinates</returns>
        Point _GetPixelCoordinate(Point imagePosition) {
            var returned = imagePosition;
            if (PixelControl.Source != null) {
                returned.X = returned.X * PixelControl.Source.Width / PixelControl.ActualWidth;
                returned.Y = returned.Y * PixelControl.Source.Height / PixelControl.ActualHeight;
            }
            return returned;
        }

        static void _OnMouseRouterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var control = (LiveImageDisplay) d;
            var newProvider = e.NewValue as IMouseRouter;
            control._UpdateMouseRouter(newProvider);
        }

        void _UpdateMouseRouter(IMouseRouter mouseRouter) {
            _mouseRouter = mouseRouter;
        }

        public IMouseRouter MouseRouter {
            get { return (IMouseRouter) GetValue(MouseRouterProperty); }
            set { SetValue(MouseRouterProperty, value); }
        }

        static void _RegionVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var liveImage = d as LiveImageDisplay;
            if (liveImage != null) {
                liveImage.RegionControl.Visibility = ((Visibility) e.NewValue);
            }
        }

        public Visibility RegionVisibility {
            get { return (Visibility) GetValue(RegionVisibilityProperty); }
            set { SetValue(RegionVisibilityProperty, value); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal PixelsDisplay PixelControl;

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal RegionDisplay RegionControl;

        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/BelleRo.NX.DataVisualizationControls;component/liveimagedisplay.xaml", System.UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes"),
        SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily"),
        SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId) {
            case 1:
                this.PixelControl = ((PixelsDisplay)(target));
                break;
            case 2:
                this.RegionControl = ((RegionDisplay)(target));
                break;
            default:
                this._contentLoaded = true;
                break;
            }
        }
    }
}

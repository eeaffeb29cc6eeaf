// Stands in for the outside WPFExtensions zoom/pan control (WPFExtensions.Controls.ZoomControl),
// which is not served here. It hosts its content unscaled; a mouse drag over the content while a
// modifier mode is set becomes the zoom box and is reported through RegionSelected.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WPFExtensions.ValueConverters;

namespace WPFExtensions.Controls
{
    public enum ZoomControlModes
    {
        Zoom
    }

    public enum ZoomViewModifierMode
    {
        None,
        SelectCropRegion
    }

    public class RegionSelectedEventArgs : EventArgs
    {
        public RegionSelectedEventArgs(ZoomViewModifierMode mode)
        {
            Mode = mode;
        }

        public ZoomViewModifierMode Mode { get; private set; }
    }

    /// <summary>
    /// This stub shows its content at its own size and ignores the mouse wheel, whereas the
    /// library's zoom control scales its content and zooms when the wheel turns.
    /// </summary>
    public class ZoomControl : ContentControl
    {
        public static readonly DependencyProperty ZoomTransformProperty =
            DependencyProperty.Register("ZoomTransform", typeof(TransformInfo), typeof(ZoomControl));

        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register("Mode", typeof(ZoomControlModes), typeof(ZoomControl), new PropertyMetadata(ZoomControlModes.Zoom));

        public static readonly DependencyProperty ModifierModeProperty =
            DependencyProperty.Register("ModifierMode", typeof(ZoomViewModifierMode), typeof(ZoomControl), new PropertyMetadata(ZoomViewModifierMode.None));

        public static readonly DependencyProperty ZoomBoxProperty =
            DependencyProperty.Register("ZoomBox", typeof(Rect), typeof(ZoomControl), new PropertyMetadata(Rect.Empty));

        private Point? mDragStart;

        public event EventHandler<RegionSelectedEventArgs> RegionSelected;

        public ZoomControlModes Mode
        {
            get { return (ZoomControlModes)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        public ZoomViewModifierMode ModifierMode
        {
            get { return (ZoomViewModifierMode)GetValue(ModifierModeProperty); }
            set { SetValue(ModifierModeProperty, value); }
        }

        public Rect ZoomBox
        {
            get { return (Rect)GetValue(ZoomBoxProperty); }
            set { SetValue(ZoomBoxProperty, value); }
        }

        public bool IsDrawButtonEnabled { get; set; }

        /// <summary>
        /// The zoom box in the content's coordinates.
        /// </summary>
        public Rect GetRectOnZoomContent()
        {
            return ZoomBox;
        }

        public void ZoomBoxReset()
        {
            ZoomBox = Rect.Empty;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            var content = Content as IInputElement;
            if (ModifierMode == ZoomViewModifierMode.None || content == null) return;

            mDragStart = e.GetPosition(content);
            CaptureMouse();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (mDragStart == null) return;

            ReleaseMouseCapture();
            ZoomBox = new Rect(mDragStart.Value, e.GetPosition((IInputElement)Content));
            mDragStart = null;

            RegionSelected?.Invoke(this, new RegionSelectedEventArgs(ModifierMode));
        }
    }
}

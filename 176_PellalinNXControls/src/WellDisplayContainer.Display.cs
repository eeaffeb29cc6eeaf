/*
 * Registers the container's display dependency properties and their CLR wrappers. Five of them,
 * DynamicRange, DisplaySettings, WindowLayoutChanged, ZoomRatio and Region, bind two-way by
 * default, so a value the container changes flows back to the bound source without Mode=TwoWay in
 * the XAML; the other five bind one-way unless a binding asks otherwise.
 */
namespace Pellalin.NX.Controls
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// The display settings that a well display container carries for its content: the image and its
    /// dynamic range, display settings, regions and zoom ratio (two-way), the decoration drawn around it,
    /// the pattern shown where there is no image and an overlay of information.
    /// </summary>
    public partial class WellDisplayContainer
    {
        /// <summary>
        /// Typed object with a null default, so any value can be bound and nothing is converted or
        /// checked at this level.
        /// </summary>
        public static readonly DependencyProperty DynamicRangeProperty =
            DependencyProperty.Register("DynamicRange", typeof(object), typeof(WellDisplayContainer), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty DisplaySettingsProperty =
            DependencyProperty.Register("DisplaySettings", typeof(object), typeof(WellDisplayContainer), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The image binds one-way by default, so a binding that gives no mode never writes an
        /// image back to its source.
        /// </summary>
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(object), typeof(WellDisplayContainer), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));

        /// <summary>
        /// Two-way like the zoom and region, so a value set from inside the container reaches the
        /// bound source.
        /// </summary>
        public static readonly DependencyProperty WindowLayoutChangedProperty =
            DependencyProperty.Register("WindowLayoutChanged", typeof(object), typeof(WellDisplayContainer), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ZoomRatioProperty =
            DependencyProperty.Register("ZoomRatio", typeof(object), typeof(WellDisplayContainer), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty RegionProperty =
            DependencyProperty.Register("Region", typeof(object), typeof(WellDisplayContainer), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Default Transparent; together with a thickness of 0.0, a container with neither set
        /// carries a decoration of no colour and no width.
        /// </summary>
        public static readonly DependencyProperty DecorationColorProperty =
            DependencyProperty.Register("DecorationColor", typeof(Color), typeof(WellDisplayContainer), new FrameworkPropertyMetadata(Colors.Transparent, FrameworkPropertyMetadataOptions.None));

        /// <summary>
        /// The default is written 0.0 because WPF requires the default value's type to match the
        /// registered type; an int 0 would fail registration.
        /// </summary>
        public static readonly DependencyProperty DecorationThicknessProperty =
            DependencyProperty.Register("DecorationThickness", typeof(double), typeof(WellDisplayContainer), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.None));

        public static readonly DependencyProperty BlankPatternProperty =
            DependencyProperty.Register("BlankPattern", typeof(string), typeof(WellDisplayContainer), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));

        public static readonly DependencyProperty InfoOverlayProperty =
            DependencyProperty.Register("InfoOverlay", typeof(object), typeof(WellDisplayContainer), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));

        /// <summary>
        /// Bindings, styles and animations set the dependency property directly and skip these
        /// wrappers, so the wrappers must do nothing beyond GetValue and SetValue.
        /// </summary>
        public object DynamicRange
        {
            get { return GetValue(DynamicRangeProperty); }
            set { SetValue(DynamicRangeProperty, value); }
        }

        public object DisplaySettings
        {
            get { return GetValue(DisplaySettingsProperty); }
            set { SetValue(DisplaySettingsProperty, value); }
        }

        public object Image
        {
            get { return GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public object WindowLayoutChanged
        {
            get { return GetValue(WindowLayoutChangedProperty); }
            set { SetValue(WindowLayoutChangedProperty, value); }
        }

        public object ZoomRatio
        {
            get { return GetValue(ZoomRatioProperty); }
            set { SetValue(ZoomRatioProperty, value); }
        }

        public object Region
        {
            get { return GetValue(RegionProperty); }
            set { SetValue(RegionProperty, value); }
        }

        public Color DecorationColor
        {
            // The unboxing cast cannot fail because the property is registered as Color with a
            // Color default.
            get { return (Color)GetValue(DecorationColorProperty); }
            set { SetValue(DecorationColorProperty, value); }
        }

        public double DecorationThickness
        {
            get { return (double)GetValue(DecorationThicknessProperty); }
            set { SetValue(DecorationThicknessProperty, value); }
        }

        public string BlankPattern
        {
            // May return null, the registered default, when no pattern is set.
            get { return (string)GetValue(BlankPatternProperty); }
            set { SetValue(BlankPatternProperty, value); }
        }

        public object InfoOverlay
        {
            get { return GetValue(InfoOverlayProperty); }
            set { SetValue(InfoOverlayProperty, value); }
        }
    }
}

/*
 * Declares one dependency property per chart setting, each with a CLR wrapper that only forwards
 * to GetValue and SetValue. Every property is typed object, defaults to null and has no metadata
 * flags or callbacks. No code here reads, checks or converts the values; they are only stored.
 * Each reads as null until it is set or bound, and none binds two-way unless a binding asks for
 * it.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelleRo.Controls
{
	/// <summary>
	/// Holds a chart's data source and its display settings (charts, grid lines, margins, axis names and
	/// labels, titles and colours), each bindable.
	/// </summary>
	public class ChartingControl : Control
	{
		/// <summary>
		/// Registered as object rather than a collection type, so a single chart, a list or any
		/// other value is accepted, and nothing here enumerates it.
		/// </summary>
		public static readonly DependencyProperty ChartsProperty =
				DependencyProperty.Register("Charts", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// Because the property type is object, no type converter runs when this is set from XAML.
		/// A colour name stays a string and a Brush stays a Brush, each stored as given.
		/// </summary>
		public static readonly DependencyProperty GridLinesStrokeProperty =
				DependencyProperty.Register("GridLinesStroke", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// The visibility flag is held as object, so true, "True" and Visibility.Visible are stored
		/// as three different values, and whatever reads it must handle each form it is given.
		/// </summary>
		public static readonly DependencyProperty GridLinesVisibleProperty =
				DependencyProperty.Register("GridLinesVisible", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// The four margins are separate properties rather than one Thickness, so setting one
		/// leaves the other three null.
		/// </summary>
		public static readonly DependencyProperty ChartMarginTopProperty =
				DependencyProperty.Register("ChartMarginTop", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty ChartMarginLeftProperty =
				DependencyProperty.Register("ChartMarginLeft", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty ChartMarginRightProperty =
				DependencyProperty.Register("ChartMarginRight", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty ChartMarginBottomProperty =
				DependencyProperty.Register("ChartMarginBottom", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// Axis visibility, like every flag here, has no boolean default: an unset axis reads as
		/// null, not as true or false.
		/// </summary>
		public static readonly DependencyProperty YAxisVisibleProperty =
				DependencyProperty.Register("YAxisVisible", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty XAxisVisibleProperty =
				DependencyProperty.Register("XAxisVisible", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// The X-axis name, X-axis label, title and footer groups repeat one pattern of visibility,
		/// font size and colour. Adding a setting means adding both the registered field and a
		/// wrapper whose name matches the registered name string.
		/// </summary>
		public static readonly DependencyProperty XAxisNameVisibleProperty =
				DependencyProperty.Register("XAxisNameVisible", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty XAxisNameFontSizeProperty =
				DependencyProperty.Register("XAxisNameFontSize", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty XAxisNameColorProperty =
				DependencyProperty.Register("XAxisNameColor", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// Orientation is stored as given; no range or enum check limits it.
		/// </summary>
		public static readonly DependencyProperty XAxisLabelOrientationProperty =
				DependencyProperty.Register("XAxisLabelOrientation", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty XAxisLabelFontSizeProperty =
				DependencyProperty.Register("XAxisLabelFontSize", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty XAxisLabelColorProperty =
				DependencyProperty.Register("XAxisLabelColor", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// The Y-axis group mirrors the X-axis group name for name with no shared code, so the two
		/// sets stay alike only by hand.
		/// </summary>
		public static readonly DependencyProperty YAxisNameVisibleProperty =
				DependencyProperty.Register("YAxisNameVisible", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty YAxisNameFontSizeProperty =
				DependencyProperty.Register("YAxisNameFontSize", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty YAxisNameColorProperty =
				DependencyProperty.Register("YAxisNameColor", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty YAxisLabelOrientationProperty =
				DependencyProperty.Register("YAxisLabelOrientation", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty YAxisLabelFontSizeProperty =
				DependencyProperty.Register("YAxisLabelFontSize", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty YAxisLabelColorProperty =
				DependencyProperty.Register("YAxisLabelColor", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// Title and footer settings are separate, so hiding the title leaves the footer's
		/// visibility as it was.
		/// </summary>
		public static readonly DependencyProperty GraphTitleVisibleProperty =
				DependencyProperty.Register("GraphTitleVisible", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty GraphTitleFontSizeProperty =
				DependencyProperty.Register("GraphTitleFontSize", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty GraphTitleColorProperty =
				DependencyProperty.Register("GraphTitleColor", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty GraphFooterTitleVisibleProperty =
				DependencyProperty.Register("GraphFooterTitleVisible", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty GraphFooterTitleFontSizeProperty =
				DependencyProperty.Register("GraphFooterTitleFontSize", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty GraphFooterTitleColorProperty =
				DependencyProperty.Register("GraphFooterTitleColor", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// Colours are plain objects too; none is coerced to a Color or a Brush here.
		/// </summary>
		public static readonly DependencyProperty ChartColorProperty =
				DependencyProperty.Register("ChartColor", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty PlotBackgroundColorProperty =
				DependencyProperty.Register("PlotBackgroundColor", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// The data source has no ordering tie to the display settings. Since no property has a
		/// change callback, setting it triggers nothing in this class.
		/// </summary>
		public static readonly DependencyProperty DataSourceProperty =
				DependencyProperty.Register("DataSource", typeof(object), typeof(ChartingControl), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// Bindings and XAML reach the value through the registered field and bypass the wrapper,
		/// so logic added to any wrapper would not run for them.
		/// </summary>
		public object Charts
		{
			get { return GetValue(ChartsProperty); }
			set { SetValue(ChartsProperty, value); }
		}

		public object GridLinesStroke
		{
			get { return GetValue(GridLinesStrokeProperty); }
			set { SetValue(GridLinesStrokeProperty, value); }
		}

		/// <summary>
		/// Returns the stored object without a cast, unlike a typed wrapper, so callers must test
		/// its type before using it as a bool or a Visibility.
		/// </summary>
		public object GridLinesVisible
		{
			get { return GetValue(GridLinesVisibleProperty); }
			set { SetValue(GridLinesVisibleProperty, value); }
		}

		public object ChartMarginTop
		{
			get { return GetValue(ChartMarginTopProperty); }
			set { SetValue(ChartMarginTopProperty, value); }
		}

		public object ChartMarginLeft
		{
			get { return GetValue(ChartMarginLeftProperty); }
			set { SetValue(ChartMarginLeftProperty, value); }
		}

		public object ChartMarginRight
		{
			get { return GetValue(ChartMarginRightProperty); }
			set { SetValue(ChartMarginRightProperty, value); }
		}

		public object ChartMarginBottom
		{
			get { return GetValue(ChartMarginBottomProperty); }
			set { SetValue(ChartMarginBottomProperty, value); }
		}

		public object YAxisVisible
		{
			get { return GetValue(YAxisVisibleProperty); }
			set { SetValue(YAxisVisibleProperty, value); }
		}

		public object XAxisVisible
		{
			get { return GetValue(XAxisVisibleProperty); }
			set { SetValue(XAxisVisibleProperty, value); }
		}

		public object XAxisNameVisible
		{
			get { return GetValue(XAxisNameVisibleProperty); }
			set { SetValue(XAxisNameVisibleProperty, value); }
		}

		/// <summary>
		/// Font sizes are objects too. A number written in XAML arrives as a string such as "12",
		/// because no double converter applies to an object property.
		/// </summary>
		public object XAxisNameFontSize
		{
			get { return GetValue(XAxisNameFontSizeProperty); }
			set { SetValue(XAxisNameFontSizeProperty, value); }
		}

		public object XAxisNameColor
		{
			get { return GetValue(XAxisNameColorProperty); }
			set { SetValue(XAxisNameColorProperty, value); }
		}

		public object XAxisLabelOrientation
		{
			get { return GetValue(XAxisLabelOrientationProperty); }
			set { SetValue(XAxisLabelOrientationProperty, value); }
		}

		public object XAxisLabelFontSize
		{
			get { return GetValue(XAxisLabelFontSizeProperty); }
			set { SetValue(XAxisLabelFontSizeProperty, value); }
		}

		public object XAxisLabelColor
		{
			get { return GetValue(XAxisLabelColorProperty); }
			set { SetValue(XAxisLabelColorProperty, value); }
		}

		public object YAxisNameVisible
		{
			get { return GetValue(YAxisNameVisibleProperty); }
			set { SetValue(YAxisNameVisibleProperty, value); }
		}

		public object YAxisNameFontSize
		{
			get { return GetValue(YAxisNameFontSizeProperty); }
			set { SetValue(YAxisNameFontSizeProperty, value); }
		}

		public object YAxisNameColor
		{
			get { return GetValue(YAxisNameColorProperty); }
			set { SetValue(YAxisNameColorProperty, value); }
		}

		public object YAxisLabelOrientation
		{
			get { return GetValue(YAxisLabelOrientationProperty); }
			set { SetValue(YAxisLabelOrientationProperty, value); }
		}

		public object YAxisLabelFontSize
		{
			get { return GetValue(YAxisLabelFontSizeProperty); }
			set { SetValue(YAxisLabelFontSizeProperty, value); }
		}

		public object YAxisLabelColor
		{
			get { return GetValue(YAxisLabelColorProperty); }
			set { SetValue(YAxisLabelColorProperty, value); }
		}

		/// <summary>
		/// GetValue returns the registered null default when nothing is set, so this getter never
		/// throws but may return null.
		/// </summary>
		public object GraphTitleVisible
		{
			get { return GetValue(GraphTitleVisibleProperty); }
			set { SetValue(GraphTitleVisibleProperty, value); }
		}

		public object GraphTitleFontSize
		{
			get { return GetValue(GraphTitleFontSizeProperty); }
			set { SetValue(GraphTitleFontSizeProperty, value); }
		}

		public object GraphTitleColor
		{
			get { return GetValue(GraphTitleColorProperty); }
			set { SetValue(GraphTitleColorProperty, value); }
		}

		public object GraphFooterTitleVisible
		{
			get { return GetValue(GraphFooterTitleVisibleProperty); }
			set { SetValue(GraphFooterTitleVisibleProperty, value); }
		}

		public object GraphFooterTitleFontSize
		{
			get { return GetValue(GraphFooterTitleFontSizeProperty); }
			set { SetValue(GraphFooterTitleFontSizeProperty, value); }
		}

		public object GraphFooterTitleColor
		{
			get { return GetValue(GraphFooterTitleColorProperty); }
			set { SetValue(GraphFooterTitleColorProperty, value); }
		}

		/// <summary>
		/// Setting null stores null as a local value, which outranks styles and differs from
		/// ClearValue, which returns the property to its default.
		/// </summary>
		public object ChartColor
		{
			get { return GetValue(ChartColorProperty); }
			set { SetValue(ChartColorProperty, value); }
		}

		public object PlotBackgroundColor
		{
			get { return GetValue(PlotBackgroundColorProperty); }
			set { SetValue(PlotBackgroundColorProperty, value); }
		}

		/// <summary>
		/// A one-way binding updates this stored value, and nothing in the class reacts to the
		/// change.
		/// </summary>
		public object DataSource
		{
			get { return GetValue(DataSourceProperty); }
			set { SetValue(DataSourceProperty, value); }
		}
	}
}

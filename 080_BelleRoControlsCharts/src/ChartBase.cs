namespace BelleRo.Controls.Charts
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Data;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Data;
  using System.Windows.Input;
  using System.Windows.Media;

  using Abt.Controls.SciChart;
  using Abt.Controls.SciChart.Extensions;
  using Abt.Controls.SciChart.Numerics;

  using BelleRo.Globals;
  using BelleRo.Utilities;
  using Color = System.Drawing.Color;
  using Range = Abt.Controls.SciChart.Range<double>;

  /// <summary>
  /// Base class for 2D Charts.
  /// </summary>
  [CLSCompliant(false)]
  public class ChartBase : UserControl
  {

    #region Data

    /// <summary>
    /// The dependency property backing the <see cref="Data"/> property.
    /// </summary>
    public static readonly DependencyProperty DataProperty = DependencyProperty.Register(
      "Data",
      typeof(DataTable),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, _HandleDataChanged));

    /// <summary>
    /// Gets/sets the data table containing data to be rendered by the chart.
    /// </summary>
    public DataTable Data
    {
      get { return (DataTable)GetValue(DataProperty); }
      set { SetValue(DataProperty, value); }
    }
    #endregion Data

    #region DataHelper

    /// <see cref="P:DataHelper"/>
    public static readonly DependencyProperty DataHelperProperty = DependencyProperty.Register(
      "DataHelper",
      typeof(IMeasuredObjectDisplay),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));

    /// <summary>
    /// Gets/sets an object that can display detailed information about objects in the chart.
    /// </summary>
    public IMeasuredObjectDisplay DataHelper
    {
      get { return (IMeasuredObjectDisplay)GetValue(DataHelperProperty); }
      set { SetValue(DataHelperProperty, value); }
    }
    #endregion DataHelper

    /// <summary>
    /// Sets the data tables (and styling) for the chart.
    /// </summary>
    /// <param name="dataSeriesCollection">A collection of DataRow collections. Each set of rows is a separate data series.</param>
    /// <param name="xyDataSeriesCollection">A collection of IXyDataSeries. Each series must correspond to a item in the dataSeriesCollection.</param>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "xy")]
    [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
    protected void SetData(IList<IEnumerable<DataRow>> dataSeriesCollection, IList<IXyDataSeries<double, double>> xyDataSeriesCollection)
    {
      DataSeriesCollection = dataSeriesCollection;
      XYDataSeriesCollection = xyDataSeriesCollection;
    }

    /// <summary>
    /// Sets data ranges for the chart.
    /// </summary>
    protected void InitializeDataRange()
    {
      // The minimums start at MaxValue and the maximums at MinValue, so the first real value
      // replaces them, and the sentinels survive only when no series has points.
      _xDataRangeMinimum = double.MaxValue;
      _xDataRangeMaximum = double.MinValue;
      _yDataRangeMinimum = double.MaxValue;
      _yDataRangeMaximum = double.MinValue;

      // Get the data range limits.
      foreach (var series in XYDataSeriesCollection.Where(d => d.Count > 0))
      {
        _xDataRangeMinimum = Math.Min(_xDataRangeMinimum, series.XValues.Min());
        _xDataRangeMaximum = Math.Max(_xDataRangeMaximum, series.XValues.Max());
        _yDataRangeMinimum = Math.Min(_yDataRangeMinimum, series.YValues.Min());
        _yDataRangeMaximum = Math.Max(_yDataRangeMaximum, series.YValues.Max());
      }

      // Defaults.
      if (_xDataRangeMinimum == double.MaxValue &&
          _xDataRangeMaximum == double.MinValue &&
          _yDataRangeMinimum == double.MaxValue &&
          _yDataRangeMaximum == double.MinValue)
      {
        _xDataRangeMinimum = -1;
        _xDataRangeMaximum = +1;
        _yDataRangeMinimum = -1;
        _yDataRangeMaximum = +1;
      }
      else if (_xDataRangeMinimum >= _xDataRangeMaximum)
      {
        // Make range wider.
        _xDataRangeMinimum--;
        _xDataRangeMaximum++;
      }
      // This is a separate if, not part of the chain above, so a flat y range is widened even when
      // only x was handled.
      if (_yDataRangeMinimum >= _yDataRangeMaximum)
      {
        // Make range wider.
        _yDataRangeMinimum--;
        _yDataRangeMaximum++;
      }

      // Convert the data span into data units per screen pixel, using the current size of the
      // grid-lines panel.
      double xChartDistancePerMousePixel = _GetXChartDistanceFromMouseDistance(_xDataRangeMaximum - _xDataRangeMinimum);
      double yChartDistancePerMousePixel = _GetYChartDistanceFromMouseDistance(_yDataRangeMaximum - _yDataRangeMinimum);

      // Add 24 pixels margin above the max data value and 24 pixels below the min data value.
      double xRangeExtraToConvertTo12Pixels = _DistanceInGraphUnits(0, 24, xChartDistancePerMousePixel);
      double yRangeExtraToConvertTo12Pixels = _DistanceInGraphUnits(0, 24, yChartDistancePerMousePixel);

      // Padding is applied after the widening step, so a flat range still gets a margin on both
      // sides.
      _xDataRangeMinimum = _xDataRangeMinimum - xRangeExtraToConvertTo12Pixels;
      _xDataRangeMaximum = _xDataRangeMaximum + xRangeExtraToConvertTo12Pixels;
      _yDataRangeMinimum = _yDataRangeMinimum - yRangeExtraToConvertTo12Pixels;
      _yDataRangeMaximum = _yDataRangeMaximum + yRangeExtraToConvertTo12Pixels;

      // Set axes.
      if (XAutoScale)
      {
        Chart.XAxis.VisibleRange = new DoubleRange(_xDataRangeMinimum, _xDataRangeMaximum);
      }
      // The y axis is replaced in _ConfigureAxisDisplay and can be missing before the chart has
      // loaded, so it is checked for null.
      if (YAutoScale && Chart.YAxis != null)
      {
        Chart.YAxis.VisibleRange = new DoubleRange(_yDataRangeMinimum, _yDataRangeMaximum);
      }
    }

    /// <summary>
    /// Returns the distance in graph units between points
    /// pixelPosition1 to pixelPosition2 given
    /// the specified conversionFactor.
    /// </summary>
    /// <param name="pixelPosition1">A pixel position on the horizontal axis.</param>
    /// <param name="pixelPosition2">A pixel position on the horizontal axis.</param>
    /// <param name="conversionFactor">A value that converts the distance
    /// in pixels to distance in graph units.</param>
    /// <returns>The distance in graph units between points
    /// pixelPosition1 to pixelPosition2 given
    /// the specified conversionFactor.</returns>
    private static double _DistanceInGraphUnits(double pixelPosition1, double pixelPosition2, double conversionFactor)
    {
      // The order of the two positions does not matter because the distance is absolute.
      double distanceInPixels = Math.Abs(pixelPosition1 - pixelPosition2);
      double distanceInGraphUnits = distanceInPixels * conversionFactor;
      return distanceInGraphUnits;
    }

    /// <summary>
    /// Creates a series containing data for all specified rows.
    /// </summary>
    /// <param name="sortedRows">The rows whose data will be put in the series.</param>
    /// <returns>The series.</returns>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Xy")]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Xy")]
    protected XyDataSeries<double, double> CreateXySeriesFromRows(IEnumerable<DataRow> sortedRows)
    {
      CultureInfo culture = CultureInfo.InvariantCulture;
      var series = new XyDataSeries<double, double>();
      List<DataRow> rows = _RowsWithXAndY(sortedRows);

      var xValues = rows.Select(r => Convert.ToDouble(r[XDataColumnIndex], culture)).ToList();
      var yValues = rows.Select(r => Convert.ToDouble(r[YDataColumnIndex], culture)).ToList();

      // Points are paired by position in the two lists, so only rows having both values present
      // are taken.
      series.Append(xValues, yValues);
      return series;
    }

    /// <summary>
    /// Adds the x-y values contained in the specified rows to the current renderable series.
    /// </summary>
    protected void AddRowsToSeries(IEnumerable<DataRow> rows)
    {
      var dataSeries = new XyDataSeries<double, double>();
      var dataRows = rows.ToList();
      var firstDataRow = dataRows.FirstOrDefault();
      if (firstDataRow != null)
      {
        List<DataRow> rowsWithXAndY = _RowsWithXAndY(dataRows);
        List<double> xValues = rowsWithXAndY
          .Select(r => Convert.ToDouble(r[XDataColumnIndex], CultureInfo.InvariantCulture)).ToList();
        IEnumerable<double> yValues = rowsWithXAndY
          .Select(r => Convert.ToDouble(r[YDataColumnIndex], CultureInfo.InvariantCulture));
        // When no row has both an x and a y value, a placeholder series is added instead of an
        // empty one, so the data set still holds one series for each group of rows.
        if (xValues.Any())
        {
          dataSeries.Append(xValues, yValues);
        }
        else
        {
          // The placeholder keeps series positions aligned with DataSeriesCollection, which
          // renderable series and hit tests index by position.
          _CreatePlaceHolderSeries(dataSeries);
        }
      }
      // A series is added even when there are no rows, so each call adds exactly one data series
      // to the chart.
      Chart.DataSet.Add(dataSeries);
    }

    /// <summary>
    /// Returns, in their order, the rows having both an x and a y value.
    /// </summary>
    private List<DataRow> _RowsWithXAndY(IEnumerable<DataRow> rows)
    {
      return rows.Where(r => r[XDataColumnIndex] != DBNull.Value && r[YDataColumnIndex] != DBNull.Value).ToList();
    }

    /// <summary>
    /// Creates a renderable series for the specified parameters.
    /// </summary>
    /// <param name="markerStyle">The marker style.</param>
    /// <param name="markerColor">The marker color.</param>
    /// <param name="markerSize">The marker size.</param>
    protected XyScatterRenderableSeries CreateRenderableSeries(MarkerStyle markerStyle, Color markerColor, MarkerSize markerSize)
    {
      string xamlTemplate = _SelectMarkerTemplateXaml(markerStyle);
      System.Windows.Media.Color mediaColor = ToMediaColor(markerColor);

      ControlTemplate controlTemplate = DynamicXamlHelper.CreateTemplate(xamlTemplate, _GetMarkerPixelSize(markerSize), mediaColor);

      var xyRenderableSeries = new XyScatterRenderableSeries
      {
        PointMarkerTemplate = controlTemplate,
        ResamplingMode = ResamplingMode.None
      };
      return xyRenderableSeries;
    }

    /// <summary>
    /// Creates a new renderable series for the specified marker style parameters.
    /// </summary>
    protected void AddRenderableSeries(MarkerStyle markerStyle, Color markerColor, MarkerSize markerSize)
    {
      XyScatterRenderableSeries xyRenderableSeries = CreateRenderableSeries(markerStyle, markerColor, markerSize);
      Chart.RenderableSeries.Add(xyRenderableSeries);
    }

    private void _CreatePlaceHolderSeries(IXyDataSeries<double, double> dataSeries)
    {
      // Two NaN points give the series a count above zero while plotting nothing. For example, the
      // range scan in InitializeDataRange still takes Min and Max from these values.
      var unUsed = new[] { double.NaN, double.NaN };
      var unUsed2 = new[] { double.NaN, double.NaN };
      dataSeries.Append(unUsed, unUsed2);
    }

    private static void _HandleDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var chart = d as ChartBase;
      if (chart != null)
      {
        chart.OnDataChanged();
      }
    }

    /// <summary>
    /// DataContextChanged event handler.
    /// </summary>
    /// <param name="sender">The event source.</param>
    /// <param name="e">Event data.</param>
    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Called from XAML.")]
    protected void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Data is rebuilt before rendering, and the zoom is fitted last, so it covers the new
      // series.
      UpdateChartData();
      UpdateChartRendering();
      Chart.ZoomExtents();
    }

    /// <summary>
    /// Called when the Data property has changed.
    /// </summary>
    protected virtual void OnDataChanged()
    {
    }

    #region Markers

    /// <see cref="P:MarkerColor"/>
    public static readonly DependencyProperty MarkerColorProperty = DependencyProperty.Register(
    "MarkerColor",
    typeof(Color),
    typeof(ChartBase),
    new FrameworkPropertyMetadata(Color.Black, FrameworkPropertyMetadataOptions.None, _HandleMarkersChanged));

    /// <summary>
    /// Gets/sets the color used to draw markers on the graph.
    /// </summary>
    public Color MarkerColor
    {
      get { return (Color)GetValue(MarkerColorProperty); }
      set { SetValue(MarkerColorProperty, value); }
    }

    /// <see cref="P:MarkerSize"/>
    public static readonly DependencyProperty MarkerSizeProperty = DependencyProperty.Register(
    "MarkerSize",
    typeof(MarkerSize),
    typeof(ChartBase),
    new FrameworkPropertyMetadata(MarkerSize.Medium, FrameworkPropertyMetadataOptions.None, _HandleMarkersChanged));

    /// <summary>
    /// Gets/sets the size used to draw markers on the graph.
    /// </summary>
    public MarkerSize MarkerSize
    {
      get { return (MarkerSize)GetValue(MarkerSizeProperty); }
      set { SetValue(MarkerSizeProperty, value); }
    }

    /// <see cref="P:MarkerStyle"/>
    public static readonly DependencyProperty MarkerStyleProperty = DependencyProperty.Register(
    "MarkerStyle",
    typeof(MarkerStyle),
    typeof(ChartBase),
    new FrameworkPropertyMetadata(MarkerStyle.Circle, FrameworkPropertyMetadataOptions.None, _HandleMarkersChanged));

    /// <summary>
    /// Gets/sets the shape used to draw markers on the graph.
    /// </summary>
    public MarkerStyle MarkerStyle
    {
      get { return (MarkerStyle)GetValue(MarkerStyleProperty); }
      set { SetValue(MarkerStyleProperty, value); }
    }

    /// <see cref="P:HighlightMarkerColor"/>
    public static readonly DependencyProperty HighlightMarkerColorProperty = DependencyProperty.Register(
    "HighlightMarkerColor",
    typeof(Color),
    typeof(ChartBase),
    new FrameworkPropertyMetadata(Color.Orange, FrameworkPropertyMetadataOptions.None, _HandleMarkersChanged));

    /// <summary>
    /// Gets/sets the color used to draw <b>highlighted</b> markers on the graph.
    /// </summary>
    public Color HighlightMarkerColor
    {
      get { return (Color)GetValue(HighlightMarkerColorProperty); }
      set { SetValue(HighlightMarkerColorProperty, value); }
    }

    /// <see cref="P:HighlightMarkerSize"/>
    public static readonly DependencyProperty HighlightMarkerSizeProperty = DependencyProperty.Register(
    "HighlightMarkerSize",
    typeof(MarkerSize),
    typeof(ChartBase),
    new FrameworkPropertyMetadata(MarkerSize.Medium, FrameworkPropertyMetadataOptions.None, _HandleMarkersChanged));

    /// <summary>
    /// Gets/sets the size used to draw <b>highlighted</b> markers on the graph.
    /// </summary>
    public MarkerSize HighlightMarkerSize
    {
      get { return (MarkerSize)GetValue(HighlightMarkerSizeProperty); }
      set { SetValue(HighlightMarkerSizeProperty, value); }
    }

    /// <see cref="P:HighlightMarkerStyle"/>
    public static readonly DependencyProperty HighlightMarkerStyleProperty = DependencyProperty.Register(
    "HighlightMarkerStyle",
    typeof(MarkerStyle),
    typeof(ChartBase),
    new FrameworkPropertyMetadata(MarkerStyle.Diamond, FrameworkPropertyMetadataOptions.None, _HandleMarkersChanged));

    /// <summary>
    /// Gets/sets the shape used to draw <b>highlighted</b> markers on the graph.
    /// </summary>
    public MarkerStyle HighlightMarkerStyle
    {
      get { return (MarkerStyle)GetValue(HighlightMarkerStyleProperty); }
      set { SetValue(HighlightMarkerStyleProperty, value); }
    }

    private static void _HandleMarkersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var chart = d as ChartBase;
      if (chart == null)
      {
        return;
      }
      // The subclass hook runs before the rendering refresh, so new marker settings are in place
      // when the chart is drawn again.
      chart.OnMarkersChanged();
      chart.UpdateChartRendering();
    }
    #endregion Markers

    #region XAxis

    /// <see cref="P:XAutoScale"/>
    public static readonly DependencyProperty XAutoScaleProperty = DependencyProperty.Register(
      "XAutoScale",
      typeof(bool),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, _HandleAutoScaleChanged));

    /// <see cref="P:XColumnName"/>
    public static readonly DependencyProperty XColumnNameProperty = DependencyProperty.Register(
      "XColumnName",
      typeof(string),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, _HandleColumnNameChanged));

    /// <summary>
    /// Gets/sets the name of the column containing x-axis data.
    /// </summary>
    public string XColumnName
    {
      get { return (string)GetValue(XColumnNameProperty); }
      set { SetValue(XColumnNameProperty, value); }
    }

    /// <summary>
    /// Gets the index of the x-axis data column.
    /// </summary>
    protected int XColumnIndex { get; private set; }

    /// <see cref="P:XShowLabel"/>
    public static readonly DependencyProperty XShowLabelProperty = DependencyProperty.Register(
      "XShowLabel",
      typeof(bool),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, _HandleAxisTitleChanged));

    /// <summary>
    /// Gets/sets whether the x-axis label is shown.
    /// </summary>
    public bool XShowLabel
    {
      get { return (bool)GetValue(XShowLabelProperty); }
      set { SetValue(XShowLabelProperty, value); }
    }

    /// <see cref="P:XLabelDisplay"/>
    public static readonly DependencyProperty XLabelDisplayProperty = DependencyProperty.Register(
      "XLabelDisplay",
      typeof(int),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.None, _HandleAxisTitleChanged));

    /// <summary>
    /// Gets/sets the contents of the x-axis label.
    /// </summary>
    public int XLabelDisplay
    {
      get { return (int)GetValue(XLabelDisplayProperty); }
      set { SetValue(XLabelDisplayProperty, value); }
    }

    /// <see cref="P:XText"/>
    public static readonly DependencyProperty XTextProperty = DependencyProperty.Register(
      "XText",
      typeof(string),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, _HandleAxisTitleChanged));

    /// <summary>
    /// Gets/sets the text for the x-axis label.
    /// </summary>
    public string XText
    {
      get { return (string)GetValue(XTextProperty); }
      set { SetValue(XTextProperty, value); }
    }

    /// <summary>
    /// Gets/sets whether to autoscale the x-axis.
    /// </summary>
    public bool XAutoScale
    {
      get { return (bool)GetValue(XAutoScaleProperty); }
      set { SetValue(XAutoScaleProperty, value); }
    }

    /// <see cref="P:XRangeMinimum"/>
    public static readonly DependencyProperty XRangeMinimumProperty = DependencyProperty.Register(
      "XRangeMinimum",
      typeof(double),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, _HandleAxisRangeChanged));

    /// <summary>
    /// Gets/sets the minimum visible value on the x-axis.
    /// </summary>
    public double XRangeMinimum
    {
      get { return (double)GetValue(XRangeMinimumProperty); }
      set
      {
        // Pushing the value back to the binding source at once keeps a two-way bound model in step
        // with code-side changes.
        SetValue(XRangeMinimumProperty, value);
        var expression = GetBindingExpression(XRangeMinimumProperty);
        if (expression != null)
        {
          expression.UpdateSource();
        }
      }
    }

    /// <see cref="P:XRangeMaximum"/>
    public static readonly DependencyProperty XRangeMaximumProperty = DependencyProperty.Register(
      "XRangeMaximum",
      typeof(double),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, _HandleAxisRangeChanged, null, false, UpdateSourceTrigger.PropertyChanged));

    /// <summary>
    /// Gets/sets the maximum visible value on the x-axis.
    /// </summary>
    public double XRangeMaximum
    {
      get { return (double)GetValue(XRangeMaximumProperty); }
      set
      {
        SetValue(XRangeMaximumProperty, value);
        var expression = GetBindingExpression(XRangeMaximumProperty);
        if (expression != null)
        {
          expression.UpdateSource();
        }
      }
    }

    /// <see cref="P:XShowTickLabels"/>
    public static readonly DependencyProperty XShowTickLabelsProperty = DependencyProperty.Register(
      "XShowTickLabels",
      typeof(bool),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, _HandleShowTickLabelsChanged));

    /// <summary>
    /// Gets/sets whether to show tick labels on the x-axis.
    /// </summary>
    public bool XShowTickLabels
    {
      get { return (bool)GetValue(XShowTickLabelsProperty); }
      set { SetValue(XShowTickLabelsProperty, value); }
    }

    private static void _HandleShowTickLabelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var chart = d as ChartBase;
      if (chart == null || chart.Chart == null)
      {
        return;
      }
      // This handler is shared by both tick-label properties; any property other than the x one is
      // treated as y.
      if (e.Property == XShowTickLabelsProperty)
      {
        var axis = chart.Chart.XAxis as NumericAxis;
        if (axis != null)
        {
          axis.DrawLabels = chart.XShowTickLabels;
        }
      }
      else
      {
        var axis = chart.Chart.YAxis as NumericAxis;
        if (axis != null)
        {
          axis.DrawLabels = chart.YShowTickLabels;
        }
      }
    }

    #endregion XAxis

    #region YAxis

    /// <see cref="P:YColumnName"/>
    public static readonly DependencyProperty YColumnNameProperty = DependencyProperty.Register(
      "YColumnName",
      typeof(string),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, _HandleColumnNameChanged));

    /// <summary>
    /// Gets/sets the name of the column containing y-axis data.
    /// </summary>
    public string YColumnName
    {
      get { return (string)GetValue(YColumnNameProperty); }
      set { SetValue(YColumnNameProperty, value); }
    }

    /// <see cref="P:YShowLabel"/>
    public static readonly DependencyProperty YShowLabelProperty = DependencyProperty.Register(
      "YShowLabel",
      typeof(bool),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, _HandleAxisTitleChanged));

    /// <summary>
    /// Gets/sets whether the y-axis label is shown.
    /// </summary>
    public bool YShowLabel
    {
      get { return (bool)GetValue(YShowLabelProperty); }
      set { SetValue(YShowLabelProperty, value); }
    }

    /// <see cref="P:YLabelDisplay"/>
    public static readonly DependencyProperty YLabelDisplayProperty = DependencyProperty.Register(
      "YLabelDisplay",
      typeof(int),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.None, _HandleAxisTitleChanged));

    /// <summary>
    /// Gets/sets the contents of the y-axis label.
    /// </summary>
    public int YLabelDisplay
    {
      get { return (int)GetValue(YLabelDisplayProperty); }
      set { SetValue(YLabelDisplayProperty, value); }
    }

    /// <see cref="P:YText"/>
    public static readonly DependencyProperty YTextProperty = DependencyProperty.Register(
      "YText",
      typeof(string),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, _HandleAxisTitleChanged));

    /// <summary>
    /// Gets/sets the text for the y-axis label.
    /// </summary>
    public string YText
    {
      get { return (string)GetValue(YTextProperty); }
      set { SetValue(YTextProperty, value); }
    }

    /// <see cref="P:YDisplay"/>
    public static readonly DependencyProperty YDisplayProperty = DependencyProperty.Register(
      "YDisplay",
      typeof(int),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsRender, _HandleAxisSettingChanged));

    /// <summary>
    /// Gets/sets the location of the y-axis.
    /// </summary>
    public int YDisplay
    {
      get { return (int)GetValue(YDisplayProperty); }
      set { SetValue(YDisplayProperty, value); }
    }

    /// <see cref="P:YAutoScale"/>
    public static readonly DependencyProperty YAutoScaleProperty = DependencyProperty.Register(
      "YAutoScale",
      typeof(bool),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, _HandleAutoScaleChanged));

    /// <summary>
    /// Gets/sets whether to autoscale the y-axis.
    /// </summary>
    public bool YAutoScale
    {
      get { return (bool)GetValue(YAutoScaleProperty); }
      set { SetValue(YAutoScaleProperty, value); }
    }

    /// <see cref="P:YRangeMinimum"/>
    public static readonly DependencyProperty YRangeMinimumProperty = DependencyProperty.Register(
      "YRangeMinimum",
      typeof(double),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, _HandleAxisRangeChanged));

    /// <summary>
    /// Gets/sets the minimum visible value on the y-axis.
    /// </summary>
    public double YRangeMinimum
    {
      get { return (double)GetValue(YRangeMinimumProperty); }
      set
      {
        SetValue(YRangeMinimumProperty, value);
        var expression = GetBindingExpression(YRangeMinimumProperty);
        if (expression != null)
        {
          expression.UpdateSource();
        }
      }
    }

    /// <see cref="P:YRangeMaximum"/>
    public static readonly DependencyProperty YRangeMaximumProperty = DependencyProperty.Register(
      "YRangeMaximum",
      typeof(double),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, _HandleAxisRangeChanged));

    /// <summary>
    /// Gets/sets the maximum visible value on the y-axis.
    /// </summary>
    public double YRangeMaximum
    {
      get { return (double)GetValue(YRangeMaximumProperty); }
      set
      {
        SetValue(YRangeMaximumProperty, value);
        var expression = GetBindingExpression(YRangeMaximumProperty);
        if (expression != null)
        {
          expression.UpdateSource();
        }
      }
    }

    /// <see cref="P:YShowTickLabels"/>
    public static readonly DependencyProperty YShowTickLabelsProperty = DependencyProperty.Register(
      "YShowTickLabels",
      typeof(bool),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, _HandleShowTickLabelsChanged));

    /// <summary>
    /// Gets/sets whether to show tick labels on the y-axis.
    /// </summary>
    public bool YShowTickLabels
    {
      get { return (bool)GetValue(YShowTickLabelsProperty); }
      set { SetValue(YShowTickLabelsProperty, value); }
    }

    private static void _HandleAxisTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var chart = d as ChartBase;
      if (chart == null)
      {
        return;
      }
      chart._ConfigureAxisTitle
        (e.Property == XLabelDisplayProperty || e.Property == XShowLabelProperty || e.Property == XTextProperty);
    }

    private void _ConfigureAxisTitle(bool isXAxis)
    {
      // Both titles wait for the y axis, so x title changes made before load only appear once
      // _ConfigureAxisDisplay runs.
      if (Chart == null || Chart.YAxis == null)
      {
        return;
      }
      if (isXAxis)
      {
        // Label display 0 uses the column name as the title; any other value uses the custom text.
        string xTitle = XLabelDisplay == 0 ? XColumnName : XText;
        Chart.XAxis.AxisTitle = XShowLabel ? xTitle : null;
      }
      else
      {
        string yTitle = YLabelDisplay == 0 ? YColumnName : YText;
        Chart.YAxis.AxisTitle = YShowLabel ? yTitle : null;
      }

    }

    private static void _HandleAxisSettingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var chart = d as ChartBase;
      if (chart == null)
      {
        return;
      }
      if (e.Property == YDisplayProperty)
      {
        chart._ConfigureAxisDisplay();
      }
    }

    private void _ConfigureAxisDisplay()
    {
      if (Chart == null)
      {
        return;
      }
      // A new axis is built each time, so settings applied directly to the old axis, such as tick
      // labels and grid lines, are lost here.
      var axisStyle = FindResource("AxisStyle") as Style;
      var yAxis
        = new NumericAxis
            {
              Style = axisStyle,
              TextFormatting = "0.###",
              VisibleRange = new DoubleRange(YRangeMinimum, YRangeMaximum),
            };
      // YDisplay 1 puts the axis on the left; any other value puts it on the right.
      if (YDisplay == 1)
      {
        yAxis.Margin = new Thickness(10, 0, 0, 0);
        yAxis.AxisAlignment = AxisAlignment.Left;
      }
      else
      {
        yAxis.Margin = new Thickness(0, 0, 10, 0);
        yAxis.AxisAlignment = AxisAlignment.Right;
      }
      Chart.YAxis = yAxis;
      // Both titles are applied again because the new axis starts with no title.
      _ConfigureAxisTitle(false);
      _ConfigureAxisTitle(true);
    }

    private static void _HandleAutoScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var chart = d as ChartBase;
      if (chart == null || chart.Chart == null)
      {
        return;
      }
      if (e.Property == XAutoScaleProperty)
      {
        var axis = chart.Chart.XAxis as NumericAxis;
        if (axis != null)
        {
          // When auto-scale is turned off, the range the user was viewing is copied into the range
          // properties, with range handling suspended so the axis is not set again.
          if ((bool)e.OldValue && axis.VisibleRange != null)
          {
            // Zoomed in.
            chart._SuspendRangeChanged();
            chart.XRangeMinimum = axis.VisibleRange.AsDoubleRange().Min;
            chart.XRangeMaximum = axis.VisibleRange.AsDoubleRange().Max;
            chart._ResumeRangeChanged();
          }
          else
          {
            // When auto-scale is turned on, the axis returns to the padded data range computed by
            // InitializeDataRange.
            chart.Chart.XAxis.VisibleRange = new DoubleRange(chart._xDataRangeMinimum, chart._xDataRangeMaximum);
          }

          // Update min/max.
          if (!chart.XAutoScale && _ValidateVisibleRange(axis) &&
              axis.VisibleRange != null)
          {
            // Handling is resumed before the maximum is set, so the range handler runs once on the
            // final pair and applies it to the axis.
            chart._SuspendRangeChanged();
            chart.XRangeMinimum = axis.VisibleRange.AsDoubleRange().Min;
            chart._ResumeRangeChanged();
            chart.XRangeMaximum = axis.VisibleRange.AsDoubleRange().Max;
          }

        }
      }
      else
      {
        var axis = chart.Chart.YAxis as NumericAxis;
        if (axis != null)
        {
          if ((bool)e.OldValue && axis.VisibleRange != null)
          {
            // Zoomed in.
            chart._SuspendRangeChanged();
            chart.YRangeMinimum = axis.VisibleRange.AsDoubleRange().Min;
            chart.YRangeMaximum = axis.VisibleRange.AsDoubleRange().Max;
            chart._ResumeRangeChanged();
          }
          else
          {
            chart.Chart.YAxis.VisibleRange = new DoubleRange(chart._yDataRangeMinimum, chart._yDataRangeMaximum);
          }

          // Update min/max.
          if (!chart.YAutoScale && _ValidateVisibleRange(axis) &&
              axis.VisibleRange != null)
          {
            chart._SuspendRangeChanged();
            chart.YRangeMinimum = axis.VisibleRange.AsDoubleRange().Min;
            chart._ResumeRangeChanged();
            chart.YRangeMaximum = axis.VisibleRange.AsDoubleRange().Max;
          }
        }
      }
    }
    private static bool _ValidateVisibleRange(IAxis axis)
    {
      if (axis.VisibleRange == null)
      {
        return false;
      }
      // Ensure range is positive.
      DoubleRange originalRange = axis.VisibleRange.AsDoubleRange();
      // An empty or inverted range is widened by one unit each way. For example, 3 to 3 becomes 2
      // to 4.
      if (originalRange.Min >= originalRange.Max)
      {
        axis.VisibleRange = new DoubleRange(originalRange.Min - 1, originalRange.Max + 1);
      }
      return true;
    }

    private void _SuspendRangeChanged()
    {
      _suspendRangeChanged = true;
    }
    private void _ResumeRangeChanged()
    {
      _suspendRangeChanged = false;
    }
    private static void _HandleAxisRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var chart = d as ChartBase;
      // Range changes made while handling is suspended are not applied to the axis, which avoids a
      // loop with the auto-scale handler.
      if (chart == null || chart.Chart == null || chart._suspendRangeChanged)
      {
        return;
      }
      if (e.Property == XRangeMinimumProperty ||
          e.Property == XRangeMaximumProperty)
      {
        var axis = chart.Chart.XAxis as NumericAxis;
        // Manual range values take effect only while auto-scale is off.
        if (axis != null && !chart.XAutoScale)
        {
          // The end that was not edited is moved to one unit past the edited one. For example,
          // setting the minimum to 10 with a maximum of 5 moves the maximum to 11.
          if (chart.XRangeMinimum >= chart.XRangeMaximum)
          {
            // Widen range.
            if (e.Property == XRangeMinimumProperty)
            {
              // Setting the other end here runs this handler again from inside itself, and that
              // nested call then applies the corrected pair.
              chart.XRangeMaximum = chart.XRangeMinimum + 1;
            }
            else
            {
              chart.XRangeMinimum = chart.XRangeMaximum - 1;
            }
          }
          axis.VisibleRange = new DoubleRange(chart.XRangeMinimum, chart.XRangeMaximum);
        }
      }
      else
      {
        var axis = chart.Chart.YAxis as NumericAxis;
        if (axis != null && !chart.YAutoScale)
        {
          if (chart.YRangeMinimum >= chart.YRangeMaximum)
          {
            // Widen range.
            if (e.Property == YRangeMinimumProperty)
            {
              chart.YRangeMaximum = chart.YRangeMinimum + 1;
            }
            else
            {
              chart.YRangeMinimum = chart.YRangeMaximum - 1;
            }
          }
          axis.VisibleRange = new DoubleRange(chart.YRangeMinimum, chart.YRangeMaximum);
        }
      }
    }
    #endregion YAxis



    #region Title
    /// <see cref="P:ShowTitle"/>
    public static readonly DependencyProperty ShowTitleProperty = DependencyProperty.Register(
      "ShowTitle",
      typeof(bool),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, _HandleTitleAndShowTitleChanged));

    /// <summary>
    /// Gets/sets whether to show the chart title.
    /// </summary>
    public bool ShowTitle
    {
      get { return (bool)GetValue(ShowTitleProperty); }
      set
      {
        SetValue(ShowTitleProperty, value);
      }
    }

    /// <see cref="P:Title"/>
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
      "Title",
      typeof(string),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.None, _HandleTitleAndShowTitleChanged));

    /// <summary>
    /// Gets/sets the chart title.
    /// </summary>
    public string Title
    {
      get
      {
        return (string)GetValue(TitleProperty);
      }
      set
      {
        SetValue(TitleProperty, value);
      }
    }
    private static void _HandleTitleAndShowTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }
    #endregion Title

    #region GridLines

    /// <see cref="P:ShowGridLines"/>
    public static readonly DependencyProperty ShowGridLinesProperty = DependencyProperty.Register(
      "ShowGridLines",
      typeof(bool),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, _HandleShowGridLinesChanged));


    /// <summary>
    /// Gets/sets whether to show grid lines.
    /// </summary>
    public bool ShowGridLines
    {
      get { return (bool)GetValue(ShowGridLinesProperty); }
      set { SetValue(ShowGridLinesProperty, value); }
    }
    #endregion GridLines

    #region Background

    /// <see cref="P:BackgroundDrawingColor"/>
    private static readonly DependencyProperty BackgroundDrawingColorProperty = DependencyProperty.Register(
      "BackgroundDrawingColor",
      typeof(Color),
      typeof(ChartBase),
      new FrameworkPropertyMetadata(Color.White, FrameworkPropertyMetadataOptions.None, _HandleBackgroundDrawingColorChanged));

    /// <summary>
    /// Gets/sets the background drawing color.
    /// </summary>
    public Color BackgroundDrawingColor
    {
      get { return (Color)GetValue(BackgroundDrawingColorProperty); }
      set { SetValue(BackgroundDrawingColorProperty, value); }
    }
    private static void _HandleBackgroundDrawingColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var chart = d as ChartBase;
      if (chart == null)
      {
        return;
      }
      System.Drawing.Color drawingColor = chart.BackgroundDrawingColor;
      System.Windows.Media.Color mediaColor = ToMediaColor(drawingColor);
      // The color is applied to this control's background, which the transparent surface lets
      // through.
      chart.Background = new System.Windows.Media.SolidColorBrush(mediaColor);
    }

    #endregion Background

    #region ShowGridLinesProperty

    private static void _HandleShowGridLinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var chart = d as ChartBase;
      if (chart == null || chart.Chart == null || chart.Chart.YAxis == null)
      {
        return;
      }
      if (e.Property == ShowGridLinesProperty)
      {
        // This depends on the y axis existing, so grid lines set before load are not applied to
        // the axis built later.
        chart.Chart.XAxis.DrawMajorGridLines = chart.ShowGridLines;
        // Minor grid lines are always turned off, whichever way the setting goes.
        chart.Chart.XAxis.DrawMinorGridLines = false;

        chart.Chart.YAxis.DrawMajorGridLines = chart.ShowGridLines;
        chart.Chart.YAxis.DrawMinorGridLines = false;
      }
    }
    #endregion ShowGridLinesProperty

    /// <summary>
    /// True if the chart has been loaded, false otherwise.
    /// </summary>
    protected bool IsChartLoaded { get; set; }

    public ChartBase()
    {
      InitializeChartLicense();
    }

    internal static void InitializeChartLicense()
    {
      // The license key is set once for each process, on the first chart created, using a static
      // flag that is not locked.
      if (s_licenseInitialized)
      {
        return;
      }
      SciChartSurface.SetLicenseKey(UserStrings.SciChartLicense);
      s_licenseInitialized = true;
    }

    /// <summary>
    /// Loaded event handler.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event data.</param>
    protected void ChartLoaded(object sender, RoutedEventArgs e)
    {
      // The subscription is made on load and removed on unload, so a chart that is unloaded and
      // then loaded again gets a fresh token.
      _dataTableSelectionChangedToken = GlobalEvents.Subscribe<DataTableSelectionChanged, DataTableSelectionChangedParameters>(_HandleDataTableSelectionChanged);
      IsChartLoaded = true;
      // The y axis is rebuilt before the data is loaded, so InitializeDataRange and the titles
      // find an axis to work on.
      _ConfigureAxisDisplay();
      UpdateChartData();
      UpdateChartRendering();
    }

    /// <summary>
    /// Resets X and Y column indexes.
    /// </summary>
    /// <param name="useYColumn">True to include Y in result calculations, false otherwise.</param>
    protected bool ResetChartData(bool useYColumn)
    {
      // Clear rows.
      DataSeriesCollection = null;
      // New row and series lists are created for each reset; subclasses rely on them being empty
      // afterwards.
      DataSeriesCollection = new List<IEnumerable<DataRow>>();

      // Clear column indexes.
      XDataColumnIndex = YDataColumnIndex = IsSelectedColumnIndex = -1;

      // When the chart already has a data set, it is cleared in place so the surface keeps the
      // same instance.
      if (Chart.DataSet != null && Chart.DataSet.Count > 0)
      {
        // Clear the SciChart DataSeries.
        Chart.ClearSeries();
        XYDataSeriesCollection.Clear();
      }
      else
      {
        Chart.DataSet = new DataSeriesSet<double, double>();
        XYDataSeriesCollection = new List<IXyDataSeries<double, double>>();
      }

      DataTable data = Data;
      // Returning false for an empty table tells the caller to skip plotting while the cleared
      // series stay in place.
      if (data == null || data.Rows.Count < 1)
      {
        return false;
      }

      return ResetColumnIndexes(Data, useYColumn);
    }

    protected bool ResetColumnIndexes(DataTable data, bool useYColumn)
    {
      // Both column names must be set even when useYColumn is false, and only the x column must
      // exist in the table in that case.
      if (data == null || XColumnName == null || YColumnName == null ||
          !data.Columns.Contains(XColumnName) || (useYColumn && !data.Columns.Contains(YColumnName)))
      {
        return false;
      }

      // Get indexes.
      XDataColumnIndex = data.Columns.IndexOf(XColumnName);
      if (useYColumn)
      {
        YDataColumnIndex = data.Columns.IndexOf(YColumnName);
      }
      // The selection column is required, so without it no column indexes are set.
      IsSelectedColumnIndex = data.Columns.IndexOf(DataTableColumnName.IsSelected);

      // Check for error.
      if ((XDataColumnIndex < 0) || (useYColumn && YDataColumnIndex < 0) || (IsSelectedColumnIndex < 0))
      {
        // On any failure all indexes are reset to -1 together, so callers never see only some of
        // them set.
        XDataColumnIndex = YDataColumnIndex = IsSelectedColumnIndex = -1;
        return false;
      }
      return true;
    }

    private void _ColumnsChanged()
    {
      UpdateChartData();
    }

    /// <summary>
    /// Unloaded event handler.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event data.</param>
    protected void ChartUnloaded(object sender, RoutedEventArgs e)
    {
      IsChartLoaded = false;
      GlobalEvents.Unsubscribe<DataTableSelectionChanged>(_dataTableSelectionChangedToken);
    }

    /// <summary>
    /// Updates chart data using the latest Data, page state, and filter state.
    /// </summary>
    protected virtual void UpdateChartData()
    {
    }

    /// <summary>
    /// Updates chart selection state from the total selection state.
    /// </summary>
    protected virtual void UpdateChartDataSelection()
    {
    }

    protected virtual void UpdateChartRendering()
    {
    }

    /// <summary>
    /// Responds to changes in the Markers* properties.
    /// </summary>
    protected virtual void OnMarkersChanged()
    {
    }

    protected void CommonChartInitialization(SciChartSurface chart)
    {
      Chart = chart;
      if (chart != null)
      {
        // The surface is made transparent so the background brush of this control shows through.
        chart.Background = System.Windows.Media.Brushes.Transparent;
      }
    }

    /// <summary>
    /// Gets the SciChart being used to render the data.
    /// </summary>
    protected SciChartSurface Chart { get; private set; }

    /// <summary>
    /// The data series collection contains a collection of IEnumerable of DataRow objects.
    /// Each item in this collection can be thought of as a numbered as "N".
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
    protected IList<IEnumerable<DataRow>> DataSeriesCollection { get; private set; }

    private Microsoft.Practices.Composite.Events.SubscriptionToken _dataTableSelectionChangedToken;

    /// <summary>
    /// Gets the index of the is selected column.
    /// </summary>
    protected int IsSelectedColumnIndex { get; private set; }
    /// <summary>
    /// Gets the index of the x data column.
    /// </summary>
    protected int XDataColumnIndex { get; private set; }
    private int YDataColumnIndex { get; set; }

    /// <summary>
    /// <para>
    /// The x-y data series collection is used to store the x and y data values of the currently visible data and the selection state for each respective x-y value.
    /// Each item in this collection can be thought of as a numbered as "N".
    /// </para>
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
    protected IList<IXyDataSeries<double, double>> XYDataSeriesCollection { get; private set; }


    // Data ranges.
    private double _xDataRangeMinimum;
    private double _xDataRangeMaximum;
    private double _yDataRangeMinimum;
    private double _yDataRangeMaximum;


    private bool _suspendRangeChanged;
    private static bool s_licenseInitialized;

    private static void _HandleColumnNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var chart = d as ChartBase;
      if (chart == null)
      {
        return;
      }
      if (chart.Data != null)
      {
        // XColumnIndex is taken from the name alone; when there is no data it falls back to -1.
        chart.XColumnIndex = chart.Data.Columns.IndexOf(chart.XColumnName);

      }
      else
      {
        chart.XColumnIndex = -1;
      }

      // Update.
      chart._ColumnsChanged();
      // Only XColumnName changes update the x title; every other change updates the y title.
      chart._ConfigureAxisTitle((e.Property == XColumnNameProperty));
    }

    protected void HandleMouseLeftButtonUp(object sender, MouseEventArgs e)
    {
      var mousePositionRelativeToChart = e.GetPosition(Chart.GridLinesPanel as UIElement);

      // The hit tolerance is set from the current zoom and marker size before the search, so a
      // click near a marker edge still counts at any zoom level.
      FitSearch.SetDistanceLimit(_MouseToChartFactorX, _MouseToChartFactorY, _GetMarkerPixelSize(MarkerSize));
      var mousePositionInChartCoordinates = MousePointToChartPoint(mousePositionRelativeToChart);

      DataRow nearestDataPoint = _FindNearestInNSeries(mousePositionInChartCoordinates);
      if (nearestDataPoint != null)
      {
        // Holding Ctrl toggles the one row and keeps the rest of the selection; a plain click
        // replaces the whole selection.
        _ClickSelectDataPoint(nearestDataPoint, Keyboard.Modifiers == ModifierKeys.Control);
      }
    }
    protected void HandleMouseDoubleClick(object sender, MouseEventArgs e)
    {
      var mousePositionRelativeToChart = e.GetPosition(Chart.GridLinesPanel as UIElement);

      FitSearch.SetDistanceLimit(_MouseToChartFactorX, _MouseToChartFactorY, _GetMarkerPixelSize(MarkerSize));
      var mousePositionInChartCoordinates = MousePointToChartPoint(mousePositionRelativeToChart);

      DataRow nearestDataPoint = _FindNearestInNSeries(mousePositionInChartCoordinates);
      // Only a left-button double-click shows details, and only when a DataHelper has been set.
      if (nearestDataPoint != null && e.LeftButton == MouseButtonState.Pressed)
      {
        if (DataHelper != null)
        {
          DataHelper.BringObjectIntoView(nearestDataPoint);
        }
      }
    }
    protected IEnumerable<int> ClearAllSelections(bool suppressEvent)
    {
      // The cast to bool assumes every value in the selection column is a bool, and a DBNull value
      // there throws.
      var queryResults = Data.AsEnumerable().Where(r => (bool)r[IsSelectedColumnIndex])
        .Select(row => Data.Rows.IndexOf(row)).ToList();
      foreach (var wasSelectedRowIndex in queryResults)
      {
        _SetDataTableSelection(wasSelectedRowIndex, false);
      }
      if (!suppressEvent)
      {
        var parameters = DataTableSelectionChangedParameters.CreateClearAllSelectionsParameters(Chart, Data, new Collection<int>());
        GlobalEvents.PublishUI<DataTableSelectionChanged, DataTableSelectionChangedParameters>(parameters);
      }
      return queryResults;
    }
    private void _HandleDataTableSelectionChanged(DataTableSelectionChangedParameters parameters)
    {
      // Events are filtered by sender, so this chart's own events and events for other tables are
      // not acted on, but the rendering below is refreshed for every event.
      if (!parameters.OnlyRefreshGridDisplay && parameters.Sender != Chart && parameters.Data == Data)
      {
        if (parameters.ClearAllSelections)
        {
        }
      }

      // Update the chart rendering.
      UpdateChartDataSelection();
    }

    private void _ClickSelectDataPoint(DataRow row, bool isControlKeyPressed)
    {
      DataTable dataTable = Data;
      if (dataTable == null || row == null)
      {
        return;
      }
      // Initialize an "old" set of selections as the currently selected items (before we change them).
      // Initialize the "new" set of selections as the set of previously selected items *plus* the current item if it was not selected ALREADY
      int index = dataTable.Rows.IndexOf(row);
      if (index < 0)
      {
        return;
      }
      var oldSelection = new HashSet<int>();
      var newSelection = new HashSet<int>();
      if (isControlKeyPressed)
      {
        // The returned value is the state before the toggle, so true means the row has just been
        // deselected.
        bool previouslySelected = _InvertDataTableSelection(index);
        if (previouslySelected)
        {
          oldSelection.Add(index);
        }
        else
        {
          newSelection.Add(index);
        }
      }
      else
      {
        // The previous selection becomes the old set, and the events it would raise are suppressed
        // so only one notification is published, below.
        oldSelection = new HashSet<int>(ClearAllSelections(true));
        _SetDataTableSelection(index, true);
        newSelection.Add(index);
      }

      var parameters = isControlKeyPressed ?
        DataTableSelectionChangedParameters.CreateTableSelectionParameters(Chart, Data, oldSelection, newSelection)
        : DataTableSelectionChangedParameters.CreateClearAllSelectionsParameters(Chart, Data, newSelection);
      GlobalEvents.PublishUI<DataTableSelectionChanged, DataTableSelectionChangedParameters>(parameters);
      // The chart refreshes its own selection directly, because _HandleDataTableSelectionChanged
      // may not run for events this chart publishes.
      UpdateChartDataSelection();
    }

    /// <summary>
    /// Selects the specified range of DataRow objects and updates the total selection state in the data source.
    /// </summary>
    /// <param name="newRowSelection">The rows to select.</param>
    /// <param name="selectedState">Whether to select or deselect the rows.</param>
    /// <param name="clearOtherRows">Whether to clear all other row selections.</param>
    protected void SelectRows(IEnumerable<DataRow> newRowSelection, bool selectedState, bool clearOtherRows)
    {
      DataTable table = Data;
      if (table == null || newRowSelection == null)
      {
        return;
      }

      // Turn the IEnumerable of DataRow objects into an array of the integer index into the data table.
      EnumerableRowCollection<DataRow> queryResult = table.AsEnumerable();
      int[] newRowSelectionIndexes =
        newRowSelection.Select(row => table.Rows.IndexOf(row)).ToArray();

      // Get the currently selected row objects.
      EnumerableRowCollection<int> oldRowSelectionIndexes =
        queryResult.Where(r => (bool)r[IsSelectedColumnIndex]).Select(row => table.Rows.IndexOf(row));

      // What we really want to do is calculate the NEW set of selections that are ACTUALLY changing their selected state value so that our 
      // DataTableSelectionChangedParameters object only has the information about the changes in selection state, NOT the entire set of
      // things that are selected.
      var newlySelectedIndexes = new HashSet<int>();
      var newlyDeselectedIndexes = new HashSet<int>();

      // If clearing other row selections, we need to deselect all the old selection that isn't in the new selection.
      if (clearOtherRows)
      {
        // Rows in both the old and the new selection stay selected, so they are not reported as
        // deselected.
        int[] indexesToRemove = oldRowSelectionIndexes.Except(newRowSelectionIndexes).ToArray();
        newlyDeselectedIndexes = new HashSet<int>(indexesToRemove);
        _SetDataTableSelections(indexesToRemove, false);
      }

      if (selectedState)
      {
        // Only rows that are still unselected are selected, so the event lists just the rows whose
        // state actually changes.
        var candidatesToSelect =
          queryResult.Where(r => !(bool)r[IsSelectedColumnIndex])
            .Select(row => table.Rows.IndexOf(row));
        newlySelectedIndexes =
          new HashSet<int>(candidatesToSelect.Intersect(newRowSelectionIndexes));
        _SetDataTableSelections(newlySelectedIndexes, true);
      }
      else
      {
        // Just set the selection state to false for the rows that were requested.
        foreach (int rowIndex in oldRowSelectionIndexes.Intersect(newRowSelectionIndexes))
        {
          newlyDeselectedIndexes.Add(rowIndex);
        }
        _SetDataTableSelections(newlyDeselectedIndexes, false);
      }

      // Send notification that the selection criteria has changed.
      var parameters = DataTableSelectionChangedParameters.CreateTableSelectionParameters(
        Chart, Data, newlyDeselectedIndexes, newlySelectedIndexes);
      GlobalEvents.PublishUI<DataTableSelectionChanged, DataTableSelectionChangedParameters>(parameters);
      UpdateChartDataSelection();
    }

    private void _SetDataTableSelection(int rowIndex, bool value)
    {
      // Indexes outside the table, including the -1 from IndexOf for a foreign row, are ignored.
      if (rowIndex >= Data.Rows.Count || rowIndex < 0 || IsSelectedColumnIndex < 0)
      {
        return;
      }
      // A row is written only when its value is a bool and differs from the new one, which avoids
      // needless row-change events.
      if (Data.Rows[rowIndex][IsSelectedColumnIndex] is bool &&
            !Data.Rows[rowIndex][IsSelectedColumnIndex].Equals(value))
      {
        Data.Rows[rowIndex][IsSelectedColumnIndex] = value;
      }
    }

    private bool _InvertDataTableSelection(int rowIndex)
    {
      if (rowIndex >= Data.Rows.Count || rowIndex < 0 || IsSelectedColumnIndex < 0)
      {
        return false;
      }
      // Skip, if the value is not a bool.
      if (Data.Rows[rowIndex][IsSelectedColumnIndex].GetType() != typeof(bool))
      {
        return false;
      }
      bool oldValue = Convert.ToBoolean(Data.Rows[rowIndex][IsSelectedColumnIndex], CultureInfo.InvariantCulture);
      Data.Rows[rowIndex][IsSelectedColumnIndex] = !oldValue;
      return oldValue;
    }

    private void _SetDataTableSelections(IEnumerable<int> rowIndexes, bool newValue)
    {
      if (IsSelectedColumnIndex < 0)
      {
        return;
      }
      foreach (int rowIndex in rowIndexes)
      {
        _SetDataTableSelection(rowIndex, newValue);
      }
    }

    /// <summary>
    /// Any size other than Small or Large, including values outside the enum, uses the medium size
    /// of 8 pixels.
    /// </summary>
    private static int _GetMarkerPixelSize(MarkerSize markerSize)
    {
      switch (markerSize)
      {
        case MarkerSize.Small:
          return 5;
        case MarkerSize.Large:
          return 12;
        default:
          return 8;
      }
    }

    private string _SelectMarkerTemplateXaml(MarkerStyle markerStyle)
    {
      const string diamondXaml =
      "<ControlTemplate>\r\n" +
      "                    <Grid Height=\"{0}\"\r\n" +
      "                          Width=\"{0}\">\r\n" +
      "                      <Path Stretch=\"Fill\"\r\n" +
      "                            Fill=\"{1}\"\r\n" +
      "                            Data=\"M 50,0 L 100,50 L 50,100 L 0,50 Z\" />\r\n" +
      "                    </Grid>\r\n" +
      "                  </ControlTemplate>";
      const string xXaml =
      "<ControlTemplate>\r\n" +
      "                    <Grid Height=\"{0}\"\r\n" +
      "                          Width=\"{0}\">\r\n" +
      "                      <Path Stretch=\"Fill\"\r\n" +
      "                            Stroke=\"{1}\"\r\n" +
      "                            StrokeThickness=\"1\"\r\n" +
      "                            Data=\"M 0,0 L 100,100 M 0,100 L 100,0\" />\r\n" +
      "                    </Grid>\r\n" +
      "                  </ControlTemplate>";
      const string plusXaml =
      "<ControlTemplate>\r\n" +
      "                    <Grid Height=\"{0}\"\r\n" +
      "                          Width=\"{0}\">\r\n" +
      "                      <Path Stretch=\"Fill\"\r\n" +
      "                            Stroke=\"{1}\"\r\n" +
      "                            StrokeThickness=\"1\"\r\n" +
      "                            Data=\"M 50,0 V 100 M 0,50 H 100\" />\r\n" +
      "                    </Grid>\r\n" +
      "                  </ControlTemplate>";
      const string rectangleXaml =
      "<ControlTemplate>\r\n" +
      "                    <Rectangle Height=\"{0}\"\r\n" +
      "                               Width=\"{0}\"\r\n" +
      "                               Fill=\"{1}\" />\r\n" +
      "                  </ControlTemplate>";
      const string triangleXaml =
      "<ControlTemplate>\r\n" +
      "                    <Grid Height=\"{0}\"\r\n" +
      "                          Width=\"{0}\">\r\n" +
      "                      <Path Stretch=\"Fill\"\r\n" +
      "                            Fill=\"{1}\"\r\n" +
      "                            Data=\"M 50,0 L 100,100 L 0,100 Z\" />\r\n" +
      "                    </Grid>\r\n" +
      "                  </ControlTemplate>";
      const string upsideDownTriangleXaml =
      "<ControlTemplate>\r\n" +
      "                    <Grid Height=\"{0}\"\r\n" +
      "                          Width=\"{0}\">\r\n" +
      "                      <Path Stretch=\"Fill\"\r\n" +
      "                            Fill=\"{1}\"\r\n" +
      "                            Data=\"M 50,100 L 100,0 L 0,0 Z\" />\r\n" +
      "                    </Grid>\r\n" +
      "                  </ControlTemplate>";
      const string noneXaml =
      "<ControlTemplate>\r\n" +
      "                    <Rectangle Height=\"1\"\r\n" +
      "                               Width=\"1\"\r\n" +
      "                               Visibility=\"Hidden\" />\r\n" +
      "                  </ControlTemplate>";
      const string circleXaml =
      "<ControlTemplate>\r\n" +
      "                    <Ellipse Height=\"{0}\" Width=\"{0}\">\r\n" +
      "                      <Ellipse.Style>\r\n" +
      "                        <Style TargetType=\"Ellipse\">\r\n" +
      "                          <Setter Property=\"Fill\" Value=\"{1}\"/>\r\n" +
      "                        </Style>\r\n" +
      "                      </Ellipse.Style>\r\n" +
      "                    </Ellipse>\r\n" +
      "                  </ControlTemplate>";
      string xamlTemplate;
      switch (markerStyle)
      {
        case MarkerStyle.Plus:
          xamlTemplate = plusXaml;
          break;
        case MarkerStyle.X:
          xamlTemplate = xXaml;
          break;
        case MarkerStyle.Triangle:
          xamlTemplate = triangleXaml;
          break;
        case MarkerStyle.Square:
          xamlTemplate = rectangleXaml;
          break;
        case MarkerStyle.Circle:
          xamlTemplate = circleXaml;
          break;
        case MarkerStyle.Diamond:
          xamlTemplate = diamondXaml;
          break;
        case MarkerStyle.UpsideDownTriangle:
          xamlTemplate = upsideDownTriangleXaml;
          break;
        case MarkerStyle.None:
          xamlTemplate = noneXaml;
          break;
        // Styles outside the enum fall back to a circle.
        default:
          xamlTemplate = circleXaml;
          break;
      }

      return xamlTemplate;
    }

    protected static System.Windows.Media.Color ToMediaColor(System.Drawing.Color drawingColor)
    {
      // The channels are copied one to one, with the alpha channel kept.
      var result = new System.Windows.Media.Color
      {
        A = drawingColor.A,
        R = drawingColor.R,
        G = drawingColor.G,
        B = drawingColor.B
      };
      return result;
    }

    private DataRow _FindDataRow(Point point)
    {
      // Indexes are looked up again from the column names rather than taken from the cached
      // values, and a missing column returns no row.
      int xIndex = XColumnName == null ? -1 : Data.Columns.IndexOf(XColumnName);
      int yIndex = YColumnName == null ? -1 : Data.Columns.IndexOf(YColumnName);
      if (xIndex < 0 || yIndex < 0)
      {
        return null;
      }
      // Do a brute force search to return an exact match.
      var queryResult = Data.AsEnumerable();
      // Comparing exact doubles works here because the series values were converted from these
      // same cells by the same method.
      return queryResult.FirstOrDefault(
        r => r[xIndex] != DBNull.Value && Convert.ToDouble(r[xIndex], CultureInfo.InvariantCulture) == point.X &&
             r[yIndex] != DBNull.Value && Convert.ToDouble(r[yIndex], CultureInfo.InvariantCulture) == point.Y);
    }
    /// <summary>
    /// Finds the data row that is nearest to the given point in the data table.
    /// </summary>
    /// <param name="targetPoint">The given point.</param>
    /// <returns>The nearest data row.</returns>
    private DataRow _FindNearestInNSeries(Point targetPoint)
    {
      var nearest = new FitData(double.MaxValue, targetPoint);
      foreach (FitData series in XYDataSeriesCollection.Where(s => s != null && s.Count > 0)
                                         .Select(series => _FindNearest(series, targetPoint)))
      {
        nearest = FitSearch.BestFit(nearest, series);
      }
      // The match is mapped back to a table row by exact x and y equality, so when rows share
      // coordinates the first one in the table is returned.
      return FitSearch.IsInFitLimit(nearest) ? _FindDataRow(nearest.Location) : null;
    }
    private FitData _FindNearest(IDataSeries series, Point targetPoint)
    {
      // Find exact match first, if it is there.
      int currentIndex = series.FindIndex(targetPoint.X, SearchMode.Nearest);
      var nearest = new FitData(double.MaxValue, _DataPoint(series, currentIndex));

      // Find a nearest neighbor.
      nearest = FitSearch.BestFit(nearest, _FindNearestWithinXRange(series, currentIndex, searchToRight: false, targetPoint: targetPoint));
      // The right-hand scan starts one index further so the starting point is not checked twice.
      nearest = FitSearch.BestFit(nearest, _FindNearestWithinXRange(series, currentIndex + 1, searchToRight: true, targetPoint: targetPoint));
      return nearest;
    }
    private FitData _FindNearestWithinXRange(IDataSeries series, int currentIndex, bool searchToRight, Point targetPoint)
    {
      var nearest = new FitData(double.MaxValue, targetPoint);
      int increment = searchToRight ? +1 : -1;
      while (currentIndex >= 0 && currentIndex < series.Count)
      {
        // Don't bother scanning outside the x tolerance.
        Point point = _DataPoint(series, currentIndex);
        // Scanning stops at the first point outside the x tolerance. This relies on the x values
        // being sorted, which is why the rows are passed in sorted order.
        if (!FitSearch.IsPointInXLimit(targetPoint, point))
        {
          break;
        }
        // Search points inside the x tolerance.
        if (FitSearch.IsPointInYLimit(targetPoint, point))
        {
          nearest = FitSearch.BestFit(nearest, targetPoint, point);
        }
        currentIndex += increment;
      }
      return nearest;
    }
    private Point _DataPoint(IDataSeries series, int index)
    {
      double xValue = Convert.ToDouble(series.XValues[index], CultureInfo.InvariantCulture);
      double yValue = Convert.ToDouble(series.YValues[index], CultureInfo.InvariantCulture);
      return new Point(xValue, yValue);
    }
    private double _MouseToChartFactorX
    { get { return _GetXChartDistanceFromMouseDistance(Chart.XAxis.VisibleRange.AsDoubleRange().Diff); } }
    private double _GetXChartDistanceFromMouseDistance(double xRange)
    {
      var elementToMeasure = Chart.GridLinesPanel as UIElement;
      if (elementToMeasure == null)
      {
        // Without a measurable panel the factor is 1, so one pixel counts as one data unit.
        return 1;
      }
      // Data units per pixel equal the axis span divided by the panel size. For example, a span of
      // 10 over 500 pixels gives 0.02.
      return xRange / elementToMeasure.RenderSize.Width;
    }

    private double _MouseToChartFactorY
    { get { return _GetYChartDistanceFromMouseDistance(Chart.YAxis.VisibleRange.AsDoubleRange().Diff); } }
    private double _GetYChartDistanceFromMouseDistance(double yRange)
    {
      var elementToMeasure = Chart.GridLinesPanel as UIElement;
      if (elementToMeasure == null)
      {
        return 1;
      }
      return yRange / elementToMeasure.RenderSize.Height;
    }

    protected Point MousePointToChartPoint(Point mousePoint)
    {
      DoubleRange xRange = Chart.XAxis.VisibleRange.AsDoubleRange();
      DoubleRange yRange = Chart.YAxis.VisibleRange.AsDoubleRange();
      // Screen x grows in the same direction as the axis, so the offset is added to the axis
      // minimum.
      double x = mousePoint.X * _MouseToChartFactorX + xRange.Min;
      // Screen y grows downward while the axis grows upward, so the offset is taken from the axis
      // maximum. For example, mouse y of 0 maps to the top of the visible range.
      double y = yRange.Max - mousePoint.Y * _MouseToChartFactorY;
      return new Point(x, y);
    }
  }
}

// Stands in for the chart surface, axes, renderable series and modifiers of the outside SciChart WPF
// charting library (Abt.Controls.SciChart in Abt.Controls.SciChart.Wpf), which is not served here. The
// surface is a plain ContentControl that holds its axes, data set and renderable series and shows an
// empty grid-lines panel: it draws no chart. Setting the licence key checks nothing and unlocks nothing.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Abt.Controls.SciChart.Numerics;

[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "Abt.Controls.SciChart")]

namespace Abt.Controls.SciChart.Numerics
{
    public enum ResamplingMode
    {
        None,
        MinMax,
        Mid,
        Max,
        Min
    }
}

namespace Abt.Controls.SciChart
{
    public enum AxisAlignment
    {
        Right,
        Left,
        Top,
        Bottom
    }

    public interface IAxis
    {
        IRange VisibleRange { get; set; }

        bool AutoRange { get; set; }

        string AxisTitle { get; set; }

        bool DrawMajorGridLines { get; set; }

        bool DrawMinorGridLines { get; set; }
    }

    public class NumericAxis : Control, IAxis
    {
        public IRange VisibleRange { get; set; }

        public bool AutoRange { get; set; }

        public string AxisTitle { get; set; }

        public bool DrawMajorGridLines { get; set; }

        public bool DrawMinorGridLines { get; set; }

        public bool DrawLabels { get; set; }

        public string TextFormatting { get; set; }

        public AxisAlignment AxisAlignment { get; set; }
    }

    public interface IRenderableSeries
    {
        Color SeriesColor { get; set; }
    }

    public abstract class BaseRenderableSeries : Control, IRenderableSeries
    {
        public Color SeriesColor { get; set; }

        public ResamplingMode ResamplingMode { get; set; }

        public int StrokeThickness { get; set; }
    }

    public class FastLineRenderableSeries : BaseRenderableSeries
    {
    }

    public class XyScatterRenderableSeries : BaseRenderableSeries
    {
        public ControlTemplate PointMarkerTemplate { get; set; }
    }

    public class FastColumnRenderableSeries : BaseRenderableSeries
    {
        public Color FillColor { get; set; }

        public double DataPointWidth { get; set; }
    }

    public abstract class ChartModifierBase : Control
    {
    }

    public class RolloverModifier : ChartModifierBase
    {
    }

    public interface IGridLinesPanel
    {
    }

    public class GridLinesPanel : Canvas, IGridLinesPanel
    {
    }

    public class SciChartSurface : ContentControl
    {
        public SciChartSurface()
        {
            GridLinesPanel = new GridLinesPanel();
            Content = GridLinesPanel;
        }

        public static void SetLicenseKey(string key)
        {
        }

        public IAxis XAxis { get; set; }

        public IAxis YAxis { get; set; }

        public ChartModifierBase ChartModifier { get; set; }

        public IDataSeriesSet DataSet { get; set; }

        public ObservableCollection<IRenderableSeries> RenderableSeries { get; set; } = new ObservableCollection<IRenderableSeries>();

        public IGridLinesPanel GridLinesPanel { get; private set; }

        public void ClearSeries()
        {
            if (DataSet != null)
            {
                DataSet.Clear();
            }
        }

        /// <summary>
        /// Fits both axes to the data: auto-ranged again, with the visible x range spanning the data set.
        /// </summary>
        public void ZoomExtents()
        {
            var xValues = DataSet == null ? new double[0] : DataSet.SelectMany(series => series.XValues.Cast<object>()).Select(System.Convert.ToDouble).Where(x => !double.IsNaN(x)).ToArray();
            if (XAxis != null && xValues.Length > 0)
            {
                XAxis.VisibleRange = new DoubleRange(xValues.Min(), xValues.Max());
            }
            InvalidateElement();
        }

        public void InvalidateElement()
        {
            InvalidateVisual();
        }
    }
}

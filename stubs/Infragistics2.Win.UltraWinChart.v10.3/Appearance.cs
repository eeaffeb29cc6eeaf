// Stands in for the appearance and data classes of the outside Infragistics WinForms chart
// (Infragistics.UltraChart.Resources.Appearance in Infragistics2.Win.UltraWinChart.v10.3), which is
// not served here: plain holders of the values the code sets and of the series data.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
    public class AxisAppearanceCollection
    {
        public AxisAppearance X { get; } = new AxisAppearance();

        public AxisAppearance Y { get; } = new AxisAppearance();
    }

    public class GridLinesAppearance
    {
        public bool Visible { get; set; }

        public LineDrawStyle DrawStyle { get; set; }
    }

    public class ScrollScaleAppearance
    {
        public bool Visible { get; set; }

        public double Scale { get; set; } = 1;

        public double Scroll { get; set; }
    }

    public class AxisLabelLayoutAppearance
    {
        public AxisLabelLayoutBehaviors Behavior { get; set; }

        public List<object> BehaviorCollection { get; } = new List<object>();
    }

    public class AxisSeriesLabelAppearance
    {
        public string FormatString { get; set; }

        public TextOrientation Orientation { get; set; }

        public int OrientationAngle { get; set; }

        public StringAlignment HorizontalAlign { get; set; }
    }

    public class AxisLabelAppearance
    {
        public string ItemFormatString { get; set; }

        public bool Visible { get; set; } = true;

        public Font Font { get; set; }

        public TextOrientation Orientation { get; set; }

        public int OrientationAngle { get; set; }

        public StringAlignment HorizontalAlign { get; set; }

        public AxisLabelLayoutAppearance Layout { get; } = new AxisLabelLayoutAppearance();

        public AxisSeriesLabelAppearance SeriesLabels { get; } = new AxisSeriesLabelAppearance();
    }

    public class AxisAppearance
    {
        public GridLinesAppearance MajorGridLines { get; private set; } = new GridLinesAppearance { Visible = true };

        public GridLinesAppearance MinorGridLines { get; } = new GridLinesAppearance();

        public ScrollScaleAppearance ScrollScale { get; } = new ScrollScaleAppearance();

        public AxisLabelAppearance Labels { get; } = new AxisLabelAppearance();

        public NumericAxisType NumericAxisType { get; set; }

        public AxisRangeType RangeType { get; set; }

        public double RangeMin { get; set; }

        public double RangeMax { get; set; }

        public int Extent { get; set; }

        public AxisTickStyle TickmarkStyle { get; set; }

        public AxisIntervalType TickmarkIntervalType { get; set; }

        public double TickmarkInterval { get; set; }

        public double TickmarkPercentage { get; set; }

        public double LogBase { get; set; } = 10;

        public void ResetMajorGridLines()
        {
            MajorGridLines = new GridLinesAppearance { Visible = true };
        }

        public void ResetRangeMin()
        {
            RangeMin = 0;
        }
    }

    public class MarginsAppearance
    {
        public int Left { get; set; }

        public int Right { get; set; }

        public int Top { get; set; }

        public int Bottom { get; set; }
    }

    public class TitleAppearance
    {
        public string Text { get; set; } = string.Empty;

        public Font Font { get; set; } = SystemFonts.DefaultFont;

        public int Extent { get; set; }

        public MarginsAppearance Margins { get; } = new MarginsAppearance();

        public StringAlignment HorizontalAlign { get; set; }
    }

    public class TooltipsAppearance
    {
        public string FormatString { get; set; }
    }

    public class LegendAppearance
    {
        public bool Visible { get; set; }
    }

    public class BorderAppearance
    {
        public Color Color { get; set; }
    }

    public class LineAppearance
    {
        public int Thickness { get; set; }

        public float SplineTension { get; set; }
    }

    public class ScatterChartAppearance
    {
        public bool ConnectWithLines { get; set; }

        public LineAppearance LineAppearance { get; } = new LineAppearance();

        public SymbolIcon Icon { get; set; }
    }

    public class ChartTextAppearance
    {
        public Font ChartTextFont { get; set; }
    }

    public class ColumnChartAppearance
    {
        public List<ChartTextAppearance> ChartText { get; } = new List<ChartTextAppearance>();

        public int SeriesSpacing { get; set; }
    }

    public class PaintElement
    {
        public PaintElement()
        {
        }

        public PaintElement(Color fill)
        {
            Fill = fill;
        }

        public Color Fill { get; set; }

        public Color Stroke { get; set; }

        public int StrokeWidth { get; set; }

        public byte FillOpacity { get; set; } = 255;
    }

    public class SeriesCollection : List<ISeries>
    {
    }

    public class NumericDataPoint
    {
        public NumericDataPoint(double value, string label, bool empty)
        {
            Value = value;
            Label = label;
            Empty = empty;
        }

        public double Value { get; set; }

        public PaintElement PE { get; set; }

        public string Label { get; set; }

        public bool Empty { get; set; }
    }

    public class XYDataPoint
    {
        public XYDataPoint(double valueX, double valueY, string label, bool empty)
        {
            ValueX = valueX;
            ValueY = valueY;
            Label = label;
            Empty = empty;
        }

        public double ValueX { get; set; }

        public double ValueY { get; set; }

        public string Label { get; set; }

        public bool Empty { get; set; }
    }

    public class NumericDataPointCollection : Collection<NumericDataPoint>
    {
    }

    public class XYDataPointCollection : Collection<XYDataPoint>
    {
    }

    public abstract class Series : ISeries
    {
        public string Label { get; set; }

        public string Key { get; set; }

        public bool Visible { get; set; } = true;

        public List<PaintElement> PEs { get; } = new List<PaintElement>();
    }

    public class NumericSeries : Series
    {
        public NumericDataPointCollection Points { get; } = new NumericDataPointCollection();
    }

    public class XYSeries : Series
    {
        public XYDataPointCollection Points { get; } = new XYDataPointCollection();
    }
}

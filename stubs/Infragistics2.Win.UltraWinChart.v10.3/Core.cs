// Stands in for the scene graph, primitives, layers and events of the outside Infragistics WinForms
// chart (Infragistics.UltraChart.Core.*, Infragistics.UltraChart.Shared.*, Infragistics.UltraChart.Data.Series
// and Infragistics.UltraChart.Resources in Infragistics2.Win.UltraWinChart.v10.3), which is not served
// here: plain holders of shapes, and the axis mapping of a linear axis.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Data.Series
{
    public interface ISeries
    {
        string Label { get; set; }

        string Key { get; set; }
    }
}

namespace Infragistics.UltraChart.Resources
{
    public interface IRenderLabel
    {
        string ToString(Hashtable context);
    }
}

namespace Infragistics.UltraChart.Shared.Styles
{
    public enum ChartType { ColumnChart, ScatterChart }

    public enum NumericAxisType { Linear, Logarithmic }

    public enum AxisRangeType { Automatic, Custom }

    public enum AxisTickStyle { Percentage, DataInterval, Smart, Custom }

    public enum AxisIntervalType { Auto, Ticks, Seconds, Minutes, Hours, Days }

    public enum LineDrawStyle { Solid, Dash, Dot, DashDot, DashDotDot }

    public enum TextOrientation { Horizontal, VerticalLeftFacing, VerticalRightFacing, Custom }

    public enum AxisLabelLayoutBehaviors { None, Auto, UseCollection }

    public enum SymbolIcon { None, Circle, Square, Diamond, Triangle }

    public enum ImageFitStyle { Stretch, ScaleToFit, None }

    public enum PCaps { None, RoundAll }

    public static class SystemColors
    {
    }
}

namespace Infragistics.UltraChart.Core
{
    public interface IAdvanceAxis
    {
        double MapMinimum { get; }

        double MapMaximum { get; }

        double MapRange { get; }

        double Scale { get; }

        double Scroll { get; }

        double WindowMinimum { get; }

        double WindowMaximum { get; }

        double Map(double value);
    }

    public class SceneGraph : List<Primitive>
    {
        public void InsertBefore(Primitive primitive, Primitive before)
        {
            Insert(Math.Max(IndexOf(before), 0), primitive);
        }
    }

    public class ChartCore
    {
        public Rectangle GridLayerBounds { get; set; }

        public ChartType ChartType { get; set; }

        /// <summary>
        /// This stub always returns null, whereas the real ChartCore returns the chart's layer
        /// object once the chart has been laid out.
        /// </summary>
        public object GetChartLayer()
        {
            return null;
        }
    }
}

namespace Infragistics.UltraChart.Core.Layers
{
    public class Axis : Infragistics.UltraChart.Core.IAdvanceAxis
    {
        public Point axisLineStart;

        public Point axisLineEnd;

        public double MapMinimum { get; set; }

        public double MapMaximum { get; set; }

        public double MapRange { get { return MapMaximum - MapMinimum; } }

        public double Scale { get; set; } = 1;

        public double Scroll { get; set; }

        public double WindowMinimum { get; set; }

        public double WindowMaximum { get; set; } = 1;

        public double Map(double value)
        {
            return MapMinimum + (value - WindowMinimum) / (WindowMaximum - WindowMinimum) * MapRange;
        }
    }
}

namespace Infragistics.UltraChart.Core.Util
{
    public static class Platform
    {
        public static SizeF GetStringSizePixels(string text, Font font)
        {
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                return graphics.MeasureString(text, font);
            }
        }
    }
}

namespace Infragistics.UltraChart.Core.Primitives
{
    public abstract class Primitive
    {
        public string Path { get; set; }

        public int Row { get; set; } = -1;

        public int Column { get; set; } = -1;

        public ISeries Series { get; set; }

        public object Value { get; set; }

        public object DataPoint { get; set; }

        public PaintElement PE { get; set; } = new PaintElement();

        public ChartType Chart { get; set; }

        public object Layer { get; set; }
    }

    public class Box : Primitive
    {
        public Rectangle rect;

        public PCaps Caps { get; set; }

        public Box(Rectangle rect)
        {
            this.rect = rect;
        }

        public Box(Point point, int width, int height)
        {
            rect = new Rectangle(point, new Size(width, height));
        }
    }

    public class LabelStyle
    {
        public Font Font { get; set; }

        public bool FontSizeBestFit { get; set; }

        public TextOrientation Orientation { get; set; }

        public StringAlignment HorizontalAlign { get; set; }
    }

    public class Text : Primitive
    {
        private readonly string _text;
        private readonly LabelStyle _labelStyle;

        public Rectangle bounds;

        public bool Visible { get; set; } = true;

        public Text(Point location, string text, LabelStyle labelStyle)
        {
            bounds = new Rectangle(location, Size.Empty);
            _text = text;
            _labelStyle = labelStyle;
        }

        public string GetTextString()
        {
            return _text;
        }

        public LabelStyle GetLabelStyle()
        {
            return _labelStyle;
        }
    }

    public class LineStyle
    {
        public LineDrawStyle DrawStyle { get; set; }
    }

    public class Polyline : Primitive
    {
        public LineStyle lineStyle = new LineStyle();
    }

    public class DataPoint : Primitive
    {
        public Point point;
    }

    public class PointSet : Primitive
    {
        public DataPoint[] points = new DataPoint[0];
    }

    public class ChartImage : Primitive
    {
        public ChartImage(Image image, Rectangle rect)
        {
            Image = image;
            Rect = rect;
        }

        public Image Image { get; }

        public Rectangle Rect { get; }

        public ImageFitStyle FitStyle { get; set; }
    }
}

namespace Infragistics.UltraChart.Shared.Events
{
    public class FillSceneGraphEventArgs : EventArgs
    {
        public Infragistics.UltraChart.Core.SceneGraph SceneGraph { get; set; } = new Infragistics.UltraChart.Core.SceneGraph();

        public Hashtable Grid { get; } = new Hashtable();

        public Infragistics.UltraChart.Core.ChartCore ChartCore { get; set; } = new Infragistics.UltraChart.Core.ChartCore();
    }

    public delegate void FillSceneGraphEventHandler(object sender, FillSceneGraphEventArgs e);

    public class ChartScrollScaleEventArgs : EventArgs
    {
    }

    public delegate void ChartScrollScaleEventHandler(object sender, ChartScrollScaleEventArgs e);
}

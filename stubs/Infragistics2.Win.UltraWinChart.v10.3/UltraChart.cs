// Stands in for the WinForms chart of the outside Infragistics library (Infragistics.Win.UltraWinChart
// in Infragistics2.Win.UltraWinChart.v10.3), which is not served here. The chart is a plain WinForms
// Control that keeps its series, axes, titles and options and draws nothing: it builds no scene graph,
// so its FillSceneGraph event is never raised and it holds no primitives.
using System;
using System.Collections;
using System.Collections.Generic;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.Win.UltraWinChart
{
    public class UltraChart : System.Windows.Forms.Control
    {
        public AxisAppearanceCollection Axis { get; } = new AxisAppearanceCollection();

        public TitleAppearance TitleTop { get; } = new TitleAppearance();

        public TitleAppearance TitleLeft { get; } = new TitleAppearance();

        public TitleAppearance TitleBottom { get; } = new TitleAppearance();

        public TooltipsAppearance Tooltips { get; } = new TooltipsAppearance();

        public SeriesCollection Series { get; } = new SeriesCollection();

        public ChartType ChartType { get; set; }

        public ScatterChartAppearance ScatterChart { get; } = new ScatterChartAppearance();

        public ColumnChartAppearance ColumnChart { get; } = new ColumnChartAppearance();

        public LegendAppearance Legend { get; } = new LegendAppearance();

        public BorderAppearance Border { get; } = new BorderAppearance();

        public Hashtable LabelHash { get; set; }

        public List<Primitive> Primitives { get; } = new List<Primitive>();

        public event FillSceneGraphEventHandler FillSceneGraph;

        public event ChartScrollScaleEventHandler ScrollScale;

        public void InvalidateLayers()
        {
            Invalidate();
        }

        public void ResetData()
        {
            Series.Clear();
        }
    }
}

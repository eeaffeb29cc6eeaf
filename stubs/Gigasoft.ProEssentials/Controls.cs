// Stands in for the Gigasoft ProEssentials charting library (not served): the Pego, Pesgo and Pe3do
// WinForms graph controls with the option groups that the labware graphs set. The options and the
// data are kept; the control draws nothing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Gigasoft.ProEssentials.Enums;

namespace Gigasoft.ProEssentials
{
    /// <summary>Values addressed by subset and point.</summary>
    public class PeDataArray
    {
        private readonly Dictionary<long, float> _values = new Dictionary<long, float>();

        public float this[int subset, int point]
        {
            get { float v; return _values.TryGetValue(((long)subset << 32) | (uint)point, out v) ? v : 0f; }
            set { _values[((long)subset << 32) | (uint)point] = value; }
        }
    }

    /// <summary>Labels addressed by index.</summary>
    public class PeStringArray
    {
        private readonly Dictionary<int, string> _values = new Dictionary<int, string>();

        public string this[int index]
        {
            get { string v; return _values.TryGetValue(index, out v) ? v : ""; }
            set { _values[index] = value; }
        }
    }

    public class PeConfigureOptions
    {
        public RenderEngine RenderEngine { get; set; }
        public bool AntiAliasGraphics { get; set; }
        public bool AntiAliasText { get; set; }
        public bool PrepareImages { get; set; }
        public bool CacheBmp { get; set; }
        public TABorder BorderTypes { get; set; }
        public TextShadows TextShadows { get; set; }
    }

    public class PeAllowOptions
    {
        public bool Popup { get; set; }
        public AllowUserInterface UserInterface { get; set; }
        public bool Customization { get; set; }
        public bool Exporting { get; set; }
        public bool FocalRect { get; set; }
        public bool Help { get; set; }
        public ZoomStyle ZoomStyle { get; set; }
        public AllowZooming Zooming { get; set; }
    }

    public class PeCursorOptions
    {
        public CursorMode Mode { get; set; }
        public CursorPromptStyle PromptStyle { get; set; }
        public bool PromptTracking { get; set; }
    }

    public class PeDialogOptions
    {
        public bool Axis { get; set; }
    }

    public class PeScrollbarOptions
    {
        public int ViewingHeight { get; set; }
        public int DegreeOfRotation { get; set; }
        public bool MouseDraggingX { get; set; }
        public bool MouseDraggingY { get; set; }
        public bool ScrollingHorzZoom { get; set; }
        public bool ScrollingVertZoom { get; set; }
    }

    public class PeMenuOptions
    {
        public MenuControl DataPrecision { get; set; }
        public MenuControl ShowLegend { get; set; }
    }

    /// <summary>Low-level settings: the native object handle and the print resolution.</summary>
    public class PeSpecialOptions
    {
        public IntPtr HObject { get; set; }
        public int DpiX { get; set; }
        public int DpiY { get; set; }
    }

    /// <summary>The native entry points; with no native engine the values are not taken.</summary>
    public static class Api
    {
        public static int PEvsetW(IntPtr hObject, int property, float[] values, int count)
        {
            // The values and count are ignored and 0 is returned in this stub, where ProEssentials
            // hands the array to the native chart engine for the given property.
            return 0;
        }
    }

    public class PeUserInterfaceOptions
    {
        public PeMenuOptions Menu { get; } = new PeMenuOptions();
        public PeAllowOptions Allow { get; } = new PeAllowOptions();
        public PeCursorOptions Cursor { get; } = new PeCursorOptions();
        public PeDialogOptions Dialog { get; } = new PeDialogOptions();
        public PeScrollbarOptions Scrollbar { get; } = new PeScrollbarOptions();
        public RotationDetail RotationDetail { get; set; }
        public RotationIncrement RotationIncrement { get; set; }
        public int RotationSpeed { get; set; }
    }

    public class PeGridConfigure
    {
        public bool GridLineMultiples { get; set; }
        public double ManualMinX { get; set; }
        public double ManualMaxX { get; set; }
        public double ManualMinY { get; set; }
        public double ManualMaxY { get; set; }
        public double ManualMinZ { get; set; }
        public double ManualMaxZ { get; set; }
        public ManualScaleControl ManualScaleControlX { get; set; }
        public ManualScaleControl ManualScaleControlY { get; set; }
        public double ManualXAxisLine { get; set; }
        public double ManualYAxisLine { get; set; }
        public bool ManualXAxisTicknLine { get; set; }
        public bool ManualYAxisTicknLine { get; set; }
        public bool XAxisWholeNumbers { get; set; }
        public bool YAxisWholeNumbers { get; set; }
    }

    public class PeGridOption
    {
        public bool InvertedXAxis { get; set; }
        public MultiAxisStyle MultiAxisStyle { get; set; }
        public ShowAxis ShowXAxis { get; set; }
        public ShowAxis ShowYAxis { get; set; }
    }

    public class PeGridOptions
    {
        public PeGridConfigure Configure { get; } = new PeGridConfigure();
        public PeGridOption Option { get; } = new PeGridOption();
        public bool InFront { get; set; }
        public GridLineControl LineControl { get; set; }
    }

    public class PeStringOptions
    {
        public string MainTitle { get; set; }
        public string SubTitle { get; set; }
        public string XAxisLabel { get; set; }
        public string YAxisLabel { get; set; }
        public string ZAxisLabel { get; set; }
        public PeStringArray PointLabels { get; } = new PeStringArray();
        public PeStringArray SubsetLabels { get; } = new PeStringArray();
    }

    public class PeFontStyle
    {
        public bool Underline { get; set; }
        public bool Bold { get; set; }
    }

    public class PeFontOptions
    {
        public float SizeAxisLabelCntl { get; set; }
        public FontSize FontSize { get; set; }
        public bool Fixed { get; set; }
        public PeFontStyle MainTitle { get; } = new PeFontStyle();
        public PeFontStyle SubTitle { get; } = new PeFontStyle();
        public PeFontStyle Label { get; } = new PeFontStyle();
    }

    public class PeColorOptions
    {
        public Color XZBackColor { get; set; }
        public Color YBackColor { get; set; }
        public Color GraphBackground { get; set; }
        public Color GraphForeground { get; set; }
        public Color BarBorderColor { get; set; }
        public Color Desk { get; set; }
        public Color Text { get; set; }
        public bool BitmapGradientMode { get; set; }
        public QuickStyle QuickStyle { get; set; }
    }

    public class PeDataOptions
    {
        public int Points { get; set; }
        public int Subsets { get; set; }
        public double NullDataValue { get; set; }
        public double NullDataValueX { get; set; }
        public double NullDataValueZ { get; set; }
        public PeDataArray X { get; } = new PeDataArray();
        public PeDataArray Y { get; } = new PeDataArray();
        public PeDataArray Z { get; } = new PeDataArray();
        public PeStringArray PointLabels { get; } = new PeStringArray();
    }

    public class PeFunctionOptions
    {
        private readonly Control _owner;

        internal PeFunctionOptions(Control owner)
        {
            _owner = owner;
        }

        public void Reinitialize()
        {
            // Here both reinitialize calls only repaint the control, which draws nothing; in
            // ProEssentials they rebuild the chart from the properties set on it.
            _owner.Invalidate();
        }

        public void ReinitializeResetImage()
        {
            _owner.Invalidate();
        }
    }

    public class PeLegendOptions
    {
        public bool ContourStyle { get; set; }
        public LegendLocation Location { get; set; }
        public bool Show { get; set; }
        public bool SimpleLine { get; set; }
        public bool SimplePoint { get; set; }
    }

    public class PeLegendGo : PeLegendOptions
    {
        public LegendStyle Style { get; set; }
    }

    public class PeLegend3do : PeLegendOptions
    {
        public SimpleLegendStyle Style { get; set; }
    }

    public class PePlotAllow
    {
        public bool ContourColors { get; set; }
        public bool ContourLines { get; set; }
    }

    public class PePlotOption
    {
        public ShadingStyle ShadingStyle { get; set; }
        public ShowBoundingBox ShowBoundingBox { get; set; }
        public RotationDetail RotationDetail { get; set; }
        public AllowDataLabels AllowDataLabels { get; set; }
        public int GradientBars { get; set; }
        public bool GraphDataLabels { get; set; }
        public bool LineShadows { get; set; }
        public bool NullDataGaps { get; set; }
    }

    public class PePlotOptions
    {
        public PePlotAllow Allow { get; } = new PePlotAllow();
        public PePlotOption Option { get; } = new PePlotOption();
        public DataShadows DataShadows { get; set; }
        public bool MarkDataPoints { get; set; }
        public PolyMode PolyMode { get; set; }
    }

    public class PePlotGo : PePlotOptions
    {
        public GraphPlottingMethod Method { get; set; }
    }

    public class PePlotSgo : PePlotOptions
    {
        public SGraphPlottingMethod Method { get; set; }
    }

    public class PePlot3do : PePlotOptions
    {
        public ThreeDGraphPlottingMethod Method { get; set; }
    }

    /// <summary>The option groups every ProEssentials control has.</summary>
    public abstract class PeControlBase : UserControl
    {
        /// <summary>
        /// No painting is added to the UserControl, so these controls show nothing, unlike the
        /// ProEssentials controls, which draw the configured chart.
        /// </summary>
        protected PeControlBase()
        {
            PeFunction = new PeFunctionOptions(this);
        }

        public PeConfigureOptions PeConfigure { get; } = new PeConfigureOptions();
        public PeUserInterfaceOptions PeUserInterface { get; } = new PeUserInterfaceOptions();
        public PeGridOptions PeGrid { get; } = new PeGridOptions();
        public PeStringOptions PeString { get; } = new PeStringOptions();
        public PeFontOptions PeFont { get; } = new PeFontOptions();
        public PeColorOptions PeColor { get; } = new PeColorOptions();
        public PeDataOptions PeData { get; } = new PeDataOptions();
        public PeSpecialOptions PeSpecial { get; } = new PeSpecialOptions();
        public PeFunctionOptions PeFunction { get; }
    }

    /// <summary>Graph object (line, bar, point charts).</summary>
    public class Pego : PeControlBase
    {
        public PeLegendGo PeLegend { get; } = new PeLegendGo();
        public PePlotGo PePlot { get; } = new PePlotGo();
    }

    /// <summary>Scientific graph object (contour and surface charts).</summary>
    public class Pesgo : PeControlBase
    {
        public PeLegendGo PeLegend { get; } = new PeLegendGo();
        public PePlotSgo PePlot { get; } = new PePlotSgo();
    }

    /// <summary>3-D graph object.</summary>
    public class Pe3do : PeControlBase
    {
        public PeLegend3do PeLegend { get; } = new PeLegend3do();
        public PePlot3do PePlot { get; } = new PePlot3do();
    }
}

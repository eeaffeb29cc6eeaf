// Stands in for the Gigasoft ProEssentials charting library (not served): the option enums that
// the labware graphs set.
using System;

namespace Gigasoft.ProEssentials.Enums
{
    public enum QuickStyle { LightLine, MediumLine, GreenRed, LightNoBorder }
    [Flags]
    public enum TABorder { NoBorder = 0, None = 0, Single = 1, Double = 2, Inset = 4 }
    public enum TextShadows { Enabled, Shadows }
    public enum FontSize { Small, Medium, Large }
    public enum GridLineControl { Both }
    public enum ShowAxis { All, AxisLabels, Empty }
    public enum MultiAxisStyle { GroupAllAxes }
    public enum LegendLocation { Left, Bottom }
    public enum LegendStyle { OneLine, LeftLegend }
    public enum SimpleLegendStyle { Shadow, LeftLegend, TwoLine }
    public enum GraphPlottingMethod { Line, Bar, Point }
    public enum SGraphPlottingMethod { Line, Bar, Point, Contour, SurfaceCAT }
    public enum ThreeDGraphPlottingMethod { One, Two, Three, Four, BarGraph }
    public enum AllowDataLabels { None }
    public enum PolyMode { SurfacePolygons, ThreeDBar, Scatter, UseQuads }
    public enum DataShadows { Shadows }
    public enum AllowUserInterface { All, Simple, Low }
    public enum ZoomStyle { FramedRect }
    public enum AllowZooming { HorzAndVert }
    public enum CursorMode { DataSquare }
    public enum CursorPromptStyle { None }
    public enum RotationDetail { Medium, FullDetail }
    public enum RotationIncrement { IncBy1, EveryFour }
    public enum ManualScaleControl { MinMax }
    public enum MenuControl { Show, Hide }
    public enum ShadingStyle { White, Color }
    public enum ShowBoundingBox { Never, WhileRotating, Always }
    public enum RenderEngine { Gdi, GdiPlus }
}

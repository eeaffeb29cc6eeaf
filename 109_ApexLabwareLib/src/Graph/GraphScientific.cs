/*
 * Draws a well selection's measurement data on a ProEssentials Pesgo scientific graph control held
 * in the canvas field. DrawAutoGraphic docks the canvas and picks the plotting method from the
 * well's graph mode. It then applies either the contour settings of Set2DOptions or the general
 * settings of SetGraphOptions. After that it walks the selection row by row and sends each
 * measured well to DrawSinglePoint, DrawLinear or DrawArea, according to the scan flags in gu.
 * Each selection row raises the shared _subset counter, which the drawing methods use to pick
 * their subsets, while xSingle, xLinear and xArea turn a well column into its block of point
 * indices.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Gigasoft.ProEssentials;
// using Apex.WinTools;  (nothing of it is used, and no assembly holds it)
using Apex.Extensibility.Interfaces;
// using Apex.LabwareCommon;  (nothing of it is used, and no assembly holds it)
using Nordanix.Controls;


using System.Diagnostics;
using Apex.Extensibility.Data;
// using Apex.Documents;  (nothing of it is used, and no assembly holds it)

namespace Apex.LabwareLib.Graph
{
    /// <summary>
    /// A GraphBase whose whole drawing state lives in the one canvas control; each draw call
    /// reconfigures and refills that same canvas rather than creating a new one.
    /// </summary>
    public class GraphScientific : GraphBase
    {
        /// <summary>
        /// Created once in the constructor, added to Controls by InitializeGraph, filled by the
        /// Draw methods and handed to callers by DrawOptimizingGraphic.
        /// </summary>
        private Pesgo canvas;


        /// <summary>
        /// The canvas must exist before any draw call, since every options and drawing method
        /// writes to it; key presses on both the canvas and the form go to the same canvas_KeyDown
        /// handler, and the print menu item prints this canvas.
        /// </summary>
        public GraphScientific(RawDataContainer RawData, WellParameter well) : base(RawData, well)
		{

            InitializeComponent(this);
            canvas = new Gigasoft.ProEssentials.Pesgo();

            canvas.PeConfigure.PrepareImages = true;

            mPrint.Click += new System.EventHandler(mPrint_Click);
            canvas.KeyDown += new KeyEventHandler(canvas_KeyDown);
            this.KeyDown += new KeyEventHandler(canvas_KeyDown);
            canvas.MouseDown += new MouseEventHandler(canvas_MouseDown);
            // Popup menu and simple user interface start enabled; Set2DOptions turns the popup off
            // again, and canvas_MouseDown can turn it back on.
            canvas.PeUserInterface.Allow.Popup = true;
            canvas.PeUserInterface.Allow.UserInterface = Gigasoft.ProEssentials.Enums.AllowUserInterface.Simple;

            
		}


        /// <summary>
        /// Contour settings for the gr2DArea mode, used instead of SetGraphOptions. The axis ranges
        /// are fixed to the grid of one well: X and Y run from 1 to End_X and End_Y, matching the X
        /// values xx + 1 and Y values End_Y - yy written by DrawArea, and Z tops out at the raw
        /// data's MaximumValue.
        /// </summary>
        private void Set2DOptions()
        {

            canvas.PeLegend.ContourStyle = true;
            canvas.PePlot.Option.GraphDataLabels = false;

            canvas.PeConfigure.BorderTypes = Gigasoft.ProEssentials.Enums.TABorder.Inset;
            canvas.PePlot.Allow.ContourColors = true;
            canvas.PePlot.Allow.ContourLines = true;
            // Repeats the method the switch in DrawAutoGraphic already chose for gr2DArea, so
            // these options alone still give a contour plot.
            canvas.PePlot.Method = Gigasoft.ProEssentials.Enums.SGraphPlottingMethod.SurfaceCAT;
            canvas.PeLegend.Location = Gigasoft.ProEssentials.Enums.LegendLocation.Left;
            canvas.PeLegend.Show = false;
            canvas.PeGrid.InFront = true;
            canvas.PeGrid.LineControl = Gigasoft.ProEssentials.Enums.GridLineControl.Both;

            canvas.PeConfigure.PrepareImages  = true;
            canvas.PeConfigure.CacheBmp = true;

            // Titles are cleared here, and DrawAutoGraphic only puts GraphMainTitle back when the
            // scan is not an area scan.
            canvas.PeString.MainTitle = "";
            canvas.PeString.SubTitle = "";
            canvas.PeGrid.Option.ShowYAxis = Gigasoft.ProEssentials.Enums.ShowAxis.Empty;
            canvas.PeGrid.Option.ShowXAxis = Gigasoft.ProEssentials.Enums.ShowAxis.Empty;

            canvas.PeGrid.Configure.ManualMinX = 1;
            canvas.PeGrid.Configure.ManualMinY = 1;
            canvas.PeGrid.Configure.ManualMaxX = _well.Data.End_X;
            canvas.PeGrid.Configure.ManualMaxY = _well.Data.End_Y;
            canvas.PeGrid.Configure.ManualMaxZ = _rawData.MaximumValue;
            canvas.PeGrid.Configure.ManualXAxisLine = 1;
            canvas.PeGrid.Configure.ManualYAxisLine = 1;

            canvas.PeGrid.Configure.ManualScaleControlX = Gigasoft.ProEssentials.Enums.ManualScaleControl.MinMax;
            canvas.PeGrid.Configure.ManualScaleControlY = Gigasoft.ProEssentials.Enums.ManualScaleControl.MinMax;
            canvas.PeGrid.Configure.YAxisWholeNumbers = true;
            canvas.PeGrid.Configure.GridLineMultiples = false;

            canvas.PeGrid.Configure.ManualXAxisTicknLine = true;
            canvas.PeGrid.Configure.ManualYAxisTicknLine = true;

            canvas.PeUserInterface.Allow.Customization = false;
            // The popup is disabled for the contour view; canvas_MouseDown turns it on again on a
            // right click when _showMenu is set.
            canvas.PeUserInterface.Allow.Popup = false;

            canvas.PeFont.FontSize = Gigasoft.ProEssentials.Enums.FontSize.Small;
            canvas.PeFont.Fixed = true;

            canvas.PeUserInterface.Dialog.Axis = false;
            
       
        }
            
        /// <summary>
        /// General look for the bar, line and point modes; besides styling, it sets up the null
        /// handling that DrawLinear and DrawSinglePoint rely on.
        /// </summary>
        private void SetGraphOptions()
        {
            // Colors
            canvas.PeColor.BitmapGradientMode = false;
            canvas.PeColor.QuickStyle = Gigasoft.ProEssentials.Enums.QuickStyle.LightLine;

            // DataPoint Markers
            canvas.PePlot.MarkDataPoints = true;

            // Main Graph
            canvas.PePlot.DataShadows = Gigasoft.ProEssentials.Enums.DataShadows.Shadows;

            // Graph Cursors 
            canvas.PeUserInterface.Allow.FocalRect = true;
            canvas.PeUserInterface.Allow.Zooming = Gigasoft.ProEssentials.Enums.AllowZooming.HorzAndVert;
            canvas.PeUserInterface.Allow.ZoomStyle = Gigasoft.ProEssentials.Enums.ZoomStyle.FramedRect;

            // Grid Control
            canvas.PeGrid.LineControl = Gigasoft.ProEssentials.Enums.GridLineControl.Both;

            // Text Control
            canvas.PeString.MainTitle = PropertieClass.GetText("GraphViewWellGraphic");
            canvas.PeString.SubTitle = "";
            // The Y axis label is looked up by the name of the well's value unit.
            canvas.PeString.YAxisLabel = Nordanix.ResourceReader.Resources.Text.GetText(_well.ValueUnits.ToString());
            canvas.PeString.XAxisLabel = PropertieClass.GetText("GraphViewMeasurementPoints");

            // Legend Configurations
            canvas.PeLegend.SimplePoint = true;
            canvas.PeLegend.SimpleLine = true;
            canvas.PeLegend.Style = Gigasoft.ProEssentials.Enums.LegendStyle.OneLine;

            // Axis style for multiple subsets
            canvas.PeGrid.Option.MultiAxisStyle = Gigasoft.ProEssentials.Enums.MultiAxisStyle.GroupAllAxes;

            // Bar Graph Options
            canvas.PePlot.Option.GradientBars = 8;

            // Show Text Shadows (even with gradient backrounds)
            canvas.PeConfigure.TextShadows = Gigasoft.ProEssentials.Enums.TextShadows.Shadows;

            // Bold Fonts (PowerTypeface[MS Sans Serif])
            canvas.PeFont.MainTitle.Bold = true;
            canvas.PeFont.SubTitle.Bold = true;
            canvas.PeFont.Label.Bold = true;

            // Line & Bar Graph Shadows
            canvas.PePlot.Option.LineShadows = true;
            canvas.PeFont.FontSize = Gigasoft.ProEssentials.Enums.FontSize.Large;   

            //Scrolling and Zooming Options
            canvas.PeUserInterface.Scrollbar.ScrollingVertZoom = true;

            // Mathmatical Functions and NULL Data
            canvas.PeData.NullDataValue = -9999;
            // With the null value of -9999 set just above, the graph leaves a gap at every point
            // holding -9999; DrawLinear and DrawSinglePoint write that value into the last point
            // of each well's block, so wells sharing a subset are not joined by a line.
            canvas.PePlot.Option.NullDataGaps = true;

            // Scrollbar 

            canvas.PeUserInterface.Scrollbar.ScrollingHorzZoom = true;
            canvas.PeUserInterface.Scrollbar.ScrollingVertZoom = true;
        }


        /// <summary>
        /// Applies the layout held in fDockStyle, fLocation and fSize and puts the canvas into this
        /// control's Controls collection; DrawAutoGraphic calls it at the start of each draw.
        /// </summary>
        private void InitializeGraph()
        {
            canvas.Dock =   fDockStyle;
            canvas.Location=fLocation;
            canvas.Name = "canvas";
            canvas.Size =   fSize;
            canvas.TabIndex = 0;
            canvas.Text = PropertieClass.GetText("GraphicViewName");
      
            Controls.Add(canvas);
        }




        /// <summary>
        /// Returns the canvas when DrawAutoGraphic reports a valid graph and a boxed false
        /// otherwise, so callers must check the returned type before using it as a control.
        /// </summary>
        public override object DrawOptimizingGraphic(WellParameter well)
        {
            return DrawAutoGraphic(well) ? canvas : false;
        }

        /// <summary>
        /// Returns the result of the last drawing call; it stays false when no well passes
        /// CheckMeasure or when none of gu's single-point, linear or area flags is set. Since each
        /// of the three Draw methods returns true, one drawn well is enough for a true result.
        /// </summary>
        public override bool DrawAutoGraphic(WellParameter well)
        {

            Trace.WriteLine("Drawing Graph: " + Name + " " + well.GraphMode.ToString());


            bool validGraph = false;

            GraphModes mode = well.GraphMode;


            InitializeGraph();

            // Modes not listed here leave the plotting method as it was.
            switch (mode)
            {
                case GraphModes.gr3DBar:
                    canvas.PePlot.Method = Gigasoft.ProEssentials.Enums.SGraphPlottingMethod.Bar;
                    break;

                case GraphModes.gr3DLine:
                    canvas.PePlot.Method = Gigasoft.ProEssentials.Enums.SGraphPlottingMethod.Line;
                    break;

                case GraphModes.gr3DPoint:
                    canvas.PePlot.Method = Gigasoft.ProEssentials.Enums.SGraphPlottingMethod.Point;
                    break;

                case GraphModes.gr2DArea:
                    canvas.PePlot.Method = Gigasoft.ProEssentials.Enums.SGraphPlottingMethod.SurfaceCAT;
                    break;
            }

            // Options follow the graph mode, not the scan type, so an area scan shown in a bar,
            // line or point mode gets the general options.
            if (well.GraphMode == GraphModes.gr2DArea)
            {
                Set2DOptions();
            }
            else
            {
                SetGraphOptions();
            }

            // Points starts at zero so DrawArea can grow it only as far as the rightmost well
            // drawn; DrawLinear and DrawSinglePoint set it directly.
            canvas.PeData.Points = 0;

            // Rows and columns are 1-based selection coordinates; the drawing methods subtract 1
            // from them to index WellArray.
            for (int row = _well.Well.Start_Y; row <= _well.Well.End_Y; row++)
            {
                // _subset goes up once per selection row, not per well, so all wells of one row
                // share one subset (or one block of End_Y subsets for area scans) and are told
                // apart by their point block.
                _subset = _subset + 1;

                for (int col = _well.Well.Start_X; col <= _well.Well.End_X; col++)
                {


                    if (CheckMeasure(row, col) == true)
                    {

                        // The three flags are checked independently, and each matching draw
                        // overwrites validGraph.
                        if (gu.IsSinglePoint == true)
                        {
                            validGraph = DrawSinglePoint(row, col);
                        }

                        if (gu.IsLinearScan == true)
                        {
                            validGraph = DrawLinear(row, col);
                        }


                        if (gu.IsAreaScan == true)
                        {
                            validGraph = DrawArea(row, col);
                        }

                    }



                }
            }

            // Area scans keep the empty title from Set2DOptions or the provisional one from
            // SetGraphOptions.
            if (gu.IsAreaScan == false)
            {
                canvas.PeString.MainTitle = GraphMainTitle;
            }

            return validGraph;
        }


        /// <summary>
        /// Point index for offset wx in the area block of well position x: (x - 1) * End_X + wx.
        /// With End_X = 4, x = 2 and wx = 3 this gives 4 * 2 - 4 + 3 = 7, so that well fills points
        /// 4 to 7.
        /// </summary>
        private int xArea(int wx, int x)
        {
            return (x * _well.Data.End_X - _well.Data.End_X + wx);
        }

        /// <summary>
        /// One-based position of column x within the selection; with Start_X = 3, column 5 gives 5
        /// - 3 + 1 = 3.
        /// </summary>
        private int dp(int x)
        {
            return (x - _well.Well.Start_X + 1);
        }


        /// <summary>
        /// Writes one well's area grid. Each selection row has its own block of End_Y subsets, grid
        /// row yy going to subset (_subset - 1) * End_Y + yy, and each well occupies its own block
        /// of End_X points.
        /// </summary>
        private bool DrawArea(int y, int x)
        {

            // Each selection row reserves End_Y subsets, one per grid row of its wells; with End_Y
            // = 8 and _subset = 2 the graph holds 16 subsets and this row writes subsets 8 to 15.
            canvas.PeData.Subsets = _subset * (_well.Data.End_Y);

            // Points only grows, so drawing a well does not cut off blocks already written further
            // right.
            if (canvas.PeData.Points < (dp(x) * _well.Data.End_X))
            {
                canvas.PeData.Points = dp(x) * _well.Data.End_X;
            }

            for (int yy = 0; yy < _well.Data.End_Y; yy++)
            {
                for (int xx = 0; xx < _well.Data.End_X; xx++)
                {

                    // X is the column inside the well (1 to End_X) for every well, and Z is the
                    // cycle-0 value of grid cell (yy, xx), or 0 when that cell's status is not OK.
                    canvas.PeData.X[((_subset - 1) * _well.Data.End_Y + yy), xArea(xx, dp(x))]= xx+ 1f; canvas.PeData.Z[((_subset - 1) * _well.Data.End_Y + yy), xArea(xx, dp(x))] = _rawData.CycleDataArray[0].WellArray[y - 1, x - 1].getStatus(yy, xx)==WellStatus.OK ?  (float)_rawData.CycleDataArray[0].WellArray[y - 1, x - 1].get(yy, xx) : 0;
                    // Y counts down from End_Y, so grid row 0 lands at the top of the plot.
                    canvas.PeData.Y[((_subset - 1) * _well.Data.End_Y + yy), xArea(xx, dp(x))] = _well.Data.End_Y - yy;
                }

            }

            return true;
        }


        /// <summary>
        /// Point index of scan value wx for column x when each well holds End_X + 1 points, the
        /// extra one being the null gap. With End_X = 5 and x = 3: 3 * 6 - 6 + wx = 12 + wx, so
        /// points 12 to 16 hold values and point 17 holds the gap; the raw column is used, not dp.
        /// </summary>
        private int xLinear(int wx, int x)
        {
            return  (x * (_well.Data.End_X + 1) - (_well.Data.End_X + 1) + wx);
        }


        private bool DrawLinear(int y, int x)
        {

            // Points is sized to end right after this well's block, and all wells of a row share
            // subset _subset - 1.
            canvas.PeData.Subsets=_subset;
            canvas.PeData.Points = (x * (_well.Data.End_X + 1));

            // Every measured well in the row writes this same label slot, so the label of the last
            // well drawn in the row remains.
            canvas.PeString.SubsetLabels[_subset-1] = Protocol.GetLayout[0].WellLabel(y, x);

            for(int xx=0; xx < _well.Data.End_X; xx++)
            {
                // X is the global point index plus one; Y is value xx from row 0 of the cycle-0
                // data.
                canvas.PeData.X[(_subset - 1), xLinear(xx, x)] = xLinear(xx, x) + 1;
                canvas.PeData.Y[(_subset - 1), xLinear(xx, x)] = (float)_rawData.CycleDataArray[0].WellArray[y - 1, x - 1].get(0, xx);
            }

            // The point after the values gets -9999, which SetGraphOptions marks as null, so the
            // line breaks before the next well.
            canvas.PeData.X[(_subset - 1), xLinear(_well.Data.End_X, x)] = xLinear(_well.Data.End_X, x) + 1;
            canvas.PeData.Y[(_subset - 1), xLinear( _well.Data.End_X, x)] = -9999;



            return true;
        }

        /// <summary>
        /// Point index of cycle c for column x when each well holds Cycle.End + 1 points; with
        /// Cycle.End = 3 and x = 2, cycles 0 to 2 go to points 4 to 6 and point 7 is the gap.
        /// </summary>
        private int xSingle(int c, int x)
        {
            return (x * (_well.Cycle.End+1)  - (_well.Cycle.End+1) + c);
        }


        private bool DrawSinglePoint(int y, int x)
        {

            canvas.PeData.Subsets = _subset;
            canvas.PeData.Points =  x*(_well.Cycle.End+1) ;

            // Unlike DrawLinear, the label is written only when Protocol is set.
            if (Protocol != null)
            {
                canvas.PeString.SubsetLabels[_subset - 1] = Protocol.GetLayout[0].WellLabel(y, x);
            }

            // One point per cycle, each taken from the first value of that cycle's well data; the
            // point at index Cycle.End is filled with the null value below.
            for (int cycle = 0; cycle < _well.Cycle.End; cycle++)
            {

                canvas.PeData.X[(_subset - 1), xSingle (cycle,x) ] = xSingle(cycle, x) + 1;
                canvas.PeData.Y[(_subset - 1), xSingle(cycle, x)] = (float)_rawData.CycleDataArray[cycle].WellArray[y - 1, x - 1].get(0, 0);

            }

            canvas.PeData.X[(_subset - 1), xSingle(_well.Cycle.End, x)] = xSingle(_well.Cycle.End, x) + 1;
            canvas.PeData.Y[(_subset - 1), xSingle(_well.Cycle.End, x)] = -9999;

            return true;
        }

   
        /// <summary>
        /// Prints this graph's canvas through the base PrintGraph.
        /// </summary>
        private void mPrint_Click(object sender, EventArgs e)
        {
            PrintGraph(this.canvas);
        }


        /// <summary>
        /// A right click with _showMenu set turns the popup and simple user interface back on,
        /// undoing the Popup = false of Set2DOptions.
        /// </summary>
        private void canvas_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && _showMenu )
            {
                this.canvas.PeUserInterface.Allow.Popup = true;
                this.canvas.PeUserInterface.Allow.UserInterface = Gigasoft.ProEssentials.Enums.AllowUserInterface.Simple;
            }
        }



    }
}

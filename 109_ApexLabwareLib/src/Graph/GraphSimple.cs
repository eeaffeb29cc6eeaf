/*
 * Draws a well selection's measurement data on a ProEssentials Pego two-dimensional graph control
 * held in the canvas field. DrawAutoGraphic sets the plotting method from the graph mode, docks
 * the canvas and applies SetGraphOptions. It then visits every measured well and sends it to
 * DrawSinglePoint, DrawLinear, DrawVertLinear or DrawWavelengthScan by scan type. In every drawing
 * method, bit 32 of the raw data's MeasType decides whether one or two subsets are drawn.
 * Single-point data gives each well its own block of points, while the scan methods write every
 * well into the same subsets and points, replacing what an earlier well wrote.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

// using Apex.WinTools;  (nothing of it is used, and no assembly holds it)

using Gigasoft.ProEssentials;
using Apex.Extensibility.Data;
using Apex.Extensibility.Interfaces;
// using Apex.LabwareCommon;  (nothing of it is used, and no assembly holds it)
using Nordanix.Controls;
using System.Diagnostics;
// using Apex.Documents;  (nothing of it is used, and no assembly holds it)

namespace Apex.LabwareLib.Graph
{
    public class GraphSimple : GraphBase
    {

        /// <summary>
        /// Created in the constructor, docked by InitializeGraph, filled by the Draw methods and
        /// returned from DrawOptimizingGraphic after a successful draw.
        /// </summary>
        private Gigasoft.ProEssentials.Pego canvas;
        protected PrintPreviewDialog dlgPPreview;
        /// <summary>
        /// The canvas must exist before any draw call; key presses on the canvas and on the form
        /// share one handler, and the print menu item prints this canvas.
        /// </summary>
        public GraphSimple(RawDataContainer RawData, WellParameter well) : base(RawData, well)
        {
            InitializeComponent(this);
            canvas = new Gigasoft.ProEssentials.Pego();

            canvas.PeConfigure.PrepareImages = true;


            mPrint.Click += new System.EventHandler(mPrint_Click);
            canvas.KeyDown += new KeyEventHandler(canvas_KeyDown);
            this.KeyDown += new KeyEventHandler(canvas_KeyDown);
            canvas.MouseDown += new MouseEventHandler(canvas_MouseDown);
            canvas.PeUserInterface.Allow.Popup = true;
            canvas.PeUserInterface.Allow.UserInterface = Gigasoft.ProEssentials.Enums.AllowUserInterface.Simple;
        }





        /// <summary>
        /// Returns the canvas on success and a boxed false otherwise, so callers must check the
        /// returned type.
        /// </summary>
        public override object DrawOptimizingGraphic(WellParameter well)
        {
            return DrawAutoGraphic(well) ? canvas : false;
        }

        /// <summary>
        /// Returns true only when at least one well passed CheckMeasure and no drawing call
        /// returned false; only then is GraphMainTitle set. A measured well matching none of the
        /// scan flags keeps the previous result and still counts toward validGraph.
        /// </summary>
        public override bool DrawAutoGraphic(WellParameter well)
        {
            Trace.WriteLine("Drawing Graph: " + Name + " " + well.GraphMode.ToString());

            bool validGraph = false;
            bool preResult = true;
            bool result = true;

            GraphModes mode = well.GraphMode;

            // The method is set before SetGraphOptions runs, so the Reinitialize call at its end
            // comes after it; modes not listed keep the previous method.
            switch (mode)
            {
                case GraphModes.gr2DBar:
                    canvas.PePlot.Method = Gigasoft.ProEssentials.Enums.GraphPlottingMethod.Bar;
                    break;

                case GraphModes.gr2DLine:
                    canvas.PePlot.Method = Gigasoft.ProEssentials.Enums.GraphPlottingMethod.Line;
                    break;

                case GraphModes.gr2DPoint:
                    canvas.PePlot.Method = Gigasoft.ProEssentials.Enums.GraphPlottingMethod.Point;
                    break;
            }

            InitializeGraph();
            SetGraphOptions();

            // Starts at zero; DrawSinglePoint raises it as each well's block is added.
            canvas.PeData.Points = 0;

            int index = 0;

            for (int row = _well.Well.Start_Y; row <= _well.Well.End_Y; row++)
            {
                _subset = _subset + 1;
                // index counts the measured wells across the whole selection, row after row.
                // Skipped wells leave no gap in the single-point layout.

                for (int col = _well.Well.Start_X; col <= _well.Well.End_X; col++)
                {

                    if (CheckMeasure(row, col) == true)
                    {
                        index += 1;

                        if (gu.IsSinglePoint == true)
                        {
                            // index is the 1-based count of measured wells so far, which places
                            // this well's cycles in a block of its own.
                            result = DrawSinglePoint(row, col, index);
                        }
                        else if (gu.IsLinearScan == true)
                        {

                            // dirLinear is 2 when bit 32 of MeasType is set and 1 otherwise; for
                            // MeasType 33, 33 & 32 = 32 gives 2.
                            int dirLinear = ((((int)_rawData.MeasType & 32) == 0) ? 1 : 2);

                            // When End_X equals dirLinear there is one value column per subset, so
                            // DrawVertLinear reads the values down the rows instead of DrawLinear
                            // reading along row 0.
                            if ((dirLinear == 2 && _well.Data.End_X == 2) || (dirLinear == 1 && _well.Data.End_X == 1))
                            {
                                result = DrawVertLinear(row, col);
                            }
                            else
                            {
                                result = DrawLinear(row, col);
                            }



                        }
                        else if (gu.IsWavelengthScan == true)
                        {
                            result = DrawWavelengthScan(row, col);
                        }

                        if (result == false)
                        {
                            preResult = false;
                        }

                        // Set for every measured well whatever the draw result; failures are
                        // tracked separately in preResult.
                        validGraph = true;

                    }

                }
            }


            if (preResult == true && validGraph == true)
            {
                canvas.PeString.MainTitle = GraphMainTitle;
                return true;
            }
            else
            {
                return false;
            }

        }



        /// <summary>
        /// Splits row 0 of the well's cycle-0 data into dirLinear equal parts, one per subset: with
        /// End_X = 10 and dirLinear = 2, subset 0 gets values 0 to 4 and subset 1 values 5 to 9.
        /// Integer division leaves the last value unread when End_X is odd and dirLinear is 2.
        /// </summary>
        private bool DrawWavelengthScan(int y, int x)
        {
            int dirLinear = ((((int)_rawData.MeasType & 32) == 0) ? 1 : 2);

            canvas.PeData.Subsets = dirLinear;
            canvas.PeData.Points = _well.Data.End_X / dirLinear;

            for (int sub = 0; sub <= (dirLinear - 1); sub++)
            {

                int index = 0;

                if (sub == 0)
                {
                    // Subset labels come from the method's NamesForValues: the first name for
                    // subset 0 and the second for subset 1.
                    canvas.PeString.SubsetLabels[sub] = _curProt.Methods[_well.MethodNr].NamesForValues[0];
                }
                else
                {
                    index = _well.Data.End_X / dirLinear;
                    canvas.PeString.SubsetLabels[sub] = _curProt.Methods[_well.MethodNr].NamesForValues[1];
                }

                for (int point = 0; point < (_well.Data.End_X / dirLinear); point++)
                {
                    canvas.PeData.X[sub, point] = point + 1;
                    canvas.PeData.Y[sub, point] = (float)_rawData.CycleDataArray[0].WellArray[y - 1, x - 1].get(0, index + point);
                    // Point labels are taken from NamesForValues by point index and written again
                    // with the same values for each subset, so NamesForValues needs at least End_X
                    // / dirLinear names.
                    canvas.PeData.PointLabels[point] = _curProt.Methods[_well.MethodNr].NamesForValues[point];
                }

            }


            return true;
        }



        /// <summary>
        /// Same split as DrawWavelengthScan without point labels; X is the 1-based position within
        /// each part, so both subsets share X values 1 to End_X / dirLinear.
        /// </summary>
        private bool DrawLinear(int y, int x)
        {
            int dirLinear = ((((int)_rawData.MeasType & 32) == 0) ? 1 : 2);

            canvas.PeData.Subsets = dirLinear;
            canvas.PeData.Points = _well.Data.End_X / dirLinear;

            for (int sub = 0; sub <= (dirLinear - 1); sub++)
            {

                int index = 0;

                if (sub == 0)
                {
                    canvas.PeString.SubsetLabels[sub] = _curProt.Methods[_well.MethodNr].NamesForValues[0];
                }
                else
                {
                    index = _well.Data.End_X / dirLinear;
                    canvas.PeString.SubsetLabels[sub] = _curProt.Methods[_well.MethodNr].NamesForValues[1];
                }

                for (int point = 0; point < (_well.Data.End_X / dirLinear); point++)
                {
                    canvas.PeData.X[sub, point] = point + 1;
                    canvas.PeData.Y[sub, point] = (float)_rawData.CycleDataArray[0].WellArray[y - 1, x - 1].get(0, index + point);
                }
            }


            return true;
        }



        /// <summary>
        /// Plots one value column per subset, End_Y points long: subset sub reads get(point, sub),
        /// so with dirLinear = 2 column 0 feeds subset 0 and column 1 feeds subset 1.
        /// </summary>
        private bool DrawVertLinear(int y, int x)
        {
            int dirLinear = ((((int)_rawData.MeasType & 32) == 0) ? 1 : 2);

            canvas.PeData.Subsets = dirLinear;
            canvas.PeData.Points = _well.Data.End_Y;


            for (int sub = 0; sub <= (dirLinear - 1); sub++)
            {

                if (sub == 0)
                {
                    canvas.PeString.SubsetLabels[sub] = _curProt.Methods[_well.MethodNr].NamesForValues[0];
                }
                else
                {
                    canvas.PeString.SubsetLabels[sub] = _curProt.Methods[_well.MethodNr].NamesForValues[1];
                }

                for (int point = 0; point < _well.Data.End_Y; point++)
                {
                    canvas.PeData.X[sub, point] = point + 1;
                    canvas.PeData.Y[sub, point] = (float)_rawData.CycleDataArray[0].WellArray[y - 1, x - 1].get(point, sub);
                }

            }

            return true;
        }


        /// <summary>
        /// Gives well number i the points (i - 1) * Cycle.End to i * Cycle.End - 1, one per cycle,
        /// so wells follow each other with no gap point between them. With Cycle.End = 4 and i = 3,
        /// cycles 0 to 3 land on points 8 to 11 and Points becomes 12; X is the cycle number, and Y
        /// is value sub of row 0 in that cycle's data.
        /// </summary>
        private bool DrawSinglePoint(int y, int x, int i)
        {

            int dirLinear = ((((int)_rawData.MeasType & 32) == 0) ? 1 : 2);

            canvas.PeData.Subsets = dirLinear;

            for (int sub = 0; sub <= (dirLinear - 1); sub++)
            {

                if (sub == 0)
                {
                    canvas.PeString.SubsetLabels[sub] = _curProt.Methods[_well.MethodNr].NamesForValues[0];
                }
                else
                {
                    canvas.PeString.SubsetLabels[sub] = _curProt.Methods[_well.MethodNr].NamesForValues[1];
                }

                // Same value on each pass of the subset loop; because i only grows, Points never
                // drops below the blocks already written.
                canvas.PeData.Points = i * (_well.Cycle.End);

                for (int cyc = 0; cyc < _well.Cycle.End; cyc++)
                {
                    canvas.PeData.X[sub, (cyc + i * (_well.Cycle.End) - (_well.Cycle.End))] = cyc + 1;
                    canvas.PeData.Y[sub, (cyc + i * (_well.Cycle.End) - (_well.Cycle.End))] = (float)_rawData.CycleDataArray[cyc].WellArray[y - 1, x - 1].get(0, sub);

                }

            }



            return true;
        }


        /// <summary>
        /// Styling and user interface setup for all modes; it enables the popup, exporting and
        /// customization, and a data-square cursor with no prompt. The Reinitialize call at the end
        /// comes after all property writes, including the plotting method the caller set
        /// beforehand.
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


            canvas.PeFont.FontSize = Gigasoft.ProEssentials.Enums.FontSize.Large;    // do not change font size; 


            // Scrolling and Zooming Options
            canvas.PeUserInterface.Scrollbar.ScrollingVertZoom = true;

            // Graph Customization
            canvas.PeUserInterface.Allow.Popup = true;
            canvas.PeUserInterface.Allow.Exporting = true;
            canvas.PeUserInterface.Allow.Help = false;
            canvas.PeUserInterface.Allow.Customization = true;

            canvas.PeUserInterface.Cursor.Mode = Gigasoft.ProEssentials.Enums.CursorMode.DataSquare;
            canvas.PeUserInterface.Cursor.PromptTracking = false;
            canvas.PeUserInterface.Cursor.PromptStyle = Gigasoft.ProEssentials.Enums.CursorPromptStyle.None;

            canvas.PeFunction.Reinitialize();

        }


        /// <summary>
        /// Applies the layout held in fDockStyle, fLocation and fSize and puts the canvas into this
        /// control's Controls collection at the start of each draw.
        /// </summary>
        private void InitializeGraph()
        {
            canvas.Dock = fDockStyle;
            canvas.Location = fLocation;
            canvas.Name = "canvas";
            canvas.Size = fSize;
            canvas.TabIndex = 0;
            canvas.Text = PropertieClass.GetText("GraphicViewName");

            Controls.Add(canvas);
        }


        private void mPrint_Click(object sender, EventArgs e)
        {
            PrintGraph(this.canvas);
        }


        /// <summary>
        /// A right click with _showMenu set turns the popup and simple user interface on again.
        /// </summary>
        private void canvas_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && _showMenu)
            {
                this.canvas.PeUserInterface.Allow.Popup = true;
                this.canvas.PeUserInterface.Allow.UserInterface = Gigasoft.ProEssentials.Enums.AllowUserInterface.Simple;
            }
        }
    }
}

/*
 * Builds a 3D ProEssentials chart (Pe3do) of measured well values. DrawAutoGraphic chooses the
 * plotting method from the graph mode, places and styles the canvas, then walks every well in the
 * selected row and column range, handing each well to a drawing helper chosen by the scan kind in
 * gu. The helpers write X, Y and Z arrays straight into the canvas. Index functions give each well
 * its own block of points, and the helpers share the inherited _subset counter, which
 * DrawAutoGraphic advances once per well row. Most helpers end a well's block with -9999, the
 * canvas null value, so consecutive wells are kept apart. After all wells are written, axis labels
 * are adjusted per scan kind and the image is rebuilt.
 */
using Nordanix.Controls;
using Apex.Extensibility.Data;
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Apex.LabwareLib.Graph
{
    public class Graph3D : GraphBase
    {
        #region Private Fields

        /// <summary>
        /// The one chart control used by every method here; it is created in the constructor and
        /// refilled in place on each draw.
        /// </summary>
        private Pe3do canvas;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Scatter is the PolyMode that the 3D line and point modes start from, since they don't
        /// set one. Key presses on this control and on the canvas go to the same handler.
        /// </summary>
        public Graph3D(RawDataContainer RawData, WellParameter well) : base(RawData, well)
        {
            canvas = new Pe3do();
            canvas.PePlot.PolyMode = PolyMode.Scatter;
            InitializeComponent(this);
            mPrint.Click += mPrint_Click;
            canvas.KeyDown += canvas_KeyDown;
            this.KeyDown += canvas_KeyDown;
            canvas.MouseDown += canvas_MouseDown;
            canvas.PeUserInterface.Allow.Popup = true;
            canvas.PeUserInterface.Allow.UserInterface = AllowUserInterface.Low;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs on every DrawAutoGraphic call, after the graph-mode settings. Dock Fill lets the
        /// parent's layout size the canvas, so the fixed size only applies before layout.
        /// </summary>
        private void InitializeGraph()
        {
            canvas.Dock = DockStyle.Fill;
            canvas.Location = new Point(0, 0);
            canvas.Name = "3DGraphic";
            canvas.Size = new Size(744, 447);
            canvas.TabIndex = 0;
            canvas.Text = PropertieClass.GetText("GraphicViewName");
            this.Controls.Add(canvas);
        }

        /// <summary>
        /// Applies the shared look, titles and rotation behaviour. DrawAutoGraphic later replaces
        /// MainTitle for every graph and XAxisLabel for single-point and linear scans, so those two
        /// values are only defaults.
        /// </summary>
        private void SetGraphOptions()
        {
            canvas.PeColor.BitmapGradientMode = false;
            canvas.PeColor.QuickStyle = QuickStyle.MediumLine;
            canvas.PePlot.MarkDataPoints = true;
            canvas.PePlot.Option.AllowDataLabels = AllowDataLabels.None;
            canvas.PeGrid.LineControl = GridLineControl.Both;
            canvas.PeGrid.LineControl = GridLineControl.Both;
            canvas.PeString.MainTitle = PropertieClass.GetText("GraphicViewName");
            canvas.PeString.SubTitle = "";
            // The Y axis label is looked up by using the name of the well's value unit as a
            // resource text key.
            canvas.PeString.YAxisLabel = Nordanix.ResourceReader.Resources.Text.GetText(_well.ValueUnits.ToString());
            canvas.PeString.XAxisLabel = PropertieClass.GetText("GraphViewPointsX");
            canvas.PeFont.MainTitle.Bold = true;
            canvas.PeFont.SubTitle.Bold = true;
            canvas.PeFont.Label.Bold = true;
            canvas.PeFont.Fixed = true;
            canvas.PeFont.FontSize = FontSize.Large;
            // -9999 is the value the draw helpers write into their separator slots, so those slots
            // are treated as null points.
            canvas.PeData.NullDataValue = -9999;
            canvas.PeConfigure.PrepareImages = true;
            canvas.PeConfigure.CacheBmp = true;
            canvas.PeConfigure.PrepareImages = true;
            canvas.PeConfigure.CacheBmp = true;
            canvas.PeConfigure.TextShadows = TextShadows.Shadows;
            canvas.PeConfigure.BorderTypes = TABorder.NoBorder;
            canvas.PeUserInterface.Allow.FocalRect = false;
            canvas.PeUserInterface.RotationDetail = RotationDetail.FullDetail;
            canvas.PeUserInterface.RotationSpeed = 50;
            canvas.PeUserInterface.RotationIncrement = RotationIncrement.IncBy1;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the canvas on success and a boxed false otherwise, so callers must test the
        /// object's type rather than cast it directly.
        /// </summary>
        public override object DrawOptimizingGraphic(WellParameter well)
        {
            if (DrawAutoGraphic(well)) return canvas;
            return false;
        }

        /// <summary>
        /// Returns the result of the last well drawn. It stays false when the row or column range
        /// is empty or no scan kind in gu matches.
        /// </summary>
        public override bool DrawAutoGraphic(WellParameter well)
        {
            Trace.WriteLine("Drawing Graph: " + Name + " " + well.GraphMode);
            bool returnValue;
            int prevSubset;
            returnValue = false;
            // Only the plotting method and Z label depend on the graph mode, plus PolyMode for bar
            // and area, and the contour legend and null values for area.
            switch (well.GraphMode)
            {
                case GraphModes.gr3DBar:
                    canvas.PePlot.Method = ThreeDGraphPlottingMethod.One;
                    canvas.PePlot.PolyMode = PolyMode.ThreeDBar;
                    canvas.PeString.ZAxisLabel = PropertieClass.GetText("GraphViewWells");
                    break;
                case GraphModes.gr3DLine:
                    canvas.PePlot.Method = ThreeDGraphPlottingMethod.Two;
                    canvas.PeString.ZAxisLabel = PropertieClass.GetText("Wells");
                    break;
                case GraphModes.gr3DPoint:
                    canvas.PePlot.Method = ThreeDGraphPlottingMethod.Three;
                    canvas.PeString.ZAxisLabel = PropertieClass.GetText("Wells");
                    break;
                case GraphModes.gr3DArea:
                    canvas.PePlot.PolyMode = PolyMode.SurfacePolygons;
                    canvas.PePlot.Method = ThreeDGraphPlottingMethod.Four;
                    canvas.PeLegend.Style = SimpleLegendStyle.Shadow;
                    canvas.PeLegend.ContourStyle = true;
                    canvas.PeString.ZAxisLabel = PropertieClass.GetText("GraphViewPointsY");
                    canvas.PeData.NullDataValue = -9999;
                    canvas.PeData.NullDataValueZ = -9999;
                    canvas.PeData.NullDataValueX = -9999;
                    break;
            }
            InitializeGraph();
            SetGraphOptions();
            // Points restarts at zero because each helper only enlarges it to what the wells drawn
            // so far need.
            canvas.PeData.Points = 0;
            prevSubset = 0;
            for (int wy = _well.Well.Start_Y; wy <= _well.Well.End_Y; wy++)
            {
                for (int wx = _well.Well.Start_X; wx <= _well.Well.End_X; wx++)
                {
                    // _subset advances on the first well of each new row, so all wells in a row
                    // share one subset. Rows start at 1, since the helpers index wells as y - 1,
                    // so the first row also steps away from the initial prevSubset of 0.
                    if (prevSubset != wy) _subset++;
                    prevSubset = wy;
                    // These checks are separate ifs, not else-if. If more than one applied, each
                    // matching helper would run and the last result would be returned.
                    if (gu.IsSinglePoint)
                    {
                        // With more than one cycle, each well becomes a run of cycle values.
                        // Otherwise each cycle (at most one) gives one point.
                        if (_well.Cycle.End > 1)
                            returnValue = DrawMultiPoint(wy, wx);
                        else
                            returnValue = DrawSinglePoint(wy, wx);
                    }
                    if (gu.IsLinearScan)
                    {
                        // With more than one data column, the values run across the well's first
                        // data row. Otherwise the single column is read downwards.
                        if (_well.Data.End_X > 1)
                            returnValue = DrawLinear(wy, wx);
                        else
                            returnValue = DrawVertLinear(wy, wx);
                    }
                    if (gu.IsAreaScan)
                        returnValue = DrawArea(wy, wx);
                    if (gu.IsWavelengthScan)
                        returnValue = DrawWavelengthScan(wy, wx);

                    // The current row's subset is labelled with the well row number; every well in
                    // the row rewrites the same value.
                    canvas.PeString.SubsetLabels[(_subset - 1)] = wy.ToString();
                }
            }

            if (gu.IsSinglePoint)
            {
                canvas.PeString.XAxisLabel = "Columns";
                canvas.PeString.ZAxisLabel = "Rows";
                // The inverted axis pairs with the negative X values that DrawMultiPoint writes.
                if (_well.Cycle.End > 1)
                {
                    canvas.PeString.XAxisLabel = "Columns / Cycles";
                    canvas.PeGrid.Option.ShowXAxis = ShowAxis.AxisLabels;
                    canvas.PeGrid.Option.InvertedXAxis = true;
                }
                else
                {
                    canvas.PeGrid.Option.ShowXAxis = ShowAxis.All;
                    // DrawSinglePoint stores the Y value for position dp(x) at index Points -
                    // dp(x), so the label there reads dp(x). Example: with 12 columns from 1,
                    // column 1's value sits at index 11 and gets the label 12 - 11 = 1.
                    for (int i = 0; i < canvas.PeData.Points; i++)
                        canvas.PeString.PointLabels[i] = ((canvas.PeData.Points - i)).ToString();
                }
            }

            if (gu.IsLinearScan)
            {
                canvas.PeString.XAxisLabel = "Column / Points";
                canvas.PeString.ZAxisLabel = "Rows";
                canvas.PeGrid.Configure.XAxisWholeNumbers = true;
                canvas.PeGrid.Option.ShowXAxis = ShowAxis.AxisLabels;
            }

            if (gu.IsAreaScan)
            {
                canvas.PeGrid.Option.ShowXAxis = ShowAxis.AxisLabels;
            }
            // Replaces the default title set in SetGraphOptions.
            canvas.PeString.MainTitle = GraphMainTitle;
            Trace.WriteLine(String.Format("Subsets: {0}, DataPoints: {1}", canvas.PeData.Subsets, canvas.PeData.Points));
            // Applies the accumulated property and data changes once, after all wells are written.
            canvas.PeFunction.ReinitializeResetImage();
            return returnValue;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Converts a plate column to its 1-based position in the selected range. Example: Start_X
        /// 3 and x 5 give 3.
        /// </summary>
        private int dp(int x) { return (x - _well.Well.Start_X) + 1; }

        /// <summary>
        /// Equals (x - 1) * (End_X + 1) + wx, giving each well a block of End_X + 1 points whose
        /// last slot is the null separator. Example: End_X 4 and position 2 give indices 5 to 8 for
        /// data and 9 for the separator.
        /// </summary>
        private int xLinear(int wx, int x) { return (((x) * (_well.Data.End_X + 1)) - (_well.Data.End_X + 1)) + wx; }

        /// <summary>
        /// Uses the same block layout as xLinear, sized by the data rows End_Y.
        /// </summary>
        private int xVertLinear(int wy, int x) { return (((x) * (_well.Data.End_Y + 1)) - (_well.Data.End_Y + 1)) + wy; }

        private bool DrawLinear(int y, int x)
        {
            int subsets = 1;
            // Dual-wavelength data gives each well row two subsets, one per wavelength, read from
            // the first and second halves of the data columns.
            if ((_rawData.MeasType & MeasurementType.DualWavelength) != 0) subsets = 2;

            canvas.PeData.Subsets = _subset * subsets;
            // Points becomes the block size times the number of wells per row. The check keeps it
            // from being reset for later wells.
            if (canvas.PeData.Points < ((_well.Well.End_X - _well.Well.Start_X) + 1) * (_well.Data.End_X + 1)) canvas.PeData.Points = ((_well.Well.End_X - _well.Well.Start_X) + 1) * (_well.Data.End_X + 1);

            for (int j = 0; j < subsets; j++)
            {
                // s interleaves the wavelengths: with two per row, row subset 3 uses subset
                // indices 4 and 5.
                int s = (_subset - 1) * subsets + j;
                // stack offsets the second wavelength's reads. Example: with End_X 10, each
                // wavelength loops over 5 columns and the second reads columns 5 to 9.
                int stack = (j == 0) ? 0 : _well.Data.End_X / subsets;
                for (int wx = 0; wx < _well.Data.End_X / subsets; wx++)
                {
                    // X counts down from Points. Example: 2 wells with End_X 4 give Points 10, so
                    // indices 0 to 3 get X 10 to 7.
                    canvas.PeData.X[s, xLinear(wx, dp(x))] = (float)(canvas.PeData.Points - xLinear(wx, dp(x)));
                    canvas.PeData.Y[s, xLinear(wx, dp(x))] = (float)_rawData.CycleDataArray[0].WellArray[y - 1, x - 1].get(0, wx + stack);
                    canvas.PeData.Z[s, xLinear(wx, dp(x))] = _subset;
                }

                // The separator slot gets Y -9999, the canvas null value, with X set to its index
                // + 1.
                canvas.PeData.X[s, xLinear(_well.Data.End_X, dp(x))] = xLinear(_well.Data.End_X, dp(x)) + 1;
                canvas.PeData.Y[s, xLinear(_well.Data.End_X, dp(x))] = -9999;
                canvas.PeData.Z[s, xLinear(_well.Data.End_X, dp(x))] = _subset;
            }

            return true;
        }

        private bool DrawWavelengthScan(int y, int x)
        {
            // A wavelength scan is drawn exactly like a linear scan, including the null slot that
            // separates neighbouring wells.
            return DrawLinear(y, x);
        }

        /// <summary>
        /// Draws one well's single data column down its data rows. It uses the DrawLinear layout
        /// sized by End_Y, with one subset per well row and a null separator in each block's last
        /// slot.
        /// </summary>
        private bool DrawVertLinear(int y, int x)
        {
            canvas.PeData.Subsets = _subset;
            if (canvas.PeData.Points < ((_well.Well.End_X - _well.Well.Start_X) + 1) * (_well.Data.End_Y + 1)) canvas.PeData.Points = ((_well.Well.End_X - _well.Well.Start_X) + 1) * (_well.Data.End_Y + 1);
            for (int wy = 0; wy < _well.Data.End_Y; wy++)
            {
                canvas.PeData.X[_subset - 1, xVertLinear(wy, dp(x))] = (float)(canvas.PeData.Points - xVertLinear(wy, dp(x)));
                canvas.PeData.Y[_subset - 1, xVertLinear(wy, dp(x))] = (float)_rawData.CycleDataArray[0].WellArray[y - 1, x - 1].get(wy, 0);
                canvas.PeData.Z[_subset - 1, xVertLinear(wy, dp(x))] = _subset;
            }
            canvas.PeData.X[_subset - 1, xVertLinear(_well.Data.End_Y, dp(x))] = xVertLinear(_well.Data.End_Y, dp(x)) + 1;
            canvas.PeData.Y[_subset - 1, xVertLinear(_well.Data.End_Y, dp(x))] = -9999;
            canvas.PeData.Z[_subset - 1, xVertLinear(_well.Data.End_Y, dp(x))] = _subset;
            return true;
        }

        /// <summary>
        /// Equals (x - 1) * Cycle.End + c, with no separator slot. DrawSinglePoint only runs with
        /// Cycle.End at most 1, where this reduces to x - 1.
        /// </summary>
        private int xSingle(int c, int x) { return ((x) * (_well.Cycle.End) - (_well.Cycle.End) + (c)); }

        /// <summary>
        /// Equals (x - 1) * (Cycle.End + 1) + c, leaving slot Cycle.End of each block for the null
        /// separator. Example: 3 cycles and position 2 give indices 4 to 6 and separator 7.
        /// </summary>
        private int xMulti(int c, int x) { return (((x) * (_well.Cycle.End + 1)) - (_well.Cycle.End + 1) + (c)); }

        private bool DrawSinglePoint(int y, int x)
        {
            canvas.PeData.Subsets = _subset;
            if (canvas.PeData.Points < ((_well.Well.End_X - _well.Well.Start_X) + 1) * _well.Cycle.End) canvas.PeData.Points = ((_well.Well.End_X - _well.Well.Start_X) + 1) * _well.Cycle.End;

            for (int c = 0; c < _well.Cycle.End; c++)
            {
                canvas.PeData.Z[_subset - 1, xSingle(c, dp(x))] = _subset;
                canvas.PeData.X[_subset - 1, xSingle(c, dp(x))] = xSingle(c, dp(x)) + 1;
                // Y goes to the mirrored index Points - index - 1, while X and Z use the index
                // itself; the point labels in DrawAutoGraphic count down to match.
                canvas.PeData.Y[_subset - 1, (canvas.PeData.Points - xSingle(c, dp(x))) - 1] = (float)_rawData.CycleDataArray[c].WellArray[y - 1, x - 1].get(0, 0);
            }
            return true;
        }

        private bool DrawMultiPoint(int y, int x)
        {
            canvas.PeData.Subsets = _subset;
            // Points only has to reach the end of the current well's block. Positions rise along a
            // row, so the last well sets the final count.
            if (canvas.PeData.Points < dp(x) * (_well.Cycle.End + 1)) canvas.PeData.Points = dp(x) * (_well.Cycle.End + 1);
            for (int c = 0; c < _well.Cycle.End; c++)
            {
                canvas.PeData.Z[_subset - 1, xMulti(c, dp(x))] = _subset;
                // Dividing by -1 just negates: index 4 gives X -5.
                canvas.PeData.X[_subset - 1, xMulti(c, dp(x))] = (float)((xMulti(c, dp(x)) + 1) / -1);
                // Each cycle's value comes from that cycle's own data set, reading the well's
                // first value.
                canvas.PeData.Y[_subset - 1, xMulti(c, dp(x))] = (float)_rawData.CycleDataArray[c].WellArray[y - 1, x - 1].get(0, 0);
            }
            canvas.PeData.X[_subset - 1, xMulti(_well.Cycle.End, dp(x))] = (float)((xMulti(_well.Cycle.End, dp(x)) + 1) / -1);
            canvas.PeData.Y[_subset - 1, xMulti(_well.Cycle.End, dp(x))] = -9999;
            canvas.PeData.Z[_subset - 1, xMulti(_well.Cycle.End, dp(x))] = _subset;
            return true;
        }

        /// <summary>
        /// Equals (x - 1) * End_X + wx, giving blocks of End_X points with no separator slot.
        /// </summary>
        private int xArea(int wx, int x) { return (((x) * (_well.Data.End_X)) - (_well.Data.End_X)) + wx; }

        private bool DrawArea(int y, int x)
        {
            // Each data row of each well row is its own subset. Example: with End_Y 3, data row wy
            // of well row 2 is subset index 3 + wy.
            canvas.PeData.Subsets = _subset * _well.Data.End_Y;
            if (canvas.PeData.Points < dp(x) * (_well.Data.End_X)) canvas.PeData.Points = dp(x) * _well.Data.End_X;
            for (int wy = 0; wy < _well.Data.End_Y; wy++)
            {
                for (int wx = 0; wx < _well.Data.End_X; wx++)
                {
                    // X depends only on the data column, counting from End_X + 1 at column 0 down
                    // to 2 at the last. Z is the 1-based data row.
                    canvas.PeData.X[(_subset - 1) * _well.Data.End_Y + wy, xArea(wx, dp(x))] = (float)(_well.Data.End_X - wx + 1);
                    canvas.PeData.Y[(_subset - 1) * _well.Data.End_Y + wy, xArea(wx, dp(x))] = (float)_rawData.CycleDataArray[0].WellArray[y - 1, x - 1].get(wy, wx);
                    canvas.PeData.Z[(_subset - 1) * _well.Data.End_Y + wy, xArea(wx, dp(x))] = (float)wy + 1;
                }
            }
            return true;
        }

        private void mPrint_Click(object sender, EventArgs e)
        {
            // Printing goes through the inherited PrintGraph with this canvas.
            PrintGraph(canvas);
        }

     

        /// <summary>
        /// On a right-click with _showMenu set, this restores the popup menu and low interaction
        /// level from the constructor. Other buttons, or an unset flag, leave them as they are.
        /// </summary>
        private void canvas_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (_showMenu)
                {
                    canvas.PeUserInterface.Allow.Popup = true;
                    canvas.PeUserInterface.Allow.UserInterface = AllowUserInterface.Low;
                }
            }
        }

        #endregion
    }
}

/*
 * Renders a grid of cell values from a WellData object, either as a colored heat-map bitmap or,
 * when the data has a single row or column, as a line curve with axes and value labels. Callers
 * normally supply the axis lists through XValues and YValues, then assign WellData; that picks the
 * graph type, loads the saved display options and places the selection marker in the middle. Each
 * heat-map paint rebuilds the color pen list from the legend strip and writes a fresh 24-bit
 * bitmap into pctDummy. The marker box pctSelected can be dragged or resized; each move turns its
 * pixel center into fractional cell indexes, then into axis values, checks them against StockShift
 * and OptimumSpread, and raises CrosshairPositionChanged. A context menu copies or saves the raw
 * values or the image and switches between normal, stretch and zoom sizing, and the choice is
 * stored in application settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Nordanix.ResourceReader;
using System.Diagnostics;
using System.IO;
using Apex.Extensibility.Data;
using Apex.Extensibility.Utils;
using Nordanix;
using Nordanix.Controls;
using Nordanix.Utilities;


namespace Apex.Extensibility.Data
{
    /// <summary>
    ///     The well graph control.
    /// </summary>
    public partial class BCGraph2D : UserControl
    {
        #region Members

        /// <summary>
        /// Icon drawn inside the marker for the Crosshair tool; when it is null, pctSelected_Paint
        /// draws an ellipse and cross with _p instead.
        /// </summary>
        private Icon _ic;
        /// <summary>
        /// Green 4-pixel pen used only for the fallback crosshair drawing; it is created in
        /// SetupPens.
        /// </summary>
        private Pen _p;
        /// <summary>
        /// Current selection tool; it decides how pctSelected paints, whether it can be resized
        /// (IsSizeable) and whether its height is locked (IsHeightFixed).
        /// </summary>
        private SelectionToolType _selTool;
        /// <summary>
        /// Data on display. A null value makes painting and setup return early, but
        /// SetCrosshairPosition, GetGraphRange, MousePositionLinegraph and CopyRawData read it
        /// directly, so WellData must be assigned before they run.
        /// </summary>
        private WellData _wrdc;
        /// <summary>
        /// Last marker center. MousePositionRectangle first stores fractional cell indexes here,
        /// then SetNewMousePosition replaces each coordinate with the interpolated axis value from
        /// GetFilter; the resize timer and size-mode handlers pass it back to SetCrosshairPosition,
        /// which expects axis values.
        /// </summary>
        private PointF _center;
        /// <summary>
        /// Top of the color and legend scale. GetGraphRange overwrites it from
        /// WellData.MaximumValue, log scale raises it to at least 1, and the line graph uses it as
        /// the full height of its value axis.
        /// </summary>
        private double _maxValue;
        /// <summary>
        /// Bottom of the color scale, reset to 0 when WellData is assigned and overwritten by
        /// GetGraphRange; log scale replaces values below 1 (legend) or not above 0 (range) with
        /// 0.001 so the logarithm stays finite.
        /// </summary>
        private double _minValue;
        /// <summary>
        /// Backing field of StockShift; when positive, SetNewMousePosition rejects a center whose Y
        /// plus this value exceeds its X.
        /// </summary>
        private int _minstock;
        /// <summary>
        /// True between a mouse-down on pctDummy (only when its cursor is not Default) and the
        /// mouse-up; while true, mouse moves over pctDummy update the position.
        /// </summary>
        private bool _pressed;
        /// <summary>
        /// True only while SetupGraph runs; it suppresses the legend header and
        /// GraphPropertiesChanged so the checkbox changes made while loading settings do not
        /// trigger redraws halfway through setup.
        /// </summary>
        private bool _setup;
        /// <summary>
        /// Set once a position has been computed; until then every marker paint recomputes the
        /// position from the marker's center.
        /// </summary>
        private bool _updated;
        /// <summary>
        /// True when the center lies past the StockShift limit but inside the OptimumSpread limit;
        /// the crosshair then paints a small cross.
        /// </summary>
        private bool _areaXGrayZone;
        /// <summary>
        /// Backing fields for the two raw-data menu switches; setting either also sets the matching
        /// menu item's visibility.
        /// </summary>
        private bool _showMenuCopyRawData;
        private bool _showMenuSaveRawData;
        /// <summary>
        /// Padding flags: XValues sets the X pair when it prepends min or appends max to _allX, and
        /// the heat-map loop then leaves that first or last column unpainted and shifts the data
        /// column index by one; YValues only resets the Y pair to false.
        /// </summary>
        private bool _addLowX;
        private bool _addHighX;
        private bool _addLowY;
        private bool _addHighY;

        /// <summary>
        /// Semi-transparent green (alpha 120) fill for rectangle markers, also used by
        /// pctStokeShiftPaintIt when the whole range lies beyond the limit.
        /// </summary>
        private Brush _bx = new SolidBrush(Color.FromArgb(120, Color.Green.R, Color.Green.G, Color.Green.B));
        /// <summary>
        /// Alpha-120 gray fill for the OptimumSpread region on the overlay.
        /// </summary>
        private Brush _bxSalmon = new SolidBrush(Color.FromArgb(120, Color.Gray.R, Color.LightGray.G, Color.LightGray.B));
        /// <summary>
        /// Alpha-160 gray fill for the StockShift region; it is painted after the OptimumSpread
        /// region, so where both apply the denser shade sits on top.
        /// </summary>
        private Brush _bxRed = new SolidBrush(Color.FromArgb(160, Color.Gray.R, Color.Gray.G, Color.Gray.B));
        /// <summary>
        /// Stock pens serve only as initial values; SetupPens replaces all four in the constructor.
        /// </summary>
        private Pen _2DBPen = Pens.Black;
        private Pen _2DYPen = Pens.Black;
        private Pen _2DPen = Pens.Red;
        private Pen _axis = Pens.Red;
        /// <summary>
        /// Color scale shared by the legend header and the bitmap loop: ten sampled colors, or one
        /// per strip pixel column in gradient mode. CreatePens returns it unchanged when it is not
        /// empty, so callers clear it first to force a rebuild.
        /// </summary>
        private List<Pen> MyPens = new List<Pen>();
        /// <summary>
        /// Grab point of a drag inside pctSelected, in the marker's own coordinates; an X of -1
        /// means no drag is in progress, which is what the X &gt;= 0 test checks.
        /// </summary>
        private Point _pressedR = new Point(-1, -1);

        /// <summary>
        /// Offset of the overlay axes; DrawYAxis resets it to (35, 35) each time it draws, and
        /// DrawXAxis uses its Y to place the horizontal axis, so the X axis moves once the Y axis
        /// has been shown.
        /// </summary>
        private PointF _offsetXYGraph = new PointF(20, 20);
        /// <summary>
        /// Row and column counts copied from WellData when it is assigned.
        /// </summary>
        private double _valsX = 1.0;
        private double _valsY = 1.0;
        /// <summary>
        /// Margin in pixels around the line-graph plot area; it also sets the control's minimum
        /// size to 120 by 120 pixels.
        /// </summary>
        private int _space = 40;
        /// <summary>
        /// True for the heat map, false for the line graph; SelectGraphType switches it and most
        /// paint and coordinate code branches on it.
        /// </summary>
        bool _2DContour = true;
        /// <summary>
        /// When false, a right-click hides the image copy, save and size items before the context
        /// menu opens.
        /// </summary>
        private bool _canShowMennu = true;
        /// <summary>
        /// False when the center breaks the StockShift rule; the crosshair then paints a large
        /// cross and the event reports a restricted area.
        /// </summary>
        private bool _areaXAllowed = true;
        /// <summary>
        /// Delayed re-placement after resizing: Resize starts it, and the first tick, 10 ms later,
        /// stops it and moves the marker back to the stored axis values once the new layout is in
        /// place.
        /// </summary>
        private Timer _ResizeTimer;
        /// <summary>
        /// Backing fields of the ShowCheck properties; SetupGraph applies a saved option only to a
        /// visible checkbox.
        /// </summary>
        private bool _logVisible = true;
        private bool _colorVisible = true;
        private bool _gradientVisible = true;
        /// <summary>
        /// When true, pctDummyPaint leaves AutoScrollMinSize alone and instead enlarges pctDummy by
        /// one cell in each direction.
        /// </summary>
        private bool _isWavelengthScan = false;   // Scanning is not from 0 to maximum
        /// <summary>
        /// Axis values for rows and columns. GetPositionX searches _allX as ascending and
        /// GetPositionY searches _allY as descending, and their counts set the bitmap size when
        /// they are not empty.
        /// </summary>
        private List<int> _allY = new List<int>();
        private List<int> _allX = new List<int>();

        /// <summary>
        /// Center, min and max are in axis units from GetFilter; restrictedArea is true when the
        /// StockShift rule is broken, and the text describes which zone the center lies in.
        /// </summary>
        public delegate void CrosshairPositionChangedHandler(PointF center, PointF min, PointF max, bool restrictedArea, string mouseHoverText);

        public event CrosshairPositionChangedHandler CrosshairPositionChanged;

        #endregion

        #region Creator
        /// <summary>Initializes a new instance of the <see cref="BCGraph2D"/> class.</summary>
        public BCGraph2D()
        {
            // Designer setup must come first because SetupPens sizes its gradient brushes from
            // pctDummy.
            InitializeComponent();
            SetupPens();

            // With _space at 40 this keeps the control at least 120 by 120 pixels, so the
            // line-graph plot area stays positive.
            MinimumSize = new Size(_space * 3, _space * 3);
            _ic = Nordanix.Controls.Properties.Resources.Crosshair;

            // The timer stays stopped until the first Resize event starts it.
            _ResizeTimer = new Timer();
            _ResizeTimer.Stop();
            _ResizeTimer.Interval = 10;
            _ResizeTimer.Tick += _ResizeTimer_Tick;

        }
        #endregion

        #region Private Events
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        #endregion
        #region values

        public int[] GetYValues
        {
            // Both getters return a new array on every call, so changes to the array do not reach
            // the control.
            get { return _allY.ToArray(); }
        }

        public int[] GetXValues
        {
            get { return _allX.ToArray(); }
        }

        /// <summary>
        /// Second, softer threshold: a center with Y plus this value above X is flagged as the gray
        /// zone, and the overlay shades that region lighter.
        /// </summary>
        public int OptimumSpread { get; set; }

        /// <summary>
        /// Moves pctSelected between pctDummy and the overlay pctStokeShift: zero puts it back on
        /// pctDummy, while a non-zero value makes it a child of the overlay, which covers pctDummy,
        /// so the marker stays above the shaded region.
        /// </summary>
        public int StockShift
        {
            get { return _minstock; }
            set
            {
                lock (pctDummy)
                {
                    _minstock = value;
                    if (value == 0)
                    {
                        if (pctStokeShift.Controls.Contains(pctSelected))
                        {
                            pctStokeShift.Controls.Remove(pctSelected);
                        }
                        if (!pctDummy.Controls.Contains(pctSelected))
                        {
                            pctDummy.Controls.Add(pctSelected);
                        }
                        return;
                    }
                    if (pctDummy.Controls.Contains(pctSelected))
                    {
                        pctDummy.Controls.Add(pctSelected);
                    }
                    if (!pctStokeShift.Controls.Contains(pctSelected))
                    {
                        pctStokeShift.Controls.Add(pctSelected);
                    }
                }
            }
        }
        /// <summary>
        /// Replaces the row axis list with a copy of vals and clears both Y padding flags; null or
        /// empty input leaves the list empty, which makes the bitmap fall back to WellData.Rows.
        /// </summary>
        public void YValues(int[] vals,int min,int max)
        {
            _addHighY = false;
            _addLowY = false;
            _allY = new List<int>();
            if (vals == null || vals.Length == 0)
            {
                return;
            }
            _allY.AddRange(vals);
        }

        /// <summary>
        /// Builds the column axis list, padding it when the range is wider than the data. Example:
        /// vals {300, 310, 320}, min 290, max 330 gives _allX {290, 300, 310, 320, 330} with both
        /// flags set, so the heat map has five columns whose first and last are left unpainted. The
        /// comparisons treat vals as ascending.
        /// </summary>
        public void XValues(int[] vals,int min,int max)
        {
            _addLowX = false;
            _addHighX = false;
            _allX = new List<int>();
            if (vals == null || vals.Length == 0)
            {
                return;
            }
            if (min < vals[0])
            {
                _allX.Add(min);
                _addLowX = true;
            }
            _allX.AddRange(vals);
            if (max > vals[vals.Length-1])
            {
                _allX.Add(max);
                _addHighX = true;
            }
        }

        /// <summary>
        /// When true, the overlay axes draw grid lines through their three inner ticks.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowXYGrid { get; set; }

        /// <summary>
        /// Turns on the overlay's horizontal axis (DrawXAxis) and the tick line drawn at the end of
        /// pctDummyPaint.
        /// </summary>
        [DefaultValue(false)]
        public bool Show_X_Axis { get; set; }
        [DefaultValue(false)]
        public bool Show_Y_Axis { get; set; }



        /// <summary>
        /// Normal and Wavelength Scan differ while painting of the grid
        /// </summary>
        public bool IsWavelengthScan
        {
            get { return _isWavelengthScan; }
            set { _isWavelengthScan = value; }
        }



        /// <summary>
        /// The three size-mode properties map straight onto menu item visibility; when all three
        /// are hidden, a right-click also hides the Image submenu.
        /// </summary>
        public bool ShowMenuNormal
        {
            get
            {
                return normalToolStripMenuItem1.Visible;
            }
            set
            {
                normalToolStripMenuItem1.Visible = value;
            }
        }

        public bool ShowMenuStretch
        {
            get
            {
                return stretchToolStripMenuItem.Visible;
            }
            set
            {
                stretchToolStripMenuItem.Visible = value;
            }
        }

        public bool ShowMenuZoom
        {
            get
            {
                return zoomToolStripMenuItem.Visible;
            }
            set
            {
                zoomToolStripMenuItem.Visible = value;
            }
        }
        /// <summary>
        /// SetupGraph reads this to decide whether the rotated-copy item may appear at all.
        /// </summary>
        public bool ShowMenuCopyRawData
        {
            get
            {
                return _showMenuCopyRawData;
            }
            set
            {
                copyRawDataIntoClipboardToolStripMenuItem.Visible = _showMenuCopyRawData = value;
            }
        }
        public bool ShowMenuSaveRawData
        {
            get
            {
                return _showMenuSaveRawData;
            }
            set
            {
                saveRawDataToDiskToolStripMenuItem.Visible = _showMenuSaveRawData = value;
            }
        }

        /// <summary>
        /// Visible Check Color
        /// Checkbox on the left bottom of the bitmap will be displayed or not
        /// </summary>
        public bool ShowCheckColor
        {
            // Chains the checkbox row: hiding Color moves Gradient onto its spot, showing it puts
            // Gradient 89 pixels to the right. ShowCheckGradient and ShowCheckLogScale position
            // their neighbours from these results, so set the three in the order Color, Gradient,
            // LogScale.
            get
            {
                return _colorVisible;
            }
            set
            {
                chkColor.Visible = _colorVisible = value;
                if (value)
                {
                    chkGradient.Left = chkColor.Left + 89;
                    return;
                }
                chkGradient.Left = chkColor.Left;
            }
        }

        /// <summary>
        /// Visible check Gradient
        /// Checkbox on the bottom left of the bitmap will be displayed or not
        /// </summary>
        public bool ShowCheckGradient
        {
            // Places chkLogScale relative to chkGradient's current left, so this depends on
            // ShowCheckColor having run first.
            get
            {
                return _gradientVisible;
            }
            set
            {
                chkGradient.Visible = _gradientVisible = value;
                if (value)
                {
                    chkLogScale.Left = chkGradient.Left + 89;
                    return;
                }
                chkLogScale.Left = chkGradient.Left;
            }
        }

        /// <summary>
        /// visible check LogScale
        /// Checkbox on the bottom left of the bitmap will be displayed or not
        /// </summary>
        public bool ShowCheckLogScale
        {
            // Moving lblLegend fires its LocationChanged handler, which drags the legend strip
            // along behind the label.
            get
            {
                return _logVisible;
            }
            set
            {
                chkLogScale.Visible = _logVisible = value;
                if (value)
                {
                    lblLegend.Left = chkLogScale.Left + 106;
                    return;
                }
                lblLegend.Left = chkLogScale.Left;
            }
        }

        /// <summary>
        /// Text of the color changing direction on the top left of the bitmap
        /// </summary>
        public string LegendText
        {
            // A change of text that alters the label's width also moves the legend strip through
            // lblLegend_SizeChanged.
            get
            {
                return lblLegend.Text;
            }
            set
            {
                lblLegend.Text = value;
            }
        }

        /// <summary>
        /// Value of the check Color
        /// Is it checked or not
        /// </summary>
        public bool SelectColor
        {
            // Setting Checked fires chkColor_CheckedChanged, which redraws and writes the option
            // to the settings.
            get
            {
                return chkColor.Checked;
            }
            set
            {
                chkColor.Checked = value;
            }
        }

        /// <summary>
        /// Value of the check Gradient
        /// Is it checked or not
        /// </summary>
        public bool SelectGradient
        {
            get
            {
                return chkGradient.Checked;
            }
            set
            {
                chkGradient.Checked = value;
            }
        }

        /// <summary>
        /// Value of the check Log Scale
        /// Is it checked or not
        /// </summary>
        public bool SelectLogScale
        {
            get
            {
                return chkLogScale.Checked;
            }
            set
            {
                chkLogScale.Checked = value;
            }
        }


        /// <summary>
        /// When true, the crosshair prints the value of the cell under its center in its top-left
        /// corner.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowPropertiesOnCrosshair {get;set;}
        #endregion
        #region methods

        /// <summary>
        /// Builds all drawing pens once; the gradient brushes run vertically over pctDummy's size
        /// at that moment and are not rebuilt when the control resizes.
        /// </summary>
        private void SetupPens()
        {
            // Both gradient ends are RoyalBlue, so this 6-pixel pen draws one color; it draws the
            // line-graph curve and the inner stroke of the not-allowed cross.
            _2DPen = new Pen(new System.Drawing.Drawing2D.LinearGradientBrush(new Point(pctDummy.Width, pctDummy.Height), new Point(pctDummy.Width, 0), Color.RoyalBlue, Color.RoyalBlue));
            _2DPen.Width = 6.0F;
            _2DPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            _2DPen.MiterLimit = 4F;
            _2DPen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
            _2DPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            _2DPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;

            // At 8 pixels it is 2 pixels wider than the 6-pixel pens, so drawn first beneath them
            // it shows as a one-pixel rim on each side of the cross lines.
            _2DBPen = new Pen(new System.Drawing.Drawing2D.LinearGradientBrush(new Point(pctDummy.Width, pctDummy.Height), new Point(pctDummy.Width, 0), Color.RoyalBlue, Color.Black));
            _2DBPen.Width = 8.0F;
            _2DBPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            _2DBPen.MiterLimit = 4F;
            _2DBPen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
            _2DBPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            _2DBPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;

            // Inner stroke of the gray-zone cross, drawn over _2DBPen.
            _2DYPen = new Pen(new System.Drawing.Drawing2D.LinearGradientBrush(new Point(pctDummy.Width, pctDummy.Height), new Point(pctDummy.Width, 0), Color.RoyalBlue, Color.Yellow));
            _2DYPen.Width = 6.0F;
            _2DYPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            _2DYPen.MiterLimit = 4F;
            _2DYPen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
            _2DYPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            _2DYPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            _axis = new Pen(Brushes.Gray);
            _axis.Width = 4.0F;
            _axis.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            _axis.MiterLimit = 4F;
            _axis.DashCap = System.Drawing.Drawing2D.DashCap.Round;
            // The arrow cap sits at each line's end point, so axes drawn from the origin outward
            // get arrowheads at their far ends.
            _axis.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            _axis.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            _p = new Pen(Brushes.Green);
            _p.Width = 4.0F;
            _p.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            _p.MiterLimit = 4F;
            _p.DashCap = System.Drawing.Drawing2D.DashCap.Round;
            _p.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            _p.StartCap = System.Drawing.Drawing2D.LineCap.Round;
        }

        /// <summary>
        /// wellData, which will be shown as data
        /// </summary>
        public WellData WellData
        {
            // Returns the stored reference as assigned.
            get
            {
                return _wrdc;
            }

            set
            {
                // Resets the scale and derives the graph type from the shape: 1 row by 200 columns
                // gives the line graph, 50 by 200 the heat map. A null value keeps the current
                // graph type, and SetupGraph then returns at once.
                _wrdc = value;
                _minValue = 0;
                if (_wrdc != null)
                {
                    _maxValue = _wrdc == null ? 4.0 : _wrdc.MaximumValue;
                    _valsY = _wrdc.Rows;
                    _valsX = _wrdc.Columns;
                    SelectGraphType((_wrdc.Columns == 1) || (_wrdc.Rows == 1));
                }
                // SelectGraphType may already have run SetupGraph for the heat map; this second
                // call reloads the same settings and re-centers the marker.
                SetupGraph();

                Invalidate();
                pctDummy.Invalidate();
            }
        }

        /// <summary>
        /// Crosshair Location into the WellData X = Column, Y = Row
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetCrosshairPosition(int x, int y)
        {
            /// Crosshair location only in real wavelength values
            double posX;
            // x and y are axis values, not cell indexes; GetXYGraphPosition turns them into a
            // pixel position.
            double posY;
            double pWidth;
            double pHeight;
            // By position, posX receives the fractional row index, posY the plot width, and pWidth
            // and pHeight the pixel x and y of the point.
            GetXYGraphPosition(x, y, out posX, out posY, out pWidth, out pHeight);
            if (!_2DContour)
            {
                // Specific for line chart with one line only
                if (_wrdc.Columns == 1)
                {
                    // For a single-column line graph the rows run horizontally: the marker sits at
                    // plot width divided by (row count - 1) times the row index, on the top plot
                    // edge.
                    pWidth = posY / (_allY.Count - 1) * posX;
                    pHeight = 0;
                }
                // Line-graph pixels are measured from the plot area, which starts _space pixels
                // in, so the margin is added back; the marker is then offset by half its size so
                // its center lands on the point.
                pctSelected.Top = (int)Math.Round((pHeight - pctSelected.Height / 2d) + _space, 0);
                pctSelected.Left = (int)Math.Round((pWidth - pctSelected.Width / 2d) + _space, 0);
            }
            else
            {
                pctSelected.Top = (int)Math.Round((pHeight - pctSelected.Height / 2d), 0);
                pctSelected.Left = (int)Math.Round((pWidth - pctSelected.Width / 2d), 0);
            }
            // Recomputes the axis values from where the marker actually landed and raises
            // CrosshairPositionChanged.
            SetNewMousePosition(pctSelected.Left + pctSelected.Width / 2, pctSelected.Top + pctSelected.Height / 2);
        }

        /// <summary>
        /// Converts axis values to pixels inside pctDummy. Heat map, stretch mode: 500 pixels wide,
        /// 10 columns, fractional index 2.5 gives 500 / 10 * 2.5 = 125. Line graph: the width
        /// shrinks by 2 * 40 to 420 and the step is 420 / 9, giving 116.7 before the caller adds
        /// the margin. The out parameters return the row index, the plot width, then pixel x and y.
        /// </summary>
        private void GetXYGraphPosition(double x, double y, out double posYd, out double pWidth, out double ddx, out double ddy)
        {
            /// Crosshair location only in real wavelength values
            double posX = GetPositionX(x, _allX);
            posYd = GetPositionY(y, _allY);

            pWidth = pctDummy.Width;
            double pHeight = pctDummy.Height;
            if (!_2DContour)
            {
                pWidth = pWidth - 2 * _space;
                pHeight -= 2 * _space;
            }
            // Normal mode shows the bitmap unscaled, so pixel spacing follows the image size
            // rather than the box size.
            if (pctDummy.SizeMode == PictureBoxSizeMode.Normal)
            {
                if (pctDummy.Image != null)
                {
                    pWidth = pctDummy.Image.Width;
                    pHeight = pctDummy.Image.Height;
                }
            }
            // Zoom keeps the cell aspect ratio: the limiting side stays and the other is derived
            // from the cell counts, matching how the PictureBox fits the bitmap.
            if (pctDummy.SizeMode == PictureBoxSizeMode.Zoom)
            {
                if (pWidth / _allX.Count > (pHeight / _allY.Count))
                {
                    pWidth = pHeight / _allY.Count * _allX.Count;
                }
                else
                {
                    pHeight = pWidth / _allX.Count * _allY.Count;
                }
            }
            ddx = _allX.Count > 1 ? (pWidth / _allX.Count) * posX : 0;
            ddy = _allY.Count > 1 ? pHeight / _allY.Count * posYd : 0;
            if (!_2DContour)
            {
                ddx = _allX.Count>1?(pWidth / (_allX.Count - 1)) * posX:0;
                ddy = _allY.Count>1?(pHeight / (_allY.Count - 1)) * posYd:0;
            }
            // Zoom centers the fitted image, so the letterbox gap, half of the unused width or
            // height, is added to the matching coordinate.
            if (pctDummy.SizeMode == PictureBoxSizeMode.Zoom)
            {
                if (pctDummy.Width > pWidth)
                {
                    ddx = ddx + (pctDummy.Width - pWidth) / 2;
                }
                else
                {
                    ddy = ddy + (pctDummy.Height - pHeight) / 2;
                }

            }
        }

        /// <summary>
        /// Returns a fractional column index by linear search over ascending values: for {300, 310,
        /// 320}, 315 gives 1 + 5 / 10 = 1.5. A value below the first or at or above the last entry
        /// returns Count - 1.
        /// </summary>
        private double GetPositionX(double selectedWl, List<int> wls)
        {
            /// This method determines the position of the cursor on the diagram.
            for (int i = 0; i < wls.Count - 1; i++)
            {
                if (wls[i] <= selectedWl && selectedWl < wls[i + 1])
                {
                    return i + (selectedWl - (double)wls[i]) / (wls[i + 1] - (double)wls[i]);
                }
            }
            return (double)wls.Count - 1;
        }
        /// <summary>
        /// The descending counterpart: for {320, 310, 300}, 305 gives 1 + (305 - 310) / (300 - 310)
        /// = 1.5. A value outside the list returns 0, the top row.
        /// </summary>
        private double GetPositionY(double selectedWl, List<int> wls)
        {
            /// This method determines the position of the cursor on the diagram.
            for (int i = wls.Count - 2; i >= 0; i--)
            {
                if (wls[i + 1] <= selectedWl && selectedWl < wls[i])
                {
                    return i + (selectedWl - (double)wls[i]) / (wls[i + 1] - (double)wls[i]);
                }
            }
            return 0.0;
        }

        /// <summary>
        /// Displaying as a 1D or 2D chart
        /// </summary>
        private void SelectGraphType(bool lineGraph)
        {
            // The line graph takes the whole control from its top-left corner, covering the
            // checkbox row, drops any heat-map image and uses unscaled sizing; the tool becomes a
            // width-only rectangle unless the crosshair is active.
            if (lineGraph)
            {
                _2DContour = false;
                pctDummy.Location = new Point(0, 0);
                pctDummy.Size = new System.Drawing.Size(Width, Height);
                pctDummy.BackColor = Color.LightGoldenrodYellow;
                pctDummy.Image = null;
                pctDummy.SizeMode = PictureBoxSizeMode.Normal;
                this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                if (_selTool != SelectionToolType.Crosshair)
                {
                    _selTool = SelectionToolType.SizableRectangleWidth;
                }
            }
            else
            {
                // Returning to the heat map reloads the saved options and re-centers the marker.
                _2DContour = true;
                SetupGraph();
            }

        }

        /// <summary>
        /// Select the tool for crosshair or selection rectangle
        /// </summary>
        public SelectionToolType SelectionTool
        {
            // Setting a tool re-centers the marker in pctDummy and gives it a border; the
            // crosshair instead becomes a borderless square 20 percent of pctDummy's smaller side,
            // for 544 by 381 that is min(76, 108) = 76 pixels.
            get { return _selTool; }
            set
            {
                _selTool = value;
                pctSelected.Visible = true;
                pctSelected.BorderStyle = BorderStyle.FixedSingle;
                pctSelected.Location = new Point(pctDummy.Width / 2 - pctSelected.Width / 2, pctDummy.Height / 2 - pctSelected.Height / 2);
                if (_selTool == SelectionToolType.Crosshair)
                {
                    int h = (int)(pctDummy.Height * 0.2);
                    int w = (int)(pctDummy.Width * 0.2);
                    pctSelected.Height = pctSelected.Width = (h < w) ? h : w;
                    pctSelected.BorderStyle = BorderStyle.None;
                }
            }
        }

        private void SetupGraph()
        {

            // Nothing to set up without data or inside the designer.
            if (DesignMode || _wrdc == null) return;
            DateTime dt = DateTime.Now;

            // Guards the checkbox handlers below from redrawing or writing settings back while the
            // saved options are applied.
            _setup = true;
            MyPens.Clear();
            // pctDummyPaint rebuilds the pens on every paint, so this early list, built before the
            // saved options are applied, only serves until the next paint.
            CreatePens(false);
            lblLegend.Visible = true;
            // Ticks the menu item matching the saved size mode; only ticking is done here, and the
            // paint code reads these ticks to choose pctDummy.SizeMode.
            if (AppSetting.All.System["FiTuneSizeMode", PictureBoxSizeMode.StretchImage.ToString()].ToString() == PictureBoxSizeMode.Zoom.ToString())
            {
                zoomToolStripMenuItem.Checked = true;
            }
            else if (AppSetting.All.System["FiTuneSizeMode"].ToString() == PictureBoxSizeMode.StretchImage.ToString())
            {
                stretchToolStripMenuItem.Checked = true;
            }
            else if (AppSetting.All.System["FiTuneSizeMode"].ToString() == PictureBoxSizeMode.Normal.ToString())
            {
                normalToolStripMenuItem1.Checked = true;
            }
            // A saved option can only switch a checkbox on here, and only when that checkbox is
            // visible.
            if (AppSetting.All.System["FiTuneOptionLogScale", false].ToString().ToLower() == Boolean.TrueString.ToLower() && _logVisible)
            { chkLogScale.Checked = true; }
            if (AppSetting.All.System["FiTuneOptionUseColor", true].ToString().ToLower() == Boolean.TrueString.ToLower() && _colorVisible)
            { chkColor.Checked = true; }
            if (AppSetting.All.System["FiTuneOptionGradient", true].ToString().ToLower() == Boolean.TrueString.ToLower() && _gradientVisible)
            { chkGradient.Checked = true; }

            // The rotated copy appears only for data with fewer than 256 rows and more than 255
            // columns, for example 96 by 400, and only if raw-data copying is enabled.
            if (!ShowMenuCopyRawData)
            {
                copyRawData90CToolStripMenuItem.Visible = false;
            }
            else
            {
                if (_wrdc.Rows < 256 && _wrdc.Columns > 255)
                {
                    copyRawData90CToolStripMenuItem.Visible = true;
                }
            }

            /// Standard Position of the Crosshair cursor
            SetNewMousePosition(pctDummy.Width / 2, pctDummy.Height / 2);
            // Setup ends here, so later checkbox changes redraw and persist again; the elapsed
            // setup time is traced.
            _setup = false;
            TimeSpan elapsedTime = DateTime.Now.Subtract(dt);
            Trace.WriteLine("Graph" + string.Format(" - {0} ms", elapsedTime.TotalMilliseconds.ToString("0")));
        }

        /// <summary>
        /// PAINT Event for the hole Picturebreak
        /// </summary>
        /// <param name="pe"></param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // Design mode and the line graph use the base paint; pctDummy_Paint draws the line
            // graph itself.
            if (DesignMode || !_2DContour)
            {
                base.OnPaint(pe);
                return;
            }
            Trace.WriteLine("OnPaint");
            Rectangle rc = new Rectangle(0, 0, Width, 20);
                 
            // Draws the legend header across the top 20 pixels, then regenerates the whole
            // heat-map bitmap, so each paint of the control repeats the full pixel loop.
            LayoutView_PaintHeader(this, new PaintHeaderEventArgs(pe.Graphics, 0, 0, rc, false, Brushes.Black, Brushes.White, Font, ""));
            pctDummyPaint(new PaintEventArgs(pctDummy.CreateGraphics(), new Rectangle(0, 0, pctDummy.Width, pctDummy.Height)));
        }

        /// <summary>
        /// Same drawing as OnPaint but on a Graphics created on demand, so it can run outside a
        /// paint cycle; the screen-capture paths call it just before capturing.
        /// </summary>
        public void RefreshImage()
        {
            if (DesignMode || !_2DContour)
            {
                return;
            }
            Trace.WriteLine("OnPaint II");
            Rectangle rc = new Rectangle(0, 0, Width, 20);

            LayoutView_PaintHeader(this, new PaintHeaderEventArgs(CreateGraphics(), 0, 0, rc, false, Brushes.Black, Brushes.White, Font, ""));
            pctDummyPaint(new PaintEventArgs(pctDummy.CreateGraphics(), new Rectangle(0, 0, pctDummy.Width, pctDummy.Height)));
        }

        /// <summary>
        /// Create-Pens are creating a list of solid colors for using on the chart either from the painted gradient legend or as fixed solid colors.
        /// To make it faster, the only standard list of colors will be kept, so the setup should be done separately.
        /// </summary>
        /// <param name="redBlue"></param>
        /// <returns></returns>
        private List<Pen> CreatePens(bool redBlue)
        {
            // Cached list: callers clear MyPens first when the colors must follow new checkbox
            // states.
            if (MyPens.Count > 0)
            {
                return MyPens;
            }
            if (redBlue)
            {
                MyPens.Add(new Pen(Color.Red));
                MyPens.Add(new Pen(Color.Blue));
                MyPens.Add(new Pen(Color.Green));
                MyPens.Add(new Pen(Color.Cyan));
                MyPens.Add(new Pen(Color.Brown));
                return MyPens;
            }


            // The legend strip is rendered into a bitmap and sampled on pixel row 2, so the chart
            // colors are exactly the colors painted by pictureBox1_Paint for the current Color
            // setting.
            pictureBox1_Paint(pictureBox1, new PaintEventArgs(pictureBox1.CreateGraphics(), new Rectangle(0, 0, pictureBox1.Width, pictureBox1.Height)));
            Bitmap bmp = new Bitmap(pictureBox1.Width, pictureBox1.Height);
            pictureBox1.DrawToBitmap(bmp, new Rectangle(0, 0, pictureBox1.Width, pictureBox1.Height));
            if (chkGradient.Checked)
            {
                // One pen per interior column: a 202-pixel strip gives 200 pens, indexes 0 to 199,
                // which is the clamp range used by the gradient branch of pctDummyPaint.
                for (int i = 1; i < pictureBox1.Width - 1; ++i)
                {
                    MyPens.Add(new Pen(bmp.GetPixel(i, 2)));
                }
                return MyPens;
            }
            // Ten evenly spaced samples: with a 202-pixel strip the step is 201 / 10 = 20,
            // sampling columns 20, 40, ... 200.
            for (int i = 1; i < 11; ++i)
            {
                MyPens.Add(new Pen(bmp.GetPixel(((pictureBox1.Width - 1) / 10) * i, 2)));
            }
            return MyPens;
        }

        /// <summary>
        /// Calculate the legend Pens acc. to the track data and paint it on the picturebox which is used as a legend
        /// </summary>
        private void LayoutView_PaintHeader(object sender, PaintHeaderEventArgs e)
        {
            // Skipped during SetupGraph; in gradient mode the strip itself is the legend, so only
            // its visibility is set.
            if (_setup)
            {
                return;
            }
            int pboxLeft = pictureBox1.Left;
            float lwidth = 30.0F;
            int height = 15;
            if (chkGradient.Checked)
            {
                pictureBox1.Visible = true;
                return;
            }
            pictureBox1.Visible = false;
            if (MyPens.Count == 0)
            {
                CreatePens(false);
            }
            double[] range = new double[MyPens.Count];
            // Threshold spacing for the discrete legend: min 0, max 900 and 10 pens give a step of
            // 100 and labels 0, 100, ... 900.
            double section = (_maxValue - _minValue) / (range.Length - 1);
            // Log scale changes the shared _maxValue and _minValue, so later code sees the clamped
            // bounds; thresholds then grow geometrically, for 0.001 to 1000 with 10 pens each is
            // 10 to the power 6/9 times the one before.
            if (chkLogScale.Checked)
            {
                _maxValue = _maxValue < 1 ? 1 : _maxValue;
                _minValue = _minValue < 1 ? 0.001 : _minValue;

                section = (Math.Log(_maxValue) - Math.Log(_minValue <= 0 ? 1 : _minValue)) / (range.Length - 1);
            }
            for (int i = 0; i < range.Length; ++i)
            {
                if (chkLogScale.Checked)
                {
                    if (i == 0 && _minValue == 0.0)
                    {
                        range[i] = 0.0;
                    }
                    else
                    {
                        range[i] = Math.Exp(Math.Log(_minValue <= 0 ? 1 : _minValue) + section * i);
                    }
                }
                else
                {
                    range[i] = _minValue + section * i;
                }

                // Every box gets the width of the widest label (at least 30 pixels) plus 10 pixels
                // of padding.
                if (lwidth < e.Graphics.MeasureString(NaturalNumberFormatter.ToViewString(range[i], true), Font).Width)
                {
                    lwidth = e.Graphics.MeasureString(NaturalNumberFormatter.ToViewString(range[i], true), Font).Width;
                }
            }
            lwidth = lwidth + 10;

            for (int i = 0; i < MyPens.Count; ++i)
            {
                Brush solidBrush = new SolidBrush(MyPens[i].Color);
                // Boxes start at the strip's left edge and follow the scroll offset; labels are
                // white on the first six boxes and black on the rest.
                e.Graphics.FillRectangle(solidBrush, AutoScrollPosition.X + pboxLeft + (i * lwidth), AutoScrollPosition.Y, lwidth, height);
                e.Graphics.DrawRectangle(Pens.Black, AutoScrollPosition.X + pboxLeft + (i * lwidth), AutoScrollPosition.Y, lwidth, height);
                e.Graphics.DrawString(NaturalNumberFormatter.ToViewString(range[i], true), Font, ((i <= 5) ? Brushes.White : Brushes.Black), AutoScrollPosition.X + pboxLeft + (i * lwidth) + 5, AutoScrollPosition.Y);
                solidBrush.Dispose();
            }
            range = new double[0];
        }

        /// <summary>
        /// Paint the Picturebox and create on it the heat-scan graph as bitmap
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool pctDummyPaint(PaintEventArgs e)
        {
            // Returns false only when there is no data; otherwise the bitmap is rebuilt and
            // assigned to pctDummy.
            if (_wrdc == null)
            {
                return false;
            }
            if (_pressed == false)
            {
                Cursor = Cursors.Default;
            }
            int pixelIndex = 0;          // Index into list of solid colors
            DateTime dt = DateTime.Now;
            // Pens are rebuilt from the current checkboxes, so the colors always match the strip
            // as painted now.
            MyPens.Clear();
            CreatePens(false);
            // One pixel per cell: the axis list counts set the bitmap size, falling back to the
            // data dimensions when a list is empty.
            int cols = _allX.Count == 0 ? _wrdc.Columns : _allX.Count;
            int rows = _allY.Count == 0 ? _wrdc.Rows : _allY.Count;
            double celValue = 0.0;      // Cell Value
            double[] range = new double[MyPens.Count];
            // Get BitMap

            int ParamH = 20;
            Bitmap emptyBitMap = new Bitmap(cols, rows, System.Drawing.Imaging.PixelFormat.Format24bppRgb);


            // The unsafe way of getting and setting Pixels
            // Lock the bitmap's bits.  
            Rectangle rect = new Rectangle(0, 0, emptyBitMap.Width, emptyBitMap.Height);
            // Pixels are edited in a managed copy of the locked buffer and copied back in one
            // step, avoiding per-pixel GetPixel/SetPixel calls.
            System.Drawing.Imaging.BitmapData bmpData = emptyBitMap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, emptyBitMap.PixelFormat);
            IntPtr ptr = bmpData.Scan0;
            // Stride is each row's length in bytes rounded up to a multiple of 4; 5 columns at 3
            // bytes need 15 bytes and get a stride of 16.
            int bytes = bmpData.Stride * emptyBitMap.Height;
            byte[] Rgbknowns = new byte[bytes];
            Marshal.Copy(ptr, Rgbknowns, 0, bytes);
            // Pixel data: BGR BGR ...
            int iPix = 0;

            #region The Bitmap Creation Loop
            double max;
            double min;
            // Fills range with threshold values and returns min and max; under log scale they come
            // back as logarithms for the gradient formula below.
            celValue = GetGraphRange(celValue, range, out max, out min);

            for (int ciR = 0; ciR < rows; ciR++)
            {
                for (int ciC = 0; ciC < cols; ciC++)
                {
                    // Padding columns or rows added by XValues or YValues keep their initial bytes
                    // and take no data.
                    if (_addLowX && ciC == 0)
                    {
                        continue;
                    }
                    if (_addLowY && ciR == 0)
                    {
                        continue;
                    }
                    if (_addHighX && ciC == cols-1 )
                    {
                        continue;
                    }
                    if (_addHighY && ciR == rows - 1)
                    {
                        continue;
                    }
                    // With low padding, bitmap column 1 reads data column 0, so cells line up with
                    // their axis values.
                    celValue = _wrdc.get(_addLowY ? ciR - 1 : ciR, _addLowX ? ciC - 1 : ciC);
                    // Zero and NaN cells are not colored and keep the bitmap's initial bytes.
                    if ((celValue != 0) && !double.IsNaN(celValue))
                    {
                        if (!chkGradient.Checked)
                        {
                            // Picks the first threshold the value is below: thresholds 0, 100, 200
                            // ... put 150 at index 2 and 50 at index 1; only values below the
                            // minimum get index 0, and values at or above the second-to-last
                            // threshold get the last pen.
                            pixelIndex = MyPens.Count - 1;
                            for (int i = 0; i < MyPens.Count - 1; ++i)
                            {
                                if (celValue < range[i])
                                {
                                    pixelIndex = i;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (chkLogScale.Checked)
                            {
                                // Log gradient position: the fraction of the log range times 200,
                                // so a value halfway between ln(min) and ln(max) gives 100.
                                pixelIndex = (int)(((Math.Log(celValue <= 0 ? 1 : celValue) - min) / (max - min)) * 100 * 2);
                            }
                            else
                            {
                                // Linear gradient position: min 0, max 1000 and a value of 500
                                // give 500 / 1000 * 200 - 1 = 99.
                                pixelIndex = (int)(((celValue - min) / (max - min)) * 100 * 2) - 1;
                            }
                            // Clamped to the 200 pens built from a 202-pixel strip.
                            pixelIndex = pixelIndex < 0 ? 0 : pixelIndex;
                            pixelIndex = pixelIndex < 199 ? pixelIndex : 199;
                        }
                        Color clr = MyPens[pixelIndex].Color;
                        // 24-bit pixels are stored blue, green, red, so each color is written in
                        // that byte order at row * stride + column * 3.
                        iPix = (ciR * bmpData.Stride) + (ciC * 3);
                        Rgbknowns[iPix] = clr.B;
                        Rgbknowns[iPix + 1] = clr.G;
                        Rgbknowns[iPix + 2] = clr.R;
                    }
                }
            }
            #endregion

            // Copy the RGB Sarr back to the bitmap  
            Marshal.Copy(Rgbknowns, 0, ptr, bytes);
            // Unlock the bits.
            emptyBitMap.UnlockBits(bmpData);

            /// Zoom or Streched Mode
            if (zoomToolStripMenuItem.Checked)
            {
                pctDummy.SizeMode = PictureBoxSizeMode.Zoom;
                if (!_isWavelengthScan)
                {
                    AutoScrollMinSize = new Size(Width, Height);
                }
            }
            else if (stretchToolStripMenuItem.Checked)
            {
                pctDummy.SizeMode = PictureBoxSizeMode.StretchImage;
                if (!_isWavelengthScan)
                {
                    AutoScrollMinSize = new Size(Width, Height);
                }

            }
            else
            {
                pctDummy.SizeMode = PictureBoxSizeMode.Normal;

                if (!_isWavelengthScan)
                {
                    if (((Width < emptyBitMap.Width) || (Height < (emptyBitMap.Height + ParamH))))
                    {
                        AutoScrollMinSize = new Size(emptyBitMap.Width, emptyBitMap.Height);
                    }
                }
            }
            // Enlarges pctDummy by the ratio cols / (cols - 1): 500 visible pixels and 11 columns
            // give 500 / 10 * 11 = 550.
            if (_isWavelengthScan)
            {
                double w = Width-pctDummy.Left;
                double h = Height-pctDummy.Top;
                pctDummy.Width = (int)((w / (cols - 1)) * cols);
                pctDummy.Height = (int)((h / (rows - 1)) * rows);
            }

            // Assigning the image lets the PictureBox scale and show it; the buffer and pens are
            // dropped so the next paint rebuilds them.
            pctDummy.Image = emptyBitMap;
            Rgbknowns = new byte[0];
            MyPens.Clear();
            // Draws a tick line at x = 10 with three white marks at quarter heights of pctDummy.
            if (Show_X_Axis)
            {
                e.Graphics.DrawLine(_axis, new Point(10, 0), new Point(10, pctDummy.Height));
                float dy = ((float)pctDummy.Height) / 4;
                for (int i = 1; i < 4; ++i)
                {
                    e.Graphics.DrawLine(Pens.White, new PointF(5, dy * i), new PointF(15, dy * i));
                }
                e.Graphics.DrawString("HALLO", Font, _bxRed, new PointF(50,50));
                e.Graphics.Flush();
            }
            return true;
        }

        #region Mouse Position
        /// <summary>
        /// selected Location in real wavelenth values
        /// </summary>
        public PointF SelectionLocation
        {
            // Center of the marker in fractional cell units (column, row), computed in the same
            // way as for a mouse position.
            get
            {
                return MousePositionRectangle(pctSelected.Left + pctSelected.Width / 2d, pctSelected.Top + pctSelected.Height / 2d, true);
            }
        }
        /// <summary>
        /// hight and Width of the Selcted surface in real wavelength valus
        /// </summary>
        public PointF SelectionSize
        {
            // With location false this returns the marker's top-left corner in fractional cell
            // units, not a width and height; SetNewMousePosition mirrors that corner around the
            // center to get the far corner.
            get
            {
                return MousePositionRectangle(pctSelected.Left + pctSelected.Width / 2, pctSelected.Top + pctSelected.Height / 2, false);
            }
        }
        /// <summary>
        /// The point - the location and the size are calculated.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void SetNewMousePosition(double x, double y)
        {
            // The center and the top-left corner give the selection box: the far corner is the
            // corner mirrored through the center, so a center of 5.0 and a corner of 3.5 put the
            // far edge at 6.5.
            _center = MousePositionRectangle(x, y, true);

            /// The size of selected rectangle
            PointF loc = MousePositionRectangle(x, y, false);
            PointF max = new PointF(-1, -1);
            /// double Y-Values
            max.Y = _center.Y + (_center.Y - loc.Y);
            // Negative corner values are clamped to 0 before conversion; the center is not clamped
            // so its -1 marker survives.
            max.Y = max.Y < 0 ? 0 : max.Y;
            loc.Y = loc.Y < 0 ? 0 : loc.Y;
            /// double X-Values
            max.X = _center.X + (_center.X - loc.X);
            max.X = max.X < 0 ? 0 : max.X;
            loc.X = loc.X < 0 ? 0 : loc.X;
            // A center of (-1, -1) comes from a point in the zoom letterbox or a missing image;
            // then nothing is converted and no event fires.
            if (_center.X != -1 && _center.Y != -1)
            {
                if (_allY != null)
                {
                    // Fractional indexes become axis values by interpolation in the row and column
                    // lists.
                    loc.Y = GetFilter(_allY, loc.Y);
                    _center.Y = GetFilter(_allY, _center.Y);
                    max.Y = GetFilter(_allY, max.Y);
                }
                if (_allX != null)
                {
                    loc.X = GetFilter(_allX, loc.X);
                    _center.X = GetFilter(_allX, _center.X);
                    max.X = GetFilter(_allX, max.X);
                }

                _areaXGrayZone = false;
                _areaXAllowed = true;
                string mouseHoverText = Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Emission_Value_40nm_Above_Excitation_Value");

                Trace.WriteLine(String.Format("Points: {0}/{1}", _center.X, _center.Y));
                // Zone check in axis units: with StockShift 40, center X 500 and Y 470, 470 + 40 =
                // 510 > 500 is not allowed; with Y 450 and OptimumSpread 60, 490 passes but 510 >
                // 500 marks the gray zone.
                if (_minstock > 0)
                {
                    if (_center.Y + _minstock > _center.X)
                    {
                        _areaXAllowed = false;
                        // The overlay is resized to pctDummy so its shaded regions cover the whole
                        // graph.
                        pctStokeShift.Size = new Size(pctDummy.Width, pctDummy.Height);
                        mouseHoverText = Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Not_Allowed_Emission_Value");
                    }
                    else
                        if (_center.Y + OptimumSpread > _center.X)
                    {
                        _areaXGrayZone = true;
                        mouseHoverText = Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Not_Recommended_Emission_Value");
                    }
                }

                /// Fire Event and send the Informaton "mouseHoverText" to the Upper-Level
                if (CrosshairPositionChanged != null)
                {
                    CrosshairPositionChanged(_center, loc, max, !_areaXAllowed, mouseHoverText);
                } 
                // From now on the marker's paint no longer recomputes the position on its own.
                _updated = true;
            }
        }
        /// <summary>
        /// Maps a fractional index to an axis value by linear interpolation. For {300, 310, 320}
        /// and 1.25, (320 - 310) * 0.25 + 310 = 312.5, which Math.Round's default banker's rounding
        /// turns into 312. Empty lists give 0, negative indexes the first value, indexes at or past
        /// Count - 1 the last, and any exception is traced and gives 0.
        /// </summary>
        private int GetFilter(List<int> wavelengths, float val)
        {
            try
            {
                if (wavelengths.Count == 0)
                {
                    return 0;
                }
                if (val < 0)
                {
                    return wavelengths[0];
                }
                if (val >= (float)(wavelengths.Count - 1))
                {
                    return wavelengths[wavelengths.Count - 1];
                }
                for (int i = 0; i < (wavelengths.Count - 1); ++i)
                {
                    if (i <= val && val < i + 1)
                    {
                        return (int)Math.Round((double)(((float)wavelengths[i + 1] - (float)wavelengths[i]) * (val - (int)val) + wavelengths[i]), 0);
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine("Error: " + exc.Message);
            }
            return 0;
        }

        /// <summary>
        /// Extract cell coordinated with decimals
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        private PointF MousePositionRectangle(double x, double y, bool location)
        {
            if (!_2DContour)
            {
                // The line graph has its own mapping with plot margins.
                return MousePositionLinegraph(x, y, location);
            }
            /// for heatmap only 2D
            if (pctDummy.Image == null)
            {
                return new PointF(-1, -1);
            }
            // Normal mode shows the bitmap at one pixel per cell; the other modes spread it over
            // the whole box.
            double imageWidth = (pctDummy.SizeMode == PictureBoxSizeMode.Normal) ? pctDummy.Image.Width : pctDummy.Width;
            double imageHeight = (pctDummy.SizeMode == PictureBoxSizeMode.Normal) ? pctDummy.Image.Height : pctDummy.Height;

            /// position values
            double pPx = x;
            double pPy = y;
            /// position values in cells with decimals
            double sPx = pPx / (imageWidth / _allX.Count);
            double sPy = pPy / (imageHeight / _allY.Count);
            /// standard values
            double pStx = pctSelected.Left / (imageWidth / _allX.Count);
            double pSty = pctSelected.Top / (imageHeight / _allY.Count);
            // Zoom letterboxes the image; points in the empty bands return (-1, -1), which
            // SetNewMousePosition ignores.
            if (pctDummy.SizeMode == PictureBoxSizeMode.Zoom)
            {
                double scaleW = pctDummy.Width / (double)pctDummy.Image.Width;
                double scaleH = pctDummy.Height / (double)pctDummy.Image.Height;
                if (scaleW < scaleH)
                {
                    // When the width limits the zoom, the image spans the full width, so the
                    // unchanged sPx already equals x / scaleW; only the vertical coordinate needs
                    // the band subtracted. The else branch mirrors this for a height-limited
                    // image.
                    double space = (pctDummy.Height - (scaleW * _allY.Count)) / 2;
                    if (y < space || y > pctDummy.Height - space)
                    {
                        return (PointF)new Point(-1, -1);
                    }
                    sPy = (pPy - space) / scaleW;
                    pSty = (pctSelected.Top - space) / scaleW;
                }
                else
                {
                    double space = (pctDummy.Width - (scaleH * _allX.Count)) / 2;
                    if (x < space || x > pctDummy.Width - space)
                    {
                        return (PointF)new Point(-1, -1);
                    }
                    sPx = (pPx - space) / scaleH;
                    pStx = (pctSelected.Left - space) / scaleH;
                }
            }
            if (location)
            {
                return new PointF((float)sPx, (float)sPy);
            }
            return new PointF((float)pStx, (float)pSty);
        }

        /// <summary>
        /// Maps pixels to fractional indexes inside the margins: 500 pixels wide with 10 X values
        /// gives (500 - 80) / 9 = 46.7 pixels per step, so x = 180 becomes (180 - 40) / 46.7 = 3.0.
        /// </summary>
        private PointF MousePositionLinegraph(double x, double y, bool location)
        {
            // Single row: X comes from the horizontal pixel and Y from the vertical one, each
            // scaled by its own list count.
            if (_wrdc.Rows == 1)
            {
                if (location)
                {
                    return new PointF(((float)x - _space) / (((float)pctDummy.Width - 2 * _space) / ((float)(_allX.Count - 1))), ((float)y - _space) / (((float)pctDummy.Height - 2 * _space) / ((float)(_allY.Count - 1))));
                }
                return new PointF((pctSelected.Left - _space) / (((float)pctDummy.Width - 2 * _space) / ((float)(_allX.Count - 1))), (pctSelected.Top - _space) / (((float)pctDummy.Height - 2 * _space) / ((float)(_allY.Count - 1))));
            }
            // Single column: both coordinates come from the horizontal pixel, X scaled by the
            // _allX count and Y by the _allY count, since the rows are laid out horizontally.
            if (location)
            {
                return new PointF(((float)x - _space) / (((float)pctDummy.Width - 2 * _space) / ((float)(_allX.Count - 1))), ((float)x - _space) / (((float)pctDummy.Width - 2 * _space) / (float)(_allY.Count - 1)));
            }
            return new PointF((pctSelected.Left - _space) / (((float)pctDummy.Width - 2 * _space) / ((float)(_allX.Count - 1))), (pctSelected.Left - _space) / (((float)pctDummy.Width - 2 * _space) / (float)(_allY.Count - 1)));
        }

        #endregion
        /// <summary>
        /// Paint the gradient as on the whiteboard to check it
        /// </summary>
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            // Color mode paints three blending thirds, blue to green, yellow, red; the wider
            // middle and right parts cover the rounding remainder: 202 / 3 = 67, so the parts
            // start at 0, 67 and 134 and the last reaches 204.
            if (chkColor.Checked)
            {
                int w = pictureBox1.Width / 3;
                Rectangle left = new Rectangle(0, 0, w, pictureBox1.Height);
                Rectangle middle = new Rectangle(w, 0, w + 2, pictureBox1.Height);
                Rectangle right = new Rectangle(w + w, 0, w + 3, pictureBox1.Height);

                e.Graphics.FillRectangle(new System.Drawing.Drawing2D.LinearGradientBrush(left, Color.Blue, Color.Green, System.Drawing.Drawing2D.LinearGradientMode.Horizontal), left);
                e.Graphics.FillRectangle(new System.Drawing.Drawing2D.LinearGradientBrush(middle, Color.Green, Color.Yellow, System.Drawing.Drawing2D.LinearGradientMode.Horizontal), middle);
                e.Graphics.FillRectangle(new System.Drawing.Drawing2D.LinearGradientBrush(right, Color.Yellow, Color.Red, System.Drawing.Drawing2D.LinearGradientMode.Horizontal), right);
            }
            else
            {
                // Without color the scale is a dark gray to white ramp.
                Rectangle range = new Rectangle(0, 0, pictureBox1.Width, pictureBox1.Height);
                e.Graphics.FillRectangle(new System.Drawing.Drawing2D.LinearGradientBrush(range, Color.FromArgb(50, 50, 50), Color.White, System.Drawing.Drawing2D.LinearGradientMode.Horizontal), range);
            }
            int loc = chkLogScale.Right + 10;

            // Value labels go on the strip only in gradient mode; otherwise LayoutView_PaintHeader
            // draws the discrete legend.
            if (!chkGradient.Checked)
            {
                return;
            }
            float lwidth = 30.0F;
            double[] range2 = new double[4];
            double section = 0;
            double min = 0;
            double max;
            // Four labels at 0, 1/3, 2/3 and 1 of the range, 50 pixels apart: min 0 and max 900
            // give 0, 300, 600, 900.
            section = GetGraphRange(min, range2, out max, out min);

            lwidth = 50;

            for (int i = 0; i < range2.Length; ++i)
            {
                e.Graphics.DrawString(NaturalNumberFormatter.ToViewString(range2[i], true), Font, Brushes.White, i * (lwidth) + 5, 0);
            }
        }

        /// <summary>
        /// Neccessary, as on the gradient bitmap should be still space even the user restricts the size of the heatmap
        /// </summary>
        /// <param name="val"></param>
        /// <param name="range"></param>
        /// <param name="mmax"></param>
        /// <param name="mmin"></param>
        /// <returns></returns>
        private double GetGraphRange(double val, double[] range, out double mmax, out double mmin)
        {
            mmax = _maxValue = _wrdc.MaximumValue;
            mmin = _minValue = _wrdc.MinimumValue;
            double section;
            if (chkLogScale.Checked)
            {
                if (mmax < 1)
                {
                    mmax = _maxValue = 1;
                }
                if (mmin <= 0)
                {
                    mmin = _minValue = 0.001;
                }
                // Under log scale the out bounds are logarithms, which is what the log gradient
                // formula in pctDummyPaint expects.
                mmax = Math.Log(_maxValue);
                mmin = Math.Log(_minValue);
                section = (mmax - mmin) / (range.Length - 1);
                for (int i = 0; i < range.Length; ++i)
                {
                    if (i == 0 && _minValue == 0.0)
                    {
                        range[i] = 0.0;
                    }
                    else
                    {
                        range[i] = Math.Exp(mmin + section * i);
                    }
                }
            }
            else
            {
                section = (_maxValue - _minValue) / (range.Length - 1);
                for (int i = 0; i < range.Length; ++i)
                {
                    range[i] = _minValue + section * i;
                }
            }
            return section;
        }
        #endregion
        #region CheckBoxes Changed
        private void chkColor_CheckedChanged(object sender, EventArgs e)
        {
            // Redraws first, then stores the option under its settings key.
            GraphPropertiesChanged();
            AppSetting.All.System["FiTuneOptionUseColor"] = chkColor.Checked;
        }

        /// <summary>
        /// Outside setup and with data, clears the pens so the next build samples the strip in its
        /// new mode, then repaints.
        /// </summary>
        private void GraphPropertiesChanged()
        {
            if (!_setup)
            {
                if (_wrdc != null)
                {
                    MyPens.Clear();
                    CreatePens(false);
                    Invalidate();
                }
            }
        }
        private void chkLogScale_CheckedChanged(object sender, EventArgs e)
        {
            GraphPropertiesChanged();
            AppSetting.All.System["FiTuneOptionLogScale"] = chkLogScale.Checked;
        }

        private void chkGradient_CheckedChanged(object sender, EventArgs e)
        {
            // Switching gradient off hides the strip at once; LayoutView_PaintHeader shows it
            // again when gradient is back on.
            if (!chkGradient.Checked)
            {
                pictureBox1.Visible = false;
            }
            GraphPropertiesChanged();
            AppSetting.All.System["FiTuneOptionGradient"] = chkGradient.Checked;
        }
        #endregion
        #region ContextMenu
        private void copyToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Stopwatch stopWatch = Stopwatch.StartNew();
                Cursor = Cursors.WaitCursor;
                // The menu is closed and pending messages are processed so the menu is not part of
                // a screen capture.
                contextMenuReject.Hide();
                Application.DoEvents();
                // Inside a WizardPage the whole page is captured from the screen, so anything else
                // shown over it on screen ends up in the image; otherwise only the heat-map bitmap
                // is copied.
                if (Parent is WizardPage)
                {
                    WizardPage pg = Parent as WizardPage;
                    RefreshImage();
                    // Waits until 200 ms have passed since the click before capturing the page.
                    do
                    {
                    } while (stopWatch.ElapsedMilliseconds < 200);
                    Bitmap bm = new Bitmap(pg.Width, pg.Height);
                    Graphics gr = Graphics.FromImage(bm);
                    gr.CopyFromScreen(pg.PointToScreen(new Point(0, 0)), new Point(0, 0), pg.Size);
                    Clipboard.SetImage(bm);
                }
                else
                {
                    Clipboard.SetImage(pctDummy.Image);
                }
                Trace.WriteLine(string.Format("Image to Clipboard: {0} ms", stopWatch.Elapsed.TotalMilliseconds.ToString("0")));

            }
            catch
            {
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
        private void stretchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already toggled the item; when it is now ticked, the other modes
            // are unticked, the mode is saved, and the marker is re-placed at the same axis values
            // for the new scaling.
            if (stretchToolStripMenuItem.Checked)
            {
                contextMenuReject.Hide();
                Application.DoEvents();
                Cursor = Cursors.WaitCursor;
                zoomToolStripMenuItem.Checked = false;
                normalToolStripMenuItem1.Checked = false;

                AppSetting.All.System["FiTuneSizeMode"] = PictureBoxSizeMode.StretchImage.ToString();
                Invalidate();
                Application.DoEvents();
                SetCrosshairPosition((int)_center.X, (int)_center.Y);
            }
            // Clicking the ticked item again unticks it, leaving no mode ticked, and pctDummyPaint
            // then falls back to Normal sizing.
            if (!_setup)
            {
                Invalidate();
                Application.DoEvents();
            }
        }

        private void zoomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same sequence as the stretch handler, for Zoom.
            if (zoomToolStripMenuItem.Checked)
            {
                contextMenuReject.Hide();
                Application.DoEvents();
                Cursor = Cursors.WaitCursor;
                normalToolStripMenuItem1.Checked = false;
                stretchToolStripMenuItem.Checked = false;
                AppSetting.All.System["FiTuneSizeMode"] = PictureBoxSizeMode.Zoom.ToString();
                Invalidate();
                Application.DoEvents();
                SetCrosshairPosition((int)_center.X, (int)_center.Y);
            }
            if (!_setup)
            {
                Invalidate();
                Application.DoEvents();
            }
        }
        /// <summary>
        /// Save graph as an image filename for storing the graph bitmap
        /// </summary>
        /// <param name="fname"></param>
        public void SaveImage(string fname)
        {
            try
            {
                Stopwatch stopWatch = Stopwatch.StartNew();
                FileInfo direkt = new FileInfo(fname);
                if (!direkt.Directory.Exists)
                {
                    direkt.Directory.Create();
                }
                if (Parent is WizardPage)
                {
                    WizardPage pg = Parent as WizardPage;
                    RefreshImage();
                    pg.Cursor = Cursors.WaitCursor;
                    Application.DoEvents();
                    do
                    {
                    } while (stopWatch.ElapsedMilliseconds < 1000);
                    Bitmap bm = new Bitmap(pg.Width, pg.Height);
                    Graphics gr = Graphics.FromImage(bm);
                    gr.CopyFromScreen(pg.PointToScreen(new Point(0, 0)), new Point(0, 0), pg.Size);
                    bm.Save(direkt.FullName);
                    pg.Cursor = Cursors.Default;
                }
                else
                {
                    pctDummyPaint(new PaintEventArgs(pctDummy.CreateGraphics(), new Rectangle(0, 0, pctDummy.Width, pctDummy.Height)));
                    pctDummy.Image.Save(direkt.FullName);
                }
                Trace.WriteLine(string.Format("Image to Disk: {0} ms", stopWatch.Elapsed.TotalMilliseconds.ToString("0")));
            }
            catch (Exception exc)
            {
                MessageBox.Show(Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Error_saving_Image") + exc.Message, Nordanix.ResourceReader.Resources.Text.GetText("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Writes the tab-separated text from CopyRawData, which also places that text on the
        /// clipboard as a side effect.
        /// </summary>
        private void SaveRawDataToDisk(string fName)
        {
            try
            {
                StringBuilder sb = CopyRawData(false);
                Apex.Extensibility.Utils.FileWriter fileWriter = new Apex.Extensibility.Utils.FileWriter(fName);
                fileWriter.WriteTextToFile(sb.ToString());
                fileWriter.Dispose();
            }
            catch (Exception exc)
            {
                MessageBox.Show(Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Error_saving_RawData") + exc.Message, Nordanix.ResourceReader.Resources.Text.GetText("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Failures from the dialog or the write are shown as a message box.
        /// </summary>
        private void saveRawDataToDiskToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                SaveRawDataToDisk(GetFileNameToSave(true, "Text Files (*.txt)|*.txt"));
            }
            catch (Exception exc)
            {
                MessageBox.Show(Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Error_saving_RawData") + exc.Message, Nordanix.ResourceReader.Resources.Text.GetText("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        /// <summary>
        /// An empty name from a cancelled dialog ends the command without saving.
        /// </summary>
        private void saveImageToDiskToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string fileName = GetFileNameToSave(false, "Bitmap Files (*.bmp)|*.bmp");
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }
                SaveImage(fileName);
            }
            catch (Exception exc)
            {
                MessageBox.Show(Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Error_saving_Image") + exc.Message, Nordanix.ResourceReader.Resources.Text.GetText("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Show the Save-as-Dialog to allow a check of the file format and storing place
        /// </summary>
        /// <param name="fileFormatIsTxt"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private string GetFileNameToSave(bool fileFormatIsTxt, string filter)
        {
            try
            {
                SaveFileDialog svf = new SaveFileDialog();
                svf.DefaultExt = fileFormatIsTxt ? "TXT" : "BMP";
                svf.FileName = fileFormatIsTxt ? "RawData.txt" : "Image.bmp";
                svf.InitialDirectory = AppSetting.All.System["FiTuneOutputFolder", Environment.GetFolderPath(Environment.SpecialFolder.Personal)].ToString();
                svf.Filter = filter + "|All Files (*.*)|*.*";
                DialogResult result = svf.ShowDialog();

                if (result == DialogResult.Cancel)
                {
                    return string.Empty;

                }
                Cursor = Cursors.WaitCursor;
                Application.DoEvents();
                AppSetting.All.System["FiTuneOutputFolder"] = new FileInfo(svf.FileName).DirectoryName;

                return svf.FileName;
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
        private void copyRawDataIntoClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The builder is discarded here; the clipboard holds the text.
            CopyRawData(false);
        }

        /// <summary>
        /// Copy raw data into the Clipboard
        /// This method is <Public> as it's also used as external hook
        /// </summary>
        /// <param name="rotate"></param>
        /// <returns></returns>
        public StringBuilder CopyRawData(bool rotate)
        {
            Cursor = Cursors.WaitCursor;
            contextMenuReject.Hide();
            Application.DoEvents();
            StringBuilder builder = new StringBuilder();
            try
            {
                Stopwatch stopWatch = Stopwatch.StartNew();
                if (rotate)
                {
                    for (int i = 0; i < _wrdc.Columns; i++)
                    {
                        if (i > 0)
                        {
                            builder.Append("\r\n");

                        }
                        for (int j = 0; j < _wrdc.Rows; j++)
                        {
                            builder.Append(_wrdc.get(j, i) + "\t");
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < _wrdc.Rows; i++)
                    {
                        if (i > 0)
                        {
                            builder.Append("\r\n");
                        }
                        for (int j = 0; j < _wrdc.Columns; j++)
                        {
                            builder.Append(_wrdc.get(i, j) + "\t");
                        }
                    }
                }
                Trace.WriteLine(string.Format("StringBuilder: {0} ms",  stopWatch.Elapsed.TotalMilliseconds.ToString("0")));
                Clipboard.SetText(builder.ToString());
                Trace.WriteLine(string.Format("Raw data to Clipboard: {0} ms", stopWatch.Elapsed.TotalMilliseconds.ToString("0")));

            }
            catch (Exception exc)
            {
                Trace.WriteLine("Copying data into Clipboard: " + exc.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            return builder;
        }
        private void copyRawData90CToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CopyRawData(true);
        }
        /// <summary>
        /// Same sequence as the stretch handler, for Normal sizing.
        /// </summary>
        private void normalToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (normalToolStripMenuItem1.Checked)
            {
                contextMenuReject.Hide();
                Application.DoEvents();
                Cursor = Cursors.WaitCursor;
                zoomToolStripMenuItem.Checked = false;
                stretchToolStripMenuItem.Checked = false;
                AppSetting.All.System["FiTuneSizeMode"] = PictureBoxSizeMode.Normal.ToString();
                Invalidate();
                Application.DoEvents();
                SetCrosshairPosition((int)_center.X, (int)_center.Y);
            }
            if (!_setup)
            {
                Invalidate();
                Application.DoEvents();
            }
        }
        #endregion

        #region Selecion_Process
        /// <summary>
        /// Only the left button starts a drag; the grab point is kept in the marker's coordinates.
        /// </summary>
        private void pctSelected_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                _pressedR = e.Location;
            }

        }

        /// <summary>
        /// While a drag is active the marker is moved or resized inside bounds set by the display
        /// mode; otherwise the cursor is chosen from where the mouse hovers.
        /// </summary>
        private void pctSelected_MouseMove(object sender, MouseEventArgs e)
        {
            lock (pctSelected)
            {

                if (_pressedR.X >= 0)
                {
                    // Default bounds are the whole control below pctDummy's top.
                    double minX = 0;
                    double maxX = Width;
                    double minY = 0;
                    double maxY = Height - pctDummy.Top;
                    // Unscaled heat maps limit the marker to the bitmap; the line graph limits it
                    // to the plot area inside the margins.
                    if ((pctDummy.SizeMode == PictureBoxSizeMode.Normal) || (pctDummy.SizeMode == PictureBoxSizeMode.CenterImage))
                    {
                        maxX = (_2DContour) ? pctDummy.Image.Width : pctDummy.Width - _space;
                        maxY = (_2DContour) ? pctDummy.Image.Height : pctDummy.Height - _space;
                        minX = (_2DContour) ? minX : _space;
                        minY = (_2DContour) ? minY : _space;
                    }
                    // In zoom the marker stays inside the fitted image, between the letterbox
                    // bands.
                    if (pctDummy.SizeMode == PictureBoxSizeMode.Zoom)
                    {
                        double scaleW = (_2DContour) ? (double)maxX / pctDummy.Image.Width : 0;
                        double scaleH = (_2DContour) ? (double)maxY / pctDummy.Image.Height : 0;
                        if (scaleW < scaleH)
                        {
                            minY = (_2DContour) ? (pctDummy.Height - (scaleW * pctDummy.Image.Height)) / 2 : 0;
                            maxY = pctDummy.Height - minY;
                        }
                        else
                        {
                            minX = (_2DContour) ? (pctDummy.Width - (scaleH * pctDummy.Image.Width)) / 2 : 0;
                            maxX = pctDummy.Width - minX;
                        }
                    }
                    // The crosshair may extend half its size past each edge so its center can
                    // reach the border.
                    if (_selTool == SelectionToolType.Crosshair)
                    {
                        minX -= pctSelected.Width / 2d;
                        maxX += pctSelected.Width / 2d;
                        minY -= pctSelected.Height / 2d;
                        maxY += pctSelected.Height / 2d;
                    }
                    // Moves each axis only when the whole marker stays in bounds; vertical moves
                    // are blocked for width-only rectangles.
                    if (pctSelected.Cursor == Cursors.SizeAll)
                    {
                        pctSelected.Top = (!IsHeightFixed && ((pctSelected.Top + e.Y - _pressedR.Y >= minY) && (pctSelected.Top + e.Y - _pressedR.Y + pctSelected.Height <= maxY)) ? pctSelected.Top + e.Y - _pressedR.Y : pctSelected.Top);
                        pctSelected.Left = (pctSelected.Left + e.X - _pressedR.X >= minX) && (pctSelected.Left + e.X - _pressedR.X + pctSelected.Width <= maxX) ? pctSelected.Left + e.X - _pressedR.X : pctSelected.Left;
                        SetNewMousePosition(pctSelected.Left + pctSelected.Width / 2, pctSelected.Top + pctSelected.Height / 2);
                        return;
                    }
                    // The crosshair is never resized; only the move above applies to it.
                    if (_selTool == SelectionToolType.Crosshair)
                    {
                        return;
                    }

                    // Resizing follows the mouse position inside the marker; sizes must exceed 10
                    // pixels and the far edge must stay within bounds.
                    if (pctSelected.Cursor == Cursors.SizeNS)
                    {
                        if (e.Y + pctSelected.Top <= maxY && e.Y > 10)
                        {
                            pctSelected.Height = e.Y;
                        }
                    }
                    else if (pctSelected.Cursor == Cursors.SizeWE)
                    {
                        if (e.X + pctSelected.Left <= maxX && e.X > 10)
                        {
                            pctSelected.Width = e.X;
                        }
                    }
                    else
                    {
                        if (e.Y + pctSelected.Top <= maxY && e.Y > 10)
                        {
                            pctSelected.Height = e.Y;
                        }
                        if (e.X + pctSelected.Left <= maxX && e.X > 10)
                        {
                            pctSelected.Width = e.X;
                        }
                    }
                    pctSelected.Refresh();
                    SetNewMousePosition(pctSelected.Left + pctSelected.Width / 2d, pctSelected.Top + pctSelected.Height / 2d);
                }
                else
                {
                    // A 5-pixel band on the right and bottom edges selects the resize cursor; with
                    // a 100 by 50 marker, (97, 48) gives the corner, (97, 20) the width and (50,
                    // 47) the height cursor, and anywhere else means move.
                    int MoveableArea = 5;
                    if (e.X > (pctSelected.Width - MoveableArea) && e.Y >= (pctSelected.Height - MoveableArea) && IsSizeable && !IsHeightFixed)
                    {
                        pctSelected.Cursor = Cursors.SizeNWSE;
                    }
                    else if (e.X >= (pctSelected.Width - MoveableArea) && e.Y < (pctSelected.Height - MoveableArea) && IsSizeable)
                    {
                        pctSelected.Cursor = Cursors.SizeWE;
                    }
                    else if (e.Y >= (pctSelected.Height - MoveableArea) && IsSizeable && !IsHeightFixed)
                    {
                        pctSelected.Cursor = Cursors.SizeNS;
                    }
                    else
                    {
                        pctSelected.Cursor = Cursors.SizeAll;
                    }
                }
            }
        }

        /// <summary>
        /// Height is locked only for the width-only rectangle.
        /// </summary>
        private Boolean IsHeightFixed
        {
            get
            {
                if (_selTool == SelectionToolType.SizableRectangleWidth)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Both sizable rectangle tools can be resized; the fixed rectangle, crosshair and none
        /// cannot.
        /// </summary>
        private Boolean IsSizeable
        {
            get
            {
                if (_selTool == SelectionToolType.SizableRectangle)
                {
                    return true;
                }
                if (_selTool == SelectionToolType.SizableRectangleWidth)
                {
                    return true;
                }
                return false;
            }
        }

        private void pctSelected_MouseUp(object sender, MouseEventArgs e)
        {
            // Resets the grab point so hovering picks cursors again.
            _pressedR = new Point(-1, -1);
        }

        /// <summary>
        /// Paint gray space as select shifting area
        /// </summary>
        private void pctStokeShift_Paint(object sender, PaintEventArgs e)
        {
            // The overlay shades the OptimumSpread region first and the StockShift region over it,
            // then draws the axes, Y first so DrawXAxis sees the offset DrawYAxis sets.
            if (DesignMode || !_2DContour)
            {
                return;
            }
            pctStokeShiftPaintIt(e, OptimumSpread, _bxSalmon);
            pctStokeShiftPaintIt(e, StockShift, _bxRed);
            DrawYAxis(e);
            DrawXAxis(e);
        }

        private void DrawXAxis(PaintEventArgs e)
        {
            if (Show_X_Axis)
            {
                // The axis sits _offsetXYGraph.Y pixels above the bottom of the area below
                // pctDummy's top.
                float y = (float)(Height - pctDummy.Top - _offsetXYGraph.Y);
                e.Graphics.DrawLine(Pens.White, new PointF(0, y), new PointF(Width, y));
                float dx = (float)Width / 4;
                // Ticks sit at quarters of the X range: 300 to 700 gives a step of 100 and ticks
                // at 400, 500, 600, positioned with the heat-map mapping.
                double deltaValue = (((double)_allX[_allX.Count - 1]) - ((double)_allX[0])) / 4;
                for (int i = 1; i < 4; ++i)
                {
                    double dXG;
                    double dYG;
                    double der;
                    double dr;
                    double ddX = (double)Math.Round((double)(_allX[0] + deltaValue * i), 0);

                    // The fifth argument receives the pixel x of the tick.
                    GetXYGraphPosition(ddX, 0, out dXG, out dYG, out der, out dr);

                    if (ShowXYGrid)
                    {
                        e.Graphics.DrawLine(Pens.DarkOliveGreen,
                            new PointF((float)der, y + 3),
                            new PointF((float)der, 0));
                    }
                    e.Graphics.DrawLine(Pens.White,
                        new PointF((float)der, y - 3),
                        new PointF((float)der, y + 3));

                    string txt = ddX.ToString("0");
                    e.Graphics.DrawString(txt, Font, Brushes.White,
                        new PointF((float)der + 7, y + 5),
                        new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.DirectionVertical));
                }
                // End labels are drawn at the left edge and at the control's right edge, written
                // vertically.
                string s = _allX[0].ToString("0");
                e.Graphics.DrawString(s, Font, Brushes.White,
                    new PointF(12, y + 5),
                    new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.DirectionVertical));
                s = _allX[_allX.Count - 1].ToString("0");
                e.Graphics.DrawString(s, Font, Brushes.White,
                    new PointF((float)(Width - 0), y + 5),
                    new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.DirectionVertical));
                e.Graphics.DrawString(Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Emission_nm"),
                    Font, Brushes.White,
                    new PointF((float)(Width - 90), y - 15));
            }
        }

        private void DrawYAxis(PaintEventArgs e)
        {
            if (Show_Y_Axis)
            {
                // The vertical axis stands 35 pixels in from the left, and the same offset moves
                // the horizontal axis up.
                _offsetXYGraph = new PointF(35, 35);
                e.Graphics.DrawLine(Pens.White,
                    new PointF(_offsetXYGraph.X, 0),
                    new PointF(_offsetXYGraph.X, Height - pctDummy.Top));
                float dy = (float)(Height - pctDummy.Top) / 4;
                // Quarter steps of the Y range; a descending list such as 700 down to 300 gives
                // -100 and ticks at 600, 500, 400.
                double deltaValue = (double)(_allY[_allY.Count - 1] - _allY[0]) / 4;

                for (int i = 1; i < 4; ++i)
                {
                    double dXG;
                    double dYG;
                    double der;
                    double dr;
                    double ddY = (double)Math.Round(_allY[0] + deltaValue * i, 0);
                    // The sixth argument receives the pixel y of the tick.
                    GetXYGraphPosition(0, ddY, out dXG, out dYG, out der, out dr);

                    if (ShowXYGrid)
                    {
                        e.Graphics.DrawLine(Pens.DarkOliveGreen,
                            new PointF(_offsetXYGraph.X + 3, (float)dr),
                            new PointF(pctDummy.Width, (float)dr));
                    }
                    e.Graphics.DrawLine(Pens.White,
                        new PointF(_offsetXYGraph.X - 3, (float)dr),
                        new PointF(_offsetXYGraph.X + 3, (float)dr));
                    string txt = ddY.ToString("0");
                    e.Graphics.DrawString(txt, Font, Brushes.White,
                        new PointF(_offsetXYGraph.X - 25, (float)dr - 7));
                }
                string s = _allY[0].ToString("0");
                e.Graphics.DrawString(s, Font, Brushes.White,
                    new PointF(_offsetXYGraph.X - 25, 0));
                s = _allY[_allY.Count - 1].ToString("0");
                e.Graphics.DrawString(s, Font, Brushes.White,
                    new PointF(_offsetXYGraph.X - 25, Height - pctDummy.Top - 14));
                e.Graphics.DrawString(Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Excitation_nm"),
                    Font, Brushes.White,
                    new PointF(_offsetXYGraph.X + 5, 0));
            }
        }

        /// <summary>
        /// Shades the cells where X is less than Y + shift as a polygon whose corners are computed
        /// in axis units and turned into pixels; the fifth and sixth out arguments carry the pixel
        /// x and y.
        /// </summary>
        private void pctStokeShiftPaintIt(PaintEventArgs e, int shift, Brush brx)
        {
            pctStokeShift.Visible = true;
            // Nothing is shaded when even the first column clears the first row plus the shift.
            if (_allX[0] >= _allY[0] + shift)
            {
                return;
            }
            // When the last column is still below the last row plus the shift, only a rectangle
            // the size of pctSelected at the overlay's origin is filled with _bx, and no polygon
            // is drawn.
            if (_allX[_allX.Count - 1] < _allY[_allY.Count - 1] + shift)
            {
                e.Graphics.FillRectangle(_bx, 0, 0, pctSelected.Width, pctSelected.Height);
                return;
            }
            double posXd;
            double posYd;
            double pWidth;
            double pHeight;

            List<Point> tabPoint = new List<Point>();
            // The polygon starts at the first column on the first row and runs along that row to
            // the point where X equals the row's Y + shift - 1.
            GetXYGraphPosition(_allX[0], _allY[0], out pWidth, out pHeight, out posXd, out posYd);
            tabPoint.Add(new Point((int)posXd, (int)posYd));
            if (_allX[_allX.Count - 1] > _allY[0])
            {
                GetXYGraphPosition(_allY[0] + (shift - 1), _allY[0], out pWidth, out pHeight, out posXd, out posYd);
                tabPoint.Add(new Point((int)posXd, (int)posYd));
            }
            else
            {
                GetXYGraphPosition(_allX[_allX.Count - 1], _allY[0], out pWidth, out pHeight, out posXd, out posYd);
                tabPoint.Add(new Point((int)posXd, (int)posYd));
            }
            if (_allY[0] + (shift - 1) > _allX[_allX.Count - 1])
            {
                GetXYGraphPosition(_allX[_allX.Count - 1], _allX[_allX.Count - 1] - (shift - 1), out pWidth, out pHeight, out posXd, out posYd);
                tabPoint.Add(new Point((int)posXd, (int)posYd));
            }
            // It closes either down the left edge or along the last row back to the first column,
            // depending on where the shift line leaves the grid.
            if (_allX[0] - (shift - 1) > (_allY[_allY.Count - 1]))
            {
                GetXYGraphPosition(_allX[0], _allX[0] - (shift - 1), out pWidth, out pHeight, out posXd, out posYd);
                tabPoint.Add(new Point((int)posXd, (int)posYd));
                GetXYGraphPosition(_allX[0], _allY[0], out pWidth, out pHeight, out posXd, out posYd);
                tabPoint.Add(new Point((int)posXd, (int)posYd));
            }
            else
            {
                GetXYGraphPosition(_allY[_allY.Count - 1] + (shift - 1), _allY[_allY.Count - 1], out pWidth, out pHeight, out posXd, out posYd);
                tabPoint.Add(new Point((int)posXd, (int)posYd));
                GetXYGraphPosition(_allX[0], _allY[_allY.Count - 1], out pWidth, out pHeight, out posXd, out posYd);
                tabPoint.Add(new Point((int)posXd, (int)posYd));
                GetXYGraphPosition(_allX[0], _allY[0], out pWidth, out pHeight, out posXd, out posYd);
                tabPoint.Add(new Point((int)posXd, (int)posYd));
            }
            e.Graphics.FillPolygon(brx, tabPoint.ToArray());

        }
        /// <summary>
        /// Paint lime color as an marker and crosshair parallel lines for better visulization
        /// </summary>
        private void pctSelected_Paint(object sender, PaintEventArgs e)
        {

            // Locks this control and the marker so the marker's size and drawing are not changed
            // by the drag handler while painting.
            lock (this)
            {
                lock (pctSelected)
                {
                    switch (_selTool)
                    {
                        case SelectionToolType.FixedRectangle:
                            pctSelected.Visible = true;
                            // The fixed rectangle is a green fill with a small white cross at its
                            // center.
                            int h = (int)(pctDummy.Height * 0.3);
                            int w = (int)(pctDummy.Width * 0.3);
                            e.Graphics.FillRectangle(_bx, 0, 0, pctSelected.Width, pctSelected.Height);
                            e.Graphics.DrawLine(Pens.White, pctSelected.Width / 2f - 4, pctSelected.Height / 2f, pctSelected.Width / 2f + 4, pctSelected.Height / 2f);
                            e.Graphics.DrawLine(Pens.White, pctSelected.Width / 2f, pctSelected.Height / 2f + 4, pctSelected.Width / 2f, pctSelected.Height / 2f - 4);
                            break;
                        case SelectionToolType.SizableRectangleWidth:
                            pctSelected.Visible = true;
                            // In the line graph the width-only rectangle always spans the full
                            // plot height between the margins.
                            if (!_2DContour)
                            {
                                pctSelected.Top = _space;
                                pctSelected.Height = pctDummy.Height - 2 * _space;
                            }
                            e.Graphics.FillRectangle(_bx, 0, 0, pctSelected.Width, pctSelected.Height);
                            if (_2DContour)
                            {
                                e.Graphics.DrawLine(Pens.White, pctSelected.Width / 2f - 4, pctSelected.Height / 2f, pctSelected.Width / 2f + 4, pctSelected.Height / 2f);
                                e.Graphics.DrawLine(Pens.White, pctSelected.Width / 2f, pctSelected.Height / 2f + 4, pctSelected.Width / 2f, pctSelected.Height / 2f - 4);
                            }
                            break;
                        case SelectionToolType.SizableRectangle:
                            pctSelected.Visible = true;
                            if (!_2DContour)
                            {
                                pctSelected.Top = _space;
                                pctSelected.Height = pctDummy.Height - 2 * _space;
                            }
                            e.Graphics.FillRectangle(_bx, 0, 0, pctSelected.Width, pctSelected.Height);
                            if (_2DContour)
                            {
                                e.Graphics.DrawLine(Pens.White, pctSelected.Width / 2f - 4, pctSelected.Height / 2f, pctSelected.Width / 2f + 4, pctSelected.Height / 2f);
                                e.Graphics.DrawLine(Pens.White, pctSelected.Width / 2f, pctSelected.Height / 2f + 4, pctSelected.Width / 2f, pctSelected.Height / 2f - 4);


                                // Six grip dots in a triangle mark the bottom-right corner where a
                                // resize can start.
                                int edge = 2;
                                int space = 5;
                                e.Graphics.DrawEllipse(Pens.LightGreen, pctSelected.Width - (space + edge), pctSelected.Height - (space + edge), 3, 3);
                                e.Graphics.FillEllipse(Brushes.LimeGreen, pctSelected.Width - (space + edge), pctSelected.Height - (space + edge), 3, 3);

                                e.Graphics.DrawEllipse(Pens.LightGreen, pctSelected.Width - (space * 2 + edge), pctSelected.Height - (space + edge), 3, 3);
                                e.Graphics.FillEllipse(Brushes.LimeGreen, pctSelected.Width - (space * 2 + edge), pctSelected.Height - (space + edge), 3, 3);

                                e.Graphics.DrawEllipse(Pens.LightGreen, pctSelected.Width - (space * 3 + edge), pctSelected.Height - (space + edge), 3, 3);
                                e.Graphics.FillEllipse(Brushes.LimeGreen, pctSelected.Width - (space * 3 + edge), pctSelected.Height - (space + edge), 3, 3);

                                e.Graphics.DrawEllipse(Pens.LightGreen, pctSelected.Width - (space + edge), pctSelected.Height - (space * 2 + edge), 3, 3);
                                e.Graphics.FillEllipse(Brushes.LimeGreen, pctSelected.Width - (space + edge), pctSelected.Height - (space * 2 + edge), 3, 3);

                                e.Graphics.DrawEllipse(Pens.LightGreen, pctSelected.Width - (space * 2 + edge), pctSelected.Height - (space * 2 + edge), 3, 3);
                                e.Graphics.FillEllipse(Brushes.LimeGreen, pctSelected.Width - (space * 2 + edge), pctSelected.Height - (space * 2 + edge), 3, 3);

                                e.Graphics.DrawEllipse(Pens.LightGreen, pctSelected.Width - (space + edge), pctSelected.Height - (space * 3 + edge), 3, 3);
                                e.Graphics.FillEllipse(Brushes.LimeGreen, pctSelected.Width - (space + edge), pctSelected.Height - (space * 3 + edge), 3, 3);
                            }
                            break;
                        case SelectionToolType.Crosshair:
                            {
                                pctSelected.Visible = true;
                                // The crosshair is a square of 20 percent of pctDummy's smaller
                                // side, capped at 95 pixels: 544 by 381 gives 76, 600 by 700 gives
                                // 95.
                                int ha = (int)(pctDummy.Height * 0.2);
                                ha = ha > 95 ? 95 : ha;
                                int wa = (int)(pctDummy.Width * 0.2);
                                pctSelected.Height = pctSelected.Width = (ha < wa) ? ha : wa;
                                pctSelected.BorderStyle = System.Windows.Forms.BorderStyle.None;
                                if (_ic != null)
                                {
                                    e.Graphics.DrawIcon(_ic, new Rectangle(0, 0, pctSelected.Width, pctSelected.Height));
                                }
                                else
                                {
                                    e.Graphics.DrawEllipse(_p, 10, 10, pctSelected.Width - 20, pctSelected.Height - 20);
                                    e.Graphics.DrawLine(_p, pctSelected.Width / 2f, 0, pctSelected.Width / 2f, pctSelected.Height);
                                    e.Graphics.DrawLine(_p, 0, pctSelected.Height / 2f, pctSelected.Width, pctSelected.Height / 2f);
                                }
                                // A large X (30 to 70 percent of the marker) marks a not-allowed
                                // position and a smaller yellow-tinted X the gray zone, each drawn
                                // wide dark first and narrow on top.
                                if (!_areaXAllowed)
                                {
                                    e.Graphics.DrawLine(_2DBPen, pctSelected.Width * 0.3f, pctSelected.Height * 0.3f, pctSelected.Width * 0.7f, pctSelected.Height * 0.7f);
                                    e.Graphics.DrawLine(_2DBPen, pctSelected.Width * 0.3f, pctSelected.Height * 0.7f, pctSelected.Width * 0.7f, pctSelected.Height * 0.3f);
                                    e.Graphics.DrawLine(_2DPen, pctSelected.Width * 0.3f, pctSelected.Height * 0.3f, pctSelected.Width * 0.7f, pctSelected.Height * 0.7f);
                                    e.Graphics.DrawLine(_2DPen, pctSelected.Width * 0.3f, pctSelected.Height * 0.7f, pctSelected.Width * 0.7f, pctSelected.Height * 0.3f);
                                }
                                if (_areaXGrayZone)
                                {
                                    e.Graphics.DrawLine(_2DBPen, pctSelected.Width * 0.4f, pctSelected.Height * 0.4f, pctSelected.Width * 0.6f, pctSelected.Height * 0.6f);
                                    e.Graphics.DrawLine(_2DBPen, pctSelected.Width * 0.4f, pctSelected.Height * 0.6f, pctSelected.Width * 0.6f, pctSelected.Height * 0.4f);
                                    e.Graphics.DrawLine(_2DYPen, pctSelected.Width * 0.4f, pctSelected.Height * 0.4f, pctSelected.Width * 0.6f, pctSelected.Height * 0.6f);
                                    e.Graphics.DrawLine(_2DYPen, pctSelected.Width * 0.4f, pctSelected.Height * 0.6f, pctSelected.Width * 0.6f, pctSelected.Height * 0.4f);
                                }
                                if (ShowPropertiesOnCrosshair && WellData!=null)
                                {
                                    // Rounds the center to the nearest cell and clamps it to the
                                    // data before reading the value.
                                    int x = (int)Math.Round(SelectionLocation.X, 0);
                                    int y = (int)Math.Round(SelectionLocation.Y, 0);
                                    if (x >= WellData.Columns)
                                    {
                                        x = WellData.Columns - 1;
                                    }
                                    if (y >= WellData.Rows)
                                    {
                                        y = WellData.Rows - 1;
                                    }
                                    x = x < 0 ? 0 : x;
                                    y = y < 0 ? 0 : y;
                                    double val = WellData.get(y,x);
                                    // The value is shown only when the first row axis value is not
                                    // 0.
                                    if (GetYValues[0] != 0)
                                    {
                                        e.Graphics.DrawString(NaturalNumberFormatter.ToViewString(val, true), Font,
                                            _2DContour ? Brushes.White : Brushes.Black, 2, 0);
                                    }
                                }
                            }
                            break;
                        case SelectionToolType.None:
                            pctSelected.Visible = false;
                            break;
                    }
                    // Until a position has been computed, each paint computes it from the marker's
                    // center.
                    if (!_updated)
                    {
                        SetNewMousePosition(pctSelected.Left + pctSelected.Width / 2, pctSelected.Top + pctSelected.Height / 2);
                    }
                }
            }
        }
        /// <summary>
        /// DefaultValue only guides the designer; the properties start null until assigned.
        /// </summary>
        [DefaultValue("Counts")]
        public string YAxisLabel { get; set; } 
        [DefaultValue("Wavelength")]
        public string XAxisLabel { get; set; } 
        #endregion

        /// <summary>
        /// Draws the line graph: axes inside the margins, five value levels from 0 to the maximum,
        /// X labels and a smoothed curve through the data.
        /// </summary>
        private void pctDummy_Paint(object sender, PaintEventArgs e)
        {
            if (_2DContour)
            {
                return;
            }
            e.Graphics.DrawLine(_axis, _space, pctDummy.Height - _space, _space, _space - 10);
            e.Graphics.DrawLine(_axis, _space, pctDummy.Bottom - _space, pctDummy.Right - _space, pctDummy.Height - _space);
            float lmd = e.Graphics.MeasureString("A", Font).Height / 2;
            e.Graphics.DrawString(XAxisLabel, Font, Brushes.Gray, pctDummy.Width - 100, pctDummy.Height - (lmd + _space / 2));
            e.Graphics.DrawString(YAxisLabel, Font, Brushes.Gray, _space - e.Graphics.MeasureString(YAxisLabel, Font).Width / 2, _space / 2 - lmd);
            // Value levels at quarters of _maxValue, drawn from the bottom margin up.
            float section = (float)(_maxValue / 4);
            float sectY = (pctDummy.Height - 2 * _space) / 4;
            for (int i = 0; i < 5; ++i)
            {
                string s = NaturalNumberFormatter.ToViewString(section * i, true);
                e.Graphics.DrawString(s, Font, Brushes.Gray, _space / 2 - e.Graphics.MeasureString(s, Font).Width / 2, pctDummy.Height - (_space + sectY * i + lmd));
                e.Graphics.DrawLine(Pens.Gray, _space, pctDummy.Height - (_space + sectY * i), pctDummy.Width - _space, pctDummy.Height - (_space + sectY * i));
            }
            // X labels step by a third of the axis range across the plot width.
            section = (float)((((float)_allX[_wrdc.Columns - 1]) - ((float)_allX[0])) / 3);
            float sectX = ((float)pctDummy.Width - (float)_space * 2) / 3;
            for (int i = 0; i < 5; ++i)
            {
                string s = (_allX[0] + section * i).ToString("0");
                e.Graphics.DrawString(s, Font, Brushes.Gray, _space + 2 + sectX * i - e.Graphics.MeasureString(s, Font).Width / 2, pctDummy.Height - 38);
            }
            List<PointF> tab = new List<PointF>();
            int step = 1;
            // A single row is drawn across the columns; each point's height is plot height /
            // _maxValue times the value.
            if (_wrdc.Rows == 1)
            {
                int indx = _wrdc.Columns;
                // Without low padding the points fill the plot edge to edge: 10 columns give 420 /
                // 9 pixels between points; with padding the spacing is 420 / 10 and the first
                // point sits one slot in.
                if (!_addLowX)
                {
                    step = 0;
                    --indx;
                }
                for (int j = 0; j < _wrdc.Columns; ++j)
                {
                    float y = (float)(((pctDummy.Height - 2 * _space) / _maxValue) * _wrdc.get(0, j));
                    float x = (float)(((float)(pctDummy.Width - 2 * _space) / (float)(indx)) * (j + step));
                    // NaN values are drawn on the baseline.
                    if (float.IsNaN(y))
                    {
                        y = 0;
                    }
                    tab.Add(new PointF(_space + x, (pctDummy.Height - (y + _space))));
                }
            }
            else
            {
                // A single column is laid out the same way with rows across; here x holds the
                // height from the value and y the horizontal position.
                int indx = _wrdc.Rows;
                if (!_addLowY)
                {
                    step = 0;
                    --indx;
                }
                for (int j = 0; j < _wrdc.Rows; ++j)
                {
                    float x = (float)(((pctDummy.Height - 2 * _space) / _maxValue) * _wrdc.get(j, 0));
                    float y = (float)(((float)(pctDummy.Width - 2 * _space) / (float)(indx)) * (j + step));
                    if (float.IsNaN(x))
                    {
                        x = 0;
                    }
                    tab.Add(new PointF(_space + y, (pctDummy.Height - (x + _space))));
                }
            }
            if (tab.Count > 0)
            {
                // A tension of 0.2 gives a lightly smoothed curve through the points.
                e.Graphics.DrawCurve(_2DPen, tab.ToArray(), 0.2F);
            }
        }

        private void _ResizeTimer_Tick(object sender, EventArgs e)
        {
            lock (this)
            {
                // Stopping first makes the timer fire once per resize; the marker then returns to
                // the same axis values at the new size.
                _ResizeTimer.Stop();
                SetCrosshairPosition((int)_center.X, (int)_center.Y);
            }
        }

        private void BCGraph2D_Resize(object sender, EventArgs e)
        {
            // Repaints at once and defers the marker move to the timer.
            Invalidate();
            _ResizeTimer.Start();
        }

        private void pctDummy_MouseMove(object sender, MouseEventArgs e)
        {
            // Only a press that began with a non-default cursor tracks the mouse.
            if (_pressed)
            {
                SetNewMousePosition(e.X, e.Y);
                Invalidate();
            }
        }

        private void pctDummy_MouseUp(object sender, MouseEventArgs e)
        {
            _pressed = false;
            // Clears both the graph drag and the marker drag.
            _pressedR = new Point(-1, -1);
        }

        private void pctDummy_MouseDown(object sender, MouseEventArgs e)
        {
            // Right-click opens the menu, first hiding image items when menus are restricted and
            // the Image submenu when none of its modes are visible.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (!_canShowMennu)
                {
                    copyToClipboardToolStripMenuItem.Visible = false;
                    saveImageToDiskToolStripMenuItem.Visible = false;
                    imageToolStripMenuItem.Visible = false;
                }
                if (!normalToolStripMenuItem1.Visible && !zoomToolStripMenuItem.Visible && !stretchToolStripMenuItem.Visible)
                {
                    imageToolStripMenuItem.Visible = false;
                }
                contextMenuReject.Show(this, new Point(e.X, e.Y));
            }
            // Drag tracking starts only when pctDummy shows a non-default cursor.
            if (pctDummy.Cursor != Cursors.Default)
            {
                _pressed = true;
            }
            else
            {
                _pressed = false;
            }
        }


        /// <summary>
        /// The overlay covers pctDummy at the same origin and size, so it receives the mouse input
        /// and forwards it with matching coordinates.
        /// </summary>
        private void pctStokeShift_MouseDown(object sender, MouseEventArgs e)
        {
            pctDummy_MouseDown(sender, e);
        }

        private void pctStokeShift_MouseMove(object sender, MouseEventArgs e)
        {
            pctDummy_MouseMove(sender, e);
        }

        private void pctStokeShift_MouseUp(object sender, MouseEventArgs e)
        {
            pctDummy_MouseUp(sender, e);
        }

        private void lblLegend_SizeChanged(object sender, EventArgs e)
        {
            ResizeReLocateLegend();
        }

        private void lblLegend_LocationChanged(object sender, EventArgs e)
        {
            ResizeReLocateLegend();
        }

        private void ResizeReLocateLegend()
        {
            // Keeps the legend strip 2 pixels to the right of the label.
            pictureBox1.Left = lblLegend.Left + lblLegend.Width + 2;
        }
    }

}

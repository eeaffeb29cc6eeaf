/*
 * Draws a plate grid in which each mapped well shows text lines taken from one source, chosen by
 * ShowData: a dilution string, raw plate data, raw well data or result layers. The cell background
 * is shaded by where the well's first numeric line falls between the source's minimum and maximum.
 * The same GetText pipeline feeds cell painting, tooltips, cell-size measurement and the two
 * matrix exports, so _showdata, _welldataX/_welldataY and the data fields shape all of them
 * together. _wellmap is indexed 1-based by row and column, while paint arguments and Selection are
 * 0-based, which is why +1 offsets appear throughout. Assign data sources before ShowData, because
 * the ShowData setter measures text and repaints at once. Reject and unreject work through a
 * right-click menu once EnableRejection is on, and a left click on the corner header opens 2D and
 * 3D graph menus when result layers are shown.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Nordanix.Analysis;
using Nordanix.Controls;
using Nordanix.Utilities;
using Apex.Extensibility.Data;
using Apex.Extensibility.Layouts;
using Apex.Extensibility.Interfaces;

#endregion

namespace Apex.LabwareLib.Graph
{
    /// <summary>
    /// PlateView subclass that replaces default well drawing for mapped wells; unmapped cells fall
    /// back to base drawing, apart from the selection colour.
    /// </summary>
    public class LayoutViewBase : PlateView
    {
        #region Types

        /// <summary>
        /// Receives the stored (clamped) minimum width and height after MinCellWidth or
        /// MinCellHeight changes.
        /// </summary>
        public delegate void CellResizedHandler ( SizeF size );
        /// <summary>
        /// Receives the identifier at each well whose status was toggled through the reject menu.
        /// </summary>
        public delegate void WellStatusChangedHandler ( WellIdentifier wi );

        #endregion

        #region Members

        /// <summary>
        /// -1, or any value below 1, makes GetColor derive alpha from the scaled value; other
        /// values are used directly as the alpha channel.
        /// </summary>
        private int _scaleAlpha = -1;
        private bool _showWI = true;
        private bool showToolTip = true;
        private PlateLabel _palteLabel = PlateLabel.Alpha;
        private IContainer components;
        /// <summary>
        /// Minimum cell size; the constructor raises both to 45 and SetHeightAndWidth overwrites
        /// them from measured text.
        /// </summary>
        private int _minCellWidth = 35;
        private int _minCellHeight = 35;
        private Platemap _undoselected;
        private PlateDataMap _wellinfomap;
        /// <summary>
        /// Label-keyed snapshot that Undo copies back into _wellinfomap; keys are parsed with
        /// PlateCoordinate.LabelToWell.
        /// </summary>
        private PlateDataMap _undowellinfomap;
        /// <summary>
        /// Column header texts, used in headers only while ShowData is RawWelldata and in matrix
        /// exports only when the length equals Columns.
        /// </summary>
        private string[] _wellColumHeader = new string[0];
        /// <summary>
        /// Identifier per well, 1-based [row, column]; Orientation rebuilds it in place of rotating
        /// the drawing.
        /// </summary>
        private WellIdentifierMap _wellmap;
        private bool _headerShortening = true;
        private Apex.Extensibility.Data.PlateData _plateData;
        private WellData _wellData;
        /// <summary>
        /// One text line per non-null layer is added for each well, plus a status line when
        /// ShowState is on and the layer shows statuses.
        /// </summary>
        private ResultLayer[] _resLayer;
        private DisplayData _showdata;
        private ScaleType _scale;
        private bool _showSID;
        private bool _showState;
        private bool _showMinMaxAvg;
        /// <summary>
        /// Size of the last measured text line in OnPaintWell, with 4 subtracted from its height.
        /// </summary>
        private SizeF _sz;
        /// <summary>
        /// Strings longer than this many characters are cut to it and get "..." appended by
        /// LimitSize.
        /// </summary>
        private const int MAXTEXTLENGTH = 11;
        private const int MINWIDTH = 35;
        private const int MINHEIGHT = 35;
        private ToolTip ttip;
        private ContextMenuStrip contextMenuReject;
        private ToolStripMenuItem menuItem;
        /// <summary>
        /// Only used for the drawn cross when no rejection icon is available.
        /// </summary>
        private Pen _rejectedPen = Pens.Red;
        private bool _reject;
        private bool _blankInfo;
        private double _maxValue;
        private double _minValue;
        private Color _color;
        private bool _markA1;
        private bool _overrideHAW;
        /// <summary>
        /// Records which rotation _wellmap currently has, so Orientation can work out the next
        /// transform and WellIsA1 can find the A1 corner.
        /// </summary>
        private PlateOrientation _plateOrientation;
        private Color _selectionColor = Color.FromKnownColor(KnownColor.Highlight);
        /// <summary>
        /// Column and row inside each well's sub-array that GetPlateData reads; both are set
        /// through ShowWellData.
        /// </summary>
        private int _welldataX;
        private int _welldataY;
        /// <summary>
        /// Icon drawn over wells whose identifier status is Rejected; when null, a red cross is
        /// drawn instead.
        /// </summary>
        private Icon img;
        /// <summary>
        /// Drawn in the top-left corner header while result layers are shown, marking where a click
        /// opens the graph menu.
        /// </summary>
        private Icon _gIcon = Nordanix.Controls.Properties.Resources.GRAPH07;
        private ContextMenuStrip contextMenuGraph;
        private ToolStripMenuItem menu2DGraph;
        private ToolStripMenuItem menu3DGraph;
        /// <summary>
        /// When true, cell text numbers are shortened by NaturalNumberFormatter; tooltip text never
        /// is.
        /// </summary>
        private bool _shortString;
        /// <summary>
        /// When true, GetMinMaxValues replaces the minimum with 0, so colour scaling runs from zero
        /// to the maximum.
        /// </summary>
        private bool _useZero;

        public event CellResizedHandler CellResized;
        public event WellStatusChangedHandler WellStatusChanged;

        #endregion

        #region Construction and Disposal

        /// <summary>
        /// Builds child components, creates empty maps, loads the reject icon and reads the scale
        /// and number-format settings.
        /// </summary>
        public LayoutViewBase ( )
        {
            InitializeComponent ( );
            //set the default selection mode to not extended
            ExtendedSelect = false;
            // Assigns the fields directly, so neither CellResized nor the 35-pixel clamp in the
            // property setters is involved.
            _minCellWidth = 45;
            _minCellHeight = 45;

            _undoselected = new Platemap ( );
            _wellinfomap = new PlateDataMap ( );
            _undowellinfomap = new PlateDataMap ( );
            // Starts with an 8-by-12 map; WellMapTurn and WellMapInverse later build replacement
            // maps from the current Rows and Columns.
            _wellmap = new WellIdentifierMap ( 8, 12 );

            img = Nordanix.Controls.Properties.Resources.DeleteImage;

            // _useZero is false only when the "ScaleUseMinMax" setting reads "true" in any letter
            // case; with the default false, or any other text, it is true and the scale starts at
            // 0.
            _useZero = AppSetting.All.System["ScaleUseMinMax", false].ToString ( ).ToLower ( ) == bool.TrueString.ToLower ( ) ? false : true;

            SetScaleValuesToConfiguration ( );


            // Any failure while reading "ShowShortenNumbers" is swallowed, leaving _shortString at
            // false.
            try {
                if ( AppSetting.User.System["ShowShortenNumbers", false].ToString ( ).ToLower ( ) == bool.TrueString.ToLower ( ) ) {
                    _shortString = true;
                }

            } catch {
            }
        }

        /// <summary>
        /// Parses the "UseScaleColors" setting as a ScaleType name (default "Alpha") and
        /// "ScaleAlpha" as an integer; an unknown name falls back to Normal, and a non-number such
        /// as the default "Auto" leaves alpha at -1, meaning it is derived per value.
        /// </summary>
        public void SetScaleValuesToConfiguration ( ) {
            //Read user defined color setting
            try {
                String ColorScale = AppSetting.All.Software["UseScaleColors", "Alpha"].ToString ( );
                _scale = (ScaleType)Enum.Parse ( typeof ( ScaleType ), ColorScale );
            } catch {
                _scale = ScaleType.Normal;
            }
            //Read user defined alpha
            try {
                String ScaleAlpha = AppSetting.All.Software["ScaleAlpha", "Auto"].ToString ( );
                _scaleAlpha = Int32.Parse ( ScaleAlpha );
               
            } catch {
                _scaleAlpha = -1;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Only used for selected cells that have no identifier; selected mapped wells are painted
        /// with SystemBrushes.Highlight.
        /// </summary>
        public Color SelectionColor
        {
            get { return _selectionColor; }
            set { _selectionColor = value; }
        }


        /// <summary>
        /// Gets the tool tip control
        /// </summary>
        public ToolTip ToolTip
        {
            get { return ttip; }
        }


        [DefaultValue ( true )]
        public bool ShowToolTip
        {
            // When false, MouseMove returns at once, so tooltip text already set stays as it was.
            get { return showToolTip; }
            set { showToolTip = value; }
        }

        /// <summary>
        /// When on, each data getter appends the well's status text as an extra line, and
        /// GetValueNames adds a matching "Status" label for result layers.
        /// </summary>
        [DefaultValue ( true )]
        public bool ShowState
        {
            get { return _showState; }
            set { _showState = value; }
        }

        /// <summary>
        /// Numeric gives row numbers, any other value gives letters, in row headers, row tooltips
        /// and the matrix exports.
        /// </summary>
        [DefaultValue ( PlateLabel.Alpha )]
        public PlateLabel HeaderLabelType
        {
            get { return _palteLabel; }
            set { _palteLabel = value; }
        }

        /// <summary>
        /// Null assignments are ignored, so the previous layers remain.
        /// </summary>
        public ResultLayer[] ResultPlateData
        {
            get { return _resLayer; }
            set
            {
                if ( value != null ) {
                    _resLayer = value;
                }
            }
        }

        /// <summary>
        /// CellResized fires only when the requested value differs from the old one and someone
        /// subscribes, and it reports the value after clamping to MINWIDTH (unless
        /// OverrideCellHeightAndWidth is set). For example, setting 20 while the width is 45 stores
        /// 35 and raises (35, height).
        /// </summary>
        [Browsable ( false )]
        public int MinCellWidth
        {
            get { return _minCellWidth; }
            set
            {
                bool raiseEvent = false;

                // The comparison uses the requested value, not the clamped one, so setting 20
                // while the width is already 35 still raises the event even though the stored
                // value stays 35.
                if ( _minCellWidth != value && CellResized != null ) {
                    raiseEvent = true;
                }

                _minCellWidth = value;
                if ( _minCellWidth < MINWIDTH && !_overrideHAW ) {
                    _minCellWidth = MINWIDTH;
                }

                if ( raiseEvent ) {
                    CellResized ( new SizeF ( _minCellWidth, _minCellHeight ) );
                }
            }
        }

        /// <summary>
        /// Same rules as MinCellWidth: the event fires on a requested change with subscribers, and
        /// the value is clamped to MINHEIGHT unless the override is set.
        /// </summary>
        [Browsable ( false )]
        public int MinCellHeight
        {
            get { return _minCellHeight; }
            set
            {
                bool raiseEvent = false;

                if ( _minCellHeight != value && CellResized != null ) {
                    raiseEvent = true;
                }

                // Clamping happens here at assignment, so OverrideCellHeightAndWidth must be set
                // before the value for a size under 35 to stick.
                _minCellHeight = value;
                if ( _minCellHeight < MINHEIGHT && !_overrideHAW ) {
                    _minCellHeight = MINHEIGHT;
                }

                if ( raiseEvent ) {
                    CellResized ( new SizeF ( _minCellWidth, _minCellHeight ) );
                }
            }
        }

        [Browsable ( false )]
        public bool ShortenValues
        {
            get { return _shortString; }
            set { _shortString = value; }
        }

        /// <summary>
        /// Values from 1 upward go straight into Color.FromArgb in GetColor; values above 255 make
        /// FromArgb throw, which GetColor catches, returning the unscaled brush.
        /// </summary>
        [Browsable ( false )]
        public int ScaleAlphaValue
        {
            get { return _scaleAlpha; }
            set { _scaleAlpha = value; }
        }


        /// <summary>
        /// Replaces the minimum of the colour range with 0; for example min 5 and max 20 become [0,
        /// 20].
        /// </summary>
        [Browsable ( true )]
        public bool UseZeroMinMaxScale
        {
            get { return _useZero; }
            set { _useZero = value; }
        }


        /// <summary>
        /// Chooses the drawing mode in PaintWellBackground; modes whose names contain "Alpha" keep
        /// the value-scaled brush for the main fill.
        /// </summary>
        [Browsable ( true )]
        public ScaleType ScaleValues
        {
            get { return _scale; }
            set { _scale = value; }
        }

        /// <summary>
        /// Paints a red rectangle behind the cell that WellIsA1 picks for the current orientation;
        /// the rectangle shows as a 1-pixel frame around the well.
        /// </summary>
        [Browsable ( true )]
        public bool MarkWellA1
        {
            get { return _markA1; }
            set {
                _markA1 = value;
            }
        }

        /// <summary>
        /// Turns off the 35-pixel floor in both MinCell setters.
        /// </summary>
        public bool OverrideCellHeightAndWidth
        {
            get { return _overrideHAW; }
            set { _overrideHAW = value; }
        }

        /// <summary>
        /// Null is ignored; the limits are cached from the new data.
        /// </summary>
        public Apex.Extensibility.Data.PlateData PlateData
        {
            get { return _plateData; }
            set
            {
                if ( value != null ) {
                    _plateData = value;
                    _minValue = _plateData.MinimumValue;
                    _maxValue = _plateData.MaximumValue;
                }
            }
        }

        /// <summary>
        /// Enables showing a sample ID over the identifier in a well
        /// </summary>
        [DefaultValue ( false )]
        public bool ShowSampleID
        {
            get { return _showSID; }
            set { _showSID = value; }
        }

        /// <summary>
        /// Enables showing the well identifier in a well
        /// </summary>
        [DefaultValue ( true )]
        public bool ShowWellIdentifier
        {
            get { return _showWI; }
            set { _showWI = value; }
        }

        /// <summary>
        /// LayoutView_PaintHeader empties this array whenever a header is painted while ShowData is
        /// not RawWelldata, so set it after switching to RawWelldata.
        /// </summary>
        public string[] WellColumHeaderText
        {
            get { return _wellColumHeader; }
            set { _wellColumHeader = value; }
        }

        /// <summary>
        /// Null is ignored; otherwise limits are cached exactly as for PlateData.
        /// </summary>
        public WellData WellData
        {
            get { return _wellData; }
            set
            {
                if ( value != null ) {
                    _wellData = value;

                    _minValue = _wellData.MinimumValue;
                    _maxValue = _wellData.MaximumValue;
                }
            }
        }

        /// <summary>
        /// Null is ignored so the map is never null; GetText also copes with null entries inside
        /// it.
        /// </summary>
        public WellIdentifierMap WellMap
        {
            get { return _wellmap; }
            set
            {
                if ( value == null )
                    return;
                _wellmap = value;
            }
        }

        [DefaultValue ( true )]
        public bool AllowHeaderTextShortening
        {
            get { return _headerShortening; }
            set { _headerShortening = value; }
        }

        /// <summary>
        /// Gets or sets the value indicating which data of the well identifier should be shown,
        /// Note that if set to a value of a type of data that has not been set, the rendering of data
        /// will return without showing any data.
        /// </summary>
        [DefaultValue ( DisplayData.None )]
        public DisplayData ShowData
        {
            // The order matters: the new mode is stored first so that SetHeightAndWidth measures
            // the new texts (possibly raising CellResized), then Refresh repaints at once, and the
            // elapsed time is written to trace output.
            get { return _showdata; }
            set
            {
                DateTime start = DateTime.Now;
                _showdata = value;
                SetHeightAndWidth ( );
                this.Refresh ( );
                TimeSpan ts = DateTime.Now.Subtract ( start );

                System.Diagnostics.Trace.WriteLine ( "Displaying data: Time: " +
                                                     string.Format ( "{0} ms", ts.TotalMilliseconds.ToString ( "0" ) ) );

            }
        }

        /// <summary>
        /// All work is in EnableRejectionHlp, which wires or unwires the MouseDown handler and
        /// switches MultiSelect.
        /// </summary>
        [DefaultValue ( false )]
        public bool EnableRejection
        {
            get { return _reject; }
            set
            {
                EnableRejectionHlp ( value );
            }
        }

        [DefaultValue ( false )]
        public bool ShowBlankInfo
        {
            get { return _blankInfo; }
            set { _blankInfo = value; }
        }

        /// <summary>
        /// Takes y before x; negative values become 0, so ShowWellData(-1, 2) gives X = 2, Y = 0.
        /// GetPlateData reads get(Y, X), and nothing is repainted here.
        /// </summary>
        public void ShowWellData ( int y, int x )
        {
            this._welldataX = (x<0 ? 0: x);
            this._welldataY = (y < 0 ? 0 : y);
        }

        /// <summary>
        /// Makes GetPlateData also show the value in the next sub-array column after _welldataX,
        /// when that column exists.
        /// </summary>
        public bool ShowMinMaxAvg
        {
            get { return _showMinMaxAvg; }
            set { _showMinMaxAvg = value; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Disposing the container also disposes the tooltip and both context menus, which were
        /// created with it.
        /// </summary>
        protected override void Dispose ( bool disposing )
        {
            if ( disposing && components != null ) {
                components.Dispose ( );
            }
            base.Dispose ( disposing );

        }

        /// <summary>
        /// Creates the tooltip and both context menus and wires the click, MouseMove and
        /// PaintHeader handlers. MouseDown is not wired here but only through EnableRejection, so
        /// the reject and graph menus need rejection enabled.
        /// </summary>
        private void InitializeComponent ( )
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LayoutViewBase));
            this.ttip = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuReject = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuGraph = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menu2DGraph = new System.Windows.Forms.ToolStripMenuItem();
            this.menu3DGraph = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuReject.SuspendLayout();
            this.contextMenuGraph.SuspendLayout();
            this.SuspendLayout();
            // 
            // ttip
            // 
            this.ttip.InitialDelay = 1;
            // 
            // contextMenuReject
            // 
            this.contextMenuReject.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem});
            this.contextMenuReject.Name = "contextMenuReject";
            this.contextMenuReject.Size = new System.Drawing.Size(137, 26);
            // 
            // menuItem
            // 
            this.menuItem.MergeIndex = 0;
            this.menuItem.Name = "menuItem";
            this.menuItem.Size = new System.Drawing.Size(136, 22);
            // Initial text comes from the resource reader, while MouseDown later sets the text
            // through PropertieClass, and menuItemReject_Click compares it against that
            // PropertieClass text to decide between reject and unreject.
            this.menuItem.Text = Nordanix.ResourceReader.Resources.Text.GetText("RejectWell");
            this.menuItem.Click += new System.EventHandler(this.menuItemReject_Click);
            // 
            // contextMenuGraph
            // 
            this.contextMenuGraph.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menu2DGraph,
            this.menu3DGraph});
            this.contextMenuGraph.Name = "contextMenuGraph";
            this.contextMenuGraph.Size = new System.Drawing.Size(160, 70);
            // 
            // menu2DGraph
            // 
            this.menu2DGraph.Name = "menu2DGraph";
            this.menu2DGraph.Size = new System.Drawing.Size(159, 22);
            this.menu2DGraph.Text = Nordanix.ResourceReader.Resources.Text.GetText("LayoutViewBase_Show_2D_Graph");
            this.menu2DGraph.Click += new System.EventHandler(this.menu2DGraph_Click);
            // 
            // menu3DGraph
            // 
            this.menu3DGraph.Name = "menu3DGraph";
            this.menu3DGraph.Size = new System.Drawing.Size(159, 22);
            this.menu3DGraph.Text = Nordanix.ResourceReader.Resources.Text.GetText("LayoutViewBase_Show_3D_Graph");
            this.menu3DGraph.Click += new System.EventHandler(this.menu3DGraph_Click);
            // 
            // LayoutViewBase
            // 
            this.Name = "LayoutViewBase";
            this.Size = new System.Drawing.Size(383, 263);
            // Tooltips follow the pointer and headers get custom text for every instance,
            // independent of rejection mode.
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.LayoutViewBase_MouseMove);
            this.PaintHeader += new Nordanix.Controls.PaintHeaderEventHandler(this.LayoutView_PaintHeader);
            this.contextMenuReject.ResumeLayout(false);
            this.contextMenuGraph.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Called when the control is resized
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnResize ( EventArgs e )
        {

            // Only forwards to the base; cell size is driven by text measurement, not by the
            // control size.
            base.OnResize ( e );
        }

        /// <summary>
        /// Gathers every text line of every mapped well (cut to MAXTEXTLENGTH, with shortened
        /// numbers), sorts them with StringLengthComparer and measures the first one in the menu
        /// font. Its height becomes MinCellHeight and its width plus 3 becomes MinCellWidth; both
        /// go through the clamping setters and can raise CellResized.
        /// </summary>
        private void SetHeightAndWidth ( )
        {
            SizeF size = new SizeF ( 1f, 1f );
            using ( Graphics g = this.CreateGraphics ( ) ) {

                bool e;

                ArrayList ss = new ArrayList ( );
                // The "x" entry keeps the list non-empty, so ss[0] exists even when the map holds
                // no identifiers.
                ss.Add ( "x" );

                foreach ( WellIdentifier wi in _wellmap ) {
                    ss.AddRange ( GetText ( wi, true, out e, false ) );
                }

                ss.Sort ( new StringLengthComparer ( ) );

                // Uses the menu font because OnPaintWell draws cell text in the same font.
                size = g.MeasureString ( ss[0].ToString ( ), SystemInformation.MenuFont );

                this.MinCellHeight = (int)size.Height;

                this.MinCellWidth = (int)size.Width + 3;
            }
        }

        /// <summary>
        /// Gets the minimum and maximum values for plate results
        /// </summary>
        /// <param name="arl">The returned values</param>
        private void GetPlateDataMinMax ( List<double> arl ) {
            if ( _plateData != null ) {

            arl.Add ( _plateData.MinimumValue );
            arl.Add ( _plateData.MaximumValue );

            }
        }

        /// <summary>
        /// Gets the ResultData representing a single well
        /// </summary>
        /// <param name="wi">The WellIdentifier for which the data should be returned</param>
        /// <param name="arl">A list to which results will be added in string format</param>
        /// <param name="tooltip">Indicates if the data is for tooltips or not; for tooltips, number values are not shortened</param>
        /// <returns>True if errors or out of range, false otherwise</returns>
        private bool GetPlateData ( WellIdentifier wi, List<string> arl, bool tooltip ) {
            bool error = false;

            if (_plateData != null){
 
            if ( double.IsNaN ( _plateData.WellArray[wi.Row - 1, wi.Column - 1].get ( _welldataY, _welldataX ) ) ) {
                arl.Add ( Apex.Extensibility.Data.ResultData.NoValueText );
            } else {
                arl.Add ( Nordanix.Utilities.NaturalNumberFormatter.ToViewString ( _plateData.WellArray[wi.Row - 1, wi.Column - 1].get ( _welldataY, _welldataX ), !tooltip && _shortString ) );
            }

            if ( _plateData.WellArray[wi.Row - 1, wi.Column - 1].getStatus ( _welldataY, _welldataX ) != WellStatus.OK &&
                _plateData.WellArray[wi.Row - 1, wi.Column - 1].getStatus ( _welldataY, _welldataX ) != WellStatus.Unused ) {
                error = true;
            }

            // The next column is shown only when it exists: with 3 sub-array columns, X = 0 or 1
            // adds it, while X = 2 skips it.
            if ( _showMinMaxAvg && _plateData.WellArray[wi.Row - 1, wi.Column - 1].Columns > _welldataX + 1 ) {

                if ( double.IsNaN ( _plateData.WellArray[wi.Row - 1, wi.Column - 1].get ( _welldataY, _welldataX + 1 ) ) ) {
                    arl.Add ( Apex.Extensibility.Data.ResultData.NoValueText );
                } else {
                    arl.Add ( Nordanix.Utilities.NaturalNumberFormatter.ToViewString ( _plateData.WellArray[wi.Row - 1, wi.Column - 1].get ( _welldataY, _welldataX + 1 ), !tooltip && _shortString ) );
                }

                if ( _plateData.WellArray[wi.Row - 1, wi.Column - 1].getStatus ( _welldataY, _welldataX+1 ) != WellStatus.OK &&
                    _plateData.WellArray[wi.Row - 1, wi.Column - 1].getStatus ( _welldataY, _welldataX + 1 ) != WellStatus.Unused ) {
                    error = true;
                }
            }

            // Only the status of the first value is appended, even when the neighbouring column
            // was added.
            if ( _showState ) {
                arl.Add ( _plateData.WellArray[wi.Row - 1, wi.Column - 1].getStatus ( _welldataY, _welldataX ).ToString ( ) );
            }

            }//_plateData!=null
            return error;
        }

        /// <summary>
        /// Gets the minimum and maximum values for well results
        /// </summary>
        /// <param name="arl">The returned values</param>
        private void GetWellDataMinMax ( List<double> arl ) {
            if ( _wellData != null ) {
                arl.Add ( _wellData.MinimumValue );
                arl.Add ( _wellData.MaximumValue );
            }
        }

        /// <summary>
        /// Gets the ResultData representing a single well
        /// </summary>
        /// <param name="wi">The WellIdentifier for which the data should be returned</param>
        /// <param name="arl">A list to which results will be added in string format</param>
        /// <param name="tooltip">Indicates if the data is for tooltips or not; for tooltips, number values are not shortened</param>
        /// <returns>True if errors or out of range, false otherwise</returns>
        private bool GetWellData ( WellIdentifier wi, List<string> arl, bool tooltip ) {
            bool error = false;
            if ( _wellData != null ) {
                if ( double.IsNaN ( _wellData.get ( wi.Row - 1, wi.Column - 1 ) ) ) {
                    arl.Add ( Apex.Extensibility.Data.ResultData.NoValueText );
                } else {
                    arl.Add ( Nordanix.Utilities.NaturalNumberFormatter.ToViewString ( _wellData.get ( wi.Row - 1, wi.Column - 1 ), !tooltip && _shortString ) );
                }

                if ( _wellData.getStatus ( wi.Row - 1, wi.Column - 1 ) != WellStatus.OK &&
                    _wellData.getStatus ( wi.Row - 1, wi.Column - 1 ) != WellStatus.Unused ) {
                    error = true;
                }
                if ( _showState ) {
                    arl.Add ( _wellData.getStatus ( wi.Row - 1, wi.Column - 1 ).ToString ( ) );
                }

            }
            return error;
        }

        /// <summary>
        /// Returns the result data of the first result layer which has data in a list of double values
        /// </summary> 
        /// <param name="arl">A list, in which the min and max values are added</param>
        private void GetLayerDataMinMax(List<double> arl){
            if (_resLayer != null){
                for(int i = 0; i < _resLayer.Length; i++)
                {
                    if (_resLayer[i] != null)
                    {
                        if (!double.IsNaN(_resLayer[i].MaximumValue) && _resLayer[i].MaximumValue!=0d)
                        {
                            arl.Add(_resLayer[i].MinimumValue);
                            arl.Add(_resLayer[i].MaximumValue);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the ResultData representing a single well
        /// </summary>
        /// <param name="wi">The WellIdentifier for which the data should be returned</param>
        /// <param name="arl">A list to which results will be added in string format</param>
        /// <param name="tooltip">Indicates if the data is for tooltips or not; for tooltips, the text of the result is shown</param>
        /// <returns>True if errors or out of range, false otherwise</returns>
        private bool GetLayerData ( WellIdentifier wi, List<string> arl, bool tooltip ) {
            bool error = false;
            if ( _resLayer != null ) {
                for ( int i = 0; i < _resLayer.Length; i++ ) {
                    if ( _resLayer[i] != null ) {
                        if ( tooltip ) {
                            arl.Add ( _resLayer[i][wi.Row, wi.Column].Text );
                        } else {
                            arl.Add ( _resLayer[i][wi.Row, wi.Column].IsValue ?
                                Nordanix.Utilities.NaturalNumberFormatter.ToViewString ( _resLayer[i][wi.Row, wi.Column].Value, _shortString )
                                : _resLayer[i][wi.Row, wi.Column].Text );
                        }
                        if ( _resLayer[i].ViewStatus == StatusView.Statuses ) {
                            if ( _resLayer[i][wi.Row, wi.Column].Status != AnalysisStatus.Evaluated &&
                                _resLayer[i][wi.Row, wi.Column].Status != AnalysisStatus.Unevaluated ) {
                                error = true;
                            }
                            if ( _showState ) {
                                arl.Add ( _resLayer[i][wi.Row, wi.Column].Status.ToString ( ) );
                            }
                        }
                    }
                }

            }
            return error;
        }

        /// <summary>
        /// Limits the size of all results in the list to a maximum length;
        /// Omissions are indicated by a "..." at the end of the string
        /// </summary>
        /// <param name="arl">The resuts to, maybe, be truncated</param>
        private void LimitSize ( List<string> arl ) {
            for ( int i = 0; i < arl.Count; i++ ) {
                if ( arl[i].Length > MAXTEXTLENGTH ) {
                    arl[i] = arl[i].Remove ( MAXTEXTLENGTH, arl[i].Length - MAXTEXTLENGTH ) + "...";
                }
            }
        }

        /// <summary>
        /// Formats the content of the tooltip string
        /// </summary>
        /// <param name="arl">The tooltip strings, added in one multiline string</param>
        private List<string> FormatToolTip ( List<string> arl ) {
            float minlen = 0;
            List<string> ret = new List<string> ( );
            Graphics g = this.CreateGraphics ( );
            for ( int i = 0; i < arl.Count; i++ ) {
                if ( arl[i].Contains ( "MeanData_" ) ) {
                    arl[i] = arl[i].Replace ( "MeanData_", "" );
                }
                if ( arl[i].Contains ( "MeanCVData_" ) ) {
                    arl[i] = arl[i].Replace ( "MeanCVData_", "" );
                }
                if ( arl[i].Contains ( "MeanSDData_" ) ) {
                    arl[i] = arl[i].Replace ( "MeanSDData_", "" );
                }
            }
            foreach ( string s in arl ) {
                string[] ss = s.Split ( new char[] { ':' } );
                // The widest label is measured with a trailing "." so that the padding loop below,
                // which measures the same way, has a fixed target width.
                if ( minlen < g.MeasureString ( ss[0] + ".", this.Font ).Width ) {

                    minlen = g.MeasureString ( ss[0] + ".", this.Font ).Width;
                }
            }

            foreach ( string s in arl ) {
                string[] ss = s.Split ( new char[] { ':' } );
                if ( String.IsNullOrEmpty ( ss[0] ) ) {
                    ss[0] = ".";
                }
                // The loop stops only once the width is strictly greater, so even the widest label
                // gets at least one space.
                while ( g.MeasureString ( ss[0] + ".", this.Font ).Width <= minlen ) {
                    ss[0] += " ";
                }
                if ( ss.Length < 2 ) {
                    ret.Add ( ss[0] );
                } else {
                    ret.Add ( ss[0] + "\t: " + ss[1] );
                }
            }
            return ret;
        }

        /// <summary>
        /// Gets the minimum and maximum values of the data that is to be displayed
        /// </summary>
        /// <returns>A list of two double values, containing the minimum and maximum value respectively</returns>
        private List<double> GetMinMaxValues ( ) {
            List<double> arl = new List<double> ( );
            if ( _showdata == DisplayData.RawPlatedata ) {
                GetPlateDataMinMax ( arl );
            } else if ( _showdata == DisplayData.RawWelldata ) {
                GetWellDataMinMax ( arl );
            } else if ( _showdata == DisplayData.ResultPlatedata ) {
                GetLayerDataMinMax ( arl );
            }
            if ( _useZero ) {
                arl[0] = 0;
            }
            return arl;
        }

        /// <summary>
        /// Get the text of every WellIdentifier
        /// </summary>
        /// <param name="wi">The WellIdentifier of which to get the information</param>
        /// <param name="limitSize">Indicates if the lenght of the text should be limited</param>
        /// <param name="error">This methods decides if the data is considered to have an error state or not</param>
        /// <param name="tooltip">Indicates if the data is for tooltips or not; for tooltips, number values are not shortened</param>
        /// <returns>A list of strings containing the information data</returns>
        private List<string> GetText ( WellIdentifier wi, bool limitSize, out bool error, bool tooltip ) {
            List<string> arl = new List<string> ( );
            error = false;
            if ( wi != null ) {
                if ( wi.Category != IdentifierCategories.DilutionBlank || _blankInfo ) {

                    if ( _showdata == DisplayData.Dilution ) {
                        arl.Add ( wi.ToDilutionString ( ) );
                    } else if ( _showdata == DisplayData.RawPlatedata ) {
                        error = GetPlateData ( wi, arl, tooltip );
                    } else if ( _showdata == DisplayData.RawWelldata ) {
                        error = GetWellData ( wi, arl, tooltip );
                    } else if ( _showdata == DisplayData.ResultPlatedata ) {
                        error = GetLayerData ( wi, arl, tooltip );
                    }
                }
                if ( _showWI ) {
                    arl.Insert ( 0, wi.ToString() );
                }
                if ( _showSID ) {
                    arl.Insert ( 0, wi.SID );
                }
            }

            // Truncation runs last, so the ID and identifier lines are cut as well.
            if ( arl.Count > 0 & limitSize ) {
                LimitSize ( arl );
            }
            return arl;
        }

        /// <summary>
        /// Rotates the map by 180 degrees: in an 8-by-12 map, new [1,1] takes old [8,12], and new
        /// [8,12] takes old [1,1].
        /// </summary>
        private void WellMapInverse ( ) {
            WellIdentifierMap temp = new WellIdentifierMap ( Rows, Columns );
            for ( int c = 0; c < Columns; c++ ) {
                for ( int r = 0; r < Rows; r++ ) {
                    temp[r + 1, c + 1] = _wellmap[( Rows - r ), ( Columns - c )];
                }
            }
            _wellmap = temp;
        }

        /// <summary>
        /// Swaps Rows and Columns on the base control, then does a clockwise quarter turn:
        /// temp[c+1, rows-r] = old[r+1, c+1]. For an 8-by-12 map, old [1,1] lands at new [1,8] and
        /// old [1,12] at new [12,8].
        /// </summary>
        private void WellMapTurn ( ) {
            int rows = Rows;
            int cols = Columns;
            Rows = cols;
            Columns = rows;

            WellIdentifierMap temp = new WellIdentifierMap ( Rows, Columns );

            for ( int c = 0; c < cols; c++ ) {
                for ( int r = 0; r < rows; r++ ) {

                    temp[( c + 1 ), ( rows - r )] = _wellmap[( r + 1 ), ( c + 1 )];
                }
            }
            _wellmap = temp;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Opposites on the same axis need only the 180-degree inverse. Otherwise one quarter turn
        /// is made, which follows the cycle Landscape, Portrait, OppositeLandscape,
        /// OppositePortrait. If the target is not that next step, an extra inverse is applied:
        /// Landscape to OppositePortrait turns to Portrait, then inverts to OppositePortrait.
        /// </summary>
        [Browsable ( true )]
        public PlateOrientation Orientation
        {
            get { return _plateOrientation; }
            set
            {
                if ( value == Orientation )
                    return;
                if ( ( Orientation == PlateOrientation.Landscape && value == PlateOrientation.OppositeLandscape ) ||
                    ( Orientation == PlateOrientation.OppositeLandscape && value == PlateOrientation.Landscape ) ||
                    ( Orientation == PlateOrientation.Portrait && value == PlateOrientation.OppositePortrait ) ||
                    ( Orientation == PlateOrientation.OppositePortrait && value == PlateOrientation.Portrait ) ) {
                    WellMapInverse ( );
                } else {
                    WellMapTurn ( );
                    PlateOrientation temp = _plateOrientation;
                    if ( Orientation == PlateOrientation.Landscape ) {
                        temp = PlateOrientation.Portrait;
                    } else if ( Orientation == PlateOrientation.Portrait ) {
                        temp = PlateOrientation.OppositeLandscape;
                    } else if ( Orientation == PlateOrientation.OppositeLandscape ) {
                        temp = PlateOrientation.OppositePortrait;
                    } else if ( Orientation == PlateOrientation.OppositePortrait ) {
                        temp = PlateOrientation.Landscape;
                    }
                    if ( temp != value ) {
                        WellMapInverse ( );
                    }
                }
                _plateOrientation = value;
                this.Invalidate ( );
            }
        }

        /// <summary>
        /// Returns true for the 1-based cell that holds A1 in each orientation, matching where
        /// WellMapTurn and WellMapInverse move old [1,1]: top-left for Landscape, top-right for
        /// Portrait, bottom-right for OppositeLandscape, and bottom-left for OppositePortrait.
        /// </summary>
        private bool WellIsA1 ( int row, int column ) {
            if ( _plateOrientation == PlateOrientation.Landscape &&
                row == 1 && column == 1 ) {
                return true;
            }
            if ( _plateOrientation == PlateOrientation.OppositeLandscape &&
                row == Rows && column == Columns ) {
                return true;
            }
            if ( _plateOrientation == PlateOrientation.Portrait &&
                row == 1 && column == Columns ) {
                return true;
            }
            if ( _plateOrientation == PlateOrientation.OppositePortrait &&
                row == Rows && column == 1 ) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exports the grid as rows of cells. Each plate row reserves six output lines, and line i
        /// holds the i-th text line of every well in that row, with "" for missing lines, so a well
        /// with more than six lines loses the rest. Lines that end up fully empty are dropped,
        /// column-label rows are added above and below, and each row label is repeated at the right
        /// end.
        /// </summary>
        public List<List<object>> GetMatrixDataList ( ) {
            int col = 0, row = 0;
            List<List<object>> matrixData = new List<List<object>> ( );
            int headerHight=-6;
            int headerwidth=6;

            for ( row = 1; row <= Rows; row++ ) {

                headerHight += headerwidth;
                for ( int h = 0; h < headerwidth; h++ ) {
                    matrixData.Add ( new List<object> ( ) );
                }
                for ( col = 1; col <= Columns; col++ ) {
                    if ( _wellmap[row, col] != null ) {
                        WellIdentifier wi = _wellmap[row, col];
                        bool error = false;
                        var list = GetText ( wi, false, out error, false );

                        for ( int i = 0; i < headerwidth; i++ ) {

                            
                            if ( i < list.Count ) {
                                // The row label (row 1 gives 'A' via 64 + row) goes in only when
                                // the first well to reach this line has text for it; if that well
                                // adds "" first, the label cell stays empty.
                                if ( matrixData[headerHight + i].Count == 0 ) {
                                    if ( HeaderLabelType == PlateLabel.Alpha ) {
                                        matrixData[headerHight + i].Add ( String.Format ( "{0}", (char)( 64 + row ) ) );
                                    } else {
                                        matrixData[headerHight + i].Add ( row.ToString ( ) );
                                    }
                                }

                                matrixData[headerHight + i].Add ( list[i].ToString ( ) );
                            } else
                            {

                            if ( matrixData[headerHight + i].Count == 0 ) {
                                matrixData[headerHight + i].Add ( "" );
                            }
                                matrixData[headerHight + i].Add ( "" );
                            }
                        }
                    } else {
                        for ( int i = 0; i < headerwidth; i++ ) {
                            if ( matrixData[headerHight + i].Count == 0 ) {
                                matrixData[headerHight + i].Add ( "" );
                            }
                            matrixData[headerHight + i].Add ( "" );
                        }
                    }
                }
            }
            // Walks backwards so that removing an entry does not shift entries not yet checked.
            for ( int i = matrixData.Count; i > 0; i-- ) {
                if ( IsEmpty ( matrixData[i - 1] ) ) {
                    matrixData.RemoveAt ( i - 1 );
                }
            }
            matrixData.Insert ( 0, new List<object> ( ) );
            matrixData.Add ( new List<object> ( ) );
            for ( col = 1; col <= Columns; col++ ) {
                if ( col == 1 ) {
                    matrixData[0].Add ( "" );
                    matrixData[matrixData.Count - 1].Add ( "" );
                }
                // Custom headers are used only when there is exactly one per column; otherwise the
                // columns are numbered from 1.
                if ( _wellColumHeader != null && _wellColumHeader.Length == Columns ) {
                    matrixData[0].Add ( _wellColumHeader[col - 1] );
                    matrixData[matrixData.Count - 1].Add ( _wellColumHeader[col - 1] );
                } else {
                    matrixData[0].Add ( col.ToString ( ) );
                    matrixData[matrixData.Count - 1].Add ( col.ToString ( ) );
                }
            }

            // Skips the first and last label rows, which already hold a label at both ends.
            for ( int i = 1; i < matrixData.Count - 1; i++ ) {
                matrixData[i].Add ( matrixData[i][0] );
            }
            return matrixData;
        }

        /// <summary>
        /// Like GetMatrixDataList, but adds cells only for lines a well actually has, so entries
        /// are packed to the left. A cell's position matches its plate column only when every well
        /// in the row has that line. Cells left unfilled in the final Count by (Columns + 2) array
        /// stay null.
        /// </summary>
        public string[,] GetMatrixData ( ) {
            int col = 0, row = 0;
            List<List<string>> matrixData = new List<List<string>> ( );
            int headerHight = -6;
            int headerwidth = 6;

            for ( row = 1; row <= Rows; row++ ) {

                headerHight += headerwidth;
                for ( int h = 0; h < headerwidth; h++ ) {
                    matrixData.Add ( new List<string> ( ) );
                }
                for ( col = 1; col <= Columns; col++ ) {
                    if ( _wellmap[row, col] != null ) {
                        WellIdentifier wi = _wellmap[row, col];
                        bool error = false;
                        var list = GetText ( wi, false, out error, false );

                        for ( int i = 0; i < list.Count; i++ ) {


                                if ( matrixData[headerHight + i].Count == 0 ) {
                                    if ( HeaderLabelType == PlateLabel.Alpha ) {
                                        matrixData[headerHight + i].Add ( String.Format ( "{0}", (char)( 64 + row ) ) );
                                    } else {
                                        matrixData[headerHight + i].Add ( row.ToString ( ) );
                                    }
                                }

                                matrixData[headerHight + i].Add ( list[i].ToString ( ) );
                        }
                    } 
                }
            }
            // Only lines with no cells at all are removed here, since no "" placeholders were
            // added.
            for ( int i = matrixData.Count; i > 0; i-- ) {
                if ( matrixData[i - 1].Count==0) {
                    matrixData.RemoveAt ( i - 1 );
                }
            }
            matrixData.Insert ( 0, new List<string> ( ) );
            matrixData.Add ( new List<string> ( ) );
            for ( col = 1; col <= Columns; col++ ) {
                if ( col == 1 ) {
                    matrixData[0].Add ( "" );
                    matrixData[matrixData.Count - 1].Add ( "" );
                }
                if ( _wellColumHeader != null && _wellColumHeader.Length == Columns ) {
                    matrixData[0].Add ( _wellColumHeader[col - 1] );
                    matrixData[matrixData.Count - 1].Add ( _wellColumHeader[col - 1] );
                } else {
                    matrixData[0].Add ( col.ToString ( ) );
                    matrixData[matrixData.Count - 1].Add ( col.ToString ( ) );
                }
            }

            for ( int i = 1; i < matrixData.Count - 1; i++ ) {
                matrixData[i].Add ( matrixData[i][0] );
            }


            string[,] ret = new string[matrixData.Count, (Columns + 2)];
            for ( int i = 0; i < matrixData.Count; i++ ) {

                for( int j = 0; j < matrixData[i].Count; j++ ){

                    ret[i, j] = matrixData[i][j];

                }
            }

            return ret;
        }

        /// <summary>
        /// True for an empty list or one whose cells all print as empty strings.
        /// </summary>
        private bool IsEmpty ( List<object> list ) {
            foreach ( object o in list ) {
                if ( !String.IsNullOrEmpty ( o.ToString ( ) ) ) {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Inherited Methods

        /// <summary>
        /// Mapped wells are drawn here in full with DefaultDrawing off, while unmapped wells keep
        /// base drawing, apart from the selection colour.
        /// </summary>
        protected override void OnPaintWell ( PaintWellEventArgs e )
        {
            //Design mode support
            if ( this.DesignMode ) {
                base.OnPaintWell ( e );
                return;
            }
            // While MultiSelect is off (as in rejection mode), a multi-well selection is cut back
            // to its first well before painting; the rectangle takes the column as x and the row
            // as y.
            if ( this.Selection.Count > 1 && !MultiSelect ) {
                PlateCoordinate firstSelectedWell = this.Selection.SelectedWells[0];
                Selection.Clear ();
                this.Selection.Select ( new Rectangle ( firstSelectedWell.Column, firstSelectedWell.Row, 0, 0 ), true );

            }

            bool repaint = false;
            bool error = false;
            if ( _wellmap[e.Row + 1, e.Column + 1] != null ) {
                e.DefaultDrawing = false;
                var wi = _wellmap[e.Row + 1, e.Column + 1];
                _color = wi.Color;
                Rectangle rect = e.WellRectangle;

                // Filled before the rectangle is shrunk by 1 below, so the red shows only as a
                // border around the well.
                if ( _markA1 && WellIsA1 ( e.Row + 1, e.Column + 1 ) ) {
                    e.Graphics.FillRectangle ( new SolidBrush ( Color.Red ), rect );
                }

                rect.Inflate ( -1, -1 );

                e.WellBrush = new SolidBrush ( _color );

                if ( e.Selected ) {
                    e.WellBrush = SystemBrushes.Highlight;
                }

                // Full-length strings are used for the colour decision, because cut values ending
                // in "..." would not parse as numbers in GetColor.
                var text = GetText ( wi, false, out error, true );

                // The hatch marks an error; PaintWellBackground keeps it by hatching over the
                // value-scaled colour.
                if ( error ) {
                    e.WellBrush = new HatchBrush ( HatchStyle.LightDownwardDiagonal, Color.Red, wi.Color );
                }
                //Determine background behaviour
                PaintWellBackground ( text, e, rect );
                //paint well content
                text = GetText ( wi, true, out error, false );

                if ( _wellmap[e.Row + 1, e.Column + 1].Status == AnalysisStatus.Rejected ) {
                    if ( img != null ) {
                        e.Graphics.DrawIcon (
                          img, new Rectangle ( 
                            rect.X + ( rect.Width / 6 ), rect.Y + ( rect.Height / 6 ), rect.Width / 8 * 6, rect.Height / 8 * 6 ) );

                    } else {
                        // Dark red is chosen when the pen left from the previous drawing has the
                        // well's colour, otherwise red, both 3 pixels wide.
                        if ( _rejectedPen.Color.Equals ( _color ) ) {
                            _rejectedPen = new Pen ( Color.DarkRed, 3F );
                        } else {
                            _rejectedPen = new Pen ( Color.Red, 3F );
                        }
                        // The cross is drawn in the centred square whose side is the shorter edge;
                        // for a 60-by-40 rect the lines run from left+10 to right-10.
                        if ( rect.Width > rect.Height ) {
                            e.Graphics.DrawLine ( _rejectedPen, rect.Left + rect.Width / 2 - rect.Height / 2, rect.Top, rect.Right - rect.Width / 2 + rect.Height / 2, rect.Bottom );
                            e.Graphics.DrawLine ( _rejectedPen, rect.Left + rect.Width / 2 - rect.Height / 2, rect.Bottom, rect.Right - rect.Width / 2 + rect.Height / 2, rect.Top );
                        } else {
                            e.Graphics.DrawLine ( _rejectedPen, rect.Left, rect.Top + rect.Height / 2 - rect.Width / 2, rect.Right, rect.Bottom - rect.Height / 2 + rect.Width / 2 );
                            e.Graphics.DrawLine ( _rejectedPen, rect.Left, rect.Bottom - rect.Height / 2 + rect.Width / 2, rect.Right, rect.Top + rect.Height / 2 - rect.Width / 2 );
                        }
                    }

                }

                int i = 0;

                // paint content
                foreach ( string s in text ) {
                    _sz = e.Graphics.MeasureString ( s, SystemInformation.MenuFont );

                    // Line height is cut by 4 to pack the lines tighter; the block of text.Count
                    // lines is centred vertically, and each line is centred horizontally.
                    _sz.Height -= 4;
                    e.Graphics.DrawString ( s, SystemInformation.MenuFont, Brushes.Black, rect.Left + rect.Width / 2 - ( _sz.Width ) / 2, rect.Top + ( rect.Height - _sz.Height * text.Count ) / 2 + _sz.Height * i++ );
                }
            } else if ( e.Selected ) {
                e.WellBrush = new SolidBrush ( _selectionColor );
            }
            base.OnPaintWell ( e );

            if ( repaint ) {
                this.Invalidate ( );
            }
        }

        #region Paint Background

        /// <summary>
        /// GetColor turns a clone of the well brush into a value-scaled brush and a 0-to-1 scale.
        /// Mode-specific underlays (edge, background, bar) are drawn before the main fill and
        /// overlays (ellipse level, pie, fill bars) after it. The brush used is always a clone or a
        /// new object, so disposing it at the end never disposes e.WellBrush or a system brush.
        /// </summary>
        private void PaintWellBackground ( List<string> lst, PaintWellEventArgs e, Rectangle rect )
        {
            double scale = 0;

            Brush brush = GetColor ( (Brush)(e.WellBrush.Clone ( )), lst, _wellmap[e.Row + 1, e.Column + 1], out scale );
            // DrawEdge takes rect, scale and brush by ref, so it shrinks the rectangle for
            // rectangular wells and can replace the brush used below.
            if ( _scale == ScaleType.Edge || _scale == ScaleType.EdgeAlpha ) {
                DrawEdge ( e, ref rect, ref scale, ref brush );
            }
            if ( _scale == ScaleType.Background || _scale == ScaleType.BackgroundAlpha ) {

                // DrawBackground multiplies scale by 400 through ref; no later step in this method
                // reads scale for the Background modes.
                DrawBackground ( e, ref rect, ref scale );
            }
            if ( _scale == ScaleType.AlphaColor && this.WellShape == WellShape.Rectangle ) {
                rect = DrawAlphaColor ( e, rect, scale );

            }
            // Modes without "Alpha" in their names fill with the plain well brush, so the value
            // only shows through the overlays.
            if ( !_scale.ToString ( ).Contains ( "Alpha" ) || _scale == ScaleType.Normal ) {
                brush = (Brush)e.WellBrush.Clone ( );
            }
            if ( e.WellBrush is HatchBrush && brush is SolidBrush ) {
                Color color = Color.Red;
                // Semi-transparent red (alpha 100) keeps the value-scaled colour visible under the
                // error hatch.
                color = Color.FromArgb ( 100, 255, 0, 0 );
                brush = new HatchBrush ( HatchStyle.LightDownwardDiagonal, color, ( (SolidBrush)brush ).Color );
            }
            if ( e.Selected ) {
                brush = (Brush)SystemBrushes.Highlight.Clone ( );
            }

            if ( this.WellShape == WellShape.Rectangle ) {
                e.Graphics.FillRectangle ( brush, rect );
            } else {

                e.Graphics.FillEllipse ( brush, rect );
            }
            // Drawn after the main fill so the level shape sits on top of the translucent fill.
            if ( _scale == ScaleType.AlphaColor ) {
                rect = DrawAlpha_Ellipse ( e, rect, scale );
            }
            if ( _scale == ScaleType.PieAlpha ) {
                rect = DrawPie ( e, rect, scale );
            }
            if ( _scale.ToString ( ).StartsWith ( "Fill" ) ) {
                rect=DrawFillMode ( e, rect, scale );
            }

            brush.Dispose ( );

        }


        /// <summary>
        /// Vertical modes grow a bar up from the bottom with height rect.Height * scale, while
        /// TopBar and HorizontalBar modes grow it from the left with width rect.Width * scale. For
        /// example height 40 and scale 0.25 give Ps = 10, so the bar starts at top+30 and is 11
        /// pixels high. The gradient spans the whole well, so the bar's colour depends on position
        /// rather than value, and the input rect is returned unchanged.
        /// </summary>
        private Rectangle DrawFillMode ( PaintWellEventArgs e, Rectangle rect, double scale ) {
            Brush b = new LinearGradientBrush ( rect, Color.Red, Color.LightBlue, LinearGradientMode.Vertical );
            double Ps = rect.Height * scale;
            if ( _scale == ScaleType.FillTopBar || _scale == ScaleType.FillTopBarAlpha || _scale == ScaleType.FillHorizontalBar || _scale == ScaleType.FillHorizontalBarAlpha ) {
                Ps = rect.Width * scale;
                b = new LinearGradientBrush ( rect, Color.LightBlue, Color.Red, LinearGradientMode.Horizontal );

            }
            Rectangle r = rect;
            if ( _scale == ScaleType.Fill || _scale == ScaleType.FillAlpha ) {
                r = new Rectangle ( rect.X, (int)( rect.Y + ( rect.Height - Ps ) ), rect.Width, (int)Ps + 1 );
            } else if ( _scale == ScaleType.FillMiddleBar || _scale == ScaleType.FillMiddleBarAlpha ) {
                r = new Rectangle ( rect.X + rect.Width / 2 - 3, (int)( rect.Y + ( rect.Height - Ps ) ), 6, (int)Ps + 1 );
            } else if ( _scale == ScaleType.FillLeftBar || _scale == ScaleType.FillLeftBarAlpha ) {
                r = new Rectangle ( rect.X, (int)( rect.Y + ( rect.Height - Ps ) ), 6, (int)Ps + 1 );
            } else if ( _scale == ScaleType.FillRightBar || _scale == ScaleType.FillRightBarAlpha ) {
                r = new Rectangle ( rect.X + rect.Width - 6, (int)( rect.Y + ( rect.Height - Ps ) ), 6, (int)Ps + 1 );
            } else if ( _scale == ScaleType.FillTopBar || _scale == ScaleType.FillTopBarAlpha ) {
                r = new Rectangle ( rect.X + 1, rect.Y, (int)Ps, 6 );
            } else {
                // FillHorizontalBar, FillHorizontalBarAlpha and any other name starting with
                // "Fill" end here as a 6-pixel bar centred vertically.
                r = new Rectangle ( rect.X + 1, rect.Y + rect.Height / 2 - 3, (int)Ps, 6 );
            }

            e.Graphics.FillRectangle ( b, r );

            b.Dispose ( );
            return rect;
        }

        /// <summary>
        /// On ellipses this fills a pie from 0 degrees sweeping 360 * scale. On rectangles it walks
        /// the perimeter from the middle of the right edge down, left, up, right and back, for a
        /// length of scale times the perimeter, then closes to the centre. For a 40-by-40 well at
        /// 0.5, l = 80 covers down 20, left 40 and up 20, filling the lower half.
        /// </summary>
        private Rectangle DrawPie ( PaintWellEventArgs e, Rectangle rect, double scale ) {
            if ( this.WellShape == WellShape.Ellipse ) {
                e.Graphics.FillPie ( e.WellBrush, rect, 0, (float)( 360 * scale ) );
            } else {
                GraphicsPath gp = new GraphicsPath ( );
                double l = ( rect.Width + rect.Height ) / 2 * 4;
                l *= scale;
                int cx = rect.Left + rect.Width / 2;
                int cy = rect.Top + rect.Height / 2;
                int x = rect.Left + rect.Width;
                int y = rect.Top + rect.Height / 2;
                gp.AddLine ( cx, cy, x, y );
                int curx = x, cury = y;
                AddLineToPath ( gp, ref( curx ), ref( cury ), ref( l ), rect.Height / 2, false, true );
                AddLineToPath ( gp, ref( curx ), ref( cury ), ref( l ), rect.Width, true, false );
                AddLineToPath ( gp, ref( curx ), ref( cury ), ref( l ), rect.Height, false, false );
                AddLineToPath ( gp, ref( curx ), ref( cury ), ref( l ), rect.Width, true, true );
                AddLineToPath ( gp, ref( curx ), ref( cury ), ref( l ), rect.Height / 2, false, true );
                gp.AddLine ( curx, cury, rect.Left + rect.Width / 2, rect.Top + rect.Height / 2 );
                e.Graphics.FillPath ( e.WellBrush, gp );
            }
            return rect;
        }

        /// <summary>
        /// Uses up to maxLength of the remaining length l and draws that segment along x or y,
        /// negated when leftToRight is false. Once l reaches 0, later calls add nothing. The cursor
        /// is truncated to whole pixels.
        /// </summary>
        private static void AddLineToPath ( GraphicsPath p, ref int curx, ref int cury, ref double l, double maxLength, bool x, bool leftToRight )
        {
            if ( l <= 0 ) {
                return;
            }
            double nx = 0, ny = 0, mod = l;
            if ( l > maxLength ) {
                l = l - maxLength;
                mod = maxLength;
            } else {
                l = 0;
            }
            if ( !leftToRight ) {
                mod /= -1;
            }
            ny = cury;
            nx = curx;
            if ( x ) {
                nx = curx + mod;
            } else {
                ny = cury + mod;
            }
            p.AddLine ( curx, cury, (float)nx, (float)ny );
            curx = (int)nx;
            cury = (int)ny;
        }

        /// <summary>
        /// Fills the ellipse up from the bottom like a liquid level, using an arc closed by its
        /// chord. Scale 0 gives start 90 and sweep 0; scale 0.5 gives start 0 and sweep 180, the
        /// lower half; scale 0.75 gives start 315 and sweep 270; scale 1 gives start 270 and sweep
        /// 360, the whole ellipse.
        /// </summary>
        private Rectangle DrawAlpha_Ellipse ( PaintWellEventArgs e, Rectangle rect, double scale )
        {
            if ( this.WellShape == WellShape.Ellipse ) {
                GraphicsPath gp = new GraphicsPath ( );
                double newScale = 0;
                newScale = 270 + ( 180 - ( 180 * scale ) );
                if ( newScale > 359 ) {
                    newScale -= 360;
                }
                gp.AddArc ( rect, (float)newScale, newScale < 270 ? (float)( ( 90d - newScale ) * 2 ) : (float)( 360d - ( ( newScale - 270 ) * 2 ) ) );
                e.Graphics.FillPath ( e.WellBrush, gp );
            }
            return rect;
        }

        /// <summary>
        /// Bottom-up fill at full width with the well brush, height rect.Height * scale; the
        /// translucent main fill is then drawn over it.
        /// </summary>
        private Rectangle DrawAlphaColor ( PaintWellEventArgs e, Rectangle rect, double scale )
        {
            double Ps = rect.Height * scale;
            Rectangle r = rect;

            r = new Rectangle ( rect.X, (int)( rect.Y + ( rect.Height - Ps ) ), rect.Width, (int)Ps + 1 );
            e.Graphics.FillRectangle ( e.WellBrush, r );
            return rect;
        }

        /// <summary>
        /// Maps scale 0..1 onto 0..400. Up to 200 the colour runs from blue (0,0,255) to
        /// (200,200,255); above 200 it runs from (255,254,254) down to (255,55,55) at 400. The bar
        /// height is taken from the scale before it is multiplied.
        /// </summary>
        private void DrawBackground ( PaintWellEventArgs e, ref Rectangle rect, ref double scale )
        {

            double Ps = rect.Height * scale;
            scale *= 400;

            Brush b;
            if ( scale > 200 ) {
                b = new SolidBrush ( Color.FromArgb ( 255, 255, (int)( 455 - scale ), (int)( 455 - scale ) ) );
            } else {
                b = new SolidBrush ( Color.FromArgb ( 255, (int)scale, (int)scale, 255 ) );
            }
            Rectangle r = rect;

            r = new Rectangle ( rect.X, (int)( rect.Y + ( rect.Height - Ps ) ), rect.Width, (int)Ps + 1 );
            e.Graphics.FillRectangle ( b, r );

        }

        /// <summary>
        /// Converts scale in place (also in the caller) to pixels and fills the well with a
        /// red-to-cyan gradient. The gradient is moved up by four times the unfilled height, so
        /// lower values show more cyan. For rectangles, growing by 1 before the fill and shrinking
        /// by 2 after it leaves a 2-pixel gradient ring, with the main fill drawn inside.
        /// </summary>
        private void DrawEdge ( PaintWellEventArgs e, ref Rectangle rect, ref double scale, ref Brush brush )
        {
            scale = rect.Height * scale;
            Brush b = new LinearGradientBrush ( new Rectangle ( rect.X, (int)( rect.Y - ( ( rect.Height - scale ) * 4 ) ), rect.Width, (int)( ( rect.Height - scale ) * 4 + rect.Height + 1 ) ), Color.Red, Color.LightCyan, LinearGradientMode.Vertical );
            if ( this.WellShape == WellShape.Rectangle ) {

                rect.Inflate ( 1, 1 );
            }
            e.Graphics.FillRectangle ( b, rect );
            b.Dispose ( );
            if ( this.WellShape == WellShape.Rectangle ) {
                rect.Inflate ( -2, -2 );
            }
            // Edge swaps in the plain well brush; EdgeAlpha instead lays a control-coloured base
            // so the translucent brush sits over a neutral colour, not over the gradient.
            if ( _scale == ScaleType.Edge ) {
                brush = (Brush)e.WellBrush.Clone ( );
            } else {
                if ( this.WellShape == WellShape.Rectangle ) {
                    e.Graphics.FillRectangle ( new SolidBrush ( Color.FromKnownColor ( KnownColor.Control ) ), rect );
                } else {
                    e.Graphics.FillEllipse ( new SolidBrush ( Color.FromKnownColor ( KnownColor.Control ) ), rect );

                }
            }
        }

        /// <summary>
        /// Scales by the first line that parses as a double, so a numeric sample ID or identifier
        /// placed before the data would be used. Alpha is 200 * scale + 55 (55 to 255) when
        /// automatic; for example min 0, max 100 and value 25 give scale 0.25 and alpha 105. Errors
        /// are traced and the unchanged brush is returned.
        /// </summary>
        private Brush GetColor ( Brush brush, List<string> lst, WellIdentifier wi, out double scale )
        {
            scale = 0;

            if ( _scale == ScaleType.Normal ) {
                return brush;
            }
            try {
                double res = double.NaN;
                bool containsValues=false;
                foreach ( string s in lst ) {

                    if ( double.TryParse ( s, out res ) ) {
                        containsValues = true;
                        break;
                    }
                }
                // With no numeric line, scale is still 0, so automatic alpha comes out at 55.
                if ( !containsValues || double.IsNaN ( res ) ) {

                    if ( _scaleAlpha < 1 ) {
                        return new SolidBrush ( Color.FromArgb ( (int)( 200 * scale + 55 ), wi.Color.R, wi.Color.G, wi.Color.B ) );
                    }
                    return new SolidBrush ( Color.FromArgb ( _scaleAlpha, wi.Color.R, wi.Color.G, wi.Color.B ) );

                }
                List<double> minMaxValue = GetMinMaxValues ( );
                // Fewer than two limits means the current mode has no numeric source, so the brush
                // stays unscaled.
                if ( minMaxValue.Count < 2 || lst.Count == 0 ) {
                    return brush;
                }

                scale = ( res - minMaxValue[0] ) / ( minMaxValue[1] - minMaxValue[0] );
                // Equal minimum and maximum give NaN or Infinity here; these become 0, and other
                // results are clamped to 0..1.
                if ( Double.IsNaN ( scale ) || Double.IsInfinity ( scale ) ) {
                    scale = 0;
                } else if ( scale < 0 ) {
                    scale = 0;
                } else if ( scale > 1 ) {
                    scale = 1;
                }
 
                    if ( _scaleAlpha < 1 ) {
                        return new SolidBrush ( Color.FromArgb ( (int)( 200 * scale + 55 ), wi.Color.R, wi.Color.G, wi.Color.B ) );
                    }
                    return new SolidBrush ( Color.FromArgb ( _scaleAlpha, wi.Color.R, wi.Color.G, wi.Color.B ) );


            } catch ( Exception e ) {
                System.Diagnostics.Trace.WriteLine ( e.Message );
            }
            return brush;
        }

        #endregion

        /// <summary>
        /// Resolves the alias to a type and assigns a group to the selected wells, with the
        /// replicate-aware overload only when increment is set. The finally clears the selection
        /// even when AddGroup throws, and the exception is rethrown unchanged.
        /// </summary>
        public void SelectWells ( string alias, int id, bool horzfill, bool increment, int replicates, bool horzrepl, bool skipReplicates )
        {
            try {
                string type = WellIdentifier.GetTypeFromAlias ( alias );
                if ( increment ) {
                    _wellmap.AddGroup ( Selection, type, horzfill, id, replicates, horzrepl, skipReplicates );
                } else {
                    _wellmap.AddGroup ( Selection, type, horzfill, id );
                }
            } catch { throw; } finally {

                Selection.Clear ( );
            }

        }

        /// <summary>
        /// Cell size is measured again because dilution strings change width with the new factors.
        /// </summary>
        public void DiluteWells ( double factor, bool horzfill, bool increment, bool power )
        {
            _wellmap.DiluteGroup ( Selection, factor, horzfill, increment, power );
            SetHeightAndWidth ( );
            Selection.Clear ( );

        }

        public void DeselectWells ( )
        {
            // Selection coordinates are 0-based, so +1 is needed to address the 1-based map.
            foreach ( var item in Selection.SelectedWells ) {
                _wellmap[item.Row + 1, item.Column + 1] = null;
            }
            Selection.Clear ( );
        }

        /// <summary>
        /// Replaces _wellinfomap entirely with the snapshot, turning each label key into a
        /// coordinate with LabelToWell.
        /// </summary>
        public void Undo ( )
        {
            this._wellinfomap.Clear ( );
            int col, row;
            foreach ( string s in this._undowellinfomap.Keys ) {
                PlateCoordinate.LabelToWell ( s, out row, out col );
                this._wellinfomap[row, col - 1] = this._undowellinfomap[s];
            }
            this.Invalidate ( );
        }

        #endregion

        #region Eventhandling

        /// <summary>
        /// Row headers show Row + 1 or a letter from StringFormatter.ToCharacter. Column headers
        /// use the custom texts only in RawWelldata mode, cut down to fit. The corner cell gets the
        /// graph icon in result mode, and if drawing it fails, default drawing stays on.
        /// </summary>
        private void LayoutView_PaintHeader ( object sender, PaintHeaderEventArgs e )
        {
            // Clearing here means custom column headers do not survive a visit to another display
            // mode.
            if ( ShowData != DisplayData.RawWelldata ) {
                this._wellColumHeader = new string[0];
            }
            if ( e.Column == -1 && e.Row != -1 ) {
                if ( this._palteLabel == PlateLabel.Numeric ) {
                    e.HeaderText = ( e.Row + 1 ).ToString ( );
                } else {
                    e.HeaderText = StringFormatter.ToCharacter ( e.Row );
                }

            }
            if ( this.ShowData == DisplayData.RawWelldata && this._wellColumHeader.Length > 0 && e.Row == -1 && e.Column != -1 && e.Column < this._wellColumHeader.Length ) {
                // Shortening is skipped when it is turned off, when DpiX is under 30 or when the
                // text is empty.
                if ( !this._headerShortening || e.Graphics.DpiX < 30 || String.IsNullOrEmpty ( this._wellColumHeader[e.Column] ) ) {
                    e.HeaderText = this._wellColumHeader[e.Column];
                } else {
                    string s = this._wellColumHeader[e.Column];
                    // Trims until the text fits DpiX minus 20 pixels. Text not ending in "." loses
                    // one character and gets "..."; text ending in "." (including an earlier
                    // "...") loses four and gets "..." back. For example "Absorbance" becomes
                    // "Absorbanc..." and then "Absorban...".
                    while ( e.Graphics.MeasureString ( s, e.HeaderFont ).Width > e.Graphics.DpiX - 20 ) {
                        if ( s.EndsWith ( "." ) ) {
                            s = s.Remove ( s.Length - 4, 4 ) + "...";
                        } else {
                            s = s.Remove ( s.Length - 1, 1 ) + "...";
                        }
                    }
                    e.HeaderText = s;
                }
            }
            e.DefaultDrawing = true;
            if ( e.Column == -1 && e.Row == -1 && this.ShowData == DisplayData.ResultPlatedata ) {
                try {
                    e.Graphics.FillRectangle ( e.HeaderBrush, e.HeaderRectangle );
                    e.Graphics.DrawIcon ( this._gIcon, e.HeaderRectangle );
                    e.DefaultDrawing = false;
                } catch {

                }

            }


        }

        /// <summary>
        /// Labels in the same order GetText produces lines for result data: ID, Identifier, each
        /// layer's UnitName, and "Status" after a layer when statuses are shown. A layer with no
        /// UnitName adds no label but still adds a line, so the counts then differ and MouseMove
        /// leaves the tooltip lines unlabelled.
        /// </summary>
        private List<string> GetValueNames ( ) {
            List<string> ret = new List<string> ( );
            if ( this.ShowData != DisplayData.ResultPlatedata ) {
                return ret;
            }
            if ( _showSID ) {
                ret.Add ( "ID" );
            }
            if ( _showWI ) {
                ret.Add ( "Identifier" );
            }
            foreach ( ResultLayer rl in this._resLayer ) {

                if ( rl != null ) {
                    if ( rl.UnitName != null ) {
                        ret.Add ( rl.UnitName );
                        if ( this._showState && rl.ViewStatus == StatusView.Statuses ) {
                            ret.Add ( "Status" );
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds tooltip text for row headers, column headers, the corner (value names in result
        /// mode, otherwise "Plate") or a cell (labelled, column-aligned lines). The tooltip is
        /// reset only when the text changes, which avoids flicker on every move, and any exception
        /// is swallowed.
        /// </summary>
        private void LayoutViewBase_MouseMove ( object sender, MouseEventArgs e ) {
            if ( !this.showToolTip )
                return;

            int Prow, Pcol;
            bool b;
            try {
                bool repaint = false;
                string ret = "";
                PointToWell ( new Point ( e.X, e.Y ), out Prow, out Pcol, out b );
                if ( b ) {
                    repaint = true;
                    if ( Prow != -1 && Pcol == -1 ) {
                        if ( this.HeaderLabelType == PlateLabel.Alpha ) {
                            ret = String.Format ( Nordanix.ResourceReader.Resources.Text.GetText ( "Row" ) + " {0}", (char)( 64 + Prow + 1 ) );
                        } else {
                            ret = String.Format ( Nordanix.ResourceReader.Resources.Text.GetText ( "Row" ) + " {0}", Prow + 1 );
                        }
                    }
                    if ( Prow == -1 && Pcol != -1 ) {
                        if ( _wellColumHeader.Length > Pcol ) {
                            ret = this._wellColumHeader[Pcol];
                        } else {
                            ret = String.Format ( Nordanix.ResourceReader.Resources.Text.GetText ( "Column" ) + "{0}", Pcol + 1 );
                        }
                    }
                    if ( Prow == -1 && Pcol == -1 ) {
                        if ( this.ShowData == DisplayData.ResultPlatedata ) {
                            foreach ( string s in this.GetValueNames ( ) ) {
                                if ( ret != String.Empty ) {
                                    ret += "\n\r";
                                }
                                ret += s;
                            }
                            repaint = true;
                        } else {
                            ret = Nordanix.ResourceReader.Resources.Text.GetText ( "Plate" );
                        }
                    }
                } else {
                    // Outside the grid the text stays empty and repaint stays false, so the
                    // tooltip is set to empty and left inactive.
                    if ( Prow < Rows && Pcol < Columns ) {
                        bool error = false;
                        List<string> ss = this.GetText ( _wellmap[Prow + 1, Pcol + 1], false, out error, true );
                        List<string> vn = this.GetValueNames ( );
                        repaint = true;
                        // Labels are applied only when there is one per line; cells with fewer
                        // lines, such as dilution blanks without ShowBlankInfo, show plain values.
                        if ( vn.Count == ss.Count ) {
                            for ( int i = 0; i < ss.Count; i++ ) {
                                ss[i] = vn[i] + ":" + ss[i];
                            }
                        }

                        ss = FormatToolTip ( ss );
                        for ( int i = 0; i < ss.Count; i++ ) {
                            if ( ret.Length > 0 ) {
                                ret += "\r\n"; ;
                            }
                            ret += ss[i];
                        }
                    }
                }

                // The tooltip is turned off before SetToolTip and on again after it so that the
                // new text shows at once.
                if ( ret != this.ttip.GetToolTip ( this ) ) {
                    this.ttip.Active = false;
                    ttip.SetToolTip ( this, ret );
                    if ( repaint ) {
                        this.ttip.Active = true;
                    }
                }
            } catch {
            }
        }

        /// <summary>
        /// Removing before adding keeps the handler attached only once, even when rejection is
        /// enabled repeatedly; removing a handler that is not attached does nothing. MultiSelect is
        /// turned off while rejection is on, and OnPaintWell then keeps the selection to one well.
        /// </summary>
        private void EnableRejectionHlp ( bool value )
        {
            
                if ( value ) {
                    this.MouseDown -= new MouseEventHandler( LayoutViewBase_MouseDown );
                    this.MouseDown += new MouseEventHandler( LayoutViewBase_MouseDown );
                } else {
                    this.MouseDown -= new MouseEventHandler( LayoutViewBase_MouseDown );
                }
                this.MultiSelect = !value;
                _reject = value;
            
        }

        /// <summary>
        /// Compares the menu text that MouseDown set to choose between reject and unreject. Raw
        /// well data is changed at the 0-based selection coordinate, raw plate data at element
        /// (0,0) of the well's sub-array, and other modes through the identifier's Status.
        /// WellStatusChanged fires for each well before the selection is cleared.
        /// </summary>
        private void menuItemReject_Click ( object sender, EventArgs e )
        {
            foreach ( PlateCoordinate pc in this.Selection.SelectedWells ) {
                if ( ShowData == DisplayData.RawWelldata ) {
                    if ( menuItem.Text == PropertieClass.GetText ( "RejectWell" ) ) {
                        this._wellData.putStatus ( pc.Row, pc.Column, WellStatus.ManualRejected );
                    } else {
                        this._wellData.putStatus ( pc.Row, pc.Column, WellStatus.OK );
                    }
                } else if ( ShowData == DisplayData.RawPlatedata ) {

                    if ( menuItem.Text == PropertieClass.GetText ( "RejectWell" ) ) {
                        this._plateData.WellArray[pc.Row, pc.Column].putStatus ( 0, 0,
                            WellStatus.ManualRejected );
                    } else {
                        this._plateData.WellArray[pc.Row, pc.Column].putStatus ( 0, 0,WellStatus.OK );
                    }
                } else {
                    if ( menuItem.Text == PropertieClass.GetText ( "RejectWell" ) ) {
                        this._wellmap[pc.Row + 1, pc.Column + 1].Status = AnalysisStatus.Rejected;
                    } else {
                        this._wellmap[pc.Row + 1, pc.Column + 1].Status = AnalysisStatus.Evaluated;
                    }
                }
                if ( WellStatusChanged != null ) {
                    WellStatusChanged ( _wellmap[pc.Row + 1, pc.Column + 1] );

                }

            }

            this.Selection.Clear ( );
        }

        /// <summary>
        /// Each press clears the selection first. A right click on a mapped well sets the menu text
        /// and icon from the well's current state in the shown data, selects only that well and
        /// opens the menu. A left click on the corner header opens the graph menu when result
        /// layers are present.
        /// </summary>
        private void LayoutViewBase_MouseDown ( object sender, MouseEventArgs e )
        {
            bool header;
            int row, col;
            this.PointToWell ( new Point ( e.X, e.Y ), out row, out col, out header );

            this.Selection.Clear ( );
            // The && order matters: the map is read only when the point is not a header, so header
            // coordinates of -1 are never used as map indexes.
            if ( e.Button == MouseButtons.Right && !header && _wellmap[row + 1, col + 1] != null ) {
                if ( this.ShowData == DisplayData.RawPlatedata ) {
                    if ( this._plateData.WellArray[row, col].getStatus ( 0, 0 ) == WellStatus.ManualRejected ) {
                        menuItem.Text = PropertieClass.GetText ( "UnrejectWell" );
                        menuItem.Image = Nordanix.Controls.Properties.Resources.RestoreIcon;
                    } else {
                        menuItem.Text = PropertieClass.GetText ( "RejectWell" );
                        menuItem.Image = Nordanix.Controls.Properties.Resources.DeleteIcon.ToBitmap ( );
                    }
                } else if ( this.ShowData == DisplayData.RawWelldata ) {
                    if ( this._wellData.getStatus ( row, col ) == WellStatus.ManualRejected ) {
                        menuItem.Text = PropertieClass.GetText ( "UnrejectWell" );
                        menuItem.Image = Nordanix.Controls.Properties.Resources.RestoreIcon;
                    } else {
                        menuItem.Text = PropertieClass.GetText ( "RejectWell" );
                        menuItem.Image = Nordanix.Controls.Properties.Resources.DeleteIcon.ToBitmap ( );
                    }
                } else {
                    if ( _wellmap[row + 1, col + 1].Status == AnalysisStatus.Rejected ) {
                        menuItem.Text = PropertieClass.GetText ( "UnrejectWell" );
                        menuItem.Image = Nordanix.Controls.Properties.Resources.RestoreIcon;
                    } else {
                        menuItem.Text = PropertieClass.GetText ( "RejectWell" );
                        menuItem.Image = Nordanix.Controls.Properties.Resources.DeleteIcon.ToBitmap ( );
                    }
                }




                this.Selection[row, col] = true;
                if ( e.Button == MouseButtons.Right )
                    contextMenuReject.Show ( this, new Point ( e.X, e.Y ) );

            }
            if ( e.Button == MouseButtons.Left ) {
                if ( row == -1 && col == -1 ) {
                    if ( this._showdata == DisplayData.ResultPlatedata &&
                        this._resLayer != null && this._resLayer.Length > 0 &&
                        this._resLayer[0] != null && this._wellmap != null ) {
                        this.ShowpGraphMenu ( e.X, e.Y );
                    }
                }
            }
        }

        /// <summary>
        /// Turns the tooltip off so it does not cover the menu, and converts the click to screen
        /// coordinates for Show.
        /// </summary>
        private void ShowpGraphMenu ( int x, int y ) {
            ttip.Active = false;
            contextMenuGraph.Show ( this.PointToScreen ( new Point ( x, y ) ) );
        }

        /// <summary>
        /// Opens a new graph view over the current layers and map; any failure is swallowed, so the
        /// click then does nothing visible.
        /// </summary>
        private void menu2DGraph_Click ( object sender, EventArgs e ) {
            try {
                LayerGraphView lgv = new LayerGraphView ( );
                lgv.Show2DGraph ( this._resLayer, this._wellmap );


            } catch {
            }
        }

        /// <summary>
        /// Same as the 2D handler, but calls Show3DGraph, and failures are swallowed in the same
        /// way.
        /// </summary>
        private void menu3DGraph_Click ( object sender, EventArgs e ) {
            try {
                LayerGraphView lgv = new LayerGraphView ( );
                lgv.Show3DGraph ( this._resLayer, this._wellmap );


            } catch {
            }
        }
        #endregion
    }
}

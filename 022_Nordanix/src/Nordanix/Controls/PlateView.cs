/*
 * Draws a grid of plate wells, with optional lettered row headers and numbered column headers, and
 * turns left-button presses and drags into rectangular selections held in the live Platemap
 * _platemap. A mouse selection, or an edit made on the map returned by Selection, is copied into a
 * fresh map. That copy goes to SelectionChanging handlers for adjustment and is then copied back
 * with _updatingPlatemap set, so the map's own Changed notification is not processed a second
 * time. Only wells whose state differs are invalidated, and OnPaint redraws the headers and wells
 * that meet the clip rectangle; PaintWell and PaintHeader handlers can replace the built-in
 * drawing. RecalcWellSize recomputes the integer cell size whenever the client size, shape, header
 * settings or aspect option change, and hit-testing, invalidation and painting all read those
 * values. The event-argument classes and the PlateCoordinate struct convert between row/column
 * pairs, labels such as B3 and row-major indices.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.Win32;

namespace Nordanix.Controls
{ 
    /// <summary>
    /// User control that owns three maps of the same shape: the live selection _platemap, the drag
    /// base _lastSelection and the diff snapshot _LastUpdate. SetSize replaces all three together.
    /// </summary>
    public class PlateView : UserControlBase
    { 
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Shape of every map; it changes only through SetSize.
        /// </summary>
        int _rows = 8;
        int _cols = 12;
        /// <summary>
        /// Set only by RecalcWellSize and zero when there are no rows or columns, which PointToWell
        /// turns into -1.
        /// </summary>
        int _cellWidth; //calculated width of cell
        int _cellHeight; //calculated height of cell
        bool _multiSelect = true;
        bool _showHeaders = false;
        /// <summary>
        /// Whether the current press-and-drag selects or deselects; GetNewSelectionState chooses it
        /// on mouse down and moves keep it.
        /// </summary>
        bool _selecting = true;
        /// <summary>
        /// Row and column where the left button went down. Each move selects the rectangle from
        /// this anchor to the cell under the mouse, and either value may be -1 after a header
        /// press.
        /// </summary>
        int _mouseRow, _mouseCol;
        int _headerSize = 17;
        /// <summary>
        /// Header press span: X holds the column and Y the row of the pressed header, and Width and
        /// Height hold the signed distance to the header now under the mouse. IsHeaderPushed
        /// normalizes it.
        /// </summary>
        Rectangle _downHeaders = new Rectangle(0, 0, 0, 0);
        /// <summary>
        /// True when the current press started in the header band while HeaderClick was on; mouse
        /// moves then stretch _downHeaders.
        /// </summary>
        bool _inHeaders;
        bool _extendedSelect = true;
        bool _readOnly;
        bool _fixedAspect;
        /// <summary>
        /// X is the column and Y the row; -1 on an axis means no focused well.
        /// </summary>
        Point _focusedWell;
        /// <summary>
        /// Selection a drag starts from: a copy of the live map when the press extends it,
        /// otherwise cleared.
        /// </summary>
        private Platemap _lastSelection;
        private Platemap _platemap;
        StringAlignment _headerTextAlign;
        /// <summary>
        /// Reentrancy guard, set while the control itself writes to _platemap so that
        /// PlatemapChanged skips its adjust-and-copy pass.
        /// </summary>
        bool _updatingPlatemap;
        bool _HeaderClick = true;
        WellShape _WellShape;
        SmoothingMode _SmoothingMode;
        /// <summary>
        /// Copy of _platemap taken after each change notification. It is null after SetSize, and
        /// then the next notification repaints every well set in the new map instead of diffing
        /// against a map of another shape.
        /// </summary>
        private Platemap _LastUpdate;

        public PlateView()
        {
            // InitializeMembers runs first so the maps and the focus point exist before the
            // designer code below sets the size, which can lead to OnSizeChanged and painting.
            InitializeMembers();
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // All drawing happens in OnPaint with double buffering; OnPaintBackground is left
            // empty to match.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "PlateView";
            this.Size = new System.Drawing.Size(368, 256);
        }
        #endregion

        #region Initialization and Public Properties
        private void InitializeMembers()
        {
            // Changed on the live map goes to PlatemapChanged; SetSize detaches and reattaches
            // this handler whenever it replaces the map.
            _platemap = new Platemap(_rows, _cols);
            _platemap.Changed += new EventHandler(PlatemapChanged);
            _lastSelection = new Platemap(_platemap);
            _headerTextAlign = StringAlignment.Center;
            _focusedWell = new Point(-1, -1);
        }

        public event PaintWellEventHandler PaintWell;
        public event PaintHeaderEventHandler PaintHeader;
        /// <summary>
        /// Raised on every notification from the live map, including the ones caused by the
        /// control's own writes.
        /// </summary>
        public event EventHandler Changed;
        /// <summary>
        /// Raised before a new selection is committed; handlers change the outcome by editing the
        /// map carried in the event args.
        /// </summary>
        public event SelectionChangingEventHandler SelectionChanging;

        /// <summary>
        /// Changing the shape discards the current selection, because maps of the new shape replace
        /// the old ones. Nothing happens when rows and columns are unchanged, and the cell size is
        /// recomputed after the maps are rebuilt.
        /// </summary>
        public void SetSize(int rows, int columns)
        {
            if (rows != _rows || columns != _cols)
            {
                _rows = rows;
                _cols = columns;
                // Removing with a new delegate instance works because delegate equality compares
                // target and method, so the old map stops calling PlatemapChanged.
                if (_platemap != null)
                    _platemap.Changed -= new EventHandler(PlatemapChanged);
                _platemap = new Platemap(_rows, _cols);
                _platemap.Changed += new EventHandler(PlatemapChanged);
                _lastSelection = new Platemap(_rows, _cols);
                _LastUpdate = null;
                RecalcWellSize();
            }
        }


        #region Public Properties

        [DefaultValue(8), Category("PlateView")]
        public int Rows
        {
            get
            {
                return _rows;
            }
            set
            {
                // Rows and Columns both go through SetSize, so setting either one rebuilds the
                // maps and drops the selection.
                SetSize(value, _cols);
            }
        }

        [DefaultValue(12), Category("PlateView")]
        public int Columns
        {
            get
            {
                return _cols;
            }
            set
            {
                SetSize(_rows, value);
            }
        }

        [DefaultValue(false), Category("PlateView")]
        public bool ShowHeaders
        {
            get
            {
                return _showHeaders;
            }
            set
            {
                if (value != _showHeaders)
                {
                    _showHeaders = value;
                    // With headers shown, RecalcWellSize takes HeaderSize off both the width and
                    // the height before dividing.
                    RecalcWellSize();
                }
            }
        }

        [DefaultValue(17), Category("PlateView")]
        public int HeaderSize
        {
            get
            {
                return _headerSize;
            }
            set
            {
                if (value != _headerSize)
                {
                    _headerSize = value;
                    RecalcWellSize();
                }
            }
        }
#endregion

        /// <summary>
        /// Reads or writes one well of the live map. The setter invalidates the well before writing
        /// and writes with _updatingPlatemap on, so PlatemapChanged raises Changed but skips
        /// SelectionChanging.
        /// </summary>
        [IndexerName("UsedWell")]
        public bool this[int Row, int Col]
        {
            get
            {
                return _platemap[Row, Col];
            }
            set
            {
                _updatingPlatemap = true;
                try
                {

                    InvalidateWell(Row, Col);
                    
                    _platemap[Row, Col] = value;
                }
                finally
                {
                    _updatingPlatemap = false;
                }
            }
        }

        /// <summary>
        /// The getter hands out the live map itself, so edits made on it reach PlatemapChanged as
        /// programmatic changes. The setter needs a map of the same shape and repaints only wells
        /// marked in _platemap ^ value. It copies into the existing instance so the Changed
        /// subscription stays attached.
        /// </summary>
        [Browsable(false)]
        public Platemap Selection
        {
            get
            {
                return _platemap;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                if (value.Rows != Rows ||
                    value.Columns != Columns)
                    throw new ArgumentException("Platemap must match the shape of the current selection.");
                _updatingPlatemap = true;
                try
                {
                    InvalidateWells(_platemap ^ value);
                    _platemap.Copy(value);
                }
                finally
                {
                    _updatingPlatemap = false;
                }
                
                
            }
        }

        /// <summary>
        /// Designer serialization hook: returning false keeps Selection out of generated designer
        /// code.
        /// </summary>
        protected bool ShouldSerializeSelection()
        {
            return false;
        }

        [DefaultValue(StringAlignment.Center), Category("PlateView")]
        public StringAlignment HeaderTextAlign
        {
            get
            {
                return _headerTextAlign;
            }
            set
            {
                if (value != _headerTextAlign)
                {
                    _headerTextAlign = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Blocks only mouse-driven selection, because the mouse handlers return early; code can
        /// still change the selection.
        /// </summary>
        [DefaultValue(false), Category("PlateView")]
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;
            }
        }

        [DefaultValue(true), Category("PlateView")]
        public bool MultiSelect
        {
            get
            {
                return _multiSelect;
            }
            set
            {
                if (value != _multiSelect)
                {
                    _multiSelect = value;
                    // The clear goes through the live map, so PlatemapChanged handles it like any
                    // other programmatic change.
                    if (!value)
                        this.Selection.Clear();
                }
            }
        }

        [DefaultValue(false), Category("PlateView")]
        public bool FixedAspect
        {
            get
            {
                return _fixedAspect;
            }
            set
            {
                if (value != _fixedAspect)
                {
                    _fixedAspect = value;
                    // RecalcWellSize makes the cells square, using the smaller side.
                    RecalcWellSize();
                }
            }
        }

        [Browsable(false)]
        public Point FocusedWell
        {
            get
            {
                return _focusedWell;
            }
            set
            {
                if (value != _focusedWell)
                {
                    //fix up any boundary problems
                    InvalidateWell(_focusedWell.Y, _focusedWell.X);
                    // Each axis is clamped to -1 .. count-1, so with 12 columns an X of 20 becomes
                    // 11 and -5 becomes -1. Both the old and the new well are invalidated, and a
                    // -1 coordinate makes WellRectangle span a whole row, column or the grid.
                    _focusedWell.X = Math.Max(Math.Min(value.X, _cols - 1), -1);
                    _focusedWell.Y = Math.Max(Math.Min(value.Y, _rows - 1), -1);
                    InvalidateWell(_focusedWell.Y, _focusedWell.X);
                }
            }
        }

    	/// <summary>
    	/// When true, every press adds to the existing selection; when false, only a press with
    	/// Ctrl held does (see ShouldExtendSelection).
    	/// </summary>
    	[DefaultValue(true)]
        public bool ExtendedSelect
        {
            get
            {
                return _extendedSelect;
            }
            set
            {
                _extendedSelect = value;
            }
        }

		/// <summary>
		/// Turns on header presses, which are tracked in _downHeaders, and the raised or sunken
		/// header border; with it off, headers get a flat inner border and presses on them select
		/// nothing extra.
		/// </summary>
		[DefaultValue(true)]
        public bool HeaderClick
        {
            get
            {
                return _HeaderClick;
            }
            set
            {
                if (value != _HeaderClick)
                {
                    _HeaderClick = value;
                    this.Invalidate();
                }
            }
        }

		[DefaultValue(WellShape.Rectangle)]
        public WellShape WellShape
        {
            get
            {
                return _WellShape;
            }
            set
            {
                if (value != _WellShape)
                {
                    _WellShape = value;
                    this.Invalidate();
                }
            }
        }

    	[DefaultValue(SmoothingMode.Default)]
        public SmoothingMode SmoothingMode
        {
            get
            {
                return _SmoothingMode;
            }
            set
            {
                if (value != _SmoothingMode)
                {
                    // Invalid is ignored because OnPaintWell assigns this value to
                    // Graphics.SmoothingMode.
                    if (value != SmoothingMode.Invalid)
                    {
                        _SmoothingMode = value;
                        this.Invalidate();
                    }
                }
            }
        }
        #endregion

        #region Private Properties and Methods
        protected override void OnSizeChanged(EventArgs e)
        {
            // Cell sizes depend on ClientSize, so they are recomputed before the base raises
            // SizeChanged.
            this.RecalcWellSize();
            base.OnSizeChanged (e);
        }

        /// <summary>
        /// Handles Changed from the live map. A change from outside is copied, offered to
        /// SelectionChanging handlers, repainted where it differs from the last snapshot and copied
        /// back, so the handlers' edits become the selection.
        /// </summary>
        protected void PlatemapChanged(object sender, EventArgs e)
        {
            //notify PlateView subscribers of the Changed event
            OnChanged(EventArgs.Empty);

            // The outer finally also runs on the early return below, so _LastUpdate is refreshed
            // after every notification, including ones caused by the control's own writes.
            try
            {
                //return if this isn't going to be processed
                if (_updatingPlatemap)
                    return;

                //copy the selection
                Platemap NewMap = new Platemap(_platemap);

                //let subscribers adjust the new selection
                SelectionChangingEventArgs SelChange =
                    new SelectionChangingEventArgs(-1,
                                            -1,
                                            -1,
                                            -1,
                                            NewMap,
                                            SelectionMode.Programmatic);
                // Handlers may edit NewMap in place; the bounds are -1 because a programmatic
                // change has no drag rectangle.
                OnSelectionChanging(SelChange);

                //user response modifies the wells view
                _updatingPlatemap = true;
                // Copying back raises Changed on _platemap again, and the flag makes that nested
                // call raise Changed and return early instead of looping.
                try
                {

                    // With no snapshot, every well set in NewMap is repainted; otherwise only the
                    // wells in the ^ of the snapshot and NewMap.
                    if ((_LastUpdate == null))//not after setting up the plateview operations.
                        InvalidateWells(NewMap);
                    else
                        InvalidateWells(_LastUpdate ^ NewMap);
                    
                    //Platemap differences between the correct Selection and the Viewer are removed.
                    _platemap.Copy(NewMap); 
                   
                }
                finally
                {
                    _updatingPlatemap = false;
                }
            }
            finally
            {
                //only processed after PlatemapChanged event ends.
                _LastUpdate = new Platemap(_platemap);
            }
        }

        /// <summary>
        /// OnChanged - Raises the PlateView.Changed event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }

        protected virtual void OnSelectionChanging(SelectionChangingEventArgs e)
        {
            if (SelectionChanging != null)
                SelectionChanging(this, e);
        }

        /// <summary>
        /// Only user selections can extend. With ExtendedSelect off, holding Ctrl when this runs
        /// extends instead; Control.ModifierKeys reads the keyboard state at the time of the call.
        /// </summary>
        protected virtual bool ShouldExtendSelection(SelectionMode mode)
        {
            return (mode == SelectionMode.User) &&
                (this._extendedSelect || (System.Windows.Forms.Control.ModifierKeys & Keys.Control) != 0);
        }

        /// <summary>
        /// The drag selects when WellsSelected reports false for the region and deselects when it
        /// reports true, so a press on wells it reports as selected starts a deselecting drag.
        /// </summary>
        protected virtual bool GetNewSelectionState(Platemap newSelection, Rectangle rgn)
        {
            //if a portion is deselected the whole thing is deselected
            return !newSelection.WellsSelected(rgn);
        }

        /// <summary>
        /// SafeSetSelection applies changes to an open temporary selection, but only when
        /// the selection range is valid.  A 'setSelectingFlag' can control whether the 
        /// selected state should be turned on or off.
        /// </summary>
        /// <param name="lastSelection"></param>
        /// <param name="startRow"></param>
        /// <param name="startCol"></param>
        /// <param name="endRow"></param>
        /// <param name="endCol"></param>
        /// <param name="setSelectingFlag"></param>
        protected void SafeSetSelection(Platemap lastSelection,
                                            int startRow,
                                            int startCol,
                                            int endRow,
                                            int endCol,
                                            bool setSelectingFlag)
        {
            //copy the original
            Platemap NewMap = new Platemap(lastSelection);

            //update the selection
            Rectangle Rgn = NewMap.SafeWellRegion(startRow, startCol, endRow, endCol);
            // Only the press passes true; moves keep the select or deselect choice made on the
            // press.
            if (setSelectingFlag)
                _selecting = GetNewSelectionState(NewMap, Rgn);
            // The region is applied unless both rows or both columns lie past the last index. For
            // example, a drag from row 9 to row 10 on an 8-row plate selects nothing. Negative
            // indices pass this test.
            if (startRow < _rows || endRow < _rows)
                if (startCol < _cols || endCol < _cols)
                    NewMap.Select(Rgn, _selecting);

            //let subscribers adjust the new selection
            SelectionChangingEventArgs SelChange =
                new SelectionChangingEventArgs(Rgn.Top,
                                                Rgn.Bottom,
                                                Rgn.Left,
                                                Rgn.Right,
                                                NewMap,
                                                SelectionMode.User);
            // Handlers see the region bounds and may edit NewMap before it becomes the selection.
            this.OnSelectionChanging(SelChange);

            //user response modifies the wells view
            _updatingPlatemap = true;
            try
            {
                // Only wells that differ are repainted, and the flag keeps PlatemapChanged from
                // reprocessing the copy.
                InvalidateWells(_platemap ^ NewMap);
                _platemap.Copy(NewMap);
            }
            finally
            {
                _updatingPlatemap = false;
            }
            
        }

        /// <summary>
        /// The base handler runs from finally, so MouseDown subscribers are raised even when the
        /// press is ignored because of ReadOnly or a non-left button.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            try
            {
                if (_readOnly)
                    return;
                if ((e.Button & MouseButtons.Left) == 0)
                    return;
                int row = -1;
                int col = -1;
                bool inHeaders = false;
                // Extending copies the current selection as the drag base; otherwise the base is
                // cleared and the press replaces the selection.
                if (ShouldExtendSelection(SelectionMode.User))
                {
                    _lastSelection.Copy(this._platemap);
                }
                else
                    _lastSelection.Clear();

                //convert the mouse position to the viewer coords
                if (PointToWell(new Point(e.X, e.Y),
                                            out row,
                                            out col,
                                            out inHeaders))
                {
                    // FocusedWell takes the column as X and the row as Y.
                    FocusedWell = new Point(col, row);
                }
                else
                    if (_HeaderClick && inHeaders)
                    {
                        // Anchor of a header press: X is the column and Y the row, with -1 on the
                        // header axis.
                        _downHeaders = new Rectangle(col, row, 0, 0);
                        FocusedWell = new Point(-1, -1);
                    }

                // The anchor is stored even for a miss, so a press outside the grid drives later
                // moves with indices that may be -1 or past the last well.
                _inHeaders = _HeaderClick && inHeaders;
                _mouseRow = row;
                _mouseCol = col;
                

                //perform the selection as necessary
                this.SafeSetSelection(_lastSelection,
                                    row, col,
                                    row, col,
                                    true); //reset selecting flag
            }
            finally
            {
                base.OnMouseDown(e);                
            }
        }

        /// <summary>
        /// Runs for each move with the left button down and reselects the rectangle from the press
        /// anchor to the current cell on top of _lastSelection.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                if (_readOnly)
                    return;
                if ((e.Button & MouseButtons.Left) == 0)
                    return;
                int row = -1;
                int col = -1;
                bool inHeaders = false;

                //convert the mouse position to the viewer coords
                if (PointToWell(new Point(e.X, e.Y), out row, out col, out inHeaders))
                    FocusedWell = new Point(col, row);

                // The span is signed: dragging from column 5 to column 2 gives a Width of -3,
                // which IsHeaderPushed flips.
                if (_inHeaders)
                {
                    _downHeaders.Width = col - _downHeaders.Left;
                    _downHeaders.Height = row - _downHeaders.Top;
                }

                //perform the selection as necessary
                this.SafeSetSelection(_lastSelection,
                                    _mouseRow, _mouseCol,
                                    row, col,
                                    false); //maintain selecting flag
            }
            finally
            {
                base.OnMouseMove(e);
            }

        }

        /// <summary>
        /// Invalidate only queues a repaint. Painting runs after _downHeaders is reset below, so
        /// the headers then draw without the pushed look.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e) 
        {
            if (_inHeaders)
            {
                this.Invalidate();
            }
            _downHeaders = new Rectangle(0, 0, 0, 0);
            base.OnMouseUp(e);
        }

        

        /// <summary>
        /// The area of the focus frame is repainted when the control gains or loses focus.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            InvalidateWell(_focusedWell.Y, _focusedWell.X);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            InvalidateWell(_focusedWell.Y, _focusedWell.X);
        }

        protected void RecalcWellSize()
        {
            // Zero rows or columns give zero-sized cells, which PointToWell maps to -1.
            if ((this.Rows == 0) || (this.Columns == 0))
            {
                _cellWidth = 0;
                _cellHeight = 0;
            }
            else
            {
                // Integer division leaves up to Rows-1 pixels at the bottom and Columns-1 at the
                // right, and OnPaint fills them with BackColor. For example, 368x256 with 8 rows
                // and 12 columns and no headers gives 30x32 cells; with 17-pixel headers, 351/12 =
                // 29 and 239/8 = 29.
                if ((this.ShowHeaders))
                {
                    _cellHeight = (this.ClientSize.Height - this.HeaderSize) / this.Rows;
                    _cellWidth = (this.ClientSize.Width - this.HeaderSize) / this.Columns;
                }
                else
                {
                    _cellHeight = this.ClientSize.Height / this.Rows;
                    _cellWidth = this.ClientSize.Width / this.Columns;
                }
            }

            // Square cells: 30x32 becomes 30x30.
            if (_fixedAspect)
            {
                _cellHeight = Math.Min(_cellHeight, _cellWidth);
                _cellWidth = Math.Min(_cellHeight, _cellWidth);
            }


            this.Invalidate();
        }

        /// <summary>
        /// Maps a client point to a well. Header hits give -1 for the header axis. The result is
        /// true only inside the grid, so points past the last row or column still return indices
        /// that are out of range with false. If the cell size is zero, that axis gives -1.
        /// </summary>
        public bool PointToWell(Point p, out int row, out int col, out bool inHeaders)
        {
            if (this.ShowHeaders)
            {
                // A point inside the client area that lies in the top band or the left band counts
                // as a header hit.
                inHeaders = this.ClientRectangle.Contains(p) &&
                            (p.Y <= this.HeaderSize || p.X <= this.HeaderSize);
                // The header band is removed so well coordinates start at zero. With 17-pixel
                // headers and 29-pixel cells, point (80,50) becomes (63,33), which gives column 2
                // and row 1.
                p.Y -= this.HeaderSize;
                p.X -= this.HeaderSize;
            }
            else
                inHeaders = false;
            if (p.X < 0 || this._cellWidth == 0)
                col = -1;
            else
                col = p.X / this._cellWidth;
            if (p.Y < 0 || this._cellHeight == 0)
                row = -1;
            else
                row = p.Y / this._cellHeight;
            // Negative and past-the-end indices are still written to row and col, and OnMouseDown
            // uses them as the drag anchor.
            return row > -1 && col > -1 && row < this._rows && col < _cols;
        }

        /// <summary>
        /// WellRectangle calculates the bounding box of the specified well.
        /// Pass row = -1 or col = -1 to return a bounding box around a complete
        /// row or column.  Pass row = 0 and col = 2 to return the box of the
        /// well in row index 0 and column index 2.  Pass row = -1 and col = -1
        /// to return a bounding box around the entire set of wells.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        public Rectangle WellRectangle(int row, int col)
        {
            Rectangle rect = new Rectangle(0, 0, this._cellWidth, this._cellHeight);
            int hdr = this.ShowHeaders ? this.HeaderSize : 0;
            // The header offset is added once to the position of a single well: row 1, column 2
            // with 29-pixel cells and 17-pixel headers gives (75, 46, 29, 29). A whole row or
            // column instead starts at 0 and includes the header band in its length.
            if (row < 0)
                rect.Height = this._cellHeight * this._rows + hdr;
            else
                rect.Offset(0, row * this._cellHeight + hdr);
            if (col < 0)
                rect.Width = this._cellWidth * this._cols + hdr;
            else
                rect.Offset(col * this._cellWidth + hdr, 0);
            return rect;
        }

        /// <summary>
        /// Gives the corner box for (-1,-1). A column header (row -1) sits in the top band at
        /// HeaderSize + col*cellWidth, so column 2 with 29-pixel cells and 17-pixel headers starts
        /// at x 75. A row header (column -1) sits in the left band the same way, and any other pair
        /// gives an empty rectangle.
        /// </summary>
        public Rectangle HeaderRectangle(int row, int col)
        {
            if (row < 0 && col < 0)
                return new Rectangle(0, 0, HeaderSize, HeaderSize);
            else
                if (row < 0)
                {
                    Rectangle rect =
                        new Rectangle(HeaderSize, 0, _cellWidth, HeaderSize);
                    rect.Offset(_cellWidth * col, 0);
                    return rect;
                }
                else
                    if (col < 0)
                    {
                        Rectangle rect =
                            new Rectangle(0, HeaderSize, HeaderSize, _cellHeight);
                        rect.Offset(0, _cellHeight * row);
                        return rect;
                    }
                    else
                        return new Rectangle(0, 0, 0, 0);
        }

        /// <summary>
        /// InvalidatePlatemap invalides all the locations in a Platemap object.
        /// </summary>
        /// <param name="map"></param>
        public void InvalidateWells(Platemap map)
        {
            // Returns at once when the map is null or reports IsEmpty; otherwise it walks the
            // whole grid and invalidates each well set in the map.
            if (map == null || map.IsEmpty) return;
            for (int R = 0; R < this.Rows; R++)
            {
                for (int C = 0; C < this.Columns; C++)
                    //optimization
                    if (map[R, C])
                        this.Invalidate(this.WellRectangle(R, C));
            }
        }
        /// <summary>
        /// A negative row or column invalidates the spanning rectangle from WellRectangle, which
        /// InvalidateRow and InvalidateColumn use.
        /// </summary>
        public void InvalidateWell(int row, int col)
        {
            this.Invalidate(this.WellRectangle(row, col));
        }

        public void InvalidateRow(int row)
        {
            this.InvalidateWell(row, -1);
        }

        public void InvalidateColumn(int col)
        {
            this.InvalidateWell(-1, col);
        }


        /// <summary>
        /// Column headers show 1-based numbers (column 0 gives "1"). Rows 0 to 25 show one letter
        /// (row 0 gives "A"), and from row 26 the letter for row-26 is doubled (row 27 gives "BB").
        /// The corner gets null.
        /// </summary>
        protected string HeaderLabel(int row, int col)
        {
            if (row < 0 && col < 0)
                return null;
            else if (row < 0)
            {//ColLabel
                return Convert.ToString(col + 1);
            }
            else if (col < 0 && row <= 25)
            {//row label
                return string.Format("{0}",
                        Convert.ToChar(Convert.ToInt16('A') + row));
            }
            else
                if (col < 0 && row > 25)
                {//row label
                    char c = Convert.ToChar(Convert.ToInt16('A') + row - 26);
                    return string.Format("{0}{1}", c, c);
                }
            return null;
        }

        /// <summary>
        /// When any PaintHeader handler is attached, DefaultDrawing is set to false before raising,
        /// so a handler that also wants the built-in drawing must set it back to true.
        /// </summary>
        protected void OnPaintHeader(PaintHeaderEventArgs e)
        {
            //default the headerRectangle
            Rectangle headerRect = e.HeaderRectangle;

            //raise the PaintHeaderEvent args, set the new e.HeaderRectangle
            if (this.PaintHeader != null)
            {
                e.DefaultDrawing = false;
                this.PaintHeader(this, e);
                headerRect = e.HeaderRectangle;
            }

            //perform default drawing operations
            if (e.DefaultDrawing)
            {
                //draw the 3d border
                if (e.Draw3DBorder)
                    if (this._HeaderClick)
                    {
                        // Pressed headers are drawn sunken and others raised; the 2-pixel border
                        // is then taken off the text area.
                        if (e.Pushed)
                            ControlPaint.DrawBorder3D(e.Graphics,
                                headerRect,
                                Border3DStyle.Sunken);
                        else
                            ControlPaint.DrawBorder3D(e.Graphics,
                                headerRect,
                                Border3DStyle.Raised);
                        headerRect.Inflate(-2, -2);
                    }
                    else
                    {
                        // Without header clicks, a 1-pixel inner border is drawn and removed from
                        // the area.
                        ControlPaint.DrawBorder3D(e.Graphics,
                            headerRect,
                            Border3DStyle.RaisedInner);
                        headerRect.Inflate(-1, -1);
                    }

                //draw the backBrush
                e.Graphics.FillRectangle(e.HeaderBrush, headerRect);

                //draw the header string
                int x = headerRect.Left;
                int y = headerRect.Top;

                // A typographic format without wrapping gives a tight measure, and the size is
                // truncated to whole pixels for the centering math.
                StringFormat fmt = new StringFormat(StringFormat.GenericTypographic);
                fmt.FormatFlags |= StringFormatFlags.NoWrap;
                Size strAvail = Size.Truncate(
                                    e.Graphics.MeasureString(e.HeaderText,
                                                e.HeaderFont, int.MaxValue, fmt)
                                        );
                // Column headers, and the corner whose Row is also -1, center vertically and use
                // HeaderTextAlign horizontally; row headers center horizontally and use it
                // vertically. A 29-pixel-wide rectangle with 9-pixel text centered gives x = Left
                // + 10.
                if (e.Row < 0)
                {
                    //horizontal alignment
                    y = headerRect.Top +
                            (headerRect.Height - strAvail.Height) / 2;
                    switch (this.HeaderTextAlign)
                    {
                        case StringAlignment.Near:
                            x = headerRect.Left;
                            break;
                        case StringAlignment.Center:
                            x = headerRect.Left +
                                (headerRect.Width - strAvail.Width) / 2;
                            break;
                        case StringAlignment.Far:
                            x = headerRect.Right - strAvail.Width;
                            break;
                    }
                }
                else
                {
                    //align centered vertically
                    x = headerRect.Left +
                            (headerRect.Width - strAvail.Width) / 2;
                    switch (this.HeaderTextAlign)
                    {
                        case StringAlignment.Near:
                            y = headerRect.Top;
                            break;
                        case StringAlignment.Center:
                            y = headerRect.Top +
                                (headerRect.Height - strAvail.Height) / 2;
                            break;
                        case StringAlignment.Far:
                            y = headerRect.Bottom - strAvail.Height;
                            break;
                    }
                }
                // Afterwards, the full original header rectangle, not the shrunk one, can be
                // clipped out so that OnPaint's final background fill leaves it alone.
                e.Graphics.DrawString(e.HeaderText,
                            e.HeaderFont,
                            e.HeaderForeBrush,
                            x,
                            y, fmt);

                //exclude the area from the subsequent background fill
                if (e.ExcludeHeaderRectangle)
                    e.Graphics.ExcludeClip(e.HeaderRectangle);
            }
        }

        /// <summary>
        /// Draws only when both coordinates are zero or more, using the control's fore and back
        /// colors for the focus frame.
        /// </summary>
        protected void DrawWellFocus(Graphics g)
        {
            if (FocusedWell.X >= 0 && FocusedWell.Y >= 0)
            {
                Rectangle WellRect = this.WellRectangle(FocusedWell.Y, FocusedWell.X);
                ControlPaint.DrawFocusRectangle(g,
                                                WellRect,
                                                this.ForeColor,
                                                this.BackColor);
            }
        }

        /// <summary>
        /// The control's SmoothingMode applies to both handler drawing and default drawing, and the
        /// previous mode is restored in finally so it does not carry over to other drawing on the
        /// same Graphics.
        /// </summary>
        protected virtual void OnPaintWell(PaintWellEventArgs e)
        {
            SmoothingMode oldSmooth = e.Graphics.SmoothingMode;
            e.Graphics.SmoothingMode = _SmoothingMode;
            try
            {

                Rectangle wellRect = e.WellRectangle;

                // An attached PaintWell handler turns default drawing off unless the handler sets
                // DefaultDrawing back to true; a WellRectangle the handler changes is then used
                // for that drawing.
                if (PaintWell != null)
                {
                    e.DefaultDrawing = false;
                    PaintWell(this, e);
                    wellRect = e.WellRectangle;
                }
                if (e.DefaultDrawing) //the control requested default drawing
                {
                    // One pixel is trimmed from each side so that neighbouring wells keep a gap
                    // showing the background.
                    wellRect.Inflate(-1, -1);

                    if (WellShape == WellShape.Rectangle)
                        e.Graphics.FillRectangle(e.WellBrush, wellRect);
                    else
                        e.Graphics.FillEllipse(e.WellBrush, wellRect);

                    // OnPaint passes Pens.Transparent, so default wells get no outline unless a
                    // handler supplies another pen.
                    if ((e.WellPen != null) && e.WellPen.Color != Color.Transparent)
                    {
                        // Width and height shrink by one because a GDI+ outline covers one pixel
                        // beyond the rectangle's right and bottom edges.
                        wellRect.Width -= 1;
                        wellRect.Height -= 1;
                        if (WellShape == WellShape.Rectangle)
                            e.Graphics.DrawRectangle(e.WellPen, wellRect);
                        else
                            e.Graphics.DrawEllipse(e.WellPen, wellRect);
                    }
                }
            }
            finally
            {
                e.Graphics.SmoothingMode = oldSmooth;
            }
        }

        /// <summary>
        /// Normalizes the signed span and widens it by one so both ends count. A press on column 5
        /// dragged to column 2 (X 5, Width -3) becomes X 2, Width 4, which covers columns 2 to 5.
        /// At rest the span becomes (0,0,1,1), which contains none of OnPaint's header queries
        /// because each passes -1 on at least one axis.
        /// </summary>
        public bool IsHeaderPushed(int row, int column)
        {
            Rectangle r = _downHeaders;
            if (r.Width < 0)
            {
                r.Offset(r.Width, 0);
                r.Width = -r.Width;
            }
            if (r.Height < 0)
            {
                r.Offset(0, r.Height);
                r.Height = -r.Height;
            }
            r.Width++;
            r.Height++;
            return r.Contains(column, row);
        }


        /// <summary>
        /// Paints the headers, then the wells that meet the clip rectangle. It then clips out the
        /// header-and-well block, fills what remains of the client area, and draws the focus frame
        /// without clipping. Brushes are created per paint and disposed by the using blocks.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle ctlRect;
            //draw the headers
            if (this._showHeaders)
                using (Brush backBrush = new SolidBrush(this.BackColor))
                using (Brush textBrush = new SolidBrush(this.ForeColor))
                {
                    //Corner header
                    ctlRect = this.HeaderRectangle(-1, -1);
                    if (e.ClipRectangle.IntersectsWith(ctlRect))
                        this.OnPaintHeader(new PaintHeaderEventArgs(
                            e.Graphics,
                            -1,
                            -1,
                            ctlRect,
                            IsHeaderPushed(-1, -1),
                            backBrush,
                            textBrush,
                            Font,
                            ""));

                    //row headers
                    for (int row = 0; row < this.Rows; row++)
                    {
                        ctlRect = this.HeaderRectangle(
                            row,
                            -1);
                        if (e.ClipRectangle.IntersectsWith(ctlRect))
                            this.OnPaintHeader(new PaintHeaderEventArgs(
                                e.Graphics,
                                row,
                                -1,
                                ctlRect,
                                IsHeaderPushed(row, -1),
                                backBrush,
                                textBrush,
                                Font,
                                this.HeaderLabel(row, -1)));
                    }

                    //column headers
                    for (int col = 0; col < this.Columns; col++)
                    {
                        ctlRect = HeaderRectangle(
                            -1,
                            col);
                        if (e.ClipRectangle.IntersectsWith(ctlRect))
                            this.OnPaintHeader(new PaintHeaderEventArgs(
                                e.Graphics,
                                -1,
                                col,
                                ctlRect,
                                IsHeaderPushed(-1, col),
                                backBrush,
                                textBrush,
                                this.Font,
                                this.HeaderLabel(-1, col)));
                    }
                }

            //Paint the wells - as selected
            using (Brush backBrush = new SolidBrush(this.BackColor))
            {
                for (int row = 0; row < this.Rows; row++)
                    for (int col = 0; col < this.Columns; col++)
                    {
                        ctlRect = this.WellRectangle(row, col);
                        // Wells outside the invalid region are skipped, which is why callers
                        // invalidate single wells.
                        if (e.ClipRectangle.IntersectsWith(ctlRect))
                        {
                            // The background is painted under each well first, and subclasses can
                            // skip this through EraseWellBackground.
                            if (EraseWellBackground())
                                e.Graphics.FillRectangle(backBrush, ctlRect);

                            bool sel = _platemap[row, col];
                            //the backBrush should not be semi-transparent - 
                            //this.backColor may look strange currently
                            this.OnPaintWell(new PaintWellEventArgs(e.Graphics,
                                row, col,
                                ctlRect,
                                sel,
                                sel ? SystemBrushes.Highlight : SystemBrushes.Window,
                                Pens.Transparent));
                        }
                    }

                //exclude the well area from the background fill
                e.Graphics.ExcludeClip(this.WellRectangle(-1, -1));
                //clear the background (non-well area)
                e.Graphics.FillRectangle(backBrush, this.ClientRectangle);
            }
            // The clip is reset so the focus frame can draw over areas excluded earlier.
            e.Graphics.ResetClip();
            if (ShouldDrawWellFocus())
                DrawWellFocus(e.Graphics);
        }


        /// <summary>
        /// Override hook; returning false leaves each well's background unpainted before
        /// OnPaintWell.
        /// </summary>
        protected virtual bool EraseWellBackground()
        {
            return true;
        }

        /// <summary>
        /// Override hook; returning false suppresses the focus frame at the end of OnPaint.
        /// </summary>
        protected virtual bool ShouldDrawWellFocus()
        {
            return true;
        }

        /// <summary>
        /// Left empty because OnPaint covers the whole client area itself, so the base background
        /// erase is not needed.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        #endregion
    }

    /// <summary>
    /// Well paint data. WellRectangle, DefaultDrawing, WellBrush and WellPen are writable so a
    /// PaintWell handler can change what the default drawing uses.
    /// </summary>
    public class PaintWellEventArgs : EventArgs
    {

        [Description("The graphics object to use for painting the well.")]
        public readonly Graphics Graphics;
        [Description("The row of the well.")]
        public readonly int Row;
        [Description("The column of the well.")]
        public readonly int Column;
        [Description("The rectangle in client coordinates of the well.")]
        public Rectangle WellRectangle;
        [Description("Indicates if the well is currently selected.")]
        public readonly bool Selected;
        [Description("The control will draw this well.")]
        public bool DefaultDrawing;
        [Description("The brush to use when filling the well rectangle if DefaultDrawing is true.")]
        public Brush WellBrush;
        [Description("The pen to use when outlining the well rectangle if DefaultDrawing is true.")]
        public Pen WellPen;

        public PaintWellEventArgs(Graphics g, int row, int column,
            Rectangle wellRectangle, bool selected, System.Drawing.Brush wellBrush, System.Drawing.Pen wellPen)
        {
            Graphics = g;
            Row = row;
            Column = column;
            WellRectangle = wellRectangle;
            Selected = selected;
            // Starts true; OnPaintWell turns it off when handlers are attached.
            DefaultDrawing = true;
            WellBrush = wellBrush;
            WellPen = wellPen;
        }
    }

    /// <summary>
    /// Header paint data. Row or Column is -1 on the header axis, and both are -1 for the corner.
    /// HeaderRectangle is fixed, while the text, brushes, font and the border and clip flags can be
    /// changed by a handler.
    /// </summary>
    public class PaintHeaderEventArgs : EventArgs
    {
        [Description("The graphics object to use for painting the well.")]
        public readonly Graphics Graphics;
        [Description("The row of the well.")]
        public readonly int Row;
        [Description("The column of the well.")]
        public readonly int Column;
        [Description("The rectangle in client coordinates of the header block.")]
        public readonly Rectangle HeaderRectangle;
        [Description("Indicates if the header is currently pushed.")]
        public readonly bool Pushed;
        [Description("The text to display in the header.")]
        public string HeaderText;
        [Description("The control will draw this header.")]
        public bool DefaultDrawing;
        [Description("Do not exclude the header area from the background fill.")]
        public bool ExcludeHeaderRectangle;
        [Description("The brush to use when filling the header rectangle if DefaultDrawing is true.")]
        public Brush HeaderBrush;
        [Description("The brush to use when drawing text if DefaultDrawing is true.")]
        public Brush HeaderForeBrush;
        [Description("Draw a raised (or sunken) border if DefaultDrawing is true.")]
        public bool Draw3DBorder;
        [Description("The font to use when drawing the header text if DefaultDrawing is true.")]
        public Font HeaderFont;

        public PaintHeaderEventArgs(Graphics g, int row, int column,
            Rectangle headerRectangle, bool pushed,
            Brush headerBrush, Brush headerForeBrush, Font headerFont,
            string headerText)
        {
            Graphics = g;
            Row = row;
            Column = column;
            HeaderRectangle = headerRectangle;
            Pushed = pushed;
            Draw3DBorder = true;
            DefaultDrawing = true;
            // True makes the default drawing exclude the header rectangle from the clip.
            ExcludeHeaderRectangle = true;
            HeaderBrush = headerBrush;
            HeaderForeBrush = headerForeBrush;
            HeaderFont = headerFont;
            HeaderText = headerText;
        }
    }

    /// <summary>
    /// Carries the region bounds and the candidate map. Handlers change the selection by editing
    /// NewSelection in place, since the control copies that same map into the live selection after
    /// the event. The bounds are -1 for programmatic changes.
    /// </summary>
    public class SelectionChangingEventArgs : EventArgs
    {
        private int _RowStart,
            _RowEnd,
            _ColumnStart,
            _ColumnEnd;
        private Platemap _NewSelection;
        private SelectionMode _SelectionMode;

        public SelectionChangingEventArgs(int rowStart,
            int rowEnd,
            int columnStart,
            int columnEnd,
            Platemap newSelection,
            SelectionMode selectionMode)
        {
            _RowStart = rowStart;
            _RowEnd = rowEnd;
            _ColumnStart = columnStart;
            _ColumnEnd = columnEnd;
            _NewSelection = newSelection;
            _SelectionMode = selectionMode;
        }
        public int RowStart
        {
            get { return _RowStart; }
        }
        public int RowEnd
        {
            get { return _RowEnd; }
        }
        public int ColumnStart
        {
            get { return this._ColumnStart; }
        }
        public int ColumnEnd
        {
            get { return this._ColumnEnd; }
        }
        public Platemap NewSelection
        {
            get { return _NewSelection; }
        }
        public SelectionMode SelectionMode
        {
            get { return _SelectionMode; }
        }
    }

    /// <summary>
    /// Row/column pair with helpers that convert between zero-based positions, labels such as B3
    /// with a 1-based column, and row-major indices.
    /// </summary>
    [System.Serializable]
    public struct PlateCoordinate
    {
        /// <summary>
        /// Row 0, column 0, whose label is "A1".
        /// </summary>
        public static readonly PlateCoordinate Empty = new PlateCoordinate(0, 0);

        private int _Row;
        private int _Column;

        public int Row
        {
            get { return this._Row; }
            set { this._Row = value; }
        }
        public int Column
        {
            get { return this._Column; }
            set { this._Column = value; }

        }
        public PlateCoordinate(int row, int column)
        {
            this._Row = row;
            this._Column = column;
        }
        /// <summary>
        /// Row 1, column 2 gives "B3".
        /// </summary>
        public override string ToString()
        {
            return PlateCoordinate.WellToLabel(this.Row, this.Column);
        }

        /// <summary>
        /// LabelToWell returns the column as written, so 1 is subtracted: "B3" parses to row 1,
        /// column 2. A label that LabelToWell rejects throws ArgumentException.
        /// </summary>
        public static PlateCoordinate Parse(string s)
        {
            int row, col;
            if (PlateCoordinate.LabelToWell(s, out row, out col))
                return new PlateCoordinate(row, col - 1);
            throw new ArgumentException(String.Format("Illegal PlateCoordinate format: '{0}'", s), "s");

        }
        /// <summary>
        /// Reads letters then digits, ignoring case and surrounding spaces; the first digit
        /// switches to the column part for the rest. The first letter gives row c-'A' and each
        /// repeat of the same letter adds 26, so "AA12" gives row 26. Mixed letters such as "AB1"
        /// and any letter after a digit fail. The digits build the column in base ten, returned
        /// 1-based as written.
        /// </summary>
        public static bool LabelToWell(string label, out int row, out int column)
        {
            row = 0;
            column = 0;
            char sep = '\0';
            bool isRow = true;
            label = label.ToUpper();
            label = label.Trim();
            for (int i = 0; i < label.Length; i++)
            {
                char c = label[i];
                if (isRow && char.IsNumber(c)) isRow = false;

                if (isRow)
                {
                    if (!char.IsLetter(c) || (sep != '\0' && c != sep))
                        return false;
                    else if (sep == '\0')
                    {
                        row = c - 'A';
                        sep = c;
                    }
                    else
                    {
                        row += 26;
                    }
                }
                else
                {
                    if (!char.IsNumber(c)) return false;
                    column = (int)((column * 10) + char.GetNumericValue(c));
                }
            }

            return true;
        }

        /// <summary>
        /// The letter for row%26 is repeated row/26+1 times: row 1 gives "B", row 27 gives "BB" and
        /// row 53 gives "BBB".
        /// </summary>
        public static string RowLabel(int row)
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            char c = Convert.ToChar(Convert.ToInt16('A') + row % 26);
            for (int j = 0; j <= row / 26; j++)
                s.Append(c);
            return s.ToString();
        }

        /// <summary>
        /// Builds the same row letters followed by the 1-based column. leadingZero pads columns 0
        /// to 8, so (0,4,true) gives "A05" while (0,9,true) gives "A10".
        /// </summary>
        public static string WellToLabel(int row, int column, bool leadingZero)
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            char c = Convert.ToChar(Convert.ToInt16('A') + row % 26);
            for (int j = 0; j <= row / 26; j++)
                s.Append(c);
            if (column < 9 & leadingZero) s.Append('0');
            s.Append(column + 1);

            return (s.ToString());
        }

        public static string WellToLabel(int row, int column)
        {
            return PlateCoordinate.WellToLabel(row, column, false);
        }

        /// <summary>
        /// Combines LabelToWell with row-major order. The column that LabelToWell returns is made
        /// zero-based, so with 12 columns "B3" gives 1*12+2 = 14. Returns -1 when the label does not
        /// parse.
        /// </summary>
        public static int LabelToIndex(string label, int columns)
        {
            int row, col;
            if (PlateCoordinate.LabelToWell(label, out row, out col))
                return row * columns + col - 1;
            return -1;
        }

        /// <summary>
        /// Row-major inverse of LabelToIndex: 14 with 12 columns gives row 1, column 2, which is
        /// "B3".
        /// </summary>
        public static string IndexToLabel(int index, int columns)
        {
            return WellToLabel(index / columns, index % columns);
        }

        /// <summary>
        /// Rejects indices outside 0 .. rows*columns-1 and sets both outputs to -1. Otherwise 14
        /// with 12 columns gives row 1 and column 14-12 = 2.
        /// </summary>
        public static bool IndexToWell(int index, int rows, int columns, out int row, out int column)
        {
            //bounds checking
            if (index < 0 || index >= (rows * columns))
            {
                row = -1;
                column = -1;
                return false;
            }
            row = index / columns;
            column = index - (row * columns);
            return true;
        }
        /// <summary>
        /// Row-major index with the column count as the first argument: (12, 1, 2) gives 14.
        /// </summary>
        public static int WellToIndex(int columns, int row, int column)
        {
            return (row * columns) + column;
        }
    }
}

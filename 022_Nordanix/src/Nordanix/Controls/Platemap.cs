namespace Nordanix.Controls
{
    using Microsoft.Win32.SafeHandles;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Text;
    using System.Security.Permissions;
    using System.Windows.Forms;

    /// <summary>
    /// Wells on a plate.  Supports item getting and setting with either a row and column or an index.  All Platemaps have a fixed size, default 8 rows x 12 columns, though another size can be given when the platemap is constructed.
    /// </summary>
    /// <remarks>
    /// Platemap uses a 0-based index for rows and columns.  Selected wells are represented by <c>true</c> and unselected wells by <c>false</c>.
    /// </remarks>
    [
    Serializable()
    ]
    public class Platemap : IEnumerable
    {
        #region Data

        /// <summary>
        /// An array of booleans
        /// </summary>
        /// <remarks>
        /// BitArray is used so that we can use the built in 
        /// binary operations on the wells, & AND ^ XOR, ~ NOT
        /// </remarks>
        private BitArray _wells;

        /// <summary>The number of columns in this plate.  Should not be changed after creation or with any wells selected.</summary>
        private int _cols;

        /// <summary>The number of rows in this plate.  Should not be changed after creation or with any wells selected.</summary>
        private int _rows;

        /// <summary>An event raised when the platemap changes</summary>
        [field: NonSerialized]
        public event EventHandler Changed;

        /// <summary>
        /// A value indicating how many time BeginUpdate has been called without calling EndUpdate.
        /// </summary>
        int _updateCount;

        #endregion  Data

        #region Construction

        /// <summary>
        /// Construct an empty platemap of 8 rows and 12 columns.
        /// </summary>
        public Platemap() : this(8, 12)
        {
        }   //	Construction():
        /// <summary>
        /// Construct an empty platemap
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <param name="cols">The columns.</param>
        /// <exception cref="ArgumentOutOfRangeException">When rows or cols is negative.</exception>
        public Platemap(int rows, int cols)
        {
            if (rows < 0)
            {
                throw new ArgumentOutOfRangeException("rows", rows, "Row count cannot be negative.");
            }
            if (cols < 0)
            {
                throw new ArgumentOutOfRangeException("cols", cols, "Column count cannot be negative.");
            }
            _rows = rows;
            _cols = cols;
            // Either count may be 0. That gives a plate with no wells, for which IsEmpty and
            // IsFull are both true.
            _wells = new BitArray(_rows * _cols);
        }   //	Construction():

        /// <summary>
        /// Create a copy of a Platemap.
        /// </summary>
        /// <param name="platemap">The platemap to copy.</param>
        public Platemap(Platemap platemap)
            : this(platemap.Rows, platemap.Columns)
        {
            // Replaces the array the chained constructor allocated. The copy has its own bits, no
            // Changed subscribers and an update count of 0.
            _wells = new BitArray(platemap._wells);
        }   //	Construction():

        #endregion  Construction

        #region Properties

        /// <summary>Is plate completely empty (no wells selected)</summary>
        /// <remarks>Returns <c>true</c> if no items are selected</remarks>
        /// <seealso cref="IsFull"/>
        /// <seealso cref="Count"/>
        /// <seealso cref="Clear"/>
        public bool IsEmpty 
        {
            get { 
                foreach (bool spot in _wells)
                    if (spot)
                        return false;
                return true;
            }
        }   //	IsEmpty bool property get

        /// <summary>Is plate completely full (all wells selected)</summary>
        /// <remarks>Returns <c>true</c> if all items are selected</remarks>
        /// <seealso cref="IsEmpty"/>
        /// <seealso cref="Count"/>
        /// <seealso cref="SelectAll"/>
        public bool IsFull
        {
            get
            {
                foreach (bool spot in _wells)
                    if (!spot)
                        return false;
                return true;
            }
        }   //	IsFull bool property get

        /// <summary>Gets whether all wells of a specific column are selected</summary>
        /// <param name="column">A zero-based column index.</param>
        /// <returns><c>true</c> if the column is selected.</returns>
        public bool ColumnSelected(int column)
        {
            // Out-of-range columns report false rather than throwing. The region covers rows
            // 0..Rows-1 of the one column.
            if (column >= 0 && column < _cols)
                return WellsSelected(SafeWellRegion(0,column,_rows-1,column));
            else
                return false;
        }	//	ColumnSelected()

        /// <summary>Gets whether all wells of a specific row are selected</summary>
        /// <param name="row">A zero-based row index.</param>
        /// <returns><c>true</c> if the row is selected.</returns>
        public bool RowSelected(int row)
        {
            // Out-of-range rows report false rather than throwing.
            if (row >= 0 && row < _rows)
                return WellsSelected(SafeWellRegion(row,0,row,_cols-1));
            else
                return false;
        }

        /// <summary>
        /// Make a rectangle that is guaranteed to be in bounds.
        /// </summary>
        /// <param name="startRow">The first row.</param>
        /// <param name="startCol">The first column.</param>
        /// <param name="endRow">The last row.</param>
        /// <param name="endCol">The last column.</param>
        /// <returns>A rectangle deliniating the requested rectangular region,
        /// and confined to being within the plate bounds.</returns>
        /// <remarks>
        /// If one or more of the incoming values is negative, then
        /// we will assume that Rows/Cols is refering to one of the
        /// unknown extrema.  That is, if startRow is -1, we assume
        /// that it refers to 0 and expand endRow to Rows - 1.
        /// </remarks>
        public Rectangle SafeWellRegion(int startRow, int startCol, int endRow, int endCol)
        {
            if (endRow < 0)
                endRow = 0;

            if (endCol < 0)
                endCol = 0;

            // A negative start means the whole span, so it overrides any end given; negative ends
            // were already clamped to 0 above. On an 8-row plate, SafeWellRegion(-1, 2, 5, 4)
            // gives rows 0..7 and columns 2..4.
            if (startRow < 0)
            {
                startRow = 0;
                endRow = _rows-1;
            }

            if (startCol < 0)
            {
                startCol = 0;
                endCol = _cols-1;
            }

            // Swapping comes after the negative-start handling and before clamping, so reversed
            // corners still give ascending bounds.
            if (startCol > endCol)
            {
                int tmp = startCol;
                startCol = endCol;
                endCol = tmp;
            }
            
            if (startRow > endRow)
            {
                int tmp = startRow;
		                startRow = endRow;
                endRow = tmp;
            }
            
            // Values past the last row or column clamp to it rather than failing. On 12 columns,
            // columns 20..25 collapse to column 11.
            startRow = Math.Min(startRow, _rows-1);
            endRow = Math.Min(endRow, _rows-1);
            startCol= Math.Min(startCol, _cols-1);
            endCol = Math.Min(endCol, _cols-1);

            // Width and height are end minus start, so the rectangle is inclusive: Right and
            // Bottom name the last column and row, not one past them. A single well has width and
            // height 0. Rows 1..3 in column 4 give Rectangle(4, 1, 0, 2).
            return new Rectangle(startCol, startRow, endCol-startCol, endRow-startRow);
        }

        /// <summary>
        /// Compare the dimensions and contents of two plates
        /// </summary>
        /// <param name="platemap">The plate map to compare against.</param>
        /// <returns><c>true</c> if the rows, cols and contents match.</returns>
        public bool ContentsEqual(Platemap platemap)
        {
            // platemap must not be null, since its fields are read directly. Maps of different
            // dimensions compare unequal instead of throwing.
            if (platemap._wells == null || _wells == null || platemap._rows != _rows || platemap._cols != _cols)
                return false;
            int i = 0;
            foreach (bool spot in _wells)
            {
                if (platemap._wells[i] != spot)
                    return false;
                i++;
            }
            return true;
        }   //	ContentsEqual()

        /// <summary>
        /// Returns a string representing a comma delimited list of selected ranges of
        /// selected wells.
        /// For example, if A1-A5 were selected, C3-C5 were selected, and E7 were selected, 
        /// the resulting string would be: "A1-A5,C3-C5,E7"</summary>
        /// <returns>Returns the string "Empty" if <see cref="IsEmpty"/> is true.  Returns
        /// "Full" if <see cref="IsFull"/> is true.  Otherwise, a comma delimited 
        /// list of all selected wells in all rows.  A completely selected row is
        /// listed as "Row" followed by the row label.  If the selected cols are
        /// continguous, then a start - end range is given.  The last col is 
        /// always inclusive.  A column may be selected by itself, in which case
        /// the range will not be listed.
        /// </returns>
        public override string ToString()
        {
            // Empty is tested before Full, so a plate with no wells prints "Empty".
            if (IsEmpty)
                return "Empty";

            if (IsFull)
                return "Full";

            //	wells are evaluated in row major order
            //	this ends up giving wells in range, like:
            //	A1-A5,C3-C5,E7
            ArrayList rangeList = new ArrayList();
            for (int row = 0; row < _rows; row++)
            {
                // A fully selected row collapses to one "Row" entry instead of a range.
                if (RowSelected(row))
                {
                    rangeList.Add("Row " + PlateCoordinate.RowLabel(row));
                    continue;
                }
                int colStart = -1;
                int col;
                // Runs never cross rows. Each maximal run of selected columns in a row becomes one
                // entry, or a single label when the run is one column long. Columns 0-4 and 6 give
                // a range followed by a single label.
                for (col = 0; col < _cols; col++)
                {
                    if (this[row,col])
                    {
                        if (colStart < 0)
                            colStart = col;
                        continue;
                    }
                    //	col not well selected, last one might be
                    if (colStart >= 0)
                    {
                        if (col-1 > colStart)
                            rangeList.Add(String.Format("{0}-{1}", WellToLabel(row,colStart), WellToLabel(row, col-1)));
                        else
                            rangeList.Add(WellToLabel(row, colStart));
                        colStart = -1;
                    }
                }
                // A run that reaches the last column is never closed inside the loop, so it is
                // emitted here.
                if (colStart >= 0)
                {
                    if (_cols-1 > colStart)
                        rangeList.Add(String.Format("{0}-{1}", WellToLabel(row ,colStart), WellToLabel(row, _cols-1)));
                    else
                        rangeList.Add(WellToLabel(row, colStart));
                }
            }
            return string.Join(",", (string[])rangeList.ToArray(typeof(string)));
        }

        /// <summary>
        /// Selects or deselects wells in a bounding rectangle defined by the coordinates provided.
        /// </summary>
        /// <param name="wellRegion">Coordinates of a region.</param>
        /// <param name="selected">true to select the wells in the defined region.  
        /// false to deselect the wells in the defined region.</param>
        public bool Select(Rectangle wellRegion, bool selected)
        {
            // The region is validated and normalized before any well changes. An out-of-bounds
            // region changes nothing and returns false.
            if (!ValidRegion(ref wellRegion))
                return false;
            // Both loops include Bottom and Right, matching the inclusive region convention. Each
            // changed well raises its own Changed unless inside BeginUpdate/EndUpdate.
            for (int row = wellRegion.Top; row <= wellRegion.Bottom; row++)
            {
                for (int col = wellRegion.Left; col <= wellRegion.Right; col++)
                    this[row,col] = selected;
            }
            return true;
        }

        /// <summary>
        /// Selects or deselects a given row of wells.
        /// </summary>
        /// <param name="row">The row to select.</param>
        /// <param name="selected">true to select the wells in the defined row.  
        /// false to deselect the wells in the defined row.</param>
        public bool SelectRow(int row, bool selected)
        {
            // Out-of-range rows return false and change nothing, instead of throwing.
            if (row < 0 || row >= _rows)
                return false;
            for (int col = 0; col < _cols; col++)
                this[row, col] = selected;
            return true;
        }

        /// <summary>
        /// Selects or deselects a given column of wells.
        /// </summary>
        /// <param name="column">The column to select.</param>
        /// <param name="selected">true to select the wells in the defined column.
        /// false to deselect the wells in the defined column.</param>
        public bool SelectColumn(int column, bool selected)
        {
            // Out-of-range columns return false and change nothing, instead of throwing.
            if (column < 0 || column >= _cols)
                return false;
            for (int row = 0; row < _rows; row++)
                this[row, column] = selected;
            return true;
        }

        /// <summary>
        /// Selects or deselects all of the wells in the microtiter plate.
        /// </summary>
        /// <param name="selected">true to select all wells,
        /// false to deselect all wells.</param>
        public void SelectAll(bool selected)
        {
            // Unlike the indexer, this raises Changed after every call outside an update, even
            // when no well changed value.
            if (Updating)
            {
                _wells.SetAll(selected);
                return;
            }

            _wells.SetAll(selected);
            OnChanged();
            return;
        }

        
        /// <summary>Clear the selection (no wells are selected)</summary>
        /// <seealso cref="IsEmpty"/>
        /// <seealso cref="Count"/>
        /// <seealso cref="IsFull"/>
        /// <seealso cref="SelectAll"/>
        public void Clear()
        {
            SelectAll(false);
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Convert a well label to row, column coordinates.
        /// </summary>
        /// <param name="label">The well label, like "A1" for the first well.</param>
        /// <param name="row">The target row.</param>
        /// <param name="col">The target column.</param>
        /// <returns><c>true</c> if the label is well formed.</returns>
        public static bool LabelToWell(string label, out int row, out int col)
        {
            return PlateCoordinate.LabelToWell(label, out row, out col);
        }   //	LabelToWell():

        /// <summary>
        /// Convert a well label to a 0-based index.
        /// </summary>
        /// <param name="label">The label, for example, A1."</param>
        /// <returns>A 0-based index.</returns>
        public int LabelToIndex(string label)
        {
            return PlateCoordinate.LabelToIndex(label, _cols);
        }


        /// <summary>Convert a row, column coordinate to a well label.</summary>
        /// <param name="row">The target row.</param>
        /// <param name="col">The target column.</param>
        /// <returns>A well label, such as "A1" for the first well.</returns>
        /// <exception cref="ArgumentException">When the provided row or column is
        /// out of range.  Row and column are 0-based.</exception>
        /// <seealso cref="LabelToWell(string,out int,out int)"/>
        /// <seealso cref="LabelToIndex(string)"/>
        public string WellToLabel(int row, int col)
        {
            // Validate throws for wells outside this plate before any label is built.
            this.Validate(row, col);
            return PlateCoordinate.WellToLabel(row, col);
        }

        /// <summary>
        /// Translate a 0-based index to a label (like, A1).
        /// </summary>
        /// <param name="index">The 0-based index of a well.</param>
        /// <returns>The well label.</returns>
        public string IndexToLabel(int index)
        {
            return PlateCoordinate.IndexToLabel(index, this.Columns);
        }

        /// <summary>
        /// Convert a 0-based index to a well coordinate.
        /// </summary>
        /// <param name="index">The index of a well.</param>
        /// <param name="row">The row of the well.</param>
        /// <param name="col">The column of the well.</param>
        /// <returns><c>true</c> if the index is valid.</returns>
        public bool IndexToWell(int index, out int row, out int col)
        {
            return PlateCoordinate.IndexToWell(index, this.Rows, this.Columns, out row, out col);
        }

        /// <summary>
        /// Ensures that the row and column are valid indices.
        /// </summary>
        /// <param name="row">A potential row index.</param>
        /// <param name="col">A potential col index.</param>
        internal void Validate(int row, int col)
        {
            // The messages give the inclusive upper bound, Rows - 1 or Columns - 1.
            if (row < 0 || row >= _rows)
                throw new ArgumentException(String.Format("row must be between 0 and {0}", _rows-1), "row");
            if (col < 0 || col >= _cols)
                throw new ArgumentException(String.Format("col must be between 0 and {0}", _cols-1), "col");
        }

        /// <summary>
        /// Ensure that the provided maps have matching dimensions.
        /// </summary>
        /// <param name="p1">The first platemap</param>
        /// <param name="p2">The second platemap</param>
        /// <remarks>This method should be called when implementing map 
        /// operators (&amp;|^!) and Copy(), to ensure that the maps
        /// are of a matching dimension format.</remarks>
        internal static void ValidateSizes(Platemap p1, Platemap p2)
        {
            if (p1.Rows != p2.Rows || p1.Columns != p2.Columns)
                throw new ArgumentException(String.Format("Platemaps must be in the same format to combine. ({0}x{1}) != ({2},{3})",
                    p1.Rows, p1.Columns, p2.Rows, p2.Columns));
        }

        /// <summary>
        /// Checks that a selection region is within the plate's boundaries.
        /// </summary>
        /// <param name="wellRegion">The desired wells to select.</param>
        /// <returns><c>true</c> if the selection region is valid (within the plate boundaries).
        /// The region is re-ordered so that the X and Y scales ascend left-to-right and top-to-bottom.</returns>
        /// <remarks>Valid regions on this plate must start at 0 or more and end before Rows (vertically)
        /// and Columns (horizontally).  Empty regions, or regions of length or width 1 are permitted.</remarks>
        public bool ValidRegion(ref Rectangle wellRegion)
        {
            // normalize the incoming rectangle so that X and Y scales
            // start at the smaller coordinate
            if (wellRegion.Width < 0)
            {
                // A negative width means X is the far edge. Moving X to Right (X + Width) flips
                // it: X = 5, Width = -3 becomes X = 2, Width = 3, covering columns 2..5.
                int tmp = -wellRegion.Width;
                wellRegion.X = wellRegion.Right;
                wellRegion.Width = tmp;
            }
            if (wellRegion.Height < 0)
            {
                int tmp = -wellRegion.Height;
                wellRegion.Y = wellRegion.Bottom;
                wellRegion.Height = tmp;
            }

            // Bounds use the inclusive convention, so Right must be below Columns and Bottom below
            // Rows. The normalized rectangle is written back to the caller through ref.
            return wellRegion.Left >= 0 && wellRegion.Right < _cols 
                && wellRegion.Top >= 0 && wellRegion.Bottom < _rows;
        }	//	ValidRegion()

        /// <summary>
        /// Get whether all of the wells in a range are selected.
        /// </summary>
        /// <param name="wellRegion">A rectangular region comprised of wells.  
        /// The region is normalized to ascending order.</param>
        /// <returns>Return <c>true</c> if all of the wells in the 
        /// normalized well region are selected.  <c>false</c> if
        /// one or more wells are unselected or the region is invalid.</returns>
        public bool WellsSelected(Rectangle wellRegion)
        {
            // An out-of-bounds region gives false rather than an exception.
            if (!ValidRegion(ref wellRegion))
                return false;

            for (int row = wellRegion.Top; row <= wellRegion.Bottom; row++)
            {
                for (int col = wellRegion.Left; col <= wellRegion.Right; col++)
                {
                    if (!this[row, col])
                        return false;
                }
            }
            return true;
        }   //	WellsSelected()

        /// <summary>
        /// Determines if the wells match the given platemap.
        /// </summary>
        /// <param name="platemap">The platemap containing the selections to test.</param>
        /// <returns><c>true</c> if all of the wells in the map are selected;
        /// otherwise <c>false</c>.</returns>
        public bool WellsSelected(Platemap platemap)
        {
            // Subset test: true when every well selected in platemap is also selected here, so an
            // empty platemap always matches. A size mismatch returns false, unlike the operators,
            // which throw.
            if (platemap._wells == null || _wells == null || platemap._rows != _rows || platemap._cols != _cols)
                return false;
            int i = 0;
            foreach (bool check in platemap._wells)
            {
                if (check && !_wells[i])
                    return false;
                i++;
            }
            return true;
        }   //	WellsSelected()

        /// <summary>Copy one platemap to another.</summary>
        /// <param name="platemap">The plate map to copy from.</param>
        /// <exception cref="ArgumentException">If the destination plate map
        /// does not match the source.</exception>
        /// <remarks>Changed events will be raised if this platemap was different from 
        /// <paramref name="platemap"/>.</remarks>
        public void Copy(Platemap platemap)
        {
            // Throws ArgumentException on a size mismatch before anything changes.
            ValidateSizes(this, platemap);
            // Snapshot taken before the bits are replaced; the change test below needs it.
            Platemap oldWells = new Platemap(this);
            // A fresh BitArray, so this map never shares storage with the source.
            _wells = new BitArray(platemap._wells);
            // XOR of old and new leaves a bit set only where a well changed. Changed therefore
            // fires once, and only when the contents really differ.
            oldWells ^= this;
            if (!oldWells.IsEmpty)
                OnChanged();
        }   //	Copy()

        /// <summary>
        /// Begin updating a number of wells.
        /// </summary>
        /// <remarks>
        /// BeginUpdate turns off raising of the <c>Changed</c> event. 
        /// <c>EndUpdate</c> restores this ability.
        /// </remarks>
        public void BeginUpdate()
        {
            // Updates nest: Changed stays off until every BeginUpdate has a matching EndUpdate.
            _updateCount++;
        }

        /// <summary>
        /// Turn update event for changes to the wells back on.
        /// </summary>
        public void EndUpdate()
        {
            // Extra EndUpdate calls are ignored, so the count never drops below 0. Ending an
            // update raises no Changed for the changes made during it.
            if (_updateCount > 0)
                _updateCount--;
        }

        /// <summary>
        /// Whether the update count is higher than zero.
        /// </summary>
        /// <remarks>
        /// Call <c>BeginUpdate()</c> to increment and <c>EndUpdate()</c> to decrement.
        /// </remarks>
        public bool Updating
        {
            get { return _updateCount > 0; }
        }

        /// <summary>Called when the collection changes</summary>
        /// <remarks>Raises the <see cref="Changed"/> event, if change events are allowed.</remarks>
        protected void OnChanged()
        {
            if (Updating)
                return;
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        #endregion  Methods

        #region Logical operators and indexer


        /// <summary>
        /// Intersect two platemaps' selections.
        /// </summary>
        /// <param name="p1">The first platemap.</param>
        /// <param name="p2">The second platemap.</param>
        /// <returns>The intersection of two platemaps.</returns>
        /// <exception cref="ArgumentException">When the platemaps don't have 
        /// the same rows or columns.</exception>
        public static Platemap operator &(Platemap p1, Platemap p2)
        {
            // Each operator returns a new map and leaves both operands unchanged. The result has
            // no Changed subscribers, so no event is raised. Mismatched sizes throw
            // ArgumentException.
            ValidateSizes(p1,p2);
            Platemap intersection = new Platemap(p1);
            intersection._wells.And(p2._wells);
            return intersection;
        }

        /// <summary>
        /// Union two platemaps' selections.
        /// </summary>
        /// <param name="p1">The first platemap.</param>
        /// <param name="p2">The second platemap.</param>
        /// <returns>The union of two platemaps.</returns>
        /// <exception cref="ArgumentException">When the platemaps don't have 
        /// the same rows or columns.</exception>
        public static Platemap operator |(Platemap p1, Platemap p2)
        {
            ValidateSizes(p1, p2);
            Platemap union = new Platemap(p1);
            union._wells.Or(p2._wells);
            return union;
        }	//	operator |()

        /// <summary>
        /// Exclusively-or two platemaps' selections.
        /// </summary>
        /// <param name="p1">The first platemap.</param>
        /// <param name="p2">The second platemap.</param>
        /// <returns>The exclusive or of two platemaps.</returns>
        /// <exception cref="ArgumentException">When the platemaps don't have 
        /// the same rows or columns.</exception>
        public static Platemap operator ^(Platemap p1, Platemap p2)
        {
            ValidateSizes(p1, p2);
            Platemap exclusiveOr = new Platemap(p1);
            exclusiveOr._wells.Xor(p2._wells);
            return exclusiveOr;
        }

        /// <summary>
        /// Invert a platemap's selections.
        /// </summary>
        /// <param name="p1">The first platemap.</param>
        /// <returns>The inverted selections</returns>
        public static Platemap operator !(Platemap p1)
        {
            // A copy is inverted, so p1 is left unchanged.
            Platemap invert = new Platemap(p1);
            invert._wells.Not();
            return invert;
        }


        /// <summary>Gets/sets a platemap item by row and column.</summary>
        /// <value>
        /// Indexed item.  The value <c>true</c> is returned if the well is selected and <c>false</c> if not.
        /// </value>
        /// <param name="Row">Well's row (zero based).</param>
        /// <param name="Col">Well's column (zero based).</param>
        /// <returns>Is the item selected?</returns>
        /// <exception cref="ArgumentException">When row or column are out of range.</exception>
        public bool this[int Row, int Col]
        {
            get
            {
                Validate(Row, Col);
                // Wells are stored row-major, with index = row * Columns + col. On 12 columns, row
                // 2, column 3 is index 27.
                return _wells[Row * _cols + Col];
            }
            set
            {
                Validate(Row, Col);
                // The set goes through the flat indexer, so change detection and raising Changed
                // happen in one place.
                this[Row * _cols + Col] = value;
            }
        }   //	this[] bool property get/set

        /// <summary>Gets/sets a platemap item by well coordinate.</summary>
        /// <value>
        /// Indexed item.  The value <c>true</c> is returned if the well is selected and <c>false</c> if not.
        /// </value>
        /// <param name="coord">Well coordinate (zero based).</param>
        /// <returns>Is the item selected?</returns>
        /// <exception cref="ArgumentException">When row or column are out of range.</exception>
        public bool this [PlateCoordinate coord]
        {
            get
            {
                return this[coord.Row, coord.Column];
            }
            set
            {
                this[coord.Row, coord.Column] = value;
            }
        }

        public bool this[int Index]
        {
            get
            {
                // There is no Validate here. An index outside 0..Rows*Columns-1 reaches BitArray,
                // which throws ArgumentOutOfRangeException rather than the ArgumentException of
                // the row-column indexer.
                return _wells[Index];
            }
            set
            {
                // Changed is raised only when the bit actually flips, so setting a well to its
                // current value is silent.
                if (value != _wells[Index])
                {
                    _wells[Index] = value;
                    OnChanged();
                }
            }
        }
        #endregion  Logical operators and indexer

        #region Properties

        /// <summary>
        /// The number of columns on this plate.
        /// </summary>
        public int Columns
        {
            get { return _cols; }
        }  //	Columns int property get

        /// <summary>
        /// The number of rows on this plate.
        /// </summary>
        public int Rows
        {
            get { return _rows; }
        }  //	Rows int property get

        /// <summary>
        /// The count of selected wells on the plate.
        /// </summary>
        public int Count
        {
            get
            {
                int count = 0;
                foreach (bool toCount in _wells)
                    if (toCount)
                        count++;
                return count;
            }
        }

        /// <summary>
        /// Return a list of the coordinates of the selected wells.
        /// </summary>
        public PlateCoordinate[] SelectedWells
        {
            get
            {
                // The array is sized by Count first and filled in one row-major pass, so wells
                // appear in index order. It is a snapshot that later selection changes don't
                // touch.
                PlateCoordinate[] wells = new PlateCoordinate[Count];
                int index = 0;
                int j;
                for (j = 0; j < _rows * _cols; j++)
                    if (_wells[j])
                    {
                        // This is the inverse of the row-major index. On 12 columns, index 27
                        // gives row 27/12 = 2 and column 27%12 = 3.
                        wells[index] = new PlateCoordinate(j/_cols, j%_cols);
                        index++;
                    }
                return wells;
            }
        }

        #endregion  Properties

        /// <summary>
        /// Enumerates all of the selected wells on the plate.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // foreach over a Platemap yields the PlateCoordinate of each selected well, not bools.
            // Because it walks a snapshot, the map may be changed inside the loop.
            return SelectedWells.GetEnumerator();
        }
    }
}

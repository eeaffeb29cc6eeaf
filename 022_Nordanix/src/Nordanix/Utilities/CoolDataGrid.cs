using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.ComponentModel;
using Nordanix.ResourceReader;
using Nordanix.Controls;

namespace Nordanix.Utilities
{
    /// <summary>
    /// Represents a DataSet-based grid of data items with optional formatting   
    /// </summary>
    /// <remarks>
    /// <h4>Features</h4>
    /// <ul>
    ///   <li> Optional sorting based on column contents.</li>
    ///   <li> Automatic column width adjustment to content.</li>
    ///   <li> Selectable single or multiple rows.</li>
    ///   <li> Custom content formatting.</li>
    /// </ul>
    /// </remarks>
    public class CoolDataGrid : DataGrid
    {
        /// <summary>
        /// Holds a copy of the set passed to GridSetup, so later changes to the caller's set are
        /// not shown.
        /// </summary>
        private DataSet ds;
        private int _width;
        private int _selCol;
        private bool _showFirstColumn;
        private bool _justSetup = true;
        private string _actEntry;
        private Point _mouse = new Point(0, 0);
        /// <summary>
        /// Indices of the selected rows in view order; the last entry is the anchor for Shift-range
        /// selection. It is passed by ref to the column styles, which share this list.
        /// </summary>
        private List<int> _selected = new List<int>();
        private List<string> _selectedName = new List<string>();
        /// <summary>
        /// Last key event seen; OnCurrentCellChanged reads its Shift and Control flags to decide
        /// whether to extend the selection.
        /// </summary>
        private KeyEventArgs _keys = new KeyEventArgs(Keys.A);
        /// <summary>
        /// Guards OnCurrentCellChanged against re-entry, since it sets CurrentRowIndex itself.
        /// </summary>
        private bool _inProgress;
        private bool _multiSelect;
        private ListSortDirection _direc;

        public event MouseDownRightEventHandler MouseDownRight;

        #region Construction/Destruction

        /// <summary>
        /// Creates a new CoolDataGrid instance
        /// </summary>
        /// <param name="top">Ordinate for the top of the grid control.</param>
        /// <param name="left">Ordinate for the left edge of the grid control.</param>
        /// <param name="height">Height, in pixels of the grid control.</param>
        /// <param name="width">Width, in pixels of the grid control.</param>
        /// <param name="ShowOnlyFirstColumn"></param>
        public CoolDataGrid(int top, int left, int height, int width, bool ShowOnlyFirstColumn)
        {
            Trace.WriteLine("CoolDataGrid: Creating new Grid");
            _showFirstColumn = ShowOnlyFirstColumn;

            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();

            this.AllowNavigation = false;
            this.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.BorderStyle = BorderStyle.Fixed3D;
            this.CaptionVisible = false;
            this.DataMember = "";
            this.Location = new System.Drawing.Point(left, top);
            this.Name = "dgSelectionList";
            this.ParentRowsVisible = false;
            this.PreferredColumnWidth = 80;
            this.ReadOnly = true;
            this.RowHeadersVisible = false;
            this.RowHeaderWidth = 80;
            this.Size = new System.Drawing.Size(width, height);
            this.TabIndex = 1;

            this.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        public CoolDataGrid() : this(16, 8, 240, 270, false) { }
        #endregion

        public void DoSetup()
        {
        }

        public List<string> GetListData()
        {
            List<string> data = new List<string>();
            // Skips the first item of each row and joins the rest with tabs, keeping a trailing
            // tab; a row with values 7, "a", "b" gives "a\tb\t".
            foreach (DataRowView dataRowView in ListManager.List)
            {
                string str = "";
                int skipped = 0;
                foreach (object obj in dataRowView.Row.ItemArray)
                {
                    if (skipped == 0)
                    {
                        ++skipped;
                    }
                    else
                    {
                        str = str + obj.ToString() + "\t";
                    }
                }
                data.Add(str);
            }
            return data;
        }

        /// <summary>
        /// Same as GetListData but keeps the raw values, still without the first column.
        /// </summary>
        public List<List<object>> GetListDataList()
        {
            List<List<object>> data = new List<List<object>>();
            foreach (DataRowView dataRowView in ListManager.List)
            {
                data.Add(new List<object>());
                bool isFirst = true;
                foreach (object obj in dataRowView.Row.ItemArray)
                {
                    if (isFirst)
                    {
                        isFirst = false;
                    }
                    else
                    {
                        data[data.Count - 1].Add(obj);
                    }
                }
            }
            return data;
        }
        /// <summary>
        /// Returns the number of rows of data being displayed in the grid at a given time.
        /// </summary>
        public int RowsCount
        {
            get
            {
                // Counts rows of the copied table, not rows visible in the view; throws before
                // GridSetup has run.
                return ds.Tables[0].Rows.Count;
            }
        }

        /// <summary>
        /// Sets or returns whether or not sorting is allowed in the grid.
        /// </summary>
        public bool AllowUserSorting
        {
            get
            {
                return base.AllowSorting;
            }
            set
            {
                base.AllowSorting = false;
            }
        }

        public bool MultiSelect
        {
            get { return this._multiSelect; }
            set { this._multiSelect = value; }
        }

        /// <summary>
        /// Causes all cell content within the specified column to be aligned according
        /// to the chosen direction.
        /// </summary>
        /// <param name="count">The index number of the column to be aligned.</param>
        /// <param name="type">The direction to align the content of the chosen column.</param>
        public void ColumnAlignment(int count, DataGridViewContentAlignment type)
        {
            // Only the horizontal part of the alignment is used; the vertical part is dropped.
            // Throws if no table style exists yet or the index is out of range.
            switch (type)
            {
                case DataGridViewContentAlignment.MiddleCenter:
                case DataGridViewContentAlignment.TopCenter:
                case DataGridViewContentAlignment.BottomCenter:
                    this.TableStyles[0].GridColumnStyles[count].Alignment = System.Windows.Forms.HorizontalAlignment.Center;
                    break;
                case DataGridViewContentAlignment.TopLeft:
                case DataGridViewContentAlignment.MiddleLeft:
                case DataGridViewContentAlignment.BottomLeft:
                    this.TableStyles[0].GridColumnStyles[count].Alignment = System.Windows.Forms.HorizontalAlignment.Left;
                    break;
                case DataGridViewContentAlignment.TopRight:
                case DataGridViewContentAlignment.MiddleRight:
                case DataGridViewContentAlignment.BottomRight:
                    this.TableStyles[0].GridColumnStyles[count].Alignment = System.Windows.Forms.HorizontalAlignment.Right;
                    break;
            }
        }

        /// <summary>
        /// Gets or sets the current column the cell cursor is in.
        /// </summary>
        public int ActiveColumn
        {
            get
            {
                return _selCol;
            }
            set
            {
                _selCol = value;
            }
        }

        #region Language
        /// <summary>
        /// Looks up a translated caption, using the caption when one is set and the column name
        /// otherwise.
        /// </summary>
        private void SetLanguageTexts(DataSet dsic)
        {
            for (int i = 0; i < dsic.Tables[0].Columns.Count; i++)
            {
                DataColumn dc = dsic.Tables[0].Columns[i];
                string text;
                if (dsic.Tables[0].Columns[i].Caption != "")
                {
                    text = dsic.Tables[0].Columns[i].Caption = Nordanix.ResourceReader.Resources.Text.GetText(dsic.Tables[0].Columns[i].Caption);
                }
                else
                {
                    text = dsic.Tables[0].Columns[i].Caption = Nordanix.ResourceReader.Resources.Text.GetText(dsic.Tables[0].Columns[i].ColumnName);
                }
                dc.Caption = text;
            }
        }
        #endregion  // Language

        /// <summary>
        /// Establishes grid content, layout and formatting.
        /// </summary>
        /// <param name="dsic">A reference to the DataSet containing the data to be displayed in the grid.
        /// Typically, this will contain a single table.</param>
        /// <param name="oldEntry">The value of the entry to be selected after the setup.</param>
        public void GridSetup(DataSet dsic, string oldEntry)
        {
            // Suppresses the CurrentCellChanged event while the grid is being rebuilt; cleared at
            // the end.
            _justSetup = true;
            _multiSelect = false;
            _selected.Clear();

            int i, _highestConst = 0;

            ds = dsic.Copy();
            SuspendLayout();
            BeginInit();
            GridLineStyle = DataGridLineStyle.None;
            ReadOnly = true;

            DataGridTableStyle ts = new DataGridTableStyle();
            ts.GridLineStyle = DataGridLineStyle.None;
            ts.MappingName = ds.Tables[0].ToString();
            ts.RowHeadersVisible = false;
            ts.AllowSorting = false;

            ApexDataView dv;
            // Finds the last column whose caption does not start with "Field_"; such columns only
            // carry hidden values for visible ones.
            for (i = 0; i < ds.Tables[0].Columns.Count; i++)
            {
                if (!ds.Tables[0].Columns[i].Caption.StartsWith("Field_"))
                    _highestConst = i;
            }

            if (_showFirstColumn)
                _highestConst = 1;

            // When the list has a Name column, the stored sort order is reset to Name ascending
            // before it is read back further down.
            if (ds.Tables[0].Columns["Name"] != null && ds.ExtendedProperties["ListName"] != null)
            {
                AppSetting.User.System[ds.ExtendedProperties["ListName"].ToString() + "SortOrder"] = "Name ASC";
            }

            // Set all column texts regarding to the chosen language
            SetLanguageTexts(ds);

            ts.GridColumnStyles.Clear();
            // Starts at 1, so the first column is never shown. Columns named "Field_" are left
            // out; they are read back through GetValue and GetValues.
            for (i = 1; i < ds.Tables[0].Columns.Count; i++)
            {
                if (!ds.Tables[0].Columns[i].Caption.StartsWith("Field_"))
                {
                    if (ds.Tables[0].Columns[i].DataType == typeof(bool))
                    {
                        DataGridBoolColumn dgc = new DataGridBoolColumn(this.Font, ref this._selected, ts.SelectionBackColor);
                        dgc.MappingName = this.ds.Tables[0].Columns[i].ColumnName.ToString();
                        dgc.HeaderText = this.ds.Tables[0].Columns[i].Caption.ToString();
                        dgc.ReadOnly = true;
                        dgc.NullText = "False";
                        dgc.Width = 80;
                        ts.GridColumnStyles.Add(dgc);
                    }
                    else if (ds.Tables[0].Columns[i].DataType == typeof(Image))
                    {
                        DataGridImageColumn dgc = new DataGridImageColumn(this.Font, ref this._selected, ts.SelectionBackColor);
                        dgc.MappingName = this.ds.Tables[0].Columns[i].ColumnName.ToString();
                        dgc.HeaderText = this.ds.Tables[0].Columns[i].Caption.ToString();
                        dgc.ReadOnly = true;
                        dgc.NullText = "False";
                        dgc.Width = 18;
                        ts.GridColumnStyles.Add(dgc);
                    }
                    else
                    {
                        DataGridTextColumn dgc = new DataGridTextColumn(this.Font, ref this._selected, ts.SelectionBackColor);
                        dgc.MappingName = this.ds.Tables[0].Columns[i].ColumnName.ToString();
                        dgc.HeaderText = this.ds.Tables[0].Columns[i].Caption.ToString();
                        dgc.ReadOnly = true;
                        dgc.NullText = "";
                        if (i < 2)
                            dgc.Width = 150;
                        else
                            dgc.Width = 80;
                        ts.GridColumnStyles.Add(dgc);
                    }
                }
            }

            this.TableStyles.Clear();
            this.TableStyles.Add(ts);
            // Must run after the style is attached, because it measures the headers of
            // TableStyles[0].
            SetColumnWidth();

            dv = new ApexDataView();
            dv.Table = ds.Tables[0];

            this.DataSource = dv;

            EndInit();
            ResumeLayout(true);

            _actEntry = oldEntry;
            try
            {
                // Reapplies the last stored sort column without toggling the direction; an unknown
                // column name is ignored.
                if (ds.ExtendedProperties["ListName"] != null && ListManager != null && ListManager.Count != 0)
                {
                    string old_column = AppSetting.User.System[ds.ExtendedProperties["ListName"].ToString() + "SortOrder", ""].ToString().Replace(" ASC", "").Replace(" DESC", "");

                    if (ds.Tables[0].Columns.Contains(old_column))
                        SortList(old_column, false);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("CoolDataGrid::GridSetup: " + ex.Message);
            }
            FindAndSetOldEntry();

            // Called with null so only the row selection is refreshed; base painting is skipped.
            OnPaint(null);
            Update();

            _justSetup = false;
        }

        private void FindAndSetOldEntry()
        {
            // Selects the row whose value in the active column equals the previous entry,
            // otherwise the first row; with an empty list nothing is selected.
            _selected.Clear();
            if (_actEntry != null && _actEntry != string.Empty)
            {
                for (int i = 0; i < this.ListManager.Count; i++)
                {
                    if (_actEntry == this[i, _selCol].ToString())
                    {
                        CurrentRowIndex = i;
                        _selected.Add(i);
                        return;
                    }
                }
            }
            try
            {
                if (_selected.Count == 0 && ListManager.Count > 0)
                {
                    _selected.Add(0);
                    CurrentRowIndex = 0;
                }
            }
            catch { }
        }

        /// <summary>
        /// Sets column widths based upon maximum potential width required to display
        /// the content for the column.
        /// </summary>
        protected void SetColumnWidth()
        {
            if (this.TableStyles.Count < 1)
                return;

            // Arrays are offset by one so that index i+1 matches table column i+1, since column 0
            // has no style.
            int[] width = new int[TableStyles[0].GridColumnStyles.Count + 1];
            string[] colname = new string[this.TableStyles[0].GridColumnStyles.Count + 1];
            string text = "";

            SuspendLayout();

            int maxwidth = this.Width;

            try
            {
                for (int i = 0; i < this.TableStyles[0].GridColumnStyles.Count; i++)
                {
                    colname[i + 1] = this.TableStyles[0].GridColumnStyles[i].HeaderText;
                }

                // Widens each column to its longest cell text plus padding. Bool and bitmap cells
                // count as two characters, and a matching "Field_" column can widen it further.
                // Example: header "Id", longest value "1234" becomes "1234XX".
                for (int i = 0; i < this.TableStyles[0].GridColumnStyles.Count; i++)
                {
                    string cn = this.ds.Tables[0].Columns[i + 1].ColumnName;
                    if (!ds.Tables[0].Columns[i + 1].Caption.StartsWith("Field_"))
                    {
                        for (int k = 0; k < ds.Tables[0].Rows.Count; k++)
                        {
                            if (ds.Tables[0].Rows[k][cn].GetType() == typeof(bool) || ds.Tables[0].Rows[k][cn].GetType() == typeof(Bitmap))
                                text = "XX";
                            else
                                text = ds.Tables[0].Rows[k][cn].ToString() + "XX";
                            if (colname[i + 1].Length < text.Length)
                                colname[i + 1] = text;

                            if (ds.Tables[0].Columns["Field_" + cn] != null)
                            {
                                text = ds.Tables[0].Rows[k]["Field_" + cn].ToString() + "X";
                                if (colname[i + 1].Length < text.Length)
                                    colname[i + 1] = text;
                            }
                        }
                    }
                }
                Graphics g = CreateGraphics();
                int totalwidth = 0;
                // Width is the measured text plus 10 pixels.
                for (int i = 0; i < this.TableStyles[0].GridColumnStyles.Count; i++)
                {
                    this.TableStyles[0].GridColumnStyles[i].Width = (int)g.MeasureString(colname[i + 1], this.Font).Width + 10;
                    totalwidth += this.TableStyles[0].GridColumnStyles[i].Width;
                }

                // Spreads leftover space evenly. Example: width 300, columns totalling 200 across
                // 2 columns gives (300-5-200)/2 = 47 extra each, on top of text plus 5.
                if (totalwidth < Width - 10)
                {
                    totalwidth = Width - 5 - totalwidth;
                    totalwidth /= this.TableStyles[0].GridColumnStyles.Count;
                    for (int i = 0; i < this.TableStyles[0].GridColumnStyles.Count; i++)
                    {
                        this.TableStyles[0].GridColumnStyles[i].Width = (int)g.MeasureString(colname[i + 1], this.Font).Width + 5 + totalwidth;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("CoolDataGrid: SetColumnWidth: " + e.Message);
            }
            ResumeLayout();
        }

        /// <summary>
        /// This overridden routine updates the grid item focus on a paint event. 
        /// </summary>
        /// <param name="e">A PaintEventArgs instance.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Keeps the current row highlighted on every repaint.
            if (this.CurrentRowIndex >= 0)
                Select(CurrentRowIndex);

            if (e != null)
                base.OnPaint(e);
        }

        /// <summary>
        /// Returns an array of strings representing the current selected items in the grid.
        /// </summary>
        public string[] GetValues
        {
            get
            {
                List<string> data = new List<string>();
                if (_selected.Count > 0)
                {
                    foreach (int i in _selected)
                    {
                        // For image cells, the text comes from the matching "Field_" column
                        // instead of the image; duplicates are dropped only for text cells.
                        if (this[i, _selCol].GetType() == typeof(Bitmap) || this[i, _selCol].GetType() == typeof(Image))
                        {
                            int iColumn = ds.Tables[0].Columns.IndexOf("Field_" + this.TableStyles[0].GridColumnStyles[_selCol].MappingName);
                            if (iColumn >= 0 && ((DataRowView)ListManager.Current).DataView[i].Row.ItemArray[iColumn] != DBNull.Value)
                                data.Add(((DataRowView)ListManager.Current).DataView[i].Row.ItemArray[iColumn].ToString());
                        }
                        else if (!data.Contains(this[i, _selCol].ToString()))
                            data.Add(this[i, _selCol].ToString());
                    }
                }
                return data.ToArray();
            }
        }

        /// <summary>
        /// Returns a string representing a list of the current selected
        /// items in the grid separated by "|"
        /// </summary>
        public string GetValuesString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (string item in GetValues)
                {
                    if (sb.Length > 0)
                        sb.Append('|');
                    sb.Append(item);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Returns the string that represents the value in the currently selected
        /// cell in the grid.
        /// </summary>
        public string GetValue
        {
            get
            {
                if (CurrentRowIndex < 0)
                    return "";

                if (this[CurrentRowIndex, _selCol].GetType() == typeof(Bitmap) || this[CurrentRowIndex, _selCol].GetType() == typeof(Image))
                {
                    int iColumn = ds.Tables[0].Columns.IndexOf("Field_" + this.TableStyles[0].GridColumnStyles[_selCol].MappingName);
                    if (iColumn < 0)
                        return "";
                    if (((DataRowView)ListManager.Current).DataView[CurrentRowIndex].Row.ItemArray[iColumn] != DBNull.Value)
                        return ((DataRowView)ListManager.Current).DataView[CurrentRowIndex].Row.ItemArray[iColumn].ToString();
                    else
                        return "";
                }
                return this[CurrentRowIndex, _selCol].ToString();
            }
        }

        /// <summary>
        /// Gets the instance of the grid being managed.
        /// </summary>
        public DataGrid GetGrid
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Method returning the table style for the grid.
        /// </summary>
        public DataGridTableStyle GetTableStyle
        {
            get
            {
                return this.TableStyles[0];
            }
        }

        /// <summary>
        /// This overridden routine performs a double-click function based 
        /// on cursor location.
        /// </summary>
        /// <param name="e">An instance of EventArgs.</param>
        protected override void OnDoubleClick(EventArgs e)
        {
            // Double-clicks off the rows, on a header or empty space, raise no event. The last
            // mouse-move position is used because EventArgs has no coordinates.
            if (HitTest(_mouse.X, _mouse.Y).Row < 0)
                return;

            Trace.WriteLine("CoolDataGrid: OnDoubleClick");
            base.OnDoubleClick(e);
        }

        /// <summary>
        /// Performs certain resize tasks when the grid size changes.
        /// </summary>
        /// <param name="e">An instance of EventArgs</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Widths are refitted only when the width changes, not the height.
            if (_width != this.Width)
            {
                this.SetColumnWidth();
                _width = this.Width;
            }
            base.OnSizeChanged(e);
        }


        /// <summary>
        /// This overridden method performs certain sorting functionality when a 
        /// mouse-up occurs within a column header.
        /// </summary>
        /// <param name="e">An instance of MouseEventArgs.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A click on a header, where the hit row is negative, sorts by that column and toggles
            // the direction, then restores the remembered entry. Any error is swallowed.
            try
            {
                ((DataRowView)ListManager.Current).DataView.Sort = "";
                base.OnMouseUp(e);
                if (this.HitTest(e.X, e.Y).Row < 0)
                {
                    string cn = this.TableStyles[0].GridColumnStyles[this.HitTest(e.X, e.Y).Column].MappingName;
                    SortList(cn, true);

                    FindAndSetOldEntry();
                }
            }
            catch { }
        }

        /// <summary>
        /// Sorts a list of items based on
        /// the specified column.
        /// </summary>
        /// <param name="columnName">The column name, representing the field within the underlying recordset, on which to sort.</param>
        /// <param name="changeDirection">A boolean whose value is used to set the direction (High->Low or vice versa)
        /// of the sorted list of items.</param>
        private void SortList(string columnName, bool changeDirection)
        {
            BusyDialog bd = null;

            try
            {
                if (changeDirection)
                    this._direc = this._direc == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;

                // Above 200 rows a busy dialog is shown while sorting; it is always closed in
                // finally.
                if (ListManager.List.Count > 200)
                {
                    bd = new BusyDialog(2, true, 0);
                    bd.DisplayText = string.Format("Sorting {0} - {1}, ({2} Items)...", Nordanix.ResourceReader.Resources.Text.GetText(columnName), this._direc, ListManager.List.Count);
                    bd.PerformStep();
                }
                ((IBindingList)ListManager.List).ApplySort(ListManager.GetItemProperties()[columnName], this._direc);

                this.Refresh();

                // Stored as "<column> ASC|DESC"; GridSetup strips the suffix to find the column
                // again.
                AppSetting.User.System[ds.ExtendedProperties["ListName"].ToString() + "SortOrder"] = string.Format("{0} {1}", ListManager.GetItemProperties()[columnName].DisplayName, this._direc == ListSortDirection.Ascending ? "ASC" : "DESC");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error CoolDataGrid: " + ex.Message);
            }
            finally
            {
                if (bd != null)
                {
                    bd.Close();
                    bd.Dispose();
                }
            }
        }

        public void ResetKeys()
        {
            _keys = new KeyEventArgs(Keys.None);
        }

        /// <summary>
        /// This overridden method captures any keys being pressed.
        /// </summary>
        /// <param name="ke">An instance of KeyEventArgs.</param>
        protected override void OnKeyDown(KeyEventArgs ke)
        {
            _keys = ke;
            base.OnKeyDown(ke);
        }

        /// <summary>
        /// This overridden method captures key releases.
        /// </summary>
        /// <param name="e">An instance of KeyEventArgs.</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            _keys = e;
            base.OnKeyUp(e);
        }

        /// <summary>
        /// This overridden method causes an event to be fired when a mouse click is pressed over
        /// one of the rows in the grid.
        /// </summary>
        /// <param name="e">An instance of MouseEventArgs.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            DataGrid.HitTestInfo hitTest = this.HitTest(e.X, e.Y);
            // A right-click on a row makes it current and reports the value of the active column.
            if (e.Button == MouseButtons.Right && hitTest.Type != DataGrid.HitTestType.ColumnHeader && hitTest.Row != -1)
            {
                this.CurrentRowIndex = hitTest.Row;
                if (this.MouseDownRight != null)
                {
                    string value = this[hitTest.Row, _selCol].ToString();
                    Trace.WriteLine(string.Format("CoolDataGrid: OnMouseDown X:{0} Y:{1}", e.X, e.Y));
                    this.MouseDownRight(e.X, e.Y, value);
                }
            }

            // A left click on a header clears the selection before sorting.
            if (e.Button == MouseButtons.Left && hitTest.Type == DataGrid.HitTestType.ColumnHeader)
                this._selected.Clear();

            base.OnMouseDown(e);
        }

        /// <summary>
        /// This overridden method gets the mouse position for use in other routines.
        /// </summary>
        /// <param name="e">An instance of MouseEventArgs.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            _mouse = new Point(e.X, e.Y);
            base.OnMouseMove(e);
        }


        /// <summary>
        /// Attempts to optimize grid performance by attempting to capture
        /// rows of items that have been selected, using
        /// combinations of Shift and Control keys and mouse clicks.  This causes
        /// the controlled grid to retain contiguous row selections.  Prevents the
        /// framework from taking the focus from the selected row, so that CRUD
        /// operations may be performed on a row that has been selected in the grid.
        /// </summary>
        /// <param name="e">An instance of EventArgs</param>
        protected override void OnCurrentCellChanged(EventArgs e)
        {
            // Ignores cell changes caused while the view is sorting, so the selection is not
            // altered by reordering.
            if (((ApexDataView)DataSource).IsInSorting) return;

            if (_inProgress)
                return;

            _inProgress = true;

            if (CurrentRowIndex >= 0)
            {
                // Without Shift or Control, or when multiselect is off, a click starts a new
                // selection.
                if (!_keys.Shift && !_keys.Control || !_multiSelect)
                {
                    _selected.Clear();
                }

                // Clicking an already selected row deselects it.
                if (_selected.Contains((CurrentRowIndex)))
                {
                    _selected.Remove(CurrentRowIndex);
                }

                else if (_keys.Shift && _selected.Count > 0)
                {
                    // Shift extends from the last selected row to the current one in either
                    // direction and skips rows already selected.
                    if (_selected[_selected.Count - 1] < CurrentRowIndex)
                    {
                        for (int i = _selected[_selected.Count - 1] + 1; i <= CurrentRowIndex; i++)
                            if (!_selected.Contains(i))
                                _selected.Add(i);
                    }
                    else
                    {
                        for (int i = _selected[_selected.Count - 1] - 1; i >= CurrentRowIndex; i--)
                            if (!_selected.Contains(i))
                                _selected.Add(i);
                    }
                }
                else
                    _selected.Add(CurrentRowIndex);

                // Never leaves the selection empty, so deselecting the only row reselects it.
                if (_selected.Count < 1)
                    _selected.Add(CurrentRowIndex);

                // The current row follows the last selected entry, which is remembered as the
                // entry to restore after sorting.
                this.CurrentRowIndex = _selected[_selected.Count - 1];
                _actEntry = this[CurrentRowIndex, _selCol].ToString();
            }
            Invalidate();
            Update();
            // The event is not raised during GridSetup.
            if (!_justSetup)
                base.OnCurrentCellChanged(e);
            _inProgress = false;
        }

        /// <summary>
        /// Overridden onPaintBackground method for the grid control.
        /// </summary>
        /// <param name="ebe">An instance of PaintEventArgs</param>
        protected override void OnPaintBackground(PaintEventArgs ebe)
        {
            base.OnPaintBackground(ebe);
        }
    }
}

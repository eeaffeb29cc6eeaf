using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Nordanix.Controls
{
	/// <summary>
	/// Stretch the last column of a ListView control to fit the width of the control.
	/// </summary>
	public class ListViewEx : System.Windows.Forms.ListView, System.ComponentModel.ISupportInitialize
	{
		private bool _stretchAfter;
		private double[] _columnWidths;
		private StretchMode _stretchMode = StretchMode.LastColumn;
		private int _autoSizeColumn = -1;
		private bool _updating;
		private HeaderCapture _header;
		private bool _columnResize = true;
		private bool _ShowInsertMarker;
		private bool _ScrollOnDrag = true;
		private bool _initializing;
		private int scrollMsg;
		private const int TimerID = 13;
	
		/// <summary>
		/// Initializes a new instance of the <see cref="ListViewEx"/> class.
		/// </summary>
		public ListViewEx() : base()
		{
			
		}

		/// <summary>
		/// Begins the initialization.
		/// </summary>
		public virtual void BeginInit()
		{
			_initializing = true;
		}


		/// <summary>
		/// Ends the initialization.
		/// </summary>
		public virtual void EndInit()
		{
			// Widths are cached while _initializing is still true, which blocks stretching. The
			// stretch happens only after the flag is cleared.
			CacheColumnWidths();
			_initializing = false;
			StretchColumns(ClientSize.Width);
		}


		[Category("ListView")]
		[Description("Allow the user to resize the columns with the mouse.")]
		[DefaultValue(true)]
		public bool ColumnResize
		{
			get
			{
				return _columnResize;
			}
			set
			{
				if (value != _columnResize)
				{
					_columnResize = value;

					// Before the handle exists, OnHandleCreated installs the capture if it is
					// still needed.
					if (IsHandleCreated)
						if (_columnResize)
							DisposeHeaderCapture();
						else
							RecreateHeaderCapture();
				}
			}
		}


		[Category("ListView")]
		[Description("Sets the mode for auto-sizing columns when in Detail view.")]
		[DefaultValue(StretchMode.LastColumn)]
		public StretchMode StretchMode
		{
			get
			{
				return _stretchMode;
			}
			set
			{
				if (value != _stretchMode)
				{
					_stretchMode = value;
					// Changing the mode drops the cached shares, so AllColumns does nothing until
					// RecalcColumnWidths rebuilds them.
					_columnWidths = null;
				}
			}
		}

		[Category("ListView")]
		[Description("Sets the index of the column to fill the remaining client area when StretchMode is set to ArbitraryColumn.")]
		[DefaultValue(-1)]
		public int AutoSizeColumn
		{
			get
			{
				return _autoSizeColumn;
			}
			set
			{
				// Setting any index, including -1, switches the mode to ArbitraryColumn. The
				// cached shares are left as they are.
				_autoSizeColumn = value;
				_stretchMode = StretchMode.ArbitraryColumn;
			}
		}


		[Category("ListView")]
		[Description("Displays an insert marker (in Detail View) during drag operations to provide feedback.")]
		[DefaultValue(false)]
		public bool ShowInsertMarker
		{
			get
			{
				return _ShowInsertMarker;
			}
			set
			{
				_ShowInsertMarker = value;
			}
		}


		[Category("Behavior")]
		[Description("Scrolls the items during drag operations that hover around the edges of the client area.")]
		[DefaultValue(true)]
		public bool ScrollOnDrag
		{
			get
			{
				return _ScrollOnDrag;
			}
			set
			{
				_ScrollOnDrag = value;
			}
		}


		[Category("ListView")]
		[Description("Returns the ClientRectangle, excluding the header area.")]
		[Browsable(false)]
		public System.Drawing.Rectangle ViewRectangle
		{
			get
			{
				Rectangle R = ClientRectangle;
				IntPtr header = NativeMethods.SendMessage(Handle, NativeMethods.LVM_GETHEADER, 0, 0);
				if (header != IntPtr.Zero)
				{
					NativeMethods.RECT r = new NativeMethods.RECT();
					if (NativeMethods.SendMessage(header, NativeMethods.HDM_GETITEMRECT, 0, ref r) != IntPtr.Zero)
					{
						R.Y += r.bottom - r.top;
						R.Height -= r.bottom - r.top;
					}
				}
				return R;
			}
		}

		[Browsable(false)]
		[Description("Indicates the item that the insert marker is just before for drag and drop operations.\r\nIf DropTarget is null, insert point is after the last item in the list.")]
		public ListViewItem DropTarget
		{
			get { return _DropTarget; }
		}

		/// <summary>
		/// Convert a "display order position" to the actual column index.
		/// </summary>
		public int ColumnOrderToIndex(int order)
		{
			return (int)NativeMethods.SendMessage(this.HeaderHandle, NativeMethods.HDM_ORDERTOINDEX, order, 0);
		}

		/// <summary>
		/// Convert an actual column index to a "display order position".
		/// </summary>
		public int ColumnIndexToOrder(int index)
		{
			NativeMethods.HDITEM hdi = new NativeMethods.HDITEM();
			hdi.mask = NativeMethods.HDI_ORDER;
			NativeMethods.SendMessage(this.HeaderHandle, NativeMethods.HDM_GETITEMA, index, ref hdi);
			return hdi.iOrder;
		}


		/// <summary>
		/// Calculates the difference in width between the control as specified and its client rectangle.
		/// </summary>
		protected int ClientWindowDifference()
		{
			NativeMethods.RECT wndRect;
			NativeMethods.GetWindowRect(Handle, out wndRect);
			return (wndRect.right - wndRect.left) - ClientSize.Width;
		}


		/// <summary>
		/// Destroys the cached column widths and recreates them.
		/// </summary>
		protected void RecalcColumnWidths()
		{
			_columnWidths = null;
			CacheColumnWidths();
			StretchColumns(ClientSize.Width);
		}

		/// <summary>
		/// Caches the current column widths.
		/// </summary>
		protected void CacheColumnWidths()
		{
			// Runs only once per cache, and never with no columns. Each entry is a column's share
			// of the summed width, e.g. widths 100, 300 give 0.25 and 0.75. If every column is
			// zero wide the division gives NaN.
			if (_columnWidths != null || Columns.Count == 0)
				return;
			double total = 0;
			for (int i = 0; i < Columns.Count; i++)
				total += Columns[i].Width;
			_columnWidths = new double[Columns.Count];
			for (int i = 0; i < Columns.Count; i++)
				_columnWidths[i] = Columns[i].Width / total;
		}


		/// <summary>
		/// Sets a specific column to automatically fill the width of the client rectangle.
		/// </summary>
		/// <param name="columnIndex">Zero based index of the column.</param>
		/// <param name="width">The new width of the control.</param>
		protected void StretchColumn(int columnIndex, int width)
		{
			// Out-of-range indexes are ignored, so Columns.Count - 1 on an empty list or an unset
			// AutoSizeColumn does nothing.
			if (_initializing || columnIndex < 0 || columnIndex >= Columns.Count)
				return;
			// The target column takes whatever the others leave. In a 500-pixel client with the
			// other columns at 120 and 180, it becomes 200 wide, or negative if the others already
			// overflow.
			int columnsWidth = width;
			for (int i = 0; i < Columns.Count; i++)
				if(i != columnIndex)
					columnsWidth -= Columns[i].Width;
			// Setting Width sends LVM_SETCOLUMNWIDTH and header notifications back through
			// WndProc. _updating stops those from recaching the widths or stretching again.
			_updating = true;
			try
			{
				Columns[columnIndex].Width = columnsWidth;
			}
			finally
			{
				_updating = false;
			}
		}

		/// <summary>
		/// Sets every column to percentage of the whole width.
		/// </summary>
		/// <param name="width">The new width of the control.</param>
		protected void StretchAllColumns(int width)
		{
			// The shares must be cached first, so nothing happens before EndInit or
			// RecalcColumnWidths has run, or after StretchMode cleared the cache.
			if (_initializing || _columnWidths == null || Columns.Count == 0)
				return;

			int columnsWidth = width;
			int columnWidth = 0;
			int controlWidth = 0;
			// Width here is the control's outer width. This path runs only when the caller passes
			// that width rather than a client width.
			bool currentSizing = (width == Width);
			_updating = true;
			try
			{
				if (currentSizing)
					for (int i = 0; i < Columns.Count; i++)
						controlWidth += Columns[i].Width;

				// Every column but the last takes its share of the width. The last column takes
				// the remainder, so rounding never leaves a gap; for example, 0.25 and 0.75 of 401
				// give 100 and 301.
				for (int i = 0; i < Columns.Count - 1; i++)
				{
					double percent = _columnWidths[i];
					columnWidth = Columns[i].Width;
					// A ColumnSize handler can replace the share or the pixel width. When
					// UsePercent is false, the width the handler returned is kept as it is.
					if (GetColumnSize(width, i, ref percent, ref columnWidth))
						columnWidth = (int)Math.Round(percent * width);
					if (currentSizing)
					{
						controlWidth = controlWidth - Columns[i].Width + columnWidth;
						if (controlWidth > width)
							Columns[i + 1].Width = Columns[i + 1].Width - (controlWidth + columnWidth - width);
					}
					Columns[i].Width = columnWidth;
					columnsWidth -= columnWidth;
				}
				Columns[Columns.Count - 1].Width = columnsWidth;
			}
			finally
			{
				_updating = false;
			}
		}


		/// <summary>
		/// Sets the column widths to the current setting.
		/// </summary>
		/// <param name="width">The new width of the control.</param>
		protected virtual void StretchColumns(int width)
		{
			// Stretching needs a native handle and a finished initialization. ArbitraryColumn does
			// nothing until AutoSizeColumn has been set to 0 or more.
			if (_initializing || (_stretchMode == StretchMode.ArbitraryColumn && AutoSizeColumn < 0) || !IsHandleCreated)
				return;
			switch (_stretchMode)
			{
				case StretchMode.FirstColumn:
					StretchColumn(0, width);
					break;
				case StretchMode.LastColumn:
					StretchColumn(Columns.Count - 1, width);
					break;
				case StretchMode.ArbitraryColumn:
					StretchColumn(AutoSizeColumn, width);
					break;
				case StretchMode.AllColumns:
					StretchAllColumns(width);
					break;
			}
		}


		/// <summary>
		/// Disposes of the header capture.
		/// </summary>
		protected void DisposeHeaderCapture()
		{
			if (_header != null)
			{
				_header.ReleaseHandle();
				_header = null;
			}
		}

		protected IntPtr HeaderHandle
		{
			get { return NativeMethods.SendMessage(Handle, NativeMethods.LVM_GETHEADER, 0, 0); }
		}

		/// <summary>
		/// Recreates the header capture.
		/// </summary>
		protected void RecreateHeaderCapture()
		{
			DisposeHeaderCapture();
			IntPtr header = HeaderHandle;
			if (header != IntPtr.Zero)
				_header = new HeaderCapture(header);
		}

		/// <summary>
		/// Occurs when the StretchMode is set to AllColumns for each column.
		/// </summary>
		[Category("ListView")]
		[Description("This event will fire when the StretchMode is set to AllColumns.\nSet the PercentWidth to a value between 0 and 1.")]
		public event ListViewColumnSizeEventHandler ColumnSize;
		/// <summary>
		/// Raises the <see cref="E:ColumnSizeEvent"/> event.
		/// </summary>
		protected void OnColumnSize(ListViewColumnSizeEventArgs e)
		{
			if (ColumnSize != null)
				ColumnSize(this, e);
		}


		/// <summary>
		/// Determines width that a column should use.
		/// </summary>
		/// <param name="width">The client width.</param>
		/// <param name="colIndex">Index of the column.</param>
		/// <param name="percent">The cached share of the width.</param>
		/// <param name="colWidth">The current width of the column.</param>
		/// <returns>True if %width should be used.</returns>
		protected bool GetColumnSize(int width, int colIndex, ref double percent, ref int colWidth)
		{
			ListViewColumnSizeEventArgs e = new ListViewColumnSizeEventArgs(width, colIndex, percent, colWidth);
			OnColumnSize(e);
			percent = e.PercentWidth;
			colWidth = e.ColumnWidth;
			return e.UsePercent;
		}


		protected override void OnHandleCreated(System.EventArgs e)
		{
			base.OnHandleCreated(e);
			if (!_columnResize)
				RecreateHeaderCapture();
		}


		protected override void SetBoundsCore(int x, int y, int width, int height, System.Windows.Forms.BoundsSpecified specified)
		{
			if (IsHandleCreated)
			{
				// When the control grows, the client area has not changed yet, so stretching waits
				// for OnResize. When it shrinks, the columns are narrowed before the resize, using
				// the new width minus the border and scrollbar difference.
				_stretchAfter = width > Width;
				if (!_stretchAfter)
					StretchColumns(width - ClientWindowDifference());
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}

		protected override void OnResize(EventArgs e)
		{
			if (_stretchAfter && IsHandleCreated)
				StretchColumns(ClientSize.Width);
			base.OnResize(e);
		}


		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case NativeMethods.LVM_INSERTCOLUMNA:
				case NativeMethods.LVM_INSERTCOLUMNW:
					{
						NativeMethods.LVCOLUMN column = (NativeMethods.LVCOLUMN)m.GetLParam(typeof(NativeMethods.LVCOLUMN));
						// Before the insert, the client width minus the new column's cx is
						// stretched over the existing columns.
						StretchColumns(ClientSize.Width - column.cx);
					}
					break;
				case NativeMethods.WM_TIMER:
					if ((int)m.WParam == TimerID)
						HandleScrollingTimer();
					break;
			}

			// When ColumnResize is false, a result of 1 to begin-track and divider double-click
			// notifications cancels the resize. Those messages never reach the base class.
			if (m.Msg == NativeMethods.WM_NOTIFY)
			{
				NativeMethods.NMHDR nmhdr = (NativeMethods.NMHDR)m.GetLParam(typeof(NativeMethods.NMHDR));
				if (!_columnResize)
				{
					// Preventing the column from resizing involves trapping two notification codes.
					// -326 / -306	Header Control's item divider as it begins to be tracked.
					// -325 / -305	Header Control's item divider as it is being double-clicked.
					if (nmhdr.code == (NativeMethods.HDN_BEGINTRACKW) || nmhdr.code == (NativeMethods.HDN_BEGINTRACKA) ||
						nmhdr.code == (NativeMethods.HDN_DIVIDERDBLCLICKW) || nmhdr.code == (NativeMethods.HDN_DIVIDERDBLCLICKA))
						m.Result = (IntPtr)1;
					else
						base.WndProc(ref m);
				}
				else
				{
					// Runs after the base handling so the header reflects the change before the
					// columns are stretched again.
					base.WndProc(ref m);
					switch (nmhdr.code)
					{
						case NativeMethods.HDN_TRACKW:
						case NativeMethods.HDN_TRACKA:
						case NativeMethods.HDN_ENDTRACKW:
						case NativeMethods.HDN_ENDTRACKA:
						case NativeMethods.HDN_BEGINTRACKW:
						case NativeMethods.HDN_BEGINTRACKA:
						case NativeMethods.HDN_ITEMCHANGEDW:
						case NativeMethods.HDN_ITEMCHANGEDA:
						case NativeMethods.HDN_ITEMCHANGINGW:
						case NativeMethods.HDN_ITEMCHANGINGA:
							if (!_updating)
								StretchColumns(ClientSize.Width);
							break;
						case NativeMethods.HDN_BEGINDRAG:
						case NativeMethods.HDN_ENDDRAG:
							// Forward it to the owner if it is a drag-drop event
							NativeMethods.NMHEADER hdInfo = (NativeMethods.NMHEADER)m.GetLParam(typeof(NativeMethods.NMHEADER));
							ColumnDragEventArgs e = new ColumnDragEventArgs(hdInfo.iItem);
							if (nmhdr.code == NativeMethods.HDN_BEGINDRAG)
								OnColumnBeginDrag(e);
							else
								OnColumnEndDrag(e);
							// A nonzero result cancels the header drag when a handler sets Cancel.
							m.Result = (e.Cancel) ? (IntPtr)1 : (IntPtr)0;
							break;
					}
				}
			} else
				base.WndProc(ref m);
			switch (m.Msg)
			{
				case NativeMethods.WM_HSCROLL:
				case NativeMethods.WM_VSCROLL:
				case NativeMethods.LVM_INSERTITEMA:
				case NativeMethods.LVM_DELETEITEM:
				case NativeMethods.LVM_DELETEALLITEMS:
				case NativeMethods.LVM_INSERTITEMW:
					StretchColumns(ClientSize.Width);
					break;
				case NativeMethods.LVM_INSERTCOLUMNA:
				case NativeMethods.LVM_INSERTCOLUMNW:
				case NativeMethods.LVM_DELETECOLUMN:
					// Posted rather than handled at once, because the column collection is not yet
					// updated while the insert or delete message is running. The message is
					// handled by the case below.
					NativeMethods.PostMessage(base.Handle, NativeMethods.WM_USER + 1000, 0, 0);
					break;
				case NativeMethods.LVM_SETCOLUMNWIDTH:
					// A width set by a user or by code outside the stretch logic becomes the new
					// baseline for the shares.
					if (!_updating)
						RecalcColumnWidths();
					break;
				case NativeMethods.WM_USER + 1000:
					RecalcColumnWidths();
					break;
			}
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter(e);
			if (e.Effect != DragDropEffects.None)
				SetInsert(e.X, e.Y, true);
		}

		protected override void OnDragLeave(EventArgs e)
		{
			StopDragScrolling();
			SetInsert(NoItem, true);
			base.OnDragLeave(e);
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			DoDragScrolling(e.X, e.Y);
			base.OnDragOver(e);
			if (e.Effect != DragDropEffects.None)
				SetInsert(e.X, e.Y, true);
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			StopDragScrolling();
			SetInsert(NoItem, false);
			base.OnDragDrop(e);
		}

		#region Drag and Drop

		public event CanInsertEventHandler CanInsert;

		protected void DoDragScrolling(int x, int y)
		{
			if (!_ScrollOnDrag)
				return;
			Point pt = this.PointToClient(new Point(x, y));
			Rectangle R = this.ViewRectangle;
			// The top or bottom 8 pixels of the item area, below the header, start line scrolling.
			// Anywhere else stops it.
			if (pt.Y <= R.Top + 8)
				SetScrollMsg(NativeMethods.SB_LINEUP);
			else if (pt.Y >= R.Bottom - 8)
				SetScrollMsg(NativeMethods.SB_LINEDOWN);
			else
				StopDragScrolling();
		}

		protected void SetScrollMsg(int msg)
		{
			scrollMsg = msg;
			// Scrolls one line immediately, then repeats every 200 ms on the timer until the
			// scroll range edge is reached.
			if (ShouldScroll())
			{
				StartDragScrolling();
				HandleScrollingTimer();
			}
		}

		protected void StartDragScrolling()
		{
			NativeMethods.SetTimer(Handle, TimerID, 200, IntPtr.Zero);
		}

		protected void StopDragScrolling()
		{
			NativeMethods.KillTimer(Handle, TimerID);
		}

		protected bool IsScrollAtTop()
		{
			int min = 0;
			int max = 0;
			if (NativeMethods.GetScrollRange(Handle, NativeMethods.SB_VERT, ref min, ref max))
				return NativeMethods.GetScrollPos(Handle, NativeMethods.SB_VERT) == min;
			return false;
		}

		protected bool IsScrollAtBottom()
		{
			int min = 0;
			int max = 0;
			if (NativeMethods.GetScrollRange(Handle, NativeMethods.SB_VERT, ref min, ref max))
				return NativeMethods.GetScrollPos(Handle, NativeMethods.SB_VERT) == max;
			return false;
		}

		protected bool ShouldScroll()
		{
			return scrollMsg == NativeMethods.SB_LINEUP && !IsScrollAtTop() || scrollMsg == NativeMethods.SB_LINEDOWN && !IsScrollAtBottom();
		}

		protected void HandleScrollingTimer()
		{
			// The marker is drawn by XOR, so it is erased before scrolling and redrawn afterwards.
			// Otherwise the scrolled pixels leave a stale line.
			DrawInsertAt(_LastItem);
			NativeMethods.SendMessage(Handle, NativeMethods.WM_VSCROLL, scrollMsg, 0);
			DrawInsertAt(_LastItem);
			if (!ShouldScroll())
				StopDragScrolling(); // No longer able to scroll, so stop trying.
		}

		protected bool CanInsertAt(ListViewItem item)
		{
			ListViewItemCancelEventArgs e = new ListViewItemCancelEventArgs(item);
			OnCanInsert(e);
			return !e.Cancel;
		}

		protected virtual void OnCanInsert(ListViewItemCancelEventArgs e)
		{
			if (CanInsert != null)
				CanInsert(this, e);
		}

		private ListViewItem _DropTarget;
		private ListViewItem _LastItem = NoItem;
		/// <summary>
		/// Sentinel meaning "no marker shown". It is distinct from null, which means "insert after
		/// the last item".
		/// </summary>
		private static ListViewItem NoItem = new ListViewItem(); // Place holder item for inserting into a ListView when it is empty.

		/// <summary>
		/// Draws the insertion marker for a given item.
		/// </summary>
		protected void DrawInsertAt(ListViewItem item)
		{
			//Note: ControlPaint.DrawReversibleLine() is your friend.
			if (!_ShowInsertMarker || item == NoItem)
				return;

			// This draws a line above the specified item.
			Point ptStart = Point.Empty;
			Point ptEnd = Point.Empty;
			Rectangle R;
			ptEnd.X = ClientSize.Width - 2;
			ptStart.X = 1;
			if (item == null)
			{
				if (Items.Count > 0)
				{
					R = GetItemRect(Items.Count - 1);
					ptStart.Y = R.Bottom;
				}
			}
			else
			{
				R = GetItemRect(item.Index);
				ptStart.Y = R.Top;
			}
			ptEnd.Y = ptStart.Y;

			R = this.ViewRectangle;
			// Any point outside the area below the header is skipped, so the marker never paints
			// over the header or outside the list.
			if (!R.Contains(ptStart) || !R.Contains(ptEnd))
				return;

			ptStart = PointToScreen(ptStart);
			ptEnd = PointToScreen(ptEnd);

			// Left edge
			System.Windows.Forms.ControlPaint.DrawReversibleLine(new Point(ptStart.X, ptStart.Y - 2),
				new Point(ptStart.X + 1, ptStart.Y - 1), SystemColors.Window);
			System.Windows.Forms.ControlPaint.DrawReversibleLine(new Point(ptStart.X, ptStart.Y + 1),
				new Point(ptStart.X + 1, ptStart.Y), SystemColors.Window);

			// Right edge
			System.Windows.Forms.ControlPaint.DrawReversibleLine(new Point(ptEnd.X, ptStart.Y - 2),
				new Point(ptEnd.X - 1, ptStart.Y - 1), SystemColors.Window);
			System.Windows.Forms.ControlPaint.DrawReversibleLine(new Point(ptEnd.X, ptStart.Y + 1),
				new Point(ptEnd.X - 1, ptStart.Y), SystemColors.Window);

			// The actual line.			
			System.Windows.Forms.ControlPaint.DrawReversibleLine(new Point(ptStart.X + 1, ptStart.Y - 1),
				new Point(ptEnd.X, ptStart.Y - 1), SystemColors.Window);
			System.Windows.Forms.ControlPaint.DrawReversibleLine(new Point(ptStart.X + 1, ptStart.Y),
				new Point(ptEnd.X, ptStart.Y), SystemColors.Window);
		}

		/// <summary>
		/// Sets the insertion point to the specified item.
		/// </summary>
		/// <param name="item">Item to set as the insert point.</param>
		/// <param name="setDropTarget">If true, marks that item has the current drag and drop target.</param>
		protected void SetInsert(ListViewItem item, bool setDropTarget)
		{
			// The old marker is erased and the new one drawn, because a second XOR draw of the
			// same line removes it. Repeating the same item would toggle the marker off, so it
			// returns early. Positions rejected by CanInsert keep the previous marker.
			if (item == _LastItem || (item != NoItem && !CanInsertAt(item)))
				return;
			DrawInsertAt(_LastItem);
			_LastItem = item;
			if (setDropTarget)
				if (item == NoItem)
					_DropTarget = null;
				else
					_DropTarget = item;
			DrawInsertAt(_LastItem);
		}

		/// <summary>
		/// Sets the insertion marker (for Detail view).
		/// </summary>
		/// <param name="x">Screen X position of drop.</param>
		/// <param name="y">Screen Y position of drop.</param>
		/// <param name="setDropTarget">If true, changes which item that the DropTarget points to.</param>
		protected void SetInsert(int x, int y, bool setDropTarget)
		{
			if (View != View.Details)
				return;
			Point pt = PointToClient(new Point(x, y));
			// Hit-testing at x = 2 finds the row whatever the horizontal position. Below a row's
			// midpoint, the insert point moves to the next item, or to null after the last one.
			ListViewItem itemFound = GetItemAt(2, pt.Y);
			if (itemFound == null)
			{
				// Above the first row, which is in the header area, the insert point is the first
				// item. Below all rows, itemFound stays null, meaning the end of the list.
				if (pt.Y <= ViewRectangle.Top && Items.Count > 0)
					itemFound = Items[0];
			}
			else
			{
				Rectangle R = GetItemRect(itemFound.Index, ItemBoundsPortion.Entire);
				if (pt.Y > R.Top + R.Height / 2)
					if (itemFound.Index >= Items.Count - 1)
						itemFound = null;
					else
						itemFound = Items[itemFound.Index + 1];
			}
			SetInsert(itemFound, setDropTarget);
		}

		/// <summary>
		/// Raises the <see cref="E:ColumnBeginDrag"/> event.
		/// </summary>
		protected virtual void OnColumnBeginDrag(ColumnDragEventArgs e)
		{
			if (ColumnBeginDrag != null)
				ColumnBeginDrag(this, e);
		}

		/// <summary>
		/// Raises the <see cref="E:ColumnEndDrag"/> event.
		/// </summary>
		protected virtual void OnColumnEndDrag(ColumnDragEventArgs e)
		{
			if (ColumnEndDrag != null)
				ColumnEndDrag(this, e);
		}

		/// <summary>
		/// Forwards drag/drop column informaqtion to a parent object notifying of the drag/drop event beginning.
		/// </summary>
		public event ColumnDragEventHandler ColumnBeginDrag;
		/// <summary>
		/// Forwards drag/drop column informaqtion to a parent object notifying of the drag/drop event ending.
		/// </summary>
		public event ColumnDragEventHandler ColumnEndDrag;

		#endregion

		#region Label Editing

		/// <summary>
		/// Starts label editing for an item.
		/// </summary>
		public void StartLabelEdit(ListViewItem item)
		{
			item.EnsureVisible();
			// The label edit message is sent only when focus was taken, since the edit box needs
			// the focus.
			if (Focus())
				NativeMethods.SendMessage(Handle, NativeMethods.LVM_EDITLABELW, item.Index, 0);
		}

		#endregion

		protected class HeaderCapture : System.Windows.Forms.NativeWindow
		{
			public HeaderCapture(IntPtr headerWnd)
			{
				base.AssignHandle(headerWnd);
			}

			protected override void WndProc(ref System.Windows.Forms.Message m)
			{
				// Swallowing WM_SETCURSOR keeps the header from showing the resize cursor over
				// dividers while resizing is disabled.
				if (m.Msg == NativeMethods.WM_SETCURSOR)
					return;
				base.WndProc(ref m);
			}
		}

	}

	public class ListViewColumnSizeEventArgs : EventArgs
	{
		public readonly int ColumnIndex;
		public double PercentWidth;
		public int ColumnWidth;
		public readonly int ClientWidth;
		public bool UsePercent;

		public ListViewColumnSizeEventArgs(int width, int colIndex, double percent, int currentWidth)
		{
			ColumnIndex = colIndex;
			PercentWidth = percent;
			ColumnWidth = currentWidth;
			ClientWidth = width;
			// The cached share is used unless a handler clears this.
			UsePercent = true;
		}
	}

	public class ListViewItemCancelEventArgs : System.ComponentModel.CancelEventArgs
	{
		private ListViewItem _Item;

		public ListViewItem Item { get { return _Item; } }

		public ListViewItemCancelEventArgs(ListViewItem item)
			: base()
		{
			_Item = item;
		}
	}

	public class ColumnDragEventArgs : System.ComponentModel.CancelEventArgs
	{
		private int _Column;

		public int Column { get { return _Column; } }

		public ColumnDragEventArgs(int column)
			: base()
		{
			_Column = column;
		}
	}
}

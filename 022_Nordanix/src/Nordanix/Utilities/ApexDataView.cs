/*
 * Sorts by physically reordering the rows of the underlying DataTable. When a bound control calls
 * IBindingList.ApplySort, SortTable bubble-sorts the table by swapping each row's ItemArray in
 * place. InCorrectDirection decides, for each adjacent pair, whether to swap; it picks a comparer
 * by column type, or falls back to CompareString, which orders digit runs by number and letter
 * runs by text. While a sort runs, _inSorting is set, so any ListChanged raised by the swaps is
 * dropped. After the sort, AcceptChanges leaves the swapped rows unmodified.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.ComponentModel;
using System.Collections;

namespace Nordanix.Utilities
{
	public class ApexDataView : DataView, IBindingList, IList, ICollection, IEnumerable
	{
		bool _inSorting = false;
		public ApexDataView() {}

	
	    protected override void OnListChanged(ListChangedEventArgs e)
		{
		// Drops every change notification raised while ApplySort is reordering rows, so bound
		// controls are not updated once per swap.
		if (_inSorting) return;
		base.OnListChanged (e);
		}


		#region IBindingList Members

		/// <summary>
		/// The lock serializes sorts started on the same view. Any exception is traced and
		/// swallowed, which can leave the table partly sorted, and _inSorting is cleared either
		/// way.
		/// </summary>
		void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{

            lock (this)
            {

                _inSorting = true;
                try
                {
                    // The descriptor's DisplayName is used as the column name, so it must match a
                    // column of the table.
                    SortTable(this.Table, property.DisplayName, direction);
                }
                catch (Exception err)
                {
                    Trace.WriteLine("ApexDataView::ApplySort: " + err.Message);
                }
                _inSorting = false;
            }
		}

		/// <summary>
		/// Lets other code tell that a sort is in progress and that notifications are being
		/// suppressed.
		/// </summary>
		public bool IsInSorting {
			get
			{
   			   return _inSorting;
			}
		}


		public bool SupportsChangeNotification
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Returns true when row and row+1 must be swapped for the given direction, so row+1 must
		/// be a valid index. Example: an Int32 column holding 5 then 3, sorted ascending:
		/// CompareInt(5,3) is -1, negated to 1, and 1 &gt; 0 gives true, so the rows swap. A DBNull
		/// in a typed column makes the cast throw, and ApplySort catches that.
		/// </summary>
		private bool InCorrectDirection(DataTable dt, int row, string sortColumnName, ListSortDirection direction)
		{
			int returnValue = 0;
			if (dt.Columns[sortColumnName].DataType == Type.GetType("System.Int32"))
			{
				returnValue = -CompareInt ((int)dt.Rows[row][sortColumnName], (int)dt.Rows[row+1][sortColumnName]);
			}
			else if (dt.Columns[sortColumnName].DataType == Type.GetType("System.Double"))
			{
				returnValue = -CompareDouble((double)dt.Rows[row][sortColumnName], (double)dt.Rows[row+1][sortColumnName]);
			}
			else if (dt.Columns[sortColumnName].DataType == Type.GetType("System.DateTime"))
			{
				returnValue = -CompareDateTime((DateTime)dt.Rows[row][sortColumnName], (DateTime)dt.Rows[row+1][sortColumnName]);
			}
			else
			{
                returnValue = CompareString(dt.Rows[row][sortColumnName], 0, dt.Rows[row + 1][sortColumnName], 0);
            }

			// The typed helpers return -1 when the first value is greater, while CompareString
			// returns 1, so the typed results are negated to give the same order for the same direction.
			if (direction == ListSortDirection.Ascending)
			{
				return returnValue > 0;
			}
			return returnValue < 0;
		}

        char[] splitters = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

		/// <summary>
		/// Reversed convention: returns -1 when x is greater and 1 when x is smaller, e.g.
		/// CompareInt(5,3) = -1. CompareDouble and CompareDateTime follow the same rule.
		/// </summary>
		public int CompareInt(int x, int y)
		{
			if (x == y)
			{
				return 0;
			}
			if (x > y)
			{
				return -1;
			}
			return 1;
		}

		public int CompareDouble(double x, double y)
		{
			if (x == y)
			{
				return 0;
			}
			if (x > y)
			{
				return -1;
			}
			return 1;
		}

		public int CompareDateTime(DateTime x, DateTime y)
		{
			if (x == y)
			{
				return 0;
			}
			if (x > y)
			{
				return -1;
			}
			return 1;
		}

        /// <summary>
        /// Compares case-insensitively after ToUpper. If both whole strings parse as doubles, the
        /// result is numeric, and it is 1 only when the first is larger, otherwise -1. Otherwise
        /// each string is split from its start index into a leading digit run and the letter run
        /// that follows it.
        /// </summary>
        public int CompareString(object x, int xstart, object y, int ystart)
		{
			string sx = x.ToString().ToUpper();
			string sy = y.ToString().ToUpper();

			string s1 = "";
			string s2 = "";
			int i1 = 0;
			int i2 = 0;
			bool isStringA = false;
			bool isStringB = false;

            string n1 = "";
            string n2 = "";

			double v1 = 0;
			double v2 = 0;

			if (sx == sy)
			{
				return 0;
			}

			if (double.TryParse(sx, out v1) && double.TryParse(sy, out v2))
			{
				if (v1 > v2)
					return 1;
				else
					return -1;
			}

			// Digits collect into n1 until the first non-digit. From then on, non-digits collect
			// into s1, and the scan stops at the next digit, leaving i1 there. Example: "12AB3"
			// gives n1 "12", s1 "AB" and i1 4.
			for (i1 = xstart ; i1 < sx.Length;i1++)
			{
				if (sx[i1]>47 && sx[i1]<58)
				{
					if (isStringA)
					{
						break;
					}
					n1 += sx[i1];
				}
				else
				{
					isStringA = true;
					s1 += sx[i1];
				}
			}
			for (i2 = ystart ; i2 < sy.Length;i2++)
			{
				if (sy[i2]>47 && sy[i2]<58)
				{
					if (isStringB)
					{
						break;
					}
					n2 += sy[i2];
				}
				else
				{
					isStringB = true;
					s2 += sy[i2];
				}
			}

            // Leading numbers decide only when both exist and differ. Example: "10A" against "9B"
            // gives 10 > 9, so the result is 1.
            if (double.TryParse(n1, out v1) && double.TryParse(n2, out v2) && v1 != v2)
            {
                if (v1 > v2)
                    return 1;
                else
                    return -1;
            }

			// Equal letter runs resume comparison from where each scan stopped. Example: for
			// "ITEM2" and "ITEM10", s1 and s2 are both "ITEM", and the recursive call compares 2
			// with 10, giving -1.
			if (s1 == s2 && s1.Length>0 && s2.Length>0)
			{
				return CompareString(sx, i1, sy, i2 );
			}

			return string.Compare(s1, s2);
		}

        /// <summary>
        /// Bubble sort over count = Rows.Count-1 adjacent pairs. Pass i leaves the last i rows
        /// settled, so a table of n rows costs about n²/2 comparisons. BeginLoadData suspends
        /// notifications, index maintenance and constraints during the swaps, and EndLoadData in
        /// finally always restores them.
        /// </summary>
        private void SortTable(DataTable dt, string sortColumnName, ListSortDirection direction)
		{
            DateTime tstart = DateTime.Now;

			int count = dt.Rows.Count-1;
			dt.BeginLoadData();
			try
			{
			for (int i = 0; i < count; i++)
			{
				for (int j = 0; j < count-i; j++)
				{

					if (InCorrectDirection(dt, j, sortColumnName, direction))
					{
						// Swaps row contents, not DataRow objects, so a DataRow reference held
						// elsewhere now sees the other row's values.
						object[] temp = dt.Rows[j].ItemArray;
						dt.Rows[j].ItemArray = dt.Rows[j+1].ItemArray;
						dt.Rows[j+1].ItemArray = temp;
					}
                
				}
			}
			}
			finally
			{
				dt.EndLoadData();
			}
			
			// Marks the swapped values as unchanged, so the reorder does not appear as pending
			// edits.
			dt.AcceptChanges();

            TimeSpan ts = DateTime.Now - tstart;
            // The logged count is Rows.Count-1; a 10-row table logs "Sorting 9 items".
            Trace.WriteLine(string.Format("Sorting {0} items done in {1} ms", count, ts.TotalMilliseconds.ToString("0")));
		}



		#endregion
	}

}

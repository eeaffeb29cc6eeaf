/*
 * Splits a DataGridVM into page-sized DataGridVMs and can render each one to a bitmap. A pass
 * starts with BeginPagination, after which GetNextGridPage is called until it returns null. Each
 * call takes as many visible fields as fit the page width, starting at the current field index,
 * and as many records, or lines of one record, as fit the page height below the header. Pages go
 * across first: the same band of records repeats for each group of columns, and the pass moves to
 * later records only after the last field has been used. Split records resume from a saved line
 * number, and the pass ends itself once no records remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Imaging;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM;

namespace GALRARIX.Printing
{
	public class SMPDataGridPaginator : IDisposable
	{
		#region Ctor, public members

		public SMPDataGridPaginator(DataGridVM dataGridVm)
		{
			mDataGridVM = dataGridVm;
		}

		/// <summary>
		/// Must be called before GetNextGridPage or GetNextGridPageVisual, which return null
		/// otherwise; it resets the record and field cursors but not the per-record line map.
		/// </summary>
		public void BeginPagination()
		{
			isPaginationStarted = true;
			mNextRecordIndex = 0;
			mNextFieldIndex = 0;
		}

		public void EndPagination()
		{
			isPaginationStarted = false;
			mNextRecordIndex = 0;
			mNextFieldIndex = 0;
		}

		/// <summary>
		/// Builds a throwaway SMPDataGrid for the page, lays it out, captures it as a bitmap and
		/// then disposes it.
		/// </summary>
		private static RenderTargetBitmap GetGridPageSnapshot(DataGridVM pageGridVM)
		{
			var locSMPDataGrid = new SMPDataGrid
			{
				DataContext = pageGridVM
			};

			locSMPDataGrid.InvalidateMeasure();
			// Measuring with unbounded space lets the grid report its natural size, which Arrange
			// then gives it in full.
			locSMPDataGrid.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			locSMPDataGrid.Arrange(new Rect(0, 0, locSMPDataGrid.DesiredSize.Width, locSMPDataGrid.DesiredSize.Height));
			locSMPDataGrid.UpdateLayout();

			var locGridSnapshot = PrintUtility.GetSnapshotFromUI(locSMPDataGrid);
			locSMPDataGrid.Dispose();

			return locGridSnapshot;
		}

		public IEnumerable<RenderTargetBitmap> GetAllGridPageVisuals(Size pageContentSize)
		{
			if (pageContentSize.Width == 0 || pageContentSize.Height == 0)
				throw new ArgumentOutOfRangeException("pageContentSize", "Width or Height cannot be zer");

			BeginPagination();
			var renderTargetBitmaps = new Collection<RenderTargetBitmap>();

			DataGridVM vm;
			// The loop ends only when GetNextGridPage returns null, which happens after it has
			// ended the pass itself.
			for (vm = GetNextGridPage(pageContentSize); vm != null; vm = GetNextGridPage(pageContentSize))
			{
				var locGridSnapshot = GetGridPageSnapshot(vm);
				renderTargetBitmaps.Add(locGridSnapshot);
			}

			EndPagination();

			return renderTargetBitmaps;
		}

		/// <summary>
		/// The caller must have called BeginPagination; this returns null once the pass is over.
		/// </summary>
		public RenderTargetBitmap GetNextGridPageVisual(Size pageContentSize)
		{
			var pageVM = GetNextGridPage(pageContentSize);

			if (pageVM != null)
			{
				return GetGridPageSnapshot(pageVM);
			}

			return null;
		}

		public DataGridVM GetNextGridPage(Size pageContentSize)
		{
			if (!isPaginationStarted)
				return null;

			var pageGridVM = new DataGridVM();

			DetermineFieldsForPageExtent(pageContentSize, pageGridVM);

			int nextRecordIndex;
			int nextLineInNextRecord;

			// Record layout uses the fields just picked and reads the record cursor without moving
			// it, so every column group of a band starts from the same record.
			DetermineRecordsForPageExtent(out nextRecordIndex, out nextLineInNextRecord, pageContentSize, pageGridVM);


			// Only after the last column group of the band do the record cursor and line map move
			// on, and the next call starts the next band at field 0. The map is replaced by one
			// entry holding the line where the split record, if any, resumes, and
			// mToLineInLastRecord is cleared so the next split is computed afresh.
			if (mNextFieldIndex >= mDataGridVM.DataFields.Count)
			{
				mNextFieldIndex = 0;
				mNextRecordIndex = nextRecordIndex;
				mNextLineInRecords = new Dictionary<int, int>();
				mNextLineInRecords.Add(mNextRecordIndex, nextLineInNextRecord);
				mToLineInLastRecord = -1;
				if (mNextRecordIndex >= mDataGridVM.DataRecords.Count())
				{
					EndPagination();
				}
			}

			return pageGridVM;
		}

		#endregion

		#region Private Methods

		private void DetermineRecordsForPageExtent(
			out int nextRecordIndex,
			out int nextLineInNextRecordSet,
			Size pageContentSize,
			DataGridVM pageGridVM)
		{
			// Header and record heights are measured over all visible source fields, not just this
			// page's, so every column group of a band works with the same height budget.
			var usedHeight = GetHeaderHeight();

			nextRecordIndex = mNextRecordIndex;
			// A value of 1 means the next band starts at a record's first line; it changes only
			// when a record is split or held back.
			nextLineInNextRecordSet = 1;

			while (nextRecordIndex < mDataGridVM.DataRecords.Count())
			{
				var fromLine = 1;
				if (mNextLineInRecords.ContainsKey(nextRecordIndex))
				{
					fromLine = mNextLineInRecords[nextRecordIndex];
				}

				var recordHeight = GetRecordHeight(nextRecordIndex, fromLine);

				var record = mDataGridVM.DataRecords.ToList()[nextRecordIndex];
				var newRecord = new RecordVM();

				if (usedHeight + recordHeight > pageContentSize.Height)
				{
					// Record did not fit in page, split up record content in multiple pages
					var remainingHeight = pageContentSize.Height - usedHeight;
					// A split line already found in this band is reused, so every column group
					// cuts the record at the same line.
					mToLineInLastRecord = mToLineInLastRecord != -1 ? mToLineInLastRecord : GetToLineInRecord(nextRecordIndex, fromLine, remainingHeight);

					// May happens of one line of this record takes more than the height of the page
					if (mToLineInLastRecord == -2)
					{
						// -2 means not even the first remaining line fits, so the record is left
						// off this page and the next band starts with it at the same line.
						nextLineInNextRecordSet = fromLine;
						return;
					}
					else
					{
						// Add new page, next line in the next page will be next after this line
						pageGridVM.AddRecord(newRecord, false);
						foreach (var field in pageGridVM.DataFields)
						{
							newRecord[field.Name] = GetCellDataLines(record, field, fromLine, mToLineInLastRecord);
						}
						recordHeight = GetRecordLinesHeight(nextRecordIndex, fromLine, mToLineInLastRecord);
						newRecord.Height = recordHeight;
						nextLineInNextRecordSet = (mToLineInLastRecord) + 1;
						return;
					}
				}
				else
				{
					// Remaining lines of the record fit in the remaining space of the page
					pageGridVM.AddRecord(newRecord, false);
					foreach (var field in pageGridVM.DataFields)
					{
						newRecord[field.Name] = GetCellDataLines(record, field, fromLine, -1);
					}
					newRecord.Height = recordHeight;

					usedHeight = usedHeight + recordHeight;
					// Records the first line used for this record, so later column groups of the
					// band start it at the same line.
					if (!mNextLineInRecords.ContainsKey(nextRecordIndex))
					{
						mNextLineInRecords.Add(nextRecordIndex, fromLine);
					}
					nextRecordIndex++;
				}
			}
		}

		private void DetermineFieldsForPageExtent(Size pageContentSize, DataGridVM pageGridVM)
		{
			var usedWidth = 0.0;
			while (mNextFieldIndex < mDataGridVM.DataFields.Count)
			{
				var field = mDataGridVM.DataFields[mNextFieldIndex];
				// Hidden fields are skipped and take no width.
				if (field.IsVisible)
				{
					var fieldwidth = SMPLabel.GetFieldWidth(field);
					// Example: with page width 500 and visible fields 200, 200 and 200 wide,
					// fields 0 and 1 use 400, and field 2 would reach 600, so the loop stops with
					// mNextFieldIndex at 2 and the next page starts there.
					if (usedWidth + fieldwidth > pageContentSize.Width)
					{
						// Some fields will not be present in the row of this column is to big to fir in 1 page
						if (pageGridVM.DataFields.Count == 0)
						{
							pageGridVM.AddField(field, false); // Atleast 1 column should be added
							mNextFieldIndex++;
						}
						break;
					}
					else
					{
						pageGridVM.AddField(field, false);
						usedWidth += fieldwidth;
					}
				}
				mNextFieldIndex++;
			}
		}

		/// <summary>
		/// Collects the page models without rendering them; the loop ends once GetNextGridPage has
		/// ended the pass.
		/// </summary>
		public IEnumerable<DataGridVM> GetAllGridPages(Size pageExtent)
		{
			BeginPagination();
			var renderTargetBitmaps = new Collection<DataGridVM>();

			DataGridVM vm;
			for (vm = GetNextGridPage(pageExtent); vm != null; vm = GetNextGridPage(pageExtent))
			{
				renderTargetBitmaps.Add(vm);
			}

			return renderTargetBitmaps;
		}

		/// <summary>
		/// Measures the visible header with the most '\n'-separated lines, keeping the first one
		/// found on ties, and returns 25.0 when no field is visible.
		/// </summary>
		private double GetHeaderHeight()
		{
			FieldVM maxWidthField = null;
			int maxNumLinesInField = 0;
			foreach (var fieldVm in mDataGridVM.DataFields)
			{
				if (fieldVm.IsVisible)
				{
					var nlines = fieldVm.HeaderLabel.Split('\n').Count();
					if (nlines > maxNumLinesInField)
					{
						maxWidthField = fieldVm;
						maxNumLinesInField = nlines;
					}
				}
			}

			if (maxWidthField != null)
			{
				var headerHeight = SMPLabel.GetRenderSize(maxWidthField.HeaderLabel).Height;
				return headerHeight;
			}

			return 25.0;
		}

		/// <summary>
		/// Uses the same rule as GetHeaderHeight, applied to each visible cell's text from fromLine
		/// to its end.
		/// </summary>
		private double GetRecordHeight(int recordIndex, int fromLine)
		{
			var record = mDataGridVM.DataRecords.ToList()[recordIndex];
			FieldVM maxWidthField = null;
			int maxNumLinesInField = 0;
			foreach (var fieldVm in mDataGridVM.DataFields)
			{
				if (fieldVm.IsVisible)
				{
					var nlines = GetCellDataLines(record, fieldVm, fromLine, -1).Split('\n').Count();
					if (nlines > maxNumLinesInField)
					{
						maxWidthField = fieldVm;
						maxNumLinesInField = nlines;
					}
				}
			}

			if (maxWidthField != null)
			{
				var rowHeight = SMPLabel.GetRenderSize(GetCellDataLines(record, maxWidthField, fromLine, -1)).Height;
				return rowHeight;
			}

			return 25.0;
		}

		/// <summary>
		/// Works like GetRecordHeight, but only over lines fromLine through toLine.
		/// </summary>
		private double GetRecordLinesHeight(int recordIndex, int fromLine, int toLine)
		{
			var record = mDataGridVM.DataRecords.ToList()[recordIndex];
			FieldVM maxWidthField = null;
			int maxNumLinesInField = 0;
			foreach (var fieldVm in mDataGridVM.DataFields)
			{
				if (fieldVm.IsVisible)
				{
					var nlines = GetCellDataLines(record, fieldVm, fromLine, toLine).Split('\n').Count();
					if (nlines > maxNumLinesInField)
					{
						maxWidthField = fieldVm;
						maxNumLinesInField = nlines;
					}
				}
			}

			if (maxWidthField != null)
			{
				var rowHeight = SMPLabel.GetRenderSize(GetCellDataLines(record, maxWidthField, fromLine, toLine)).Height;
				return rowHeight;
			}

			return 25.0;
		}

		/// <summary>
		/// Returns the last line, counted from 1, of the tallest cell that fits remainingHeight. It
		/// returns -2 if no field is visible or not even fromLineInRecord fits, and -1 when the
		/// height exactly matches the space or the search has reached the cell's last line.
		/// </summary>
		private int GetToLineInRecord(int recordIndex, int fromLineInRecord, double remainingHeight)
		{
			var toLineInRecord = -2;

			var record = mDataGridVM.DataRecords.ToList()[recordIndex];
			FieldVM maxWidthField = null;
			int maxNumLinesInField = 0;
			foreach (var fieldVm in mDataGridVM.DataFields)
			{
				if (fieldVm.IsVisible)
				{
					var nlines = GetCellDataLines(record, fieldVm, fromLineInRecord, -1).Split('\n').Count();
					if (nlines > maxNumLinesInField)
					{
						maxWidthField = fieldVm;
						maxNumLinesInField = nlines;
					}
				}
			}

			if (maxWidthField != null)
			{
				// Counted over the whole cell, not just from fromLineInRecord.
				var totalLinesOfRecord = GetCellDataLines(record, maxWidthField, 0, -1).Split('\n').Count();

				toLineInRecord = fromLineInRecord + (int)(remainingHeight / SMPLabel.AveragePerLineHeightNeeded);
				// After one step back no step forward is tried, which keeps the loop from swinging
				// between two lines.
				var steppedBack = false;
				for (; ; )
				{
					var newRowHeight = SMPLabel.GetRenderSize(GetCellDataLines(record, maxWidthField, fromLineInRecord, toLineInRecord)).Height;
					if (newRowHeight > remainingHeight)
					{
						if (toLineInRecord == fromLineInRecord)
						{
							toLineInRecord = -2; // Says that this line will never fit in the remiaing space of ANY page. Hence, a new page should be started.
							break;
						}
						toLineInRecord--;
						steppedBack = true;
					}
					else if (newRowHeight < remainingHeight && toLineInRecord < totalLinesOfRecord)
					{
						// Stops once the gap left is smaller than one average line, or once a step
						// back has shown that the next line does not fit.
						if (steppedBack || Math.Abs(newRowHeight - remainingHeight) < SMPLabel.AveragePerLineHeightNeeded && toLineInRecord < totalLinesOfRecord) // To print 1 more line at the bottom of the page
						{
							break;
						}
						toLineInRecord++;
						continue;
					}
					else
					{
						toLineInRecord = -1;
						break;
					}
				}
			}

			return toLineInRecord;
		}

		/// <summary>
		/// Line separator used by GetCellDataLines; the height methods split on the same '\n'
		/// character.
		/// </summary>
		private const string eol = "\n";
		private const char eolChar = '\n';

		/// <summary>
		/// Returns the cell's text from line fromLine to line toLine, both counted from 1 and
		/// inclusive. A fromLine of 1 or less means the start, and a toLine of 0 or less, or past
		/// the last line, means the end. Example: for "a\nb\nc", fromLine 2 and toLine 2 start
		/// after the first newline and stop at the second, giving "b".
		/// </summary>
		private static string GetCellDataLines(RecordVM record, FieldVM fieldVm, int fromLine, int toLine)
		{
			var linesIntups = record[fieldVm.Name].ToString();
			var fromIntups = 0;
			var itemLen = linesIntups.Length;

			if (fromLine > 1)
			{
				var fromIndex = linesIntups.NthIndexOf(eol, fromLine - 1);
				if (fromIndex > -1)
				{
					fromIntups = fromIndex + 1;
					itemLen = itemLen - fromIntups;
				}
				else
				{
					// 'fromLine' is exceeding the number of available lines - return empty
					return string.Empty;
				}
			}

			if (toLine > 0)
			{
				var toIndex = linesIntups.NthIndexOf(eol, toLine);
				if (toIndex > -1)
				{
					itemLen = toIndex - fromIntups;
				}
			}

			return linesIntups.Substring(fromIntups, itemLen);
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Set by BeginPagination and cleared by EndPagination; GetNextGridPage returns null while
		/// it is false.
		/// </summary>
		private bool isPaginationStarted = false;

		private int mNextRecordIndex = 0;
		private int mNextFieldIndex = 0;
		private DataGridVM mDataGridVM;
		/// <summary>
		/// Line where the split record of the current band ends: -1 while none has been computed,
		/// and -2 when its first remaining line did not fit.
		/// </summary>
		private int mToLineInLastRecord = -1;
		/// <summary>
		/// Maps a record index to the first line of that record to print in the current band; it is
		/// replaced when the band ends.
		/// </summary>
		private Dictionary<int, int> mNextLineInRecords = new Dictionary<int, int>();

		#endregion

		#region IDiosible

		private bool disposed = false;

		/// <summary>
		/// Handles the lifetime of fields in this class
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only sets the disposed flag.
		/// </summary>
		private void Dispose(bool disposing)
		{
			disposed = true;
		}

		#endregion
	}
}

/*
 * Renders a DataGridVM as a WPF grid of SMPLabel cells. Setting the DataContext to a DataGridVM
 * creates a SMPDataGridPaginator for it and rebuilds the grid. The rebuild sizes the row and
 * column definitions to one header row plus one row per record and one column per field. It then
 * reuses or creates one label per cell, sets row heights and column widths, and fills in the
 * header and data text. Labels are kept both in a row/column dictionary and in a flat list, so a
 * later rebuild can recycle them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM;

namespace GALRARIX.Printing
{
	public class SMPDataGrid : Grid, IDisposable
	{
		public SMPDataGrid()
		{
		}

		/// <summary>
		/// These brushes are shared by every instance; freezing makes them read-only, so one brush
		/// object can serve many labels and be used from any thread.
		/// </summary>
		static SMPDataGrid()
		{
			mBorderBrush = new SolidColorBrush(Colors.Black);
			mHeaderBackground = new SolidColorBrush(Colors.LightGray);
			cellBackground = new SolidColorBrush(Colors.White);
			transparentBackground = new SolidColorBrush(Colors.Transparent);

			mBorderBrush.Freeze();
			mHeaderBackground.Freeze();
			cellBackground.Freeze();
			transparentBackground.Freeze();
		}

		/// <summary>
		/// Null whenever the DataContext is not a DataGridVM.
		/// </summary>
		public DataGridVM GridVM => DataContext as DataGridVM;

		/// <summary>
		/// Null until a DataGridVM is set as DataContext; each such change replaces the previous
		/// paginator with a new one.
		/// </summary>
		public SMPDataGridPaginator Paginator => mSMPDataDataGridPaginator;

		#region Private Fields

		private static SolidColorBrush mBorderBrush;
		/// <summary>
		/// Maps row index, then column index, to the label for that cell; row 0 is the header.
		/// </summary>
		private Dictionary<int, Dictionary<int, SMPLabel>> mGridLabels = new Dictionary<int, Dictionary<int, SMPLabel>>();
		/// <summary>
		/// Every label this grid has added to Children, kept so the next rebuild can reuse them
		/// instead of creating new ones.
		/// </summary>
		private Collection<SMPLabel> mLabelsList = new Collection<SMPLabel>();
		private static SolidColorBrush mHeaderBackground;
		private static SolidColorBrush cellBackground;
		private static SolidColorBrush transparentBackground;
		private SMPDataGridPaginator mSMPDataDataGridPaginator;

		#endregion

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			// Only a non-null DataGridVM triggers a rebuild; any other value leaves the current
			// cells and paginator as they were.
			if (e.Property == DataContextProperty)
			{
				var dataGridVm = e.NewValue as DataGridVM;
				if (dataGridVm != null)
				{
					mSMPDataDataGridPaginator = new SMPDataGridPaginator(dataGridVm);
					RefreshDataGrid(dataGridVm);
				}
			}
		}

		/// <summary>
		/// The steps run in this order because row heights, column widths and cell text all index
		/// into the definitions and label map built first.
		/// </summary>
		private void RefreshDataGrid(DataGridVM dataGrid)
		{
			var numCols = dataGrid.DataFields.Count;
			var numRows = dataGrid.DataRecords.Count() + 1; // +1 for header row

			RefreshGridDefinition(numRows, numCols);

			RefreshGridLabels(numRows, numCols);

			SetRowHeights();
			SetColumnWidths();

			SetGridData();
		}

		private void SetGridData()
		{
			var allFields = GridVM.DataFields.ToList();
			var allRecords = GridVM.DataRecords.ToList();

			SetGridHeader(allFields);
			SetGridData(allFields, allRecords);
		}

		private void SetGridData(List<FieldVM> fields, List<RecordVM> records)
		{
			// First row is header, so we start from 1..
			for (var r = 1; r < RowDefinitions.Count; r++)
			{
				var recordVM = records[r - 1];

				for (var c = 0; c < ColumnDefinitions.Count; c++)
				{
					var fieldVM = fields[c];

					// A cell with no label in the map is skipped rather than created here.
					if (mGridLabels.ContainsKey(r))
					{
						var rowLabels = mGridLabels[r];
						if (rowLabels.ContainsKey(c))
						{
							var label = rowLabels[c];
							// Data cells are right-aligned, while the header pass left-aligns row
							// 0.
							label.HorizontalContentAlignment = HorizontalAlignment.Right;
							label.Content = recordVM[fieldVM.Name];
						}
					}
				}
			}
		}

		private void SetGridHeader(List<FieldVM> fields)
		{
			for (var c = 0; c < ColumnDefinitions.Count; c++)
			{
				var fieldVM = fields[c];

				if (mGridLabels.ContainsKey(0))
				{
					var rowLabels = mGridLabels[0];
					if (rowLabels.ContainsKey(c))
					{
						var label = rowLabels[c];
						label.HorizontalContentAlignment = HorizontalAlignment.Left;
						label.Content = fieldVM.HeaderLabel;
						label.Background = mHeaderBackground;
					}
				}
			}
		}

		private void SetColumnWidths()
		{
			var allFields = GridVM.DataFields.ToList();

			for (var c = 0; c < ColumnDefinitions.Count; c++)
			{
				var fieldVM = allFields[c];
				var fieldWidth = SMPLabel.GetFieldWidth(fieldVM);
				ColumnDefinitions[c].Width = new GridLength(fieldWidth);
			}
		}

		private void SetRowHeights()
		{
			RowDefinitions[0].Height = GridLength.Auto;

			for (var r = 1; r < RowDefinitions.Count; r++)
			{
				// Grid row r shows record r-1; a record whose Height is NaN gets Auto, otherwise
				// its stored height, as the paginator sets on each page record, is used exactly.
				RowDefinitions[r].Height = GetRecordHeight(r - 1);
			}
		}

		private GridLength GetRecordHeight(int recordindex)
		{
			var record = GridVM.DataRecords.ToList()[recordindex];
			if (double.IsNaN(record.Height))
				return GridLength.Auto;

			return new GridLength(record.Height);
		}

		private void RefreshGridLabels(int numRows, int numCols)
		{
			// Works on a copy so labels can be taken from its front as they are reused; whatever
			// is left afterwards is surplus and is removed from the grid. Example: 12 existing
			// labels and a 3x3 grid reuse 9 and remove 3.
			var oldLabels = new List<SMPLabel>(mLabelsList.ToArray());
			mGridLabels = new Dictionary<int, Dictionary<int, SMPLabel>>(numRows);

			for (var rowNum = 0; rowNum < numRows; rowNum++)
			{
				mGridLabels.Add(rowNum, new Dictionary<int, SMPLabel>(numCols));
				for (var colNum = 0; colNum < numCols; colNum++)
				{
					SMPLabel newLabel;

					if (oldLabels.Count > 0)
					{
						newLabel = oldLabels[0];
						// A reused label loses any earlier header or cell background, while a new
						// label starts white.
						newLabel.Background = transparentBackground;
						oldLabels.Remove(newLabel);
					}
					else
					{
						newLabel = new SMPLabel
						{
							BorderBrush = mBorderBrush,
							Background = cellBackground
						};
						Children.Add(newLabel);
						mLabelsList.Add(newLabel);
					}

					// The attached Row and Column values place the label in its cell.
					newLabel.SetValue(RowProperty, rowNum);
					newLabel.SetValue(ColumnProperty, colNum);
					mGridLabels[rowNum].Add(colNum, newLabel);
				}
			}

			foreach (var oldLabel in oldLabels)
			{
				Children.Remove(oldLabel);
				mLabelsList.Remove(oldLabel);
			}
			oldLabels.Clear();
		}

		private void RefreshGridDefinition(int numRows, int numCols)
		{
			while (numRows > RowDefinitions.Count)
			{
				RowDefinitions.Add(new RowDefinition());
			}
			while (numRows < RowDefinitions.Count)
			{
				// Surplus definitions are removed from the front; every remaining one gets its
				// size set again by SetRowHeights and SetColumnWidths.
				RowDefinitions.RemoveAt(0);
			}

			while (numCols > ColumnDefinitions.Count)
			{
				ColumnDefinitions.Add(new ColumnDefinition());
			}
			while (numCols < ColumnDefinitions.Count)
			{
				ColumnDefinitions.RemoveAt(0);
			}
		}

		#region Dispose Pattern

		private bool disposed = false;

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes the paginator on the first call with disposing true; later calls leave it
		/// alone.
		/// </summary>
		private void Dispose(bool disposing)
		{
			// Check to see if Dispose has already been called.
			if (!disposed)
			{
				// If disposing equals true, dispose all managed 
				// and unmanaged resources.
				if (disposing)
				{
					// Dispose managed resources.
					if (mSMPDataDataGridPaginator != null)
					{
						mSMPDataDataGridPaginator.Dispose();
					}
				}
			}
			disposed = true;
		}


		#endregion
	}
}

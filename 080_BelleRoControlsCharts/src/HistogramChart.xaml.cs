/*
 * Draws a histogram of Data's X column and lets a left click select the rows behind one bar.
 * UpdateChartData records the column's minimum and maximum in _xRangeMinimum and _xRangeMaximum,
 * counts rows into NumberOfDataBins equal bins framed by an empty spacer bin at each end, and
 * stores bar centres and counts. UpdateChartDataSelection splits each count into an unselected or
 * a selected series, drawn by the two renderers from UpdateChartRendering. Click handling and the
 * selection checks reuse those range fields, so UpdateChartData must run first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Numerics;
using System.Data;
using System.Linq;
using System.Globalization;
using BelleRo.Globals;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using System.Windows.Media;

namespace BelleRo.Controls.Charts
{
	[CLSCompliant(false)]
	public partial class HistogramChart
	{
		/// <summary>
		/// With the default 10 data bins there are 12 chart bins: index 0 and index 11 are empty
		/// spacers, and index k+1 holds data bin k.
		/// </summary>
		private int _NumberOfChartBins { get { return 1 + NumberOfDataBins + 1; } }
		private const int NumberOfBeginningSpacerBins = 1;
		private const int NumberOfEndingSpacerBins = 1;

		/// <summary>
		/// Per chart bin, the bar centre X and the row count, rebuilt together by UpdateChartData.
		/// </summary>
		private IList<double> _binPositions;
		private IList<double> _binSizes;
		private double _xRangeMinimum;
		private double _xRangeMaximum;

		public HistogramChart()
		{
			InitializeComponent();

			CommonChartInitialization(_histogramChart);
		}

		#region Events

		protected override void OnDataChanged()
		{
			UpdateChartData();
		}

		private void _HandleMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// MousePointToChartPoint converts the panel-relative point to data coordinates; clicks
			// above or below the visible Y range select nothing.
			UIElement chartArea = _histogramChart.GridLinesPanel as UIElement;
			Point mousePoint = e.GetPosition(chartArea);
			Point chartPoint = MousePointToChartPoint(mousePoint);
			if (chartPoint.Y < _histogramChart.YAxis.VisibleRange.AsDoubleRange().Min
				|| chartPoint.Y > _histogramChart.YAxis.VisibleRange.AsDoubleRange().Max)
			{
				return;
			}

			// Figure out what data bin was clicked.  Then select all the rows within that data bin range.
			int dataBinNumber = _GetDataBinNumberFromXCoordinate(chartPoint.X);
			// The bin number is clamped, so a click over a spacer bar or past either end picks the
			// first or last data bin.
			var rangeToSelect = _GetDataBinRange(dataBinNumber);

			IEnumerable<DataRow> rowsToSelect = _FindRowsInRange(rangeToSelect.Item1, rangeToSelect.Item2);
			bool isChangeInSelection = true;
			bool isAddingSelection = Keyboard.Modifiers == ModifierKeys.Control;
			// dataBinNumber + 1 is the chart bin index past the leading spacer; with Ctrl held and
			// a selected row already in that bar, SelectRows gets false for isChangeInSelection.
			if (isAddingSelection && _AreAnyRowsSelectedInChartBin(dataBinNumber + 1))
			{
				isChangeInSelection = false;
			}
			SelectRows(rowsToSelect, isChangeInSelection, !isAddingSelection);
		}

		#endregion Events

		/// <summary>
		/// Widths come from a range at least 1.0 wide, so an equal minimum and maximum still give
		/// nonzero bins. Example: minimum 0, maximum 50 and 10 bins give width 5, so bin 2 is (10,
		/// 15]. Bin 0 starts at double.MinValue because the minimum value itself would fail the
		/// exclusive lower test.
		/// </summary>
		private Tuple<double, double> _GetDataBinRange(int binNumber)
		{
			double dataRangeSize = Math.Max(_xRangeMaximum - _xRangeMinimum, 1.0);
			double dataBinSize = dataRangeSize / NumberOfDataBins;
			double dataBinMinimum = _xRangeMinimum + binNumber * dataBinSize;
			double dataBinMaximum = dataBinMinimum + dataBinSize;
			if (binNumber == 0)
			{
				dataBinMinimum = double.MinValue;
			}

			return Tuple.Create(dataBinMinimum, dataBinMaximum);
		}

		/// <summary>
		/// Floors the offset from the minimum measured in bin widths, then clamps the result to
		/// 0..NumberOfDataBins-1. Example with minimum 0 and width 5: x 12.3 gives 2, x -3 gives 0
		/// and x 60 gives 9.
		/// </summary>
		private int _GetDataBinNumberFromXCoordinate(double xCoordinate)
		{
			double dataRangeSize = Math.Max(_xRangeMaximum - _xRangeMinimum, 1.0);
			double dataBinSize = dataRangeSize / NumberOfDataBins;
			int dataBinNumber = (int)Math.Floor((xCoordinate - _xRangeMinimum) / dataBinSize);
			dataBinNumber = Math.Min(Math.Max(dataBinNumber, 0), NumberOfDataBins - 1);
			return dataBinNumber;
		}

		/// <summary>
		/// Returns null without an X column. Otherwise it returns a deferred query that skips
		/// DBNull X cells and keeps rows with rangeMinimum &lt; X &lt;= rangeMaximum, the same test
		/// _AreAnyRowsSelectedInChartBin uses.
		/// </summary>
		private IEnumerable<DataRow> _FindRowsInRange(double rangeMinimum, double rangeMaximum)
		{
			if (XColumnIndex < 0)
			{
				return null;
			}

			EnumerableRowCollection<DataRow> dataRows = Data.AsEnumerable();
			var dataBinRows = dataRows.Where(r =>
				r[XColumnIndex] != DBNull.Value
					&& Convert.ToDouble(r[XColumnIndex], CultureInfo.InvariantCulture) > rangeMinimum
					&& Convert.ToDouble(r[XColumnIndex], CultureInfo.InvariantCulture) <= rangeMaximum);

			return dataBinRows;
		}

		#region Overridden Methods

		protected override void UpdateChartData()
		{
			// These lists are replaced before any early return, so the count check in
			// UpdateChartDataSelection refuses stale bins.
			_binPositions = new List<double>();
			_binSizes = new List<double>();

			if (!ResetChartData(false))
			{
				return;
			}

			ClearAllSelections(false);

			IEnumerable<double> allXValues = Data.Rows.OfType<DataRow>().Select(r => Convert.ToDouble(r[XColumnIndex], CultureInfo.InvariantCulture));
			_xRangeMinimum = allXValues.Min();
			_xRangeMaximum = allXValues.Max();
			if (!_CalculateBinnedResultData())
			{
				return;
			}
			
			// Plot the data.
			XyDataSeries<double, double> histogramSeries = new XyDataSeries<double, double>();
			// Spacer bins are included here; UpdateChartDataSelection then rebuilds the
			// selected/unselected split.
			histogramSeries.Append(_binPositions, _binSizes);
			XYDataSeriesCollection.Add(histogramSeries);
			InitializeDataRange();
	
			// Update the appropriate chart data series.
			UpdateChartDataSelection();
		}

		protected override void UpdateChartDataSelection()
		{
			if (_binPositions == null || _binSizes == null || _binPositions.Count < _NumberOfChartBins || _binSizes.Count < _NumberOfChartBins)
			{
				return;
			}	

			// Replace the existing data with data that will show the plotted points
			//  as selected or unselected.  The first series are a set for showing unselected
			//  points and the second series are for showing selected points.  Either
			//  set will have same points plotted.  One set will have real points and the
			//  other set will be ignored for plotting (because it has the same points).
			Chart.DataSet.Clear();
			XyDataSeries<double, double> unselectedSeries = new XyDataSeries<double, double>();
			XyDataSeries<double, double> selectedSeries = new XyDataSeries<double, double>();

			// Each count goes into one series and 0 into the other at the same X, so a bar shows
			// in one colour only. Spacer bins always land in the unselected series.
			for (int chartBinNumber = 0; chartBinNumber < _NumberOfChartBins; chartBinNumber++)
			{
				if (_AreAnyRowsSelectedInChartBin(chartBinNumber))
				{
					selectedSeries.Append(_binPositions[chartBinNumber], _binSizes[chartBinNumber]);
					unselectedSeries.Append(_binPositions[chartBinNumber], 0.0);
				}
				else
				{
					selectedSeries.Append(_binPositions[chartBinNumber], 0.0);
					unselectedSeries.Append(_binPositions[chartBinNumber], _binSizes[chartBinNumber]);
				}
			}

			// Unselected goes in before selected, matching the order of the marker-colour and
			// highlight-colour renderers in UpdateChartRendering.
			Chart.DataSet.Add(unselectedSeries);
			Chart.DataSet.Add(selectedSeries);
			
			// Redraw now with changes (if needed).
			_histogramChart.InvalidateElement();
		}

		protected override void UpdateChartRendering()
		{
			_histogramChart.RenderableSeries.Clear();

			// A DataPointWidth of 0.85 leaves a gap between adjacent bars.
			FastColumnRenderableSeries unselectedRenderable = new FastColumnRenderableSeries()
			{
				ResamplingMode = ResamplingMode.None,
				SeriesColor = Color.FromArgb(MarkerColor.A, MarkerColor.R, MarkerColor.G, MarkerColor.B),
				FillColor = Color.FromArgb(MarkerColor.A, MarkerColor.R, MarkerColor.G, MarkerColor.B),
				DataPointWidth = 0.85
			};
			_histogramChart.RenderableSeries.Add(unselectedRenderable);

			FastColumnRenderableSeries selectedRenderable = new FastColumnRenderableSeries()
			{
				ResamplingMode = ResamplingMode.None,
				SeriesColor = Color.FromArgb(HighlightMarkerColor.A, HighlightMarkerColor.R, HighlightMarkerColor.G, HighlightMarkerColor.B),
				FillColor = Color.FromArgb(HighlightMarkerColor.A, HighlightMarkerColor.R, HighlightMarkerColor.G, HighlightMarkerColor.B),
				DataPointWidth = 0.85
			};
			_histogramChart.RenderableSeries.Add(selectedRenderable);

			_histogramChart.InvalidateElement();
		}

		#endregion Overridden Methods

		// This handles the case when an observable collection changes.
		private static void _HandleBinnedDataRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Shared by both BinnedDataRange properties; a change to either one rebuilds the
			// chart.
			var owner = d as HistogramChart;
			if (owner == null) return;

			owner.UpdateChartData();
		}

		public static readonly DependencyProperty BinnedDataRangeMaximumProperty =
			DependencyProperty.Register("BinnedDataRangeMaximum", typeof(double), typeof(HistogramChart),
			new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.None,
				new PropertyChangedCallback(_HandleBinnedDataRangeChanged), null, false, System.Windows.Data.UpdateSourceTrigger.PropertyChanged));
		public static readonly DependencyProperty BinnedDataRangeMinimumProperty =
			DependencyProperty.Register("BinnedDataRangeMinimum", typeof(double), typeof(HistogramChart),
			new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.None,
				new PropertyChangedCallback(_HandleBinnedDataRangeChanged)));

		public int NumberOfDataBins
		{
			get { return (int)GetValue(NumberOfDataBinsProperty); }
			set { SetValue(NumberOfDataBinsProperty, value); }
		}

		/// <summary>
		/// Defaults to 10; a change rebuilds the bins, the ranges and the bar positions.
		/// </summary>
		public static readonly DependencyProperty NumberOfDataBinsProperty =
			DependencyProperty.Register("NumberOfDataBins", typeof(int), typeof(HistogramChart),
			new FrameworkPropertyMetadata(10, FrameworkPropertyMetadataOptions.None,
				new PropertyChangedCallback(_HandleNumberOfDataBinsChanged)));

		private static void _HandleNumberOfDataBinsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var owner = d as HistogramChart;
			if (owner == null) return;

			owner.UpdateChartData();
		}

		#region Private Methods

		private bool _CalculateBinnedResultData()
		{
			if (Data == null
				|| XColumnIndex < 0)
			{
				return false;
			}

			// Create the bins.
			double dataRangeSize = Math.Max(_xRangeMaximum - _xRangeMinimum, 1.0);
			double dataBinSize = dataRangeSize / NumberOfDataBins;
			var binnedDataValues = new List<double>(_NumberOfChartBins);
			for (int value = 0; value < _NumberOfChartBins; value++)
			{
				binnedDataValues.Add(0.0);
			}

			// Count the items that fall into each of the bins.
			foreach (DataRow row in Data.Rows)
			{
				// Determine the bin in which this value should fall and add this value to the count.
				double rangeValue = Convert.ToDouble(row[XColumnIndex], CultureInfo.InvariantCulture) - _xRangeMinimum;
				// A value on a bin's upper edge counts in that bin, as in _FindRowsInRange; the
				// minimum value gives -1 and is clamped to 0.
				int bin = (int)Math.Min(Math.Ceiling(rangeValue / dataBinSize) - 1, NumberOfDataBins - 1);
				bin = Math.Max(bin, 0);
				// Example with minimum 0 and width 5: X 10 gives Ceiling(2)-1 = 1 and lands in
				// chart bin 2, while X 10.1 gives data bin 2 and chart bin 3.
				binnedDataValues[bin + NumberOfBeginningSpacerBins]++;
			}

			// Insert a starting and ending point at 0 to make the bar chart look nice.
			for (int value = 0; value < _NumberOfChartBins; value++)
			{
				// Bar centres sit in the middle of each bin, starting half a width left of the
				// minimum for the leading spacer. Minimum 0, width 5 and 10 data bins give -2.5,
				// 2.5, 7.5 and so on up to 52.5.
				_binPositions.Add(_xRangeMinimum + (value - (1.0 / 2.0)) * dataBinSize);
			}
			_binSizes = binnedDataValues;

			return true;
		}

		/// <summary>
		/// Spacer indexes answer false; any other index maps back to a data bin range. Each call
		/// scans every row, and UpdateChartDataSelection calls it once per chart bin.
		/// </summary>
		private bool _AreAnyRowsSelectedInChartBin(int chartBinNumber)
		{
			if (chartBinNumber < NumberOfBeginningSpacerBins || chartBinNumber >= _NumberOfChartBins - NumberOfEndingSpacerBins)
			{
				return false;
			}

			// A row counts only if its X cell is not DBNull, lies in the bin's (low, high] range,
			// and its IsSelected value converts to true.
			int isSelected = Data.Columns.IndexOf(DataTableColumnName.IsSelected);
			if (XColumnIndex < 0)
			{
				return false;
			}

			EnumerableRowCollection<DataRow> dataRows = Data.AsEnumerable();
			var dataBinRange = _GetDataBinRange(chartBinNumber - NumberOfBeginningSpacerBins);
			bool anySelections = dataRows.Any(r =>
				r[XColumnIndex] != DBNull.Value
					&& Convert.ToDouble(r[XColumnIndex], CultureInfo.InvariantCulture) > dataBinRange.Item1
					&& Convert.ToDouble(r[XColumnIndex], CultureInfo.InvariantCulture) <= dataBinRange.Item2
					&& Convert.ToBoolean(r[isSelected], CultureInfo.InvariantCulture));

			return anySelections;
		}

		#endregion Private Methods
	}
}

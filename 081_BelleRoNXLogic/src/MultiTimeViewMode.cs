using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using BelleRo.NX.DataVisualizationControls;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
    public class MultiTimeViewMode : ViewModeStrategyBase
    {
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        public MultiTimeViewMode(IDataset dataset, DVGridSettings gridSettings)
            : base(dataset, gridSettings)
        {
            gridSettings.DisplayedColumns.SetIsModifiable(true);
            gridSettings.DisplayedRows.SetIsModifiable(true);

            // The whole time series is already laid out in the grid, so a time step change does
            // not rebuild it; a Z or stage step change does, because each cell shows the current
            // Z.
            this.DoesTimeStepChangeCollection = false;
            this.DoesZStepChangeCollection = true;
            this.DoesStageStepChangeCollection = true;

            // The 'do after change' handlers are invoked when the dependencies of the parameter change. 
            this.AddValueChangeHandler(
                      this.GridXSize,
                      ChangeMode.ValueAndDatasetPlanes,
                      () =>
                      {
                          int displayedRows = this.GridSettings.DisplayedRows.GetValue();
                          if (displayedRows > 0) // Guard against divide-by-zero. Range validation should prevent it as a user-entered value, though.
                          {
                              // Columns needed to hold every time point, rounded up, e.g. 10 time
                              // steps in 3 rows give ceil(10/3) = 4 columns. If DisplayedRows is
                              // zero, the previous size is kept.
                              this.GridXSize.SetValue((int)Math.Ceiling((double)this.Dataset.NumberOfTimeSteps / displayedRows));
                          }
                      },
                      this.GridSettings.DisplayedRows);

            this.AddValueChangeHandler(
                      this.GridYSize,
                      ChangeMode.ValueAndDatasetPlanes,
                      () =>
                      {
                          // Rows are capped at the time step count, so 2 time steps with 5
                          // displayed rows give a grid 2 rows tall.
                          this.GridYSize.SetValue(
                              this.GridSettings != null && this.Dataset != null
                              ? Math.Min(this.GridSettings.DisplayedRows.GetValue(), this.Dataset.NumberOfTimeSteps)
                              : 0);
                      },
                      this.GridSettings.DisplayedRows);

            // The x-size of the window is the DisplayedColumns setting and the y-size of the window is the
            // DisplayedRows setting.
            this.AddValueChangeHandler(
                      this.WindowXSize,
                      ChangeMode.Value,
                      () => { this.WindowXSize.SetValue(this.GridSettings != null ? this.GridSettings.DisplayedColumns.GetValue() : 0); },
                      this.GridSettings.DisplayedColumns);

            this.AddValueChangeHandler(
                      this.WindowYSize,
                      ChangeMode.Value,
                      () => { this.WindowYSize.SetValue(this.GridSettings != null ? this.GridSettings.DisplayedRows.GetValue() : 0); },
                      this.GridSettings.DisplayedRows);

            // The x-offset in this mode is dependent on the current timestep (in the viewer), and the number 
            // of rows. The LimitedTimeStep is limited by the MaxFirstTimePositionInWindow value to prevent the collection
            // from scrolling out of the window once the last time points are being displayed. Dividing it by the
            // DisplayedRows value gives the first column of the window.
            this.AddValueChangeHandler(
                      this.WindowXOffset,
                      ChangeMode.Value,
                      () =>
                      {
                          // Integer division converts a time index into its column, e.g. step 7
                          // with 3 rows gives column 2. Capping at MaxFirstTimePositionInWindow
                          // stops the window from scrolling past the last time points. There is no
                          // zero guard on DisplayedRows here.
                          this.WindowXOffset.SetValue(Math.Min(this.LimitedTimeStep, this.MaxFirstTimePositionInWindow.GetValue()) / this.GridSettings.DisplayedRows.GetValue());
                      },
                      this.GridSettings.CurrentTimeStep,
                      this.GridSettings.DisplayedRows,
                      this.MaxFirstTimePositionInWindow);

            // The representative item refers to the specific planeset that will be used to calculate
            // plate statistics for the Run chart and results table.
            this.AddValueChangeHandler(
                      this.RepresentativeItemGridXPosition,
                      ChangeMode.Value,
                      () =>
                      {
                          // Half the span of visible time indices, measured from the first visible
                          // cell, e.g. first 6 and last 11 give (11 - 6) / 2 = 2.
                          int middleTimePostion = (this._GetLastTimePositionInWindow() - this._GetFirstTimePositionInWindow()) / 2;
                          // Converts that offset into a column relative to the window start, e.g.
                          // offset 2 with 3 rows adds 0 to WindowXOffset.
                          this.RepresentativeItemGridXPosition.SetValue(this.WindowXOffset.GetValue() + middleTimePostion / this.WindowYSize.GetValue());
                      },
                      this.LastTimePositionInWindow,
                      this.FirstTimePositionInWindow,
                      this.WindowYSize,
                      this.WindowXOffset);

            this.AddValueChangeHandler(
                      this.RepresentativeItemGridYPosition,
                      ChangeMode.Value,
                      () =>
                      {
                          int middleTimePosition = (this._GetLastTimePositionInWindow() - this._GetFirstTimePositionInWindow()) / 2;
                          // Row of the middle cell within its column, e.g. 2 % 3 = 2. This must
                          // stay paired with the x handler so both name the same cell.
                          this.RepresentativeItemGridYPosition.SetValue(middleTimePosition % this.WindowYSize.GetValue());
                      },
                      this.LastTimePositionInWindow,
                      this.FirstTimePositionInWindow,
                      this.WindowYSize,
                      this.WindowXOffset);

            this.ConfigureStandardZHandlers();
            
            // The first time position value is the (zero-based) time step shown in the first cell of the window.
            this.AddValueChangeHandler(
                  this.FirstTimePositionInWindow,
                  ChangeMode.Value,
                  () =>
                  {
                      // Posted through BeginInvoke so that it runs after the current change pass
                      // has finished. WindowXOffset and WindowYSize have then settled, and the
                      // read does not see a partly updated state.
                      Action action = this._UpdateFirstTimePositionInWindow;
                      AppContext.BeginInvoke(action);
                  },
                  this.WindowXOffset,
                  this.WindowYSize);

            // Recompute the max value of the time scroll whenever the source data changes, or when
            // the displayed rows or columns change.
            this.AddValueChangeHandler(
                  this.MaxFirstTimePositionInWindow,
                  ChangeMode.ValueAndDatasetPlanes,
                  () =>
                  {
                      int gridRows = this.GridSettings.DisplayedRows.GetValue();

                      if (gridRows > 0)     // Guard against divide by 0. Range validation should prevent as a user-entered value, though.
                      {
                          // This reuses gridRows to hold the column count of the data grid, the
                          // same value as GridXSize.
                          gridRows = (int)Math.Ceiling((double)this.Dataset.NumberOfTimeSteps / gridRows);
                      }

                      int gridColumns = this.GridSettings != null && this.Dataset != null
                                        ? Math.Min(this.GridSettings.DisplayedRows.GetValue(), this.Dataset.NumberOfTimeSteps)
                                        : 0;

                      // Counts every cell in the data grid, including empty trailing ones. With 10
                      // steps and 3 rows, 4 x 3 = 12 cells; with 2 displayed columns the window
                      // holds 6, so the maximum is 12 - 6 = 6. It is never negative.
                      int dataColumns = gridRows * gridColumns;
                      int windowColumns = this.GridSettings != null ? this.GridSettings.DisplayedColumns.GetValue() : 0;
                      int columnsInWindow = this.GridSettings != null ? this.GridSettings.DisplayedRows.GetValue() : 0;

                      int windowGridArea = windowColumns * columnsInWindow;

                      this.MaxFirstTimePositionInWindow.SetValue(Math.Max(0, dataColumns - windowGridArea));
                  },
                  this.GridSettings.DisplayedRows,
                  this.GridSettings.DisplayedColumns);

            this.AddValueChangeHandler(
                  this.LastTimePositionInWindow,
                  ChangeMode.ValueAndDatasetPlanes,
                  () =>
                  {
                      // Deferred for the same reason as the first position: the last index depends
                      // on the first one, which is itself set through BeginInvoke.
                      Action action = this._UpdateLastTimePositionInWindow;
                      AppContext.BeginInvoke(action);
                  },
                  this.FirstTimePositionInWindow,
                  this.WindowXSize,
                  this.WindowYSize);
            
            this.AddValueChangeHandler(
                  this.TimeColumnScrollUnit, 
                  ChangeMode.Value,
                  () =>
                  {
                      // One column scroll moves by a full column, meaning DisplayedRows time
                      // steps.
                      this.TimeColumnScrollUnit.SetValue(this.WindowYSize.GetValue());
                  },
                  this.WindowYSize);

            this.AddValueChangeHandler(
                  this.TimeWindowScrollUnit,
                  ChangeMode.Value,
                  () =>
                  {
                      // One window scroll moves by a whole visible page of cells.
                      this.TimeWindowScrollUnit.SetValue(this.WindowXSize.GetValue() * this.WindowYSize.GetValue());
                  },
                  this.WindowXSize,
                  this.WindowYSize);
        }

        private void _UpdateLastTimePositionInWindow()
        {
            this.LastTimePositionInWindow.SetValue(this._GetLastTimePositionInWindow());
        }

        private void _UpdateFirstTimePositionInWindow()
        {
            this.FirstTimePositionInWindow.SetValue(this._GetFirstTimePositionInWindow());
        }

        private int _GetLastTimePositionInWindow()
        {
            // The first index plus the window area, clamped to the dataset, minus one, e.g. first
            // 6 in a 2x3 window over 10 steps gives min(12, 10) - 1 = 9.
            return Math.Min(this._GetFirstTimePositionInWindow() + this.WindowXSize.GetValue() * this.WindowYSize.GetValue(), this.Dataset.NumberOfTimeSteps) - 1;
        }

        private int _GetFirstTimePositionInWindow()
        {
            // Cells fill column-major, so the first visible time index is the start column times
            // the rows per column.
            return this.WindowXOffset.GetValue() * this.WindowYSize.GetValue();
        }

        /// <summary>
        /// Determines whether the specified grid position has a corresponding planeset this is available within the current dataset.
        /// </summary>
        /// <param name="gridXPosition">The x-axis position of the planeset.</param>
        /// <param name="gridYPosition">The y-axis position of the planeset</param>
        /// <returns>Returns true is the grid position has a corresponding plane; false if it does not.</returns>
        public override bool DoesGridPositionHaveData(int gridXPosition, int gridYPosition)
        {
            // Column-major index, y + x * rows. It rejects cells past the last time point in the
            // final, partly filled column. Negative positions are not rejected here.
            return this.Dataset != null
                   && this.GridSettings != null
                   && gridXPosition < this.GridXSize.GetValue()
                   && gridYPosition < this.GridYSize.GetValue()
                   && gridYPosition + gridXPosition * this.GridYSize.GetValue() < this.Dataset.NumberOfTimeSteps;
        }

        public override int GetGridItemZPosition(int gridXPosition, int gridYPosition)
        {
            return this.LimitedZStep;
        }

        public override int GetGridItemTimePosition(int gridXPosition, int gridYPosition)
        {
            return gridYPosition + gridXPosition * this.GridYSize.GetValue();
        }

        public override int GetGridItemChannelPosition(int gridXPosition, int gridYPosition)
        {
            // A value of -1 means no specific channel is selected for the cell.
            return -1; //MultiTime vew mode never displays more than one channel
        }
    }
}

/*
 * Spreads the Z steps of a dataset over a grid, filled row by row with DisplayedColumns cells per
 * row, while every cell shows the same limited time step. The constructor registers value-change
 * handlers that derive the grid size, window size, vertical scroll offset, scroll limits and
 * units, and the representative cell from DisplayedColumns, DisplayedRows and the current Z and
 * time steps. Some handlers feed each other: WindowYOffset drives the first and last Z positions,
 * and those drive the representative cell. The first and last Z positions are handed to
 * AppContext.BeginInvoke instead of being set inside the handler. The time window collapses to the
 * current time step.
 */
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
    public class MultiZViewMode : ViewModeStrategyBase
    {
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        public MultiZViewMode(IDataset dataset, DVGridSettings gridSettings)
            : base(dataset, gridSettings)
        {
            gridSettings.DisplayedColumns.SetIsModifiable(true);
            gridSettings.DisplayedRows.SetIsModifiable(true);

            // Z steps are laid out across the cells here, so a Z step change only moves the window
            // through the WindowYOffset handler, while time and stage steps change what every cell
            // shows.
            this.DoesTimeStepChangeCollection = true;
            this.DoesZStepChangeCollection = false;
            this.DoesStageStepChangeCollection = true;

            this.AddValueChangeHandler(
                  this.GridXSize, 
                  ChangeMode.ValueAndDatasetPlanes,
                  () =>
                  {
                      if (this.GridSettings != null && this.Dataset != null)
                      {
                          // Columns are capped at the number of Z steps, so 4 displayed columns
                          // with 3 Z steps give a grid 3 cells wide.
                          this.GridXSize.SetValue(Math.Min(this.GridSettings.DisplayedColumns.GetValue(), this.Dataset.NumberOfZSteps));
                      }
                  },
                  this.GridSettings.DisplayedColumns);            

            this.AddValueChangeHandler(
                  this.GridYSize, 
                  ChangeMode.ValueAndDatasetPlanes,
                  () =>
                  {
                      if( this.Dataset != null && this.GridSettings != null)
                      {
                          int gridColumns = this.GridSettings.DisplayedColumns.GetValue();

                          if (gridColumns > 0)
                          {
                              // Rows are the Z steps divided by columns, rounded up: 10 Z steps
                              // with 4 columns give 3 rows, the last one holding 2 cells; with 0
                              // or fewer columns the previous value stays.
                              this.GridYSize.SetValue((int)Math.Ceiling((double)this.Dataset.NumberOfZSteps / gridColumns));
                          }
                      }
                  },
                  this.GridSettings.DisplayedColumns);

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

            // This mode never scrolls sideways; only the row offset moves the window.
            this.WindowXOffset.SetValue(0);
            
            this.AddValueChangeHandler(
                 this.WindowYOffset,
                 ChangeMode.Value,
                 () =>
                 {
                     // The current Z step, capped at the last allowed first position, is turned
                     // into a row: with 4 columns and max 4, Z step 5 gives row 1, and Z step 9 is
                     // capped to 4, also row 1.
                     this.WindowYOffset.SetValue(Math.Min(this.LimitedZStep, this.MaxFirstZPositionInWindow.GetValue()) / this.GridSettings.DisplayedColumns.GetValue());
                 },
                 this.GridSettings.CurrentZStep,
                 this.GridSettings.DisplayedColumns,
                 this.MaxFirstZPositionInWindow);

            this.AddValueChangeHandler(
                 this.RepresentativeItemGridXPosition,
                 ChangeMode.Value,
                 () =>
                 {
                     // The middle is measured from the first Z position in the window, so it gives
                     // a column inside the window: Z 4 to 9 gives (9 - 4) / 2 = 2, column 2 of 4.
                     int middleZ = (this._GetLastZPositionInWindow() - this._GetFirstZPositionInWindow()) / 2;
                     this.RepresentativeItemGridXPosition.SetValue(middleZ % this.WindowXSize.GetValue());
                 },
                 this.WindowYOffset,
                 this.WindowXSize,
                 this.WindowYSize);

            this.AddValueChangeHandler(
                  this.RepresentativeItemGridYPosition,
                  ChangeMode.Value,
                  () =>
                  {
                      // Both time positions usually equal LimitedTimeStep, making the middle 0 and
                      // the row simply WindowYOffset.
                      int middleTimeStep = (this._GetLastTimePositionInWindow() - this._GetFirstTimePositionInWindow()) / 2;
                      this.RepresentativeItemGridYPosition.SetValue(this.WindowYOffset.GetValue() + middleTimeStep / this.WindowXSize.GetValue());
                  },
                  this.GridSettings.CurrentTimeStep,
                  this.MaxFirstTimePositionInWindow,
                  this.WindowXSize,
                  this.WindowYOffset);

            this.AddValueChangeHandler(
                 this.FirstZPositionInWindow,
                 ChangeMode.Value,
                 () =>
                 {
                     // The first Z position is recomputed from WindowYOffset times WindowXSize
                     // when either changes.
                     Action action = this._UpdateFirstZPositionInWindow;
                     AppContext.BeginInvoke(action);
                 },
                 this.WindowYOffset,
                 this.WindowXSize);

            this.AddValueChangeHandler(
                 this.LastZPositionInWindow,
                 ChangeMode.ValueAndDatasetPlanes,
                 () =>
                 {
                     Action action = this._UpdateLastZPositionInWindow;
                     AppContext.BeginInvoke(action);
                 },
                 this.WindowYOffset,
                 this.WindowXSize,
                 this.WindowYSize);

            this.AddValueChangeHandler(
                  this.MaxFirstZPositionInWindow,
                  ChangeMode.ValueAndDatasetPlanes,
                  () =>
                  {
                      // The max first Z position is the cells in whole data rows minus the window
                      // area: 10 Z steps, 4 columns, 2 rows give 4 × 3 = 12 minus 8, so 4; it
                      // never goes below 0.
                      int gridColumns = Math.Min(this.GridSettings.DisplayedColumns.GetValue(), this.Dataset.NumberOfZSteps);
                      int gridRows = 0;

                      if (this.Dataset != null && this.GridSettings != null)
                      {
                          gridRows = this.GridSettings.DisplayedColumns.GetValue();

                          if (gridRows > 0)     // Guard against divide by 0. Range validation should prevent as a user-entered value, though.
                          {
                              gridRows = (int)Math.Ceiling((double)this.Dataset.NumberOfZSteps / gridRows);
                          }
                      }

                      int dataRows = gridColumns * gridRows;
                      int windowColumns = this.GridSettings != null ? this.GridSettings.DisplayedColumns.GetValue() : 0;
                      int columnsInWindow = this.GridSettings != null ? this.GridSettings.DisplayedRows.GetValue() : 0;

                      int windowGridArea = windowColumns * columnsInWindow;

                      this.MaxFirstZPositionInWindow.SetValue(Math.Max(0, dataRows - windowGridArea));
                  },
                  this.GridSettings.DisplayedColumns,
                  this.GridSettings.DisplayedRows);                   

            this.AddValueChangeHandler(
                  this.ZColumnScrollUnit,
                  ChangeMode.Value,
                  () =>
                  {
                      // One column scroll step moves a whole row of WindowXSize Z steps; a window
                      // step moves the full window area.
                      this.ZColumnScrollUnit.SetValue(this.WindowXSize.GetValue());
                  },
                  this.WindowXSize);

            this.AddValueChangeHandler(
                  this.ZWindowScrollUnit,
                  ChangeMode.Value,
                  () =>
                  {
                      this.ZWindowScrollUnit.SetValue(this.WindowXSize.GetValue() * this.WindowYSize.GetValue());
                  },
                  this.WindowXSize,
                  this.WindowYSize);

            // With MaxFirstTimePositionInWindow set to the last time step, the first time position
            // follows the current time step.
            this.AddValueChangeHandler(
                 this.FirstTimePositionInWindow,
                 ChangeMode.Value,
                 () => { this.FirstTimePositionInWindow.SetValue(this._GetFirstTimePositionInWindow()); },
                 this.GridSettings.CurrentTimeStep, 
                 this.MaxFirstTimePositionInWindow);

            // This handler is a workaround to an issue generating the charts in the composite viewer (run chart)
            // It will cause the max first time position to be the last eligble value (NumberOfTimeSteps - 1) every time
            // the MaxFirstTimePosition is calculated.
            this.AddValueChangeHandler(
                this.MaxFirstTimePositionInWindow,
                ChangeMode.DatasetPlanes, () => { this.MaxFirstTimePositionInWindow.SetValue(this.Dataset != null ? this.Dataset.NumberOfTimeSteps - 1 : 0); });

            // The last time position is always the current limited time step, so the time window
            // holds one step.
            this.AddValueChangeHandler(
                 this.LastTimePositionInWindow,
                 ChangeMode.Value,
                 () => { this.LastTimePositionInWindow.SetValue(this._GetLastTimePositionInWindow()); },
                 this.GridSettings.CurrentTimeStep);
            
            //We initially set this values to one so that the windowing logic isn't limited when loading the data initially with all channels.  
            this.TimeColumnScrollUnit.SetValue(1); 
            this.TimeWindowScrollUnit.SetValue(1);              
        }

        private void _UpdateLastZPositionInWindow()
        {
            this.LastZPositionInWindow.SetValue(this._GetLastZPositionInWindow());
        }

        private void _UpdateFirstZPositionInWindow()
        {
            this.FirstZPositionInWindow.SetValue(this._GetFirstZPositionInWindow());
        }            

        private int _GetLastTimePositionInWindow()
        {
            return this.LimitedTimeStep;
        }

        private int _GetFirstTimePositionInWindow()
        {
            if (this.GridSettings == null)
            {
                return 0;
            }

            // Capping at MaxFirstTimePositionInWindow keeps the first time position at or below
            // the last, which is NumberOfTimeSteps - 1 after the dataset handler runs.
            return Math.Min(this.LimitedTimeStep, this.MaxFirstTimePositionInWindow.GetValue());
        }

        private int _GetLastZPositionInWindow()
        {
            if (this.Dataset != null)
            {
                // The last Z position is the first plus the window area, clipped to the data,
                // minus one: first 4, a 4 × 2 window and 10 Z steps give min(12, 10) - 1 = 9;
                // without a dataset it is 0.
                return Math.Min(this._GetFirstZPositionInWindow() + this.WindowXSize.GetValue() * this.WindowYSize.GetValue(), this.Dataset.NumberOfZSteps) - 1;
            }
            return 0;
        }

        private int _GetFirstZPositionInWindow()
        {
            // Row offset times row width: offset 1 with 4 columns puts Z step 4 in the first
            // window cell.
            return this.WindowYOffset.GetValue() * this.WindowXSize.GetValue();
        }

        /// <summary>
        /// Determines whether the specified grid position has a corresponding planeset this is available within the current dataset.
        /// </summary>
        /// <param name="gridXPosition">The x-axis position of the planeset.</param>
        /// <param name="gridYPosition">The y-axis position of the planeset</param>
        /// <returns>Returns true is the grid position has a corresponding plane; false if it does not.</returns>
        public override bool DoesGridPositionHaveData(int gridXPosition, int gridYPosition)
        {
            // A cell has data only inside the grid bounds and when its row-major index is below
            // NumberOfZSteps: with 10 Z steps and 4 columns, cell (2, 2) maps to 10 and is empty.
            return this.Dataset != null
                   && this.Dataset.NumberOfPlanesInDataset > 0
                   && this.GridSettings != null
                   && gridXPosition < this.GridXSize.GetValue()
                   && gridYPosition < this.GridYSize.GetValue()
                   && gridXPosition + gridYPosition * this.GridXSize.GetValue() < this.Dataset.NumberOfZSteps;
        }

        public override int GetGridItemZPosition(int gridXPosition, int gridYPosition)
        {
            // Row-major order: cell (1, 2) in a 4-wide grid is Z step 1 + 2 × 4 = 9.
            return gridXPosition + gridYPosition * this.GridXSize.GetValue();
        }

        public override int GetGridItemTimePosition(int gridXPosition, int gridYPosition)
        {
            // Every cell shows the same time step.
            return this.LimitedTimeStep;
        }

        public override int GetGridItemChannelPosition(int gridXPosition, int gridYPosition)
        {
            return -1; //MultiZ view mode never displays more than one channel
        } 
    }
}

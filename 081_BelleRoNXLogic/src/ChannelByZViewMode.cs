/*
 * Lays out a grid with one column per displayed channel and one row per z step, all at a single
 * time step. The constructor fixes the column count and leaves the row count editable. It then
 * registers value-change handlers so that grid size, window size, offsets, representative item and
 * z/time window bounds are recomputed whenever the settings they read change. The private z
 * helpers are shared by several of those handlers so that the window bounds and the representative
 * row stay consistent. The remaining overrides map a grid cell to its z step, time step and
 * dataset channel.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.NX.Logic
{
	/// <summary>
	/// View mode that displays the channels across the columns and the z steps down the rows at the current time step.
	/// </summary>
	[SuppressMessage( "Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix" )]
	public class ChannelByZViewMode : ViewModeStrategyBase
	{

		[SuppressMessage( "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset" )]
		public ChannelByZViewMode(
			 Utilities.IDataset dataset,
			 DataVisualizationControls.DVGridSettings gridSettings )
			: base( dataset, gridSettings )
		{
			// Columns are always tied to the displayed channel count, so the user may only change
			// how many z rows are shown.
			GridSettings.DisplayedColumns.SetIsModifiable( false );
			GridSettings.DisplayedRows.SetIsModifiable( true );
			// Z is laid out down the rows, so only time and stage steps are marked as changing the
			// collection.
			DoesTimeStepChangeCollection = true;
			DoesZStepChangeCollection = false;
			DoesStageStepChangeCollection = true;

			this.AddValueChangeHandler( GridXSize, ChangeMode.Value, () =>
			{
				GridXSize.SetValue( GridSettings.DisplayedChannelCount.GetValue() );
			},
GridSettings.DisplayedChannelCount );
			// Registered with ChangeMode.DatasetPlanes and no dependency values, so the row count
			// follows only the dataset's z step count, and is 0 without a dataset.
			this.AddValueChangeHandler( GridYSize, ChangeMode.DatasetPlanes, () =>
			{
				GridYSize.SetValue( Dataset != null ? Dataset.NumberOfZSteps : 0 );
			} );

			this.AddValueChangeHandler( WindowXSize, ChangeMode.Value, () =>
			{
				WindowXSize.SetValue( GridXSize.GetValue() );
			},
GridXSize );
			this.AddValueChangeHandler( WindowYSize, ChangeMode.Value, () =>
			{
				WindowYSize.SetValue( GridSettings != null ? GridSettings.DisplayedRows.GetValue() : 0 );
			},
GridSettings.DisplayedRows );
			// Every channel column is always visible, so the horizontal window never scrolls.
			WindowXOffset.SetValue( 0 );
			this.AddValueChangeHandler( WindowYOffset, ChangeMode.Value, () =>
			{
				WindowYOffset.SetValue( FirstZPositionInWindow.GetValue() );
			},
FirstZPositionInWindow );
			this.AddValueChangeHandler( RepresentativeItemGridXPosition, ChangeMode.Value,
				 () =>
				 {
					 // Picks the column just left of centre, for example 5 channels gives 5 / 2 -
					 // 1 = 1; a single channel would give -1, which Max clamps to 0.
					 RepresentativeItemGridXPosition.SetValue(Math.Max( 0, GridSettings.DisplayedChannelCount.GetValue() / 2 - 1 ));
				 },
				 GridSettings.DisplayedChannelCount );

			this.AddValueChangeHandler( RepresentativeItemGridYPosition, ChangeMode.Value,
				 () =>
				 {
					 // Midpoint of the visible z rows, for example 10 z steps, window 4, z step 8:
					 // the first row is min(8, 6) = 6, the last is min(12, 10) - 1 = 9, and the
					 // result is 6 + 3 / 2 = 7.
					 RepresentativeItemGridYPosition.SetValue( _GetFirstZPositionInWindow() + (_GetLastZPositionInWindow() - _GetFirstZPositionInWindow()) / 2 );
				 },
				 GridSettings.CurrentZStep,
				 MaxFirstZPositionInWindow,
				 WindowYSize,
				 GridYSize );

			this.AddValueChangeHandler( FirstZPositionInWindow, ChangeMode.Value,
				 () =>
				 {
					 FirstZPositionInWindow.SetValue( _GetFirstZPositionInWindow() );
				 },
				 GridSettings.CurrentZStep,
				 MaxFirstZPositionInWindow );

			this.AddValueChangeHandler( LastZPositionInWindow, ChangeMode.Value,
				 () =>
				 {
					 LastZPositionInWindow.SetValue( _GetLastZPositionInWindow() );
				 },
				 GridSettings.CurrentZStep,
				 WindowYSize,
				 GridYSize );

			ZColumnScrollUnit.SetValue(1);
			this.AddValueChangeHandler( ZWindowScrollUnit, ChangeMode.Value, () =>
			{
				ZWindowScrollUnit.SetValue( WindowYSize.GetValue() );
			}, WindowYSize );
			this.AddValueChangeHandler( MaxFirstZPositionInWindow, ChangeMode.ValueAndDatasetPlanes, () =>
			{
				// Latest row at which a full window still fits, for example 10 z steps and window
				// 4 gives 6; a window taller than the dataset clamps to 0.
				MaxFirstZPositionInWindow.SetValue(Dataset != null ? Math.Max( Dataset.NumberOfZSteps - WindowYSize.GetValue(), 0 ) : 0);
			}, WindowYSize );

			this.AddValueChangeHandler( FirstTimePositionInWindow, ChangeMode.Value, () =>
			{
                // Clamps the current time step to the last time index, which is derived in the
                // next handler.
                FirstTimePositionInWindow.SetValue(GridSettings != null ? Math.Min(LimitedTimeStep, MaxFirstTimePositionInWindow.GetValue()) : 0);
			}, GridSettings.CurrentTimeStep, MaxFirstTimePositionInWindow );
			this.AddValueChangeHandler( MaxFirstTimePositionInWindow, ChangeMode.DatasetPlanes, () =>
			{
				MaxFirstTimePositionInWindow.SetValue( Dataset != null ? Dataset.NumberOfTimeSteps - 1 : 0 );
			} );

			// Only one time step is shown, so the time window starts and ends on the same index.
			this.AddValueChangeHandler( LastTimePositionInWindow, ChangeMode.Value, () =>
			{
				LastTimePositionInWindow.SetValue( FirstTimePositionInWindow.GetValue() );
			}, FirstTimePositionInWindow );
			TimeColumnScrollUnit.SetValue(1);
			TimeWindowScrollUnit.SetValue(1);
		}

		/// <summary>
		/// Counts the window from the current z step, not from the clamped first row, and then cuts
		/// it off at the grid's bottom row.
		/// </summary>
		private int _GetLastZPositionInWindow()
		{
			return Math.Min( LimitedZStep + WindowYSize.GetValue(), GridYSize.GetValue() ) - 1;
		}
		private int _GetFirstZPositionInWindow()
		{
            // Keeps the window from starting past the last full-window position.
            return GridSettings != null ? Math.Min(LimitedZStep, MaxFirstZPositionInWindow.GetValue()) : 0;
		}
		/// <summary>
		/// Negative positions are not rejected here; a column must also be below the displayed
		/// channel count, and a row below the dataset's z step count.
		/// </summary>
		public override bool DoesGridPositionHaveData( int gridXPosition, int gridYPosition )
		{
			return
					Dataset != null &&
					Dataset.NumberOfPlanesInDataset > 0 &&
					gridXPosition < GridXSize.GetValue() &&
					gridYPosition < GridYSize.GetValue() &&
					gridXPosition < NumberOfDisplayedChannels.GetValue() &&
					gridYPosition < Dataset.NumberOfZSteps;
		}

		public override int GetGridItemZPosition( int gridXPosition, int gridYPosition )
		{
			return gridYPosition;
		}

		public override int GetGridItemTimePosition( int gridXPosition, int gridYPosition )
		{
			return LimitedTimeStep;
		}

		/// <summary>
		/// Maps the visible column to a dataset channel; an out-of-range column is reported and
		/// yields -1 instead of throwing.
		/// </summary>
		public override int GetGridItemChannelPosition( int gridXPosition, int gridYPosition )
		{
			try
			{
				return GridSettings.VisibleChannelToDatasetChannel(gridXPosition);
			}
			catch( ArgumentOutOfRangeException ex )
			{
				Utilities.ExceptionReporter.Reporter.HandleException(ex);
				return -1;
			}
		}
	}
}

/*
 * Lays out the displayed channels row by row in a grid, with every cell showing the same z and
 * time step. The user chooses the number of rows, and the column count is derived from the number
 * of rows and channels. Each cell's flat index, column plus row times column count, is used both
 * to decide whether the cell has data and to map it to a dataset channel. Z bounds come from the
 * base class helper. The time window is a single step clamped to the dataset.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.NX.Logic
{
	/// <summary>
	/// View mode that displays multiple channels in a grid. The Z and Time positions are fixed and controlled by the to the UI sliders.
	/// </summary>
	[SuppressMessage( "Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix" )]
	[SuppressMessage( "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ChannelView" )]
	[SuppressMessage( "Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi" )]
	public class MultiChannelViewMode : ViewModeStrategyBase
	{
		[SuppressMessage( "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset" )]
		public MultiChannelViewMode(
			 Utilities.IDataset dataset,
			 DataVisualizationControls.DVGridSettings gridSettings )
			: base( dataset, gridSettings )
		{
			// Rows are editable and columns are derived from them, so only rows are modifiable.
			GridSettings.DisplayedColumns.SetIsModifiable( false );
			GridSettings.DisplayedRows.SetIsModifiable( true );
			DoesTimeStepChangeCollection = true;
			DoesZStepChangeCollection = true;
			DoesStageStepChangeCollection = true;

			this.AddValueChangeHandler( GridXSize, ChangeMode.Value, () =>
			{
				int displayedRows = GridSettings.DisplayedRows.GetValue();
				// With zero or negative rows the handler sets nothing, so the previous column
				// count is kept and no division by zero occurs.
				if (displayedRows > 0)
					GridXSize.SetValue((int)Math.Ceiling((double)GridSettings.DisplayedChannelCount.GetValue() / displayedRows));
			},
 GridSettings.DisplayedRows, GridSettings.DisplayedChannelCount );
			this.AddValueChangeHandler( GridYSize, ChangeMode.Value, () =>
			{
                // Never uses more rows than channels, for example 2 channels and 3 rows gives 2
                // rows, and then ceil(2 / 3) = 1 column.
                GridYSize.SetValue(GridSettings != null ? Math.Min(GridSettings.DisplayedRows.GetValue(), GridSettings.DisplayedChannelCount.GetValue()) : 0);
			}, GridSettings.DisplayedRows,
	GridSettings.DisplayedChannelCount );

			this.AddValueChangeHandler( WindowXSize, ChangeMode.Value, () =>
			{
				WindowXSize.SetValue( GridXSize.GetValue() );
			},
GridXSize );
			this.AddValueChangeHandler( WindowYSize, ChangeMode.Value, () =>
			 {
                 WindowYSize.SetValue(GridSettings != null ? GridSettings.DisplayedRows.GetValue() : 0);
			}, GridSettings.DisplayedRows );
			// The whole grid is always in view, so both window offsets stay at 0.
			WindowXOffset.SetValue( 0 );
			WindowYOffset.SetValue( 0 );
			this.AddValueChangeHandler( RepresentativeItemGridXPosition, ChangeMode.Value,
				 () =>
				 {
					 // Flat index of the channel just before the middle, for example 7 channels
					 // gives 2, clamped to 0 for one channel.
					 int index = Math.Max(0, GridSettings.DisplayedChannelCount.GetValue() / 2 - 1);

					 // Guards against a modulo by zero before the grid has any columns.
					 if (WindowXSize.GetValue() == 0)
					 {
						 RepresentativeItemGridXPosition.SetValue(0);
						 return;
					 }
					 // Column of that flat index in row-major order, for example 2 % 3 = 2.
					 RepresentativeItemGridXPosition.SetValue(index % WindowXSize.GetValue());
				 },
				 WindowXSize,
				 GridSettings.DisplayedChannelCount );

			this.AddValueChangeHandler( RepresentativeItemGridYPosition, ChangeMode.Value,
				 () =>
				 {
					 int index = Math.Max(0, GridSettings.DisplayedChannelCount.GetValue() / 2 - 1);

					 if (WindowXSize.GetValue() == 0)
					 {
						RepresentativeItemGridYPosition.SetValue(0);
						return;
					 }
					// Row of the same flat index, for example 2 / 3 = 0, so the representative
					// cell is the third cell of the first row.
					RepresentativeItemGridYPosition.SetValue(index / WindowXSize.GetValue());
				 },
				 WindowXSize,
				 GridSettings.DisplayedChannelCount );

			ConfigureStandardZHandlers();

			this.AddValueChangeHandler( FirstTimePositionInWindow, ChangeMode.Value, () =>
			{
                FirstTimePositionInWindow.SetValue(GridSettings != null ? Math.Min(LimitedTimeStep, MaxFirstTimePositionInWindow.GetValue()) : 0);
			},  GridSettings.CurrentTimeStep, MaxFirstTimePositionInWindow );
			this.AddValueChangeHandler( MaxFirstTimePositionInWindow, ChangeMode.DatasetPlanes, () =>
			{
				MaxFirstTimePositionInWindow.SetValue( Dataset != null ? Dataset.NumberOfTimeSteps - 1 : 0 );
			} );

			// Unlike the first position, the last position uses the current time step without
			// clamping to the maximum first position.
			this.AddValueChangeHandler( LastTimePositionInWindow, ChangeMode.Value, () =>
			{
				LastTimePositionInWindow.SetValue( LimitedTimeStep );
			}, GridSettings.CurrentTimeStep );
			TimeColumnScrollUnit.SetValue(1);
			TimeWindowScrollUnit.SetValue(1);
		}

		public override bool DoesGridPositionHaveData( int gridXPosition, int gridYPosition )
		{
			return
					Dataset != null &&
					Dataset.NumberOfPlanesInDataset > 0 &&
					GridSettings != null &&
					gridXPosition < GridXSize.GetValue() &&
					gridYPosition < GridYSize.GetValue() &&
					gridXPosition + gridYPosition * GridXSize.GetValue() < NumberOfDisplayedChannels.GetValue();
		}

		public override int GetGridItemZPosition( int gridXPosition, int gridYPosition )
		{
			// Every cell shows the current z step, whatever its position.
			return LimitedZStep;
		}

		public override int GetGridItemTimePosition( int gridXPosition, int gridYPosition )
		{
			return LimitedTimeStep;
		}

		public override int GetGridItemChannelPosition( int gridXPosition, int gridYPosition )
		{
			try
			{
				// Row-major flat index of the cell, translated from a visible channel to a dataset
				// channel; an out-of-range index is reported and yields -1.
				return GridSettings.VisibleChannelToDatasetChannel(gridXPosition + gridYPosition * GridXSize.GetValue());
			}
			catch( ArgumentOutOfRangeException ex )
			{
				Utilities.ExceptionReporter.Reporter.HandleException(ex);
				return -1;
			}
		}
	}
}

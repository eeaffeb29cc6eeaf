/*
 * Serves as the shared base for the time and z view modes, laying out time steps across the
 * columns and z steps down the rows. The WindowDisplayMode passed by a subclass decides between
 * two setups. In one, the user sets the window size through the displayed columns and rows. In the
 * other, the window is locked to a single cell. The four private helpers compute the first and
 * last visible time and z indices, and the representative position and z bounds are built from
 * them. The time helpers are also passed to ConfigureStandardTimeHandlers. Grid lookups return -1
 * for cells outside the grid. No cell maps to a channel.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.NX.Logic
{
	/// <summary>
	///  The ViewMode for both the Time and Z view modes (these two differ only in their overall title!)
	///  <para>If displayMode is WindowDisplayMode.UserSettable both time and z are user settable via scrolling and a grid of z over time is displayed</para>
	///  <para>If displayMode is WindowDisplayMode.SingleImage the time and z are driven by the UI scroll bars and a single image is displayed.</para>
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class InternalTimeByZViewMode: ViewModeStrategyBase
	{
        private int _GetLastTimePositionInWindow()
        {
            if (GridSettings == null)
            {
                return 0;
            }
            // Counts the window from the current time step and cuts it off at the grid's last
            // column, for example 10 time steps, window 4 and time step 8 gives min(12, 10) - 1 =
            // 9.
            return Math.Min(LimitedTimeStep + WindowXSize.GetValue(), GridXSize.GetValue()) - 1;
        }

        private int _GetFirstTimePositionInWindow()
        {
            if (GridSettings == null)
            {
                return 0;
            }
            // Clamps the current time step so that the window never starts beyond the maximum
            // first position.
            return Math.Min(LimitedTimeStep, MaxFirstTimePositionInWindow.GetValue());
        }
        
        private int _GetLastZPositionInWindow()
        {
            if (GridSettings == null)
            {
                return 0;
            }
            // Same computation as for time, applied to z steps along the rows.
            return Math.Min(LimitedZStep + WindowYSize.GetValue(), GridYSize.GetValue()) - 1;
        }

        private int _GetFirstZPositionInWindow()
        {
            if (GridSettings == null)
            {
                return 0;
            }
            return Math.Min(LimitedZStep, MaxFirstZPositionInWindow.GetValue());
        }
	    /// <summary>
	    /// The mode determines the configuration of the grid, most notably whether the window size is user settable or in single image mode.
	    /// </summary>
		protected enum WindowDisplayMode
		{
			/// <summary>
			/// The window size of the grid is user settable
			/// </summary>
			UserSettable,
			/// <summary>
			/// The window size of the grid is locked to 1 and only the surrounding images around the single displayed image are selectable.
			/// </summary>
			SingleImage
		}

		[SuppressMessage( "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset" )]
        protected InternalTimeByZViewMode(
             Utilities.IDataset dataset,
             DataVisualizationControls.DVGridSettings gridSettings,
             WindowDisplayMode mode )
			: base( dataset, gridSettings )
		{
			// Both time and z are laid out on the grid itself, so neither is marked as changing
			// the collection; only stage steps are.
			DoesTimeStepChangeCollection = false;
			DoesZStepChangeCollection = false;
			DoesStageStepChangeCollection = true;
			// Both grid dimensions depend only on the dataset, and are 0 when there is none.
			this.AddValueChangeHandler( GridXSize, ChangeMode.DatasetPlanes, () =>
			{
				GridXSize.SetValue( Dataset != null ? Dataset.NumberOfTimeSteps : 0 );
			} );
			this.AddValueChangeHandler( GridYSize, ChangeMode.DatasetPlanes, () =>
			{
				GridYSize.SetValue( Dataset != null ? Dataset.NumberOfZSteps : 0 );
			} );
			// In user-settable mode the window size tracks the user-editable displayed columns and
			// rows.
			if( mode == WindowDisplayMode.UserSettable )
			{
				GridSettings.DisplayedColumns.SetIsModifiable( true );
				GridSettings.DisplayedRows.SetIsModifiable( true );

				this.AddValueChangeHandler( WindowXSize, ChangeMode.Value, () =>
				{
					WindowXSize.SetValue( GridSettings != null ? GridSettings.DisplayedColumns.GetValue() : 0 );
				},
				GridSettings.DisplayedColumns );
				this.AddValueChangeHandler( WindowYSize, ChangeMode.Value, () =>
				 {
					 WindowYSize.SetValue( GridSettings != null ? GridSettings.DisplayedRows.GetValue() : 0 );
				 },
				 GridSettings.DisplayedRows );
			}
			else
			{
				// In single-image mode the window is one cell, and the user cannot change the
				// column or row counts.
				GridSettings.DisplayedColumns.SetIsModifiable( false );
				GridSettings.DisplayedRows.SetIsModifiable( false );
				WindowXSize.SetValue( 1 );
				WindowYSize.SetValue( 1 );
			}
            // The window offsets follow the clamped first time and z positions, so the visible
            // block scrolls with the current steps.
            this.AddValueChangeHandler(WindowXOffset, ChangeMode.Value, () =>
            {
                WindowXOffset.SetValue(FirstTimePositionInWindow.GetValue());
            },
                 FirstTimePositionInWindow);
            this.AddValueChangeHandler(WindowYOffset, ChangeMode.Value, () =>
            {
                WindowYOffset.SetValue(FirstZPositionInWindow.GetValue());
            },
                 FirstZPositionInWindow);
			this.AddValueChangeHandler( RepresentativeItemGridXPosition, ChangeMode.Value,
				 () =>
				 {
					 int lastTimePositionInWindow = _GetLastTimePositionInWindow();
					 int firstTImePositionInWindow = _GetFirstTimePositionInWindow();
					 // Midpoint column of the time window. With a one-cell window and a time step
					 // inside the grid, first and last coincide, so the representative column is
					 // that time step.
					 RepresentativeItemGridXPosition.SetValue( firstTImePositionInWindow + (lastTimePositionInWindow - firstTImePositionInWindow) / 2 );
				 },
				 GridSettings.CurrentTimeStep,
				 WindowXSize,
				 GridXSize,
				 MaxFirstTimePositionInWindow );

			this.AddValueChangeHandler( RepresentativeItemGridYPosition, ChangeMode.Value,
				 () =>
				 {
					 int lastZPositionInWindow = _GetLastZPositionInWindow();
					 int firstZPositionInWindow = _GetFirstZPositionInWindow();
					 // Midpoint row of the z window, for example 10 z steps, window 1 and z step
					 // 3: the maximum first row is 9, first = 3, last = min(4, 10) - 1 = 3, and
					 // the result is 3.
					 RepresentativeItemGridYPosition.SetValue( firstZPositionInWindow + (lastZPositionInWindow - firstZPositionInWindow) / 2 );
				 },
				 GridSettings.CurrentZStep,
				 WindowYSize,
				 GridYSize,
				 MaxFirstZPositionInWindow );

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
				// Latest row at which a full z window still fits, never below 0.
				MaxFirstZPositionInWindow.SetValue(Dataset != null ? Math.Max( Dataset.NumberOfZSteps - WindowYSize.GetValue(), 0 ) : 0);
			}, WindowYSize );

			// Time bounds are delegated to the base helper, using the same helpers as the
			// representative column so that both agree.
			ConfigureStandardTimeHandlers( _GetFirstTimePositionInWindow, _GetLastTimePositionInWindow );
		}

		/// <summary>
		/// A cell has data only when it lies inside both the grid and the dataset's time and z
		/// ranges.
		/// </summary>
		public override bool DoesGridPositionHaveData( int gridXPosition, int gridYPosition )
		{
			return Dataset != null &&
					 gridXPosition >= 0 &&
					 gridYPosition >= 0 &&
					 gridXPosition < GridXSize.GetValue() &&
					 gridYPosition < GridYSize.GetValue() &&
					 gridXPosition < Dataset.NumberOfTimeSteps &&
					 gridYPosition < Dataset.NumberOfZSteps;
		}

		/// <summary>
		/// The row index is the z step; cells outside the grid, or any cell when there is no
		/// dataset, give -1.
		/// </summary>
		public override int GetGridItemZPosition( int gridXPosition, int gridYPosition )
		{
			return Dataset != null &&
					 gridXPosition >= 0 &&
					 gridYPosition >= 0 &&
					 gridXPosition < GridXSize.GetValue() &&
					 gridYPosition < GridYSize.GetValue() ?
					 gridYPosition : -1;
		}

		/// <summary>
		/// The column index is the time step, with the same -1 cases as the z lookup.
		/// </summary>
		public override int GetGridItemTimePosition( int gridXPosition, int gridYPosition )
		{
			return Dataset != null &&
					 gridXPosition >= 0 &&
					 gridYPosition >= 0 &&
					 gridXPosition < GridXSize.GetValue() &&
					 gridYPosition < GridYSize.GetValue() ?
					 gridXPosition : -1;
		}

		public override int GetGridItemChannelPosition( int gridXPosition, int gridYPosition )
		{
			// Channels are not laid out on this grid, so no cell maps to one.
			return -1;
		}


	}
}

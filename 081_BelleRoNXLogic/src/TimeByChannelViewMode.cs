/*
 * Lays out a dataset as a grid with one column per time step and one row per displayed channel,
 * showing a single Z plane. The constructor ties each grid and window parameter to a recomputation
 * that reads other settings or parameters and is registered against them. This way, changes to the
 * channel count, the displayed columns, the current time or Z step, or the dataset's planes flow
 * through the chain. The private first and last time helpers bound the horizontal window and are
 * shared with ConfigureStandardTimeHandlers, and the overrides map each cell to a dataset time,
 * channel and Z.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using ValueParameter      = BelleRo.Utilities.Parameters.ValueParameter;
using BelleRo.NX.DataVisualizationControls;

namespace BelleRo.NX.Logic
{
    [ SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [ SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ChannelView")]
    public class TimeByChannelViewMode : ViewModeStrategyBase
    {
         /// <summary>
         /// The user can resize the columns but not the rows, because every displayed channel is a
         /// row. Moving in time leaves the collection unchanged, while Z or stage steps change it.
         /// </summary>
         [ SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        public TimeByChannelViewMode( IDataset dataset, DVGridSettings gridSettings) : base( dataset, gridSettings )
        {
            GridSettings.DisplayedColumns.SetIsModifiable(true);
            GridSettings.DisplayedRows.SetIsModifiable(false);

            DoesTimeStepChangeCollection  = false;
            DoesZStepChangeCollection     = true;
            DoesStageStepChangeCollection = true;
            // The column count is the dataset's number of time steps, or 0 with no dataset, and it
            // is recomputed when the dataset's planes change.
            AddValueChangeHandler( GridXSize, ChangeMode.DatasetPlanes, () => GridXSize.SetValue( ( Dataset == null ) ? 0 : Dataset.NumberOfTimeSteps ) );

            AddValueChangeHandler
            (  GridYSize, ChangeMode.Value, () => GridYSize.SetValue(GridSettings.DisplayedChannelCount.GetValue())
            ,  GridSettings.DisplayedChannelCount
            );

            AddValueChangeHandler
            (  WindowXSize, ChangeMode.Value, () => WindowXSize.SetValue( GridSettings.DisplayedColumns.GetValue() )
            ,  GridSettings.DisplayedColumns
            );

            // The window spans every row: WindowYSize mirrors GridYSize and WindowYOffset stays at
            // 0.
            AddValueChangeHandler
            (  WindowYSize, ChangeMode.Value, () => WindowYSize.SetValue(GridYSize.GetValue())
            ,  GridYSize
            );

            AddValueChangeHandler
            (  WindowXOffset, ChangeMode.Value, () => WindowXOffset.SetValue(FirstTimePositionInWindow.GetValue())
            ,  FirstTimePositionInWindow
            );

            WindowYOffset.SetValue( 0 );
            // Column of the window's middle time step, using integer division: first 2 and last 7
            // give 2 + 5/2 = 4.
            AddValueChangeHandler
            (  RepresentativeItemGridXPosition, ChangeMode.Value, () => RepresentativeItemGridXPosition.SetValue
               (  _GetFirstTimePositionInWindow() + (_GetLastTimePositionInWindow() - _GetFirstTimePositionInWindow()) / 2
               )
            ,  GridSettings.CurrentTimeStep
            ,  WindowXSize
            ,  GridXSize
            ,  MaxFirstTimePositionInWindow
            );

            // Row just above the channel midpoint: 4 or 5 channels give 1, and 1 channel gives
            // max(0, -1) = 0.
            AddValueChangeHandler
            (  RepresentativeItemGridYPosition, ChangeMode.Value, () => RepresentativeItemGridYPosition.SetValue
               (  System.Math.Max( 0, ( GridSettings.DisplayedChannelCount.GetValue() / 2 ) - 1 )
               )
            ,  GridSettings.DisplayedChannelCount
            );

            // A single Z plane is shown, namely the limited Z step clamped to
            // MaxFirstZPositionInWindow, so the first and last Z positions coincide.
            AddValueChangeHandler
            (  FirstZPositionInWindow, ChangeMode.Value
            ,  () => FirstZPositionInWindow.SetValue( ( GridSettings == null ) ? 0 : System.Math.Min( LimitedZStep, MaxFirstZPositionInWindow.GetValue() ) )
            ,  GridSettings.CurrentZStep
            ,  MaxFirstZPositionInWindow
            );

            AddValueChangeHandler
            (  LastZPositionInWindow, ChangeMode.Value, () => LastZPositionInWindow.SetValue(FirstZPositionInWindow.GetValue())
            ,  FirstZPositionInWindow
            );

            ZColumnScrollUnit.SetValue( 1 );
            ZWindowScrollUnit.SetValue( 1 );
            // Highest Z index, NumberOfZSteps - 1, or 0 with no dataset; 10 steps give 9.
            AddValueChangeHandler
            (  MaxFirstZPositionInWindow, ChangeMode.DatasetPlanes
            ,  () => MaxFirstZPositionInWindow.SetValue( ( Dataset == null ) ? 0 : Dataset.NumberOfZSteps - 1 )
            );

            // Passes the same window-edge helpers used above to the standard time handlers.
            ConfigureStandardTimeHandlers( () => _GetFirstTimePositionInWindow(), () => _GetLastTimePositionInWindow() );
        }

        /// <summary>
        /// Last visible column is the window end clipped to the grid, minus one: LimitedTimeStep 3,
        /// window 5 and 6 steps give min(8, 6) - 1 = 5.
        /// </summary>
        int _GetLastTimePositionInWindow()
        {
            return System.Math.Min( LimitedTimeStep + WindowXSize.GetValue(), GridXSize.GetValue() ) - 1;
        }
        /// <summary>
        /// First visible column is the limited time step clamped to MaxFirstTimePositionInWindow,
        /// or 0 without grid settings.
        /// </summary>
        int _GetFirstTimePositionInWindow()
        {
            return ( GridSettings == null ) ? 0 : System.Math.Min( LimitedTimeStep, MaxFirstTimePositionInWindow.GetValue() );
        }

        /// <summary>
        /// True only when a dataset exists and the cell lies inside both the grid and the dataset's
        /// time steps and displayed channels.
        /// </summary>
        public override bool DoesGridPositionHaveData( int gridXPosition, int gridYPosition )
        {
            return  (  Dataset != null
                    )
                &&  (  gridXPosition < GridXSize.GetValue()
                    )
                &&  (  gridYPosition < GridYSize.GetValue()
                    )
                &&  (  gridXPosition < Dataset.NumberOfTimeSteps
                    )
                &&  (  gridYPosition < NumberOfDisplayedChannels.GetValue()
                    )
            ;
        }

        public override int GetGridItemZPosition( int gridXPosition, int gridYPosition )
        {
            return LimitedZStep;
        }

        public override int GetGridItemTimePosition( int gridXPosition, int gridYPosition )
        {
            return gridXPosition; // offset is already accounted for in WindowXOffset
        }

        /// <summary>
        /// Maps the visible row to a dataset channel. An out-of-range row is reported with a
        /// success status and returns -1, the same no-channel value UndefinedViewMode returns.
        /// </summary>
        public override int GetGridItemChannelPosition( int gridXPosition, int gridYPosition )
        {
            try
            {
                return GridSettings.VisibleChannelToDatasetChannel( gridYPosition );
            }
            catch( System.ArgumentOutOfRangeException argumentOutOfRange )
            {
                // Being defensive: catching obvious exceptions for sake of user-centered
                // error messages. If you find you need to catch an exception here,
                // a more root cause may need to be handled.
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException( argumentOutOfRange, BelleRo.Utilities.BaseTypes.ExceptionStatus.Success );
                return -1;
            }
        }
    }
}

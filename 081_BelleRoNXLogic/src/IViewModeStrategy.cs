/*
 * Contract for a grid view mode of an experiment. It publishes the grid size, the visible window's
 * size and offset, a representative item position, the first and last Z and time positions in the
 * window with their upper limits and scroll units, and slider visibility, all as value parameters
 * that notify on change. Callers turn a grid cell into dataset Z, time and channel positions
 * through the four per-cell queries.
 */
using BelleRo.Globals;
using BelleRo.Utilities.Parameters;
using System.ComponentModel;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Interface of strategy pattern objects used to enable polymorphic handling of different grid modes for an experiment
    /// </summary>
    public interface IViewModeStrategy : INotifyPropertyChanged
    {
        void Close();

        ValueParameter<int> GridXSize { get; }
        ValueParameter<int> GridYSize { get; }
        ValueParameter<int> WindowXSize { get; }
        ValueParameter<int> WindowYSize { get; }
        ValueParameter<int> WindowXOffset { get; }
        ValueParameter<int> WindowYOffset { get; }
        ValueParameter<int> RepresentativeItemGridXPosition { get; }
        ValueParameter<int> RepresentativeItemGridYPosition { get; }
        ValueParameter<int> FirstZPositionInWindow { get; }
        ValueParameter<int> MaxFirstZPositionInWindow { get; }
        ValueParameter<int> LastZPositionInWindow { get; }
        ValueParameter<int> ZColumnScrollUnit { get; }
        ValueParameter<int> ZWindowScrollUnit { get; }
        ValueParameter<int> FirstTimePositionInWindow { get; }
        ValueParameter<int> MaxFirstTimePositionInWindow { get; }
        ValueParameter<int> LastTimePositionInWindow { get; }
        ValueParameter<int> TimeColumnScrollUnit { get; }
        ValueParameter<int> TimeWindowScrollUnit { get; }
        ValueParameter<bool> IsTimeSliderVisible { get; }
        ValueParameter<bool> IsZSliderVisible { get; }

        bool DoesStageStepChangeCollection { get; }

        /// <summary>
        /// Coordinates are cell indices in the whole grid, not in the window; in the modes shown
        /// here, a channel result of -1 means there is no channel.
        /// </summary>
        bool DoesGridPositionHaveData( int gridXPosition, int gridYPosition );
        int GetGridItemZPosition( int gridXPosition, int gridYPosition );
        int GetGridItemTimePosition( int gridXPosition, int gridYPosition );
        int GetGridItemChannelPosition( int gridXPosition, int gridYPosition );

        int LimitedZStep { get; }
        int LimitedTimeStep { get; }
        int LimitedStagePosition { get; }

        void TriggerReset();
    }
}

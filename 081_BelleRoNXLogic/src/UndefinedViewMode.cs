using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using ValueParameter      = BelleRo.Utilities.Parameters.ValueParameter;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// View of experiment in which displayed grid does not represent data space. For use when no data is currently available.
    /// </summary>
    [ SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class UndefinedViewMode : ViewModeStrategyBase
    {
        /// <summary>
        /// Built with no dataset and no grid settings, so members that read either are not used by
        /// this mode.
        /// </summary>
        public UndefinedViewMode() : base( null, null )
        {}

        /// <summary>
        /// No cell ever has data, so the Z and time lookups below return 0 and the channel lookup
        /// returns -1 as fixed placeholders.
        /// </summary>
        public override bool DoesGridPositionHaveData( int gridXPosition, int gridYPosition )
        {
            return false;
        }

        public override int GetGridItemZPosition( int gridXPosition, int gridYPosition )
        {
            return 0;
        }

        public override int GetGridItemTimePosition( int gridXPosition, int gridYPosition )
        {
            return 0;
        }

        public override int GetGridItemChannelPosition( int gridXPosition, int gridYPosition )
        {
            return -1;
        }
    }
}

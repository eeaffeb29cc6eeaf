/*
 * Time-by-Z view mode that adds nothing to InternalTimeByZViewMode: its constructor passes the
 * dataset and grid settings with WindowDisplayMode.UserSettable.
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
    public class TimeByZViewMode : InternalTimeByZViewMode
    {
        [ SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        public TimeByZViewMode( IDataset dataset, DVGridSettings gridSettings) : base( dataset, gridSettings, WindowDisplayMode.UserSettable )
        {}
    }
}

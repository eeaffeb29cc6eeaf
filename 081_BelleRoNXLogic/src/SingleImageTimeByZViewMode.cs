/*
 * Variant of InternalTimeByZViewMode fixed to WindowDisplayMode.SingleImage; it adds no state or
 * behaviour of its own, and the constructor only passes the dataset and grid settings through to
 * the base.
 */
using BelleRo.NX.DataVisualizationControls;
using BelleRo.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.NX.Logic
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SingleImageTimeByZViewMode : InternalTimeByZViewMode
    {
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        public SingleImageTimeByZViewMode(IDataset dataset, DVGridSettings gridSettings)
            : base(dataset, gridSettings, InternalTimeByZViewMode.WindowDisplayMode.SingleImage)
        {            
        }
    }
}

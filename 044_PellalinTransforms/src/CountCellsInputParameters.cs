/*
 * Cell-counting input parameters: suite version 1 plus a FeatureDecorator built with "Min Width"
 * 5.0, "Max Width" 30.0 and "Intensity" 100.
 */
namespace Pellalin.Transforms
{
    using System.Diagnostics.CodeAnalysis;

    using BelleRo.Utilities.Transforms;

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class CountCellsInputParameters : PellalinTransformInputParameters
    {
        public FeatureDecorator Parameters { get; private set; }

        public CountCellsInputParameters()
            : base()
        {
            this.SuiteMajorVersion = 1;

            this.Parameters 
                = new FeatureDecorator(
                    this,
                    UserStrings.CountCellsInputsDisplayName,
                    "Min Width",
                    5.0,
                    "Max Width",
                    30.0,
                    "Intensity",
                    100, null, false);

            // Column info ids are generated once the decorator is fully constructed.
            this.Parameters.GenerateColumnInfoIds(null);
        }
    }
}

using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;
namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>Simple transform parameter for the average filter imaging transform.</summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class AverageFilterInputParameters : InputParametersBase
    {
        /// <summary>User defined unique identifier for the width input parameter.</summary>
        private const string _widthId = "width";

        /// <summary>User defined unique identifier for the height input parameter.</summary>
        private const string _heightId = "height";

        /// <summary>Gets user defined parameter value.</summary>
        public ValueParameter<int> Width { get; private set; }

        /// <summary>Gets user defined parameter value.</summary>
        public ValueParameter<int> Height { get; private set; }

        /// <summary>Initializes a new instance of the AverageFilterInputParameters class.</summary>
        public AverageFilterInputParameters()
        {
            // Both sizes default to 10 and have a lower limit of 1, so a zero or negative width
            // cannot be entered; the upper limit is int.MaxValue.
            Width = ValueParameter<int>.Create(this, _widthId, UserStrings.AverageFilterWidthDisplayName,
                UserStrings.AverageFilterWidthDescription, Facets.DefaultFlags, 10,
                new FixedLimitInt(1, int.MaxValue), null);
            // Height follows the same rule as Width, and each size is set separately, so the
            // averaging window does not need to be square.
            Height = ValueParameter<int>.Create(this, _heightId, UserStrings.AverageFilterHeightDisplayName,
                UserStrings.AverageFilterHeightDescription, Facets.DefaultFlags, 10,
                new FixedLimitInt(1, int.MaxValue), null);
        }
    }
}

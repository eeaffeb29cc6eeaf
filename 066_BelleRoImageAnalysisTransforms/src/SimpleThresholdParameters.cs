/*
 * Holds the five settings of the simple threshold transform, each built as a ValueParameter from
 * an id, display strings and a default value. SimpleThresholdTransform.Run casts its input
 * parameters to this type, reads all five values, and throws if the low threshold exceeds the high
 * one. The low, high and inclusive settings are marked persistent, while fill holes and border
 * exclusion are marked not visible and default to false.
 */
namespace BelleRo.ImageAnalysis.Transforms
{
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// Defines the parameter list for the simple threshold transform
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SimpleThresholdParameters : InputParametersBase
    {
        // Ids used to differentiate parameters
        public const string LowThresholdId = "LowThreshold";
        public const string HighThresholdId = "HighThreshold";
        public const string InclusiveId = "InclusiveThreshold";
        public const string FillHolesId = "FillHoles";
        public const string ExcludeTouchingEdgeObjectsId = "ExcludeBorderObjects";

        /// <summary>
        /// Gets the low threshold parameter
        /// </summary>
        public ValueParameter<int> LowThreshold
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the high threshold parameter
        /// </summary>
        public ValueParameter<int> HighThreshold
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the inclusiveness parameter
        /// </summary>
        public ValueParameter<bool> Inclusive
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the fill holes parameter
        /// </summary>
        internal ValueParameter<bool> FillHoles
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the exclude border objects parameter
        /// </summary>
        internal ValueParameter<bool> ExcludeBorderObjects
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the SimpleThresholdParameters class
        /// </summary>
        public SimpleThresholdParameters()
        {
            // Run checks every pixel, after converting the image to 16 bits, against the range
            // from low to high; the defaults 0 and 200 pass its check that low is not above high.
            this.LowThreshold = ValueParameter<int>.Create(
                this,
                LowThresholdId,
                UserStrings.LowThresholdDisplayName,
                UserStrings.LowThresholdDescription,
                0);
            this.LowThreshold.SetIsPersistent(true);

            this.HighThreshold = ValueParameter<int>.Create(
                this,
                HighThresholdId,
                UserStrings.HighThresholdDisplayName,
                UserStrings.HighThresholdDescription,
                200);
            this.HighThreshold.SetIsPersistent(true);

            // When true, Run maps a pixel to 1 if low <= value <= high; when false, only values
            // below low or above high become 1, so with 0 and 200 a pixel of 150 gives 1 when
            // inclusive and 0 when exclusive.
            this.Inclusive = ValueParameter<bool>.Create(
                this,
                InclusiveId,
                UserStrings.InclusiveDisplayName,
                UserStrings.InclusiveDescription,
                true);
            this.Inclusive.SetIsPersistent(true);

            this.FillHoles = ValueParameter<bool>.Create(
                this,
                FillHolesId,
                UserStrings.FillHolesDisplayName,
                UserStrings.FillHolesDescription,
                false);
            // Run passes this flag, along with the border flag below, to AddBinaryCellMask when it
            // builds the result segmentation from the binary mask.
            this.FillHoles.SetIsVisible(false);

            this.ExcludeBorderObjects = ValueParameter<bool>.Create(
                this,
                ExcludeTouchingEdgeObjectsId,
                UserStrings.ExcludeBorderObjectsDisplayName,
                UserStrings.ExcludeBorderObjectsDescription,
                false);
            this.ExcludeBorderObjects.SetIsVisible(false);
        }
    }
}

/*
 * Declares the six settings that SegmentationTransform.Run reads: a standard area passed to
 * morphometry, low and high threshold offsets that Run turns into thresholds, and three flags
 * copied into the delegate threshold transform. Every parameter is created with a default, marked
 * persistent, and tagged with extended data under the key InputColumnNameAndId, which holds its
 * display name. The defaults are 1.0, 10000 and 65535, true for Inclusive, and false for the other
 * two flags.
 */
using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Transforms
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SegmentationTransformParameters : PellalinTransformInputParameters
    {
        public ValueParameter<double> StandardArea { get; private set; }

        public ValueParameter<bool> ExcludeTouchingEdgeObjects { get; private set; }

        public ValueParameter<bool> FillHoles { get; private set; }

        public ValueParameter<bool> Inclusive { get; private set; }

        /// <summary>
        /// These are offsets, not absolute levels: Run adds an image-derived value to them when the
        /// metadata records a wavelength, and caps the result at 4095.
        /// </summary>
        public ValueParameter<int> LowThresholdOffset { get; private set; }

        public ValueParameter<int> HighThresholdOffset { get; private set; }

        public const string LowThresholdOffsetId = "LowThresholdOffset";
        
        public const string HighThresholdOffsetId = "HighThresholdOffset";
        
        /// <summary>
        /// The ids for Inclusive and ExcludeTouchingEdgeObjects use the same strings as the
        /// matching ids in SimpleSegmentationTransformParameters, even though the property names
        /// differ.
        /// </summary>
        public const string InclusiveId = "InclusiveThreshold";
        
        public const string FillHolesId = "FillHoles";
        
        public const string ExcludeTouchingEdgeObjectsId = "ExcludeBorderObjects";
        
        public const string StandardAreaId = "StandardArea";

        public SegmentationTransformParameters()
        {
            StandardArea = ValueParameter<double>.Create(this, StandardAreaId, UserStrings.StandardAreaDisplayName, UserStrings.StandardAreaDescription, 1.0d);
            StandardArea.SetIsPersistent(true);
            StandardArea.SetExtendedData("InputColumnNameAndId", UserStrings.StandardAreaDisplayName);

            LowThresholdOffset = ValueParameter<int>.Create(this, LowThresholdOffsetId, UserStrings.LowThresholdDisplayName, UserStrings.LowThresholdDescription, 10000);            
            LowThresholdOffset.SetIsPersistent(true);
            LowThresholdOffset.SetExtendedData("InputColumnNameAndId", UserStrings.LowThresholdDisplayName);

            HighThresholdOffset = ValueParameter<int>.Create(this, HighThresholdOffsetId, UserStrings.HighThresholdDisplayName, UserStrings.HighThresholdDisplayName, 65535);
            HighThresholdOffset.SetIsPersistent(true);
            HighThresholdOffset.SetExtendedData("InputColumnNameAndId", UserStrings.HighThresholdDisplayName);

            Inclusive = ValueParameter<bool>.Create(this, InclusiveId, UserStrings.InclusiveDisplayName, UserStrings.InclusiveDescription, true);
            Inclusive.SetIsPersistent(true);
            Inclusive.SetExtendedData("InputColumnNameAndId", UserStrings.InclusiveDisplayName);

            // The default is false here, but SegmentationTransform.CreateDefaultParameterList sets
            // it to true, so default lists from that transform start with it enabled.
            ExcludeTouchingEdgeObjects = ValueParameter<bool>.Create(this, ExcludeTouchingEdgeObjectsId, UserStrings.ExcludeBorderObjectsDisplayName, UserStrings.ExcludeBorderObjectsDescription, false);
            ExcludeTouchingEdgeObjects.SetIsPersistent(true);
            ExcludeTouchingEdgeObjects.SetExtendedData("InputColumnNameAndId", UserStrings.ExcludeBorderObjectsDisplayName);

            FillHoles = ValueParameter<bool>.Create(this, FillHolesId, UserStrings.FillHolesDisplayName, UserStrings.FillHolesDescription, false);
            FillHoles.SetIsPersistent(true);
            FillHoles.SetExtendedData("InputColumnNameAndId", UserStrings.FillHolesDisplayName);
        }
    }
}

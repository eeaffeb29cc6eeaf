/*
 * Holds the settings for a threshold-based measurement as six typed parameters, which the
 * constructor creates, gives defaults and registers with this suite. Each parameter is marked
 * persistent and tagged with extended data under the key InputColumnNameAndId, holding its display
 * name. The properties have private setters, so callers change only the parameters' values, never
 * the parameter objects.
 */
namespace BelleRo.ImageAnalysis.Transforms
{
    using System;
    using System.Windows;

    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Transforms;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MeasureUsingThresholdParameters : InputParametersBase
    {
        /// <summary>
        /// String that must be used for this parameter in XML.
        /// </summary>
        public const string LowThresholdId = "LowThreshold",
        HighThresholdId = "HighThreshold",
        InclusiveId = "InclusiveThreshold",
        FillHolesId = "FillHoles",
        ExcludeTouchingEdgeObjectsId = "ExcludeBorderObjects",
        StandardAreaId = "StandardArea";

        public ValueParameter<double> StandardArea
        {
            get;
            private set;
        }

        /// <summary>
        /// Stored under the Id ExcludeBorderObjects, so its stored key differs from this property
        /// name.
        /// </summary>
        public ValueParameter<bool> ExcludeTouchingEdgeObjects
        {
            get;
            private set;
        }

        public ValueParameter<bool> FillHoles
        {
            get;
            private set;
        }

        public ValueParameter<bool> Inclusive
        {
            get;
            private set;
        }

        /// <summary>
        /// LowThreshold and HighThreshold get independent defaults of 10000 and 65535 in the
        /// constructor.
        /// </summary>
        public ValueParameter<int> LowThreshold
        {
            get;
            private set;
        }

        public ValueParameter<int> HighThreshold
        {
            get;
            private set;
        }

        /// <summary>
        /// Each parameter follows the same three steps: Create attaches it to this suite with its
        /// Id, display text and default; SetIsPersistent(true) marks it to be saved with the
        /// settings; SetExtendedData stores its display name under InputColumnNameAndId.
        /// </summary>
        public MeasureUsingThresholdParameters()
        {
            // The default of 1 is an int literal, converted to the double value of this parameter.
            this.StandardArea = ValueParameter<Double>.Create(this, StandardAreaId, UserStrings.StandardAreaDisplayName, UserStrings.StandardAreaDescription, defaultValue: 1);
            this.StandardArea.SetIsPersistent(true);
            this.StandardArea.SetExtendedData("InputColumnNameAndId", UserStrings.StandardAreaDisplayName);

            this.LowThreshold = ValueParameter<int>.Create(this, LowThresholdId, UserStrings.LowThresholdDisplayName, UserStrings.LowThresholdDescription, defaultValue: 10000);
            this.LowThreshold.SetIsPersistent(true);
            this.LowThreshold.SetExtendedData("InputColumnNameAndId", UserStrings.LowThresholdDisplayName);

            this.HighThreshold = ValueParameter<int>.Create(this, HighThresholdId, UserStrings.HighThresholdDisplayName, UserStrings.HighThresholdDisplayName, defaultValue: 65535);
            this.HighThreshold.SetIsPersistent(true);
            this.HighThreshold.SetExtendedData("InputColumnNameAndId", UserStrings.HighThresholdDisplayName);

            // Inclusive defaults to true, while ExcludeTouchingEdgeObjects and FillHoles default
            // to false.
            this.Inclusive = ValueParameter<bool>.Create(this, InclusiveId, UserStrings.InclusiveDisplayName, UserStrings.InclusiveDescription, defaultValue: true);
            this.Inclusive.SetIsPersistent(true);
            this.Inclusive.SetExtendedData("InputColumnNameAndId", UserStrings.InclusiveDisplayName);

            this.ExcludeTouchingEdgeObjects = ValueParameter<bool>.Create(this, ExcludeTouchingEdgeObjectsId, UserStrings.ExcludeBorderObjectsDisplayName, UserStrings.ExcludeBorderObjectsDescription, defaultValue: false);
            this.ExcludeTouchingEdgeObjects.SetIsPersistent(true);
            this.ExcludeTouchingEdgeObjects.SetExtendedData("InputColumnNameAndId", UserStrings.ExcludeBorderObjectsDisplayName);

            this.FillHoles = ValueParameter<bool>.Create(this, FillHolesId, UserStrings.FillHolesDisplayName, UserStrings.FillHolesDescription, defaultValue: false);
            this.FillHoles.SetIsPersistent(true);
            this.FillHoles.SetExtendedData("InputColumnNameAndId", UserStrings.FillHolesDisplayName);
        }
    }
}

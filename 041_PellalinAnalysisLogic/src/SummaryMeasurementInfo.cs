/*
 * Describes one summary measurement as a parameter suite with a fresh GUID id, holding its name,
 * base name, wavelength, classification and selection flag. Every member parameter is created
 * persistent in the constructor. Each starts at an empty or zero default, and Classification
 * starts at AllObjectsClassification.
 */
namespace Pellalin.Analysis.Logic
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using BelleRo.Utilities.Parameters;

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SummaryMeasurementInfo : ParameterSuite
    {
        private const string _NameId = "NameId";
        private const string _BaseNameId = "BaseNameId";
        private const string _WavelengthId = "WavelengthId";
        private const string _MeasurementClassificationId = "MeasurementClassificationId";
        private const string _IsSelectedId = "IsSelectedId";
        public const string AllObjectsClassification = "";

        /// <summary>
        /// Each instance gets its own GUID suite id, so two infos built with the same values still
        /// have different ids.
        /// </summary>
        public SummaryMeasurementInfo() : base(Guid.NewGuid().ToString())
        {
            Name = ValueParameter<string>.Create(this, _NameId, string.Empty, string.Empty, string.Empty);
            Name.SetIsPersistent(true);

            BaseName = ValueParameter<string>.Create(this, _BaseNameId, string.Empty, string.Empty, string.Empty);
            BaseName.SetIsPersistent(true);

            Wavelength = ValueParameter<double>.Create(this, _WavelengthId, string.Empty, string.Empty, 0.0);
            Wavelength.SetIsPersistent(true);

            Classification = ValueParameter<string>.Create(this, _MeasurementClassificationId, string.Empty, string.Empty, AllObjectsClassification);
            Classification.SetIsPersistent(true);

            // IsSelected is the only member with a user-facing display name and description, and
            // it starts unselected.
            IsSelected = ValueParameter<bool>.Create(this, _IsSelectedId, UserStrings.SummaryMeasurementInfo_IsSelected_DisplayName, UserStrings.SummaryMeasurementInfo_IsSelected_Description, false);
            IsSelected.SetIsPersistent(true);
        }

        public ValueParameter<string> Name { get; private set; }

        public ValueParameter<string> BaseName { get; private set; }

        public ValueParameter<double> Wavelength { get; private set; }

        // If empty, e.g. string.Empty, then it applies to all classifications
        public ValueParameter<string> Classification { get; private set; }

        public ValueParameter<bool> IsSelected { get; private set; }
    }
}

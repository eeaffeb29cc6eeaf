/*
 * Parameter suite that bundles a measurement's name, id and selection flag as three value
 * parameters, all marked persistent. Each instance is keyed by a freshly generated GUID string, so
 * separately created suites get different ids.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Transforms
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MeasurementAttributeParameter : ParameterSuite
    {
        private const string _NameId = "NameId";
        private const string _MeasurementIdId = "_MeasurementIdId";
        private const string _IsSelectedId = "IsSelectedId";

        /// <summary>
        /// Yields empty name and id, unselected, but still with its own new GUID.
        /// </summary>
        public MeasurementAttributeParameter()
            : this(string.Empty, string.Empty, false)
        {
        }

        /// <summary>
        /// Each value is created under its fixed id inside this suite and then marked persistent,
        /// so all three are kept along with the suite.
        /// </summary>
        public MeasurementAttributeParameter(string name, string measurementId, bool isSelected)
            : base(Guid.NewGuid().ToString())
        {
            this.Name = ValueParameter<string>.Create(this, _NameId, string.Empty, string.Empty, name);
            this.Name.SetIsPersistent(true);

            this.MeasurementId = ValueParameter<string>.Create(this, _MeasurementIdId, string.Empty, string.Empty, measurementId);
            this.MeasurementId.SetIsPersistent(true);

            this.IsSelected = ValueParameter<bool>.Create(this, _IsSelectedId, string.Empty, string.Empty, isSelected);
            this.IsSelected.SetIsPersistent(true);
        }

        public ValueParameter<string> Name { get; private set; }
        public ValueParameter<string> MeasurementId { get; private set; }
        public ValueParameter<bool> IsSelected { get; private set; }
    }
}

/*
 * Holds one catalog entry as a parameter suite with five value parameters: set ID, transform name,
 * custom name, description and timestamp. Each parameter is created with this suite as its owner,
 * along with an ID, a display name and a description. Both constructors give the suite a freshly
 * generated GUID string as its identity and then call _Initialize, so both create the same set of
 * parameters; the parameterless one fills them with default values. The properties have private
 * setters, so their parameter objects are assigned only during construction.
 */
using System;
using BelleRo.Utilities.Parameters;
using BelleRo.Globals;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Measurement
{
    /// <summary>
    /// This class describes an item in the measurement catalog.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MeasurementCatalogItem : ParameterSuite
    {
        /// <summary>
        /// Each parameter gets a group of three constants: its ID, its display name and its
        /// description text.
        /// </summary>
        private const string _measurementSetIdParameterId = "MeasurementSetId";
        private const string _measurementSetIdParameterDisplayName = "Measurement Set ID";
        private const string _measurementSetIdParameterDescription = @"Measurement set ID";
        private const string _transformNameParameterId = "TransformName";
        private const string _transformNameParameterDisplayName = "Transform Name";
        private const string _transformNameParameterDescription = @"Transform name";
        private const string _customNameParameterId = "CustomName";
        private const string _customNameParameterDisplayName = "Custom Name";
        private const string _customNameParameterDescription = @"Transform instance custom name";
        private const string _descriptionParameterId = "Description";
        private const string _descriptionParameterDisplayName = "Description";
        private const string _descriptionParameterDescription = @"Transform instance description";
        private const string _timestampParameterId = "Timestamp";
        private const string _timestampParameterDisplayName = "Timestamp";
        private const string _timestampParameterDescription = @"Time when transform was run";

        /// <summary>
        /// Construct a new tranform catalog item.
        /// </summary>
        public MeasurementCatalogItem()
            : base(Guid.NewGuid().ToString())
        {
            // Defaults are ID 0, three empty strings and DateTime.MinValue.
            _Initialize(0, String.Empty, String.Empty, String.Empty, DateTime.MinValue);
        }

        /// <summary>
        /// Construct a new transform catalog item.
        /// </summary>
        /// <param name="measurementSetId"></param>
        /// <param name="transformName"></param>
        /// <param name="customName"></param>
        /// <param name="description"></param>
        /// <param name="timestamp"></param>
        public MeasurementCatalogItem(int measurementSetId, string transformName, string customName, string description, DateTime timestamp)
            : base(Guid.NewGuid().ToString())
        {
            // Because the suite identity is a new GUID, two items built with the same measurement
            // set ID still have different suite identities.
            _Initialize(measurementSetId, transformName, customName, description, timestamp);
        }

        /// <summary>
        /// Runs from a constructor body after the base constructor, so the base ParameterSuite has
        /// already been set up by the time this suite is passed as each parameter's owner.
        /// </summary>
        private void _Initialize(int measurementSetId, string transformName, string customName, string description, DateTime timestamp)
        {
            MeasurementSetId = ValueParameter<int>.Create(this, _measurementSetIdParameterId, _measurementSetIdParameterDisplayName, _measurementSetIdParameterDescription, measurementSetId);
            TransformName = ValueParameter<string>.Create(this, _transformNameParameterId, _transformNameParameterDisplayName, _transformNameParameterDescription, transformName);
            CustomName = ValueParameter<string>.Create(this, _customNameParameterId, _customNameParameterDisplayName, _customNameParameterDescription, customName);
            // The ID and display name literals here equal the values of _descriptionParameterId
            // and _descriptionParameterDisplayName, so editing one without the other would make
            // them differ.
            Description = ValueParameter<string>.Create(this, @"Description", @"Description", _descriptionParameterDescription, description);
            // As with Description, the literals equal the values of _timestampParameterId and
            // _timestampParameterDisplayName and must be changed together with them.
            Timestamp = ValueParameter<DateTime>.Create(this, @"Timestamp", @"Timestamp", _timestampParameterDescription, timestamp);
        }

        /// <summary>
        /// The measurement set ID, used to uniquely identify this measurement set on disk.
        /// </summary>
        public ValueParameter<int> MeasurementSetId { get; private set; }

        /// <summary>
        /// The transform name.
        /// </summary>
        public ValueParameter<string> TransformName { get; private set; }

        /// <summary>
        /// The user-visible transform instance name.
        /// </summary>
        public ValueParameter<string> CustomName { get; private set; }

        /// <summary>
        /// The description.
        /// </summary>
        public ValueParameter<string> Description { get; private set; }

        /// <summary>
        /// The time the transform was exeecuted.
        /// </summary>
        public ValueParameter<DateTime> Timestamp { get; private set; }
    }
}

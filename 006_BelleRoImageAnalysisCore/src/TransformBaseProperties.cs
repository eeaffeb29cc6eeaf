using System;
using System.Collections.Generic;
using System.Linq;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// Holds properties of the Transform
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage(
"Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class TransformBaseProperties : ParameterSuite
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransformBaseProperties"/> class.
        /// </summary>
        /// <param name="displayName">
        /// The display name.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        /// <param name="acceptsSegmentation">
        /// Does it require segmentation on its input?
        /// </param>
        /// <param name="producesSegmentation">
        /// Does it produce segmentation on it's output?
        /// </param>
        /// <param name="objectMeasurementColumnNames">
        /// The names of the measurement columns it produces.
        /// </param>
        /// <param name="acceptsPixels">
        /// Does it require pixels on its input?
        /// </param>
        /// <param name="producesPixels">
        /// Does it produce pixels on its output?
        /// </param>
        /// <param name="isAdditionalPlaneAllowed">
        /// Are additional planes allowed?
        /// </param>
        /// <param name="renumberObjectID">
        /// Should the objects be renumbered?
        /// </param>
        public TransformBaseProperties(
            string displayName,
            int version,
            bool acceptsSegmentation,
            bool producesSegmentation,
            IEnumerable<string> objectMeasurementColumnNames,
            bool acceptsPixels,
            bool producesPixels,
            bool isAdditionalPlaneAllowed,
            bool renumberObjectID)
            : this(
            displayName,
            version,
            acceptsSegmentation,
            producesSegmentation,
            objectMeasurementColumnNames,
            acceptsPixels,
            producesPixels,
            isAdditionalPlaneAllowed,
            renumberObjectID,
            false,
            false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformBaseProperties"/> class.
        /// </summary>
        /// <param name="displayName">
        /// The display name.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        /// <param name="acceptsSegmentation">
        /// Does it require segmentation on its input?
        /// </param>
        /// <param name="producesSegmentation">
        /// Does it produce segmentation on it's output?
        /// </param>
        /// <param name="objectMeasurementColumnNames">
        /// The names of the measurement columns it produces.
        /// </param>
        /// <param name="acceptsPixels">
        /// Does it require pixels on its input?
        /// </param>
        /// <param name="producesPixels">
        /// Does it produce pixels on its output?
        /// </param>
        /// <param name="isAdditionalPlaneAllowed">
        /// Are additional planes allowed?
        /// </param>
        /// <param name="renumberObjectID">
        /// Should the objects be renumbered?
        /// </param>
        /// <param name="shouldPersistDisplayName">
        /// Should the display name be persisted independently?
        /// </param>
        public TransformBaseProperties(
            string displayName,
            int version,
            bool acceptsSegmentation,
            bool producesSegmentation,
            IEnumerable<string> objectMeasurementColumnNames,
            bool acceptsPixels,
            bool producesPixels,
            bool isAdditionalPlaneAllowed,
            bool renumberObjectID,
            bool shouldPersistDisplayName)
            : this(
            displayName,
            version,
            acceptsSegmentation,
            producesSegmentation,
            objectMeasurementColumnNames,
            acceptsPixels,
            producesPixels,
            isAdditionalPlaneAllowed,
            renumberObjectID,
            shouldPersistDisplayName,
            false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformBaseProperties"/> class.
        /// </summary>
        /// <param name="displayName">
        /// The display name.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        /// <param name="acceptsSegmentation">
        /// Does it require segmentation on its input?
        /// </param>
        /// <param name="producesSegmentation">
        /// Does it produce segmentation on it's output?
        /// </param>
        /// <param name="objectMeasurementColumnNames">
        /// The names of the measurement columns it produces.
        /// </param>
        /// <param name="acceptsPixels">
        /// Does it require pixels on its input?
        /// </param>
        /// <param name="producesPixels">
        /// Does it produce pixels on its output?
        /// </param>
        /// <param name="isAdditionalPlaneAllowed">
        /// Are additional planes allowed?
        /// </param>
        /// <param name="renumberObjectID">
        /// Should the objects be renumbered?
        /// </param>
        /// <param name="shouldPersistDisplayName">
        /// Should the display name be persisted independently?
        /// </param>
        /// <param name="isModuleObjectsTransform">
        /// Is the transform a module object transform?
        /// </param>
        public TransformBaseProperties(
            string displayName,
            int version,
            bool acceptsSegmentation,
            bool producesSegmentation,
            IEnumerable<string> objectMeasurementColumnNames,
            bool acceptsPixels,
            bool producesPixels,
            bool isAdditionalPlaneAllowed,
            bool renumberObjectID,
            bool shouldPersistDisplayName,
            bool isModuleObjectsTransform)
            : base("TransformProperties", displayName)
        {
            // The base constructor has already run with this name before the check, so a null
            // fails here after the suite is partly built.
            if (displayName == null)
            {
                throw new ArgumentNullException("displayName");
            }

            if (objectMeasurementColumnNames == null)
            {
                throw new ArgumentNullException("objectMeasurementColumnNames");
            }

            // Every flag is created as a persistent parameter of this suite, so all of them are
            // written by ToXml and restored by FromXml.
            this.Version = ValueParameter<int>.Create(
                this, "Version", string.Empty, string.Empty, version);
            this.Version.SetIsPersistent(true);

            this.AcceptsSegmentation = ValueParameter<bool>.Create(
                this, "AcceptsSegmentation", string.Empty, string.Empty, acceptsSegmentation);
            this.AcceptsSegmentation.SetIsPersistent(true);

            this.ProducesSegmentation = ValueParameter<bool>.Create(
                this, "ProducesSegmentation", string.Empty, string.Empty, producesSegmentation);
            this.ProducesSegmentation.SetIsPersistent(true);

            this.AllowAdditionalPlanes = ValueParameter<bool>.Create(
                this,
                "AllowAdditionalPlanes",
                string.Empty,
                string.Empty,
                isAdditionalPlaneAllowed);
            this.AllowAdditionalPlanes.SetIsPersistent(true);

            this.RenumberObjectIDPerPlane = ValueParameter<bool>.Create(
                this, "RenumberObjectIDPerPlane", string.Empty, string.Empty, renumberObjectID);
            this.RenumberObjectIDPerPlane.SetIsPersistent(true);

            // Check if we are a measurement transform or just an image processing transform
            bool isMeasurement = false;
            this.DefaultObjectMeasurementColumnNames = objectMeasurementColumnNames;
            // Any column name makes this a measurement transform; an empty sequence means image
            // processing only. The sequence is enumerated here and kept unbuffered, so a lazy
            // source is enumerated again by later readers.
            if (objectMeasurementColumnNames.Count() > 0)
            {
                isMeasurement = true;
            }

            this.ProducesMeasurements = ValueParameter<bool>.Create(
                this, "ProducesMeasurements", string.Empty, string.Empty, isMeasurement);
            this.ProducesMeasurements.SetIsPersistent(true);

            this.AcceptsPixels = ValueParameter<bool>.Create(
                this, "AcceptsPixels", string.Empty, string.Empty, acceptsPixels);
            this.AcceptsPixels.SetIsPersistent(true);

            this.ProducesPixels = ValueParameter<bool>.Create(
                this, "ProducesPixels", string.Empty, string.Empty, producesPixels);
            this.ProducesPixels.SetIsPersistent(true);

            // Computed once from the arguments; for example acceptsPixels true with two column
            // names gives true, and it does not track later changes to AcceptsPixels.
            bool isStandAloneMeasurement = acceptsPixels && isMeasurement;

            this.IsStandAloneMeasurement = ValueParameter<bool>.Create(
                this,
                "IsStandAloneMeasurement",
                string.Empty,
                string.Empty,
                isStandAloneMeasurement);
            this.IsStandAloneMeasurement.SetIsPersistent(true);

            this.IsModuleObjectsTransform = ValueParameter<bool>.Create(
                this,
                "IsModuleObjectsTransform",
                string.Empty,
                string.Empty,
                isModuleObjectsTransform);
            this.IsModuleObjectsTransform.SetIsPersistent(true);

            // Only Custom transforms need this value to be persisted.
            if (shouldPersistDisplayName)
            {
                // The display name is held as a persistent parameter of this suite.
                this._PersistedDisplayName = ValueParameter<string>
                    .Create(this, "Name", string.Empty, string.Empty, base.DisplayName);
                this._PersistedDisplayName.SetIsPersistent(true);
            }

            // To define if properties are being retrieved from a custom transform config file.
            this.IsCustomTransform = false;
        }

        /// <summary>
        /// Transform name, used in displaying the transform in the user interface.
        /// </summary>
        private ValueParameter<string> _PersistedDisplayName { get; set; }

        /// <summary>
        /// Gets the display name, taken from the persisted name when there is one.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Without a persisted name the base display name is returned and ChangeDisplayName
                // has no effect.
                if (this._PersistedDisplayName == null)
                {
                    return base.DisplayName;
                }
                else
                {
                    return this._PersistedDisplayName.GetValue();
                }
            }

            private set
            {
                if (this._PersistedDisplayName != null)
                {
                    // The setter is a no-op when the name is not persisted.
                    this._PersistedDisplayName.SetValue(value);
                }
            }
        }

        /// <summary>
        /// Allows the display name to be changed.
        /// </summary>
        /// <param name="newName">
        /// The new name to use.
        /// </param>
        public void ChangeDisplayName(string newName)
        {
            this.DisplayName = newName;
        }

        /// <summary>
        /// Gets the Version
        /// </summary>
        public ValueParameter<int> Version { get; private set; }

        /// <summary>
        /// Gets AcceptsSegmentation
        /// </summary>
        public ValueParameter<bool> AcceptsSegmentation { get; private set; }

        /// <summary>
        /// Gets ProducesSegmentation
        /// </summary>
        public ValueParameter<bool> ProducesSegmentation { get; private set; }

        /// <summary>
        /// Gets a value indicating whether is does measurement at the end
        /// </summary>
        public ValueParameter<bool> ProducesMeasurements { get; private set; }

        /// <summary>
        /// Gets AcceptsPixels
        /// </summary>
        public ValueParameter<bool> AcceptsPixels { get; private set; }

        /// <summary>
        /// Gets ProducesPixels
        /// </summary>
        public ValueParameter<bool> ProducesPixels { get; private set; }

        /// <summary>
        /// Gets DefaultObjectMeasurementColumnNames
        /// </summary>
        internal IEnumerable<string> DefaultObjectMeasurementColumnNames { get; private set; }

        /// <summary>
        /// Gets a value indicating whether allow multiple planes
        /// </summary>
        public ValueParameter<bool> AllowAdditionalPlanes { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Renumber the object ids per plane
        /// </summary>
        public ValueParameter<bool> RenumberObjectIDPerPlane { get; private set; }

        /// <summary>
        /// Gets a value indicating whether it accepts pixels and produces measurements
        /// </summary>
        public ValueParameter<bool> IsStandAloneMeasurement { get; private set; }
        
        /// <summary>
        /// Gets a value indicating whether IsModuleObjectsTransform
        /// </summary>
        public ValueParameter<bool> IsModuleObjectsTransform { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether it is custom.
        /// </summary>
        public bool IsCustomTransform { get; set; }

        /// <summary>
        /// Inherited or overridden. Writes the object's data as XML.
        /// </summary>
        /// <param name="xmlWriter">
        /// The XML writer to use.
        /// </param>
        /// <remarks>Overrides <see cref="M:ParameterSuite.ToXml(XmlWriter)"/>.</remarks>
        public override void ToXml(System.Xml.XmlWriter xmlWriter)
        {
            // The current display name is copied into its parameter before the suite is written,
            // so the saved name matches what is shown.
            if (this._PersistedDisplayName != null)
            {
                this._PersistedDisplayName.SetValue(this.DisplayName);
            }

            base.ToXml(xmlWriter);
        }

        /// <summary>
        /// Inherited or overridden. Reads data to the object from the specified XML element.
        /// </summary>
        /// <param name="xmlElement">
        /// The XML element to read from.
        /// </param>
        /// <remarks>Overrides <see cref="M:ParameterSuite.FromXml(XElement)"/>.</remarks>
        public override void FromXml(System.Xml.Linq.XElement xmlElement)
        {
            // The first pass loads the persisted name among the other parameters.
            base.FromXml(xmlElement);

            if (this._PersistedDisplayName != null)
            {
                // Apply the persisted display name, then read the element again.
                this.ChangeDisplayName(this._PersistedDisplayName.GetValue());
                // The second pass reloads every parameter after the name change, so values touched
                // by that change end up as saved.
                base.FromXml(xmlElement);
            }
        }
    }
}

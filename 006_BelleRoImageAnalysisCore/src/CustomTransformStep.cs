using System;
using System.Xml.Linq;
using System.Xml;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;
using System.Linq;

namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// Especific object used to build a TransformationStep
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage(
"Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class CustomTransformStep : ParameterSuite, ICustomTransformStep
    {
        /// <summary>
        /// Gets or sets a value indicating whether transform step can be deleted
        /// </summary>
        public bool IsDeletable { get; set; }

        /// <summary>
        /// Gets transform settings associated with the transform step
        /// </summary>
        public TransformParameters StepSettings { get; private set; }

        /// <summary>
        /// Gets the hasBeenModified
        /// </summary>
        public ValueParameter<bool> HasBeenModified { get; private set; }

        /// <summary>
        /// Gets the unique id associated with the transform step
        /// </summary>
        public string UniqueTransformId { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the custom transform that is associated with
        /// transform step is valid
        /// </summary>
        public bool IsValidStep { get; private set; }

        /// <summary>
        /// Gets the step name based on the unique id of the step's custom transform.
        /// Defaults to "Function" if the custom transform does not exist in the transform
        /// catalog
        /// </summary>
        public string StepName
        {
            get 
            {
                // The catalog is looked up on every read, so the name follows whatever transform
                // is registered under the id now, not the one present when the step was built.
                ITransformFunction f = TransformCatalog.Catalog.GetTransformByUniqueId(this.UniqueTransformId);
                if (f != null)
                {
                    return f.Properties.DisplayName;
                }
                else
                {
                    // An unresolved id yields this fixed text, which differs in case from the
                    // "function" suite name the parameterless constructor gives.
                    return "Function";
                }
            }
        }

        /// <summary>
        /// Costructor for Transformation Step
        /// </summary>
        public CustomTransformStep()
            : this(null)
        {
        }

        /// <summary>
        /// Constructor for Transformation Step that assigns it the transform function
        /// </summary>
        /// <param name="transformFunction">The transform function to use</param>
        public CustomTransformStep(ITransformFunction transformFunction)
            : base(Guid.NewGuid().ToString(),
            transformFunction != null ? transformFunction.Properties.DisplayName : "function")
        {
            // A new step starts out flagged as modified, whether or not it was built around a
            // transform.
            this.HasBeenModified = ValueParameter<bool>
                 .Create(this, "HasBeenModified", string.Empty, string.Empty, true);

            if (transformFunction == null)
            {
                // With no transform the step's own generated id stands in, so the id is never
                // null; FromXml may replace it with the saved transform id.
                this.UniqueTransformId = this.ID;
            }
            else
            {
                this.UniqueTransformId = transformFunction.UniqueId;

                // Each step gets its own fresh default parameter list rather than sharing one with
                // the transform.
                this.StepSettings = transformFunction.CreateDefaultParameterList();

                // This step registers in the parameter suite and becomes part of it.
                // Should not try to register or call who owns the step not to register again.
                this.AddParameter(this.StepSettings);
            }
            // The measure-mask transform is the only one whose steps cannot be deleted; a step
            // with no transform can always be deleted.
            this.IsDeletable = transformFunction == null || transformFunction.UniqueId !=
                "Transform.MeasureMask";
        }
        
        /// <summary>
        /// Method to Initialize the CustomTansformStep from a XML element
        /// </summary>
        /// <param name="xmlElement">Source XML element</param>
        public override void FromXml(XElement xmlElement)
        {
            // Only a step built without a transform restores its transform from XML; a step that
            // already has settings keeps them and only loads values through the base call.
            if (this.StepSettings == null)
            {
                // Get the elements named parameterItem
                XElement transformIdElement = xmlElement
                    .Elements("parameterItem")
                    .Elements("parameterItem")
                    .Attributes("id")
                    .Where(a => a.Value == "TransformId")
                    .Select(a => a.Parent)
                    .FirstOrDefault();

                // With no TransformId item the step keeps its generated id and IsValidStep stays
                // false.
                if (transformIdElement != null)
                {
                    // Check for the presense of the itemType attribute and ensure its a string.
                    XAttribute typeAttribute = transformIdElement.Attribute("itemType");
                    // The id is used only when tagged as a string value; any other itemType leaves
                    // the step unchanged.
                    if (typeAttribute != null && typeAttribute.Value ==
                        "valueSystem.String")
                    {
                        ITransformFunction transformFunction = TransformCatalog.Catalog
                            .GetTransformByUniqueId(transformIdElement.Value);
                        // A known id gets fresh default settings, which the base call below then
                        // fills from the same XML.
                        if (transformFunction != null)
                        {
                            this.StepSettings = transformFunction
                                .CreateDefaultParameterList();
                            this.UniqueTransformId = transformIdElement.Value;
                            this.IsDeletable = this.UniqueTransformId != "Transform.MeasureMask";

                            // Settings must join the suite before base.FromXml runs, or their
                            // saved values would have nowhere to load.
                            this.AddParameter(this.StepSettings);
                            this.IsValidStep = true;
                        }
                        else
                        {
                            // An unknown id is still kept so the step can be saved back without
                            // losing which transform it named, and StepName falls back to
                            // "Function".
                            this.IsValidStep = false;
                            this.UniqueTransformId = transformIdElement.Value;
                        }
                    }
                }
            }
            // Always runs last, so the parameters added above take part in the load.
            base.FromXml(xmlElement);
        }
    }
}

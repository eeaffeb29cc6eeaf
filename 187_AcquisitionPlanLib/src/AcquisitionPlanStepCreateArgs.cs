using System;
using System.Collections;
using System.Collections.Generic;

namespace AcquisitionPlanLib
{
    /// <summary>
    /// Defines a plan step which can be added to a AcquisitionPlan.
    /// </summary>
    public class AcquisitionPlanStepCreateArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AcquisitionPlanStepCreateArgs" /> class.
        /// Used to create a step out of AcquisitionStepButtonSetting.
        /// </summary>
        /// <param name="stepName">
        /// The button step name.
        /// </param>
        /// <param name="category">
        /// The button step category.
        /// </param>
        /// <param name="hardware">
        /// The button step hardware.
        /// </param>
        /// <param name="readType">
        /// The button step readtype.
        /// </param>
        /// <param name="measTech">
        /// The button step measurement technology.
        /// </param>
        /// <param name="sequenceNumber">
        /// sequenceNumber of the device
        /// </param>
        /// <param name="childSteps">
        /// The child steps.
        /// </param>
        /// <param name="properties">
        /// The properties.
        /// </param>
        public AcquisitionPlanStepCreateArgs(
            string stepName, string category, string hardware, string readType, string measTech, int sequenceNumber, IEnumerable<AcquisitionPlanStepCreateArgs> childSteps, List<IAcquisitionPlanStepProperty> properties)
        {
            StepName = stepName;
            Category = category;
            Hardware = hardware;
            ReadType = readType;
            MeasTech = measTech;
            SequenceNumber = sequenceNumber;
            // Null collections are replaced with empty ones, so callers can enumerate ChildSteps
            // and Properties without null checks.
            ChildSteps = childSteps ?? new List<AcquisitionPlanStepCreateArgs>();
            Properties = properties ?? new List<IAcquisitionPlanStepProperty>();

            // The MeasTech argument always wins: an existing MeasureTech property is overwritten,
            // otherwise one is added, so Properties always ends up holding at least one
            // MeasureTech entry.
            bool measTechFooundInListAndChanged = false;
            // Properties may be the caller's own list, so the overwrite and the add below are
            // visible to the caller.
            foreach (var plan in Properties)
            {
                if(plan != null)
                {
                    if(plan.Name == "MeasureTech")
                    {
                        // Every MeasureTech entry is overwritten, not only the first.
                        plan.ObjectValue = MeasTech;
                        measTechFooundInListAndChanged = true;
                    }
                }
            }

            if (!measTechFooundInListAndChanged)
            {
                // The barcode constructor passes an empty MeasTech, so even those steps get a
                // MeasureTech property with an empty string.
                Properties.Add(new AcquisitionPlanStepProperty("MeasureTech", "System.String", measTech));
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="AcquisitionPlanStepCreateArgs" /> class.
        /// Used for BarcodeReader steps.
        /// </summary>
        /// <param name="stepName">
        /// The step name.
        /// </param>
        /// <param name="properties">
        /// The properties.
        /// </param>
        public AcquisitionPlanStepCreateArgs(string stepName, List<IAcquisitionPlanStepProperty> properties)
            : this(stepName, string.Empty, string.Empty, string.Empty, string.Empty, 0, null, properties)
        {
        }

        /// <summary>
        /// Gets the sequence number.
        /// </summary>
        /// <value>
        /// The sequence number.
        /// </value>
        public int SequenceNumber { get; private set; }

        /// <summary>
        /// Gets the name of the step.
        /// </summary>
        /// <value>
        /// The name of the step.
        /// </value>
        public string StepName { get; private set; }

        /// <summary>
        /// Gets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public string Category { get; private set; }

        /// <summary>
        /// Gets or sets the hardware.
        /// </summary>
        /// <value>
        /// The hardware.
        /// </value>
        public string Hardware { get; set; }

        /// <summary>
        /// Gets or sets the type of the read.
        /// </summary>
        /// <value>
        /// The type of the read.
        /// </value>
        public string ReadType { get; set; }

        /// <summary>
        /// Gets or sets the meas tech.
        /// </summary>
        /// <value>
        /// The meas tech.
        /// </value>
        public string MeasTech { get; set; }

        /// <summary>
        /// Gets the child steps.
        /// </summary>
        /// <value>
        /// The child steps.
        /// </value>
        public IEnumerable<AcquisitionPlanStepCreateArgs> ChildSteps { get; private set; }

        /// <summary>
        /// Gets or sets the acquisition plan step.
        /// </summary>
        /// <value>
        /// The acquisition plan step.
        /// </value>
        public IAcquisitionPlanStep AcquisitionPlanStep { get; set; }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>
        /// The properties.
        /// </value>
        public List<IAcquisitionPlanStepProperty> Properties { get; private set; }

        /// <summary>
        /// Creates the properties for is start.
        /// </summary>
        /// <param name="isStart">if set to <c>true</c> [is start].</param>
        /// <returns>
        /// An AcquisitionPlanStepCreateArgs instance.
        /// </returns>
        public static AcquisitionPlanStepCreateArgs CreatePropertiesForIsStart(bool isStart)
        {
            // Uses the barcode-style constructor, so the step name, category and hardware are
            // empty and a MeasureTech property with an empty value is added as well.
            return new AcquisitionPlanStepCreateArgs(
              string.Empty,
              new List<IAcquisitionPlanStepProperty>
                {
                    new AcquisitionPlanStepProperty("IsStart", "System.Boolean", isStart.ToString())
                });
        }

        /// <summary>
        /// Creates the properties.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <returns>
        /// An AcquisitionPlanStepCreateArgs Instance.
        /// </returns>
        public static AcquisitionPlanStepCreateArgs CreateProperties(Hashtable args)
        {
            var properties = new List<IAcquisitionPlanStepProperty>();
            foreach (DictionaryEntry entry in args)
            {
                // The type is stored as the short CLR name, for example Int32 rather than
                // System.Int32; a null value in the table throws here.
                properties.Add(new AcquisitionPlanStepProperty(entry.Key.ToString(), entry.Value.GetType().Name, entry.Value));
            }
            return new AcquisitionPlanStepCreateArgs(string.Empty, properties);
        }
    }
}

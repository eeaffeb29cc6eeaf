namespace AcquisitionPlanLib
{
    /// <summary>
    /// Encapsulate a plan step property <see name="IAcquisitionPlanStepProperty" />.
    /// Is more light weight than Option.
    /// </summary>
    internal sealed class AcquisitionPlanStepProperty : IAcquisitionPlanStepProperty
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AcquisitionPlanStepProperty" /> class.
        /// </summary>
        /// <param name="name">
        /// The name of the property.
        /// </param>
        /// <param name="type">
        /// The type of the property.
        /// </param>
        /// <param name="value">
        /// The value of the property.
        /// </param>
        public AcquisitionPlanStepProperty(string name, string type, object value)
        {
            // No checks are made, so name, type and value may all be null.
            Name = name;
            Type = type;
            ObjectValue = value;
        }

        /// <summary>
        ///     Gets the name of the option.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        ///     Gets the type of the option.
        /// </summary>
        public string Type { get; private set; }

        /// <summary>
        /// Gets or sets the value of the option.
        /// </summary>
        public object ObjectValue { get; set; }

        /// <summary>
        /// Returns value as string
        /// </summary>
        /// <returns>Value of the option as string.</returns>
        public override string ToString()
        {
            // Throws when ObjectValue is null; the conversion helpers in
            // AcquisitionPlanStepPropertyExtension rely on this text.
            return ObjectValue.ToString();
        }
    }
}

namespace BelleRo.Utilities.Parameters
{
    using System;

    /// <summary>
    /// Describes a property change associated with a value parameter.
    /// </summary>
    public class ValuePropertyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValuePropertyChangedEventArgs" /> class.
        /// </summary>
        /// <param name="parameterId">The parameter ID whose property is changing.</param>
        /// <param name="oldValue">The old value of the property.</param>
        /// <param name="newValue">The new value of the property.</param>
        public ValuePropertyChangedEventArgs(string parameterId, object oldValue, object newValue)
        {
            // Values are kept as object, so value types arrive boxed.
            ParameterId = parameterId;
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        /// Gets the ID of the parameter whose value is changing.
        /// </summary>
        public string ParameterId { get; private set; }

        /// <summary>
        /// Gets the old value.
        /// </summary>
        /// <value>The old value.</value>
        public object OldValue { get; private set; }

        /// <summary>
        /// Gets the new value.
        /// </summary>
        /// <value>The new value.</value>
        public object NewValue { get; private set; }
    }
}

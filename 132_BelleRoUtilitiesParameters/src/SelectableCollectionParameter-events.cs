using System;

namespace BelleRo.Utilities.Parameters
{
    /// <summary>
    /// Encapsulates event arguments for a SelectedParameterChanging event.
    /// </summary>
    /// <typeparam name="T"> collection item type</typeparam>
    public class SelectedParameterChangingEventArgs<T> : EventArgs
        where T : class, IParameterBase, new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedParameterChangingEventArgs{T}" /> class.
        /// </summary>
        /// <param name="previousSelected">The previous selected item.</param>
        /// <param name="newSelected">The new selected item.</param>
        public SelectedParameterChangingEventArgs(T previousSelected, T newSelected)
        {
            // Both values are fixed when the args are created; only CancelOperation can be changed
            // by listeners.
            PreviousSelectedParameter = previousSelected;
            NewSelectedParameter = newSelected;
        }

        /// <summary>
        /// Gets the parameter selected prior to this event.
        /// </summary>
        public T PreviousSelectedParameter { get; private set; }

        /// <summary>
        /// Gets the parameter that will become selected if the event is not cancelled.
        /// </summary>
        public T NewSelectedParameter { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this operation is cancelled.
        /// </summary>
        public bool CancelOperation { get; set; }
    }

    /// <summary>
    /// Encapsulates event arguments for a SelectedParameterChanged event.
    /// </summary>
    /// <typeparam name="T"> collection item type</typeparam>
    public class SelectedParameterChangedEventArgs<T> : EventArgs
        where T : class, IParameterBase, new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedParameterChangedEventArgs{T}" /> class.
        /// </summary>
        /// <param name="previousSelected">The previous selected item.</param>
        /// <param name="newSelected">The new selected item.</param>
        public SelectedParameterChangedEventArgs(T previousSelected, T newSelected)
        {
            // Built after the new selection has been stored, so listeners that read
            // SelectedParameter see the new value.
            PreviousSelectedParameter = previousSelected;
            NewSelectedParameter = newSelected;
        }

        /// <summary>
        /// Gets the parameter selected prior to this event.
        /// </summary>
        public T PreviousSelectedParameter { get; private set; }

        /// <summary>
        /// Gets the parameter that has become selected.
        /// </summary>
        public T NewSelectedParameter { get; private set; }
    }
}

namespace BelleRo.Globals
{
    /// <summary>
    /// This interface exposes an asynchronous operation that can be controlled by a user request.  The user
    /// may cancel, pause, or resume this operation according to the status of the operation.
    /// </summary>
    public interface IStoppableOperation
    {
        /// <summary>
        /// Is there a background operation running?  False indicates currently idle.
        /// </summary>
        bool IsOperationRunning { get; }

        /// <summary>
        /// Can a user cancel the current background operation?
        /// </summary>
        bool AllowOperationToBeCanceled { get; }

        /// <summary>
        /// A descriptive string containing the description of the current operation, or the most recent operation 
        /// issued.  This is meant to be descriptive but does not need to be localized.
        /// </summary>
        string OperationDescription { get; }

        /// <summary>
        /// Cancel the current background operation if it is cancelable.
        /// </summary>
        void CancelOperation();

        /// <summary>
        /// Can operations even be canceled on this device not, or on this component.
        /// </summary>
        bool IsOperationCancelSupported { get; }
    }
}

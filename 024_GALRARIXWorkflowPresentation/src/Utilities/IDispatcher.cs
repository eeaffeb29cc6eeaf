using System;

namespace GALRARIX.Workflow.Presentation.Utilities
{
    /// <summary>
    /// Dispatcher performes required operation in the invoking thread.
    /// </summary>
    public interface IDispatcher
    {
        /// <summary>
        /// Performes the specified operation in the dispatchar thread synchronously.
        /// </summary>
        /// <param name="action">
        /// The operation.
        /// </param>
        void Invoke(Action action);

        /// <summary>
        /// Performes the specified operation in the dispatcher thread synchronously and returns the result.
        /// </summary>
        /// <typeparam name="T">
        /// Type of the result.
        /// </typeparam>
        /// <param name="action">
        /// The operation.
        /// </param>
        /// <returns>
        /// Result of the specified operation.
        /// </returns>
        T Invoke<T>(Func<T> action);
    }
}

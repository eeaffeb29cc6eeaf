using GALRARIX.ImagingSystemInterface;

namespace GALRARIX.ImageProcessingClient
{
    /// <summary>
    /// Carries the script's progress results as a single string.
    /// </summary>
    public delegate void ScriptResultEvent(string results);

    /// <summary>
    /// Provides methods for a script object to be executed by a client.
    /// </summary>
    public interface IScript
    {
        /// <summary>
        /// Initializes the script with its host imaging system.
        /// </summary>
        /// <param name="host">The host IImaging instance.</param>
        void Initialize(IImagingSystem host);

        /// <summary>
        /// Fires when the script reports progress results.
        /// </summary>
        event ScriptResultEvent UpdateProgress;

        /// <summary>
        /// Executes the script.
        /// </summary>
        void ExecuteScript();
    }
}

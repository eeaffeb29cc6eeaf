using GALRARIX.AutomationClient;
using GALRARIX.AutomationUtility;

namespace GALRARIX.ImageProcessingClient
{
    /// <summary>
    /// Provides method that creates automation client.
    /// </summary>
    public interface ICommunicationClientAccessor
    {
        /// <summary>
        /// Creates the automation client.
        /// </summary>
        /// <param name="settings">Client connection settings.</param>
        /// <param name="dependancyPath">The dependancy file path.</param>
        /// <returns>IClientCommunication.</returns>
        IClientCommunication CreateAutomationClient(IConnectionSettings settings, string dependancyPath);
    }
}

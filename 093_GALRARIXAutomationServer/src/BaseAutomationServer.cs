namespace GALRARIX.AutomationServer
{
    /// <summary>
    /// Abstract class of automation server. This class defines the NEW use of the
    /// Automation Server object. No one can instantiate it except thought the call
    /// to CreateAutomationServer in "MDAutomationServer.cs"
    /// </summary>
    public abstract class BaseAutomationServer
    {
        #region Overrides
        /// <summary>
        /// Must stop the hosted service; the implementation closes the WCF host.
        /// </summary>
        public abstract void Shutdown();
        #endregion Overrides
    }
}

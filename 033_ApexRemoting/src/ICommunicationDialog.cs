namespace Apex.Remoting
{
    /// <summary>
    /// dialog between a CommIntercepter (or new feature addition) and the uderlying CommServer and device
    /// </summary>
    public interface ICommunicationDialog
    {
        /// <summary>
        /// underlying device being controlled via this dialog
        /// </summary>
        CommDevice Device { get; }
        /// <summary>
        /// name of the controling entities ATTID field
        /// </summary>
        string Controler { get; }
        /// <summary>
        /// is this controling assigned active for this device
        /// </summary>
        bool IsActive { get; }
        /// <summary>
        /// is the operation going on under the covers done not with UI elements (true for SPR, false for NVision)
        /// </summary>
        bool IsHeadless { get; }
        /// <summary>
        /// send a command on the device
        /// </summary>
        /// <param name="sender">sender name</param>
        /// <param name="cmd">command to send</param>
        /// <param name="nrResp">expected responses</param>
        /// <param name="timeOut">timeout to fail after</param>
        void SendCommand(string sender, string cmd, int nrResp, int timeOut);
        /// <summary>
        /// stop the device we are controgling (and only in the case of the raw port stream)
        /// </summary>
        void Stop();
        /// <summary>
        /// send a series of commands to the given device in one back to back sequence on the given device
        /// </summary>
        /// <param name="sender">sender name</param>
        /// <param name="cmd">command array</param>
        /// <param name="nrRespPerCommand">expected responses per command</param>
        /// <param name="timeOut">timeout to fail after</param>
        void SendSequence(string sender, string[] cmd, int nrRespPerCommand, int timeOut);
        /// <summary>
        /// HARDCODED - try to set the reader being controlled to print diagnostic information in EI mode always
        /// and reset it back when done, we do this to parse it back out and give it back to the diagnostic clients
        /// Since we need to be able to do all of this and keep backwards compatible. 
        /// The correct solution is to tell the manual clients they messed up, but that would invlove 
        /// 30 apps that all use manual protocol.
        /// </summary>
        /// <param name="command"></param>
        void EnsureReaderDiagnostic(ref string command);
        /// <summary>
        /// for the FW update stuff .... here is the firmware to update the module to now
        /// </summary>
        /// <param name="fup">package to use for the update</param>
        void FWUpdate(FWUpdatePackage fup);
        /// <summary>
        /// just send a simple query to see if anyone is listening, really because of diagnotic in APT
        /// debug file open etc, we need to honor that for now. 
        /// </summary>
        /// <returns></returns>
        string CheckForListener();
        /// <summary>
        /// end things, usually close/free up all usec of comm object
        /// </summary>
        /// <param name="ignoreActive">only add timeout of legacy listener if we are not active</param>
        /// <param name="doUnlock">unlock the device</param>
        void End(bool ignoreActive, bool doUnlock);
        /// <summary>
        /// Returns whether the first exchange with the device succeeded.
        /// </summary>
        bool InitialHandshake();
    }
}

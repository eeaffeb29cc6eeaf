namespace GALRARIX.DeviceInterface
{
    /// <summary>
    /// Abstract communication class
    /// </summary>
    public abstract class Communication : System.IDisposable
    {
        /// <summary>
        /// Name of the communication
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Sends a command to the board
        /// </summary>
        /// <param name="command">Command to send</param>
        /// <returns>Command Response</returns>
        public abstract CommunicationResponse SendCommand(object command);

        /// <summary>
        /// Destroys this Communication instance
        /// </summary>
        public void Dispose()
        {
            // Calls Dispose(true) first so derived classes release managed resources before
            // finalization is suppressed.
            this.Dispose(true);
            // Suppressing finalization is what derived classes with a finalizer rely on to avoid
            // cleaning up twice.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Override to dispose managed resources
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

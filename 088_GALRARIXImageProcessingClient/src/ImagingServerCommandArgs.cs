using GALRARIX.ImageProcessingExtensions;

namespace GALRARIX.ImageProcessingClient
{
    /// <summary>
    /// Arguments to indicate an experiment command from server to client.
    /// </summary>
    public class ImagingServerCommandArgs : System.EventArgs
    {
        /// <summary>
        /// Set only by this class or a derived one, so handlers receive the command read-only.
        /// </summary>
        public ImagingServerCommand Command { get; protected set; }

        /// <summary>
        /// The command is stored as given; a null command is not rejected here.
        /// </summary>
        public ImagingServerCommandArgs(ImagingServerCommand command)
        {
            Command = command;
        }
    }
}

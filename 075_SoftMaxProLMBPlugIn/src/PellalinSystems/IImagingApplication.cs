/*
 * Connects to and disconnects from an imaging application and reports whether it is running.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IImagingApplication
    {
        void Connect();

        bool IsRunning();

        void Disconnect();
    }
}

/*
 * Controls an external process: start, close, running check, path, start retry count,
 * close-on-disconnect flag and comparison with another instance.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IExternalApplication
    {
        bool IsRunning();

        void CloseApplication();

        void StartApplication();

        string ApplicationPath();

        bool IsCloseOnDisconnect();

        int TimesToTryStart();

        bool IsSameAs(IExternalApplication externalApplication);
    }
}

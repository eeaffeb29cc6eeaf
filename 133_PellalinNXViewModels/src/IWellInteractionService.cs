/*
 * Defines WCF service contracts between this side and a separate well viewer. IWellViewer carries
 * requests to open data, activate, close, return configuration and shut down. IWellViewerClient
 * carries the viewer's replies: ready with its process id, closed with its configuration, or
 * exiting.
 */
using System.ServiceModel;

namespace Pellalin.NX.ViewModels
{
    [ServiceContract]
    public interface IWellViewer
    {
        [OperationContract]
        void OpenViewer(string data);

        [OperationContract]
        void RequestActivate();

        [OperationContract]
        void RequestClose();

        [OperationContract]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        string GetConfiguration();

        [OperationContract]
        void RequestShutdown();
    }

    [ServiceContract]
    internal interface IWellViewerClient
    {
        [OperationContract]
        void WellViewerReady(int processId);

        [OperationContract]
        void WellViewerClosed(string configuration);

        [OperationContract]
        void WellViewerExiting();
    }
}

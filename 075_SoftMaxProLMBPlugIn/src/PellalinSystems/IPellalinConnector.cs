/*
 * Connects to and disconnects from a firmware connection, with a log-only flag on connect and a
 * settable error handler.
 */
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.Hw.Communication.Fw.Interfaces;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    public interface IPellalinConnector
    {
        IErrorHandling ErrorHandling { get; set; }

        bool Connect(IFwConnection pellalinConnection, bool logOnly);
        void Disconnect(IFwConnection pellalinConnection);
    }
}

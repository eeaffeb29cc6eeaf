/*
 * Handles a firmware command response and reports through the settable error handler; logOnly
 * defaults to false.
 */
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.Hw.Communication.Fw.Interfaces;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IPellalinResponseHandler
    {
        IErrorHandling ErrorHandling { get; set; }
        bool HandlePellalinCommandResponse(IFwResponse response, bool logOnly = false);
    }
}

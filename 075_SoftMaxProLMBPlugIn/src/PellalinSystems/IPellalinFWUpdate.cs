/*
 * Updates firmware over a connection from a five-string version and file description, and takes an
 * action to call for the update.
 */
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.Hw.Communication.Fw.Interfaces;
using System;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    public interface IPellalinFWUpdate
    {
        ErrorHandlingImp ErrorHandling { get; set; }
        bool Update(IFwConnection pellalinConnection, Tuple<String, String, String, String, String> latestFwVersionAndFileInfo,
            Action onUpdateAction);
    }
}

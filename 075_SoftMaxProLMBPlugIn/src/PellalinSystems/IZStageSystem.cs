/*
 * Stage system that initializes its connection from DSSysItems, a FluoroLmb and a firmware-update
 * action. It starts a plate read from plate settings, reports a serial number, raises OnDone and
 * can stop or disconnect.
 */
#region Using Directives

using System;
using GALRARIX.CommonComponents.ErrorHandling;
using Apex.Device;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.ParadigmPlugIn.UpdateUtility;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IZStageSystem : IErrorHandling
    {
        event VoidCommand OnDone;
        bool StartPlateRead(IZPlateReadSettings readSettings);

        int SerialNumber { get; }

        bool InitializeConnection(DSSysItems ds, FluoroLmb fluoroLmb, Action onFirmwareUpdateAction);

        void Disconnect();

        void Stop();
    }
}

/*
 * Base controller contract with error handling and disposal; it raises OnDone and can stop a read
 * or disconnect.
 */
#region Using Directives

using System;
using GALRARIX.CommonComponents.ErrorHandling;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IImagingController : IErrorHandling, IDisposable
    {
        event VoidCommand OnDone;

        void StopRead();

        void Disconnect();
    }
}

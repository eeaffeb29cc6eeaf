/*
 * Device command with error handling and disposal that can be run, stopped or marked interrupted;
 * Run returns a bool, and OnDone is raised through VoidCommand.
 */
#region Using Directives

using System;
using GALRARIX.CommonComponents.ErrorHandling;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    public delegate void VoidCommand();

    internal interface IDeviceCommand : IErrorHandling, IDisposable
    {
        void SetInterrupted();

        bool Run();

        void Stop();

        event VoidCommand OnDone;
    }
}

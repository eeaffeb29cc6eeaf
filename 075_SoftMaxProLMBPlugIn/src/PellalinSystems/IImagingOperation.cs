/*
 * Executable, stoppable operation with error handling and disposal; it raises OperationDone with
 * an IOperationState, ImageCaptured with image info and DataResults with DataResultsArgs.
 */
#region Using Directives

using System;
using GALRARIX.CommonComponents.ErrorHandling;
using SoftMaxPro.ParadigmPlugIn;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IImagingOperation : IErrorHandling, IDisposable
    {
        void Stop();
        void Execute();

        event CommandWithStateHandler OperationDone;
        event ImageResultsHandler ImageCaptured;
        event EventHandler<DataResultsArgs> DataResults;
    }
}

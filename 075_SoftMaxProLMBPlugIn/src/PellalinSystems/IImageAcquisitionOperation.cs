/*
 * Disposable acquisition operation with error handling that accepts one or many capture requests
 * and can be stopped. It raises ImageCaptured with a CapturedImageInfo and AquisitionDone as a
 * plain EventHandler.
 */
#region Using Directives

using System;
using GALRARIX.CommonComponents.ErrorHandling;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IImageAcquisitionOperation : IErrorHandling, IDisposable
    {
        void Acquire(IImageCaptureRequestParams captureRequestParams);

        void Acquire(System.Collections.Generic.IEnumerable<IImageCaptureRequestParams> captureRequestParams);

        void Stop();

        event ImageResultsHandler ImageCaptured;

        event EventHandler AquisitionDone;
    }
}

/*
 * Disposable interceptor exposing a data-ready handler with Start and Stop, plus a timeout command
 * delegate that takes a message and returns a bool.
 */
#region Using Directives

using System;
using SoftMaxPro.ParadigmPlugIn;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IDataReadyTimeoutInterceptor : IDisposable
    {
        IDataReady DataReadyEventHandler { get; }
        void Start();
        void Stop();
    }

    public delegate bool TimeOutCommand(string message);
}

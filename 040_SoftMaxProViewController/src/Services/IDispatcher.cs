using System;

namespace SoftMaxPro.ViewController.Services
{
    /// <summary>
    /// A testable layer to abstract the messy part of interfacing to the delegate service (SmpServiceProvider).
    /// </summary>
    internal interface IDispatcher
    {
        /// <summary>
        /// Runs the delegate through the UI dispatcher. The generic overload returns the delegate's
        /// result to the caller.
        /// </summary>
        void Invoke(Action action);

        T Invoke<T>(Func<T> func);
    }
}

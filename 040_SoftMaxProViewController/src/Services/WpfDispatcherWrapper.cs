/*
 * Adapts a WPF Dispatcher to IDispatcher so callers can run work on the dispatcher's thread from
 * any thread.
 */
using System;
using System.Windows.Threading;
using SoftMaxPro.Services;

namespace SoftMaxPro.ViewController.Services
{
    class WpfDispatcherWrapper : IDispatcher
    {
        private Dispatcher _dispatcher;

        public WpfDispatcherWrapper(Dispatcher dispatcher)
        {
            if (dispatcher == null)
                throw new ArgumentNullException("dispatcher");
            _dispatcher = dispatcher;
        }

        public void Invoke(Action action)
        {
            // On the dispatcher's own thread the delegate runs inline. Anywhere else,
            // Dispatcher.Invoke blocks the caller until the dispatcher thread has run it.
            if (_dispatcher.CheckAccess())
            {
                action.Invoke();
            }
            else
            {
                _dispatcher.Invoke(action);
            }
        }

        public T Invoke<T>(Func<T> func)
        {
            if (_dispatcher.CheckAccess())
            {
                return func.Invoke();
            }
            else
            {
                // The result computed on the dispatcher thread is handed back to the waiting
                // caller.
                return _dispatcher.Invoke(func);
            }
        }
    }
}

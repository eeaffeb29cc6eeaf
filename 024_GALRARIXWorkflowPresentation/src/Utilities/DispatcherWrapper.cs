using System;
using System.Windows.Threading;
using GALRARIX.Workflow.Annotations;

namespace GALRARIX.Workflow.Presentation.Utilities
{
    /// <summary>
    /// Runs delegates on a WPF Dispatcher's thread. The delegate runs inline when the caller
    /// already has access, and otherwise through Dispatcher.Invoke, which blocks the caller until
    /// the delegate finishes and returns its result.
    /// </summary>
    public class DispatcherWrapper : IDispatcher
    {
        private readonly Dispatcher _dispatcher;

        public DispatcherWrapper([NotNull] Dispatcher dispatcher)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException(nameof(dispatcher));
            }
            _dispatcher = dispatcher;
        }

        public void Invoke(Action action)
        {
            // CheckAccess avoids re-entering the dispatcher queue from its own thread.
            if (_dispatcher == null || _dispatcher.CheckAccess())
            {
                action.Invoke();
            }
            else
            {
                _dispatcher.Invoke(action);
            }
        }

        public T Invoke<T>(Func<T> action)
        {
            return (_dispatcher == null || _dispatcher.CheckAccess()) 
                    ? action.Invoke() 
                    : _dispatcher.Invoke(action);
        }
    }
}

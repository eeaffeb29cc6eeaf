/*
 * Dispatcher that runs each action or function immediately on the calling thread and returns its
 * result unchanged.
 */
using System;

namespace SoftMaxPro.ViewController.Services
{
    internal class NullDispatcher
        : IDispatcher
    {
        public void Invoke(Action action)
        {
            action.Invoke();
        }

        public T Invoke<T>(Func<T> func)
        {
            return func.Invoke();
        }
    }
}

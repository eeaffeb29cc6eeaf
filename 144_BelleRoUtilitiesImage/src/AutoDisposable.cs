using System;
using System.Threading;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Image
{
    /// <summary>
    /// Reference-counted disposable: the creator holds the first reference, each Hold adds one and
    /// each Release drops one; the object disposes itself when the last one is released.
    /// </summary>
    public abstract class AutoDisposable : IAutoDisposable
    {
        private int _holdCount = 1;

        public void Hold()
        {
            Interlocked.Increment(ref _holdCount);
        }

        public void Release()
        {
            if (Interlocked.Decrement(ref _holdCount) == 0)
            {
                Dispose();
            }
        }

        public bool IsReleased
        {
            get { return _holdCount <= 0; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected abstract void Dispose(bool isDisposing);
    }
}

/*
 * Work item for ThreadedQueue; a nonzero result from Execute makes the queue copy this object's
 * LastError.
 */
using GALRARIX.CommonComponents.ErrorHandling;

namespace GALRARIX.CommonComponents
{
    public abstract class AThreadedQueueObject : ErrorHandlingImp
    {
        protected AThreadedQueueObject()
        {
            IsThrowException = false;
        }

        public abstract int Execute();
    }
}

/*
 * Base hooks for a polled worker: start, finish, suspend, resume and Poll, all doing nothing
 * except OnThreadStart, which returns true.
 */
namespace SoftMaxPro.AutomationServer
{
    public class PollingClient
    {
        public virtual bool OnThreadStart()
        {
            return true;
        }

        public virtual void OnThreadFinish()
        {
        }

        public virtual void OnThreadSuspend()
        {
        }

        public virtual void OnThreadResume()
        {
        }

        public virtual void Poll()
        {
        }
    }
}

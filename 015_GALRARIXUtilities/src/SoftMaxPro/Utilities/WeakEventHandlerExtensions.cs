using System;

namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// Event handlers that do not keep their subscriber alive.
    /// </summary>
    public static class WeakEventHandlerExtensions
    {
        /// <summary>
        /// Returns a handler to subscribe in place of eventHandler: it holds the handler's target
        /// only weakly and calls the handler while the target is alive, so the event source does
        /// not keep the subscriber from being collected.
        /// </summary>
        public static EventHandler MakeWeak(this EventHandler eventHandler)
        {
            var weakReference = new WeakEventReference<EventArgs>(
                (EventHandler<EventArgs>)Delegate.CreateDelegate(typeof(EventHandler<EventArgs>), eventHandler.Target, eventHandler.Method));
            return weakReference.Handler;
        }
    }
}

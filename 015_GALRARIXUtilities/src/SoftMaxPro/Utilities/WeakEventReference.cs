using System;
using System.Reflection;

namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// This class provides a simple way to ensure that a reference to an event handler 
    /// does not prevent objects which register it to be collected by the Garbage Collector.
    /// </summary>
    /// <typeparam name="TEventArgs">The type of the event args of the event.</typeparam>
    public sealed class WeakEventReference<TEventArgs> : WeakReference where TEventArgs : EventArgs
    {
        /// <summary>
        /// Reference to the method to be invoked via reflection.
        /// </summary>
        private readonly MethodInfo _method;

        /// <summary>
        /// Initializes a new instance of the WeakEventReference class. You must store a strong
        /// reference to the eventHandler delegate in order for this object to work properly.
        /// </summary>
        /// <param name="eventHandler">The eventHandler to create a weak reference to.</param>
        public WeakEventReference(EventHandler<TEventArgs> eventHandler)
            : base(eventHandler.Target, true)
        {
            // For a static handler, Target is null, so the Handler method never invokes it.
            _method = eventHandler.Method;
        }

        /// <summary>
        /// A forwarding method to call the target event handler if it is still alive. 
        /// Be sure to pass this method to the event, not the target event handler itself.
        /// </summary>
        /// <param name="sender">The object which raised the event.</param>
        /// <param name="args">Custom event arguments.</param>
        public void Handler(Object sender, TEventArgs args)
        {
            Object target = Target;
            if (target != null)
                _method.Invoke(target, new object[] { sender, args });
        }
    }
}

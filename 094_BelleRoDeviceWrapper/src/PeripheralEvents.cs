using System;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// Peripheral events.
    /// </summary>
    public sealed class PeripheralEvents
    {
        /// <summary>
        /// Application notification event pointer.
        /// </summary>
        static EventHandler<ApplicationNotificationEventArgs> s_notifyEventPointer = null;

        /// <summary>
        /// Handles notifications back from the peripheral.
        /// </summary>
        public static event EventHandler<ApplicationNotificationEventArgs> ApplicationNotificationEvent
        {
            // The handler list is static and shared by the whole process, so subscribers stay
            // reachable until they remove themselves.
            add { s_notifyEventPointer = (EventHandler<ApplicationNotificationEventArgs>)Delegate.Combine(s_notifyEventPointer, value); }
            // Delegate.Remove drops the last matching entry and returns null once the list is
            // empty, which raise then skips.
            remove { s_notifyEventPointer = (EventHandler<ApplicationNotificationEventArgs>)Delegate.Remove(s_notifyEventPointer, value); }
        }

        /// <summary>
        /// Raises the application notification event.
        /// </summary>
        /// <param name="o">Object source.</param>
        /// <param name="args">Arguments.</param>
        public static void raise_ApplicationNotificationEvent(Object o, ApplicationNotificationEventArgs args)
        {
            // The list is copied to a local first so that a remove between the null test and the
            // call cannot null it out.
            EventHandler<ApplicationNotificationEventArgs> h = s_notifyEventPointer;
            // Handlers run on the caller's thread in order; if one throws, the later ones are not
            // called.
            if (h != null) h(o, args);
        }

        /// <summary>
        /// Application request event pointer.
        /// </summary>
        static EventHandler<ApplicationRequestActionEventArgs> s_requestEventPointer = null;

        /// <summary>
        /// Sets Callback event managers.
        /// </summary>
        public static event EventHandler<ApplicationRequestActionEventArgs> ApplicationRequestActionEvent
        {
            add { s_requestEventPointer = (EventHandler<ApplicationRequestActionEventArgs>)Delegate.Combine(s_requestEventPointer, value); }
            remove { s_requestEventPointer = (EventHandler<ApplicationRequestActionEventArgs>)Delegate.Remove(s_requestEventPointer, value); }
        }

        /// <summary>
        /// Raises the application request action event.
        /// </summary>
        /// <param name="o">Object source.</param>
        /// <param name="args">Arguments.</param>
        public static void raise_ApplicationRequestActionEvent(Object o, ApplicationRequestActionEventArgs args)
        {
            // The same local copy is taken here to avoid a null race with remove.
            EventHandler<ApplicationRequestActionEventArgs> h = s_requestEventPointer;
            if (h != null) h(o, args);
        }

        /// <summary>
        /// Raises the application notification event.
        /// </summary>
        /// <param name="type">The notification type.</param>
        /// <param name="data">The notification data.</param>
        internal static void _RaiseApplicationNotificationEvent(ApplicationNotification type, int data)
        {
            // The internal raisers always pass a null sender, so handlers must not depend on it.
            raise_ApplicationNotificationEvent(null, new ApplicationNotificationEventArgs(type, data));
        }

        /// <summary>
        /// Raises the application request action event.
        /// </summary>
        /// <param name="type">The request type.</param>
        /// <param name="data">The request data.</param>
        internal static void _RaiseApplicationRequestActionEvent(ApplicationRequest type, int data)
        {
            // A new args object is built for each raise, so handlers of one raise share it while
            // separate raises never do.
            raise_ApplicationRequestActionEvent(null, new ApplicationRequestActionEventArgs(type, data));
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="PeripheralEvents"/> class from being created.
        /// </summary>
        private PeripheralEvents() { }
    }
}

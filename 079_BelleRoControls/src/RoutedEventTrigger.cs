#region

using System.Windows;
using System.Windows.Interactivity;

#endregion

namespace BelleRo.Controls
{
        #region Constructor

        #endregion

        #region Super Class Overrides

        /// <summary>
        /// Runs its actions when Event is raised on or routed through the attached element; Event
        /// may be set before or after attachment, and changing it moves the subscription.
        /// </summary>
        public class RoutedEventTrigger : TriggerBase<UIElement>
        {
            /// <summary>
            /// An event that is to be handled.
            /// </summary>
            public static readonly DependencyProperty EventProperty = DependencyProperty.Register(
                "Event", typeof (RoutedEvent), typeof (RoutedEventTrigger),
                new PropertyMetadata(null, OnEventNameChanged));

            /// <summary>
            /// Flag that will mark the event as handled.
            /// </summary>
            public static readonly DependencyProperty MarkHandledProperty =
                DependencyProperty.Register(
                    "MarkHandled", typeof (bool), typeof (RoutedEventTrigger),
                    new PropertyMetadata(true));

            /// <summary>
            /// The event that is to be handled.
            /// </summary>
            public RoutedEvent Event
            {
                get { return (RoutedEvent) GetValue(EventProperty); }

                set { SetValue(EventProperty, value); }
            }

            /// <summary>
            /// A flag to indicate that the event is to be marked as handled.
            /// </summary>
            public bool MarkHandled
            {
                get { return (bool) GetValue(MarkHandledProperty); }

                set { SetValue(MarkHandledProperty, value); }
            }

            /// <summary>
            /// Handle the EventName changed event
            /// </summary>
            /// <param name="args">Old and new values</param>
            private static void OnEventNameChanged(object sender, DependencyPropertyChangedEventArgs args)
            {
                ((RoutedEventTrigger) sender).OnEventNameChanged((RoutedEvent) args.OldValue,
                                                                 (RoutedEvent) args.NewValue);
            }

            /// <summary>
            /// Attaches the trigger to the element and subscribes to the specified event.
            /// </summary>
            protected override void OnAttached()
            {
                base.OnAttached();

                // The Event value set before attachment is picked up here, since its change
                // callback could not subscribe without an element.
                _SubscribeEvent(Event);
            }

            /// <summary>
            /// Subscribes to the specified event on the attached element.
            /// </summary>
            private void _SubscribeEvent(RoutedEvent eventName)
            {
                // Event can be assigned before the trigger is attached, when AssociatedObject is
                // still null; OnAttached subscribes later in that case.
                if (AssociatedObject != null && eventName != null)
                    AssociatedObject.AddHandler(eventName, new RoutedEventHandler(EventHandler));
            }

            /// <summary>
            /// Invoke the associated actions on an event.
            /// </summary>
            /// <param name="sender">The UIElement to which the trigger is attached</param>
            /// <param name="e">Event data associated with the event</param>
            private void EventHandler(object sender, RoutedEventArgs e)
            {
                // Set the event to handled
                if (MarkHandled)
                {
                    // Later handlers on the route that were not registered to receive handled
                    // events will not run, and bubbling stops reaching them.
                    e.Handled = true;
                }
                // Invoke the associated actions
                InvokeActions(e.OriginalSource);
            }

            /// <summary>
            /// Called when the trigger is being detached.
            /// </summary>
            protected override void OnDetaching()
            {
                base.OnDetaching();

                // AssociatedObject must still be set here, so unsubscribing happens in OnDetaching
                // rather than after detachment.
                _UnsubscribeEvent(Event);
            }

            /// <summary>
            /// Unsubcribes from the event that triggers the behavior.
            /// </summary>
            private void _UnsubscribeEvent(RoutedEvent eventName)
            {
                if (AssociatedObject != null && eventName != null)
                    AssociatedObject.RemoveHandler(eventName, new RoutedEventHandler(EventHandler));
            }

            /// <summary>
            /// Handle the case of the EventName Changing
            /// </summary>
            /// <param name="oldEventName">The old EventName value</param>
            /// <param name="newEventName">The new EventName value</param>
            internal void OnEventNameChanged(RoutedEvent oldEventName, RoutedEvent newEventName)
            {
                // The old event is removed first so the element never keeps handlers for both
                // events; if old and new are the same, the handler is removed and then added once.
                _UnsubscribeEvent(oldEventName);
                // A null new value leaves the trigger unsubscribed until Event is set again.
                _SubscribeEvent(newEventName);
            }
        }

        #endregion
}

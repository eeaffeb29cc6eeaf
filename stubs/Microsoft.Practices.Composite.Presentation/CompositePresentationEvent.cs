// Stands in for the composite-application library's typed event (Microsoft.Practices.Composite.Presentation.Events):
// Publish calls every subscriber at once on the publishing thread.
using System;
using Microsoft.Practices.Composite.Events;

namespace Microsoft.Practices.Composite.Presentation.Events
{
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        public virtual SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return InternalSubscribe(action);
        }

        public virtual void Publish(TPayload payload)
        {
            foreach (Action<TPayload> action in GetSubscribers())
            {
                action(payload);
            }
        }
    }
}

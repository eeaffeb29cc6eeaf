// Stands in for the composite-application library's event base types (Microsoft.Practices.Composite.Events):
// an event keeps its subscribers in memory and a token removes one again.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Composite.Events
{
    public class SubscriptionToken
    {
    }

    public abstract class EventBase
    {
        /// <summary>
        /// This stub holds each subscriber's delegate by strong reference; the library's event can
        /// keep subscribers weakly, so collected ones drop out.
        /// </summary>
        private readonly Dictionary<SubscriptionToken, Delegate> _subscriptions = new Dictionary<SubscriptionToken, Delegate>();

        protected SubscriptionToken InternalSubscribe(Delegate action)
        {
            var token = new SubscriptionToken();
            lock (_subscriptions)
            {
                _subscriptions.Add(token, action);
            }
            return token;
        }

        protected Delegate[] GetSubscribers()
        {
            lock (_subscriptions)
            {
                var actions = new Delegate[_subscriptions.Count];
                _subscriptions.Values.CopyTo(actions, 0);
                return actions;
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.Remove(token);
            }
        }

        public virtual bool Contains(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                return _subscriptions.ContainsKey(token);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;

namespace BelleRo.Utilities
{
	/// <summary>
	/// The application-wide event hub: one instance of each event type, found by its type.
	/// </summary>
	public static class GlobalEvents
	{
		private static readonly Dictionary<Type, EventBase> s_events = new Dictionary<Type, EventBase>();

		private static TEvent _GetEvent<TEvent>() where TEvent : EventBase, new()
		{
			lock (s_events)
			{
				EventBase existing;
				if (!s_events.TryGetValue(typeof(TEvent), out existing))
				{
					existing = new TEvent();
					s_events.Add(typeof(TEvent), existing);
				}
				return (TEvent)existing;
			}
		}

		public static SubscriptionToken Subscribe<TEvent, TPayload>(Action<TPayload> handler) where TEvent : CompositePresentationEvent<TPayload>, new()
		{
			return _GetEvent<TEvent>().Subscribe(handler);
		}

		public static void Unsubscribe<TEvent>(SubscriptionToken token) where TEvent : EventBase, new()
		{
			_GetEvent<TEvent>().Unsubscribe(token);
		}

		/// <summary>
		/// Publishes on the calling thread.
		/// </summary>
		public static void Publish<TEvent, TPayload>(TPayload payload) where TEvent : CompositePresentationEvent<TPayload>, new()
		{
			_GetEvent<TEvent>().Publish(payload);
		}

		/// <summary>
		/// Publishes in the application context and waits for the handlers.
		/// </summary>
		public static void PublishUI<TEvent, TPayload>(TPayload payload) where TEvent : CompositePresentationEvent<TPayload>, new()
		{
			BelleRo.Utilities.BaseTypes.AppContext.Invoke(new Action<TPayload>(_GetEvent<TEvent>().Publish), payload);
		}
	}
}

using System;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.Utilities
{
	/// <summary>
	/// An event whose subscribers run in the application context (the UI thread) before Publish
	/// returns, so the publisher can read back what the handlers filled into the payload.
	/// </summary>
	public class SynchronousUIEvent<TPayload> : Microsoft.Practices.Composite.Presentation.Events.CompositePresentationEvent<TPayload>
	{
		public override void Publish(TPayload payload)
		{
			AppContext.Invoke(new Action<TPayload>(_PublishHere), payload);
		}

		private void _PublishHere(TPayload payload)
		{
			base.Publish(payload);
		}
	}
}

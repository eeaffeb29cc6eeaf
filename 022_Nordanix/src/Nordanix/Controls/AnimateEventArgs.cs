/*
 * Step event data whose Active flag a handler can clear to stop the stepping animation.
 */
using System;

namespace Nordanix.Controls
{
	public class AnimateEventArgs: EventArgs 
	{
		private bool _Active;

		public AnimateEventArgs(bool active)
		{
			_Active = active;
		}

		public bool Active
		{
			get {return _Active;}
			set {_Active = value;}
		}
	}
}

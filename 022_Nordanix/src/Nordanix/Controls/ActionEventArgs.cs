/*
 * Event data carrying the ActionQueue.Action whose start or finish an ActionQueue is reporting.
 */
using System;

namespace Nordanix.Controls
{
	public class ActionEventArgs: EventArgs 
	{
		private ActionQueue.Action _Action;
		public ActionQueue.Action Action
		{ 
			get { return _Action; }
		}

		public ActionEventArgs(ActionQueue.Action action)
		{
			_Action = action;
		}
	}

}

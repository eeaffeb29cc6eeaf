/*
 * A queued action that applies one stored rectangle to a control's Bounds in a single step, then
 * calls Finished.
 */
using System;
using System.Windows.Forms;
using Nordanix.Controls;
using System.Drawing;

namespace Nordanix.Controls
{
	public class SetBoundsAction : ActionQueue.Action
	{
		Control _Control;
		Rectangle _Bounds;

		public SetBoundsAction(Control ctrl, Rectangle bounds)
		{
			_Control = ctrl;
			_Bounds = bounds;
		}

		public override void Go()
		{
			_Control.Bounds = _Bounds;
			base.Finished();
		}
	}
}

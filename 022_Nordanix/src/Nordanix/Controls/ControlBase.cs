/*
 * Control base that, outside design mode, refuses to create its window handle before it has a
 * parent and throws an ApplicationException naming its type. CheckParent is internal static so
 * other base classes apply the same test.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Nordanix.Controls
{
	/// <summary>
	/// A base class that provides better handling of design mode support.
	/// </summary>
	public class ControlBase : Control
	{
		internal static void CheckParent(Control c, bool designMode)
		{
			if (c.Parent == null) {
				string message = string.Format(
					"CreateHandle was called before a control of type {0} was given a parent.",
					c.GetType().FullName);
				if (designMode) {
					message += "\r\n" + Environment.StackTrace;
				}
				throw new ApplicationException(message);
			}
		}

		protected override void CreateHandle()
		{
			if (!DesignMode)
			{
				CheckParent(this, DesignMode);
			}
			base.CreateHandle ();
		}
	}
}

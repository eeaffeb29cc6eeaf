using System;
using System.Windows.Forms;
using Nordanix.Utilities;

namespace Nordanix.Controls
{
	/// <summary>
	/// A check box that asks before a click changes it: when a CheckedChanging handler returns
	/// false the click is dropped and the state stays as it was.
	/// </summary>
	public class CheckBoxEx : CheckBox
	{
		public event CheckedChangingHandler CheckedChanging;

		protected override void OnClick(EventArgs e)
		{
			if (CheckedChanging != null && !CheckedChanging(this, e))
				return;
			base.OnClick(e);
		}
	}
}

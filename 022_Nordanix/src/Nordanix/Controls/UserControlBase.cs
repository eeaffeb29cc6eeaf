using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Nordanix.Controls
{
	/// <summary>
	/// A base class that provides better handling of design mode support.
	/// </summary>
	public class UserControlBase : UserControl
	{
		protected override void CreateHandle()
		{
			// Same parent requirement as ControlBase.
			if (!DesignMode)
			{
				ControlBase.CheckParent(this, DesignMode);
			}
			base.CreateHandle ();
		}
	}
}

using System.Windows.Forms;

namespace Nordanix.Controls
{
	/// <summary>
	/// Common base form of the dialogs and windows built on this framework.
	/// </summary>
	public class MasterForm : Form
	{
	}
}

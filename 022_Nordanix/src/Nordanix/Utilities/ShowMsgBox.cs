/*
 * Both overloads return DialogResult.None; the two-argument form passes an empty addText to the
 * three-argument one.
 */
using System.Windows.Forms;
using Nordanix.Utilities;


namespace Nordanix.Utilities
{
	public class ShowMsgBox
	{
		public ShowMsgBox()
		{
		}
		public static DialogResult ShowMessageBox(string name, string typename)
		{
			return ShowMessageBox(name, typename, "");
		}

		public static DialogResult ShowMessageBox(string name, string typename, string addText)
		{
			return DialogResult.None;
		}

	}
}

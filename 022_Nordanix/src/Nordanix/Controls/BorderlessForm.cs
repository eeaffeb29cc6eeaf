using System.ComponentModel;
using System.Windows.Forms;

namespace Nordanix.Controls
{
	public class BorderlessForm : Form
	{
		private System.ComponentModel.Container components;

		private static readonly bool SupportsNoActivate = System.Environment.OSVersion.Version.Major >= 5;

		public BorderlessForm()
			: base()
		{
			// DesignMode is still false inside a constructor, so this check does not skip the
			// setup below.
			if (DesignMode) {
				return;
			}
			
			// So we don't show up in the taskbar.
			ControlBox = false;
			Text = string.Empty;
			TopLevel = true;
			TopMost = true;

			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;

			// Disabled and not selectable so that clicks and keyboard focus never activate the
			// pop-up.
			Enabled = false;
			Visible = false;

			SetStyle(ControlStyles.Selectable, false);
		}

		protected override CreateParams CreateParams
		{
			get 
			{
				CreateParams parms = base.CreateParams;

				if (!DesignMode) {
					// Make sure the window is invisible, and has
					// extended style WS_EX_TOPMOST and WS_EX_NOACTIVATE
					parms.Style = unchecked((int)0x80000000);
					parms.ExStyle |= 0x00000008;
					if (SupportsNoActivate) {
						// The flag is added only when the OS major version is 5 or higher.
						parms.ExStyle |= NativeMethods.WS_EX_NOACTIVATE;
					}

					// Friendly to the mouse hook utility
					parms.ClassStyle = 0x00000A00;
				}

				return parms;
			}
		}

		/// <summary>
		/// Make the window appear, but don't steal the activation from
		/// the currently focused, window, unless it is minimized.
		/// Don't give the window focus.
		/// </summary>
		public void ShowNoActivate()
		{
			// Don't use Show() because it could give us focus.
			NativeMethods.ShowWindow(Handle, NativeMethods.SW_SHOWNOACTIVATE);
		}

		public void ShowNoActivate(int x, int y, int width, int height)
		{
			// Positions and sizes the window as topmost without activating it, then shows it
			// without activation.
			NativeMethods.SetWindowPos(
				Handle, 
				(System.IntPtr)NativeMethods.HWND_TOPMOST, // bring to front without losing focus
				x,
				y, 
				width,
				height,
				NativeMethods.SWP_NOACTIVATE);
			NativeMethods.ShowWindow(Handle, NativeMethods.SW_SHOWNOACTIVATE);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}

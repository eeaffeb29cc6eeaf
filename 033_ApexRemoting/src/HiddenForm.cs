/*
 * Empty form that stays out of view: disabled, minimized, without a taskbar button or window
 * controls, and with no child controls.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Apex.Remoting
{
	/// <summary>
	/// Hidden form.
	/// </summary>
	public class HiddenForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable
		/// </summary>
		private System.ComponentModel.Container components = null;

		public HiddenForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.ControlBox = false;
			this.Enabled = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HiddenForm";
			this.ShowInTaskbar = false;
			this.Text = "HiddenForm";
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;

		}
		#endregion
	}
}

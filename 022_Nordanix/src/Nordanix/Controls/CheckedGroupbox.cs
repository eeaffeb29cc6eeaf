/*
 * A GroupBox whose header is a CheckBox, and the box's checked state enables or disables every
 * other child control. The group's Text is copied into the checkbox. Each paint resizes the
 * checkbox to fit that text. Children added later take the current checked state. Both switching
 * paths are skipped in the designer so that contents stay editable.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace Nordanix.Controls
{
	/// <summary>
	/// A groupbox control with a checkbox integrated into its header.
	/// </summary>
	public class CheckedGroupBox : System.Windows.Forms.GroupBox
	{
		private System.Windows.Forms.CheckBox checkBox1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		public CheckedGroupBox()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		[Category("Appearance"),
		Description("Indicates whether the check box is checked or unchecked."),
		DefaultValue(false)]
		public bool Checked	{
			get {
				return checkBox1.Checked;
			}
			set {
				checkBox1.Checked = value;
			}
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

		protected override void OnPaint(PaintEventArgs e)
		{
			SizeF size;

			// Adds 20 to the width as room for the check glyph and 5 to the height; for example,
			// text measuring 100×13 gives a 120×18 checkbox.
			size = e.Graphics.MeasureString(this.Text, this.Font);

			size.Width += 20;
			size.Height += 5;

			checkBox1.Size = size.ToSize();

			base.OnPaint(e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			checkBox1.Text = this.Text;
			// Forces a repaint so OnPaint resizes the checkbox for the new text.
			this.Invalidate();
			base.OnTextChanged(e);
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			if (!DesignMode)
			{
				// The checkbox is recognised by its Name, so any child named "checkBox1" would
				// also be left untouched.
				if (e.Control.Name != "checkBox1")
				{
					e.Control.Enabled = checkBox1.Checked;
				}
			}
			base.OnControlAdded(e);
		}

		private void InitializeComponent()
		{
			checkBox1 = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();

			checkBox1.Location = new System.Drawing.Point(10, 0);
			checkBox1.Name = "checkBox1";
			checkBox1.Size = new System.Drawing.Size(154, 24);
			checkBox1.TabIndex = 0;
			checkBox1.Text = "checkBox1";
			checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);

			this.Controls.Add(this.checkBox1);
			this.ResumeLayout(false);
		}

		private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
		{
			// Returns in the designer so that toggling the box there does not disable child
			// controls being laid out.
			if (DesignMode)
				return;

			foreach (Control c in this.Controls)
			{
				if (c.Name != "checkBox1")
				{
					c.Enabled = checkBox1.Checked;
				}
			}
		}
	}
}

/*
 * Shows a fixed dialog whose progress bar advances one step every 500 ms while work runs. When
 * built with a CallMethod, the first activation starts the timer, calls the delegate on the UI
 * thread and keeps any exception in Error. SetDone then fills the bar, sets DialogResult to OK and
 * closes the form. When built with an InstrCmd, the command is only stored for Command, so the
 * shown code closes the form only when something outside calls SetDone.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Apex.Extensibility;
using Nordanix;
using Apex.Device;
using Apex.Device.Communication;
using ResourceReader=Nordanix.ResourceReader;

namespace Apex.Device
{
	/// <summary>
	/// Displays busy window during access to I/O resources.
	/// </summary>
	public class BusyForm : Nordanix.Controls.MasterForm
	{
		private System.Windows.Forms.ProgressBar	pbar;
		private System.Windows.Forms.Timer			_busyTimer;
		private InstrCmd	_ic;
		private CallMethod	_cm;
		private	bool		_started;
		private	bool		_showError	= true;
		private	Exception	_error;

		public BusyForm( int max ) 
		{
			InitializeComponent();

			Icon = ResourceReader.Resources.Images.GetIcon( "ApplicationIcon" );

			pbar.Minimum = 0;
			pbar.Step = 1;
			// Every command has 2 stages - sent and complete.
			pbar.Maximum = max*2;
			pbar.Value = pbar.Minimum;

			// Allocate timer
			_busyTimer = new System.Windows.Forms.Timer();
			// At one step per tick, max = 5 gives Maximum 10, so the bar fills after 10 ticks,
			// about 5 seconds, unless SetDone sets it to full first.
			_busyTimer.Interval = 500 ;
			_busyTimer.Tick +=new EventHandler(_busyTimer_Tick);
		}

		public BusyForm( int max, InstrCmd ic ) : this(max)
		{
			_ic = ic;
		}
		
		public BusyForm( int max, CallMethod cm ) : this(max)
		{
			_cm = cm;
		}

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

		private System.ComponentModel.Container components = null;

		private void InitializeComponent()
		{
			this.pbar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// pbar
			// 
			this.pbar.Location = new System.Drawing.Point(24, 56);
			this.pbar.Name = "pbar";
			this.pbar.Size = new System.Drawing.Size(240, 24);
			this.pbar.TabIndex = 0;
			// 
			// BusyForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(282, 104);
			this.ControlBox = false;
			this.Controls.Add(this.pbar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BusyForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = ResourceReader.Resources.Text.GetText("BusyFormText");
			this.Activated += new System.EventHandler(this.BusyForm_Activated);
			this.Deactivate += new System.EventHandler(this.BusyForm_Deactivate);
			this.ResumeLayout(false);

		}
		#endregion

		#region installed 
		public InstrCmd Command
		{
			get {return _ic;}
		}

		#endregion
		
		#region installed private
		private	void _busyTimer_Tick(object sender, System.EventArgs e)
		{
			pbar.PerformStep();
		}
		#endregion

		#region installed private
		private void BusyForm_Activated(object sender, System.EventArgs e) 
		{
			lock(this) 
			{
				// Activated fires again each time the form regains focus, and this flag stops the
				// delegate from running twice. It also means a timer stopped by Deactivate is not
				// started again.
				if (_started) 
					return;
				_started = true;
			}
			
			_busyTimer.Start();
			if (_cm != null) 
			{
				try 
				{
					_cm.Invoke();
				} 
				catch (Exception ex)
				{
					if (_showError) MessageBox.Show(ex.Message, ResourceReader.Resources.Text.GetText("Error"));
					_error = ex;
				}
				finally
				{
					// Runs after a failure as well, so the result is OK either way, and callers
					// tell failure apart only by Error not being null.
					SetDone();
				}
			} 
		}
		#endregion

		#region installed private
		private void BusyForm_Deactivate(object sender, System.EventArgs e)
		{
			_busyTimer.Stop();
		}
		#endregion

		#region installed
		public void SetDone()
		{
			pbar.Value = pbar.Maximum;
			pbar.Refresh();
			DialogResult = DialogResult.OK;
			Close();
		}

		public bool ShowError
		{
			get {return _showError;}
			set{_showError = value;}
		}

		public Exception Error
		{
			get {return _error;}
		}
		#endregion
	}
}

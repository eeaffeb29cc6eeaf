/*
 * Modal progress dialog for a firmware upload that subscribes to the update source's progress
 * event, shows the status text and percentage, and closes itself at 100 percent or on an error.
 * Progress may arrive on any thread and is marshalled to the UI thread first. Closing before
 * completion asks the user to confirm, and any close that goes ahead unsubscribes and tells the
 * source to abort uploading.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Apex.Remoting;
using Nordanix.ResourceReader;

namespace Apex.Remoting  
{
	/// <summary>
	/// FW Update form.
	/// </summary>
	public class FWUpdateForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btStop;

		private System.ComponentModel.Container components = null;
		
		private IUpdateSupport conn;
		/// <summary>
		/// Set when the upload reached 100 percent or failed, so the closing handler skips the
		/// confirmation.
		/// </summary>
		private bool done = false;

		public FWUpdateForm(IUpdateSupport updateSupport) 
		{
			InitializeComponent();
			if(updateSupport != null)
			{
				conn = updateSupport;
				conn.UpdateInProgress += new UpdateProgressHandler(SafeUpdateInProgress);
			}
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

		private void InitializeComponent()
		{
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.label1 = new System.Windows.Forms.Label();
			this.btStop = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(8, 48);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(408, 24);
			this.progressBar1.Step = 1;
			this.progressBar1.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(408, 24);
			this.label1.TabIndex = 1;
			this.label1.Text = "Update is in progress..";
			// 
			// btStop
			// 
			this.btStop.Location = new System.Drawing.Point(176, 88);
			this.btStop.Name = "btStop";
			this.btStop.Size = new System.Drawing.Size(72, 24);
			this.btStop.TabIndex = 2;
			this.btStop.Text = "Stop";
			this.btStop.Visible = false;
			this.btStop.Click += new System.EventHandler(this.btStop_Click);
			// 
			// FWUpdateForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(424, 116);
			this.ControlBox = false;
			this.Controls.Add(this.btStop);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.progressBar1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FWUpdateForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Firmware Update";
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FWUpdate_FormClosing);
			this.ResumeLayout(false);

		}
		#endregion

		#region Eventhandlers
		/// <summary>
		/// BeginInvoke queues the update without blocking the reporting thread, since Windows Forms
		/// controls may only be touched from the thread that created them.
		/// </summary>
		public void SafeUpdateInProgress(string status, int percentDone, Exception error)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new UpdateProgressHandler(this.UpdateInProgress), new object[] {status, percentDone, error});
			}
			else this.UpdateInProgress(status, percentDone, error);
		}

		#endregion


		private void UpdateInProgress(string status, int pecentDone, Exception error)
		{
			if(status != "" ) label1.Text = status;
			// The value must stay within the bar's range, which the designer leaves at its default
			// of 0 to 100.
			progressBar1.Value = pecentDone;
			System.Diagnostics.Trace.WriteLine("UpdateInProgress() percentage: " + pecentDone.ToString());

			if (error != null)
			{
				System.Windows.Forms.MessageBox.Show(this, error.Message, Nordanix.ResourceReader.Resources.Text.GetText("FWUpdateUpload_failed"));
			}


			if (pecentDone == 100 || error != null)
			{
				done = true;
				this.Close();
			}

		}

		private void btStop_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void FWUpdate_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (!done)
			{
				if( MessageBox.Show(this, Nordanix.ResourceReader.Resources.Text.GetText("FWUpdateAre_you_sure"), Nordanix.ResourceReader.Resources.Text.GetText("Warning"), 
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.No) 
				{
					e.Cancel = true;
					return;
				} 
			}

			if (conn != null) 
			{
				// Also runs after a completed upload, so AbortUploading is called on every close
				// that is not cancelled.
				conn.UpdateInProgress -= new UpdateProgressHandler(SafeUpdateInProgress);
				conn.AbortUploading();
			}
		}
	}


}

/*
 * Runs a caller-supplied task delegate on a BackgroundWorker thread while this dialog is on
 * screen, then closes the dialog when the task ends. The worker starts on the first Activated
 * event and receives Argument, so Argument must be set before the form is shown. The delegate gets
 * the form itself as its IBackgroundTaskCallback, and its ReportProgress calls come back on the UI
 * thread to move the bar. On completion the worker's event args replace the placeholder held in
 * Result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Nordanix.Controls.Properties;

namespace Nordanix.Controls
{
	/// <summary>
	/// BackgroundProgressForm executes the passed in BackgroundTaskHandler
	/// in a background thread. During execution, BackgroundProgressForm
	/// is a modal dialog.
	/// </summary>
	public class BackgroundProgressForm : Form, IBackgroundTaskCallback
	{
		private BackgroundTaskHandler backgroundTaskHandler;
		private bool activated;
		private RunWorkerCompletedEventArgs completedArgs;
		private object argument;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label lbStatus;
		private System.ComponentModel.BackgroundWorker backgroundWorker1;

		public BackgroundProgressForm(BackgroundTaskHandler bth)
		{
			InitializeComponent();
            // Runs after InitializeComponent, so it overrides the CenterParent value set there.
            StartPosition = FormStartPosition.CenterScreen;
            Icon = Properties.Resources.ApplicationIcon;

			backgroundTaskHandler = bth;

			// Clears the designer placeholder text; nothing in this class sets the label again.
			lbStatus.Text = string.Empty;

			// Initialize arguments to defaults.
			completedArgs = new RunWorkerCompletedEventArgs("Not finished yet", null, false);
		}

		/// <summary>
		/// Before the worker completes, this returns the placeholder args built in the constructor,
		/// whose Result is "Not finished yet". Once the task has run, Error is set if the delegate
		/// threw, and reading Result.Result then throws.
		/// </summary>
		public RunWorkerCompletedEventArgs Result
		{
			get
			{
				return completedArgs;
			}
		}

		public object Argument
		{
			get
			{
				return argument;
			}
			set
			{
				argument = value;
			}
		}

		private void ProgressForm_Activated(object sender, System.EventArgs e)
		{
			// Activated fires each time the form regains focus, and calling RunWorkerAsync while
			// the worker is busy throws, so the flag limits the start to once.
			if (activated)
				return;

			activated = true;

			backgroundWorker1.RunWorkerAsync(argument);
		}

		private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
		{
			// Runs on the worker thread, so the delegate must not touch controls; it should report
			// through the callback instead.
			e.Result = backgroundTaskHandler(this, e.Argument);
		}

		private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// ProgressBar throws for values outside 0 to 100, its default range, so the handler
			// must report percentages.
			progressBar1.Value = e.ProgressPercentage;
		}

		private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			completedArgs = e;
			Close();
		}

		#region IBackgroundTaskCallback members

		/// <summary>
		/// ReportProgress sends progress updates back to the BackgroundProgressForm
		/// from an executing BackgroundTaskHandler.
		/// </summary>
		public void ReportProgress(int percentProgress)
		{
			// Works only because WorkerReportsProgress is set to true in InitializeComponent.
			backgroundWorker1.ReportProgress(percentProgress);
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			progressBar1 = new System.Windows.Forms.ProgressBar();
			lbStatus = new System.Windows.Forms.Label();
			backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			progressBar1.Location = new System.Drawing.Point(12, 21);
			progressBar1.Name = "progressBar1";
			progressBar1.Size = new System.Drawing.Size(428, 23);
			progressBar1.TabIndex = 0;
			// 
			// lbStatus
			// 
			lbStatus.Location = new System.Drawing.Point(12, 47);
			lbStatus.Name = "lbStatus";
			lbStatus.Size = new System.Drawing.Size(428, 23);
			lbStatus.TabIndex = 1;
			lbStatus.Text = "<progress status>";
			lbStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// backgroundWorker1
			// 
			backgroundWorker1.WorkerReportsProgress = true;
			backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
			backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
			backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
			// 
			// BackgroundProgressForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(452, 91);
			this.ControlBox = false;
			this.Controls.Add(this.lbStatus);
			this.Controls.Add(this.progressBar1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BackgroundProgressForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ProgressForm";
			this.TopMost = true;
			this.Activated += new System.EventHandler(this.ProgressForm_Activated);
			this.ResumeLayout(false);
		}
	}
}

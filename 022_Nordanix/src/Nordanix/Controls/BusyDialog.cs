/*
 * Shows a non-modal "please wait" window as soon as it is constructed, with an optional progress
 * bar and a Cancel button that starts out hidden. A 500 ms timer calls ReDraw, which repaints and
 * pumps the message queue, so the window stays drawn while the caller does long work on the UI
 * thread. Cancel only sets a flag, which the caller has to poll through ProgressCanceled. Closing
 * the window stops the timer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Nordanix.Controls.Properties;

[assembly: System.CLSCompliant(true)]
namespace Nordanix.Controls
{
    public class BusyDialog : MasterForm, IShowProgressDialog
    {
        private System.Windows.Forms.Label mLblText;
        private System.Windows.Forms.ProgressBar mPgBar;
        private bool mCanceled = false;
        private System.Windows.Forms.Button mBtnCancel;
        private System.Windows.Forms.Timer mTimer1;
        private IContainer components;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            mLblText = new System.Windows.Forms.Label();
            mPgBar = new System.Windows.Forms.ProgressBar();
            mBtnCancel = new System.Windows.Forms.Button();
            mTimer1 = new System.Windows.Forms.Timer(components);
            SuspendLayout();
            // 
            // mLblText
            // 
            mLblText.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            mLblText.Location = new System.Drawing.Point(8, 8);
            mLblText.Name = "mLblText";
            mLblText.Size = new System.Drawing.Size(304, 59);
            mLblText.TabIndex = 0;
            mLblText.Text = Nordanix.ResourceReader.Resources.Text.GetText("PleaseWait");
            mLblText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mPgBar
            // 
            mPgBar.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            mPgBar.Location = new System.Drawing.Point(4, 80);
            mPgBar.Name = "mPgBar";
            mPgBar.Size = new System.Drawing.Size(308, 32);
            mPgBar.Step = 1;
            mPgBar.TabIndex = 1;
            // 
            // mBtnCancel
            // 
            mBtnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            mBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            mBtnCancel.Location = new System.Drawing.Point(120, 121);
            mBtnCancel.Name = "mBtnCancel";
            mBtnCancel.Size = new System.Drawing.Size(88, 24);
            mBtnCancel.TabIndex = 2;
            mBtnCancel.Text = Nordanix.ResourceReader.Resources.Text.GetText("Cancel");
            mBtnCancel.Visible = false;
            mBtnCancel.Click += new System.EventHandler(btnCancel_Click);
            // 
            // mTimer1
            // 
            mTimer1.Interval = 500;
            mTimer1.Tick += new System.EventHandler(timer1_Tick);
            // 
            // BusyDialog
            // 
            AcceptButton = mBtnCancel;
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            CancelButton = mBtnCancel;
            ClientSize = new System.Drawing.Size(318, 153);
            Controls.Add(mBtnCancel);
            Controls.Add(mPgBar);
            Controls.Add(mLblText);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BusyDialog";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            TopMost = true;
            ResumeLayout(false);

        }

        /// <summary>
        /// The parameterless form uses Maximum 1 with the bar hidden; passing only max shows the
        /// bar.
        /// </summary>
        public BusyDialog() : this(1, false) { }
        public BusyDialog(int max) : this(max, true) { }
        public BusyDialog(int max, bool showProgBar) : this(max, showProgBar, 0) { }

        public BusyDialog(int max, bool showProgBar, int yPos)
        {
            InitializeComponent();
            Icon = Nordanix.Controls.Properties.Resources.ApplicationIcon;
            // 0 is within the bar's default range, so setting Value before Maximum cannot throw.
            mPgBar.Value = 0;
            mPgBar.Visible = showProgBar;
            mPgBar.Maximum = max;
            // Shows the window before the constructor returns; callers get a dialog that is
            // already visible.
            base.Show();
            // Only a positive yPos moves the window; 0 keeps the CenterScreen placement.
            if (yPos > 0) Top = yPos;

            mTimer1.Start();

        }

        ~BusyDialog()
        {
            mTimer1.Stop();
        }

        public bool ShowCancelButton
        {
            set { mBtnCancel.Visible = value; }
        }

        public bool ProgressCanceled
        {
            get { return mCanceled; }
            set { mCanceled = value; }
        }

        private void ReDraw()
        {
            // Stopping the timer keeps DoEvents from dispatching a Tick into a nested ReDraw.
            mTimer1.Stop();
            mPgBar.Refresh();
            mLblText.Refresh();
            Refresh();
            Application.DoEvents();
            mTimer1.Start();
        }

        public int ProgressBar
        {
            get { return mPgBar.Value; }
            set
            {
                // Only the upper bound is checked: with Maximum 10, setting 12 leaves the bar
                // unchanged but still redraws.
                if (value <= mPgBar.Maximum)
                {
                    mPgBar.Value = value;
                }
                ReDraw();
            }
        }

        public string DisplayTextFast
        {
            // Repaints only the label, skipping ReDraw and its DoEvents call.
            set { mLblText.Text = value; mLblText.Refresh(); }
        }

        public void PerformStep()
        {
            // Advances by Step (1); ProgressBar clamps at Maximum, and no redraw is forced.
            mPgBar.PerformStep();
        }

        public string DisplayText
        {
            get { return mLblText.Text; }
            set
            {
                mLblText.Text = value;
                mLblText.Refresh();
                ReDraw();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // The click only records the request; the work loop must read ProgressCanceled and
            // stop itself.
            mCanceled = true;
        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            ReDraw();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            mTimer1.Stop();
            base.OnClosing(e);
        }

        /// <summary>
        /// Explicit implementation, so the interface's Show maps onto Form.Show.
        /// </summary>
        void IShowProgressDialog.Show()
		{
			base.Show();
		}

	}
}

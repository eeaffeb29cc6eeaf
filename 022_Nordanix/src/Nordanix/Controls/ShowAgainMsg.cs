/*
 * A modal message dialog with a "don't show again" checkbox and up to three buttons laid out like
 * a MessageBox. The static Show builds the dialog and maps the requested MessageBoxButtons onto
 * the buttons by storing a DialogResult in each button's Tag. Buttons left without a Tag are
 * hidden. If the user setting under configkey already reads false, the dialog is skipped and the
 * first button's result is returned. Otherwise the texts come from resource keys, and if the user
 * accepts with the box checked, the setting is stored as False.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Nordanix.Controls.Properties;
using static Nordanix.ResourceReader.Resources;
using Nordanix.Utilities;

namespace Nordanix.Controls
{
    /// <summary>
    /// Summary description for ShowAgainMsg
    /// Don't forget to add DontShowThisAgain to language.dat for every language
    /// and to the AppSetting.User.ShowAgainMsg Collection
    /// </summary>
    public class ShowAgainMsg : MasterForm
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkbNotAgain;

        /// <summary>
        /// button1 is the middle, default button, button2 sits on the left and button3 on the
        /// right. Each button's Tag holds the DialogResult it returns.
        /// </summary>
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Private, so instances come only from the static Show.
        /// </summary>
        private ShowAgainMsg()
        {
            InitializeComponent();
            // Set some standard strings
            this.chkbNotAgain.Text = Resources.DontShowThisAgain;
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
        #region WindowsFormDesigner

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.chkbNotAgain = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // label1
            //
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(360, 80);
            this.label1.TabIndex = 0;
            this.label1.Text = "label";
            //
            // chkbNotAgain
            //
            this.chkbNotAgain.Location = new System.Drawing.Point(16, 112);
            this.chkbNotAgain.Name = "chkbNotAgain";
            this.chkbNotAgain.Size = new System.Drawing.Size(360, 32);
            this.chkbNotAgain.TabIndex = 1;
            this.chkbNotAgain.Text = "Dont show again";
            //
            // button1
            //
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(160, 160);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(72, 24);
            this.button1.TabIndex = 3;
            this.button1.Text = "OK";
            this.button1.Click += new System.EventHandler(this.button_Click);
            //
            // button2
            //
            this.button2.Location = new System.Drawing.Point(72, 160);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(72, 24);
            this.button2.TabIndex = 2;
            this.button2.Text = "button2";
            this.button2.Click += new System.EventHandler(this.button_Click);
            //
            // button3
            //
            this.button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button3.Location = new System.Drawing.Point(248, 160);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(72, 24);
            this.button3.TabIndex = 4;
            this.button3.Text = "button3";
            this.button3.Click += new System.EventHandler(this.button_Click);
            //
            // ShowAgainMsg
            //
            this.AcceptButton = this.button1;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.button3;
            this.ClientSize = new System.Drawing.Size(384, 198);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.chkbNotAgain);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShowAgainMsg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ShowAgainMsg";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Show the dialog with Button OK, Config is set in AppSetting
        ///  AppSetting.User.ShowAgainMsg["configkey"]
        /// </summary>
        /// <param name="textkey"></param>
        /// <param name="captionkey"></param>
        /// <param name="configkey"></param>
        public static void Show(string textkey, string captionkey, string configkey)
        {

            // Delegates with a single OK button and discards the result.
            ShowAgainMsg.Show(textkey, captionkey, configkey, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Show the dialog with buttons. Config is set in AppSetting
        ///  AppSetting.User.ShowAgainMsg["configkey"]
        /// </summary>
        /// <param name="textkey"></param>
        /// <param name="captionkey"></param>
        /// <param name="configkey"></param>
        /// <param name="btns"></param>
        /// <returns>DialogResult</returns>
        public static DialogResult Show(string textkey, string captionkey,
                                          string configkey, MessageBoxButtons btns)
        {
            // Check config
            string val = AppSetting.User.ShowAgainMsg[configkey].ToString();

            // Dialog
            ShowAgainMsg sam = new ShowAgainMsg();

            // Buttons for Dialog
            ShowAgainMsg.SetButtons(btns, sam);

            // Any casing of false skips the dialog and returns the result SetButtons put on
            // button1: OK, Retry or Yes, depending on btns.
            if (val.Length > 0 && val.ToLower() == "false")
            {
                // Dont show message again
                return (DialogResult)sam.button1.Tag;
            }

            // Set the text
            sam.label1.Text = Nordanix.ResourceReader.Resources.Text.GetText(textkey);
            sam.Text = Nordanix.ResourceReader.Resources.Text.GetText(captionkey);

            // Each visible button's Click handler sets DialogResult from its Tag, which closes the
            // modal dialog. Closing from the title bar yields Cancel.
            DialogResult dr = sam.ShowDialog();

            // Abort and Cancel never store the setting, so a dismissed dialog is shown again next
            // time.
            if (dr != DialogResult.Abort && dr != DialogResult.Cancel)
            {
                if (sam.chkbNotAgain.Checked == true)
                {
                    // Set info for dont again, but not at Abort/cancel
                    AppSetting.User.ShowAgainMsg[configkey] = "False";
                }
            }

            return dr;
        }

        /// <summary>
        /// Set the buttons on the dialog
        /// </summary>
        /// <param name="btns"></param>
        /// <param name="f"></param>
        private static void SetButtons(MessageBoxButtons btns, ShowAgainMsg f)
        {
            // Frist, set default button and invisible
            // Button 1 = OK for all
            f.button1.Tag = DialogResult.OK;
            f.button2.Tag = null;
            f.button3.Tag = null;

            // Example: YesNoCancel puts Cancel on the left, Yes in the middle and No on the right.
            // A value not listed leaves only OK on button1.
            switch (btns)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    f.button2.Tag = DialogResult.Abort;
                    f.button1.Tag = DialogResult.Retry;
                    f.button3.Tag = DialogResult.Ignore;
                    break;
                case MessageBoxButtons.OK:
                    f.button1.Tag = DialogResult.OK;
                    break;
                case MessageBoxButtons.OKCancel:
                    f.button1.Tag = DialogResult.OK;
                    f.button3.Tag = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.RetryCancel:
                    f.button1.Tag = DialogResult.Retry;
                    f.button3.Tag = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.YesNo:
                    f.button1.Tag = DialogResult.Yes;
                    f.button3.Tag = DialogResult.No;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    f.button2.Tag = DialogResult.Cancel;
                    f.button1.Tag = DialogResult.Yes;
                    f.button3.Tag = DialogResult.No;
                    break;
            }
            // Set options visible and set the text
            f.button1.Visible = SetButtonOption(f.button1);
            f.button2.Visible = SetButtonOption(f.button2);
            f.button3.Visible = SetButtonOption(f.button3);
        }

        /// <summary>
        /// Set text und Visiable for Option-Button
        /// </summary>
        /// <param name="btn"></param>
        /// <returns></returns>
        private static bool SetButtonOption(Button btn)
        {
            // A button without a Tag is hidden. Otherwise its caption is the resource text keyed
            // by the DialogResult name, such as Yes or Retry.
            if (btn.Tag == null)
            {
                return false;
            }
            // Set Text for Button
            btn.Text = Nordanix.ResourceReader.Resources.Text.GetText(btn.Tag.ToString());
            return true;
        }

        private void button_Click(object sender, System.EventArgs e)
        {
            // The cast needs a DialogResult in Tag. Untagged buttons are hidden, so they cannot be
            // clicked.
            this.DialogResult = (DialogResult)((Button)sender).Tag;
        }
    }
}

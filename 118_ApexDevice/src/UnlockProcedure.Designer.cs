namespace Apex.Device
{
    partial class UnlockProcedure
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            Nordanix.Controls.PageLink pageLink1 = new Nordanix.Controls.PageLink();
            Nordanix.Controls.PageLink pageLink2 = new Nordanix.Controls.PageLink();
            Nordanix.Controls.PageLink pageLink3 = new Nordanix.Controls.PageLink();
            this.wpPreparation = new Nordanix.Controls.WizardPage();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.label5 = new System.Windows.Forms.Label();
            this.wpUninstallation = new Nordanix.Controls.WizardPage();
            this.label1 = new System.Windows.Forms.Label();
            this.checkedlbTransports = new System.Windows.Forms.CheckedListBox();
            this.label6 = new System.Windows.Forms.Label();
            this.wpConfirmation = new Nordanix.Controls.WizardPage();
            this.label7 = new System.Windows.Forms.Label();
            this.multiWizard1 = new Nordanix.Controls.MultiWizard();
            this.wpPreparation.SuspendLayout();
            this.wpUninstallation.SuspendLayout();
            this.wpConfirmation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multiWizard1)).BeginInit();
            this.SuspendLayout();
            // 
            // wpPreparation
            // 
            this.wpPreparation.BackColor = System.Drawing.SystemColors.Control;
            this.wpPreparation.Controls.Add(this.listBox1);
            this.wpPreparation.Controls.Add(this.label5);
            this.wpPreparation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wpPreparation.ForeColor = System.Drawing.SystemColors.ControlText;
            this.wpPreparation.Location = new System.Drawing.Point(0, 0);
            this.wpPreparation.Name = "wpPreparation";
            this.wpPreparation.Text = "UnlockPreparation";
            // 
            // listBox1
            // 
            this.listBox1.Enabled = false;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(16, 75);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(178, 121);
            this.listBox1.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(14, 10);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(138, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "UnlockPreparationPageInfo";
            // 
            // wpUninstallation
            // 
            this.wpUninstallation.BackColor = System.Drawing.SystemColors.Control;
            this.wpUninstallation.Controls.Add(this.label1);
            this.wpUninstallation.Controls.Add(this.checkedlbTransports);
            this.wpUninstallation.Controls.Add(this.label6);
            this.wpUninstallation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wpUninstallation.ForeColor = System.Drawing.SystemColors.ControlText;
            this.wpUninstallation.Location = new System.Drawing.Point(0, 0);
            this.wpUninstallation.Name = "wpUninstallation";
            this.wpUninstallation.Text = "UnlockRemoval";
            this.wpUninstallation.PageDisplayed += new System.EventHandler(this.wpUninstallation_PageDisplayed);
            this.wpUninstallation.CanChange += new Nordanix.Controls.WizardBase.CanPageChangeEventHandler(this.wpInstallation_CanChange);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 243);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(129, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "UnlockRemovalPageInfo2";
            // 
            // checkedlbTransports
            // 
            this.checkedlbTransports.FormattingEnabled = true;
            this.checkedlbTransports.Location = new System.Drawing.Point(16, 77);
            this.checkedlbTransports.Name = "checkedlbTransports";
            this.checkedlbTransports.Size = new System.Drawing.Size(180, 116);
            this.checkedlbTransports.TabIndex = 1;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(13, 14);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(123, 13);
            this.label6.TabIndex = 0;
            this.label6.Text = "UnlockRemovalPageInfo";
            // 
            // wpConfirmation
            // 
            this.wpConfirmation.BackColor = System.Drawing.SystemColors.Control;
            this.wpConfirmation.Controls.Add(this.label7);
            this.wpConfirmation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wpConfirmation.ForeColor = System.Drawing.SystemColors.ControlText;
            this.wpConfirmation.Location = new System.Drawing.Point(0, 0);
            this.wpConfirmation.Name = "wpConfirmation";
            this.wpConfirmation.Text = "UnlockConfirmation";
            this.wpConfirmation.CanDisplay += new Nordanix.Controls.WizardPage.CanDisplayEventHandler(this.wpConfirmation_CanDisplay);
            this.wpConfirmation.CanChange += new Nordanix.Controls.WizardBase.CanPageChangeEventHandler(this.wpConfirmation_CanChange);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(16, 9);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(143, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "UnlockConfirmationPageInfo";
            // 
            // multiWizard1
            // 
            this.multiWizard1.AccentColor = System.Drawing.SystemColors.ControlDarkDark;
            this.multiWizard1.ActiveLinkBackColor = System.Drawing.SystemColors.ControlLight;
            this.multiWizard1.ActiveLinkForeColor = System.Drawing.SystemColors.ControlText;
            this.multiWizard1.CancelVisible = true;
            this.multiWizard1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.multiWizard1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            pageLink1.TargetPage = this.wpPreparation;
            pageLink2.TargetPage = this.wpUninstallation;
            pageLink3.TargetPage = this.wpConfirmation;
            this.multiWizard1.Links.AddRange(new Nordanix.Controls.PageLink[] {
            pageLink1,
            pageLink2,
            pageLink3});
            this.multiWizard1.Location = new System.Drawing.Point(0, 0);
            this.multiWizard1.Name = "multiWizard1";
            this.multiWizard1.PageFooterBackColor = System.Drawing.SystemColors.ControlDark;
            this.multiWizard1.PageHeaderBackColor = System.Drawing.SystemColors.ControlDark;
            this.multiWizard1.PageHeaderForeColor = System.Drawing.SystemColors.HighlightText;
            this.multiWizard1.PageLinkWidth = 144;
            this.multiWizard1.Pages.AddRange(new Nordanix.Controls.WizardPage[] {
            this.wpPreparation,
            this.wpUninstallation,
            this.wpConfirmation});
            this.multiWizard1.PrimaryColor = System.Drawing.SystemColors.ControlDark;
            this.multiWizard1.Size = new System.Drawing.Size(685, 506);
            this.multiWizard1.StartPage = this.wpPreparation;
            this.multiWizard1.TabIndex = 0;
            this.multiWizard1.Finish += new System.EventHandler(this.multiWizard1_Finish);
            this.multiWizard1.CancelClick += new System.EventHandler(this.multiWizard1_CancelClick);
            // 
            // UnlockProcedure
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(685, 506);
            this.ControlBox = false;
            this.Controls.Add(this.multiWizard1);
            this.MinimumSize = new System.Drawing.Size(600, 500);
            this.Name = "UnlockProcedure";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "UnlockProcedure";
            this.wpPreparation.ResumeLayout(false);
            this.wpPreparation.PerformLayout();
            this.wpUninstallation.ResumeLayout(false);
            this.wpUninstallation.PerformLayout();
            this.wpConfirmation.ResumeLayout(false);
            this.wpConfirmation.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multiWizard1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Nordanix.Controls.MultiWizard multiWizard1;
        private Nordanix.Controls.WizardPage wpPreparation;
        private Nordanix.Controls.WizardPage wpUninstallation;
        private Nordanix.Controls.WizardPage wpConfirmation;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckedListBox checkedlbTransports;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label1;
    }
}

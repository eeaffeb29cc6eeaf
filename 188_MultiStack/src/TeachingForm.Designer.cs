namespace MultiStack
{
	public partial class TeachingForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose (bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (TeachingForm));
			Nordanix.Controls.PageLink pageLink1 = new Nordanix.Controls.PageLink ();
			Nordanix.Controls.PageLink pageLink2 = new Nordanix.Controls.PageLink ();
			Nordanix.Controls.PageLink pageLink3 = new Nordanix.Controls.PageLink ();
			Nordanix.Controls.PageLink pageLink4 = new Nordanix.Controls.PageLink ();
			Nordanix.Controls.PageLink pageLink5 = new Nordanix.Controls.PageLink ();
			Nordanix.Controls.PageLink pageLink6 = new Nordanix.Controls.PageLink ();
			Nordanix.Controls.PageLink pageLink7 = new Nordanix.Controls.PageLink ();
			Nordanix.Controls.PageLink pageLink8 = new Nordanix.Controls.PageLink ();
			Nordanix.Controls.PageLink pageLink9 = new Nordanix.Controls.PageLink ();
			this.wpDeckLayout = new Nordanix.Controls.WizardPage ();
			this.pictureBox2 = new System.Windows.Forms.PictureBox ();
			this.pictureBox1 = new System.Windows.Forms.PictureBox ();
			this.radioInARowLayout = new System.Windows.Forms.RadioButton ();
			this.radioSideBySideLayout = new System.Windows.Forms.RadioButton ();
			this.label6 = new System.Windows.Forms.Label ();
			this.wpPreparation = new Nordanix.Controls.WizardPage ();
			this.label8 = new System.Windows.Forms.Label ();
			this.checkBoxStackerClear = new System.Windows.Forms.CheckBox ();
			this.checkBoxTeachPlateAvail = new System.Windows.Forms.CheckBox ();
			this.label1 = new System.Windows.Forms.Label ();
			this.wpStackerArm = new Nordanix.Controls.WizardPage ();
			this.checkBoxArmHeightOK = new System.Windows.Forms.CheckBox ();
			this.label2 = new System.Windows.Forms.Label ();
			this.btnMoveStackerArm = new System.Windows.Forms.Button ();
			this.wpReaderEject = new Nordanix.Controls.WizardPage ();
			this.checkBoxReaderPlatePlaced = new System.Windows.Forms.CheckBox ();
			this.btReaderEject = new System.Windows.Forms.Button ();
			this.lbEjectPlateDrawerHeader = new System.Windows.Forms.Label ();
			this.wpReaderPos = new PELVORIXWizardPage ();
			this.label5 = new System.Windows.Forms.Label ();
			this.trackBarSteps = new System.Windows.Forms.TrackBar ();
			this.lbStepsMove = new System.Windows.Forms.Label ();
			this.btUp = new System.Windows.Forms.Button ();
			this.btRight = new System.Windows.Forms.Button ();
			this.btLeft = new System.Windows.Forms.Button ();
			this.tbPosY = new System.Windows.Forms.TextBox ();
			this.tbPosX = new System.Windows.Forms.TextBox ();
			this.btDown = new System.Windows.Forms.Button ();
			this.wpTransferTest = new Nordanix.Controls.WizardPage ();
			this.checkBoxTransferTestDone = new System.Windows.Forms.CheckBox ();
			this.checkBoxReaderUnlockPlate = new System.Windows.Forms.CheckBox ();
			this.btnDropPlate = new System.Windows.Forms.Button ();
			this.label4 = new System.Windows.Forms.Label ();
			this.chkRemoveInstrumentPlate = new System.Windows.Forms.CheckBox ();
			this.wpDone = new Nordanix.Controls.WizardPage ();
			this.chkInformAboutCartridgeLocks = new System.Windows.Forms.CheckBox ();
			this.chkRemoveStackerPlate = new System.Windows.Forms.CheckBox ();
			this.label7 = new System.Windows.Forms.Label ();
			this.multiWizard1 = new Nordanix.Controls.MultiWizard ();
			this.wpDeckLayout.SuspendLayout ();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit ();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit ();
			this.wpPreparation.SuspendLayout ();
			this.wpStackerArm.SuspendLayout ();
			this.wpReaderEject.SuspendLayout ();
			this.wpReaderPos.SuspendLayout ();
			((System.ComponentModel.ISupportInitialize)(this.trackBarSteps)).BeginInit ();
			this.wpTransferTest.SuspendLayout ();
			this.wpDone.SuspendLayout ();
			((System.ComponentModel.ISupportInitialize)(this.multiWizard1)).BeginInit ();
			this.SuspendLayout ();
			// 
			// wpDeckLayout
			// 
			this.wpDeckLayout.BackColor = System.Drawing.SystemColors.Control;
			this.wpDeckLayout.Controls.Add (this.pictureBox2);
			this.wpDeckLayout.Controls.Add (this.pictureBox1);
			this.wpDeckLayout.Controls.Add (this.radioInARowLayout);
			this.wpDeckLayout.Controls.Add (this.radioSideBySideLayout);
			this.wpDeckLayout.Controls.Add (this.label6);
			resources.ApplyResources (this.wpDeckLayout, "wpDeckLayout");
			this.wpDeckLayout.ForeColor = System.Drawing.SystemColors.ControlText;
			this.wpDeckLayout.Name = "wpDeckLayout";
			this.wpDeckLayout.PageDisplayed += new System.EventHandler (this.wpDeckLayout_PageDisplayed);
			this.wpDeckLayout.CanDisplay += new Nordanix.Controls.WizardPage.CanDisplayEventHandler (this.wpDeckLayout_CanDisplay);
			this.wpDeckLayout.CanChange += new Nordanix.Controls.WizardBase.CanPageChangeEventHandler (this.wpDeckLayout_CanChange);
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = global::MultiStack.Properties.Resource.IntegrationLayout_InRow;
			resources.ApplyResources (this.pictureBox2, "pictureBox2");
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.TabStop = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::MultiStack.Properties.Resource.IntegrationLayout_SideBySide;
			resources.ApplyResources (this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// radioInARowLayout
			// 
			resources.ApplyResources (this.radioInARowLayout, "radioInARowLayout");
			this.radioInARowLayout.Name = "radioInARowLayout";
			this.radioInARowLayout.UseVisualStyleBackColor = true;
			this.radioInARowLayout.CheckedChanged += new System.EventHandler (this.radioIntegrationLayout_CheckedChanged);
			// 
			// radioSideBySideLayout
			// 
			resources.ApplyResources (this.radioSideBySideLayout, "radioSideBySideLayout");
			this.radioSideBySideLayout.Name = "radioSideBySideLayout";
			this.radioSideBySideLayout.UseVisualStyleBackColor = true;
			this.radioSideBySideLayout.CheckedChanged += new System.EventHandler (this.radioIntegrationLayout_CheckedChanged);
			// 
			// label6
			// 
			resources.ApplyResources (this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// wpPreparation
			// 
			this.wpPreparation.BackColor = System.Drawing.SystemColors.Control;
			this.wpPreparation.Controls.Add (this.label8);
			this.wpPreparation.Controls.Add (this.checkBoxStackerClear);
			this.wpPreparation.Controls.Add (this.checkBoxTeachPlateAvail);
			this.wpPreparation.Controls.Add (this.label1);
			resources.ApplyResources (this.wpPreparation, "wpPreparation");
			this.wpPreparation.ForeColor = System.Drawing.SystemColors.ControlText;
			this.wpPreparation.Name = "wpPreparation";
			this.wpPreparation.PageLinks.AddRange (new Nordanix.Controls.PageLink[] {
            pageLink1,
            pageLink2});
			this.wpPreparation.PageDisplayed += new System.EventHandler (this.wpPreparation_PageDisplayed);
			this.wpPreparation.CanDisplay += new Nordanix.Controls.WizardPage.CanDisplayEventHandler (this.wpPreparation_CanDisplay);
			this.wpPreparation.CanChange += new Nordanix.Controls.WizardBase.CanPageChangeEventHandler (this.wpPreparation_CanChange);
			// 
			// label8
			// 
			resources.ApplyResources (this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// checkBoxStackerClear
			// 
			resources.ApplyResources (this.checkBoxStackerClear, "checkBoxStackerClear");
			this.checkBoxStackerClear.Name = "checkBoxStackerClear";
			this.checkBoxStackerClear.UseVisualStyleBackColor = true;
			this.checkBoxStackerClear.CheckedChanged += new System.EventHandler (this.checkBoxStackerClear_CheckedChanged);
			// 
			// checkBoxTeachPlateAvail
			// 
			resources.ApplyResources (this.checkBoxTeachPlateAvail, "checkBoxTeachPlateAvail");
			this.checkBoxTeachPlateAvail.Name = "checkBoxTeachPlateAvail";
			this.checkBoxTeachPlateAvail.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			resources.ApplyResources (this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// wpStackerArm
			// 
			this.wpStackerArm.BackColor = System.Drawing.SystemColors.Control;
			this.wpStackerArm.Controls.Add (this.checkBoxArmHeightOK);
			this.wpStackerArm.Controls.Add (this.label2);
			this.wpStackerArm.Controls.Add (this.btnMoveStackerArm);
			resources.ApplyResources (this.wpStackerArm, "wpStackerArm");
			this.wpStackerArm.ForeColor = System.Drawing.SystemColors.ControlText;
			this.wpStackerArm.Name = "wpStackerArm";
			this.wpStackerArm.PageDisplayed += new System.EventHandler (this.wpStackerArm_PageDisplayed);
			this.wpStackerArm.CanDisplay += new Nordanix.Controls.WizardPage.CanDisplayEventHandler (this.wpStackerArm_CanDisplay);
			this.wpStackerArm.CanChange += new Nordanix.Controls.WizardBase.CanPageChangeEventHandler (this.wpStackerArm_CanChange);
			// 
			// checkBoxArmHeightOK
			// 
			resources.ApplyResources (this.checkBoxArmHeightOK, "checkBoxArmHeightOK");
			this.checkBoxArmHeightOK.Name = "checkBoxArmHeightOK";
			this.checkBoxArmHeightOK.UseVisualStyleBackColor = true;
			this.checkBoxArmHeightOK.CheckedChanged += new System.EventHandler (this.checkBoxArmHeightOK_CheckedChanged);
			// 
			// label2
			// 
			resources.ApplyResources (this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// btnMoveStackerArm
			// 
			resources.ApplyResources (this.btnMoveStackerArm, "btnMoveStackerArm");
			this.btnMoveStackerArm.Name = "btnMoveStackerArm";
			this.btnMoveStackerArm.UseVisualStyleBackColor = true;
			this.btnMoveStackerArm.Click += new System.EventHandler (this.btnMoveStackerArm_Click);
			// 
			// wpReaderEject
			// 
			this.wpReaderEject.BackColor = System.Drawing.SystemColors.Control;
			this.wpReaderEject.Controls.Add (this.checkBoxReaderPlatePlaced);
			this.wpReaderEject.Controls.Add (this.btReaderEject);
			this.wpReaderEject.Controls.Add (this.lbEjectPlateDrawerHeader);
			resources.ApplyResources (this.wpReaderEject, "wpReaderEject");
			this.wpReaderEject.ForeColor = System.Drawing.SystemColors.ControlText;
			this.wpReaderEject.Name = "wpReaderEject";
			this.wpReaderEject.PageDisplayed += new System.EventHandler (this.wpReaderEject_PageDisplayed);
			this.wpReaderEject.CanDisplay += new Nordanix.Controls.WizardPage.CanDisplayEventHandler (this.wpReaderEject_CanDisplay);
			this.wpReaderEject.CanChange += new Nordanix.Controls.WizardBase.CanPageChangeEventHandler (this.wpReaderEject_CanChange);
			// 
			// checkBoxReaderPlatePlaced
			// 
			resources.ApplyResources (this.checkBoxReaderPlatePlaced, "checkBoxReaderPlatePlaced");
			this.checkBoxReaderPlatePlaced.Name = "checkBoxReaderPlatePlaced";
			this.checkBoxReaderPlatePlaced.UseVisualStyleBackColor = true;
			this.checkBoxReaderPlatePlaced.CheckedChanged += new System.EventHandler (this.checkBoxReaderPlatePlaced_CheckedChanged);
			// 
			// btReaderEject
			// 
			resources.ApplyResources (this.btReaderEject, "btReaderEject");
			this.btReaderEject.Name = "btReaderEject";
			this.btReaderEject.UseVisualStyleBackColor = true;
			this.btReaderEject.Click += new System.EventHandler (this.btReaderEject_Click);
			// 
			// lbEjectPlateDrawerHeader
			// 
			resources.ApplyResources (this.lbEjectPlateDrawerHeader, "lbEjectPlateDrawerHeader");
			this.lbEjectPlateDrawerHeader.Name = "lbEjectPlateDrawerHeader";
			// 
			// wpReaderPos
			// 
			this.wpReaderPos.BackColor = System.Drawing.SystemColors.Control;
			this.wpReaderPos.Controls.Add (this.label5);
			this.wpReaderPos.Controls.Add (this.trackBarSteps);
			this.wpReaderPos.Controls.Add (this.lbStepsMove);
			this.wpReaderPos.Controls.Add (this.btUp);
			this.wpReaderPos.Controls.Add (this.btRight);
			this.wpReaderPos.Controls.Add (this.btLeft);
			this.wpReaderPos.Controls.Add (this.tbPosY);
			this.wpReaderPos.Controls.Add (this.tbPosX);
			this.wpReaderPos.Controls.Add (this.btDown);
			resources.ApplyResources (this.wpReaderPos, "wpReaderPos");
			this.wpReaderPos.ForeColor = System.Drawing.SystemColors.ControlText;
			this.wpReaderPos.KeyPreview = true;
			this.wpReaderPos.Name = "wpReaderPos";
			this.wpReaderPos.PageDisplayed += new System.EventHandler (this.wpReaderPos_PageDisplayed);
			this.wpReaderPos.CanDisplay += new Nordanix.Controls.WizardPage.CanDisplayEventHandler (this.wpReaderPos_CanDisplay);
			this.wpReaderPos.CanChange += new Nordanix.Controls.WizardBase.CanPageChangeEventHandler (this.wpReaderPos_CanChange);
			this.wpReaderPos.KeyPress += new System.Windows.Forms.KeyPressEventHandler (this.wpReaderPos_KeyPress);
			// 
			// label5
			// 
			resources.ApplyResources (this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// trackBarSteps
			// 
			resources.ApplyResources (this.trackBarSteps, "trackBarSteps");
			this.trackBarSteps.Maximum = 100;
			this.trackBarSteps.Minimum = 1;
			this.trackBarSteps.Name = "trackBarSteps";
			this.trackBarSteps.TickFrequency = 10;
			this.trackBarSteps.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.trackBarSteps.Value = 1;
			// 
			// lbStepsMove
			// 
			resources.ApplyResources (this.lbStepsMove, "lbStepsMove");
			this.lbStepsMove.Name = "lbStepsMove";
			// 
			// btUp
			// 
			resources.ApplyResources (this.btUp, "btUp");
			this.btUp.Name = "btUp";
			this.btUp.UseVisualStyleBackColor = true;
			this.btUp.Click += new System.EventHandler (this.btUp_Click);
			// 
			// btRight
			// 
			resources.ApplyResources (this.btRight, "btRight");
			this.btRight.Name = "btRight";
			this.btRight.UseVisualStyleBackColor = true;
			this.btRight.Click += new System.EventHandler (this.btRight_Click);
			// 
			// btLeft
			// 
			resources.ApplyResources (this.btLeft, "btLeft");
			this.btLeft.Name = "btLeft";
			this.btLeft.UseVisualStyleBackColor = true;
			this.btLeft.Click += new System.EventHandler (this.btLeft_Click);
			// 
			// tbPosY
			// 
			resources.ApplyResources (this.tbPosY, "tbPosY");
			this.tbPosY.Name = "tbPosY";
			// 
			// tbPosX
			// 
			resources.ApplyResources (this.tbPosX, "tbPosX");
			this.tbPosX.Name = "tbPosX";
			// 
			// btDown
			// 
			resources.ApplyResources (this.btDown, "btDown");
			this.btDown.Name = "btDown";
			this.btDown.UseVisualStyleBackColor = true;
			this.btDown.Click += new System.EventHandler (this.btDown_Click);
			// 
			// wpTransferTest
			// 
			this.wpTransferTest.BackColor = System.Drawing.SystemColors.Control;
			this.wpTransferTest.Controls.Add (this.checkBoxTransferTestDone);
			this.wpTransferTest.Controls.Add (this.checkBoxReaderUnlockPlate);
			this.wpTransferTest.Controls.Add (this.btnDropPlate);
			this.wpTransferTest.Controls.Add (this.label4);
			this.wpTransferTest.Controls.Add (this.chkRemoveInstrumentPlate);
			resources.ApplyResources (this.wpTransferTest, "wpTransferTest");
			this.wpTransferTest.ForeColor = System.Drawing.SystemColors.ControlText;
			this.wpTransferTest.Name = "wpTransferTest";
			this.wpTransferTest.PageDisplayed += new System.EventHandler (this.wpTransferTest_PageDisplayed);
			this.wpTransferTest.CanDisplay += new Nordanix.Controls.WizardPage.CanDisplayEventHandler (this.wpTransferTest_CanDisplay);
			this.wpTransferTest.CanChange += new Nordanix.Controls.WizardBase.CanPageChangeEventHandler (this.wpTransferTest_CanChange);
			// 
			// checkBoxTransferTestDone
			// 
			resources.ApplyResources (this.checkBoxTransferTestDone, "checkBoxTransferTestDone");
			this.checkBoxTransferTestDone.Name = "checkBoxTransferTestDone";
			this.checkBoxTransferTestDone.UseVisualStyleBackColor = true;
			this.checkBoxTransferTestDone.CheckedChanged += new System.EventHandler (this.checkBoxTransferTestDone_CheckedChanged);
			// 
			// checkBoxReaderUnlockPlate
			// 
			resources.ApplyResources (this.checkBoxReaderUnlockPlate, "checkBoxReaderUnlockPlate");
			this.checkBoxReaderUnlockPlate.Name = "checkBoxReaderUnlockPlate";
			this.checkBoxReaderUnlockPlate.UseVisualStyleBackColor = true;
			this.checkBoxReaderUnlockPlate.CheckedChanged += new System.EventHandler (this.checkBoxReaderUnlockPlate_CheckedChanged);
			// 
			// btnDropPlate
			// 
			resources.ApplyResources (this.btnDropPlate, "btnDropPlate");
			this.btnDropPlate.Name = "btnDropPlate";
			this.btnDropPlate.UseVisualStyleBackColor = true;
			this.btnDropPlate.Click += new System.EventHandler (this.btnDropPlate_Click);
			// 
			// label4
			// 
			resources.ApplyResources (this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// chkRemoveInstrumentPlate
			// 
			resources.ApplyResources (this.chkRemoveInstrumentPlate, "chkRemoveInstrumentPlate");
			this.chkRemoveInstrumentPlate.Name = "chkRemoveInstrumentPlate";
			this.chkRemoveInstrumentPlate.UseVisualStyleBackColor = true;
			this.chkRemoveInstrumentPlate.CheckedChanged += new System.EventHandler (this.chkRemoveInstrumentPlate_CheckedChanged);
			// 
			// wpDone
			// 
			this.wpDone.BackColor = System.Drawing.SystemColors.Control;
			this.wpDone.Controls.Add (this.chkInformAboutCartridgeLocks);
			this.wpDone.Controls.Add (this.chkRemoveStackerPlate);
			this.wpDone.Controls.Add (this.label7);
			resources.ApplyResources (this.wpDone, "wpDone");
			this.wpDone.ForeColor = System.Drawing.SystemColors.ControlText;
			this.wpDone.Name = "wpDone";
			this.wpDone.PageDisplayed += new System.EventHandler (this.wpDone_PageDisplayed);
			this.wpDone.CanChange += new Nordanix.Controls.WizardBase.CanPageChangeEventHandler (this.wpDone_CanChange);
			// 
			// chkInformAboutCartridgeLocks
			// 
			resources.ApplyResources (this.chkInformAboutCartridgeLocks, "chkInformAboutCartridgeLocks");
			this.chkInformAboutCartridgeLocks.Name = "chkInformAboutCartridgeLocks";
			this.chkInformAboutCartridgeLocks.UseVisualStyleBackColor = true;
			this.chkInformAboutCartridgeLocks.CheckedChanged += new System.EventHandler (this.chkInformAboutCartridgeLocks_CheckedChanged);
			// 
			// chkRemoveStackerPlate
			// 
			resources.ApplyResources (this.chkRemoveStackerPlate, "chkRemoveStackerPlate");
			this.chkRemoveStackerPlate.Name = "chkRemoveStackerPlate";
			this.chkRemoveStackerPlate.UseVisualStyleBackColor = true;
			this.chkRemoveStackerPlate.CheckedChanged += new System.EventHandler (this.chkRemoveStackerPlate_CheckedChanged);
			// 
			// label7
			// 
			resources.ApplyResources (this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// multiWizard1
			// 
			this.multiWizard1.BackEnabled = false;
			this.multiWizard1.CancelVisible = true;
			resources.ApplyResources (this.multiWizard1, "multiWizard1");
			this.multiWizard1.DropDownHistory = false;
			pageLink3.TargetPage = this.wpDeckLayout;
			pageLink4.TargetPage = this.wpPreparation;
			pageLink5.TargetPage = this.wpStackerArm;
			pageLink6.TargetPage = this.wpReaderEject;
			pageLink7.TargetPage = this.wpReaderPos;
			pageLink8.TargetPage = this.wpTransferTest;
			pageLink9.TargetPage = this.wpDone;
			this.multiWizard1.Links.AddRange (new Nordanix.Controls.PageLink[] {
            pageLink3,
            pageLink4,
            pageLink5,
            pageLink6,
            pageLink7,
            pageLink8,
            pageLink9});
			this.multiWizard1.Name = "multiWizard1";
			this.multiWizard1.NextEnabled = false;
			this.multiWizard1.PageHeaderForeColor = System.Drawing.SystemColors.HighlightText;
			this.multiWizard1.PageLinkWidth = 147;
			this.multiWizard1.Pages.AddRange (new Nordanix.Controls.WizardPage[] {
            this.wpDeckLayout,
            this.wpPreparation,
            this.wpStackerArm,
            this.wpReaderEject,
            this.wpReaderPos,
            this.wpTransferTest,
            this.wpDone});
			this.multiWizard1.StartPage = this.wpDeckLayout;
			this.multiWizard1.Finish += new System.EventHandler (this.multiWizard1_Finish);
			this.multiWizard1.CancelClick += new System.EventHandler (this.multiWizard1_CancelClick);
			// 
			// TeachingForm
			// 
			resources.ApplyResources (this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ControlBox = false;
			this.Controls.Add (this.multiWizard1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TeachingForm";
			this.ShowInTaskbar = false;
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler (this.TeachingForm_FormClosed);
			this.wpDeckLayout.ResumeLayout (false);
			this.wpDeckLayout.PerformLayout ();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit ();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit ();
			this.wpPreparation.ResumeLayout (false);
			this.wpPreparation.PerformLayout ();
			this.wpStackerArm.ResumeLayout (false);
			this.wpStackerArm.PerformLayout ();
			this.wpReaderEject.ResumeLayout (false);
			this.wpReaderPos.ResumeLayout (false);
			this.wpReaderPos.PerformLayout ();
			((System.ComponentModel.ISupportInitialize)(this.trackBarSteps)).EndInit ();
			this.wpTransferTest.ResumeLayout (false);
			this.wpTransferTest.PerformLayout ();
			this.wpDone.ResumeLayout (false);
			((System.ComponentModel.ISupportInitialize)(this.multiWizard1)).EndInit ();
			this.ResumeLayout (false);

		}

		#endregion

		private System.Windows.Forms.Button btnMoveStackerArm;
		private System.Windows.Forms.Label label1;
		private Nordanix.Controls.MultiWizard multiWizard1;
		private Nordanix.Controls.WizardPage wpPreparation;
		private Nordanix.Controls.WizardPage wpStackerArm;
		private Nordanix.Controls.WizardPage wpReaderEject;
		private Nordanix.Controls.WizardPage wpDone;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lbEjectPlateDrawerHeader;
		private PELVORIXWizardPage wpReaderPos;
		private System.Windows.Forms.Button btReaderEject;
		private System.Windows.Forms.TrackBar trackBarSteps;
		private System.Windows.Forms.Label lbStepsMove;
		private System.Windows.Forms.Button btUp;
		private System.Windows.Forms.Button btRight;
		private System.Windows.Forms.Button btLeft;
		private System.Windows.Forms.TextBox tbPosY;
		private System.Windows.Forms.TextBox tbPosX;
		private System.Windows.Forms.Button btDown;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox checkBoxTeachPlateAvail;
		private System.Windows.Forms.CheckBox checkBoxReaderPlatePlaced;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.CheckBox checkBoxStackerClear;
		private System.Windows.Forms.CheckBox chkRemoveStackerPlate;
		private System.Windows.Forms.CheckBox checkBoxArmHeightOK;
		private Nordanix.Controls.WizardPage wpTransferTest;
		private System.Windows.Forms.CheckBox chkRemoveInstrumentPlate;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button btnDropPlate;
		private System.Windows.Forms.CheckBox checkBoxReaderUnlockPlate;
		private System.Windows.Forms.CheckBox checkBoxTransferTestDone;
		private System.Windows.Forms.CheckBox chkInformAboutCartridgeLocks;
		private Nordanix.Controls.WizardPage wpDeckLayout;
		private System.Windows.Forms.RadioButton radioInARowLayout;
		private System.Windows.Forms.RadioButton radioSideBySideLayout;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label8;
	}
}

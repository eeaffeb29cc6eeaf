/*
 * Runs a four-page wizard that records who locks the instrument's transports and why, has the
 * transports prepared and checked, then locks them and writes an HTML record. The general page
 * requires customer, engineer, RMA and reason text. The preparation page calls PrepareForLocking
 * when moving forward, and the installation page requires every transport entry to be checked. Two
 * flags, set when pages are shown, keep the installation and confirmation pages hidden until the
 * page before each has been displayed. Finish calls LockTransport and then SaveRecord, which puts
 * the entered data into a DSRQProcedure row and transforms it with rq2html.xsl into a time-stamped
 * file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Nordanix.ResourceReader;
using Apex.Extensibility.Interfaces;
using System.Xml;
using System.Xml.Xsl;
using System.IO;

namespace Apex.Device
{
    /// <summary>
    /// Summary description for RQProcedure.
    /// </summary>
    public class RQProcedure : Nordanix.Controls.MasterForm
    {
        /// <summary>
        /// Supplies the preparation and lock calls; SaveRecord also casts it to IInstrument to get
        /// the name and serial number.
        /// </summary>
        private Apex.Extensibility.Interfaces.ISupportTransportLocks trans;
        /// <summary>
        /// Set once the installation page is displayed and never reset; it gates the confirmation
        /// page.
        /// </summary>
        private bool instllationShown = false;
        /// <summary>
        /// Set once the preparation page is displayed and never reset, so going back does not hide
        /// the installation page once it has been reached.
        /// </summary>
        private bool preparationShown = false;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Nordanix.Controls.MultiWizard multiWizard1;
        private Nordanix.Controls.WizardPage wpGeneral;
        private Nordanix.Controls.WizardPage wpPreparation;
        private Nordanix.Controls.WizardPage wpInstallation;
        private Nordanix.Controls.WizardPage wpConfirmation;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbReason;
        private System.Windows.Forms.TextBox tbRMA;
        private System.Windows.Forms.TextBox tbEngineer;
        private System.Windows.Forms.TextBox tbCustomer;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckedListBox checkedlbTransports;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Label label7;

        /// <summary>
        /// Constructor RQProcedure wizard
        /// </summary>
        /// <param name="transport"></param>
        public RQProcedure(Apex.Extensibility.Interfaces.ISupportTransportLocks transport)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // The same four localized transport names go into the disabled list on the preparation
            // page and the checklist on the installation page; wpInstallation_CanChange requires
            // every checklist entry to be checked.
            this.trans = transport;
            listBox1.Items.Add(Nordanix.ResourceReader.Resources.Text.GetText("RQTransportShutter"));
            checkedlbTransports.Items.Add(Nordanix.ResourceReader.Resources.Text.GetText("RQTransportShutter"));
            listBox1.Items.Add(Nordanix.ResourceReader.Resources.Text.GetText("RQTransportPlate"));
            checkedlbTransports.Items.Add(Nordanix.ResourceReader.Resources.Text.GetText("RQTransportPlate"));
            listBox1.Items.Add(Nordanix.ResourceReader.Resources.Text.GetText("RQTransportTop"));
            checkedlbTransports.Items.Add(Nordanix.ResourceReader.Resources.Text.GetText("RQTransportTop"));
            listBox1.Items.Add(Nordanix.ResourceReader.Resources.Text.GetText("RQTransportBottom"));
            checkedlbTransports.Items.Add(Nordanix.ResourceReader.Resources.Text.GetText("RQTransportBottom"));
            // Localize the saved designer text
            Nordanix.ResourceReader.Resources.Text.LocalizeControl(this);
            // Button captions are set from resources after LocalizeControl, replacing the
            // designer's FinishText key.
            this.multiWizard1.FinishText = Nordanix.ResourceReader.Resources.Text.GetText("RQLock");
            this.multiWizard1.BackText = Nordanix.ResourceReader.Resources.Text.GetText("WizardBack");
            this.multiWizard1.NextText = Nordanix.ResourceReader.Resources.Text.GetText("WizardNext");
            this.multiWizard1.CancelText = Nordanix.ResourceReader.Resources.Text.GetText("WizardCancel");

            // Each page's designer text is a resource key such as "RQGeneral", and it is localized
            // here page by page.
            foreach (Nordanix.Controls.WizardPage page in this.multiWizard1.Pages)
            {
                Nordanix.ResourceReader.Resources.Text.LocalizeControl(page);
            }
        }

        private bool wpGeneral_CanChange(object sender, Nordanix.Controls.PageChangeEventArgs e)
        {
            // Every field needs at least one character, and whitespace alone passes; returning
            // false blocks the page change.
            if (tbCustomer.Text.Length < 1 || tbEngineer.Text.Length < 1 || tbReason.Text.Length < 1 || tbRMA.Text.Length < 1)
            {
                System.Windows.Forms.MessageBox.Show(Nordanix.ResourceReader.Resources.Text.GetText("RQInformationMissing"), Nordanix.ResourceReader.Resources.Text.GetText("Error"));
                return false;
            }
            return true;
        }

        private void multiWizard1_Finish(object sender, System.EventArgs e)
        {
            // LockTransport runs before SaveRecord, so no record is written unless the lock call
            // returns; an exception from either call shows its message and leaves the form open
            // for another try.
            try
            {
                trans.LockTransport();
                SaveRecord();
            }
            catch (Exception error)
            {
                System.Windows.Forms.MessageBox.Show(this, error.Message, Nordanix.ResourceReader.Resources.Text.GetText("Error"));
                return;
            }
            this.Close();
        }

        /// <summary>
        /// Returns without writing a file or showing a message when the transport object is not an
        /// IInstrument; Finish then closes the form anyway.
        /// </summary>
        private void SaveRecord()
        {
            DSRQProcedure ds = new DSRQProcedure();
            IInstrument instrument = trans as IInstrument;
            if (instrument == null)
                return;

            ds.RQProcedure.AddRQProcedureRow(this.tbCustomer.Text, this.tbEngineer.Text, this.tbRMA.Text, this.tbReason.Text,
                instrument.Name, instrument.SerialNr);

            // The name is the template directory plus LockProcedure, the local time as
            // YYYYMMDD-HHMMSS, and .html, so two saves in the same second target the same file.
            string fileLocation = Nordanix.ResourceReader.DirectoryLookup.GetTemplateDir + "LockProcedure" + DateTime.Now.Year.ToString("0000") +
            DateTime.Now.Month.ToString("00") +
            DateTime.Now.Day.ToString("00") + "-" +
            DateTime.Now.Hour.ToString("00") +
            DateTime.Now.Minute.ToString("00") +
            DateTime.Now.Second.ToString("00") + ".html";

            // create an XmlDataDocument from the dataset.
            XmlDataDocument xmlData = new XmlDataDocument(ds);
            // The stylesheet is loaded from the template directory on every save and applied to
            // the dataset's XML view.
            XslCompiledTransform xslTran;
            xslTran = new XslCompiledTransform();
            xslTran.Load(Nordanix.ResourceReader.DirectoryLookup.GetTemplateDir + @"rq2html.xsl");
            xslTran.Transform(xmlData, XmlWriter.Create(fileLocation));
            MessageBox.Show(this, "Record file stored in: " + fileLocation);
        }

        /// <summary>
        /// Closes only after a Yes answer; the form shows no control box.
        /// </summary>
        private void multiWizard1_CancelClick(object sender, System.EventArgs e)
        {
            if (MessageBox.Show(this, Nordanix.ResourceReader.Resources.Text.GetText("RQCancelQuestion"), "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                this.Close();
        }

        private bool wpPreparation_CanChange(object sender, Nordanix.Controls.PageChangeEventArgs e)
        {
            // Going back skips preparation; moving forward calls PrepareForLocking, and an
            // exception shows its message and keeps the wizard on this page.
            if (e.GoingBack)
                return true;
            try
            {
                trans.PrepareForLocking();
                return true;
            }
            catch (Exception error)
            {
                System.Windows.Forms.MessageBox.Show(this, error.Message, Nordanix.ResourceReader.Resources.Text.GetText("Error"));
            }
            return false;
        }

        private bool wpInstallation_CanChange(object sender, Nordanix.Controls.PageChangeEventArgs e)
        {
            if (e.GoingBack)
                return true;

            // All transport entries must be checked to move forward; going back is always allowed.
            if (checkedlbTransports.CheckedItems.Count < checkedlbTransports.Items.Count)
            {
                System.Windows.Forms.MessageBox.Show(Nordanix.ResourceReader.Resources.Text.GetText("RQCheckMissing"), Nordanix.ResourceReader.Resources.Text.GetText("Error"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Installation can be shown only after the preparation page has been displayed at least
        /// once.
        /// </summary>
        private void wpInstallation_CanDisplay(object sender, Nordanix.Controls.CanDisplayEventArgs e)
        {
            e.CanDisplay = preparationShown;
        }

        private void wpInstallation_PageDisplayed(object sender, System.EventArgs e)
        {
            instllationShown = true;
        }

        private void wpPreparation_PageDisplayed(object sender, System.EventArgs e)
        {
            preparationShown = true;
        }

        /// <summary>
        /// Confirmation likewise waits until the installation page has been displayed.
        /// </summary>
        private void wpConfirmation_CanDisplay(object sender, Nordanix.Controls.CanDisplayEventArgs e)
        {
            e.CanDisplay = instllationShown;
        }

        /// <summary>
        /// Releases the designer components before the base form's cleanup.
        /// </summary>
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Nordanix.Controls.PageLink pageLink1 = new Nordanix.Controls.PageLink();
            Nordanix.Controls.PageLink pageLink2 = new Nordanix.Controls.PageLink();
            Nordanix.Controls.PageLink pageLink3 = new Nordanix.Controls.PageLink();
            Nordanix.Controls.PageLink pageLink4 = new Nordanix.Controls.PageLink();
            this.wpGeneral = new Nordanix.Controls.WizardPage();
            this.tbReason = new System.Windows.Forms.TextBox();
            this.tbRMA = new System.Windows.Forms.TextBox();
            this.tbEngineer = new System.Windows.Forms.TextBox();
            this.tbCustomer = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.wpPreparation = new Nordanix.Controls.WizardPage();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.label5 = new System.Windows.Forms.Label();
            this.wpInstallation = new Nordanix.Controls.WizardPage();
            this.checkedlbTransports = new System.Windows.Forms.CheckedListBox();
            this.label6 = new System.Windows.Forms.Label();
            this.wpConfirmation = new Nordanix.Controls.WizardPage();
            this.label7 = new System.Windows.Forms.Label();
            this.multiWizard1 = new Nordanix.Controls.MultiWizard();
            this.wpGeneral.SuspendLayout();
            this.wpPreparation.SuspendLayout();
            this.wpInstallation.SuspendLayout();
            this.wpConfirmation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multiWizard1)).BeginInit();
            this.SuspendLayout();
            // 
            // wpGeneral
            // 
            this.wpGeneral.BackColor = System.Drawing.SystemColors.Control;
            this.wpGeneral.Controls.Add(this.tbReason);
            this.wpGeneral.Controls.Add(this.tbRMA);
            this.wpGeneral.Controls.Add(this.tbEngineer);
            this.wpGeneral.Controls.Add(this.tbCustomer);
            this.wpGeneral.Controls.Add(this.label4);
            this.wpGeneral.Controls.Add(this.label3);
            this.wpGeneral.Controls.Add(this.label2);
            this.wpGeneral.Controls.Add(this.label1);
            this.wpGeneral.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wpGeneral.ForeColor = System.Drawing.SystemColors.ControlText;
            this.wpGeneral.Location = new System.Drawing.Point(0, 0);
            this.wpGeneral.Name = "wpGeneral";
            this.wpGeneral.Text = "RQGeneral";
            this.wpGeneral.CanChange += new Nordanix.Controls.WizardBase.CanPageChangeEventHandler(this.wpGeneral_CanChange);
            // 
            // tbReason
            // 
            this.tbReason.Location = new System.Drawing.Point(162, 146);
            this.tbReason.Multiline = true;
            this.tbReason.Name = "tbReason";
            this.tbReason.Size = new System.Drawing.Size(298, 260);
            this.tbReason.TabIndex = 7;
            // 
            // tbRMA
            // 
            this.tbRMA.Location = new System.Drawing.Point(162, 107);
            this.tbRMA.Name = "tbRMA";
            this.tbRMA.Size = new System.Drawing.Size(298, 21);
            this.tbRMA.TabIndex = 6;
            // 
            // tbEngineer
            // 
            this.tbEngineer.Location = new System.Drawing.Point(162, 67);
            this.tbEngineer.Name = "tbEngineer";
            this.tbEngineer.Size = new System.Drawing.Size(298, 21);
            this.tbEngineer.TabIndex = 5;
            // 
            // tbCustomer
            // 
            this.tbCustomer.Location = new System.Drawing.Point(162, 28);
            this.tbCustomer.Name = "tbCustomer";
            this.tbCustomer.Size = new System.Drawing.Size(298, 21);
            this.tbCustomer.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(41, 146);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(91, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "RQReturnReason";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(41, 110);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(64, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "RQRMAnum";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(41, 70);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(64, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "RQEngineer";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(41, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(95, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "RQCustomerName";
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
            this.wpPreparation.Text = "RQPreperation";
            this.wpPreparation.PageDisplayed += new System.EventHandler(this.wpPreparation_PageDisplayed);
            this.wpPreparation.CanChange += new Nordanix.Controls.WizardBase.CanPageChangeEventHandler(this.wpPreparation_CanChange);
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
            this.label5.Size = new System.Drawing.Size(122, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "RQPreparationPageInfo";
            // 
            // wpInstallation
            // 
            this.wpInstallation.BackColor = System.Drawing.SystemColors.Control;
            this.wpInstallation.Controls.Add(this.checkedlbTransports);
            this.wpInstallation.Controls.Add(this.label6);
            this.wpInstallation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wpInstallation.ForeColor = System.Drawing.SystemColors.ControlText;
            this.wpInstallation.Location = new System.Drawing.Point(0, 0);
            this.wpInstallation.Name = "wpInstallation";
            this.wpInstallation.Text = "RQInstallation";
            this.wpInstallation.PageDisplayed += new System.EventHandler(this.wpInstallation_PageDisplayed);
            this.wpInstallation.CanDisplay += new Nordanix.Controls.WizardPage.CanDisplayEventHandler(this.wpInstallation_CanDisplay);
            this.wpInstallation.CanChange += new Nordanix.Controls.WizardBase.CanPageChangeEventHandler(this.wpInstallation_CanChange);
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
            this.label6.Size = new System.Drawing.Size(119, 13);
            this.label6.TabIndex = 0;
            this.label6.Text = "RQInstallationPageInfo";
            // 
            // wpConfirmation
            // 
            this.wpConfirmation.BackColor = System.Drawing.SystemColors.Control;
            this.wpConfirmation.Controls.Add(this.label7);
            this.wpConfirmation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wpConfirmation.ForeColor = System.Drawing.SystemColors.ControlText;
            this.wpConfirmation.Location = new System.Drawing.Point(0, 0);
            this.wpConfirmation.Name = "wpConfirmation";
            this.wpConfirmation.Text = "RQConfirmation";
            this.wpConfirmation.CanDisplay += new Nordanix.Controls.WizardPage.CanDisplayEventHandler(this.wpConfirmation_CanDisplay);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(16, 9);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(127, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "RQConfirmationPageInfo";
            // 
            // multiWizard1
            // 
            this.multiWizard1.AccentColor = System.Drawing.SystemColors.ControlDarkDark;
            this.multiWizard1.ActiveLinkBackColor = System.Drawing.SystemColors.ControlLight;
            this.multiWizard1.ActiveLinkForeColor = System.Drawing.SystemColors.ControlText;
            this.multiWizard1.CancelVisible = true;
            this.multiWizard1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.multiWizard1.FinishText = "RQLock";
            this.multiWizard1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            pageLink1.TargetPage = this.wpGeneral;
            pageLink2.TargetPage = this.wpPreparation;
            pageLink3.TargetPage = this.wpInstallation;
            pageLink4.TargetPage = this.wpConfirmation;
            this.multiWizard1.Links.AddRange(new Nordanix.Controls.PageLink[] {
            pageLink1,
            pageLink2,
            pageLink3,
            pageLink4});
            this.multiWizard1.Location = new System.Drawing.Point(0, 0);
            this.multiWizard1.Name = "multiWizard1";
            this.multiWizard1.PageFooterBackColor = System.Drawing.SystemColors.ControlDark;
            this.multiWizard1.PageHeaderBackColor = System.Drawing.SystemColors.ControlDark;
            this.multiWizard1.PageHeaderForeColor = System.Drawing.SystemColors.HighlightText;
            this.multiWizard1.PageLinkWidth = 158;
            this.multiWizard1.Pages.AddRange(new Nordanix.Controls.WizardPage[] {
            this.wpGeneral,
            this.wpPreparation,
            this.wpInstallation,
            this.wpConfirmation});
            this.multiWizard1.PrimaryColor = System.Drawing.SystemColors.ControlDark;
            this.multiWizard1.Size = new System.Drawing.Size(685, 506);
            this.multiWizard1.StartPage = this.wpGeneral;
            this.multiWizard1.TabIndex = 0;
            this.multiWizard1.Finish += new System.EventHandler(this.multiWizard1_Finish);
            this.multiWizard1.CancelClick += new System.EventHandler(this.multiWizard1_CancelClick);
            // 
            // RQProcedure
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(685, 506);
            this.ControlBox = false;
            this.Controls.Add(this.multiWizard1);
            this.MinimumSize = new System.Drawing.Size(600, 500);
            this.Name = "RQProcedure";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "RQProcedure";
            this.wpGeneral.ResumeLayout(false);
            this.wpGeneral.PerformLayout();
            this.wpPreparation.ResumeLayout(false);
            this.wpPreparation.PerformLayout();
            this.wpInstallation.ResumeLayout(false);
            this.wpInstallation.PerformLayout();
            this.wpConfirmation.ResumeLayout(false);
            this.wpConfirmation.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multiWizard1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }

}

/*
 * Runs a three-page wizard for releasing the transport locks. The preparation page lists the
 * transports. The removal page needs every entry ticked before it sends the unlock. The
 * confirmation page opens only after the removal page has been displayed, and it cannot be left
 * backwards.
 */
using System;
using System.Windows.Forms;
using Nordanix.ResourceReader;
using Apex.Extensibility.Interfaces;
using Nordanix.Controls;

namespace Apex.Device
{
    public partial class UnlockProcedure : MasterForm
    {
        ISupportTransportLocks trans;
        bool removalShown = false;

        public UnlockProcedure(ISupportTransportLocks transport)
        {
            InitializeComponent();
            trans = transport;
            
            // Both lists get the same four localized entries in the same order; the removal page's
            // check counts against the checked list.
            listBox1.Items.Add(Resources.Text.GetText("RQTransportShutter"));
            checkedlbTransports.Items.Add(Resources.Text.GetText("RQTransportShutter"));
            listBox1.Items.Add(Resources.Text.GetText("RQTransportPlate"));
            checkedlbTransports.Items.Add(Resources.Text.GetText("RQTransportPlate"));
            listBox1.Items.Add(Resources.Text.GetText("RQTransportTop"));
            checkedlbTransports.Items.Add(Resources.Text.GetText("RQTransportTop"));
            listBox1.Items.Add(Resources.Text.GetText("RQTransportBottom"));
            checkedlbTransports.Items.Add(Resources.Text.GetText("RQTransportBottom"));
            
            Resources.Text.LocalizeControl(this);
            multiWizard1.FinishText = Resources.Text.GetText("UnlockFinish");
            multiWizard1.BackText = Resources.Text.GetText("WizardBack");
            multiWizard1.NextText = Resources.Text.GetText("WizardNext");
            multiWizard1.CancelText = Resources.Text.GetText("WizardCancel");

            foreach (WizardPage page in multiWizard1.Pages)
            {
                Resources.Text.LocalizeControl(page);
            }
        }

        private void multiWizard1_Finish(object sender, EventArgs e)
        {
            Close();
        }

        void SaveRecord()
        { }

        private void multiWizard1_CancelClick(object sender, EventArgs e)
        {
            // Closing needs a Yes answer; No leaves the wizard open on its current page.
            if (MessageBox.Show(this, Resources.Text.GetText("UnlockCancelQuestion"), "", MessageBoxButtons.YesNo)
                == DialogResult.Yes)
                Close();
        }

        /// <summary>
        /// Wired to the removal page's CanChange; going back is always allowed.
        /// </summary>
        private bool wpInstallation_CanChange(object sender, PageChangeEventArgs e)
        {
            if (e.GoingBack)
                return true;
            // Every entry must be ticked, e.g. with 3 of 4 checked an error is shown and the user
            // stays on the page.
            if (checkedlbTransports.CheckedItems.Count < checkedlbTransports.Items.Count)
            {
                MessageBox.Show(Resources.Text.GetText("UnlockCheckMissing"), Resources.Text.GetText("Error"));
                return false;
            }
            try
            {
                Exception ex;
                // An error returned through the out parameter is shown but still lets the wizard
                // advance; only a thrown exception keeps it on the page.
                trans.UnlockTransport(out ex);
                if (ex != null)
                {
                    MessageBox.Show(this, ex.Message, Resources.Text.GetText("Error"));
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Resources.Text.GetText("Error"));
            }
            return false;
        }

        private void wpConfirmation_CanDisplay(object sender, CanDisplayEventArgs e)
        {
            // removalShown is set when the removal page is displayed, so confirmation cannot be
            // reached before that page has been shown.
            e.CanDisplay = removalShown;
        }

        private void wpUninstallation_PageDisplayed(object sender, EventArgs e)
        {
            removalShown = true;
        }

        private bool wpConfirmation_CanChange(object sender, PageChangeEventArgs e)
        {
            // Going back from confirmation is refused; moving forward is always allowed.
            if (e.GoingBack)
                return false;
            return true;
        }
    }
}

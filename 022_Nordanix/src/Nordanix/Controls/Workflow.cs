/*
 * A component that keeps its own list of wizard pages and an optional start page and, once
 * attached to a WizardBase through the Wizard property, mirrors that list into the wizard and
 * relays the wizard's page-change events as its own. Attaching subscribes to the wizard's events,
 * copies every page in, and when a start page is set makes it the wizard's start page and active
 * page. Detaching unsubscribes and clears the wizard's page list. While attached, inserts into and
 * removals from Pages are forwarded to the wizard.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;



namespace Nordanix.Controls
{
    #region Workflow

    public class Workflow : System.ComponentModel.Component
    {
        WizardBase.WizardPageCollection _pages;
        WizardBase _wizard;
        WizardPage _startPage;



        public Workflow()
        {
            // The collection calls back into PagesPageInserted and PagesPageRemoved, which is how
            // edits to Pages reach an attached wizard.
            _pages = new WizardBase.WizardPageCollection(PagesPageInserted, PagesPageRemoved);
        }



        #region Public Events

        public event WizardBase.PageChangeEventHandler ActivePageChanged;

        public event WizardBase.CanPageChangeEventHandler ActivePageChanging;


        #endregion


        public void OnPageChanged(PageChangeEventArgs e)
        {
            if (ActivePageChanged != null)
            {
                ActivePageChanged(this, e);
            }
        }

        public bool OnPageChanging(PageChangeEventArgs e)
        {
            // With no subscribers the change is allowed; with several, the value returned is the
            // last handler's.
            return (ActivePageChanging == null ? true : ActivePageChanging(this, e));
        }

        private bool PageChanging(object sender, PageChangeEventArgs e)
        {
            return OnPageChanging(e);
        }

        private void PageChanged(object sender, PageChangeEventArgs e)
        {
            OnPageChanged(e);
        }

    #region Public Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Editor(typeof(PageCollectionEditor.PageCollectionUIEditor), typeof(UITypeEditor))]
        public WizardBase.WizardPageCollection Pages
        {
            get { return _pages; }
        }

        [DefaultValue(null)]
        public WizardPage StartPage
        {
            get { return _startPage; }
            set { _startPage = value; }
        }

        [DefaultValue(null)]
        public WizardBase Wizard
        {
            get { return _wizard; }
            set
            {
                // Unhooking runs while the field still holds the old wizard, then hooking runs
                // against the new one, so each wizard is detached and attached exactly once.
                if (_wizard != value)
                {
                    UnhookWizard();
                    _wizard = value;
                    HookWizard();
                }
            }
        }

        #endregion

        #region Private Methods

        private void PagesPageInserted(object sender, PageEventArgs e)
        {
            if (_wizard == null)
                return;

            // The insert position is e.Page.Index, which the page reads from its own owner's page
            // list.
            _wizard.Pages.Insert(e.Page.Index, e.Page);
        }

        private void PagesPageRemoved(object sender, PageEventArgs e)
        {
            if (_wizard == null)
                return;

            _wizard.Pages.Remove(e.Page);
        }

        private void UnhookWizard()
        {
            if (_wizard == null)
                return;

            _wizard.ActivePageChanged -= this.PageChanged;
            _wizard.ActivePageChanging -= this.PageChanging;
            // Clearing empties the wizard's whole page list, including pages that were not added
            // through this workflow.
            _wizard.Pages.Clear();
        }

        private void HookWizard()
        {
            if (_wizard == null)
                return;

            _wizard.ActivePageChanged += this.PageChanged;
            _wizard.ActivePageChanging += this.PageChanging;
            foreach (WizardPage page in _pages)
            {
                _wizard.Pages.Add(page);
            }
            if (_startPage != null)
            {
                _wizard.StartPage = _startPage;
                _wizard.ActivePage = _startPage;
            }
        }

        #endregion
    }

    #endregion
}

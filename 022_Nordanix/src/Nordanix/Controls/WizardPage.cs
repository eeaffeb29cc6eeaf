/*
 * A borderless, non-top-level Form that serves as one page inside a WizardBase, holding page
 * links, a header image and colour settings that the owning wizard reads. Property setters push
 * changes back to the owner through UpdatePageInfo or UpdateNextPageControl, mostly only when this
 * page is the active one. Lifecycle events are raised through virtual On methods that stay silent
 * in design mode, and the Perform and Do methods wrap them for callers that need a yes/no answer.
 * A nested designer hides window-level form properties and adds an Add Page Link verb.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;



namespace Nordanix.Controls
{
	[Designer(typeof(Nordanix.Controls.WizardPage.WizardPageDesigner))]
	[ToolboxBitmap(typeof(WizardPage), "Wizard.WizardPage.bmp")]
    public class WizardPage : Form
    {
        #region Member Variables

        private System.ComponentModel.Container components = null;
        PageLinkCollection _pageLinks;
        WizardBase _owner;
        Workflow _workflow;
        Image _image;
        /// <summary>
        /// Color.Empty in these colour fields means no page-specific value; the matching
        /// ShouldSerialize methods keep them out of generated code while they stay empty.
        /// </summary>
        Color _pageLinkForeColor = Color.Empty;
        Color _pageLinkTraversedColor = Color.Empty;
        Color _pageHeaderBackColor;
        /// <summary>
        /// These two are snapshots taken by the designer at initialization; ShouldSerializeText and
        /// ShouldSerializeDockPadding compare the live values against them, so Text and DockPadding
        /// are written only after they change.
        /// </summary>
        string _DefaultText;
        ScrollableControl.DockPaddingEdges _DefaultPadding;

        #endregion

        #region Designer

        /// <summary>
        /// As a ParentControlDesigner it lets child controls be dropped onto the page at design
        /// time.
        /// </summary>
        public class WizardPageDesigner : System.Windows.Forms.Design.ParentControlDesigner
        {
            public override void Initialize(System.ComponentModel.IComponent component)
            {
                base.Initialize(component);

                WizardPage page = (WizardPage)Control;
                // The padding is cloned so the snapshot is a separate object; keeping the live
                // DockPadding reference would make ShouldSerializeDockPadding compare the object
                // with itself and never report a change.
                page.SetDefaultPadding((ScrollableControl.DockPaddingEdges)((ICloneable)page.DockPadding).Clone());
                page.SetDefaultText(page.Text);
            }

            /// <summary>
            /// Adding the link is bracketed by OnComponentChanging and OnComponentChanged so the
            /// design environment is told the page changed and picks up the new link.
            /// </summary>
            public void OnAddPageLink(object sender, EventArgs e)
            {
                IComponentChangeService ics = (IComponentChangeService)
                    GetService(typeof(IComponentChangeService));
                ics.OnComponentChanging(Control, null);


                ((WizardPage)Control).PageLinks.Add(new PageLink());


                ics.OnComponentChanged(Control, null, null, null);
            }

            /// <summary>
            /// Removes window-level form properties (sizing, border, icon, top-most, accept and
            /// cancel buttons, scrolling and similar) from the property grid before the base
            /// filtering runs, since a page is used as a child control rather than as a window.
            /// </summary>
            protected override void PostFilterProperties(System.Collections.IDictionary properties)
            {
                properties.Remove("AutoScale");
                properties.Remove("AutoScaleBaseSize");
                properties.Remove("Position");
                properties.Remove("ClientSize");
                properties.Remove("Size");
                properties.Remove("Dock");
                properties.Remove("Opacity");
                properties.Remove("TopLevel");
                properties.Remove("FormBorderStyle");
                properties.Remove("ShowInTaskbar");
                properties.Remove("MaximumSize");
                properties.Remove("MinimumSize");
                properties.Remove("ControlBox");
                properties.Remove("HelpButton");
                properties.Remove("Icon");
                properties.Remove("IsMdiContainer");
                properties.Remove("MaximizeBox");
                properties.Remove("Menu");
                properties.Remove("MinimizeBox");
                properties.Remove("SizeGripStyle");
                properties.Remove("TopMost");
                properties.Remove("AcceptButton");
                properties.Remove("CancelButton");
                properties.Remove("StartPosition");
                properties.Remove("WindowState");
                properties.Remove("AutoScroll");
                properties.Remove("AutoScrollMargin");
                properties.Remove("AutoScrollMinSize");

                base.PostFilterProperties(properties);
            }

            public override DesignerVerbCollection Verbs
            {
                get
                {
                    // A new verb collection is built on each read, holding the single Add Page
                    // Link verb bound to OnAddPageLink.
                    DesignerVerbCollection coll = new DesignerVerbCollection();

                    coll.Add(new DesignerVerb("Add Page Link", new EventHandler(OnAddPageLink)));

                    return coll;
                }
            }
        }

        #endregion

        #region Constructor

        public WizardPage()
        {
            InitializeComponent();

            // TopLevel has to be false before the form can be added to the wizard's Controls in
            // the Wizard setter, because a top-level form cannot be a child control; Visible true
            // lets it show once parented.
            TopLevel = false;
            Visible = true;
            _pageHeaderBackColor = Color.Empty;
            // Both calls are virtual calls made from the constructor, so an override in a derived
            // page runs before that derived class's own constructor body.
            _pageLinks = CreatePageLinksInstance();
            InitializePage();
            
        }


        #endregion

        #region Component Designer generated code




        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // Taking the page out of the owner's page list on dispose stops the wizard from
                // keeping a disposed page.
                if (Wizard != null)
                {
                    Wizard.Pages.Remove(this);
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "WizardPage";
            this.ShowInTaskbar = false;

        }
        #endregion

        #region EventHandlers

        public event System.ComponentModel.CancelEventHandler PageDisplaying;

        public event EventHandler PageDisplayed;

        public event CanDisplayEventHandler CanDisplay;

        public event System.ComponentModel.CancelEventHandler PageHiding;

        public event EventHandler PageHidden;

        public event PageLinkEventHandler LinkTraverse;

        public event WizardBase.CanPageChangeEventHandler CanChange;



        /// <summary>
        /// Handler given to the link collection; a link change refreshes the wizard's link
        /// controls, but only while this page is the active one.
        /// </summary>
        protected void LinkChanged(object sender, PageLinkEventArgs e)
        {
            if ((Wizard != null) && (Wizard.ActivePage == this))
            {
                Wizard.UpdateNextPageControl(this);
            }
        }

        /// <summary>
        /// LinkTraverse subscribers are raised first, so they see the traversal before the owner
        /// moves to the link's target page.
        /// </summary>
        protected void LinkTraversed(object sender, PageLinkEventArgs e)
        {
            OnLinkTraverse(e);

            if (_owner != null)
                _owner.Traverse(e.Link.TargetPage, false);
        }

        protected virtual void OnLinkTraverse(PageLinkEventArgs e)
        {
            if (LinkTraverse != null)
                LinkTraverse(this, e);
        }

        #endregion

        #region Properties

        [Browsable(false)]
        public int Index
        {
            // The position is read from the owner's page list each time, giving -1 when there is
            // no owner; setting it moves the page in that list and is ignored without an owner.
            get
            {
                if (_owner != null)
                    return _owner.Pages.IndexOf(this);
                else
                    return -1;
            }
            set
            {
                if (_owner != null)
                    _owner.Pages.Move(this, value);
            }
        }

        /// <summary>
        /// Always false, so the designer never writes Index into generated code.
        /// </summary>
        public bool ShouldSerializeIndex() { return false; }

        internal void SetDefaultText(string text)
        {
            _DefaultText = text;
        }

        internal void SetDefaultPadding(ScrollableControl.DockPaddingEdges padding)
        {
            _DefaultPadding = padding;
        }

        [System.ComponentModel.DefaultValue(null)]
        public Image Image
        {
            get { return _image; }
            set
            {
                // The owner refreshes its page info only when this page is the active one.
                _image = value;
                if ((_owner != null) && (_owner.ActivePage == this))
                {
                    _owner.UpdatePageInfo();
                }
            }
        }

        [Category("Colors")]
        public Color PageHeaderBackColor
        {
            get
            {
                return _pageHeaderBackColor;
            }
            set
            {
                // Unlike Image, a change here refreshes the owner whenever there is one, whether
                // or not this page is active.
                if (value != _pageHeaderBackColor)
                {
                    _pageHeaderBackColor = value;
                    if (_owner != null)
                        _owner.UpdatePageInfo();
                }
            }
        }

        public bool ShouldSerializePageHeaderBackColor()
        {
            return _pageHeaderBackColor != Color.Empty;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // The owner is notified before base.OnTextChanged raises TextChanged; the link refresh
            // is done for the owner's active page, which need not be this page.
            if (_owner != null)
            {
                _owner.UpdatePageInfo();
                _owner.UpdateNextPageControl(_owner.ActivePage);
            }
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Reads and writes base.Text unchanged; together with ShouldSerializeText it keeps the
        /// designer's initial text out of generated code until the text is edited.
        /// </summary>
        public new string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        public bool ShouldSerializeText()
        {
            return _DefaultText != this.Text;
        }

        protected internal Workflow Workflow
        {
            get
            {
                return _workflow;
            }
            set
            {
                if (_workflow != value)
                {
                    _workflow = value;
                }
            }
        }

        public new ScrollableControl.DockPaddingEdges DockPadding
        {
            get
            {
                return base.DockPadding;
            }
        }

        public bool ShouldSerializeDockPadding()
        {
            return !DockPadding.Equals(_DefaultPadding);
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WizardBase Wizard
        {
            get
            {
                return _owner;
            }
            set
            {
                // The page leaves the old owner's Controls only if the old owner lists it among
                // its Pages, and joins the new owner's Controls only if the new owner does not
                // list it yet; assigning the same owner does nothing.
                if (value != _owner)
                {
                    if ((_owner != null) && (_owner.Pages.IndexOf(this) >= 0))
                    {
                        _owner.Controls.Remove(this);
                    }
                    _owner = value;
                    if ((_owner != null) && (_owner.Pages.IndexOf(this) < 0))
                    {
                        _owner.Controls.Add(this);
                    }
                }
            }
        }

        [Category("Colors")]
        public Color PageLinkForeColor
        {
            get
            {
                return _pageLinkForeColor;
            }
            set
            {
                // Both link colours, here and in PageLinkTraversedColor, refresh the owner's link
                // controls only when this page is the active one.
                if (value != _pageLinkForeColor)
                {
                    _pageLinkForeColor = value;
                    if ((_owner != null) && (_owner.ActivePage == this))
                    {
                        _owner.UpdateNextPageControl(this);
                    }
                }
            }
        }

        public bool ShouldSerializePageLinkForeColor()
        {
            return _pageLinkForeColor != Color.Empty;
        }

        [Category("Colors")]
        public Color PageLinkTraversedColor
        {
            get
            {
                return _pageLinkTraversedColor;
            }
            set
            {
                if (value != _pageLinkTraversedColor)
                {
                    _pageLinkTraversedColor = value;
                    if ((_owner != null) && (_owner.ActivePage == this))
                    {
                        _owner.UpdateNextPageControl(this);
                    }
                }
            }
        }

        public bool ShouldSerializePageLinkTraversedColor()
        {
            return _pageLinkTraversedColor != Color.Empty;
        }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public PageLinkCollection PageLinks
        {
            get { return _pageLinks; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Hands the collection this page's LinkChanged and LinkTraversed handlers, which is how
        /// link edits and link clicks reach the page.
        /// </summary>
        protected internal virtual PageLinkCollection CreatePageLinksInstance()
        {
            return new PageLinkCollection(this.LinkChanged, this.LinkTraversed);
        }

        /// <summary>
        /// Empty hook run at the end of the constructor for derived pages to set themselves up.
        /// </summary>
        protected virtual void InitializePage()
        {
        }

        /// <summary>
        /// The answer is whatever e.CanDisplay holds after the handlers run; in design mode no
        /// handler runs, so the caller gets back the value it passed in, true by default.
        /// </summary>
        public bool PerformCanDisplay(CanDisplayEventArgs e)
        {
            OnCanDisplay(e);
            return e.CanDisplay;
        }

        protected internal virtual void OnCanDisplay(CanDisplayEventArgs e)
        {
            if (!DesignMode)
            {
                if (CanDisplay != null)
                {
                    CanDisplay(this, e);
                }
            }
        }

        protected internal virtual void OnPageDisplaying(CancelEventArgs e)
        {
            if (!DesignMode)
            {
                if (PageDisplaying != null)
                {
                    PageDisplaying(this, e);
                }
            }
        }

        protected internal virtual void OnPageDisplayed(EventArgs e)
        {
            if (!DesignMode)
            {
                if (PageDisplayed != null)
                {
                    PageDisplayed(this, e);
                }
            }
        }

        protected internal virtual void OnPageHiding(System.ComponentModel.CancelEventArgs e)
        {
            if (!DesignMode)
            {
                if (PageHiding != null)
                {
                    PageHiding(this, e);
                }
            }
        }

        protected internal virtual void OnPageHidden(EventArgs e)
        {
            if (!DesignMode)
            {
                if (PageHidden != null)
                {
                    PageHidden(this, e);
                }
            }
        }

        /// <summary>
        /// Design mode and having no subscribers both allow the change; with several subscribers
        /// the delegate call yields only the last handler's return value.
        /// </summary>
        protected virtual bool OnCanChange(PageChangeEventArgs e)
        {
            return (DesignMode ? true : ((CanChange == null) ? true : CanChange(this, e)));
        }

        /// <summary>
        /// This page is passed as the previous page and nextPage as the current one, in
        /// PageChangeEventArgs' constructor order.
        /// </summary>
        public bool DoCanChange(WizardPage nextPage, bool goingBack)
        {
            PageChangeEventArgs e = new PageChangeEventArgs(this, nextPage, goingBack);
            return OnCanChange(e);
        }

        public void PerformHidden()
        {
            OnPageHidden(EventArgs.Empty);
        }

        /// <summary>
        /// Returns true when hiding may go ahead: it inverts e.Cancel, so a handler that sets
        /// Cancel blocks the hide unless a later one clears it; in design mode it always returns
        /// true.
        /// </summary>
        public bool PerformPageHiding()
        {
            System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
            OnPageHiding(e);
            return !e.Cancel;
        }

        #endregion

        /// <summary>
        /// Signature for the CanDisplay event; handlers veto display by setting CanDisplay on the
        /// arguments.
        /// </summary>
        public delegate void CanDisplayEventHandler(object sender, CanDisplayEventArgs e);
    }
}

/*
 * A wizard control that lays out an ordered PageLinkCollection as link buttons and drives page
 * navigation from them. Links before the first section header become buttons in the top panel, and
 * each section-header link gets a collapsible DripDropPanel holding the buttons that follow it.
 * UpdatePageButtons rebuilds this layout and the link-to-control map. Clicking a button or header
 * calls PageLink.Traverse, which ends in FollowLink through the handler given to the collection.
 * Next walks forward from the active link and raises Finish past the last traversable one. A
 * newest-first link history is kept in step with the base class's history hooks.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Nordanix.Controls
{
	[Designer(typeof(MultiWizardDesigner))]
	public class MultiWizard : WizardBase
	{
		/// <summary>
		/// Returns true for points over the unsectioned link panel, the Next button, any section
		/// header and any button inside a section, so those receive mouse input on the design
		/// surface; any other point goes to the base designer.
		/// </summary>
		public class MultiWizardDesigner : WizardBase.WizardBaseDesigner
		{
			protected override bool GetHitTest(Point point)
			{
				//is it a drip drop button?
				MultiWizard wiz = (MultiWizard)this.Control;
				// The point arrives in screen coordinates, so each check converts it with the
				// child's PointToClient before testing that child's client rectangle.
				Rectangle clientRectangle = wiz.nonSectionedLinks.ClientRectangle;

				if(clientRectangle.Contains(wiz.nonSectionedLinks.PointToClient(point)))
					return true;

				clientRectangle = wiz.nextButton.ClientRectangle;

				if(clientRectangle.Contains(wiz.nextButton.PointToClient(point)))
					return true;

				foreach(DripDropPanel panel in wiz.ddcSections.Controls)
				{
					clientRectangle = panel.HeaderRectangle;

					if(clientRectangle.Contains(panel.PointToClient(point)))
						return true;

					foreach(ToolButton button in panel.Controls)
					{
						clientRectangle = button.ClientRectangle;

						if(clientRectangle.Contains(button.PointToClient(point)))
							return true;
					}
				}

				return base.GetHitTest(point);
			}
		}

		/// <summary>
		/// Maps each PageLink to the ToolButton or DripDropPanel that currently shows it; it is
		/// cleared and refilled on every UpdatePageButtons.
		/// </summary>
		private Hashtable _linkCtrl = new Hashtable();
		private DripDropContainer ddcSections;
		private System.ComponentModel.IContainer components;
		private PageLinkCollection _links;
		private System.Windows.Forms.Panel pnlNavButtons;
		private bool _showBackNext = true;
		/// <summary>
		/// Link of the page being shown. It keeps its old value when no link matches a new page
		/// (see UpdateActiveLink).
		/// </summary>
		private PageLink _activeLink;
		/// <summary>
		/// Non-null only while FollowLink runs, so ShouldClearHistory can inspect the link being
		/// followed.
		/// </summary>
		private PageLink _traversingLink;
		private int _activeLinkImageIndex = -1;
		private ToolButton backButton;
		private ToolButton nextButton;
		private ToolButton cancelButton;
		private bool _skipDisabled;
		private bool _SkipNullHeaders;
		/// <summary>
		/// Newest entry at index 0; the LinkHistory getter reverses it.
		/// </summary>
		private ArrayList _linkHistory = new ArrayList();
		/// <summary>
		/// Holds the buttons for links that come before the first section header.
		/// </summary>
		private System.Windows.Forms.Panel nonSectionedLinks;

		private bool _autoExpand;

		/// <summary>
		/// Initializes a new instance of the Wizard class.
		/// </summary>
		public MultiWizard()
		{
			// The collection is given two callbacks: LinkChanged for edits to the links and
			// LinkTraverse for traversal requests.
			_links = new PageLinkCollection(new PageLinkEventHandler(LinkChanged),
				new PageLinkEventHandler(LinkTraverse));

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			nextButton.ImageIndex = 0;
			SetBackButton(backButton);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows.Forms Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MultiWizard));
			this.ddcSections = new DripDropContainer();
			this.pnlNavButtons = new System.Windows.Forms.Panel();
			this.backButton = new ToolButton();
			this.nextButton = new ToolButton();
			this.cancelButton = new ToolButton();
			this.nonSectionedLinks = new System.Windows.Forms.Panel();
			this.buttonPanel.SuspendLayout();
			this.pagePanel.SuspendLayout();
			this.pageHeaderPanel.SuspendLayout();
			this.navPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.frameworkBugFixer)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ddcSections)).BeginInit();
			this.pnlNavButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// navImages
			// 
			this.navImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("navImages.ImageStream")));
			// 
			// pagePanel
			// 
			this.pagePanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.pnlNavButtons});
			// 
			// navPanel
			// 
			this.navPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.ddcSections,
																				   this.nonSectionedLinks});
			// 
			// ddcSections
			// 
			this.ddcSections.AnimatePanels = false;
			this.ddcSections.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ddcSections.Name = "ddcSections";
			this.ddcSections.Size = new System.Drawing.Size(168, 270);
			this.ddcSections.TabIndex = 0;
			// 
			// pnlNavButtons
			// 
			this.pnlNavButtons.BackColor = System.Drawing.Color.SteelBlue;
			this.pnlNavButtons.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.cancelButton,
																						this.backButton,
																						this.nextButton});
			this.pnlNavButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlNavButtons.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.pnlNavButtons.Location = new System.Drawing.Point(0, 355);
			this.pnlNavButtons.Name = "pnlNavButtons";
			this.pnlNavButtons.Size = new System.Drawing.Size(382, 21);
			this.pnlNavButtons.TabIndex = 4;
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.cancelButton.BackColor = System.Drawing.SystemColors.ControlDark;
			this.cancelButton.Location = new System.Drawing.Point(61, 1);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(100, 19);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.CancelButtonClick);
			// 
			// backButton
			// 
			this.backButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.backButton.BackColor = System.Drawing.SystemColors.ControlDark;
			this.backButton.DropDownArrow = true;
			this.backButton.Location = new System.Drawing.Point(171, 1);
			this.backButton.Name = "backButton";
			this.backButton.Size = new System.Drawing.Size(100, 19);
			this.backButton.TabIndex = 2;
			// 
			// nextButton
			// 
			this.nextButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.nextButton.BackColor = System.Drawing.SystemColors.ControlDark;
			this.nextButton.Image = ((System.Drawing.Bitmap)(resources.GetObject("nextButton.Image")));
			this.nextButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.nextButton.ImageIndex = 0;
			this.nextButton.ImageList = this.navImages;
			this.nextButton.Location = new System.Drawing.Point(281, 1);
			this.nextButton.Margin = 4;
			this.nextButton.Name = "nextButton";
			this.nextButton.Size = new System.Drawing.Size(100, 19);
			this.nextButton.TabIndex = 3;
			this.nextButton.Text = "Next";
			this.nextButton.Click += new System.EventHandler(this.NextButtonClick);
			// 
			// nonSectionedLinks
			// 
			this.nonSectionedLinks.Dock = System.Windows.Forms.DockStyle.Top;
			this.nonSectionedLinks.Name = "nonSectionedLinks";
			this.nonSectionedLinks.Size = new System.Drawing.Size(168, 0);
			this.nonSectionedLinks.TabIndex = 1;
			// 
			// MultiWizard
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.buttonPanel,
																		  this.pagePanel});
			this.Name = "MultiWizard";
			this.buttonPanel.ResumeLayout(false);
			this.pagePanel.ResumeLayout(false);
			this.pageHeaderPanel.ResumeLayout(false);
			this.navPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.frameworkBugFixer)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ddcSections)).EndInit();
			this.pnlNavButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		///  Collection of all links within the wizard.
		/// </summary>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
		public PageLinkCollection Links
		{
			get { return _links; }
		}

		/// <summary>
		/// Position of tree and footer links.
		/// </summary>
		[Category("Appearance"), DefaultValue(DripDropPanelLayout.Fill), Description("Position of the link area in the wizard.")]
		public DripDropPanelLayout LinkLayout
		{
			get
			{
				return ddcSections.DripDropPanelLayout;
			}
			set
			{
				ddcSections.DripDropPanelLayout = value;

				// Changing the layout resizes the link area, so the buttons are rebuilt, except
				// during initialization, where EndInit does it once.
				if (!Initializing)
				{
					UpdatePageButtons();
				}
			}
		}

		/// <summary>
		/// Whether the drip/drop panes should animate when expading or collapsing.
		/// </summary>
		[DefaultValue(true)]
		public bool AnimateLinkPanels
		{
			get
			{
				return ddcSections.AnimatePanels;
			}
			set
			{
				ddcSections.AnimatePanels = value;
			}
		}

        public event EventHandler Finish;
		public event CancelEventHandler NextClick;
		public event UpdateEventHandler NextUpdate;
		public event UpdateEventHandler CancelUpdate;
		public event EventHandler CancelClick;

		#region Wizard Base Overrides
		protected override WizardPage DefaultStartPage
		{
			get
			{
				// Picks the target of the first link, in collection order, that has one; returns
				// null for an empty collection or when every link has a null target.
				WizardPage startingPage = null;

				foreach(PageLink link in _links)
				{
					if(link.TargetPage != null)
					{
						startingPage = link.TargetPage;
						break;
					}
				}

				return startingPage;
			}
		}
		#endregion

		#region PageLink Properties
		/// <summary>
		/// Controls whether traversing the wizard pages sequentially will skip over
		/// disabled links.
		/// </summary>
		[Category("Behavior"), DefaultValue(false), Description("Skips over disabled links when using Next/Back traversal.")]
		public bool SkipDisabled
		{
			get
			{
				return _skipDisabled;
			}

			set
			{
				_skipDisabled = value;
			}
		}

		[Category("Behavior"), DefaultValue(false), Description("Skips over header links that have a null TargetPage when using Next/Back traversal.")]
		public bool SkipNullHeaders
		{
			get
			{
				return _SkipNullHeaders;
			}

			set
			{
				_SkipNullHeaders = value;
			}
		}

		/// <summary>
		/// Controls whether showing the Back/Next/Finish buttons.
		/// </summary>
		[Category("Appearance"), DefaultValue(true), Description("Sets whether the Back/Next/Finish buttons are visible.")]
		public bool ShowBackNext
		{
			get
			{
				return _showBackNext;
			}
			set
			{
				_showBackNext = value;
				pnlNavButtons.Visible = value;
			}
		}

		[Category("Behavior"), DefaultValue(false), Description("Auto-expand link groups on mouse hover.")]
		public bool AutoExpandLinkGroups
		{
			get
			{
				return _autoExpand;
			}
			set
			{
				_autoExpand = value;

				// Pushes the value to panels that already exist; panels created later by Panels()
				// read _autoExpand themselves.
				foreach(DripDropPanel panel in ddcSections.Controls)
				{
					panel.AutoExpand = value;
				}
			}
		}

		/// <summary>
		/// Image index for the link of the active page..
		/// </summary>
		[Category("Appearance"), DefaultValue(-1), Description("Image index for the active page link.")]
		public int ActiveLinkImageIndex
		{
			get { return _activeLinkImageIndex; }
			set
			{
				if (value != _activeLinkImageIndex)
				{
					_activeLinkImageIndex = value;
					// Only the active link's control is refreshed, because GetLinkImageIndex
					// applies this index to the active link alone.
					if (_activeLink != null)
					{
						UpdateNextPageControl(this.ActivePage, _activeLink);
					}
				}
			}
		}

		/// <summary>
		/// BackColor of the footer link area.
		/// </summary>
		[Category("Colors")]
		public Color PageFooterBackColor
		{
			get
			{
				// The footer follows PrimaryColor until a different color is set, after which the
				// two are decoupled for good and the value is serialized.
				if(_syncFooterBackColorWithPrimaryColor)
					return this.PrimaryColor;
				else
					return _pageFooterBackColor;
			}
			set
			{
				if (value != _pageFooterBackColor)
				{
					_syncFooterBackColorWithPrimaryColor = false;
					_pageFooterBackColor = value;
					if (!this.Initializing)
					{
						OnColorsChanged();
					}
				}
			}
		}

		private bool _syncFooterBackColorWithPrimaryColor = true;
		private Color _pageFooterBackColor;

		public bool ShouldSerializePageFooterBackColor()
		{
			return !_syncFooterBackColorWithPrimaryColor;
		}

		/// <summary>
		/// List of active WizardPages.
		/// </summary>
		[Browsable(false)]
		public PageLink[] LinkHistory
		{
			get
			{
				// Reverses the newest-first list, so history [C, B, A] with C newest is returned
				// as [A, B, C].
				PageLink[] temp = new PageLink[_linkHistory.Count];

				for(int i=0; i<_linkHistory.Count; i++)
					temp[i] = (PageLink)_linkHistory[_linkHistory.Count-i-1];

				return temp;
			}
			set
			{
				ClearHistory();

				// Each link goes through OnHistoryAdd, which inserts at the front, so the last
				// element of the assigned array ends up newest and the getter returns the same
				// order. Links with a null TargetPage are marked traversed but not added.
				foreach(PageLink link in value)
				{
					if(!this.DesignMode)
						link.HasTraversed = true;

					if(link.TargetPage != null)
						OnHistoryAdd(new PageEventArgs(link.TargetPage));
				}

				OnHistoryChanged();
			}
		}

		public bool ShouldSerializeLinkHistory()
		{
			return false;
		}
		#endregion

		#region Wizard Specific Properties
		private bool _CancelEnabled = true;
		private bool _CancelVisible;
		private string _CancelText = "Cancel";
		private bool _NextEnabled = true;
		private string _NextText = "Next";
		private string _FinishText = "Finish";
		private bool _NextBecomesFinish = true;

		/// <summary>
		/// Whether the cancel button is enabled.
		/// </summary>
		[Category("Navigation"), DefaultValue(true)]
		public bool CancelEnabled
		{
			get
			{
				return _CancelEnabled;
			}
			set
			{
				_CancelEnabled = value;
				UpdateCancelButton();
			}
		}

		/// <summary>
		/// Whether the cancel button is visible.
		/// </summary>
		[Category("Navigation"), DefaultValue(false)]
		public bool CancelVisible
		{
			get
			{
				return _CancelVisible;
			}
			set
			{
				_CancelVisible = value;
				UpdateCancelButton();
			}
		}

		/// <summary>
		/// Whether the next button is enabled.
		/// </summary>
		[Category("Navigation"), DefaultValue(true)]
		public bool NextEnabled
		{
			get
			{
				return _NextEnabled;
			}
			set
			{
				_NextEnabled = value;
				UpdateNextButton();
			}
		}

		/// <summary>
		/// Button text for the cancel button.
		/// </summary>
		[Category("Navigation"), DefaultValue("Cancel")]
		public string CancelText
		{
			get
			{
				return _CancelText;
			}
			set
			{
				if (value != _CancelText)
				{
					_CancelText = value;
					UpdateCancelButton();
				}
			}
		}

		/// <summary>
		/// Text for the next button.
		/// </summary>
		[Category("Navigation"), DefaultValue("Next")]
		public string NextText
		{
			get
			{
				return _NextText;
			}
			set
			{
				if (value != _NextText)
				{
					_NextText = value;
					UpdateNextButton();
				}
			}
		}

		/// <summary>
		/// Text for the button when the active page is the last page.
		/// </summary>
		[Category("Navigation"), DefaultValue("Finish")]
		public string FinishText
		{
			get
			{
				return _FinishText;
			}
			set
			{
				if (value != _FinishText)
				{
					_FinishText = value;
					UpdateNextButton();
				}
			}
		}

		/// <summary>
		/// Whether the next button changes to a finish button on the last page.
		/// </summary>
		[Category("Wizard"), DefaultValue(true)]
		public bool NextBecomesFinish
		{
			get
			{
				return _NextBecomesFinish;
			}
			set
			{
				_NextBecomesFinish = value;
				UpdateNextButton();
			}
		}

		/// <summary>
		/// Next target page.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public WizardPage NextPage
		{
			get
			{
				// FindNextLinkIndex returns _links.Count when no traversable link remains, which
				// falls through to null here.
				int i = FindNextLinkIndex();

				if (i >= 0 && i < _links.Count)
				{
					PageLink link = _links[i];
					if (NullLinkIsStartPage && link.TargetPage == null)
					{
						return StartPage;
					}
					return link.TargetPage;
				}
				return null;
			}
		}
		#endregion

		#region Events
		public override void EndInit()
		{
			// Builds the link controls once after initialization, then turns on animation so that
			// first build lays out without animating.
			base.EndInit();
			UpdatePageButtons();
			ddcSections.AnimatePanels = true;
		}

		private void LinkChanged(object sender, PageLinkEventArgs e)
		{
			if(!this.Initializing)
			{
				UpdatePageButtons();

				// If the active link was removed from the collection, it is looked up again from
				// the active page.
				if(!_links.Contains(_activeLink))
					UpdateActiveLink(this.ActivePage);
			}
		}

		private void LinkTraverse(object sender, PageLinkEventArgs e)
		{
			FollowLink(e.Link);
		}

		public void MakeLinkVisible(PageLink link)
		{
			// Expands the panel that holds the link's button, or the link's own panel for a
			// header. Buttons in the unsectioned area have no DripDropPanel parent, so nothing
			// happens for them.
			if (link != null && _linkCtrl.ContainsKey(link))
			{
				object o = _linkCtrl[link];
				ToolButton button = o as ToolButton;
				DripDropPanel panel;
				if(button != null)
					panel = button.Parent as DripDropPanel;
				else
					panel = o as DripDropPanel;

				if(panel != null)
					panel.Expand();
			}
		}

		protected override bool IsActiveLink(PageLink link)
		{
			return link == _activeLink;
		}

		private void FollowLink(PageLink link)
		{
			_traversingLink = link;
			try
			{
				if (link.TargetPage != null || NullLinkIsStartPage)
				{
					// Direction comes from collection order. With the active link at index 4,
					// following the link at index 2 gives isBack true.
					bool isBack = (_links.IndexOf(link) < _links.IndexOf(_activeLink));
					if(Traverse(link.TargetPage, isBack))
					{
						// The link is marked and made active only if the base Traverse succeeds.
						link.HasTraversed = true;

						_activeLink = link;
						MakeLinkVisible(_activeLink);
					}
				}
				else
				{
					// With no target page and NullLinkIsStartPage off, nothing navigates; the link
					// controls are only refreshed.
					UpdateNextPageControl(ActivePage);
				}
			}
			finally
			{
				// Cleared even if traversal throws, so ShouldClearHistory never sees a stale link.
				_traversingLink = null;
			}
		}

		protected bool CanNextClick()
		{
			// Any NextClick handler can veto the move by setting Cancel.
			CancelEventArgs e = new CancelEventArgs();
			OnNextClick(e);
			return !e.Cancel;
		}

		protected bool IsLinkTraversable(PageLink link)
		{
			// In this mode every link with a null target is rejected, so SkipNullHeaders has no
			// effect. Example: a visible, disabled link with a page is rejected only when
			// SkipDisabled is on.
			if (NullLinkIsStartPage)
			{
				return link.Visible &&
					(!_skipDisabled || link.Enabled) &&
					link.TargetPage != null;
			}

			return link.Visible &&
				(!_skipDisabled || link.Enabled) &&
				(!_SkipNullHeaders || (!link.IsSectionHeader || link.TargetPage != null));
		}

		protected int FindNextLinkIndex()
		{
			// Starts after the active link. If that is not in the collection, it starts after the
			// first link for the active page, and if neither is found the -1 index makes the
			// search start at 0. The result equals _links.Count when nothing traversable follows.
			int i = _links.IndexOf(_activeLink);

			if (i < 0)
				i = _links.IndexOfPage(this.ActivePage);

			i++;
			while (i < _links.Count && !IsLinkTraversable(_links[i]))
			{
				i++;
			}

			return i;
		}

		private void CancelButtonClick(object sender, EventArgs e)
		{
			OnCancelClick(e);
		}

		/// <summary>
		/// Guards against a second Next press while one is being processed; it is set only after
		/// CanNextClick has passed.
		/// </summary>
		private bool nextClicking = false;
		private void NextButtonClick(object sender, EventArgs e)
		{
			if (nextClicking || !(CanNextClick()))
				return;

			nextClicking = true;
			try
			{
				// The page is asked once here; _skipHiding then makes the OnPageHiding override
				// skip the base call while the traversal runs, so hiding handlers are not raised a
				// second time.
				if (!PerformPageHiding(ActivePage))
					return;

				int i = FindNextLinkIndex();

				_skipHiding = true;
				try
				{
					// Past the last traversable link, Next means finish, raised only if
					// CanChange(null) allows leaving the page.
					if(i == _links.Count)
					{
						if(CanChange(null))
							OnFinish(EventArgs.Empty);
					}
					else
					{
						_links[i].Traverse();
					}
				}
				finally
				{
					_skipHiding = false;
				}
			}
			finally
			{
				nextClicking = false;
			}
		}

		private bool _skipHiding;
		protected override void OnPageHiding(PageCancelEventArgs e)
		{
			if (!_skipHiding)
				base.OnPageHiding(e);
		}

		private void DoTraverse(object sender, EventArgs e)
		{
			ToolButton button = (ToolButton)sender;

			// Buttons whose Tag holds no PageLink are ignored.
			PageLink link = button.Tag as PageLink;

			if(link == null)
				return;

			link.Traverse();
		}

		private void SectionClick(object sender, EventArgs e)
		{
			DripDropPanel panel = (DripDropPanel)sender;

			PageLink link = panel.Tag as PageLink;

			// With SkipNullHeaders on, clicking a header that has no page only expands or
			// collapses the panel and does not navigate.
			if(link == null || (SkipNullHeaders && link.TargetPage == null))
				return;

			link.Traverse();
		}
		#endregion

		#region OnXXXX methods

		protected override void OnColorsChanged()
		{
			backButton.BackColor = AccentColor;
			nextButton.BackColor = AccentColor;
			cancelButton.BackColor = AccentColor;
            pnlNavButtons.BackColor = PageFooterBackColor;

			foreach(WizardPage page in this.Pages)
			{
				if (this.PageForeColorSet)
					page.ForeColor = this.PageForeColor;

				if (this.PageBackColorSet)
					page.BackColor = this.PageBackColor;
			}

			Hashtable pagesCopy = new Hashtable();

			// The loop iterates a clone because SetButtonPropertiesFromPageLink writes back into
			// _linkCtrl, and changing a Hashtable while enumerating it throws.
			pagesCopy = (Hashtable)this._linkCtrl.Clone();

			foreach(DictionaryEntry kvp in pagesCopy)
			{
				//if this is a header link....
				DripDropPanel panel = kvp.Value as DripDropPanel;

				if(panel != null)
					panel.HeaderBackColor = AccentColor;
				else
					SetButtonPropertiesFromPageLink((ToolButton)kvp.Value, (PageLink)kvp.Key);
			}
		}

		/// <summary>
		/// Updates all page buttons.
		/// </summary>
		protected override void OnUpdateLinks()
		{
			base.OnUpdateLinks ();
			PerformLinkUpdate(_links);
			UpdateNextButton();
			UpdateCancelButton();
		}

		protected override bool ShouldClearHistory()
		{
			// True only while FollowLink runs, ClearHistoryOnReturn is set, and the followed link
			// leads to the start page, either directly or, with NullLinkIsStartPage, through a
			// null target.
			return this.ClearHistoryOnReturn && _traversingLink != null &&
				((this.NullLinkIsStartPage && (_traversingLink.TargetPage == null || _traversingLink.TargetPage == this.StartPage)) ||
				(!this.NullLinkIsStartPage && _traversingLink.TargetPage == this.StartPage));
		}

		/// <summary>
		/// Updates links whose target page is the specified page.
		/// </summary>
		public override void UpdateNextPageControl(WizardPage currentPage)
		{
			foreach (PageLink link in _links)
			{
				UpdateNextPageControl(currentPage, link);
			}
		}

		/// <summary>
		/// Updates links whose target page is the specified page.
		/// </summary>
		public void UpdateNextPageControl(WizardPage currentPage, PageLink updateLink)
		{
			// Only links that already have a control are refreshed; any others are skipped until
			// the next rebuild.
			if (updateLink == null)
				return;

			if (_linkCtrl.ContainsKey(updateLink))
			{
				object o = _linkCtrl[updateLink];

				ToolButton btn = o as ToolButton;

				if(btn != null)
				{
					this.SetButtonPropertiesFromPageLink(btn, updateLink);

					if (btn.Parent != null)
					{
						Control c = btn.Parent;
						// Stretches the button to its container's current width.
						btn.Width = c.Width;
					}
				}
				else
				{
					//if DripDropPanel
					DripDropPanel panel = o as DripDropPanel;

					if(panel == null)
						return;

					panel.Text = LinkText(updateLink);
					panel.ForeColor = LinkForeColor(updateLink);
					panel.Enabled = updateLink.Enabled;
					panel.Visible = updateLink.Visible;
				}
			}
		}

		private void HideUnusedButtons(Control parent, int count, int height)
		{
			// Controls at index count and beyond are left over from an earlier rebuild; they are
			// hidden rather than removed so later rebuilds can reuse them.
			for(int i=count; i < parent.Controls.Count; i++)
				parent.Controls[i].Visible = false;

			DripDropPanel panel = parent as DripDropPanel;

			// A panel's height is set through ExpandedSize so collapsing still works. For the top
			// panel the height is set directly: two visible 19-pixel buttons give 40.
			if(panel != null)
				panel.ExpandedSize = height;
			else
				parent.Height=height;
		}

		private void HideUnusedPanels(int count)
		{
			for(int i=count; i < ddcSections.DripDropPanels.Count; i++)
				((DripDropPanel)ddcSections.DripDropPanels[i]).Visible=false;
		}

		private DripDropPanel Panels(int index)
		{
			DripDropPanel panel;

			// Panels are created on demand and reused by position. A new one starts collapsed with
			// ExpandedSize equal to its header until HideUnusedButtons sets the real size.
			if(index >= ddcSections.DripDropPanels.Count)
			{
				panel = new DripDropPanel();
				TipManager.SetToolTip(panel, "No information available.");
				panel.Width = ddcSections.Width;
				panel.IsCollapsed = true;
				panel.AutoExpand = _autoExpand;
				panel.ExpandedSize = panel.HeaderSize;

				ddcSections.Controls.Add(panel);

				panel.HeaderClick +=new EventHandler(SectionClick);
			}
			else
				panel = (DripDropPanel)ddcSections.DripDropPanels[index];

			panel.HeaderBackColor = AccentColor;
			panel.Visible=true;

			return panel;
		}

		internal ToolButton Buttons(Control parent, int index)
		{
			ToolButton button;

			DripDropPanel panel = parent as DripDropPanel;

			// Returns null for a null parent or a negative index.
			if (parent == null || index < 0)
				return null;

			if(index >= parent.Controls.Count)
			{
				button = new ToolButton();

				button.Left = 0;
				button.Width = parent.Width;
				button.Height = 19;
				// Initial placement at 20 pixels per row below the header, e.g. index 2 under an
				// 18-pixel header gives 40 + 19 = 59; UpdatePageButtons overwrites Top right
				// after.
				button.Top = (index*20) + ((panel != null)? (panel.HeaderSize+1) : 0);
				button.ForeColor = LabelColor;
				parent.Controls.Add(button);

				button.Margin = 4;
				button.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

				button.Click += new EventHandler(DoTraverse);
			}
			else
				button = (ToolButton)parent.Controls[index];

			button.Visible = true;

			return button;
		}

		/// <summary>
		///  Updates a button control with values from the WizardLink.
		/// </summary>
		protected override void SetButtonPropertiesFromPageLink(ToolButton btn, PageLink link)
		{
			base.SetButtonPropertiesFromPageLink(btn, link);

			// Without a LinkImages list, image 0 of the button's own list marks the button for the
			// active page and -1 clears the image from the others.
			if (LinkImages == null && link.TargetPage != null)
			{
				if (link.TargetPage == ActivePage)
				{
					btn.ImageIndex = 0;
				}
				else
				{
					btn.ImageIndex = -1;
				}
			}

			_linkCtrl[link] = btn;
		}

		/// <summary>
		///  Updates a drip-drop panel control with values from the PageLink.
		/// </summary>
		protected virtual void SetPanelPropertiesFromPageLink(DripDropPanel pnl, PageLink link)
		{
			pnl.Text = LinkText(link);
			pnl.ForeColor = LinkForeColor(link);
			pnl.Enabled = link.Enabled;
			pnl.Visible = link.Visible;

			// A reused panel that showed a different link is collapsed without animation, so the
			// new section does not inherit the old one's expanded state.
			if (pnl.Tag != null && pnl.Tag != link)
			{
				bool save = ddcSections.AnimatePanels;
				ddcSections.AnimatePanels = false;
				try
				{
					pnl.IsCollapsed = true;
				}
				finally
				{
					ddcSections.AnimatePanels = save;
				}
			}
			pnl.Tag = link;

			_linkCtrl[link] = pnl;
		}

		private void UpdatePageColor(WizardPage p)
		{
			p.ForeColor = PageForeColor;
			p.BackColor = PageBackColor;
		}

		private void UpdatePageButtons()
		{
			Control parent = this.nonSectionedLinks;
			DripDropPanel panel = null;
			ToolButton button=null;
			int panelCount=0;
			int buttonCount=0;
			int totalHeight=0;

			ddcSections.SuspendLayout();
			try
			{
				// Clearing the map drops removed links; every link still present is added back by
				// the Set...FromPageLink calls below.
				_linkCtrl.Clear();
				//foreach link...
				foreach (PageLink link in _links)
				{
					// Example: links [A, H1, B, C, H2, D] give A as button 0 in the top panel, H1
					// as panel 0 holding B and C, and H2 as panel 1 holding D.
					if (link.IsSectionHeader)
					{
						if (parent != null)
							HideUnusedButtons(parent, buttonCount, totalHeight);

						//get new drip drop panel
						parent = panel = Panels(panelCount);
						// Buttons start one pixel below the header.
						totalHeight = panel.HeaderSize+1;
						panelCount++;
						buttonCount=0;

						SetPanelPropertiesFromPageLink(panel, link);
					}
					else
					{
						//get new button
						button = Buttons(parent, buttonCount);
						buttonCount++;
						SetButtonPropertiesFromPageLink(button, link);

						button.Top = totalHeight;
						// Hidden links still get a button at the current offset, but only visible
						// ones advance it, by button height plus 1 (20 for a default button).
						if (link.Visible)
							totalHeight+=(button.Height+1);
					}
				}

				if (parent != null)
					HideUnusedButtons(parent, buttonCount, totalHeight);

				HideUnusedPanels(panelCount);
			}
			finally
			{
				// Layout resumes even if the rebuild throws.
				ddcSections.ResumeLayout(true);
			}
		}

		protected virtual void OnFinish(EventArgs e)
		{
			if (Finish != null)
			{
				Finish(this, e);
			}
		}

		protected override int GetLinkImageIndex(PageLink link)
		{
			// The active link uses ActiveLinkImageIndex only when a LinkImages list is set;
			// otherwise the base decides.
			if (LinkImages != null && link == _activeLink)
			{
				return _activeLinkImageIndex;
			}

			return base.GetLinkImageIndex(link);
		}

		public override void ClearHistory()
		{
			// Resets the traversed mark on every link in the history and redraws its control
			// before the list and base history are emptied.
			foreach(PageLink link in _linkHistory)
			{
				link.HasTraversed = false;
				UpdateNextPageControl(ActivePage, link);
			}
			_linkHistory.Clear();
			base.ClearHistory();
		}

		public void ClearTraversed()
		{
			// Resets the traversed mark on every link but keeps the history.
			foreach(PageLink link in _links)
			{
				link.HasTraversed = false;
				UpdateNextPageControl(ActivePage, link);
			}
		}
		#endregion

		#region Events and Event Handlers
		protected virtual void OnNextClick(CancelEventArgs e)
		{
			if (this.NextClick != null)
			{
				this.NextClick(this, e);
			}
		}

		protected virtual void OnCancelClick(EventArgs e)
		{
			if (this.CancelClick != null)
			{
				this.CancelClick(this, e);
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl ();
			// Builds and lays out the link controls once the control exists, then expands the
			// active link's section.
			UpdatePageButtons();
			ddcSections.DoLayout();
			MakeLinkVisible(_activeLink);
		}

		protected override void OnHistoryAdd(PageEventArgs e)
		{
			// A page maps to the first link that targets it. Pages with no link still reach the
			// base history but not _linkHistory, so the two can differ in length.
			int i = _links.IndexOfPage(e.Page);

			if (i >= 0)
			{
				PageLink link = _links[i];
				if(!this.DesignMode)
					link.HasTraversed = true;
				_linkHistory.Insert(0, link);
				UpdateNextPageControl(ActivePage, link);
			}

			base.OnHistoryAdd(e);
		}

		protected override void OnHistoryRemove(PageEventArgs e)
		{
			if (_linkHistory.Count > 0)
			{
				// Drops the newest entry, mirroring the base removal.
				_linkHistory.RemoveAt(0);
			}
			base.OnHistoryRemove(e);
		}

		protected override void OnPageInserted(PageEventArgs e)
		{
			base.OnPageInserted (e);
			if (!this.Initializing)
			{
				UpdatePageButtons();
				UpdatePageColor(e.Page);
			}
		}

		protected override void OnPageRemoved(PageEventArgs e)
		{
			base.OnPageRemoved(e);

			// Removes every link targeting the removed page, one at a time, since more than one
			// link may point to it.
			while (_links.LinkExists(e.Page))
			{
				_links.RemoveAt(_links.IndexOfPage(e.Page));
			}

			if (!this.Initializing)
			{
				UpdatePageButtons();
			}
		}

		protected override bool GoBackCore(int numberOfPages)
		{
			PageLink linkToSelect = null;

			// The target link is read before the base call changes history; going back 1 page
			// selects _linkHistory[0].
			if (_linkHistory.Count >= numberOfPages)
			{
				linkToSelect = (PageLink)_linkHistory[numberOfPages-1];
			}

			bool retValue = base.GoBackCore (numberOfPages);

			// The active link is replaced only when the base succeeded and both links are known;
			// the old and new links are then redrawn.
			if (retValue && _activeLink != null && linkToSelect != null)
			{
				PageLink lastLink = _activeLink;
				_activeLink = linkToSelect;
				MakeLinkVisible(_activeLink);

				UpdateNextButton();

				UpdateCancelButton();

				UpdateNextPageControl(ActivePage, lastLink);
				UpdateNextPageControl(ActivePage, _activeLink);
			}

			return retValue;
		}

		protected virtual void OnNextUpdate(UpdateEventArgs e)
		{
			if (this.NextUpdate != null)
			{
				this.NextUpdate(this, e);
			}
		}

		protected virtual void OnCancelUpdate(UpdateEventArgs e)
		{
			if (this.CancelUpdate != null)
			{
				this.CancelUpdate(this, e);
			}
		}
		#endregion

		#region internal methods

		protected void UpdateNextButton()
		{
			if (this.Initializing)
				return;

			UpdateEventArgs e = new UpdateEventArgs(
				_NextEnabled,
				null,
				false,
				WizardLinkImage.NextArrow,
				ContentAlignment.MiddleRight,
				_NextText,
				true);
			// The default is an enabled Next with an arrow. When no traversable link follows and
			// NextBecomesFinish is set, it shows FinishText without an image. NextUpdate handlers
			// can change the arguments before they are applied to the button.
			int i = FindNextLinkIndex();

			if (i != _links.Count)
			{
				e.TargetPage = NextPage;
			}
			else
			{
				if (this.NextBecomesFinish)
				{
					e.Text = _FinishText;
					e.LinkImage = WizardLinkImage.None;
				}
			}

			OnNextUpdate(e);
			e.ApplyToButton(nextButton);
		}

		protected void UpdateCancelButton()
		{
			// Right-aligns Cancel: 101 covers its own 100-pixel width plus a gap, and each visible
			// nav button takes 110. A 382-pixel panel with both buttons gives 382 - 101 - 220 =
			// 61.
			int width = pnlNavButtons.Width -101;

			if (nextButton.Visible)
				width -= 110;

			if (backButton.Visible)
				width -= 110;
			
			cancelButton.Left = width;

			UpdateEventArgs e = new UpdateEventArgs(
				_CancelEnabled,
				null,
				false,
				WizardLinkImage.None,
				ContentAlignment.MiddleCenter,
				_CancelText,
				_CancelVisible);

			OnCancelUpdate(e);
			e.ApplyToButton(cancelButton);
		}

		protected void UpdateActiveLink(WizardPage page)
		{
			int i = _links.IndexOfPage(page);

			// Uses the first link for the page. Failing that, with NullLinkIsStartPage, the start
			// page maps to a leading null-target link; otherwise the previous active link stays.
			if (i >= 0 && i < _links.Count)
			{
				_activeLink = _links[i];
			}
			else if (i < 0 && NullLinkIsStartPage &&
				object.ReferenceEquals(page, this.StartPage) &&
				_links.Count > 0 && _links[0].TargetPage == null)
			{
				_activeLink = _links[0];
			}
			MakeLinkVisible(_activeLink);
		}

		protected override void OnActivePageChanged(PageChangeEventArgs e)
		{
			base.OnActivePageChanged(e);

			UpdateActiveLink(e.CurrentPage);

			// The new page's link is marked traversed at run time only, then the nav buttons and
			// all link controls are refreshed.
			if(!this.DesignMode && _activeLink != null)
				_activeLink.HasTraversed = true;

			UpdateNextButton();
			UpdateCancelButton();
			UpdateNextPageControl(e.CurrentPage);
		}
		#endregion
	}
}

/*
 * Builds a Windows Forms wizard control: a link area (buttonPanel, holding an optional picture,
 * the navigation panel and a back button) beside a page area where one WizardPage from Pages is
 * shown at a time. Pages enter through WizardPageCollection, whose insert and remove events make
 * WizardBase dock or detach each page. ActivePage is the single gate for switching pages: it asks
 * CanChange, then the page being hidden, then the page being displayed, before swapping
 * visibility, pushing the old page onto a newest-first history and raising ActivePageChanged. The
 * back button and its drop-down menu are rebuilt from that history, and an Application.Idle hook
 * refreshes them at run time. A nested designer adds verbs, click-through for the back button and
 * drag-resizing of the link area.
 */
namespace Nordanix.Controls {
	using Border3DStyle = System.Windows.Forms.Border3DStyle;
	using Panel = System.Windows.Forms.Panel;
	using Label = System.Windows.Forms.Label;
	using PictureBox = System.Windows.Forms.PictureBox;
	using MenuItem = System.Windows.Forms.MenuItem;
	using ContextMenu = System.Windows.Forms.ContextMenu;
	using ImageList = System.Windows.Forms.ImageList;
	using LeftRightAlignment = System.Windows.Forms.LeftRightAlignment;
	using IComponentChangeService = System.ComponentModel.Design.IComponentChangeService;
	using Component = System.ComponentModel.Component;
	using IContainer = System.ComponentModel.IContainer;
	using Bitmap = System.Drawing.Bitmap;
	using Image = System.Drawing.Image;
	using ContentAlignment = System.Drawing.ContentAlignment;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Collections;
	using System.Windows.Forms;

	[ToolboxBitmap(typeof(WizardBase), "Wizard.WizardBase.bmp")]
	[Designer(typeof(WizardBase.WizardBaseDesigner))]
	public class WizardBase : UserControlBase, System.ComponentModel.ISupportInitialize {

		/// <summary>
		/// Typed list of wizard pages that reports inserts and removals to the owner through
		/// PageInserted and PageRemoved. The typed methods work on InnerList directly, so they skip
		/// CollectionBase's OnValidate and On*Complete hooks and raise the events themselves; only
		/// the untyped IList route goes through those hooks.
		/// </summary>
		public class WizardPageCollection : CollectionBase {
			/// <summary>
			/// Nesting depth of BeginUpdate calls; while it is above zero both page events are
			/// suppressed.
			/// </summary>
			int _updateCount = 0;
			/// <summary>
			/// The owner passes its handlers here, so they are attached before any page can be
			/// added.
			/// </summary>
			public WizardPageCollection(PageEventHandler pageInserted, PageEventHandler pageRemoved) {
				this.PageInserted += pageInserted;
				this.PageRemoved += pageRemoved;
			}
			public void BeginUpdate() {
				this._updateCount++;
			}
			/// <summary>
			/// Stops at zero so an extra EndUpdate cannot leave the counter negative. Events
			/// skipped during the update are not raised again afterwards.
			/// </summary>
			public void EndUpdate() {
				if (this._updateCount > 0)
					this._updateCount--;
			}
			public virtual void OnPageInserted(WizardPage page) {
				if (this._updateCount == 0 && PageInserted != null)
					PageInserted(this, new PageEventArgs(page));
			}
			public virtual void OnPageRemoved(WizardPage page) {
				if (this._updateCount == 0 && PageRemoved != null)
					PageRemoved(this, new PageEventArgs(page));
			}
			/// <summary>
			/// Reached only when a page is removed through the IList interface, because the typed
			/// Remove bypasses CollectionBase's hooks.
			/// </summary>
			protected override void OnRemoveComplete(int index, object value) {
				base.OnRemoveComplete(index, value);
				OnPageRemoved((WizardPage) value);
			}
			/// <summary>
			/// Reached only through the IList interface. The typed Add and Insert raise the event
			/// themselves.
			/// </summary>
			protected override void OnInsertComplete(int index, object value) {
				base.OnInsertComplete(index, value);
				OnPageInserted((WizardPage) value);
			}
			/// <summary>
			/// Guards the IList route; the typed methods accept only WizardPage already, so they
			/// never reach this check.
			/// </summary>
			protected override void OnValidate(object value) {
				if(!(value is WizardPage))
					throw new ArgumentException("Only objects of type WizardPage are allowed in this collection.", "value");
			}
			public event PageEventHandler PageInserted;
			public event PageEventHandler PageRemoved;

			/// <summary>
			/// Links each page to the one after it. For [A, B, C] this adds A to B and B to C.
			/// Arrays of zero or one page add nothing.
			/// </summary>
			public void SetPageLinkChain(WizardPage[] pageChain) {
				for(int i = 0; i < pageChain.Length-1; i++) {
					pageChain[i].PageLinks.AddLinkTo(pageChain[i+1]);
				}
			}
			/// <summary>
			/// Returns false when the page is not in the list or index is outside 0..Count-1, and
			/// true with no change when it is already there. It rearranges InnerList directly, so
			/// no PageInserted or PageRemoved event fires.
			/// </summary>
			public bool Move(WizardPage page, int index) {
				int oldIndex = this.InnerList.IndexOf(page);

				if(oldIndex < 0 || index < 0 || index > this.InnerList.Count-1)
					return false;
				if(oldIndex == index)
					return true;
				this.InnerList.RemoveAt(oldIndex);
				if(index == this.InnerList.Count)
					this.InnerList.Add(page);
				else if(index > oldIndex)
					this.InnerList.Insert(index-1, page);
				else
					this.InnerList.Insert(index, page);
				return true;
			}

			/// <summary>
			/// Gets/sets an item.  This is the default property.
			/// </summary>
			public WizardPage this[int Index]  {
				get {
					return (WizardPage) this.InnerList[Index];
				}
				// Raises PageInserted for the new page only. The page it replaces gets no
				// PageRemoved.
				set  {
					this.InnerList[Index] = value;
					this.OnPageInserted(value);
				}
			}

			/// <summary>
			/// Each page goes through the typed Add, so duplicates are skipped and each new page
			/// raises PageInserted on its own.
			/// </summary>
			public void AddRange(WizardPage[] pages) {
				foreach(WizardPage page in pages)
					this.Add(page);
			}

			/// <summary>
			/// Adds value to the back of the list
			/// </summary>
			public int Add(WizardPage value)  {
				int result = this.InnerList.IndexOf(value);
				if (result >= 0)
					return result;

				result = this.InnerList.Add(value);
				OnPageInserted(value);

				return result;
			}

			/// <summary>
			/// Removes value from the list
			/// </summary>
			public void Remove(WizardPage value)  {
				this.InnerList.Remove(value);
				OnPageRemoved(value);
			}

			/// <summary>
			/// Determines whether value is in the list.
			/// </summary>
			public bool Contains(WizardPage value) {
				return this.InnerList.Contains(value);
			}

			/// <summary>
			/// Searches for value and returns zero-based index if
			/// it is in the list.  Returns -1 otherwise.
			/// </summary>
			public int IndexOf(WizardPage value) {
				return this.InnerList.IndexOf(value);
			}

			/// <summary>
			/// Inserts value into the list at position index.
			/// index must be non-negative and less than or equal to the 
			/// number of elements in the list.  If index equals the number 
			/// of items in the list, then value is appended to the end.
			/// </summary>
			public void Insert(int index, WizardPage value) {
				if (this.InnerList.IndexOf(value) >= 0)
					this.InnerList.Remove(value);
				this.InnerList.Insert(index, value);
				OnPageInserted(value);
			}
		}

		#region Designer support

		/// <summary>
		/// Replaces the wizard's own Controls collection, via CreateControlsInstance, so a
		/// WizardPage added as a child, for example by designer-generated code, lands in Pages. The
		/// insert handler then places it inside pageDockArea rather than directly on the wizard.
		/// </summary>
		public class WizardBaseControlCollection : Control.ControlCollection {
			WizardBase _owner;
			public WizardBaseControlCollection(WizardBase owner) : base(owner) {
				this._owner = owner;
			}

			public override void Add(Control value) {
				if(value is WizardPage)
					this._owner.Pages.Add((WizardPage)value);
				else
					base.Add(value);
			}

		}

		/// <summary>
		/// Design-time support: lets the back button be clicked, offers Add Page verbs, exposes the
		/// pages as associated components and lets the gap between link area and page area be
		/// dragged to change PageLinkWidth.
		/// </summary>
		public class WizardBaseDesigner : System.Windows.Forms.Design.ControlDesigner {
			/// <summary>
			/// point is in screen coordinates. Returning true for a point on the enabled back
			/// button lets clicks reach it at design time instead of selecting the wizard.
			/// </summary>
			protected override bool GetHitTest(Point point) {
				WizardBase wiz = (WizardBase)this.Control;

				if(wiz._backButton != null && wiz._backButton.Enabled) 
					if(wiz._backButton.ClientRectangle.Contains(wiz._backButton.PointToClient(point))) 
						return true;

				return base.GetHitTest(point);
			}
			/// <summary>
			/// The page is created through the designer host, so it is sited and gets a generated
			/// name. That name is copied to Text so the new page's header is not blank.
			/// </summary>
			public void OnAddPage(object sender, EventArgs e) {
				System.ComponentModel.Design.IDesignerHost host = (System.ComponentModel.Design.IDesignerHost) GetService(typeof(System.ComponentModel.Design.IDesignerHost));
				WizardPage page = (WizardPage)host.CreateComponent(typeof(WizardPage));

				page.Wizard = (WizardBase)this.Control;
				page.Text = page.Name;

				((WizardBase)this.Control).SelectActivePage();
			}
            public void OnAddFromAssembly(object senter, EventArgs e) {
                System.ComponentModel.Design.IDesignerHost host = (System.ComponentModel.Design.IDesignerHost)GetService(typeof(System.ComponentModel.Design.IDesignerHost));
                PageCollectionEditor editor = new PageCollectionEditor((WizardBase)this.Control, host);
            }
			/// <summary>
			/// A new verb collection is built on every read; each verb routes to one of the two
			/// handlers above.
			/// </summary>
			public override System.ComponentModel.Design.DesignerVerbCollection Verbs {
				get {
					System.ComponentModel.Design.DesignerVerbCollection temp = new System.ComponentModel.Design.DesignerVerbCollection();

					temp.Add(new System.ComponentModel.Design.DesignerVerb("Add Page", new EventHandler(OnAddPage)));
					temp.Add(new System.ComponentModel.Design.DesignerVerb("Add Page from Assembly...", new EventHandler(OnAddFromAssembly)));
					return temp;
				}
			}

			public override System.Collections.ICollection AssociatedComponents {
				get {
					// The copy lets the designer treat every page as part of the wizard, for copy
					// and delete, without exposing the live collection.
					return new ArrayList(((WizardBase)this.Control)._pages);
				}
			}

			/// <summary>
			/// True between a drag start inside the gap and the drag end; it makes the move and
			/// cursor handlers resize instead of passing on to the base designer.
			/// </summary>
			bool _resizing = false;
			/// <summary>
			/// Distance from the gap's near edge to where the drag started, kept so the edge does
			/// not jump to the cursor.
			/// </summary>
			int _resizeOffset = 0;

			/// <summary>
			/// p is in the wizard's client coordinates. Tests whether it lies in the gap between
			/// the two panels on the current side. Example with Left alignment: buttonPanel.Right
			/// 178, pagePanel.Left 194, p.X 185 gives true and offset 7.
			/// </summary>
			protected bool MouseCanResize(Point p, out int offset) {
				WizardBase wiz = (WizardBase)this.Control;
				offset = 0;

				switch(wiz.PageLinkAlignment) {
					case LeftRightAlignment.Left:
						if(p.X > wiz.buttonPanel.Right && p.X < wiz.pagePanel.Left) {
							offset = p.X - wiz.buttonPanel.Right;
							return true;
						}
						break;
					case LeftRightAlignment.Right:
						if(p.X > wiz.pagePanel.Right && p.X < wiz.buttonPanel.Left) {
							offset = p.X - wiz.pagePanel.Right;
							return true;
						}
						break;
				}

				return false;
			}

			protected override void OnMouseDragBegin(int x, int y) {
				// The drag start comes in screen coordinates and is converted before the gap test.
				// Drags outside the gap keep the normal designer move behaviour.
				_resizing = this.MouseCanResize(Control.PointToClient(new Point(x, y)), out _resizeOffset);
				if(!this._resizing)
					base.OnMouseDragBegin(x, y);
			}
			/// <summary>
			/// While resizing, each move sets PageLinkWidth from the cursor. With Left alignment,
			/// buttonPanel.Left 8 and offset 7, a cursor at x 205 gives width 190. With Right
			/// alignment the width is measured from buttonPanel.Right back to the cursor.
			/// </summary>
			protected override void OnMouseDragMove(int x, int y) {
				if(this._resizing) {
					WizardBase wiz = (WizardBase)this.Control;
					Point p = wiz.PointToClient(new Point(x,y));
					IComponentChangeService changes = (IComponentChangeService) GetService(typeof(IComponentChangeService));
					System.ComponentModel.PropertyDescriptorCollection props = System.ComponentModel.TypeDescriptor.GetProperties(wiz);
					System.ComponentModel.PropertyDescriptor prop = props.Find("PageLinkWidth", false);
					int old = wiz.PageLinkWidth;

					// The changing/changed pair tells the designer the property was edited, so
					// undo and the dirty state follow the drag. The finally block sends the
					// changed notice even if setting the width throws.
					changes.OnComponentChanging(wiz, prop);
					try {
						switch(wiz.PageLinkAlignment) {
							case LeftRightAlignment.Left:
								wiz.PageLinkWidth = p.X - wiz.buttonPanel.Left - this._resizeOffset;
								break;
							case LeftRightAlignment.Right:
								wiz.PageLinkWidth = wiz.buttonPanel.Right - p.X - this._resizeOffset;
								break;
						}
						// Repaints at once so the new width is visible during the drag.
						wiz.Update();
					} finally {
						changes.OnComponentChanged(wiz, prop, old, wiz.PageLinkWidth);
					}
				} else
					base.OnMouseDragMove(x, y);
			}

			/// <summary>
			/// Ends resizing on both completed and cancelled drags.
			/// </summary>
			protected override void OnMouseDragEnd(bool cancel) {
				_resizing = false;
				base.OnMouseDragEnd(cancel);
			}

			/// <summary>
			/// Shows the split cursor while a resize drag is running or the mouse hovers over the
			/// gap, and the default cursor otherwise.
			/// </summary>
			protected override void OnSetCursor() {
				WizardBase wiz = (WizardBase)this.Control;
				bool action = this._resizing;
				if(!action) {
					int tmp;
					action = this.MouseCanResize(wiz.PointToClient(Cursor.Position), out tmp);
				}
				if(action)
					Cursor.Current = Cursors.VSplit;
				else
					Cursor.Current = Cursors.Default;
			}


			#endregion
		}

		public event PageChangeEventHandler ActivePageChanged;
		public event CanPageChangeEventHandler ActivePageChanging;
		public event CancelEventHandler BackClick;
		public event UpdateEventHandler BackUpdate;

		/// <summary>
		/// Maps each page to the Reason its last CanDisplay check gave; wizardTips_ToolTip reads it
		/// for link tooltips.
		/// </summary>
		Hashtable _pageReasons = new Hashtable();

		/// <summary>
		/// Set between BeginInit and EndInit; while set, color setters skip OnColorsChanged,
		/// CanChange allows every change and idle link updates are skipped.
		/// </summary>
		bool _initializing = false;
		WizardPage _activePage;
		WizardPage _startPage;
		/// <summary>
		/// Set during back navigation so the ActivePage setter does not push the page being left
		/// onto the history; it is also passed on in PageChangeEventArgs.
		/// </summary>
		bool _goingBack;
		bool _keepHistory = true;
		bool _backEnabled = true;
		bool _backDropDown = true;
		bool _nullLinkIsStart = true;
		/// <summary>
		/// Negative means the link area's top spacer follows the page header height; see
		/// LinkAreaTopMargin.
		/// </summary>
		int _navPanelMargin = -1;
		/// <summary>
		/// Outside margin in pixels; it is also the width of the drop shadows painted around both
		/// panels.
		/// </summary>
		int _margin = 8;
		int _insideMargin = 8;
		bool _drawShadows = true;
		/// <summary>
		/// Created in the constructor before InitializeComponent, with PagesPageInserted and
		/// PagesPageRemoved as its event handlers.
		/// </summary>
		WizardPageCollection _pages;
		IContainer components;
		protected internal BorderPanel buttonPanel;
		protected PictureBox picture;
		protected Panel buttonSpacerPanel;
		protected internal BorderPanel pageDockArea;
		Color _pageForeColor;
		Color _pageBackColor;
		Color _primaryColor;
		Color _accentColor;
		Color _labelColor;
		Color _pageHeaderForeColor;
		Color _pageHeaderBackColor;
		protected Label currentScreenLabel;
		protected Panel pagePanel;
		GradientPainter _gradientPainter;
		int _linkImageIndex = -1;
		int _traversedLinkImageIndex = -1;
		LeftRightAlignment _pageLinkAlignment;
		Image _image;
		protected ImageList navImages;
		int _buttonPanelWidth;
		/// <summary>
		/// Visited pages, newest at index 0 because OnHistoryAdd inserts at the front. A page may
		/// appear more than once.
		/// </summary>
		protected ArrayList _history;
		ImageList _linkImages;
		ContentAlignment _linkTextAlign = ContentAlignment.MiddleLeft;
		ContentAlignment _linkImageAlign = ContentAlignment.MiddleRight;
		int _linkMargin = 2;
		int _linkTextMargin = 0;
		int _linkHeight = 19;
		bool _ShowReasonToolTip = false;
		/// <summary>
		/// Whether ApplicationIdle is attached to Application.Idle; HookIdle checks it to avoid
		/// attaching twice.
		/// </summary>
		bool _hookedIdle = false;
		bool _stretchImage = true;
		bool _clearHistoryOnReturn = true;
		protected Panel pageHeaderPanel;
		protected Panel navPanel;
		protected ToolButton _backButton;
		string _BackText = "Back";
		protected FrameworkBugFixer frameworkBugFixer;
		/// <summary>
		/// The two flags record whether a page color was set; until then the getters fall back to
		/// the wizard's own ForeColor and BackColor.
		/// </summary>
		bool _pageForeColorSet = false;
		bool _pageBackColorSet = false;
		int _LinkAreaBottomMargin = 0;
		Color _ActiveLinkForeColor = Color.Empty;
		Color _ActiveLinkBackColor = Color.Empty;

		private ToolTipManager wizardTips;
		protected ContextMenu mnuHistoryList;
		IComponentChangeService _changes;
		protected Panel bottomSpacer;

		/// <summary>
		/// Builds the fixed child layout: buttonPanel holds the picture, the navigation panel and
		/// top and bottom spacers, and pagePanel holds the header with its label above
		/// pageDockArea, where pages are docked. The two panels are added through
		/// WizardBaseControlCollection, which passes non-page controls to the base collection.
		/// </summary>
		private void InitializeComponent() {
			this.components = new Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WizardBase));
			this.buttonPanel = new BorderPanel();
			this.navPanel = new Panel();
			this.picture = new PictureBox();
			this.buttonSpacerPanel = new Panel();
			this.mnuHistoryList = new ContextMenu();
			this.navImages = new ImageList(this.components);
			this.pageDockArea = new BorderPanel();
			this.currentScreenLabel = new Label();
			this.pagePanel = new Panel();
			this.pageHeaderPanel = new Panel();
			this.frameworkBugFixer = new FrameworkBugFixer(this.components);
			this.wizardTips = new ToolTipManager(this.components);
			this.bottomSpacer = new Panel();
			this.buttonPanel.SuspendLayout();
			this.pagePanel.SuspendLayout();
			this.pageHeaderPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.frameworkBugFixer)).BeginInit();
			this.SuspendLayout();
			//
			// buttonPanel
			//
			this.buttonPanel.BackColor = Color.SteelBlue;
			this.buttonPanel.Border3DStyle = Border3DStyle.Adjust;
			this.buttonPanel.Controls.Add(this.navPanel);
			this.buttonPanel.Controls.Add(this.picture);
			this.buttonPanel.Controls.Add(this.buttonSpacerPanel);
			this.buttonPanel.Controls.Add(this.bottomSpacer);
			this.buttonPanel.DockPadding.All = 1;
			this.buttonPanel.ForeColor = SystemColors.HighlightText;
			this.buttonPanel.Location = new System.Drawing.Point(8, 8);
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new System.Drawing.Size(168, 376);
			this.buttonPanel.TabIndex = 2;
			this.buttonPanel.Text = "shadedPanel1";
			//
			// navPanel
			//
			this.navPanel.Dock = DockStyle.Fill;
			this.navPanel.Location = new System.Drawing.Point(1, 105);
			this.navPanel.Name = "navPanel";
			this.navPanel.Size = new System.Drawing.Size(166, 270);
			this.navPanel.TabIndex = 2;
			//
			// picture
			//
			this.picture.Dock = DockStyle.Top;
			this.picture.Location = new System.Drawing.Point(1, 41);
			this.picture.Name = "picture";
			this.picture.Size = new System.Drawing.Size(166, 64);
			this.picture.SizeMode = PictureBoxSizeMode.StretchImage;
			this.picture.TabIndex = 1;
			this.picture.TabStop = false;
			this.picture.Visible = false;
			//
			// buttonSpacerPanel
			//
			this.buttonSpacerPanel.Dock = DockStyle.Top;
			this.buttonSpacerPanel.Location = new System.Drawing.Point(1, 1);
			this.buttonSpacerPanel.Name = "buttonSpacerPanel";
			this.buttonSpacerPanel.Size = new System.Drawing.Size(166, 40);
			this.buttonSpacerPanel.TabIndex = 0;
			//
			// navImages
			//
			this.navImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.navImages.ImageSize = new System.Drawing.Size(8, 8);
			this.navImages.ImageStream = (System.Windows.Forms.ImageListStreamer)(resources.GetObject("navImages.ImageStream"));
			this.navImages.TransparentColor = System.Drawing.Color.Fuchsia;
			//
			// pageDockArea
			//
			this.pageDockArea.Border3DStyle = Border3DStyle.RaisedInner;
			this.pageDockArea.Dock = DockStyle.Fill;
			this.pageDockArea.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.pageDockArea.Location = new System.Drawing.Point(0, 40);
			this.pageDockArea.Name = "pageDockArea";
			this.pageDockArea.Size = new System.Drawing.Size(392, 336);
			this.pageDockArea.TabIndex = 1;
			//
			// currentScreenLabel
			//
			this.currentScreenLabel.BackColor = System.Drawing.Color.SteelBlue;
			this.currentScreenLabel.Dock = DockStyle.Fill;
			this.currentScreenLabel.Font = new System.Drawing.Font("Tahoma", 18F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.currentScreenLabel.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.currentScreenLabel.Location = new System.Drawing.Point(4, 4);
			this.currentScreenLabel.Name = "currentScreenLabel";
			this.currentScreenLabel.Size = new System.Drawing.Size(384, 32);
			this.currentScreenLabel.TabIndex = 0;
			this.currentScreenLabel.Text = PropertieClass.GetText("Welcome");
			this.currentScreenLabel.TextAlign = ContentAlignment.MiddleLeft;
			this.currentScreenLabel.UseMnemonic = false;
			//
			// pagePanel
			//
			this.pagePanel.Controls.Add(this.pageDockArea);
			this.pagePanel.Controls.Add(this.pageHeaderPanel);
			this.pagePanel.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.pagePanel.Location = new System.Drawing.Point(184, 8);
			this.pagePanel.Name = "pagePanel";
			this.pagePanel.Size = new System.Drawing.Size(392, 376);
			this.pagePanel.TabIndex = 3;
			this.pagePanel.Text = "shadedPanel2";
			//
			// pageHeaderPanel
			//
			this.pageHeaderPanel.BackColor = System.Drawing.Color.SteelBlue;
			this.pageHeaderPanel.Controls.Add(this.currentScreenLabel);
			this.pageHeaderPanel.Dock = DockStyle.Top;
			this.pageHeaderPanel.DockPadding.All = 4;
			this.pageHeaderPanel.Name = "pageHeaderPanel";
			this.pageHeaderPanel.Size = new System.Drawing.Size(392, 40);
			this.pageHeaderPanel.TabIndex = 2;
			//
			// frameworkBugFixer
			//
			this.frameworkBugFixer.RootControl = this;
			//
			// wizardTips
			//
			this.wizardTips.Font = new System.Drawing.Font("Tahoma", 8F);
			this.wizardTips.Style = ToolTipStyle.Balloon;
			this.wizardTips.ToolTip += new ToolTipEventHandler(this.wizardTips_ToolTip);
			//
			// bottomSpacer
			//
			this.bottomSpacer.Dock = DockStyle.Bottom;
			this.bottomSpacer.Location = new System.Drawing.Point(1, 375);
			this.bottomSpacer.Name = "bottomSpacer";
			this.bottomSpacer.Size = new System.Drawing.Size(166, 0);
			this.bottomSpacer.TabIndex = 3;
			//
			// WizardBase
			// 
			this.Controls.Add(this.pagePanel);
			this.Controls.Add(this.buttonPanel);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Name = "WizardBase";
			this.Size = new System.Drawing.Size(584, 392);
			this.buttonPanel.ResumeLayout(false);
			this.pagePanel.ResumeLayout(false);
			this.pageHeaderPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.frameworkBugFixer)).EndInit();
			this.ResumeLayout(false);

		}

		protected bool Initializing { 
			get { return this._initializing; }
		}

		/// <summary>
		/// Paired with EndInit by designer-generated code so property assignments during loading do
		/// not trigger repeated refreshes or page-change checks.
		/// </summary>
		public virtual void BeginInit() { 
			this._initializing = true;
		}

		/// <summary>
		/// Applies colors once, then activates the start page. The flag is cleared first, so this
		/// change takes the normal CanChange path, apart from its design-mode allowance.
		/// </summary>
		public virtual void EndInit() { 
			this._initializing = false;
			this.OnColorsChanged();
			this.ActivePage = this.StartPage;
		}

		/// <summary>
		/// The page fore color is stored as the label color, but PageForeColor still reports
		/// ForeColor until it is set explicitly. Header colors start from the primary and label
		/// colors.
		/// </summary>
		public WizardBase() {
			this._pages = new WizardPageCollection(new PageEventHandler(this.PagesPageInserted), new PageEventHandler(this.PagesPageRemoved));
			this._history = new ArrayList();
			this._primaryColor = Color.SteelBlue;
			this._accentColor = SystemColors.ControlDark;
			this._labelColor = SystemColors.HighlightText;
			this._pageBackColor = SystemColors.Control;
			this._pageForeColor = this._labelColor;
			this._pageHeaderBackColor = this._primaryColor;
			this._pageHeaderForeColor = this._labelColor;
			this._gradientPainter = new GradientPainter();
			this._pageLinkAlignment = LeftRightAlignment.Left;
			this._buttonPanelWidth = 170;
			this._ActiveLinkBackColor = Color.Empty;
			this._ActiveLinkForeColor = Color.Empty;
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			InitializeComponent();
		}

		protected override Control.ControlCollection CreateControlsInstance() {
			return new WizardBaseControlCollection(this);
		}

		#region Painting

		/// <summary>
		/// Panels are repositioned on every layout pass, and the idle hook is attached on the first
		/// pass after the control exists.
		/// </summary>
		protected override void OnLayout(System.Windows.Forms.LayoutEventArgs e) {
			base.OnLayout(e);
			this.DoLayout();
			if(!this._hookedIdle)
				this.HookIdle();
		}

		/// <summary>
		/// A size change moves both panels, so the old shadow strips need repainting.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);
			this.InvalidateShadows();
		}

		/// <summary>
		/// Draws nothing here; the wizard's own surface is painted in OnPaintBackground, and the
		/// child panels paint themselves.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			return;
		}

		/// <summary>
		/// Cached gradients are rebuilt because they are derived from system colors.
		/// </summary>
		protected override void OnSystemColorsChanged(EventArgs e) {
			this._gradientPainter.InvalidateGradients();
			this.InvalidateShadows();
			base.OnSystemColorsChanged(e);
		}
		/// <summary>
		/// Without shadows, or with both margins zero, plain background painting is used. Otherwise
		/// each panel's bounds are grown by the margin and a gradient shadow is drawn on its bottom
		/// and right edges. Example: buttonPanel bounds (8, 8, 170, 376) with margin 8 become (8,
		/// 8, 178, 384).
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) {
			if(!this._drawShadows || (this._margin == 0 && this._insideMargin == 0)) {
				base.OnPaintBackground(e);
				return;
			}

			if(this._margin != 0) {
				Rectangle r = this.buttonPanel.Bounds;
				r.Width += this._margin;
				r.Height += this._margin;
				this._gradientPainter.DrawGradientShadow(e.Graphics, r, Edges.BottomRight, this.BackColor, ControlPaint.DarkDark(this.BackColor), false, this._margin);
				// Excluding the shadowed rectangle from the clip keeps the final BackColor fill
				// from painting over the shadow and the panel.
				e.Graphics.ExcludeClip(r);

				r = this.pagePanel.Bounds;
				r.Width += this._margin;
				r.Height += this._margin;
				this._gradientPainter.DrawGradientShadow(e.Graphics, r, Edges.BottomRight, this.BackColor, ControlPaint.DarkDark(this.BackColor), false, this._margin);
				e.Graphics.ExcludeClip(r);

				using(Brush brush = new SolidBrush(this.BackColor))
					e.Graphics.FillRectangle(brush, this.ClientRectangle);
			} else if(this._insideMargin != 0) {
				if(this._pageLinkAlignment == LeftRightAlignment.Left) {
					Rectangle r = this.buttonPanel.Bounds;
					r.Width += this._insideMargin;
					this._gradientPainter.DrawGradientShadow(e.Graphics, r, Edges.Right, this.BackColor, ControlPaint.DarkDark(this.BackColor), false, this._insideMargin);
				} else {
					Rectangle r = this.buttonPanel.Bounds;
					r.X -= this._insideMargin;
					this._gradientPainter.DrawGradientShadow(e.Graphics, r, Edges.Right, this.BackColor, ControlPaint.DarkDark(this.BackColor), false, this._insideMargin);
				}
			}
		}
		#endregion

		protected override void Dispose(bool disposing) {
			if(disposing) {
				// Detaches from the static Application.Idle event, which would otherwise keep
				// referencing this control.
				this.UnhookIdle();
				this._gradientPainter.Dispose();
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Idle refreshes run only at run time; in design mode any existing hook is removed
		/// instead.
		/// </summary>
		protected void HookIdle() {
			if(!this.DesignMode) {
				if(!this._hookedIdle) {
					System.Windows.Forms.Application.Idle += new EventHandler(this.ApplicationIdle);
					this._hookedIdle = true;
				}
			} else {
				this.UnhookIdle();
			}
		}
		protected void UnhookIdle() {
			if(this._hookedIdle) {
				System.Windows.Forms.Application.Idle -= new EventHandler(this.ApplicationIdle);
			}
		}

		/// <summary>
		/// Hook called after a color property changes outside initialization and once from EndInit;
		/// it does nothing here.
		/// </summary>
		protected virtual void OnColorsChanged() {
		}

		/// <summary>
		/// Works only at design time, when the site supplies a selection service; it selects the
		/// active page in the designer. At run time the service is null and nothing happens.
		/// </summary>
		protected void SelectActivePage() {
			System.ComponentModel.Design.ISelectionService sel = (System.ComponentModel.Design.ISelectionService) this.GetService(typeof(System.ComponentModel.Design.ISelectionService));
			if(sel != null)
				sel.SetSelectedComponents(new Control[] {this.ActivePage});
		}

		/// <summary>
		/// Refreshes the links on every idle pass, so the back button tracks state changes without
		/// explicit calls.
		/// </summary>
		protected void ApplicationIdle(object sender, EventArgs e) {
			if(!this._initializing)
				this.OnUpdateLinks();
		}

		/// <summary>
		/// Adds one menu item per distinct page in history order, newest first; the Hashtable
		/// serves as a set of pages already listed. History [C, B, C, A] gives the items C, B, A.
		/// </summary>
		private void PopulateHistoryMenu() {
			mnuHistoryList.MenuItems.Clear();
			Hashtable temp = new Hashtable();
			MenuItem mn;

			foreach(WizardPage page in this._history) {
				if(!temp.Contains(page)) {
					mn = this.mnuHistoryList.MenuItems.Add(page.Text, new EventHandler(this.HistoryClick));
					temp.Add(page, null);
				}
			}
		}

		/// <summary>
		/// Detaching the click handler from the previous button means only the current button
		/// navigates. The new button starts hidden, and UpdateBackButton then applies the current
		/// state to it.
		/// </summary>
		internal void SetBackButton(ToolButton btn) {
			if(this._backButton != null)
				this._backButton.Click -= new System.EventHandler(this.BackButtonClick);
			this._backButton = btn;
			this._backButton.DropDownMenu = mnuHistoryList;
			this._backButton.ForeColor = System.Drawing.SystemColors.HighlightText;
			this._backButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._backButton.ImageIndex = 1;
			this._backButton.ImageList = this.navImages;
			this._backButton.Margin = 4;
			this._backButton.Name = "_backButton";
			this._backButton.Visible = false;
			this._backButton.DropDownArrow = this._backDropDown;
			this.UpdateBackButton();
			this._backButton.Click += new System.EventHandler(this.BackButtonClick);
		}

		/// <summary>
		/// Handlers may change the UpdateEventArgs before they are applied to the back button.
		/// </summary>
		protected virtual void OnBackUpdate(UpdateEventArgs e) {
			if(this.BackUpdate != null)
				this.BackUpdate(this, e);
		}
                
		/// <summary>
		/// Visibility depends on KeepHistory and a non-empty history; only when visible is the
		/// newest history entry set as the target. BackUpdate handlers can then adjust the
		/// arguments before ApplyToButton copies them onto the button.
		/// </summary>
		internal void UpdateBackButton() {
			if(this._backButton == null) return;

			UpdateEventArgs e = new UpdateEventArgs(this._backEnabled, null, true, WizardLinkImage.BackArrow, ContentAlignment.MiddleLeft, this._BackText, this.KeepHistory && this._history.Count > 0);

			if(e.Visible) 
				e.TargetPage = (WizardPage)this._history[0];
        
			OnBackUpdate(e);
			e.ApplyToButton(this._backButton);
		}

		/// <summary>
		/// Goes back to history[numberOfPages-1]; a count larger than the history returns false
		/// without changes. With history [C, B, A], GoBack(2) targets B, and if B becomes active
		/// the first two entries are removed, leaving [A].
		/// </summary>
		protected virtual bool GoBackCore(int numberOfPages) {
			if(numberOfPages > this._history.Count) return false;

			// Set so the ActivePage setter does not push the page being left onto the history; the
			// finally block resets it even if a handler throws.
			this._goingBack = true;
			try {
				WizardPage target = (WizardPage)this._history[numberOfPages-1];
				this.ActivePage = target;
				// The history is trimmed only when the change was not vetoed. Each pass removes
				// history[0], the newest entry.
				if(this.ActivePage == target && this._history.Count > 0) {
					for(int i = 0; i < numberOfPages; i++)
						this.OnHistoryRemove(new PageEventArgs((WizardPage)this._history[0]));
					this.OnHistoryChanged();
				}
				SelectActivePage();
			} finally {
				this._goingBack = false;
			}
			return true;
		}

		/// <summary>
		/// Prefers the link's Caption, then the target page's Text; a link without either shows
		/// "Return".
		/// </summary>
		protected string LinkText(PageLink link) {
			if(link.Caption != null)
				return link.Caption;
			if(link.TargetPage != null) 
				return link.TargetPage.Text;

			return "Return";
		}

		/// <summary>
		/// Subclasses may override this; the base treats a link as active when it points at the
		/// page now displayed.
		/// </summary>
		protected virtual bool IsActiveLink(PageLink link) {
			return link.TargetPage == this.ActivePage;
		}

		/// <summary>
		/// Color precedence: the link's own color, then the target page's link color, then the
		/// wizard's active-link color for the active link, then LabelColor. Traversed links use the
		/// traversed variants of the first two in place of the plain ones.
		/// </summary>
		protected Color LinkForeColor(PageLink link) {
			if(link.HasTraversed) {
				if(link.TraversedColor != Color.Empty)
					return link.TraversedColor;
				if(link.TargetPage != null && link.TargetPage.PageLinkTraversedColor != Color.Empty)
					return link.TargetPage.PageLinkTraversedColor;
				if(this.IsActiveLink(link) && this._ActiveLinkForeColor != Color.Empty)
					return _ActiveLinkForeColor;
				return this._labelColor;
			}

			if(link.ForeColor != Color.Empty)
				return link.ForeColor;
			if(link.TargetPage != null && link.TargetPage.PageLinkForeColor != Color.Empty)
				return link.TargetPage.PageLinkForeColor;
			if(this.IsActiveLink(link) && this._ActiveLinkForeColor != Color.Empty)
				return _ActiveLinkForeColor;
			return this._labelColor;
		}

		/// <summary>
		/// With LinkImages set, a negative per-link index falls back to the wizard-wide default,
		/// separately for traversed and untraversed links. Without it, the built-in navImages is
		/// used: index 0 for links with a target page and 2 for links without one.
		/// </summary>
		protected virtual int GetLinkImageIndex(PageLink link) {
			if(this._linkImages != null) {
				if(link.HasTraversed) {
					if(link.TraversedImageIndex < 0)
						return this._traversedLinkImageIndex;
					return link.TraversedImageIndex;
				}
				if(link.ImageIndex < 0)
					return this._linkImageIndex;
				return link.ImageIndex;
			}

			if(link.TargetPage != null)
				return 0;

			return 2;
		}

		/// <summary>
		/// The placeholder tooltip text makes the tooltip manager track the button; the text
		/// actually shown is replaced in wizardTips_ToolTip. Storing the link in Tag lets that
		/// handler find the link's target page.
		/// </summary>
		protected virtual void SetButtonPropertiesFromPageLink(ToolButton btn, PageLink link) {
			if(btn == null) return;
			if(this._linkImages != null) 
				btn.ImageList = this._linkImages;
			else
				btn.ImageList = navImages;

			this.wizardTips.SetToolTip(btn, "No information available.");

			btn.Enabled = link.Enabled;
			btn.Visible = link.Visible;
			btn.ForeColor = this.LinkForeColor(link);
			btn.Margin = this._linkMargin;
			btn.TextMargin = this._linkTextMargin;
			btn.Height = this._linkHeight;
			if(link.TargetPage != null) {
				btn.Text = this.LinkText(link);
				if(this.IsActiveLink(link))
					btn.BackColor = this._ActiveLinkBackColor;
				else
					btn.BackColor = this.navPanel.BackColor;
			} else {
				btn.Text = "Return";
				btn.BackColor = this.AccentColor;
			}
			btn.ImageAlign = this._linkImageAlign;
			btn.TextAlign = this._linkTextAlign;
			btn.ImageIndex = this.GetLinkImageIndex(link);
			btn.Tag = link;
		}

		#region Canceling Actions

		/// <summary>
		/// The three Perform methods are the veto stages the ActivePage setter checks in order.
		/// Each returns false when the change must not happen.
		/// </summary>
		protected bool PerformCanChange(WizardPage page) {
			return this.CanChange(page);
		}
		protected bool PerformPageHiding(WizardPage page) {
			PageCancelEventArgs e = new PageCancelEventArgs(page);
			this.OnPageHiding(e);
			return !e.Cancel;
		}
		protected bool PerformPageDisplaying(WizardPage page) {
			PageCancelEventArgs e = new PageCancelEventArgs(page);
			this.OnPageDisplaying(e);
			return !e.Cancel;
		}

		/// <summary>
		/// A null page, such as the lack of an active page before the first activation, skips the
		/// page callback.
		/// </summary>
		protected virtual void OnPageHiding(PageCancelEventArgs e) {
			if(e.Page != null)
				e.Page.OnPageHiding(e);
		}
		protected virtual void OnPageDisplaying(PageCancelEventArgs e) {
			if(e.Page != null)
				e.Page.OnPageDisplaying(e);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Content serialization makes the designer write out the pages themselves rather than
		/// replace the collection.
		/// </summary>
		[Category("Wizard")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public WizardPageCollection Pages {
			get {
				return this._pages;
			}
		}

		/// <summary>
		/// The first page, or null when there are none; StartPage uses it until a start page is
		/// set.
		/// </summary>
		protected virtual WizardPage DefaultStartPage {
			get {
				if(this._pages.Count > 0)
					return this._pages[0];
				return null;
			}
		}

		[Category("Wizard")]
		public virtual WizardPage StartPage { 
			get { 
				if(this._startPage == null)
					return this.DefaultStartPage;
				return this._startPage;
			}
			// Assigning activates the start page immediately, subject to the usual vetoes.
			// Assigning null falls back to the first page.
			set { 
				this._startPage = value; 
				this.ActivePage = this.StartPage;
			}
		}

		[Category("Wizard")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WizardPage ActivePage {
			get { 
				return this._activePage;
			}
			// Nothing changes unless all three checks pass. The page being left is pushed onto
			// history only outside back navigation, with KeepHistory on and a page active. Null is
			// allowed and just hides the old page.
			set {
				if(value != this._activePage) {

					if(!PerformCanChange(value))
						return;

					if(!PerformPageHiding(this._activePage))
						return;
					if(!PerformPageDisplaying(value))
						return;
                    
					WizardPage oldValue = this._activePage;
					if(value != null) {
						if(!this._goingBack && _keepHistory && this._activePage != null) {
							this.OnHistoryAdd(new PageEventArgs(this._activePage));
							OnHistoryChanged();
						}
						// The new page is shown before the old one is hidden, and BringToFront
						// then puts it on top inside pageDockArea.
						value.Visible = true;
					}
					if(oldValue != null) {
						oldValue.Visible = false;
						oldValue.OnPageHidden(EventArgs.Empty);
					}
					this._activePage = value;
					if(this._activePage != null) {
						this._activePage.BringToFront();
						this._activePage.OnPageDisplayed(EventArgs.Empty);
					}
					DoActivePageChanged(oldValue);
				}
			} 
		}

		[Category("Appearance")]
		[DefaultValue(null)]
		public Image Image { 
			get { return this._image; }
			set { 
				this._image = value;
				UpdatePageInfo();
			}
		}
		/// <summary>
		/// Turning history on or off always clears it.
		/// </summary>
		[Category("Wizard")]
		[DefaultValue(true)]
		public bool KeepHistory {
			get { return this._keepHistory; }
			set { 
				if(value != this._keepHistory) {
					this._keepHistory = value;
					this.ClearHistory();
				}
			}
		}

		/// <summary>
		/// Returns ForeColor until a value is set; once set, the stored color is used from then on.
		/// </summary>
		[Category("Colors")]
		public Color PageForeColor { 
			get { 
				if(_pageForeColorSet)
					return this._pageForeColor;
				else
					return this.ForeColor;
			}
			set { 
				if(value != this._pageForeColor) {
					this._pageForeColorSet = true;
					this._pageForeColor = value;
					if(!Initializing)
						OnColorsChanged();
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected bool PageForeColorSet {
			get { return this._pageForeColorSet; }
		}

		/// <summary>
		/// Writes the color only when it was set and differs from ForeColor, so designer code omits
		/// values that match the fallback.
		/// </summary>
		protected bool ShouldSerializePageForeColor() {
			return this._pageForeColorSet && this.PageForeColor != this.ForeColor;
		}

		[Category("Colors")]
		public Color PageBackColor { 
			get { 
				if(_pageBackColorSet)
					return this._pageBackColor;
				else
					return this.BackColor;
			}
			set { 
				if(value != this._pageBackColor) {
					this._pageBackColorSet = true;
					this._pageBackColor = value;
					if(!Initializing)
						OnColorsChanged();
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected bool PageBackColorSet {
			get { return this._pageBackColorSet; }
		}

		protected bool ShouldSerializePageBackColor() {
			return this._pageBackColorSet && this.PageBackColor != this.BackColor;
		}

		/// <summary>
		/// Also repaints the link area directly, since buttonPanel's back color is this color.
		/// </summary>
		[Category("Colors")]
		public Color PrimaryColor { 
			get { return this._primaryColor; }
			set { 
				if(value != this._primaryColor) {
					this._primaryColor = value;
					this.buttonPanel.BackColor = value;
					if(!Initializing)
						OnColorsChanged();
				}
			}
		}
		public bool ShouldSerializePrimaryColor() {
			return this._primaryColor != Color.SteelBlue;
		}

		[Category("Colors")]
		public Color AccentColor { 
			get { return this._accentColor; }
			set { 
				if(value != this._accentColor) {
					this._accentColor = value;
					if(!Initializing)
						OnColorsChanged();
				}
			}
		}
		public bool ShouldSerializeAccentColor() {
			return this._accentColor != SystemColors.ControlDark;
		}

		[Category("Colors")]
		public Color LabelColor { 
			get { return this._labelColor; }
			set { 
				if(value != this._labelColor) {
					this._labelColor = value;
					if(!Initializing)
						OnColorsChanged();
				}
			}
		}
		public bool ShouldSerializeLabelColor() {
			return this._labelColor != SystemColors.HighlightText;
		}
    
		[Category("Colors")]
		public Color PageHeaderForeColor { 
			get { return this._pageHeaderForeColor; }
			set { 
				if(value != this._pageHeaderForeColor) {
					this._pageHeaderForeColor = value;
					this.currentScreenLabel.ForeColor = value;
					if(!Initializing)
						OnColorsChanged();
				}
			}
		}
		public bool ShouldSerializePageHeaderForeColor() {
			return this._pageHeaderForeColor != Color.SteelBlue;
		}

		/// <summary>
		/// A page's own header color, when set, wins over the wizard-wide one; both the label and
		/// its panel are painted so they match.
		/// </summary>
		protected void UpdatePageHeaderBackColor() {
			Color color;
			if(this.ActivePage != null && this.ActivePage.PageHeaderBackColor != Color.Empty)
				color = this.ActivePage.PageHeaderBackColor;
			else
				color = this._pageHeaderBackColor;
			this.currentScreenLabel.BackColor = color;
			this.pageHeaderPanel.BackColor = color;
		}

		/// <summary>
		/// The header is refreshed only outside initialization.
		/// </summary>
		[Category("Colors")]
		public Color PageHeaderBackColor { 
			get { return this._pageHeaderBackColor; }
			set { 
				if(value != this._pageHeaderBackColor) {
					this._pageHeaderBackColor = value;
					if(!Initializing)
						UpdatePageHeaderBackColor();
				}
			}
		}
		public bool ShouldSerializePageHeaderBackColor() {
			return this._pageHeaderBackColor != Color.SteelBlue;
		}

		[Category("Layout")]
		[DefaultValue(LeftRightAlignment.Left)]
		[Description("The side of the wizard the link area resides.")]
		public LeftRightAlignment PageLinkAlignment { 
			get { return this._pageLinkAlignment; }
			set { 
				if(value != this._pageLinkAlignment) {
					this._pageLinkAlignment = value;
					this.InvalidateShadows();
					this.DoLayout();
					this.InvalidateShadows();
				}
			}
		}
		[Category("Layout")]
		[DefaultValue(170)]
		[Description("The width of the page link area in the wizard.")]
		public int PageLinkWidth { 
			get { return this._buttonPanelWidth; }
			set { 
				if(value != this.PageLinkWidth) {
					this.InvalidateShadows();
					this._buttonPanelWidth = value;
					this.DoLayout();
					this.UpdateImageSize();
					this.InvalidateShadows();
				}
			}
		}
        
		[Category("Appearance")]
		[DefaultValue(true)]
		[Description("Adds a dropdownmenu to the back button listing the visited pages.")]
		public bool DropDownHistory {
			get { return this._backDropDown; }
			set { 
				this._backDropDown = value;
				if(this._backButton != null)
					this._backButton.DropDownArrow = value;
			}
		}
		[DefaultValue(true)]
		[Category("Wizard")]
		[Description("Enables or disables the back button.")]
		public bool BackEnabled {
			get { return this._backEnabled; }
			set { 
				if(value != this._backEnabled) {
					this._backEnabled = value;
					this.UpdateBackButton();
				}
			}
		}
		[DefaultValue(true)]
		[Category("Wizard")]
		[Description("Sets the behavior for links with TargetPage == null.")]
		public bool NullLinkIsStartPage {
			get { return this._nullLinkIsStart; }
			set { this._nullLinkIsStart = value; }
		}

		protected System.Collections.Hashtable PageReasons {
			get { return this._pageReasons; }
		}

		[DefaultValue(-1)]
		[Category("Wizard")]
		[Description("Sets the margin from the top of the link area to the image.")]
		public int LinkAreaTopMargin {
			get { return this._navPanelMargin; }
			set { 
				this._navPanelMargin = value; 
				if(this._navPanelMargin < 0)
					this.buttonSpacerPanel.Height = this.pageHeaderPanel.Height;
				else
					this.buttonSpacerPanel.Height = this._navPanelMargin;
			}
		}
		[DefaultValue(0)]
		[Category("Wizard")]
		[Description("Sets the margin from the bottom of the link area to place links.")]
		public int LinkAreaBottomMargin {
			get { return _LinkAreaBottomMargin; }
			set { 
				if(value >= 0 && value != this._LinkAreaBottomMargin) {
					this._LinkAreaBottomMargin = value;
					this.bottomSpacer.Height = value;
				}
			}
		}
		[DefaultValue(8)]
		[Category("Appearance")]
		[Description("Sets the distance from the outside of the control to the link and page areas.")]
		public int OutsideMargin {
			get { return this._margin; }
			set { 
				if(value >= 0 && value != this._margin) {
					this.InvalidateShadows();
					this._margin = value;
					this.DoLayout();
					this.InvalidateShadows();
				}
			}
		}

		[DefaultValue(8)]
		[Category("Appearance")]
		[Description("Sets the additional distance between the page and link areas.")]
		public int InsideMargin {
			get { return this._insideMargin; }
			set { 
				if(value >= 0 && value != this._insideMargin) {
					this.InvalidateShadows();
					this._insideMargin = value;
					this.DoLayout();
					this.InvalidateShadows();
				}
			}
		}

		[DefaultValue(true)]
		[Category("Appearance")]
		[Description("Sets whether shadows are drawn around the page and link areas.")]
		public bool DrawShadows {
			get { return this._drawShadows; }
			set { 
				if(value != this._drawShadows) {
					this._drawShadows = value;
					this.InvalidateShadows();
				}
			}
		}

		[DefaultValue(Border3DStyle.RaisedInner)]
		[Category("Appearance")]
		[Description("Sets the 3-D border style of the page area.")]
		public Border3DStyle PageAreaBorder {
			get { return this.pageDockArea.Border3DStyle; }
			set { this.pageDockArea.Border3DStyle = value; }
		}
		[DefaultValue(Border3DStyle.Adjust)]
		[Category("Appearance")]
		[Description("Sets the 3-D border style of the link area.")]
		public Border3DStyle LinkAreaBorder {
			get { return this.buttonPanel.Border3DStyle; }
			set { this.buttonPanel.Border3DStyle = value; }
		}

		[DefaultValue(null)]
		[Category("Appearance")]
		[Description("Sets the image list to use to pull images for links.")]
		public ImageList LinkImages {
			get { return _linkImages; }
			set { 
				this._linkImages = value;
				if(!Initializing)
					OnLinkImagesChanged();
			}
		}

		[DefaultValue(-1)]
		[Category("Appearance")]
		[Description("The default image to display for links.")]
		public int LinkImageIndex {
			get { return this._linkImageIndex; }
			set {
				this._linkImageIndex = value;
				if(!Initializing)
					OnLinkImagesChanged();
			}
		}
		[DefaultValue(-1)]
		[Category("Appearance")]
		[Description("The default image to display for traversed links.")]
		public int TraversedLinkImageIndex {
			get { return this._traversedLinkImageIndex; }
			set {
				this._traversedLinkImageIndex = value;
				if(!Initializing)
					OnLinkImagesChanged();
			}
		}

		[DefaultValue(ContentAlignment.MiddleLeft)]
		[Category("Appearance")]
		[Description("The placement of text within links.")]
		public ContentAlignment LinkTextAlignment { 
			get { return this._linkTextAlign; }
			set {
				this._linkTextAlign = value;
				if(!Initializing)
					UpdateNextPageControl(this.ActivePage);
			}
		}

		[DefaultValue(ContentAlignment.MiddleRight)]
		[Category("Appearance")]
		[Description("The placement of images within links.")]
		public ContentAlignment LinkImageAlignment { 
			get { return this._linkImageAlign; }
			set {
				this._linkImageAlign = value;
				if(!Initializing)
					UpdateNextPageControl(this.ActivePage);
			}
		}

		[DefaultValue(0)]
		[Category("Appearance")]
		[Description("The margin of text within links.")]
		public int LinkTextMargin { 
			get { return this._linkTextMargin; }
			set {
				this._linkTextMargin = value;
				if(!Initializing)
					UpdateNextPageControl(this.ActivePage);
			}
		}

		[DefaultValue(2)]
		[Category("Appearance")]
		[Description("The outside margin of links.")]
		public int LinkMargin { 
			get { return this._linkMargin; }
			set {
				this._linkMargin = value;
				if(!Initializing)
					UpdateNextPageControl(this.ActivePage);
			}
		}

		[DefaultValue(19)]
		[Category("Appearance")]
		[Description("The height of links.")]
		public int LinkHeight { 
			get { return this._linkHeight; }
			set {
				this._linkHeight = value;
				if(!Initializing)
					UpdateNextPageControl(this.ActivePage);
			}
		}

		[Category("Colors")]
		[Description("The foreground color for the active link.")]
		public Color ActiveLinkForeColor { 
			get { return this._ActiveLinkForeColor; }
			set {
				if(value != this._ActiveLinkForeColor) {
					this._ActiveLinkForeColor = value;
					if(!Initializing)
						this.OnColorsChanged();
				}
			}
		}
		public bool ShouldSerializeActiveLinkForeColor() {
			return this._ActiveLinkForeColor != Color.Empty;
		}

		[Category("Colors")]
		[Description("The background color for the active link.")]
		public Color ActiveLinkBackColor { 
			get { return this._ActiveLinkBackColor; }
			set {
				if(value != this._ActiveLinkBackColor) {
					this._ActiveLinkBackColor = value;
					if(!Initializing)
						this.OnColorsChanged();
				}
			}
		}
		public bool ShouldSerializeActiveLinkBackColor() {
			return this._ActiveLinkBackColor != Color.Empty;
		}

		[DefaultValue(true)]
		[Category("Appearance")]
		[Description("Sets whether the image should be stretched. If it is stretched, it maintains aspect ratio. If not, it centers the image.")]
		public bool StretchImage {
			get { return this._stretchImage; }
			set {
				if(value != this._stretchImage) {
					this._stretchImage = value;
					if(this._stretchImage)
						this.picture.SizeMode = PictureBoxSizeMode.StretchImage;
					else
						this.picture.SizeMode = PictureBoxSizeMode.CenterImage;
					this.UpdateImageSize();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public WizardPage[] History {
			get { 
				WizardPage[] temp = new WizardPage[this._history.Count];
				for(int i = 0; i < this._history.Count; i++)
					temp[i] = (WizardPage)this._history[this._history.Count-i-1];
				return temp;
			}
			set {
				this.ClearHistory();
				for(int i = 0; i < value.GetLength(0); i++)
					this.OnHistoryAdd(new PageEventArgs(value[i]));
				OnHistoryChanged();
			}
		}
		/// <summary>
		/// Keeps the run-time history out of designer-generated code.
		/// </summary>
		public bool ShouldSerializeHistory() {
			return false;
		}

		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Clears the history whenever the start page is reached.")]
		public bool ClearHistoryOnReturn {
			get { return this._clearHistoryOnReturn; }
			set {
				this._clearHistoryOnReturn = value;
			}
		}

		/// <summary>
		/// Pages share the wizard's site. The change service subscription moves to the new site's
		/// service, detaching from the old one first so removals are not handled twice.
		/// </summary>
		public override System.ComponentModel.ISite Site {
			get {
				return base.Site;
			}
			set {
				base.Site = value;
				foreach(WizardPage page in this._pages)
					page.Site = value;

				if(this._changes != null)
					this._changes.ComponentRemoved -= new System.ComponentModel.Design.ComponentEventHandler(this.ComponentRemoved);
				this._changes = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
				if(this._changes != null)
					this._changes.ComponentRemoved += new System.ComponentModel.Design.ComponentEventHandler(this.ComponentRemoved);
			}
		}

		/// <summary>
		/// Keeps Pages in step when a page is deleted in the designer. Non-page components give
		/// null, which Contains does not find.
		/// </summary>
		private void ComponentRemoved(object sender, System.ComponentModel.Design.ComponentEventArgs e) {
			WizardPage page = e.Component as WizardPage;
			if(this._pages.Contains(page))
				this._pages.Remove(page);
		}
		[Category("Navigation")]
		[DefaultValue("Back")]
		public string BackText {
			get { return _BackText; }
			set {
				if(value != _BackText) {
					_BackText = value;
					UpdateBackButton();
				}
			}
		}

		[Category("Wizard")]
		[DefaultValue(false)]
		[Description("Automatically show ToolTips for pages that specify a Reason during CanDisplay.")]
		public bool ShowReasonToolTip {
			get { return this._ShowReasonToolTip; }
			set { 
				this._ShowReasonToolTip = value;
			}
		}
		#endregion

		/// <summary>
		/// Used after each page change: with ClearHistoryOnReturn, reaching the start page empties
		/// the history.
		/// </summary>
		protected virtual bool ShouldClearHistory() {
			if(this._clearHistoryOnReturn) {
				return (this.StartPage != null && this.ActivePage == this.StartPage)
					|| (this.StartPage == null && this.ActivePage == this.Pages[0]);
			}
			return false;
		}

		/// <summary>
		/// Exposes the tooltip manager to subclasses.
		/// </summary>
		protected ToolTipManager TipManager {
			get { return this.wizardTips; }
		}

		/// <summary>
		/// Invalidates four strips: right of and below the link area, and right of and below the
		/// page area. The strip right of the link area is margin plus inside margin wide, so it
		/// also covers the gap between the panels.
		/// </summary>
		private void InvalidateShadows() {
			this.Invalidate(new Rectangle(this.buttonPanel.Right, 0, this._margin + this._insideMargin, this.buttonPanel.Height + this._margin));
			this.Invalidate(new Rectangle(this.buttonPanel.Left, this.buttonPanel.Bottom, this.buttonPanel.Width+this._margin+this._insideMargin, this._margin));
			this.Invalidate(new Rectangle(this.pagePanel.Right, 0, this._margin, this.pagePanel.Height + this._margin));
			this.Invalidate(new Rectangle(this.pagePanel.Left, this.pagePanel.Bottom, this.pagePanel.Width+this._margin, this._margin));
		}

		/// <summary>
		/// Left: the link area takes (m, m, width, H-2m) and the page area starts at
		/// width+2m+inside. With W 584, H 392, m 8, inside 8 and width 170 that gives buttonPanel
		/// (8, 8, 170, 376) and pagePanel (194, 8, 382, 376). Right mirrors this, placing the link
		/// area at 382+16+8 = 406.
		/// </summary>
		private void DoLayout() {
			switch(this._pageLinkAlignment) {
				case LeftRightAlignment.Left:
					this.buttonPanel.SetBounds(this._margin, this._margin, this._buttonPanelWidth, this.Height-this._margin*2);
					this.pagePanel.SetBounds(this._buttonPanelWidth+this._margin*2+this._insideMargin, this._margin, Width-this._buttonPanelWidth-this._margin*3-this._insideMargin, this.Height-this._margin*2);
					break;
				case LeftRightAlignment.Right:
					this.pagePanel.SetBounds(this._margin, this._margin, this.Width-this._buttonPanelWidth-this._margin*3-this._insideMargin, this.Height-this._margin*2);
					this.buttonPanel.SetBounds(this.pagePanel.Width+this._margin*2+this._insideMargin, this._margin, this._buttonPanelWidth, this.Height-this._margin*2);
					break;
			}
		}

		/// <summary>
		/// Skipped while disposing. Otherwise it refreshes links, header and picture, clears the
		/// history on reaching the start page, tells the page's links they changed, and then raises
		/// ActivePageChanged with the previous page.
		/// </summary>
		protected void DoActivePageChanged(WizardPage previousPage) {
			if(this.Disposing) return;

			this.UpdateNextPageControl(this._activePage);
			this.UpdatePageInfo();

			if(this.ActivePage != null) {
				if(this.ShouldClearHistory())
					this.ClearHistory();
				this.ActivePage.PageLinks.OnChanged(null);
			}
			this.OnActivePageChanged(new PageChangeEventArgs(previousPage, this.ActivePage, this._goingBack));
		}

		/// <summary>
		/// Skips images with a zero side, which would break the ratio. Stretching keeps the aspect
		/// ratio at the picture's width: a 200x100 image in a 166-pixel-wide picture gets height
		/// 83.
		/// </summary>
		protected void UpdateImageSize() {
			if(this.picture.Image == null || this.picture.Image.Height == 0 || this.picture.Image.Width == 0)
				return;
			if(this._stretchImage)
				this.picture.Height = (int)(((double)this.picture.Image.Height/this.picture.Image.Width) * this.picture.Width);
			else
				this.picture.Height = this.picture.Image.Height;
		}

		public bool GoBack(int numberOfPages) {
			return this.GoBackCore(numberOfPages);
		}

		/// <summary>
		/// While initializing or in design mode every change is allowed. Otherwise the target's
		/// CanDisplay runs first and its Reason is cached even when it refuses. Then the active
		/// page may refuse, and only if it agrees are ActivePageChanging handlers asked; the
		/// &amp;&amp; skips them otherwise.
		/// </summary>
		public bool CanChange(WizardPage targetPage) {
			if(this.Initializing || this.DesignMode) return true;
			bool result;

			if(targetPage != null) {
				CanDisplayEventArgs e = new CanDisplayEventArgs();
				targetPage.PerformCanDisplay(e);
				this._pageReasons[targetPage] = e.Reason;
				if(!e.CanDisplay || !e.IsVisible)
					return false;
			}

			result = true;
			if(this.ActivePage != null)
				result = this.ActivePage.DoCanChange(targetPage, this._goingBack);

			return result && this.OnActivePageChanging(new PageChangeEventArgs(this.ActivePage, targetPage, this._goingBack));
		}

		/// <summary>
		/// Moves to targetPage, or to the start page for a null target when NullLinkIsStartPage is
		/// on. It returns true only if that page ended up active, so a veto gives false. With the
		/// option off, a null target changes nothing.
		/// </summary>
		public bool Traverse(WizardPage targetPage, bool goingBack) {
			this._goingBack = goingBack;
			if(targetPage == null && this._nullLinkIsStart)
				targetPage = this.StartPage;
			if(targetPage != null)
				this.ActivePage = targetPage;
			this._goingBack = false;

			return targetPage == this.ActivePage;
		}

		/// <summary>
		/// Refreshes the history menu and back button so they stop offering the cleared pages.
		/// </summary>
		public virtual void ClearHistory() {
			this._history.Clear();
			OnHistoryChanged();
		}

		/// <summary>
		/// Without an active page the header reads "Welcome". A page image overrides the wizard
		/// Image, and the picture is hidden when neither exists.
		/// </summary>
		protected internal virtual void UpdatePageInfo() {
			if(this.ActivePage != null) {
				this.currentScreenLabel.Text = this.ActivePage.Text;
				if(this.ActivePage.Image != null) 
					this.picture.Image = this.ActivePage.Image;
				else
					this.picture.Image = this._image;
			} else {
				this.currentScreenLabel.Text = "Welcome";
				this.picture.Image = this._image;
			}
            
			UpdateImageSize();
			this.picture.Visible = this.picture.Image != null;
			UpdatePageHeaderBackColor();
		}

		/// <summary>
		/// Hook for rebuilding the link buttons for currentPage; it does nothing here.
		/// </summary>
		public virtual void UpdateNextPageControl(WizardPage currentPage) {
		}

		protected virtual void OnBackClick(System.ComponentModel.CancelEventArgs e) {
			if (BackClick != null)
				BackClick(this, e);
		}

		protected virtual void OnModifyToolTip(ToolTipEventArgs e) {}

		#region Event Handling
		/// <summary>
		/// Rebuilds the history menu and back button for every change, but raises ActivePageChanged
		/// only at run time.
		/// </summary>
		protected virtual void OnActivePageChanged(PageChangeEventArgs e) {
			this.PopulateHistoryMenu();
			this.UpdateBackButton();

			if((!this.DesignMode) && this.ActivePageChanged != null) {
				this.ActivePageChanged(this, e);
			}
		}
		/// <summary>
		/// Design mode or no handlers means allowed. With several handlers, the bool result is the
		/// last handler's return value.
		/// </summary>
		protected virtual bool OnActivePageChanging(PageChangeEventArgs e) {
			if(this.DesignMode || this.ActivePageChanging == null)
				return true;
			return this.ActivePageChanging(this, e);
		}
		protected virtual void OnHistoryChanged() {
			this.PopulateHistoryMenu();
			this.UpdateBackButton();
		}
		/// <summary>
		/// Inserting at index 0 keeps the newest page first, which GoBackCore and the history menu
		/// rely on.
		/// </summary>
		protected virtual void OnHistoryAdd(PageEventArgs e) {
			this._history.Insert(0, e.Page);
		}
		/// <summary>
		/// ArrayList.Remove drops only the first, and so newest, occurrence of a page that appears
		/// more than once.
		/// </summary>
		protected virtual void OnHistoryRemove(PageEventArgs e) {
			this._history.Remove(e.Page);
		}

		protected virtual void OnPageInserted(PageEventArgs e) {
		}
		protected virtual void OnPageRemoved(PageEventArgs e) {
		}

		/// <summary>
		/// Lets callers refresh the links without waiting for the idle pass; the base refresh
		/// covers only the back button.
		/// </summary>
		public void PerformUpdate() {
			this.OnUpdateLinks();
		}
		protected virtual void OnUpdateLinks() {
			this.UpdateBackButton();
		}
		/// <summary>
		/// For each link with a target, the target's CanDisplay result sets Enabled, IsVisible sets
		/// Visible, and the Reason is cached for tooltips. Links without a target are left as they
		/// are.
		/// </summary>
		protected void PerformLinkUpdate(PageLinkCollection links) {
			foreach(PageLink link in links) {
				if(link.TargetPage != null) {
					CanDisplayEventArgs ea = new CanDisplayEventArgs();
					link.Enabled = link.TargetPage.PerformCanDisplay(ea);
					link.Visible = ea.IsVisible;
					this._pageReasons[link.TargetPage] = ea.Reason;
				}
			}
		}
		protected virtual void OnLinkImagesChanged() {
		}
		#endregion

		/// <summary>
		/// BackClick handlers can cancel the back navigation by setting Cancel.
		/// </summary>
		protected bool CanBackClick() {
			CancelEventArgs e = new CancelEventArgs();
			this.OnBackClick(e);
			return !e.Cancel;
		}

		/// <summary>
		/// Guards against re-entry while a back navigation is still running.
		/// </summary>
		bool backClicking = false;
		/// <summary>
		/// The button's Tag selects the action: a WizardPage is traversed to directly, and anything
		/// else is treated as a page count for GoBack.
		/// </summary>
		private void BackButtonClick(object sender, EventArgs e) {
			if(this.backClicking || !this.CanBackClick()) return;

			this.backClicking = true;
			try {
				if(this._backButton.Tag is WizardPage)
					this.Traverse((WizardPage)this._backButton.Tag, false);
				else
					this.GoBack((int)this._backButton.Tag);
			} finally {
				this.backClicking = false;
			}
		}
		/// <summary>
		/// The menu item goes back to the history entry it was built from, skipping repeated pages
		/// the same way PopulateHistoryMenu does.
		/// </summary>
		private void HistoryClick(object sender, EventArgs e) {
			// Walks the history with the same de-duplication as PopulateHistoryMenu; the item's
			// index equals the count of distinct pages seen before its page. For history [C, B, C,
			// A], item 2 (A) matches at i = 3 and goes back 4 pages.
			MenuItem mn = (MenuItem)sender;
			Hashtable seen = new Hashtable();
			for(int i = 0; i < this._history.Count; i++) {
				WizardPage page = (WizardPage)this._history[i];
				if(seen.Contains(page))
					continue;
				if(seen.Count == mn.Index) {
					this.GoBack(i+1);
					return;
				}
				seen.Add(page, null);
			}
		}

		/// <summary>
		/// A new page is docked to fill pageDockArea and hidden until activated. In design mode it
		/// becomes the active page at once, so it is visible for editing.
		/// </summary>
		private void PagesPageInserted(object sender, PageEventArgs e) {
			if(e.Page != null) {
				e.Page.Wizard = this;
				e.Page.Dock = DockStyle.Fill;
				e.Page.Visible = false;
				this.pageDockArea.Controls.Add(e.Page);
				if(this.DesignMode)
					this.ActivePage = e.Page;
			}
			this.OnPageInserted(e);
		}
		/// <summary>
		/// Ignored while disposing. A removed start page is forgotten, and if the removed page was
		/// active the wizard moves to StartPage, which falls back to the first remaining page, or
		/// to null.
		/// </summary>
		private void PagesPageRemoved(object sender, PageEventArgs e) {
			if(this.Disposing) return;

			if(e.Page != null) {
				e.Page.Wizard = null;
				e.Page.Dock = DockStyle.None;
				if(e.Page == this._startPage)
					this._startPage = null;
				if(e.Page == this.ActivePage) {
					if(!this.Disposing && this.StartPage != null)
						this.ActivePage = this.StartPage;
					else
						this.ActivePage = null;
				} else if(!this.Disposing)
					this.UpdateNextPageControl(this.ActivePage);
			}
			this.OnPageRemoved(e);
		}

		/// <summary>
		/// Reasons are shown only when ShowReasonToolTip is on, placed near the button's top-right
		/// corner. The reason is looked up through the PageLink stored in the button's Tag.
		/// Subclasses get the final say in OnModifyToolTip.
		/// </summary>
		private void wizardTips_ToolTip(object sender, ToolTipEventArgs e) {
			if(!this._ShowReasonToolTip) {
				e.ToolTip = "";
			} else {
				e.Alignment = ContentAlignment.BottomLeft;
				e.ShowAtCursor = false;
				e.Location = new Point(e.Control.Width-16, -1);
                
				PageLink link = e.Control.Tag as PageLink;
				if(link != null && link.TargetPage != null && this._pageReasons.Contains(link.TargetPage))
					e.ToolTip = (string)this._pageReasons[link.TargetPage];
				else
					e.ToolTip = "";
				this.OnModifyToolTip(e);
			}
		}

		public delegate void PageChangeEventHandler(object sender, PageChangeEventArgs e);
		public delegate void PageEventHandler(object sender, PageEventArgs e);
		/// <summary>
		/// Returns whether the change may proceed; OnActivePageChanging passes that result back to
		/// CanChange.
		/// </summary>
		public delegate bool CanPageChangeEventHandler(object sender, PageChangeEventArgs e);
	}
}

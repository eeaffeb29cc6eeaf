/*
 * Provides the modal design-time dialog for editing a wizard's page collection. The nested
 * UITypeEditor opens it and hands over the pages and designer host. UpdateClasses fills the upper
 * list with WizardPage subclasses found in loaded or browsed assemblies, and the lower list holds
 * the working page order. Adding, removing and reordering only change the lower list. The
 * collection itself is rebuilt when OK is pressed: Type rows become new designer components, page
 * rows are kept, and left-over old pages are destroyed. After that, links may be added, and links
 * whose target page is gone are cleared.
 */
namespace Nordanix.Controls
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing.Design;
	using System.Drawing;
	using System.Collections;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Reflection;
	using System.IO;

	internal class PageCollectionEditor : System.Windows.Forms.Form
	{
		/// <summary>
		/// Candidate page types; each row's Tag holds the Type and the second column holds its
		/// assembly name.
		/// </summary>
		private Nordanix.Controls.ListViewEx listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		/// <summary>
		/// Opens the dialog modally through the forms editor service and edits the collection in
		/// place, so EditValue always returns the value it was given.
		/// </summary>
		internal class PageCollectionUIEditor : UITypeEditor 
		{
			/// <summary>
			/// Pages must be set first: PopulatePages registers the types of existing pages in
			/// classInfo before UpdateClasses scans assemblies and selects the first row.
			/// </summary>
			internal void SetEditorProps(WizardBase.WizardPageCollection pages, 
				PageCollectionEditor pce, IDesignerHost host)
			{
				pce.Pages = pages;
				pce.DesignerHost = host;
				pce.UpdateClasses();
			}

			public override object EditValue(ITypeDescriptorContext context, 
				IServiceProvider provider, object value)
			{
				if(context == null || context.Instance == null || provider == null)
					return value;
				IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)
					provider.GetService(typeof(IWindowsFormsEditorService));
				if(edSvc != null) 
				{
					PageCollectionEditor fed = new PageCollectionEditor();
					IDesignerHost host = (IDesignerHost)provider.GetService(typeof(IDesignerHost));
					WizardBase.WizardPageCollection pages=null;
					// Workflow is tested before WizardBase. Any other instance leaves pages null,
					// so the lower list stays empty and btnOK_Click returns at once.
					if(context.Instance is Workflow) 
					{
						System.Windows.Forms.MessageBox.Show("Editing workflow");
						pages = ((Workflow) context.Instance).Pages;
					}
					else if(context.Instance is WizardBase) {
						System.Windows.Forms.MessageBox.Show("Editing wizard");
						pages= ((WizardBase) context.Instance).Pages;
					}
					else
						System.Windows.Forms.MessageBox.Show(string.Format("Editing {0}", 
							context.Instance.GetType().FullName));
					SetEditorProps(pages,fed, host);
					edSvc.ShowDialog(fed);
				}
				return value;
			}

			/// <summary>
			/// Modal only when there is an object being edited; otherwise the base style is used.
			/// </summary>
			public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
			{
				if(context != null && context.Instance != null)  
					return UITypeEditorEditStyle.Modal;
				return base.GetEditStyle(context);
			}
		}

		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Button btnAdd;
		private static Type _WizardPageType=typeof(WizardPage);
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Button btnMoveDown;
		private System.Windows.Forms.Button btnMoveUp;
		private System.Windows.Forms.Splitter splitter1;
		private FrameworkBugFixer frameworkBugFixer1;
		private DialogButtonManager dialogButtonManager1;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.CheckBox workflowLinks;
		private System.Windows.Forms.CheckBox multiLinks;
		private System.Windows.Forms.Panel pnlLinks;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader5;

		/// <summary>
		/// Acts as a set of full type names already listed in listView1; values are always null.
		/// Types are matched by name, so two types with the same full name from different
		/// assemblies are listed once.
		/// </summary>
		private System.Collections.Hashtable classInfo = new System.Collections.Hashtable();
		private System.ComponentModel.IContainer components;

		public PageCollectionEditor()
		{
			InitializeComponent();
		}
		
		protected override void Dispose( bool disposing )
		{
			if(disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PageCollectionEditor));
			Nordanix.Controls.DialogButton dialogButton1 = new Nordanix.Controls.DialogButton();
			Nordanix.Controls.DialogButton dialogButton2 = new Nordanix.Controls.DialogButton();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.listView1 = new Nordanix.Controls.ListViewEx();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.btnAdd = new System.Windows.Forms.Button();
			this.listView2 = new Nordanix.Controls.ListViewEx();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.workflowLinks = new System.Windows.Forms.CheckBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel5 = new System.Windows.Forms.Panel();
			this.btnRemove = new System.Windows.Forms.Button();
			this.btnMoveDown = new System.Windows.Forms.Button();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.btnMoveUp = new System.Windows.Forms.Button();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.frameworkBugFixer1 = new Nordanix.Controls.FrameworkBugFixer(this.components);
			this.dialogButtonManager1 = new Nordanix.Controls.DialogButtonManager(this.components);
			this.pnlLinks = new System.Windows.Forms.Panel();
			this.multiLinks = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.listView1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.listView2)).BeginInit();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.frameworkBugFixer1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dialogButtonManager1)).BeginInit();
			this.pnlLinks.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(317, 386);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 14;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(397, 386);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 15;
			this.btnCancel.Text = "Cancel";
			// 
			// listView1
			// 
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader1,
																						this.columnHeader2});
			this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView1.HideSelection = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(595, 160);
			this.listView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listView1.TabIndex = 0;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Type";
			this.columnHeader1.Width = 170;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Assembly";
			this.columnHeader2.Width = 421;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(8, 0);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.TabIndex = 3;
			this.btnBrowse.Text = "&Browse...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.DefaultExt = "dll";
			this.openFileDialog1.Filter = ".NET Assemblies (*.dll, *.exe)|*.dll;*.exe";
			this.openFileDialog1.Title = "Add Assembly reference";
			// 
			// btnAdd
			// 
			this.btnAdd.Enabled = false;
			this.btnAdd.Location = new System.Drawing.Point(8, 31);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.TabIndex = 5;
			this.btnAdd.Text = "&Select";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// listView2
			// 
			this.listView2.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader3,
																						this.columnHeader4,
																						this.columnHeader5});
			this.listView2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView2.HideSelection = false;
			this.listView2.Location = new System.Drawing.Point(8, 176);
			this.listView2.Name = "listView2";
			this.listView2.Size = new System.Drawing.Size(595, 172);
			this.listView2.TabIndex = 6;
			this.listView2.View = System.Windows.Forms.View.Details;
			this.listView2.SelectedIndexChanged += new System.EventHandler(this.listView2_SelectedIndexChanged);
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Type";
			this.columnHeader3.Width = 170;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Name";
			this.columnHeader4.Width = 170;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Text";
			this.columnHeader5.Width = 251;
			// 
			// workflowLinks
			// 
			this.workflowLinks.Checked = true;
			this.workflowLinks.CheckState = System.Windows.Forms.CheckState.Checked;
			this.workflowLinks.Location = new System.Drawing.Point(0, 8);
			this.workflowLinks.Name = "workflowLinks";
			this.workflowLinks.Size = new System.Drawing.Size(184, 21);
			this.workflowLinks.TabIndex = 7;
			this.workflowLinks.Text = "Make simple pass workflow links";
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.listView1,
																				 this.panel2});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(8, 8);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(679, 160);
			this.panel1.TabIndex = 8;
			// 
			// panel2
			// 
			this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.btnBrowse,
																				 this.btnAdd});
			this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel2.Location = new System.Drawing.Point(595, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(84, 160);
			this.panel2.TabIndex = 0;
			// 
			// panel5
			// 
			this.panel5.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.btnRemove,
																				 this.btnMoveDown,
																				 this.btnMoveUp});
			this.panel5.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel5.Location = new System.Drawing.Point(603, 176);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(84, 172);
			this.panel5.TabIndex = 12;
			// 
			// btnRemove
			// 
			this.btnRemove.Enabled = false;
			this.btnRemove.Location = new System.Drawing.Point(8, 0);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.TabIndex = 6;
			this.btnRemove.Text = "&Remove";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// btnMoveDown
			// 
			this.btnMoveDown.Enabled = false;
			this.btnMoveDown.Image = ((System.Drawing.Bitmap)(resources.GetObject("btnMoveDown.Image")));
			this.btnMoveDown.ImageIndex = 1;
			this.btnMoveDown.ImageList = this.imageList1;
			this.btnMoveDown.Location = new System.Drawing.Point(8, 61);
			this.btnMoveDown.Name = "btnMoveDown";
			this.btnMoveDown.Size = new System.Drawing.Size(24, 23);
			this.btnMoveDown.TabIndex = 1;
			this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(8, 8);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Fuchsia;
			// 
			// btnMoveUp
			// 
			this.btnMoveUp.Enabled = false;
			this.btnMoveUp.Image = ((System.Drawing.Bitmap)(resources.GetObject("btnMoveUp.Image")));
			this.btnMoveUp.ImageIndex = 0;
			this.btnMoveUp.ImageList = this.imageList1;
			this.btnMoveUp.Location = new System.Drawing.Point(8, 31);
			this.btnMoveUp.Name = "btnMoveUp";
			this.btnMoveUp.Size = new System.Drawing.Size(24, 23);
			this.btnMoveUp.TabIndex = 0;
			this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(8, 168);
			this.splitter1.MinExtra = 84;
			this.splitter1.MinSize = 54;
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(679, 8);
			this.splitter1.TabIndex = 6;
			this.splitter1.TabStop = false;
			// 
			// frameworkBugFixer1
			// 
			this.frameworkBugFixer1.RootControl = this;
			// 
			// dialogButton1
			// 
			dialogButton1.Button = this.btnOK;
			// 
			// dialogButton2
			// 
			dialogButton2.Button = this.btnCancel;
			// 
			// dialogButtonManager1
			// 
			this.dialogButtonManager1.Buttons.AddRange(new Nordanix.Controls.DialogButton[] {
																							   dialogButton1,
																							   dialogButton2});
			// 
			// pnlLinks
			// 
			this.pnlLinks.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.workflowLinks,
																				   this.multiLinks});
			this.pnlLinks.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlLinks.Location = new System.Drawing.Point(8, 348);
			this.pnlLinks.Name = "pnlLinks";
			this.pnlLinks.Size = new System.Drawing.Size(679, 30);
			this.pnlLinks.TabIndex = 13;
			// 
			// multiLinks
			// 
			this.multiLinks.Checked = true;
			this.multiLinks.CheckState = System.Windows.Forms.CheckState.Checked;
			this.multiLinks.Location = new System.Drawing.Point(0, 8);
			this.multiLinks.Name = "multiLinks";
			this.multiLinks.Size = new System.Drawing.Size(227, 21);
			this.multiLinks.TabIndex = 8;
			this.multiLinks.Text = "Create page links in wizard for new pages";
			// 
			// PageCollectionEditor
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(695, 417);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnOK,
																		  this.btnCancel,
																		  this.listView2,
																		  this.panel5,
																		  this.splitter1,
																		  this.panel1,
																		  this.pnlLinks});
			this.DockPadding.Bottom = 39;
			this.DockPadding.Left = 8;
			this.DockPadding.Right = 8;
			this.DockPadding.Top = 8;
			this.Font = new System.Drawing.Font("Tahoma", 8F);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PageCollectionEditor";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Page Collection Editor";
			this.SizeChanged += new System.EventHandler(this.PageCollectionEditor_SizeChanged);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.WorkflowEditor_KeyPress);
			this.Load += new System.EventHandler(this.PageCollectionEditor_Load);
			((System.ComponentModel.ISupportInitialize)(this.listView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.listView2)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.frameworkBugFixer1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dialogButtonManager1)).EndInit();
			this.pnlLinks.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		/// <summary>
		/// Working page list; a row's Tag is either an existing WizardPage to keep or a Type to
		/// instantiate on OK.
		/// </summary>
		private Nordanix.Controls.ListViewEx listView2;
		private WizardBase _Wizard;
		internal WizardBase Wizard 
		{
			get { return _Wizard;}
			set 
			{
				_Wizard = value;
				if(value != null) Pages = _Wizard.Pages;
				else Pages = null;
			}
		}

		private WizardBase.WizardPageCollection _pages;
		/// <summary>
		/// Setting this rebuilds listView2 at once; setting null clears it.
		/// </summary>
		internal WizardBase.WizardPageCollection Pages 
		{
			get {return _pages;}
			set 
			{
				_pages=value;
				PopulatePages(_pages);
				Text = "Editing Page Collection";
			}
		}

		private IDesignerHost _host;
		/// <summary>
		/// Null is ignored, so a host set earlier is kept.
		/// </summary>
		internal IDesignerHost DesignerHost 
		{
			get { return _host;}
			set 
			{
				if(value != null)
					_host = value;
			}
		}

		/// <summary>
		/// ShowDialog blocks here, so this constructor returns only after the dialog closes. The
		/// link options are shown only for the wizard kinds that use them.
		/// </summary>
		internal PageCollectionEditor(WizardBase wizard, IDesignerHost host) : this()
		{
			Wizard = wizard;
			multiLinks.Visible = Wizard is MultiWizard;
			workflowLinks.Visible = Wizard is WorkflowWizard;
			pnlLinks.Visible = Wizard is MultiWizard || Wizard is WorkflowWizard;
			DesignerHost = host;
			ShowDialog();
		}

		internal void PopulatePages(WizardBase.WizardPageCollection pages)
		{
			listView2.Items.Clear();
			if(pages == null) return;
			foreach(WizardPage p in pages) 
			{
				AddWizardPageType(p.GetType());
				System.Windows.Forms.ListViewItem i = listView2.Items.Add(p.GetType().FullName);
				i.Tag = p;
				i.SubItems.Add(p.Name);
				i.SubItems.Add(p.Text);
			}
		}
		/// <summary>
		/// IsSubclassOf is false for WizardPage itself, so only derived types are listed.
		/// </summary>
		internal void AddWizardPageType(Type t) 
		{
			if(t.IsSubclassOf(_WizardPageType) && classInfo.Contains(t.FullName) == false) 
			{
				System.Windows.Forms.ListViewItem i = this.listView1.Items.Add(t.FullName);
				i.SubItems.Add(t.Assembly.FullName);
				i.Tag = t;
				classInfo[t.FullName] = null;
			}
		}
		/// <summary>
		/// If GetTypes throws, nothing from that assembly is added. If the loop fails partway, rows
		/// already added stay.
		/// </summary>
		internal void UpdateClasses(Assembly a) 
		{
			Type typ = typeof(WizardPage);
			try 
			{
				Type[] tt = a.GetTypes();
				foreach (Type t in tt) 
				{
					AddWizardPageType(t);
				}
			}
			catch(Exception) 
			{
				//Sorry, just don't want to deal with any errors here...
			}
		}
		/// <summary>
		/// Selecting row 0 raises SelectedIndexChanged, which enables Select. With no rows the
		/// handler is called directly so Select stays disabled.
		/// </summary>
		internal void UpdateClasses() 
		{
			Assembly[] asms = System.AppDomain.CurrentDomain.GetAssemblies();

			foreach(Assembly a in asms) 
				this.UpdateClasses(a);
			if(listView1.Items.Count > 0)
				listView1.Items[0].Selected = true;
			else
				this.listView1_SelectedIndexChanged(null, EventArgs.Empty);
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			if(openFileDialog1.ShowDialog() == DialogResult.OK) 
			{
				// The assembly is loaded from the chosen path.
				Assembly a = System.Reflection.Assembly.LoadFrom(openFileDialog1.FileName);
				UpdateClasses(a);
			}
		}

		/// <summary>
		/// Only the type name column is filled. The same type can be added more than once, and each
		/// row produces its own new page on OK.
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			if(listView1.SelectedItems.Count == 0) return;
			foreach(System.Windows.Forms.ListViewItem i in listView1.SelectedItems) 
			{
				System.Windows.Forms.ListViewItem li = listView2.Items.Add(i.Text);
				li.Tag = i.Tag;
			}
		}

		/// <summary>
		/// Iterates over a copy of the links. A link whose target is no longer in _pages keeps the
		/// target's text as its caption and loses the target; for example, a link to a removed page
		/// titled "Summary" gets Caption "Summary" and TargetPage null.
		/// </summary>
		private void CleanDeadLinks(PageLinkCollection links) 
		{
			ArrayList l = new ArrayList(links);
			foreach(PageLink link in l) 
			{
				if(link.TargetPage != null && !_pages.Contains(link.TargetPage))
				{
					link.Caption = link.TargetPage.Text;
					link.TargetPage = null;
				}
			}
		}

		/// <summary>
		/// Returns without changes when there is no collection or no host.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if(_pages == null || _host == null) return;
			try 
			{
				// Snapshot of the pages before editing. Each kept page is removed from it, and
				// whatever remains is destroyed afterwards.
				ArrayList oldPages = new ArrayList(_pages);
				// EndUpdate is in finally so it pairs with BeginUpdate even when creating or
				// destroying a component throws.
				_pages.BeginUpdate();
				try 
				{
					_pages.Clear();
					foreach(System.Windows.Forms.ListViewItem i in listView2.Items) 
					{
						if(i.Tag == null) continue;
						if(i.Tag is Type) 
						{
							Type t = (Type) i.Tag;
							// The designer host creates the page as a component of the design
							// surface.
							WizardPage p = (WizardPage) _host.CreateComponent(t);
							_pages.Add(p);
						}
							//Entry is actually a page that is being preserved from earlier
						else if(i.Tag is WizardPage) 
						{
							oldPages.Remove(i.Tag);
							_pages.Add((WizardPage) i.Tag);
						}
					}
					foreach(WizardPage p in oldPages) 
					{
						if(p != null)
							_host.DestroyComponent(p);
					}
					
					if(_pages.Count > 0)
					{
						// Wizard-level links take precedence: the workflow chain is built only
						// when the multi option is not both visible and checked. A link is added
						// only for pages that lack one.
						if(multiLinks.Visible && multiLinks.Checked)
						{
							MultiWizard wiz = this.Wizard as MultiWizard;
							if(wiz != null)
							foreach(WizardPage wp in this._pages) 
							{
								if(!wiz.Links.LinkExists(wp))
									wiz.Links.AddLinkTo(wp);
							}
						}
						else if(workflowLinks.Visible && workflowLinks.Checked)
						{
							// Chains pages in list order. For A, B, C this links A to B and B to
							// C, skipping links that already exist.
							WizardPage lastPage = _pages[0];
							for(int i=1;i<_pages.Count;i++) 
							{
								WizardPage p = _pages[i];
								if(!lastPage.PageLinks.LinkExists(p))
									lastPage.PageLinks.AddLinkTo(p);
								lastPage = p;
							}
						}
					}
					// Runs after linking, so the wizard's links and each page's links are both
					// stripped of removed targets.
					MultiWizard mw = this.Wizard as MultiWizard;
					if(mw != null) CleanDeadLinks(mw.Links);

					foreach(WizardPage wp in this._pages) 
					{
						CleanDeadLinks(wp.PageLinks);
					}
				}
				finally 
				{
					_pages.EndUpdate();
				}
			}
			catch(Exception x) 
			{
				MessageBox.Show(x.ToString());
			}
		}

		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.btnAdd.Enabled = this.listView1.SelectedItems.Count > 0;
		}

		/// <summary>
		/// KeyPreview lets the form see Enter (0x0d) and Escape (0x1b) first and map them to OK and
		/// Cancel.
		/// </summary>
		private void WorkflowEditor_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			switch(e.KeyChar) 
			{
				case((char)0x0d):
					btnOK.PerformClick();
					break;
				
				case((char) 0x1b):
					btnCancel.PerformClick();
					break;

			}
		}

		private void listView2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			bool hasSel = listView2.SelectedItems.Count > 0;
			btnRemove.Enabled = hasSel;
			btnMoveDown.Enabled = hasSel;
			btnMoveUp.Enabled = hasSel;
			if(!hasSel) return;

			ListViewItem li = listView2.SelectedItems[0];
		}

		/// <summary>
		/// Works only with a single selection. For the row at index 2: i becomes 1, the row is
		/// removed from index 2 and reinserted at 1.
		/// </summary>
		private void btnMoveUp_Click(object sender, System.EventArgs e)
		{
			try 
			{
				if(listView2.SelectedItems.Count != 1) return;
				System.Windows.Forms.ListViewItem li = listView2.SelectedItems[0];
				int i = li.Index - 1;
				if(i < 0) return;

				listView2.Items.RemoveAt(i+1);
				listView2.Items.Insert(i, li);
			}
			catch(Exception x) 
			{
				MessageBox.Show(x.ToString());
			}
		}

		/// <summary>
		/// For index 1 of 4 rows: i becomes 2. After the removal the old row 2 shifts to 1, so
		/// inserting at 2 places the moved row after it. The last row returns early.
		/// </summary>
		private void btnMoveDown_Click(object sender, System.EventArgs e)
		{
			try 
			{
				if(listView2.SelectedItems.Count != 1) return;
				System.Windows.Forms.ListViewItem li = listView2.SelectedItems[0];
				int i = li.Index+1;
				if(i == listView2.Items.Count) return;

				listView2.Items.RemoveAt(i-1);
				listView2.Items.Insert(i, li);
			}
			catch(Exception x) 
			{
				MessageBox.Show(x.ToString());
			}
		}

		/// <summary>
		/// Copies the selection first because removing rows changes SelectedItems during the loop.
		/// </summary>
		private void btnRemove_Click(object sender, System.EventArgs e)
		{
			if(listView2.SelectedItems.Count == 0) return;
			ArrayList sel = new ArrayList(listView2.SelectedItems);
			foreach(System.Windows.Forms.ListViewItem i in sel) 
			{
				i.Remove();
			}
		}

		/// <summary>
		/// The minimum width fits the visible checkboxes, the button panel, the padding, a 24-pixel
		/// margin and both borders. The minimum height fits both button columns, the splitter, the
		/// link panel when shown, the caption and the borders.
		/// </summary>
		private void PageCollectionEditor_Load(object sender, System.EventArgs e)
		{
			this.MinimumSize = new Size(
				(multiLinks.Visible ? multiLinks.Width:0) + (workflowLinks.Visible ? workflowLinks.Width : 0) + panel2.Width + 
				this.DockPadding.Left + this.DockPadding.Right + 24 + System.Windows.Forms.SystemInformation.Border3DSize.Width * 2,
				(pnlLinks.Visible? pnlLinks.Height:0) + btnAdd.Bottom + btnMoveDown.Bottom + splitter1.Height + 4 + 
				this.DockPadding.Top + this.DockPadding.Bottom + System.Windows.Forms.SystemInformation.CaptionHeight +
				System.Windows.Forms.SystemInformation.Border3DSize.Height * 2);
		}

		/// <summary>
		/// Shrinks the top panel when the lower list gets shorter than its buttons. For example, a
		/// height of 60 against a button bottom of 84 reduces panel1 by 24.
		/// </summary>
		private void PageCollectionEditor_SizeChanged(object sender, System.EventArgs e)
		{
			if(listView2.Height < btnMoveDown.Bottom)
			{
				panel1.Height += listView2.Height-btnMoveDown.Bottom;
			}
		}

	}
}

/*
 * A wizard whose navigation panel lists the active page's links as ToolButtons under a header
 * label, with a back button docked below. Buttons are created on demand, cached in _buttons by
 * index and reused for later pages; when the active page has fewer links, the extra ones are
 * hidden and taken off the panel. Clicking a button traverses the PageLink in its Tag and then
 * reselects the active page. A nested designer lets visible link buttons take mouse clicks at
 * design time.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;



namespace Nordanix.Controls
{
	[Designer(typeof(Nordanix.Controls.WorkflowWizard.WorkflowWizardDesigner))]
    public class WorkflowWizard : WizardBase
    {
        #region WorkflowWizardDesigner

        public class WorkflowWizardDesigner : WizardBase.WizardBaseDesigner
        {
            /// <summary>
            /// Returning true over a visible link button inside the nav panel makes the designer
            /// hand the click to that button; anywhere else the base designer decides.
            /// </summary>
            protected override bool GetHitTest(Point point)
            {
                WorkflowWizard wz = (WorkflowWizard)Control;
                if (wz.navPanel.ClientRectangle.Contains(wz.navPanel.PointToClient(point)))
                {
                    foreach (ToolButton b in wz._buttons)
                    {
                        if (b.Visible)
                        {
                            if (b.ClientRectangle.Contains(b.PointToClient(point)))
                            {
                                return true;
                            }
                        }
                    }
                }

                return base.GetHitTest(point);
            }
        }

        #endregion

        #region Member Variables

        private System.ComponentModel.IContainer components;
		private Nordanix.Controls.ToolButton backButton;
		private System.Windows.Forms.Label buttonHeader;
		private System.Windows.Forms.Panel linkPanel;
        internal System.Collections.ArrayList _buttons;

        #endregion

        #region Constructor

        public WorkflowWizard()
        {
            InitializeComponent();
            _buttons = new System.Collections.ArrayList();
            SetBackButton(backButton);
        }


        #endregion

        #region Component Designer generated code

        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WorkflowWizard));
            this.backButton = new Nordanix.Controls.ToolButton();
            this.buttonHeader = new System.Windows.Forms.Label();
            this.linkPanel = new System.Windows.Forms.Panel();
            this.buttonPanel.SuspendLayout();
            this.pagePanel.SuspendLayout();
            this.pageHeaderPanel.SuspendLayout();
            this.navPanel.SuspendLayout();
            this.SuspendLayout();

            this.buttonPanel.Size = new System.Drawing.Size(170, 376);
            this.picture.Size = new System.Drawing.Size(168, 64);
            this.buttonSpacerPanel.Size = new System.Drawing.Size(168, 40);
            this.pageDockArea.Size = new System.Drawing.Size(382, 336);
            this.currentScreenLabel.Size = new System.Drawing.Size(374, 32);
            this.pagePanel.Location = new System.Drawing.Point(194, 8);
            this.pagePanel.Size = new System.Drawing.Size(382, 376);
            this.navImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("navImages.ImageStream")));
            this.pageHeaderPanel.Size = new System.Drawing.Size(382, 40);
            this.navPanel.Controls.AddRange(new System.Windows.Forms.Control[] {this.linkPanel,
																				   this.buttonHeader,
																				   this.backButton});
            this.navPanel.Size = new System.Drawing.Size(168, 270);


            // 
            // backButton
            // 
            this.backButton.BackColor = System.Drawing.SystemColors.ControlDark;
            this.backButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.backButton.Location = new System.Drawing.Point(0, 251);
            this.backButton.Name = "backButton";
            this.backButton.Size = new System.Drawing.Size(168, 19);
            this.backButton.TabIndex = 2;
            // 
            // buttonHeader
            // 
            this.buttonHeader.BackColor = System.Drawing.SystemColors.ControlDark;
            this.buttonHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonHeader.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.buttonHeader.Name = "buttonHeader";
            this.buttonHeader.Size = new System.Drawing.Size(168, 18);
            this.buttonHeader.TabIndex = 4;
            this.buttonHeader.Text = PropertieClass.GetText("Welcome");
            this.buttonHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // linkPanel
            // 
            this.linkPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.linkPanel.Location = new System.Drawing.Point(0, 18);
            this.linkPanel.Name = "linkPanel";
            this.linkPanel.Size = new System.Drawing.Size(168, 233);
            this.linkPanel.TabIndex = 5;

            this.Controls.AddRange(new System.Windows.Forms.Control[] {this.buttonPanel, this.pagePanel});
            this.Name = "WorkflowWizard";
            this.buttonPanel.ResumeLayout(false);
            this.pagePanel.ResumeLayout(false);
            this.pageHeaderPanel.ResumeLayout(false);
            this.navPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion

        #region Methods

        /// <summary>
        /// Click handler shared by every link button; Tag is cast to PageLink, so it must hold one
        /// or be null, and null does nothing.
        /// </summary>
        protected void DoTraverse(object value, EventArgs e)
        {
            PageLink link = (PageLink)((ToolButton)value).Tag;
            if (link != null)
            {
                link.Traverse();
                SelectActivePage();
            }
        }

        private void HideUnusedButtons(int Count)
        {
            // Buttons from index Count on are hidden and detached but kept in _buttons for reuse;
            // with 5 cached buttons and a page of 3 links, buttons 3 and 4 are hidden.
            for (int i = Count; i < _buttons.Count; i++)
            {
                ToolButton btn = (ToolButton)_buttons[i];
                btn.Visible = false;
                btn.Parent = null;
            }
        }

        protected override void OnActivePageChanged(PageChangeEventArgs e)
        {
            base.OnActivePageChanged(e);
            // Runs after the base handler; with no active page every cached button is hidden.
            if (ActivePage != null)
            {
                HideUnusedButtons(ActivePage.PageLinks.Count);
            }
            else
            {
                HideUnusedButtons(0);
            }
        }

        protected override void OnColorsChanged()
        {
            // Header and back button take AccentColor and LabelColor here, while link buttons only
            // get LabelColor when they are first created.
            buttonHeader.BackColor = AccentColor;
            backButton.BackColor = AccentColor;
            buttonHeader.ForeColor = LabelColor;
            backButton.ForeColor = LabelColor;
        }

        protected override void OnUpdateLinks()
        {
            PerformLinkUpdate(ActivePage.PageLinks);
        }

        public override void UpdateNextPageControl(WizardPage currentPage)
        {
            foreach (PageLink link1 in currentPage.PageLinks)
            {
                UpdateNextPageControl(currentPage, link1);
            }
        }

        public void UpdateNextPageControl(WizardPage currentPage, PageLink updateLink)
        {
            if (updateLink == null)
                return; 

            // Buttons re-parents and shows the button before its properties are set from the link,
            // so the Visible check below sees the state after those properties are applied.
            ToolButton linkbtn = Buttons(updateLink.Index);
            SetButtonPropertiesFromPageLink(linkbtn, updateLink);
            if(linkbtn.Visible)
            {
                // Each slot is 20 pixels, starting one pixel under the header, and every earlier
                // invisible link moves the button up 20; header bottom 18, index 3 with link 1
                // hidden gives 3*20+1+18-20 = 59.
                int top = (updateLink.Index*20)+1 + this.buttonHeader.Bottom;
                for (int a=0; a < updateLink.Index; a++) 
                {
                    if (!currentPage.PageLinks[a].Visible)
                    {
                        top -= 20;
                    }
                }
                linkbtn.Top = top;
            }
        }

        protected internal override void UpdatePageInfo()
        {
            base.UpdatePageInfo();
            if (ActivePage != null)
            {
                buttonHeader.Text = ActivePage.Text;

            }
            else
            {
                // With no active page the header falls back to the literal text Welcome.
                buttonHeader.Text = "Welcome";
            }
        }

        internal ToolButton Buttons(int index)
        {
            // A negative index yields null; any index at or past the cache end creates one button
            // and appends it, so index 5 with 2 cached buttons gives a new button stored at
            // position 2.
            if (index < 0)
                return null;


            ToolButton linkbtn;
            if (index >= _buttons.Count)
            {
                linkbtn = new ToolButton();
                linkbtn.Height = 19;
                linkbtn.TextAlign = ContentAlignment.MiddleLeft;
                linkbtn.ForeColor = LabelColor;
                linkbtn.Dock = DockStyle.Top;
                linkPanel.Controls.Add(linkbtn);
                linkbtn.Margin = 4;
                linkbtn.ImageList = navImages;
                linkbtn.Click += new EventHandler(this.DoTraverse);
                _buttons.Add(linkbtn);
            }
            else
            {
                linkbtn = (ToolButton)_buttons[index];
                // Re-adding puts a cached button back on linkPanel after HideUnusedButtons cleared
                // its Parent.
                linkPanel.Controls.Add(linkbtn);
            }

            // Every button handed out is made visible, whatever state it was left in.
            linkbtn.Visible = true;
            return linkbtn;
        }



        #endregion
    }
}

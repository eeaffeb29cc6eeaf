/*
 * A Windows Forms container that accepts only DripDropPanel children, stacks them in tab order at
 * the top or bottom, and in Fill layout sizes the expanded panels to share the container's height.
 * When multiple expansion is disallowed, expanding one panel collapses every other, and the panel
 * left open is tracked in _lastExpanded. Handlers on the shared DripDropPanel.Manager suspend
 * layout when an animation step begins and resume it when the step ends, so each step produces one
 * layout pass. OnLayout then lets every panel animate and recomputes Fill sizes. _initializing,
 * set through BeginInit/EndInit and during OnCreateControl, keeps setters and OnLayout from laying
 * out mid-setup.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Nordanix.Controls
{
	/// <summary>
	/// This is the storage class for our panel controls.
	/// </summary>
	[Designer(typeof(DripDropPanelControlDesigner))]
	[ToolboxBitmap(typeof(DripDropContainer), "Panels.DripDropContainer.bmp")]
	public class DripDropContainer : ContainerControlBase, ISupportInitialize
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		/// <summary>
		/// Our comparer for DripDropPanel collections.
		/// </summary>
		protected static DripDropPanelComparer tabOrderComparer = new DripDropPanelComparer();

        /// <summary>
        /// Limits what can be dropped onto this container on the design surface to DripDropPanel
        /// controls.
        /// </summary>
        protected internal class DripDropPanelControlDesigner : System.Windows.Forms.Design.ParentControlDesigner
        {
            public override bool CanParent(System.Windows.Forms.Control control)
            {
                return control is DripDropPanel;
            }
            public override bool CanParent(System.Windows.Forms.Design.ControlDesigner controlDesigner)
            {
                return controlDesigner.Control is DripDropPanel;
            }
        }

        protected class DripDropPanelComparer : IComparer
		{
			public int Compare( object x, object y )
			{
				// Sorts ascending by TabIndex; for TabIndex 2 against 5 it returns -3, so the
				// first panel sorts earlier.
				return ((Control)x).TabIndex - ((Control)y).TabIndex;
			}
		}

		private DripDropPanelLayout _buttonLayout = DripDropPanelLayout.Fill;
		/// <summary>
		/// The panel kept open when multiple expansion is disallowed; it is null before any is
		/// chosen and after that panel is removed.
		/// </summary>
		private DripDropPanel _lastExpanded;
		private bool _initializing = false;
		private bool _disallowMultiple = true;
		private bool _AnimatePanels = true;

		public DripDropContainer() : base()
		{
			InitializeComponent();

			// The Manager is static, so these handlers outlive the control unless Dispose removes
			// them; a new delegate with the same target and method matches the one added.
			DripDropPanel.Manager.AnimationStepBegin += new EventHandler(OnStepBegin);
			DripDropPanel.Manager.AnimationStepEnd += new EventHandler(OnStepEnd);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				DripDropPanel.Manager.AnimationStepBegin -= new EventHandler(OnStepBegin);
				DripDropPanel.Manager.AnimationStepEnd -= new EventHandler(OnStepEnd);
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		#region Overrides
		public void BeginInit() 
		{
			_initializing = true;
		}

		public void EndInit() 
		{
			_initializing = false;
		}

		[DefaultValue(DripDropPanelLayout.Fill)]
		public DripDropPanelLayout DripDropPanelLayout
		{
			get { return _buttonLayout; }
			set
			{
				// Assigning the current value does nothing, and while initializing the new layout
				// is stored without being applied.
				if (value != _buttonLayout)
				{
					_buttonLayout = value;
					if (!_initializing)
						DoLayout();
				}
			}
		}

		[DefaultValue(true)]
		public bool AnimatePanels
		{
			get { return _AnimatePanels; }
			set { _AnimatePanels = value; }
		}

		[DefaultValue(true)]
		public bool DisallowMultipleExpansion
		{
			get { return _disallowMultiple; }
			set
			{
				if (value != _disallowMultiple)
				{
					_disallowMultiple = value;
					if (!_initializing)
					{
						// Only switching the option on acts here; switching it off leaves panels
						// as they are. If _lastExpanded is null, every panel ends up collapsed.
						if (value)
						{
							if (DesignMode || !_AnimatePanels)
								CollapseOthers(_lastExpanded);
							else
								OnExpanded(_lastExpanded);
						}
					}
				}
			}
		}

		[Browsable(false)]
		public ArrayList DripDropPanels
		{
			get
			{
				// A fresh copy of Controls sorted by tab order on every call, so sorting or
				// editing it never reorders the real child collection.
				ArrayList al=new ArrayList(Controls);
				al.Sort(tabOrderComparer);
				return al;
			}
		}


		/// <summary>
		/// Forces the other panels to collapse immediately.  This is used by the designer to get the
		///			panels to look on the design surface as you would expect.
		/// </summary>
		protected internal void CollapseOthers(DripDropPanel panel)
		{
			// The cast in foreach relies on OnControlAdded having rejected every child that isn't
			// a DripDropPanel.
			foreach(DripDropPanel p in Controls)
				p.IsCollapsed = (p != panel);
		}

		private void OnStepBegin(object sender, EventArgs e)
		{
			// Paired with OnStepEnd so that size changes made during one animation step are laid
			// out once, when the step ends.
			SuspendLayout();
		}

		private void OnStepEnd(object sender, EventArgs e)
		{
			ResumeLayout(true);
		}

		protected internal void AdjustPanelSizes()
		{
			// Sizes are only recomputed in Fill layout; Top and Bottom keep each panel's own
			// height.
			if (_buttonLayout != DripDropPanelLayout.Fill)
				return;

			DripDropPanel p;
			ArrayList al=new ArrayList();
			int height = Height;
			int newHeight;
			bool assignedLast = false;

			// Animating and collapsed panels keep their height, which is taken off the space that
			// the remaining panels share.
			foreach(DripDropPanel item in DripDropPanels)
			{
				if (item.IsAnimating || (item.State == DripDropState.Collapsed))
					height -= item.Height;
				else
					al.Add(item);				
			}

			if (al.Count == 0)
				return;

			for(int i = 0; i < al.Count; i++)
			{
				p = (DripDropPanel)al[i];

				// Last one gets difference if there's any left
				if (i == (al.Count-1) && (p.State != DripDropState.Collapsed))
				{
					height = Height;
					foreach(DripDropPanel item in Controls)
						if (item != p)
							height -= item.Height;
					newHeight = height;
					assignedLast = true;
				}
			    else
					newHeight = (height / al.Count);

				p.BeginUpdate();
				p.Height = newHeight;
				p.EndUpdate();
			}

            // Attempt one more check for whitespace on the display.
			if (!assignedLast && _lastExpanded != null)
			{
				newHeight = Height;
				p = _lastExpanded;

				foreach(DripDropPanel item in Controls)
					if (item != p)
						newHeight -= item.Height;

				p.BeginUpdate();
				p.Height = newHeight;
				p.EndUpdate();
			}
		}
		#endregion Overrides
		#region Internal methods

		/// <summary>
		/// In Fill layout, the client height left after the headers of collapsed panels, and also
		/// collapsing ones when expansion is exclusive, is split among the rest. With height 300,
		/// three panels and one collapsed with a header of 20, this gives 280 / 2 = 140. Other
		/// layouts return the panel's ExpandedSize.
		/// </summary>
		public double DesiredPanelHeight(DripDropPanel panel)
		{
			if (DripDropPanelLayout == DripDropPanelLayout.Fill)
			{
				int height = ClientSize.Height;
				int count = Controls.Count;

				foreach(DripDropPanel p in Controls)
					if ((p.State == DripDropState.Collapsed) ||
						((DisallowMultipleExpansion) && (p.State == DripDropState.Collapsing)))
					{
						count--;
						height -= p.HeaderSize;
					}

				if (count==0)
					return (double)height + panel.HeaderSize;

				return ((double)height / count);
			}

			return panel.ExpandedSize;
		}
		
		protected bool IsOnlyExpanded(DripDropPanel panel)
		{
			// Also true when the panel is the only child or isn't a child at all.
			foreach(DripDropPanel dd in Controls)
				if ((dd!=panel) && !dd.IsCollapsed)
					return false;
			
			return true;
		}

		/// <summary>
		/// Collapses all panels but the given one when multiple expansion is disallowed.
		/// </summary>
		protected internal void OnExpanded(DripDropPanel panel)
		{
			// With multiple expansion allowed nothing changes, not even _lastExpanded.
			if (!DisallowMultipleExpansion)
				return;

			_lastExpanded = panel;
			foreach(DripDropPanel p in DripDropPanels)
				p.IsCollapsed = (p != panel);
		}

		#endregion Internal methods

		#region Control methods

        protected void UpdateDripDropPanelLayout()
        {
            // In design mode docking is left alone, so the designer's placement is kept.
            if (DesignMode)
                return;

            SuspendLayout();

            ArrayList al = DripDropPanels;

            try
            {
                switch (_buttonLayout)
                {
                    // Each panel is docked to the top and brought to the front in tab order, which
                    // keeps the stack following TabIndex.
                    case DripDropPanelLayout.Top:
                    case DripDropPanelLayout.Fill:
                        foreach (DripDropPanel p in al)
                        {
                            p.Dock = DockStyle.Top;
                            p.BringToFront();
                        }
                        break;

                    case DripDropPanelLayout.Bottom:

                        // Bottom docking walks the same order but sends each panel to the back
                        // instead.
                        foreach (DripDropPanel p in al)
                        {
                            p.Dock = DockStyle.Bottom;
                            p.SendToBack();
                        }
                        break;
                }
            }
            finally
            {
                this.ResumeLayout(true);
            }
        }

        public void DoLayout()
        {
            // This outer suspend nests with the one in UpdateDripDropPanelLayout, so layout runs
            // once, when this outer ResumeLayout is reached.
            SuspendLayout();

            try
            {
                UpdateDripDropPanelLayout();
            }
            finally
            {
                ResumeLayout(true);
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // Keeps OnLayout and the setters from reacting while panels are collapsed here; the
            // single DoLayout afterwards applies the result.
            _initializing = true;

            try
            {
                if ((Controls.Count > 0) && DisallowMultipleExpansion)
                {
                    ArrayList al = DripDropPanels;

                    // The first panel in tab order becomes the one left expanded.
                    _lastExpanded = (DripDropPanel)al[0];

                    if (DisallowMultipleExpansion)
                        CollapseOthers(_lastExpanded);
                }
            }
            finally
            {
                _initializing = false;
            }

            DoLayout();
        }

		protected override void OnLayout(LayoutEventArgs e)
		{
			// Let every panel update its animation state before the sizes are adjusted.
            if (!_initializing)
            {
                // Each panel gets an animation step before Fill sizes are computed, so
                // AdjustPanelSizes sees current heights and states.
                foreach (DripDropPanel p in DripDropPanels)
                    p.OnAnimate(this, new AnimateEventArgs(true));

                if (DripDropPanelLayout == DripDropPanelLayout.Fill)
                    AdjustPanelSizes();
            }

			base.OnLayout(e);
		}

        /// <summary>
        /// Raises the <see cref="ContainerControlBase.ControlAdded"/> event.
        /// </summary>
        /// <param name="e">
        ///		A <see cref="ControlEventArgs"/> that contains the event data.
        /// </param>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            DripDropPanel newPanel = e.Control as DripDropPanel;

            // The exception is thrown before base.OnControlAdded, so the ControlAdded event is not
            // raised for a rejected control.
            if (newPanel == null)
                throw new ArgumentException("Only DripDropPanel controls allowed in this container.", "Control");

            if (DisallowMultipleExpansion)
            {
                // The first panel added is expanded and remembered; later ones start collapsed
                // unless they are already the remembered panel.
                if (Controls.Count == 1)
                {
                    _lastExpanded = newPanel;
                    newPanel.ExpandImmediately();
                }
                else if (newPanel != _lastExpanded)
                    newPanel.CollapseImmediately();
            }

            DoLayout();

            base.OnControlAdded(e);
        }

        /// <summary>
        /// Raises the <see cref="ContainerControlBase.ControlRemoved"/> event.
        /// </summary>
        /// <param name="e">
        ///		A <see cref="ControlEventArgs"/> that contains the event data.
        /// </param>
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);

            DripDropPanel dd = e.Control as DripDropPanel;

            // Clearing the reference keeps DisallowMultipleExpansion and AdjustPanelSizes from
            // acting on a panel no longer in the container.
            if (dd == _lastExpanded)
            {
                _lastExpanded = null;
            }

            DoLayout();
        }
		#endregion

	}
}

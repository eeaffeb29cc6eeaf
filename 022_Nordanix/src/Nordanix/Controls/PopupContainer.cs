/*
 * Shows this borderless form as a popup attached to an owner control, below it or above it, either
 * at once or by growing its height through queued animation actions. While shown, it handles
 * events of the owner and of every ancestor, hiding itself as the HideOn flags say. Hide removes
 * those handlers. WndProc keeps activation on the owner's form unless AllowMouseActivate is set.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Nordanix.Controls
{
	public class PopupContainer : BorderlessForm
	{
		private Nordanix.Controls.AnimationManager animationManager1;
		private Nordanix.Controls.ControlAnimator controlAnimator1;
		private Nordanix.Controls.ActionQueue actionQueue1;
		private IContainer components;

		private bool _HideOnParentMoved;
		private bool _HideOnUnfocus = true;
		private bool _HideOnParentMouseDown;
		private bool _HideOnParentResized;
		private bool _HideOnFocusChanged;
		private bool _AllowMouseActivate = false;
		private bool _Animate;
		private Control _Owner;
		private Point _Offset;
		/// <summary>
		/// Show and Hide copy this into the animator before each animated run, so the 150 ms
		/// Duration set in InitializeComponent is always replaced.
		/// </summary>
		private TimeSpan _AnimationDuration = TimeSpan.FromSeconds(.15);

		public event EventHandler PopupFinished;
		public event EventHandler PopupStarted;
		public event HidePopupEventHandler HideFromMouseClick;

		public PopupContainer()
		{
			InitializeComponent();
			this.Enabled = true;
			SetStyle(ControlStyles.Selectable, true);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.animationManager1 = new Nordanix.Controls.AnimationManager(this.components);
			this.controlAnimator1 = new Nordanix.Controls.ControlAnimator(this.components);
			this.actionQueue1 = new Nordanix.Controls.ActionQueue(this.components);
			this.animationManager1.Frequency = System.TimeSpan.Parse("00:00:00.0300000");
			this.controlAnimator1.AnimationManager = this.animationManager1;
			this.controlAnimator1.Control = this;
			this.controlAnimator1.Duration = System.TimeSpan.Parse("00:00:00.1500000");
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(48, 8);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PopupContainer";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
		}
		public TimeSpan AnimationDuration
		{
			get
			{
				return _AnimationDuration;
			}

			set
			{
				_AnimationDuration = value;
			}
		}

		/// <summary>
		/// The designer writes AnimationDuration only when it differs from the 0.15 second default.
		/// </summary>
		private bool ShouldSerializeAnimationDuration()
		{
			return _AnimationDuration.TotalSeconds != .15;
		}

		[DefaultValue(true)]
		public bool HideOnDeactivate
		{
			get { return _HideOnUnfocus; }
			set { _HideOnUnfocus = value; }
		}

		[DefaultValue(false)]
		public bool HideOnParentMoved
		{
			get { return _HideOnParentMoved; }
			set { _HideOnParentMoved = value; }
		}

		[DefaultValue(false)]
		public bool HideOnParentMouseDown
		{
			get { return _HideOnParentMouseDown; }
			set { _HideOnParentMouseDown = value; }
		}
		[DefaultValue(false)]
		public bool HideOnParentResized
		{
			get { return _HideOnParentResized; }
			set { _HideOnParentResized = value; }
		}
		[DefaultValue(false)]
		public bool HideOnFocusChanged
		{
			get { return _HideOnFocusChanged; }
			set { _HideOnFocusChanged = value; }
		}
		[DefaultValue(false)]
		public bool AllowMouseActivate
		{
			get { return _AllowMouseActivate; }
			set { _AllowMouseActivate = value; }
		}
		protected bool Animate
		{
			get { return _Animate; }
		}
		protected virtual void OnHideFromMouseClick(HidePopupEventArgs e)
		{
			if(HideFromMouseClick != null)
				HideFromMouseClick(this, e);
		}
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
        }
        protected override void OnDeactivate(EventArgs e)
		{
			if (_HideOnUnfocus)
				this.Hide(false);
			base.OnDeactivate(e);
		}

		protected override void WndProc(ref Message m)
		{
			const int WM_MOUSEACTIVATE = 0x21;
			switch(m.Msg)
			{
				case NativeMethods.WM_ACTIVATE:
					// On activation (low byte of wParam nonzero) where lParam, the window losing
					// activation, is the owner's form, activation is handed straight back to that
					// form and the message is not passed on, unless mouse activation is allowed.
					if ((((int)m.WParam & 0xFF) != 0) && m.LParam == _Owner.FindForm().Handle)
					{
						if (!AllowMouseActivate) 
						{
							NativeMethods.SetActiveWindow(m.LParam);
							break;
						}
					}
					base.WndProc (ref m);
					break;
				case WM_MOUSEACTIVATE:
					// A click on the popup then neither activates it nor reaches it as a mouse
					// message.
					if(!AllowMouseActivate)
					{
						m.Result = new IntPtr(3); // MA_NOACTIVATEANDEAT
						break;
					}
					base.WndProc(ref m);
					break;
				default:
					base.WndProc (ref m);
					break;
			}
		}

		private void HandlePopupFinished(object sender, EventArgs e)
		{
			OnPopupFinished(e);
		}
		private void HandlePopupStarted(object sender, EventArgs e)
		{
			OnPopupStarted(e);
		}
		protected virtual void OnPopupFinished(EventArgs e)
		{
			if (PopupFinished != null)
				PopupFinished(this, e);
		}
		protected virtual void OnPopupStarted(EventArgs e)
		{
			if (PopupStarted != null)
				PopupStarted(this, e);
	
		}
		/// <summary>
		/// Example: an offset mapping to screen y 700 with Height 100 gives a bottom of 800, which
		/// fails on a screen whose bounds end at 768.
		/// </summary>
		public bool SufficientSpaceToDropDown(Control owner, Point offset)
		{
			Point ScreenCoord = owner.PointToScreen(offset);
			Screen screen = Screen.FromPoint(ScreenCoord);
			if (screen == null) return false;
			Rectangle PopupRect = new Rectangle(ScreenCoord, new Size(this.Width, this.Height));
			return (PopupRect.Bottom <= screen.Bounds.Bottom);
		}
		/// <summary>
		/// Drops down from the owner's lower-left corner when it fits; otherwise it drops up from
		/// the owner's top-left, so the popup's bottom meets the owner's top.
		/// </summary>
		public void Show(Control owner, bool animate)
		{
			Point p = new Point(0, owner.Height);
			if(SufficientSpaceToDropDown(owner, p))
			{
				this.Show(owner, p, animate, false);
			}
			else
			{
				this.Show(owner, Point.Empty, animate, true);
			}
		}
		public void Show(Control owner, Point offset, bool animate)
		{
			this.Show(owner, offset, animate, false);
		}
		public void Show(Control owner, Point offset, bool animate, bool dropUpInsteadOfDown)
		{
			// Cache values
			_Owner = owner;
			_Animate = animate;
			_Offset = offset;
			Point ScreenCoord = owner.PointToScreen(offset);
			// When dropping up, the top edge is the screen Y minus the height, e.g. 700 - 100 =
			// 600.
			int shownY = dropUpInsteadOfDown ? ScreenCoord.Y - this.Height : ScreenCoord.Y;

			// Set position
			base.Location = animate ? ScreenCoord : new Point(ScreenCoord.X, shownY);

			// Register for parent changed events
			HookEvents(owner);

			// Local vars
			int finalHeight = this.Height;

			// Set the popup defaults
			if (animate)
			{
				// finalHeight was read just before, so it keeps the size to grow back to. Dropping
				// up animates Y and Height together toward the rectangle ending at ScreenCoord.Y;
				// dropping down only grows the height.
				this.Height = 0;
				// Start to animate
				actionQueue1.Clear();
				controlAnimator1.Duration = AnimationDuration;
				actionQueue1.Enqueue(new ActionQueue.FireEventAction(new EventHandler(this.HandlePopupStarted), new object[] { this, EventArgs.Empty }));
				if (dropUpInsteadOfDown)
					controlAnimator1.EnqueueAnimate(actionQueue1, new Rectangle(ScreenCoord.X, ScreenCoord.Y - finalHeight, this.Width, finalHeight), ControlAnimator.AnimationType.Height|ControlAnimator.AnimationType.Y);
				else
					controlAnimator1.EnqueueAnimateHeight(actionQueue1, finalHeight);
				actionQueue1.Enqueue(new ActionQueue.FireEventAction(new EventHandler(this.HandlePopupFinished), new object[] { this, EventArgs.Empty }));
			}
			else
			{
				// Both events fire back to back; ResumeLayout runs even if a handler throws.
				this.SuspendLayout();
				try
				{
					OnPopupStarted(EventArgs.Empty);
					OnPopupFinished(EventArgs.Empty);
				}
				finally
				{
					this.ResumeLayout(true);
				}
			}

			// Make visible
			if (HideOnFocusChanged)
			{
				// The popup is shown at its final bounds by a queued action, placed after any
				// animation actions already queued.
				actionQueue1.Enqueue(new ShowNoActivateAction(this, ScreenCoord.X, shownY, this.Width, finalHeight));
			}
			else
				this.Show();
		}
		protected class ShowNoActivateAction : ActionQueue.Action
		{
			PopupContainer Control;
			int X, Y, Width, Height;
			public ShowNoActivateAction(PopupContainer ctrl, int x, int y, int w, int h)
			{
				Control = ctrl;
				X = x;
				Y = y;
				Width = w;
				Height = h;
			}
			public override void Go()
			{
				Control.ShowNoActivate(X, Y, Width, Height);
				Control.Update();
				this.Finished();
			}
		}
		/// <summary>
		/// An animated hide shrinks to 0, hides, then restores the old height while invisible,
		/// because the next Show reads Height as the size to grow to.
		/// </summary>
		public void Hide(bool animate)
		{
			if (_Owner != null)
				UnhookEvents(_Owner);
		
			if (animate)
			{
				int finalHeight = this.Height;
				actionQueue1.Clear();
				controlAnimator1.Duration = AnimationDuration;
				controlAnimator1.EnqueueAnimateHeight(actionQueue1, 0);
				actionQueue1.Enqueue(new ActionQueue.ChangeVisibilityAction(this, false));
				// Reset the height when the popup is not visible
				actionQueue1.Enqueue(new ActionQueue.ChangeHeightAction(this, finalHeight));
			}
			else
			{
				this.Visible = false;
				if(HideOnFocusChanged)
				{
					actionQueue1.Enqueue(new ActionQueue.ChangeVisibilityAction(this, false));
				}
			}
		}
		protected void HideWithPreviousAnimation()
		{
			this.Hide(_Animate);
		}
		/// <summary>
		/// Recurses up the parent chain, so moving, clicking, hiding or deactivating any ancestor
		/// reaches these handlers.
		/// </summary>
		private void HookEvents(Control owner)
		{
			if (owner is Form)
			{
				((Form)owner).Deactivate  += new EventHandler(OnOwnerDeactivate);
			}
			owner.LocationChanged += new EventHandler(OnOwnerLocationChanged);
			owner.LostFocus += new EventHandler(OnOwnerLostFocus);
			owner.MouseDown += new MouseEventHandler(OnOwnerMouseDown);
			owner.VisibleChanged += new EventHandler(OnOwnerVisibleChanged);
			// Show sets _Owner before hooking starts, so only the owner itself, not its ancestors,
			// gets the SizeChanged handler.
			if(owner == _Owner)
				owner.SizeChanged += new EventHandler(OnOwnerSizeChanged);
			if (owner.Parent != null)
				this.HookEvents(owner.Parent);
		}
		private void UnhookEvents(Control owner)
		{
			if (owner is Form)
			{
				((Form)owner).Deactivate  -= new EventHandler(OnOwnerDeactivate);
			}
			owner.LocationChanged -= new EventHandler(OnOwnerLocationChanged);
			owner.LostFocus -= new EventHandler(OnOwnerLostFocus);
			owner.MouseDown -= new MouseEventHandler(OnOwnerMouseDown);
			owner.VisibleChanged -= new EventHandler(OnOwnerVisibleChanged);
			if(owner == _Owner)
				owner.SizeChanged -= new EventHandler(OnOwnerSizeChanged);
			if (owner.Parent != null)
				this.UnhookEvents(owner.Parent);
		}
		/// <summary>
		/// Moving any ancestor lands here too; unless HideOnParentMoved is set, the popup is placed
		/// again at _Offset converted through the owner.
		/// </summary>
		private void OnOwnerLocationChanged(object sender, EventArgs e)
		{
			if (HideOnParentMoved)
			{
				this.Hide(false);
			}
			else
			{
				// Need to update popup position, as parent has moved
				if(!_Owner.IsDisposed)
					this.Location = _Owner.PointToScreen(_Offset);
			}
		}
		private void OnOwnerSizeChanged(object sender, EventArgs e)
		{
			if(this.HideOnParentResized)
				this.Hide(false);
		}
		/// <summary>
		/// Hides only when a form other than the popup and the owner's form became active.
		/// </summary>
		private void OnOwnerDeactivate(object sender, EventArgs e)
		{
			// Check that the popup does not have focus
			if ((Form.ActiveForm != this) && (Form.ActiveForm != _Owner.FindForm()))
				this.Hide(false);
		}
		private void OnOwnerLostFocus(object sender, EventArgs e)
		{
			if (HideOnFocusChanged)
				this.Hide(false);
		}
		/// <summary>
		/// Handlers see the clicked control (the owner or an ancestor) and the point in its client
		/// coordinates, and can set AllowHide to false to keep the popup open.
		/// </summary>
		private void OnOwnerMouseDown(object sender, MouseEventArgs e)
		{
			if (HideOnParentMouseDown)
			{
				HidePopupEventArgs ea = new HidePopupEventArgs((Control)sender, new Point(e.X, e.Y));
				this.OnHideFromMouseClick(ea);
				if (ea.AllowHide) this.Hide(false);
			}
		}
		/// <summary>
		/// Any visibility change of the owner or an ancestor, shown or hidden, hides the popup.
		/// </summary>
		private void OnOwnerVisibleChanged(object sender, EventArgs e)
		{
			this.Hide(false);
		}
	}
    public class HidePopupEventArgs : EventArgs
    {
        public readonly System.Windows.Forms.Control Control;
        public readonly Point Point;
        public bool AllowHide { set { _AllowHide = value; } get { return _AllowHide; } }
        private bool _AllowHide = true;

        public HidePopupEventArgs(System.Windows.Forms.Control ctrl, Point p)
        {
            Control = ctrl;
            Point = p;
        }
    }
}

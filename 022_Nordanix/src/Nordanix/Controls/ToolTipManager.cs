/*
 * Stores a tooltip string per control, exposed as an extender property, and shows it in a tip
 * window after the mouse rests on that control. Setting a non-empty string hooks the control's
 * mouse events. Mouse moves restart a NativeTimer, and when it fires ShowToolTip raises the
 * ToolTip event, checks the cursor and displays the text. A shown tip is hidden when the cursor
 * leaves the reported bounds, on a button press, or when the parent form deactivates. MouseSniffer
 * calls the same handlers for disabled controls. _last, _bounds and _ActiveControl carry the state
 * between these calls.
 */
namespace Nordanix.Controls {
    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Security.Permissions;

    /// <summary>
    /// ProvideProperty, together with GetToolTip and SetToolTip, gives each control a ToolTip
    /// property in the designer; CanExtend accepts any Control.
    /// </summary>
    [ProvideProperty("ToolTip", typeof(Control))]
    public class ToolTipManager : Component, IExtenderProvider {
        private Tip _TipWindow;
        private NativeTimer _Timer;

        private bool _Active = true;
        private const int DEFAULT_AUTO_POP_DELAY = 5000;
        private int _AutoPopDelay = DEFAULT_AUTO_POP_DELAY;
        private const int DEFAULT_INITIAL_DELAY = 500;
        private int _InitialDelay = DEFAULT_INITIAL_DELAY;
        private const int DEFAULT_RESHOW_DELAY = 100;
        private int _ReshowDelay = DEFAULT_RESHOW_DELAY;
        private bool _ShowAlways = true;
        private bool _DelayHide = true;

        /// <summary>
        /// Maps each control to its non-empty tooltip text; having a key here means that control's
        /// mouse events are hooked.
        /// </summary>
        private Hashtable _ToolTips = new Hashtable();

        private ToolTipStyle _Style;

        public ToolTipManager() : this(null) {
        }

        public ToolTipManager(IContainer container) {
            if (container != null) {
                container.Add(this);
            }
            _TipWindow = new Tip();
            _Timer = new NativeTimer();
            // The timer starts stopped; the first mouse move over a control with a tooltip starts
            // it with InitialDelay.
            _Timer.Enabled = false;
            _Timer.Interval = DEFAULT_INITIAL_DELAY;
            _Timer.Tick += new EventHandler(TimerFired);
            // The sniffer holds only a weak reference, and the registration is undone in Dispose.
            MouseSniffer.AddManager(this);
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                // Clearing _Active first makes every mouse handler return early during and after
                // teardown.
                _Active = false;
                if (_TipWindow != null) {
                    _TipWindow.Dispose();
                    _TipWindow = null;
                }
                if (_Timer != null) {
                    _Timer.Dispose();
                    _Timer = null;
                }
                // Unregistering lets MouseSniffer remove its message filter once no manager
                // remains.
                MouseSniffer.RemoveManager(this);
            }
            base.Dispose(disposing);
        }

        [Description("Gets or sets a value indicating whether the ToolTip is currently active."), DefaultValue(true)]
        public bool Active {
            get { return _Active; }
            set {
                if (value != _Active) {
                    _Active = value;
                    // Turning off hides the tip and stops the timer. Turning on starts the timer
                    // with InitialDelay; when it fires, ShowToolTip does nothing if _last is null.
                    if (!_Active) {
                        HideToolTip();
                        _Timer.Stop();
                    } else {
                        _Timer.Interval = _InitialDelay;
                        _Timer.Start();
                    }
                }
            }
        }
        [Description("Gets or sets the period of time the ToolTip remains visible if the mouse pointer is stationary within a control with specified ToolTip text."), DefaultValue(DEFAULT_AUTO_POP_DELAY)]
        public int AutoPopDelay {
            get { return _AutoPopDelay; }
            set { _AutoPopDelay = value; }
        }
        [Description("Gets or sets the time that passes before the ToolTip appears."), DefaultValue(DEFAULT_INITIAL_DELAY)]
        public int InitialDelay {
            get { return _InitialDelay; }
            set {
                _InitialDelay = value;
                // Values below 1 throw from NativeTimer.Interval.
                _Timer.Interval = value;
            }
        }
        [Description("Gets or sets the length of time that must transpire before subsequent ToolTip windows appear as the mouse pointer moves from one control to another."), DefaultValue(DEFAULT_RESHOW_DELAY)]
        public int ReshowDelay {
            get { return _ReshowDelay; }
            set { _ReshowDelay = value; }
        }
        [Description("Gets or sets a value indicating whether a ToolTip window is displayed even when its parent control is not active."), DefaultValue(true)]
        public bool ShowAlways {
            get { return _ShowAlways; }
            set { _ShowAlways = value; }
        }
        [Description("Gets or sets the Font for the ToolTip window.")]
        public Font Font {
            get { return _TipWindow.Font; }
            set { _TipWindow.Font = value; }
        }
        [Description("Gets or sets the setting for automatically hiding the ToolTip after a delay."), DefaultValue(true)]
        public bool DelayHide {
            get { return _DelayHide; }
            set { _DelayHide = value; }
        }
        [Description("Gets or sets the style of the ToolTip window. Use the Custom style along with the SizeToolTip and PaintToolTip for custom tips.")]
        public ToolTipStyle Style {
            get { return _Style; }
            set {
                if (value != _Style) {
                    // Font and DropShadow are read from the old window so that the replacement
                    // keeps them.
                    Font f = _TipWindow.Font;
                    bool d = _TipWindow.DropShadow;
                    if (_Style == ToolTipStyle.Custom) {
                        // The custom handlers are detached before the old window is disposed, so
                        // its event delegates no longer point back at this manager.
                        _TipWindow.Paint -= new PaintEventHandler(TipWindowPaint);
                        _TipWindow.GetSize -= new SizeEventHandler(TipWindowSize);
                    }
                    _TipWindow.Dispose();

                    _Style = value;
                    // Balloon gets a BalloonTip and every other style gets a plain Tip; Custom
                    // also turns on CustomPaint and attaches the size and paint handlers.
                    if (_Style == ToolTipStyle.Balloon) {
                        _TipWindow = new BalloonTip();
                    } else {
                        _TipWindow = new Tip();
                    }

                    _TipWindow.Font = f;
					_TipWindow.DropShadow = d;
                    if (_Style == ToolTipStyle.Custom) {
                        _TipWindow.CustomPaint = true;
                        _TipWindow.Paint += new PaintEventHandler(TipWindowPaint);
                        _TipWindow.GetSize += new SizeEventHandler(TipWindowSize);
                    }
                }
            }
        }

        public bool DropShadows {
            get { return _TipWindow.DropShadow; }
            set { _TipWindow.DropShadow = value; }
        }

        #region IExtenderProvider Members
        public bool CanExtend(object value) {
            return (value is Control);
        }

        #region ToolTip properties
        /// <summary>
        /// The getter returns an empty string for controls without a tip, and GetToolTip reports
        /// that value.
        /// </summary>
        protected string this[Control c] {
            get {
                if (_ToolTips.Contains(c)) {
                    return (string)_ToolTips[c];
                }
                return "";
            }
            set {
                // Null or empty removes the entry and its hooks. It also forgets the control as
                // the shown or last-hovered one, so a timer firing later has no target.
                if ((value == "") || (value == null)) {
                    if (_ToolTips.Contains(c)) {
                        UnhookEvents(c);
                        _ToolTips.Remove(c);
                    }
                    if (this._ActiveControl == c) {
                        HideToolTip();
                        _ActiveControl = null;
                    }
                    if (_last == c) {
                        _last = null;
                    }
                } else {
                    // Hooking only on the first insert keeps one set of handlers per control;
                    // later sets just replace the text.
                    if (!_ToolTips.Contains(c)) {
                        HookEvents(c);
                    }
                    _ToolTips[c] = value;
                }
            }
        }
        
        public bool ContainsToolTip(Control c) {
            return _ToolTips.Contains(c);
        }
        
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Control CurrentToolTipControl {
            // Read by MouseSniffer to decide whether a disabled hovered control should get a
            // leave.
            get { return _last; }
        }

        [DefaultValue("")]
        public string GetToolTip(Control control) {
            return this[control];
        }

        public void SetToolTip(Control control, string toolTip) {
            this[control] = toolTip;
        }
        #endregion

        
        Form _Hooked;
        /// <summary>
        /// Climbs Parent links until it reaches a Form or the root; returns null when the root is
        /// not a Form.
        /// </summary>
        protected Form GetParentForm(Control control) {
            while (!(control is Form) && control.Parent != null) {
                control = control.Parent;
            }
            return control as Form;
        }
        /// <summary>
        /// Unhooking first keeps at most one Deactivate handler attached; the form is hooked while
        /// a tip is shown so that deactivating it hides the tip.
        /// </summary>
        protected void HookParentForm(Control control) {
            UnhookParentForm();
            _Hooked = GetParentForm(control);
            if (_Hooked != null) {
                _Hooked.Deactivate += new EventHandler(FormDeactivate);
            }
        }
        protected void UnhookParentForm() {
            if (_Hooked != null) {
                // _Hooked keeps its value, so a later call detaches again; removing a handler that
                // is not attached has no effect.
                _Hooked.Deactivate -= new EventHandler(FormDeactivate);
            }
        }
        private void FormDeactivate(object sender, EventArgs e) {
            HideToolTip();
        }


        #region Control HookEvents/UnhookEvents
        /// <summary>
        /// The same handlers run when MouseSniffer forwards messages, with the control as sender.
        /// </summary>
        protected void HookEvents(Control control) {
            control.MouseMove += new MouseEventHandler(MouseMove);
            control.MouseLeave += new EventHandler(MouseLeave);
            control.MouseDown += new MouseEventHandler(MouseDown);
            control.MouseUp += new MouseEventHandler(MouseUp);
        }

        protected void UnhookEvents(Control control) {
            control.MouseMove -= new MouseEventHandler(MouseMove);
            control.MouseLeave -= new EventHandler(MouseLeave);
            control.MouseDown -= new MouseEventHandler(MouseDown);
            control.MouseUp -= new MouseEventHandler(MouseUp);
        }
        #endregion
        #region Control mouse event functions
        Control _ActiveControl;
        string _ActiveTip;
        Control _last;
        /// <summary>
        /// Empty while no tip is shown; otherwise it holds the client-coordinate area from the last
        /// ToolTipEventArgs, and the tip is hidden once the cursor leaves it.
        /// </summary>
        Rectangle _bounds = Rectangle.Empty;
        protected internal void MouseMove(object sender, MouseEventArgs e) {
            if (!_Active) {
                return;
            }
            Control c = (Control)sender;
            Point p = new Point(e.X, e.Y);
            // MapToChild takes c and p by ref and may replace them; the rest of the method,
            // including the tooltip lookup, uses the results.
            global::Utilities.ControlUtils.MapToChild(ref c, ref p);
            // Moving onto a different control first runs the leave logic for the previous one,
            // which may hide its tip and clear _last.
            if ((_last != null) && (c != _last)) {
                MouseLeave(_last, EventArgs.Empty);
            }
            if (!_ToolTips.Contains(c)) {
                return;
            }
            _last = c;
            // Moves with a button held keep _last current but never start or restart the timer.
            if (!_Active || e.Button != MouseButtons.None) {
                return;
            }
            // While a tip is shown, moves inside its bounds change nothing and moves outside hide
            // it. The ReshowDelay interval takes effect only at the next start, because the fired
            // timer is stopped. HideToolTip has emptied _bounds, so the next move takes the else
            // branch and restarts the timer with ReshowDelay. The > 0 check keeps 0 away from
            // NativeTimer.Interval, which would throw.
            if (!_bounds.IsEmpty) {
                if (!_bounds.Contains(p)) {
                    HideToolTip();
                    if (_ReshowDelay > 0) {
                        _Timer.Interval = _ReshowDelay;
                    } else {
                        TimerFired(_Timer, EventArgs.Empty);
                    }
                }
            } else {
                // Stop then Start restarts the countdown, so the tip appears only once the mouse
                // has been still for the current interval, 500 ms by default.
                _Timer.Stop();
                _Timer.Start();
            }
        }

        protected internal void MouseLeave(object sender, EventArgs e) {
            if (!_Active) {
                return;
            }
            Control c = (Control)sender;

            // With no tip shown, a leave is ignored while the cursor is still inside the control's
            // screen rectangle; c.Bounds is used directly only for a parentless control.
            if (_bounds.IsEmpty) {
                Rectangle b;
                if (c.Parent == null) {
                    b = c.Bounds;
                } else {
                    // Parent.PointToScreen turns the control's location into screen coordinates so
                    // it can be compared with Cursor.Position.
                    b = new Rectangle(c.Parent.PointToScreen(c.Location), c.Size);
                }

                if (b.Contains(Cursor.Position)) {
                    return;
                }
            } else {
                // With a tip shown, the leave is ignored while the cursor stays within the tip's
                // bounds.
                if (_bounds.Contains(c.PointToClient(Cursor.Position))) {
                    return;
                }
            }
            // A real leave forgets the control, resets the wait to InitialDelay, stops the timer
            // and hides the tip.
            _last = null;
            _Timer.Interval = _InitialDelay;
            _Timer.Stop();
            HideToolTip();
        }

        protected internal void MouseDown(object sender, MouseEventArgs e) {
            if (!_Active) {
                return;
            }
            // A press cancels any pending show and hides the tip, resetting the wait to
            // InitialDelay.
            _Timer.Stop();
            _Timer.Interval = _InitialDelay;
            HideToolTip();
        }

        protected internal void MouseUp(object sender, MouseEventArgs e) {
            if (!_Active) {
                return;
            }
            // A release restarts the InitialDelay countdown so the tip can return without another
            // move.
            _Timer.Stop();
            _Timer.Interval = _InitialDelay;
            _Timer.Start();
        }

        protected void TimerFired(object sender, EventArgs e) {
            // One-shot: the timer is stopped before showing, so each show needs a new start from a
            // move, a release or Active.
            _Timer.Stop();
            ShowToolTip(_last);
        }
        #endregion

        protected void HideToolTip() {
            if (_TipWindow == null) {
                return;
            }
            _bounds = Rectangle.Empty;
            _TipWindow.Hide(0);
            UnhookParentForm();
        }

        protected bool ShowToolTip(Control control) {
            // Returns false without changing any state when the control is gone, hidden or has no
            // handle, when the handler leaves the text empty, or when the cursor is outside
            // te.Bounds.
            if (control == null || control.IsDisposed || !control.IsHandleCreated || !control.Visible) {
                return false;
            }
            ToolTipEventArgs te = new ToolTipEventArgs(control, this[control]);
            // The handler may change text, bounds, location, alignment and ShowAtCursor, and only
            // its values are used afterwards; clearing the text cancels the show.
            OnToolTip(te);
            if (te.ToolTip == "" || te.ToolTip == null || !te.Bounds.Contains(te.Control.PointToClient(Cursor.Position))) {
                return false;
            }
            // This catches the case where the toplevel form that this control is on is not active and
            //  if it is not a popup, we don't display the tooltip.
            if (!NativeMethods.ControlActiveAndContainsPoint(control, Cursor.Position)) {
                if (!(control.FindForm() is PopupForm)) {
                    return false;
                }
            }
            // Recorded for TipWindowPaint and TipWindowSize, which pass them on to custom painting
            // and sizing.
            this._ActiveControl = control;
            this._ActiveTip = te.ToolTip;
            
            HookParentForm(this._ActiveControl);
            _bounds = te.Bounds;
            _TipWindow.Text = te.ToolTip;
            Point tip;
            if (te.ShowAtCursor) {                
                // Example: a cursor at screen (200, 150) with Location (0, 0) puts the tip at
                // screen (216, 166), converted to the control's client coordinates; a nonzero
                // Location shifts it further.
                tip = control.PointToClient(new Point(Cursor.Position.X + 16 + te.Location.X, Cursor.Position.Y + 16 + te.Location.Y));
            } else {
                tip = te.Location;
            }
            _TipWindow.TipAlignment = te.Alignment;
            _TipWindow.Show(control, false, tip);
            // With DelayHide the window is given AutoPopDelay as its hide delay, whereas
            // HideToolTip passes 0.
            if (DelayHide) {
                _TipWindow.Hide(AutoPopDelay);
            }
            return true;
        }

        private void TipWindowPaint(object sender, System.Windows.Forms.PaintEventArgs e) {
			OnPaintToolTip(new PaintToolTipEventArgs(e.Graphics, e.ClipRectangle, _ActiveControl, _ActiveTip));
		}
		private void TipWindowSize(object sender, SizeEventArgs e) {
			SizeToolTipEventArgs se = new SizeToolTipEventArgs(_ActiveControl, _ActiveTip, e.Size);
			OnSizeToolTip(se);
			// Whatever size the SizeToolTip handlers leave is written back to the window's
			// request; with no handler attached the proposal stands.
			e.Size = se.Size;
		}
        #endregion

        #region ToolTip Event Wrappers
        protected virtual void OnToolTip(ToolTipEventArgs e) {
            if (ToolTip != null) {
                ToolTip(this, e);
            }
        }

        public event ToolTipEventHandler ToolTip;

        protected virtual void OnSizeToolTip(SizeToolTipEventArgs e) {
            if (SizeToolTip != null) {
                SizeToolTip(this, e);
            }
        }

        public event SizeToolTipEventHandler SizeToolTip;

        protected virtual void OnPaintToolTip(PaintToolTipEventArgs e) {
            if (PaintToolTip != null) {
                PaintToolTip(this, e);
            }
        }

        public event PaintToolTipEventHandler PaintToolTip;
        #endregion
    }
}

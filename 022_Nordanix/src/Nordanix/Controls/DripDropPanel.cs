/*
 * Implements a collapsible container panel with a clickable header strip. Clicking the header or
 * its arrow button, pressing space, or hovering with AutoExpand set changes IsCollapsed, which
 * raises the cancelable Collapsing or Expanding event and then calls ChangeState. While the
 * animation runs, ChangeState holds the Collapsing or Expanding state, OnAnimate resizes the panel
 * each tick between HeaderSize and DesiredHeight, and OnAnimateEnd settles on Collapsed or
 * Expanded and raises the matching event. SetBoundsCore keeps a collapsed panel at header height
 * and records the expanded height, except inside a BeginUpdate/EndUpdate span or a running
 * animation, where sizes pass through unchanged. When the parent is a DripDropContainer, that
 * container decides whether panels animate and, in Fill layout, how tall an expanded panel is,
 * while children are laid out below the header through DisplayRectangle.
 */
using System;

using System.ComponentModel;

using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

using Utilities;

namespace Nordanix.Controls {
    /// <summary>
    /// ParentControlDesigner lets other controls be dropped into the panel at design time.
    /// </summary>
    [Designer(typeof(System.Windows.Forms.Design.ParentControlDesigner))]
    [ToolboxBitmap(typeof(DripDropPanel), "Panels.DripDropPanel.bmp")]
    public class DripDropPanel : ContainerControlBase, ISupportInitialize {
        /// <summary>
        /// The field is static, so every DripDropPanel's animation is created on this one
        /// AnimationManager instance.
        /// </summary>
        protected internal static AnimationManager Manager = new AnimationManager();

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;


        public DripDropPanel() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // The animation starts active, increasing and moved to its end, matching an expanded
            // panel, while _state stays Invalid until EndInit or the first ChangeState. OnAnimate
            // resizes on each tick and OnAnimateEnd finishes the pending transition.
            _Animation = new SineAnimation(Manager);
            _Animation.Active = true;
            _Animation.Increasing = true;
            _Animation.MoveToEnd();
            _Animation.Animate += new AnimateEventHandler(OnAnimate);
            _Animation.AnimationEnd += new EventHandler(OnAnimateEnd);

            // This is so we get paint events for OnPaintBackground
            SetStyle(ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, true);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                // The cached header bitmap belongs only to this panel, so it is released here.
                DisposeHeaderBitmap();

                // Turning the animation off and clearing _canAnimate keeps CanAnimate false after
                // disposal, so any later state change completes at once instead of animating.
                Animation.Active = false;
                _canAnimate = false;

                if( components != null )
                    components.Dispose();
            }
            base.Dispose(disposing);
            
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
             //
            // DripDropPanel
            // 
            this.Name = "DripDropPanel";
            this.Size = new Size(184, 192);
        }
        #endregion
        #region Implement ISupportInitialize
        /// <summary>
        /// While designer-generated code sets properties, animation is off, so setting IsCollapsed
        /// during initialization changes the size at once.
        /// </summary>
        public void BeginInit() {
            _Animation.Active = false;
            _canAnimate = false;
        }
        /// <summary>
        /// Sets _state and the animation position straight from IsCollapsed without calling
        /// ChangeState, so no Collapsed or Expanded event is raised and no height is set. Leaving
        /// the Invalid state here also ends Initializing, and animation is then enabled again.
        /// </summary>
        public void EndInit() {
            if (IsCollapsed) {
                _state = DripDropState.Collapsed;
                _Animation.Increasing = false;
                _Animation.MoveToStart();
            } else {
                _Animation.Increasing = true;
                _Animation.MoveToEnd();
                _state = DripDropState.Expanded;
            }
            _canAnimate = true;
            _Animation.Active = true;
        }

        #endregion

        /// <summary>
        /// Height an expanded panel grows to: its own ExpandedSize, unless the parent is a
        /// DripDropContainer in Fill layout, in which case the container supplies the height for
        /// this panel.
        /// </summary>
        protected virtual double DesiredHeight {
            get {
                var ddc = Parent as DripDropContainer;

                if (ddc == null || ddc.DripDropPanelLayout != DripDropPanelLayout.Fill) {
                    return ExpandedSize;
                }

                return ddc.DesiredPanelHeight(this);
            }
        }

        /// <summary>
        /// Called on each animation tick. It sets Height to HeaderSize plus the fraction
        /// Animation.Value of the extra height. For example, HeaderSize 19, DesiredHeight 192 and
        /// Value 0.5 give 19 + Math.Round(86.5) = 19 + 86 = 105, because Math.Round rounds halves
        /// to even. The BeginUpdate/EndUpdate pair makes SetBoundsCore apply the height as given,
        /// without clamping a collapsed panel or storing an in-between height as ExpandedSize.
        /// </summary>
        protected internal void OnAnimate(Object sender, AnimateEventArgs e) {
            BeginUpdate();

            Height = HeaderSize + (int)Math.Round((DesiredHeight - HeaderSize) * Animation.Value);

            // OnResize skips its full repaint while updating, so only the button area is
            // invalidated; the arrow's angle there follows Animation.Value.
            Invalidate(ButtonRectangle);
            EndUpdate();
            
        }
        /// <summary>
        /// Finishes a transition that ChangeState started: Collapsing becomes Collapsed and
        /// Expanding becomes Expanded, which raises the final event. Any other state is left alone.
        /// </summary>
        protected internal void OnAnimateEnd(Object sender, EventArgs e) {
            if (State == DripDropState.Collapsing) {
                ChangeState(DripDropState.Collapsed);
            } else if (State == DripDropState.Expanding) {
                ChangeState(DripDropState.Expanded);
            }
        }

        /// <summary>
        /// Calls nest: each BeginUpdate needs a matching EndUpdate. EndUpdate never lets the count
        /// drop below zero, so an extra call is ignored.
        /// </summary>
        protected internal void BeginUpdate() {
            _updateCount++;
        }
        protected internal void EndUpdate() {
            if (_updateCount > 0) {
                _updateCount--;
            }
        }
        protected bool Updating { get { return _updateCount > 0; } }

        /// <summary>
        /// True only for a live, visible panel that has a handle, is outside design mode and has
        /// _canAnimate set. Outside a DripDropContainer the panel's own Animate property decides;
        /// inside one, the container's AnimatePanels decides and Animate is ignored.
        /// </summary>
        protected bool CanAnimate { get {
            return !this.IsDisposed && !this.Disposing && !DesignMode && _canAnimate && Visible && this.IsHandleCreated && ((_Animate && !InContainer || (InContainer && ((Parent as DripDropContainer).AnimatePanels))));
        } }

        /// <summary>
        /// A request for Collapsed or Expanded first detours through Collapsing or Expanding when
        /// animation is possible. Those in-between states only set the animation direction and
        /// record the state. OnAnimateEnd later asks for Collapsed or Expanded again, and that call
        /// takes the final branch because _state already holds the in-between state. Without
        /// animation the in-between states go straight on to the final state, and the recursion
        /// stops there because CanAnimate stays false.
        /// </summary>
        protected internal void ChangeState(DripDropState state) {
            switch (state) {
                // Enum values not handled below are ignored.
                default: break;
                case DripDropState.Invalid:
                    throw new ArgumentException("Cannot transition to an invalid state.", "state");
                
                #region Case CollapsedP:
                case DripDropState.Collapsed: {
                    // If we can animate and aren't collapsing yet, start collapsing
                    if (CanAnimate && _state != DripDropState.Collapsing) {
                        ChangeState(DripDropState.Collapsing);
                        break;
                    }

                    // Reached without animation or once the collapse animation has ended. The
                    // animation is parked at its start, so a later expand begins from there.
                    _Animation.Increasing = false;
                    _Animation.MoveToStart();

                    // Set the new state
                    _state = state;

                    // Inside a DripDropContainer that can animate, the height is left where the
                    // animation put it. Otherwise the panel snaps to header height, with
                    // BeginUpdate making SetBoundsCore apply the value as given.
                    if (!CanAnimate || !InContainer) {
                        BeginUpdate();
                        Height = HeaderSize;
                        EndUpdate();
                    }
                    Invalidate(ButtonRectangle);

                    // Collapsed is raised only here, once the panel has reached the final state.
                    OnCollapsed();
                    return;
                }
                #endregion
                #region Case ExpandedP:
                case DripDropState.Expanded: {
                    // The container is told each time this case runs, so with animation it hears
                    // of the expansion both when Expanding starts and again when OnAnimateEnd
                    // finishes it.
                    if (InContainer) {
                        (Parent as DripDropContainer).OnExpanded(this);
                    }

                    // If we can animate and aren't expanding yet, start expanding
                    if (CanAnimate && _state != DripDropState.Expanding) {
                        ChangeState(DripDropState.Expanding);
                        break;
                    }

                    _Animation.Increasing = true;
                    _Animation.MoveToEnd();

                    // Set the new state
                    _state = state;

                    // As when collapsing, the panel snaps to DesiredHeight only when it can't
                    // animate or has no container; the cast drops any fractional part of the
                    // height.
                    if (!CanAnimate || !InContainer) {
                        BeginUpdate();
                        Height = (int)DesiredHeight;
                        EndUpdate();
                    }

                    Invalidate(ButtonRectangle);

                    OnExpanded();
                    return;
                }
                #endregion
                #region Case CollapsingP:
                case DripDropState.Collapsing: {
                    // Does nothing when the panel is already collapsed. Otherwise the animation is
                    // pointed toward its start, and if it can't run, the collapse completes at
                    // once through the Collapsed branch.
                    if (_state == DripDropState.Collapsed) break;

                    _Animation.Increasing = false;
                    if (!CanAnimate) {
                        ChangeState(DripDropState.Collapsed);
                        break;
                    }

                    // Only the state is recorded here: the height shrinks through OnAnimate ticks,
                    // and OnAnimateEnd then finishes with Collapsed.
                    _state = state;

                    break;
                }
                #endregion

                #region Case ExpandingP:
                case DripDropState.Expanding: {
                    // Mirrors Collapsing: skipped when already expanded; otherwise the animation
                    // is pointed toward its end, and the expansion finishes at once when animation
                    // isn't possible.
                    if (_state == DripDropState.Expanded) break;

                    _Animation.Increasing = true;
                    if (!CanAnimate) {
                        ChangeState(DripDropState.Expanded);
                        break;
                    }

                    _state = state;
                                    

                    break;
                }
                #endregion
                
            }
        }

        /// <summary>
        /// Starts as Invalid, which is what Initializing reports. ChangeState refuses Invalid as a
        /// target, so once the panel leaves it through EndInit or a state change, it can't return.
        /// </summary>
        private DripDropState _state = DripDropState.Invalid;
        protected bool Initializing { get { return _state == DripDropState.Invalid; } }

        protected internal bool IsAnimating { get {
            return Animation != null && Animation.IsAnimating;
        } }
        /// <summary>
        /// True only when the direct parent is a DripDropContainer; CanAnimate, DesiredHeight and
        /// ChangeState all branch on it.
        /// </summary>
        protected bool InContainer { get { return Parent is DripDropContainer; } }
        #region ICollapsible Members

        /// <summary>
        /// Returns whether the panel ended up collapsed, which is false when a Collapsing handler
        /// cancelled.
        /// </summary>
        public bool Collapse() {
            IsCollapsed = true;
            return IsCollapsed;
        }
        /// <summary>
        /// Clearing _canAnimate makes CanAnimate false, so the collapse and its height change
        /// happen synchronously. The finally block then sets the flag to true, whatever its earlier
        /// value.
        /// </summary>
        public bool CollapseImmediately() {
            _canAnimate = false;
            try {
                return Collapse();
            } finally { _canAnimate = true; }
        }
        /// <summary>
        /// Returns whether the panel ended up expanded, which is false when an Expanding handler
        /// cancelled.
        /// </summary>
        public bool Expand() {
            IsCollapsed = false;
            return !IsCollapsed;
        }
        public bool ExpandImmediately() {
            _canAnimate = false;
            try {
                return Expand();
            } finally { _canAnimate = true; }
        }

        #endregion

        #region Run-time Properties
        internal Animation Animation { get { return _Animation; } }
        /// <summary>
        /// Invalidates only a one-pixel ring inside the header and another inside the button: each
        /// region is the rectangle minus the same rectangle shrunk by one pixel on every side.
        /// </summary>
        private void InvalidateBorders() {
            Rectangle hr = HeaderRectangle;
            Region invalid = new Region(HeaderRectangle);
            hr.Inflate(-1, -1);
            invalid.Exclude(hr);
            Invalidate(invalid);
            hr = ButtonRectangle;
            invalid = new Region(hr);
            hr.Inflate(-1, -1);
            invalid.Exclude(hr);
            Invalidate(invalid);
        }

        /// <summary>
        /// Repaints only when the value actually changes, so repeated mouse moves within the same
        /// area cause no redraws.
        /// </summary>
        protected internal bool MouseOverButton {
            get { return _mouseInButton; }
            set {
                if (value == _mouseInButton) return;
                _mouseInButton = value;
                InvalidateBorders();
            }
        }
        protected internal bool MouseOverHeader {
            get { return _mouseInRect; }
            set {
                if (value == _mouseInRect) return;
                _mouseInRect = value;
                InvalidateBorders();
            }
        }

        private Animation _Animation;

        /// <summary>
        /// Which target a left press started on. At most one is set, and OnClick toggles only if
        /// the pointer is still over that same target.
        /// </summary>
        private bool _mouseDownOnButton;
        private bool _mouseDownOnHeader;

        /// <summary>
        /// The requested collapsed state. It changes as soon as IsCollapsed is set, before any
        /// animation ends, so it can differ from State during a transition.
        /// </summary>
        private bool _collapsed;
        #endregion
        /// <summary>
        /// The expanded height, refreshed by SetBoundsCore whenever an expanded panel is sized
        /// outside an update span or an animation.
        /// </summary>
        private int _expandedSize;
        /// <summary>
        /// Nesting depth of BeginUpdate calls; Updating is true while it is above zero.
        /// </summary>
        private int _updateCount;
        private bool _mouseInButton;
        private bool _mouseInRect;
        private bool _Animate = true;

        bool _autoExpand;

        #region Events
        public event System.ComponentModel.CancelEventHandler Expanding;
        public event System.EventHandler Expanded;
        public event System.ComponentModel.CancelEventHandler Collapsing;
        public event System.EventHandler Collapsed;
        public event System.EventHandler HeaderClick;

        #endregion

        #region Design-time properties

        /// <summary>
        /// On an expanded panel the new height goes through SetBounds and so through SetBoundsCore,
        /// which stores the resulting Height back in _expandedSize. A collapsed panel only keeps
        /// the value for its next expand.
        /// </summary>
        public int ExpandedSize {
            get { return _expandedSize; }
            set {
                if (value == _expandedSize) return;
                _expandedSize = value;
                if (!_collapsed) {
                    SetBounds(0, 0, 0, _expandedSize, BoundsSpecified.Height);
                }
            }
        }

        [DefaultValue(true)]
        public bool Animate {
            get { return _Animate; }
            set {
                _Animate = value;
            }
        }

        [DefaultValue(false)]
        public bool IsCollapsed {
            get { return _collapsed; }
            set {
                // The field changes before Collapsing or Expanding is raised, so handlers already
                // see the new IsCollapsed value. If a handler cancels, the field is put back and
                // ChangeState is not called. For example, setting true on an expanded panel whose
                // Collapsing handler sets Cancel leaves IsCollapsed false and raises no Collapsed
                // event.
                if (value != _collapsed) {
                    _collapsed = value;
                    if (value && !OnCollapsing() || !value && !OnExpanding()) {
                        _collapsed = !value;
                    } else {
                        if (_collapsed) {
                            ChangeState(DripDropState.Collapsed);
                        } else {
                            ChangeState(DripDropState.Expanded);
                        }
                    }
                }
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public DripDropState State {
            get { return _state; }
            set {
                ChangeState(value);
            }
        }
        /// <summary>
        /// The designer never writes State. IsCollapsed carries the stored value, and EndInit
        /// derives the state from it.
        /// </summary>
        protected bool ShouldSerializeState() {
            return false;
        }

        [DefaultValue(true)]
        public bool ClickableHeader {
            get { return _headerClick; }
            set { _headerClick = value; }
        }

        private int _headerSize = 19;
        [DefaultValue(19)]
        public int HeaderSize {
            get { return _headerSize; }
            // _halfHeaderSize, which places the arrow and the button, is kept at half the header
            // height rounded down (19 gives 9). OnLayout runs because DisplayRectangle, and so the
            // area for child controls, moves with the header height.
            set {
                if (value == _headerSize) return;
                _headerSize = value;
                _halfHeaderSize = _headerSize / 2;
                OnLayout(new LayoutEventArgs(null, null));
                Invalidate();
            }
        }

        /// <summary>
        /// Children are laid out below the header: the base rectangle is moved down by the header
        /// height and shortened by the same amount. A base rectangle 192 high at y 0 becomes 173
        /// high at y 19.
        /// </summary>
        public override Rectangle DisplayRectangle { get {
            var r = base.DisplayRectangle;
            r.Offset(0, _headerSize);
            r.Height -= _headerSize;
            return r;
        } }

        public Rectangle HeaderRectangle { get { return new Rectangle(0, 0, Width, _headerSize); } }

        private Color _headerFore = SystemColors.ActiveCaptionText;
        [Category("Colors")]
        public Color HeaderForeColor {
            get { return _headerFore; }
            set {
                if (value == _headerFore) return;
                _headerFore = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Stored only when it differs from the system caption text color the field starts with.
        /// </summary>
        public bool ShouldSerializeHeaderForeColor() {
            return _headerFore != SystemColors.ActiveCaptionText;
        }

        private Color _headerBack = SystemColors.ActiveCaption;
        [Category("Colors")]
        public Color HeaderBackColor {
            get { return _headerBack; }
            set {
                if (value == _headerBack) return;
                _headerBack = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Stored only when it differs from the system caption color the field starts with.
        /// </summary>
        public bool ShouldSerializeHeaderBackColor() {
            return _headerBack != SystemColors.ActiveCaption;
        }

        /// <summary>
        /// Half of the default HeaderSize of 19, rounded down; the HeaderSize setter keeps it in
        /// step.
        /// </summary>
        private int _halfHeaderSize = 9;
        private bool _headerClick = true;
        /// <summary>
        /// Cleared between BeginInit and EndInit, during the Immediately methods and on disposal,
        /// so that state changes complete at once.
        /// </summary>
        private bool _canAnimate = true;

        [Category("Behavior")]
        [DefaultValue(false)]
        public bool AutoExpand {
            get { return _autoExpand; }
            set { _autoExpand = value; }
        }

        #endregion
        #region Visual design-time properties
        /// <summary>
        /// IsCollapsed as it was at mouse down. A click sets the opposite of this value, so the
        /// toggle follows the state the user pressed on.
        /// </summary>
        private bool _mouseDownCollapsed;

        private int _margin = 4;
        private bool _wordWrap;

        private ImageList _ImageList;

        [Category("Appearance")]
        [DefaultValue(false)]
        public bool WordWrap {
            get { return _wordWrap; }
            set {
                if (value == _wordWrap)
                    return;
                _wordWrap = value;
                Invalidate(HeaderRectangle);
            }
        }

        private StringTrimming _trimming = StringTrimming.EllipsisWord;
        [Category("Appearance")]
        [DefaultValue(StringTrimming.EllipsisWord)]
        public StringTrimming Trimming { get { return _trimming; } set {
            if (value == _trimming) return;
            _trimming = value;
            Invalidate(HeaderRectangle);
        } }

        [Category("Appearance")]
        [DefaultValue(4)]
        public int Margin {
            get { return _margin; }
            set {
                if (value == _margin)
                    return;
                _margin = value;
                Invalidate(HeaderRectangle);
            }
        }

        [Category("Appearance")]
        [DefaultValue(null)]
        public ImageList ImageList {
            get { return _ImageList; }
            set {
                if (value == _ImageList) return;
                _ImageList = value;
                Invalidate(HeaderRectangle);
            }
        }

        private int _ImageIndex = -1;
        [Category("Appearance")]
        [DefaultValue(-1)]
        public int ImageIndex {
            get { return _ImageIndex; }
            set {
                if (value == _ImageIndex) return;
                _ImageIndex = value;
                Invalidate(HeaderRectangle);
            }
        }

        private LeftRightAlignment _ImageAlignment = LeftRightAlignment.Left;
        [Category("Appearance")]
        [DefaultValue(LeftRightAlignment.Left)]
        public LeftRightAlignment ImageAlignment { get { return _ImageAlignment; } set {
            if (value == _ImageAlignment) return;
            _ImageAlignment = value;
            Invalidate(HeaderRectangle);
        } }
        #endregion

        #region Overridable Overrides!

        protected override void OnTextChanged(EventArgs e) {
            Invalidate(HeaderRectangle);
            base.OnTextChanged(e);
        }
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
            // Inside update spans or a running animation, the requested size passes through
            // untouched, so intermediate heights are neither clamped nor stored as ExpandedSize.
            if (Updating || IsAnimating) {
                base.SetBoundsCore(x, y, width, height, specified);
                return;
            }
            // We attempt to fool the Control into thinking it's taller/thinner than it is
            // by overriding SetBoundsCore so that it doesn't know that it's collapsed. This
            // way it will behave as though it's always the same height.
            if (_collapsed) {
                base.SetBoundsCore(x, y, width, _headerSize, specified);
            } else {
                base.SetBoundsCore(x, y, width, height, specified);
                // Each ordinary resize of an expanded panel becomes its new expanded height.
                _expandedSize = Height;
            }
        }
        protected override void OnResize(EventArgs e) {
            // The cached header bitmap is as wide as the panel, so every resize drops it and the
            // next paint rebuilds it. The full invalidate is skipped during updates, where the
            // caller invalidates what it needs.
            DisposeHeaderBitmap();
            if (!Updating) {
                this.Invalidate(); // So we can redraw the 3D borders, and possibly header
            }
            base.OnResize(e);
        }

        private bool MouseInButton(int x, int y) {
            return ButtonRectangle.Contains(x, y);
        }

        /// <summary>
        /// With ClickableHeader set, the whole header strip is the hit target; otherwise only the
        /// arrow button is. The other flag is cleared, so only one target is tracked. The finally
        /// block runs the base handler even if this code throws.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) {
            try {
                if ((e.Button & MouseButtons.Left) != 0) {
                    if (_headerClick) {
                        _mouseDownOnHeader = HeaderRectangle.Contains(new Point(e.X,e.Y));
                        if (_mouseDownOnHeader) {
                            _mouseDownCollapsed = this.IsCollapsed;
                            InvalidateBorders();
                        }
                        _mouseDownOnButton = false;
                    } else {
                        _mouseDownOnButton = MouseInButton(e.X, e.Y);
                        if (_mouseDownOnButton) {
                            _mouseDownCollapsed = this.IsCollapsed;
                            InvalidateBorders();
                        }
                        _mouseDownOnHeader = false;
                    }
                }
            } finally {
                base.OnMouseDown(e);
            }
        }
        protected override void OnMouseUp(MouseEventArgs e) {
            // A release ends any tracked press, and the border rings are redrawn to drop the
            // pressed look.
            if (_mouseDownOnButton || _mouseDownOnHeader) {
                _mouseDownOnButton = false;
                _mouseDownOnHeader = false;
                InvalidateBorders();
            }
            base.OnMouseUp(e);
        }
        protected override void OnMouseMove(MouseEventArgs e) {
            // Keeps the hover flags current; OnClick uses them to tell whether the release
            // happened over the pressed target.
            MouseOverButton = MouseInButton(e.X, e.Y);
            MouseOverHeader = HeaderRectangle.Contains(new Point(e.X,e.Y));
            base.OnMouseMove(e);
        }
        protected override void OnMouseLeave(EventArgs e) {
            this.MouseOverButton = false;
            this.MouseOverHeader = false;
            base.OnMouseLeave(e);
        }
        protected override void OnMouseHover(EventArgs e) {
            // With AutoExpand set, hovering over the button, or over the header when it is
            // clickable, expands the panel. On an expanded panel this does nothing, because
            // IsCollapsed ignores an unchanged value.
            if (_autoExpand && (MouseOverButton || ((_headerClick && MouseOverHeader)))) {
                Expand();
            }
            base.OnMouseHover(e);
        }

        /// <summary>
        /// A press that began on the header or button toggles the panel only if the pointer is
        /// still over that target. It raises HeaderClick in place of the base Click event; other
        /// clicks go to base.OnClick.
        /// </summary>
        protected override void OnClick(EventArgs e) {
            if (_mouseDownOnHeader || _mouseDownOnButton) {
                if ((_mouseDownOnButton && _mouseInButton) || (_mouseDownOnHeader && _mouseInRect)) {
                    IsCollapsed = !_mouseDownCollapsed;
                }
                InvalidateBorders();
                OnHeaderClick(e);
            } else {
                base.OnClick(e);
            }
        }
        /// <summary>
        /// Same toggle as OnClick, but base.OnDoubleClick runs in every case.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e) {
            if (_mouseDownOnHeader || _mouseDownOnButton) {
                if ((_mouseDownOnButton && _mouseInButton) || (_mouseDownOnHeader && _mouseInRect)) {
                    IsCollapsed = !_mouseDownCollapsed;
                }
                InvalidateBorders();
                OnHeaderClick(e);
            }
            base.OnDoubleClick(e);
        }
        protected override void OnKeyPress(KeyPressEventArgs e) {
            // Space toggles the panel, which can take focus because the constructor sets the
            // Selectable style.
            if (e.KeyChar == ' ') {
                this.IsCollapsed = !this.IsCollapsed;
            }
            base.OnKeyPress(e);
        }
        protected override void OnPaintBackground(PaintEventArgs pevent) {
            // Fills only DisplayRectangle, the area below the header, and skips the base call;
            // when the header bitmap exists, OnPaint copies it over the whole header strip.
            using( Brush br = new SolidBrush(BackColor) ) {
                pevent.Graphics.FillRectangle(br, DisplayRectangle);
            }
        }

        private void DisposeHeaderBitmap() {
            if (_HeaderBitmap != null) {
                _HeaderBitmap.Dispose();
                _HeaderBitmap = null;
            }
        }
        private Bitmap HeaderBitmap(Graphics g) {
            // Creates the off-screen bitmap on demand, compatible with the target Graphics. It
            // returns null while the width or header height is zero, and OnPaint then draws no
            // header.
            if (_HeaderBitmap == null && Width > 0 && _headerSize > 0)
                _HeaderBitmap = new Bitmap(Width, _headerSize, g);
            return _HeaderBitmap;
        }
        private Bitmap _HeaderBitmap;
        protected override void OnPaint(PaintEventArgs e) {
            HeaderBitmap(e.Graphics);
            
            if (_HeaderBitmap != null) {
                using (Graphics g = Graphics.FromImage(_HeaderBitmap)) {
                    using (Brush foreBrush = new SolidBrush(_headerFore)) {
                        using (Brush backBrush = new SolidBrush(_headerBack)) {
                            using (Pen forePen = new Pen(foreBrush)) {
                                Rectangle rect = new Rectangle(0, 0, Width, _headerSize);

                                g.FillRectangle(backBrush, rect);

                                if (_headerClick) {
                                    
                                    if (_mouseDownOnHeader || _mouseInRect) {
                                        // The flag is "left button up" XOR "pointer outside":
                                        // hovering with the button up gives true, pressing inside
                                        // gives false, and holding the press after dragging
                                        // outside gives true again.
                                        ControlUtils.DrawBorder3D(g, rect, HeaderBackColor, ((MouseButtons & MouseButtons.Left) == 0) ^ !_mouseInRect);
                                    }
                                }
                                if (!_headerClick) {
                                    if (_mouseDownOnButton || _mouseInButton) {
                                        ControlUtils.DrawBorder3D(g, ButtonRectangle, HeaderBackColor, ((MouseButtons & MouseButtons.Left) == 0) ^ !_mouseInButton);
                                    }
                                }

                                // Focus is shown as a rectangle around the arrow button, drawn
                                // with a 50% hatch in the header colors.
                                if (Focused) {
                                    Rectangle rect2 = ButtonRectangle;
                                    using (HatchBrush hb = new HatchBrush(HatchStyle.Percent50, this.HeaderBackColor, this.HeaderForeColor)) {
                                        using (Pen hp = new Pen(hb, 1)) {
                                            g.DrawRectangle(hp, rect2);
                                        }
                                    }
                                }
                                
                                // Text starts after a margin, the 16-pixel button and a second
                                // margin. With the default margin of 4 and a panel 184 wide, it
                                // spans x 24 to 180, a width of 156.
                                Rectangle textRect = new Rectangle(_margin * 2 + 16, 0, Width - 16 - _margin * 3, _headerSize);

                                if (_ImageList != null && _ImageIndex >= 0) {
                                    // The image takes its width plus one margin from the text
                                    // area. With a 16-pixel image in the example above, left
                                    // alignment draws it at x 24 and moves the text to x 44 with
                                    // width 136; right alignment draws it at x 164 and only
                                    // narrows the text. It is centred vertically: (19 − 16) / 2 =
                                    // 1.
                                    int imgLeft; int imgSize = (_ImageList.ImageSize.Width + _margin);
                                    if (_ImageAlignment == LeftRightAlignment.Left) {
                                        imgLeft = textRect.Left;
                                        textRect.X += imgSize;
                                    } else {
                                        imgLeft = textRect.Right - _ImageList.ImageSize.Width;
                                    }
                                    textRect.Width -= imgSize;
                                    _ImageList.Draw(g, imgLeft, ((textRect.Height - _ImageList.ImageSize.Height) / 2), _ImageIndex);
                                }

                                StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
                                
                                if (!_wordWrap) {
                                    sf.FormatFlags |= StringFormatFlags.NoWrap;
                                }
                                
                                sf.LineAlignment = StringAlignment.Center;
                                sf.Trimming = _trimming;

                                g.DrawString(Text, this.Font, foreBrush, textRect, sf);

                                using (GraphicsPath headerButtonPath = new GraphicsPath()) {
                                    // A collapsed panel at rest gets a right-pointing triangle; an
                                    // expanded or animating panel gets a down-pointing one. Both
                                    // are centred on (margin + 8, half header).
                                    if (IsCollapsed && !Animation.IsAnimating) {
                                        headerButtonPath.AddLines(new Point[] { 
                                    new Point(_margin + 4, _halfHeaderSize - 4),
                                    new Point(_margin + 12, _halfHeaderSize),
                                    new Point(_margin + 4, _halfHeaderSize + 4),
                                    });
                                    } else {
                                        headerButtonPath.AddLines(new Point[] { 
                                    new Point(_margin + 8, _halfHeaderSize + 4), 
                                     new Point(_margin + 12, _halfHeaderSize - 4), 
                                     new Point(_margin + 4, _halfHeaderSize - 4)
                                    });
                                    }
                                    headerButtonPath.CloseFigure();
                                    // While animating, the down arrow turns about its centre by
                                    // −90 + 90 × Value degrees: −90 at Value 0, which points it
                                    // right like the collapsed arrow, −45 at 0.5, and 0 at 1.
                                    if (this.Animation.IsAnimating) {
                                        g.TranslateTransform(_margin + 8, _halfHeaderSize);
                                        g.RotateTransform((float)(-90.0 + 90.0 * _Animation.Value));
                                        g.TranslateTransform(-(_margin + 8), -_halfHeaderSize);
                                    }
                                    g.DrawPath(forePen, headerButtonPath);
                                    // The finished header is copied to the screen in one draw at
                                    // the top-left corner.
                                    e.Graphics.DrawImage(_HeaderBitmap, 0, 0);
                                }
                            }
                        }
                    }
                }
            }
            base.OnPaint(e);
        }

        protected override void OnGotFocus(EventArgs e) {
            this.Invalidate(HeaderRectangle);
            base.OnGotFocus(e);
        }
        protected override void OnLostFocus(EventArgs e) {
            this.Invalidate(HeaderRectangle);
            base.OnLostFocus(e);
        }
				/// <summary>
				/// Tabbing forward onto the panel, or any directed selection of a collapsed panel,
				/// focuses the panel itself rather than a child; all other cases use the base
				/// behaviour.
				/// </summary>
				protected override void Select(bool directed, bool forward) {
						if (directed) {
								if (forward || this.IsCollapsed) {
										Select();
										return;
								}
						}

						base.Select(directed, forward);
				}

				/// <summary>
				/// A collapsed panel returns false, so focus doesn't move into its hidden children.
				/// Backward tabbing from the focused panel is also left to the parent. From a
				/// child, when the base finds no control to move to, focus goes back to the panel
				/// itself and the key counts as handled.
				/// </summary>
				protected override bool ProcessTabKey(bool forward) {
						if (this.IsCollapsed) {
								return false;
						}
						if (!forward) {
								if (Focused) {
										return false;
								}
								bool retVal = base.ProcessTabKey(forward);
								if (!retVal) {
										ActiveControl = null;
										Select();
										return true;
								}
								return retVal;
						} else {
								return base.ProcessTabKey(forward);
						}
				}
        #endregion

        #region Expand/Collapse Notifications

        /// <summary>
        /// Returns true, meaning go ahead, when there are no handlers. Otherwise every handler gets
        /// the same args, and the result is false if Cancel is set once all have run.
        /// </summary>
        protected virtual bool OnCollapsing() {
            if (Collapsing != null) {
                System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
                Collapsing(this, e);
                return !e.Cancel;
            }
            return true;
        }
        protected virtual void OnCollapsed() {
            if (Collapsed != null) {
                Collapsed(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Same rule as OnCollapsing: no handlers means proceed, and a Cancel set by the handlers
        /// stops the expand.
        /// </summary>
        protected virtual bool OnExpanding() {
            if (Expanding != null) {
                System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
                Expanding(this, e);
                return !e.Cancel;
            }
            return true;
        }
        protected virtual void OnExpanded() {
            if (Expanded != null) {
                Expanded(this, EventArgs.Empty);
            }
        }
        protected virtual void OnHeaderClick(EventArgs e) {
            if (HeaderClick != null) {
                HeaderClick(this, e);
            }
        }

        #endregion

        /// <summary>
        /// A 16 × 16 square at the left margin, centred on the half header height: with margin 4
        /// and header 19 it is (4, 1, 16, 16).
        /// </summary>
        protected internal Rectangle ButtonRectangle {
            get { return new Rectangle(_margin, _halfHeaderSize - 8, 16, 16); }
        }
    }
}

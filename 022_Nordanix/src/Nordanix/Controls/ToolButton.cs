/*
 * Draws a flat Windows Forms button that shows a 3D border only while hovered, pressed, or in
 * design mode. It can also split off a drop-down arrow strip on the right that opens a context
 * menu. The mouse handlers record which region was pressed and set Down or DropDownDown, and each
 * setter invalidates only when the value changes. OnPaint reads those flags together with
 * MouseInControl to pick raised or sunken borders, shift content when pressed, and place the image
 * and text by ImageAlign and TextAlign.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Utilities;

namespace Nordanix.Controls
{
    [ToolboxBitmap(typeof(ToolButton), "Toolbars.ToolButton.bmp")]
    public class ToolButton : Button
    {
        /// <summary>
        /// Set by OnMouseEnter and OnMouseLeave, and tested in OnPaint to decide whether any border
        /// is drawn at all.
        /// </summary>
        bool _mouseInControl = false;
        bool _down = false;
        /// <summary>
        /// True while the arrow strip is shown pressed; flips the arrow border to sunken and nudges
        /// the glyph by one pixel.
        /// </summary>
        bool _dropDownDown = false;
        /// <summary>
        /// Set only when a press lands outside the arrow strip, so that OnMouseMove knows to keep
        /// updating Down while the left button stays held.
        /// </summary>
        bool _mouseDown = false;
        bool _dropMouseDown = false;
        bool _dropDownArrow = false;
        ContextMenu _menu = null;
        int _margin = 0;
        int _textMargin = 0;
        /// <summary>
        /// Starts at 9 to match the DefaultValue attribute on DropDownArrowWidth, so the designer
        /// does not serialize the default.
        /// </summary>
        int _dropDownArrowWidth = 9;

        public ToolButton()
            : base()
        {
            // ResizeRedraw is needed because every rectangle used in painting derives from the
            // current ClientSize; SupportsTransparentBackColor allows BackColor to be transparent.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        }

        public bool MouseInControl
        {
            get { return _mouseInControl; }
            set
            {
                if (value != _mouseInControl)
                {
                    _mouseInControl = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The right-hand strip, two pixels wider than DropDownArrowWidth, at full height. For a
        /// 40-pixel-wide control with the default width of 9, it starts at X 29 and is 11 wide.
        /// </summary>
        private Rectangle DropDownArrowRect
        {
            get
            {
                return new Rectangle(ClientRectangle.Right - DropDownArrowWidth - 2,
                    ClientRectangle.Top,
                    DropDownArrowWidth + 2,
                    ClientSize.Height);
            }
        }

        /// <summary>
        /// Takes away only DropDownArrowWidth, not the extra 2, and is computed even when
        /// DropDownArrow is false. For a 40-wide control it is 31 wide, so it overlaps the arrow
        /// strip at X 29 and 30.
        /// </summary>
        private Rectangle ButtonRect
        {
            get
            {
                return new Rectangle(ClientRectangle.Left,
                    ClientRectangle.Top,
                    ClientSize.Width - DropDownArrowWidth,
                    ClientSize.Height);
            }
        }

        /// <summary>
        /// Invalidates only the arrow strip, so pressing the arrow repaints that region alone
        /// rather than the whole button.
        /// </summary>
        private bool DropDownDown
        {
            get { return _dropDownDown; }
            set
            {
                if (value != _dropDownDown)
                {
                    _dropDownDown = value;
                    Invalidate(DropDownArrowRect);
                }
            }
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool DropDownArrow
        {
            get { return _dropDownArrow; }
            set
            {
                if (value != _dropDownArrow)
                {
                    _dropDownArrow = value;
                    Invalidate();
                }
            }
        }

        [System.ComponentModel.DefaultValue(9)]
        public int DropDownArrowWidth
        {
            get { return _dropDownArrowWidth; }
            set
            {
                if (value != _dropDownArrowWidth)
                {
                    _dropDownArrowWidth = value;
                    Invalidate();
                }
            }
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool Down
        {
            get { return _down; }
            set
            {
                if (value != _down)
                {
                    _down = value;
                    Invalidate();
                }
            }
        }

        [System.ComponentModel.DefaultValue(0)]
        public int Margin
        {
            get { return _margin; }
            set
            {
                if (value != _margin)
                {
                    _margin = value;
                    Invalidate();
                }
            }
        }

        [System.ComponentModel.DefaultValue(0)]
        public int TextMargin
        {
            get { return _textMargin; }
            set
            {
                if (value != _textMargin)
                {
                    _textMargin = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The setter does not invalidate because the menu itself is never painted by this control.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public ContextMenu DropDownMenu
        {
            get { return _menu; }
            set { _menu = value; }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            MouseInControl = true;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            MouseInControl = false;
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// A disabled control returns before base.OnMouseDown, so no MouseDown event is raised. A
        /// press in the arrow strip shows the menu just below the control at (0, Height) in client
        /// coordinates and clears DropDownDown once Show returns. An arrow press never sets
        /// _mouseDown or Down, so the main part stays raised.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!Enabled)
                return;
            if (DropDownArrow && DropDownArrowRect.Contains(e.X, e.Y))
            {
                DropDownDown = true;
                if (_menu != null)
                {
                    _menu.Show(this, new Point(0, Height));
                }
                DropDownDown = false;
            }
            else
            {
                _mouseDown = true;
                Down = true;
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// While the left button is held after a main-area press, Down follows whether the pointer
        /// is inside ButtonRect. Dragging off the button makes it look released, and dragging back
        /// makes it look pressed again.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!Enabled)
                return;
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                if (_mouseDown)
                {
                    if (ButtonRect.Contains(e.X, e.Y))
                        Down = _mouseDown;
                    else
                        Down = !_mouseDown;
                }
                else if (_dropMouseDown)
                {
                    if (DropDownArrowRect.Contains(e.X, e.Y))
                        DropDownDown = _dropMouseDown;
                    else
                        DropDownDown = !_dropMouseDown;
                }
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Clears every press flag whichever mouse button was released, so no pressed look can
        /// outlive the gesture.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (!Enabled)
                return;
            Down = false;
            DropDownDown = false;
            _mouseDown = false;
            _dropMouseDown = false;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Forwards the click only when enabled; when disabled, Click is not raised from here.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (Enabled)
                base.OnClick(e);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
        }

        /// <summary>
        /// Replaces Button's own rendering completely: the background is painted first, then
        /// borders, image and text are drawn, and base.OnPaint is never called.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            OnPaintBackground(e);
            SolidBrush bkgBrush = new SolidBrush(BackColor);
            SolidBrush fgBrush = new SolidBrush(ForeColor);
            using (bkgBrush)
            using (fgBrush)
            {
                Rectangle fillRect = ClientRectangle;
                Rectangle clientRect = ClientRectangle;
                Point tl = new Point(0, 0);
                Point tr = new Point(Width - 1, 0);
                Point bl = new Point(0, Height - 1);
                Point br = new Point(Width - 1, Height - 1);
                if (DropDownArrow)
                {
                    Rectangle arrowRect = DropDownArrowRect;
                    Point atl = new Point(arrowRect.Left, arrowRect.Top);
                    Point abl = new Point(arrowRect.Left, arrowRect.Bottom);
                    // The arrow border is raised while idle and sunken while DropDownDown is set.
                    // Shrinking arrowRect by one pixel afterwards keeps the background fill from
                    // covering the border.
                    if (MouseInControl || DesignMode || DropDownDown || Down)
                    {
                        ControlUtils.DrawBorder3D(e.Graphics,
                            arrowRect,
                            BackColor, !DropDownDown);
                        arrowRect.Inflate(-1, -1);
                    }
                    e.Graphics.FillRectangle(bkgBrush, arrowRect);
                    GraphicsPath path = new GraphicsPath();
                    using (path)
                    {
                        // Places a filled triangle 5 pixels wide and 3 tall near the centre of the
                        // strip. With width 9, height 24 and the strip at X 29, the point is (32,
                        // 10), giving corners (32,10), (37,10) and (34,13). Pressing moves all
                        // three by one pixel.
                        Point apnt = new Point(atl.X + 1 + (DropDownArrowWidth - 5) / 2, atl.Y + (ClientSize.Height - 3) / 2);
                        if (DropDownDown)
                        {
                            apnt.Offset(1, 1);
                        }
                        
                        path.AddLines(new Point[]{
                                new Point(apnt.X, apnt.Y),
                                new Point(apnt.X + 5, apnt.Y),
                                new Point(apnt.X + 2, apnt.Y + 3)
                            });
                        path.CloseFigure();
                        e.Graphics.FillPath(fgBrush, path);
                    }
                    tr = atl;
                    tr.X--;
                    br = abl;
                    br.X--;
                    // Narrows the main area by the arrow strip's full width so its border and fill
                    // leave the arrow drawing untouched.
                    fillRect.Width -= DropDownArrowWidth + 2;
                    clientRect.Width -= DropDownArrowWidth + 2;
                }
                // The content rectangle is kept one pixel inside the border. When Down is set it
                // also moves by (1,1), so the image and text appear pushed in.
                clientRect.Inflate(-1, -1);
                if (Down)
                    clientRect.Offset(1, 1);
                // The main border also shows while only the arrow is pressed, but it stays raised
                // because its sunken state depends on Down alone.
                if (MouseInControl || DesignMode || Down || DropDownDown)
                {
                    ControlUtils.DrawBorder3D(e.Graphics,
                        fillRect,
                        BackColor, !Down);
                    fillRect.Inflate(-1, -1);
                }
                e.Graphics.FillRectangle(bkgBrush, fillRect);
                // Margin is removed from the left and right edges only, so it affects the
                // placement of both the image and the text.
                clientRect.Inflate(-Margin, 0);

                if (Image != null)
                {
                    Point imgLoc = new Point(0, 0);
                    // Positions the image inside clientRect by ImageAlign. For MiddleCenter with
                    // clientRect Left 5, width 30 and a 16-pixel image, X is 5 + (30 − 16) / 2 =
                    // 12; an image larger than the rectangle gets a negative offset and overflows.
                    switch (ImageAlign)
                    {
                        case ContentAlignment.BottomCenter:
                            imgLoc = new Point(clientRect.Left +
                                (clientRect.Width - Image.Width) / 2,
                                clientRect.Bottom - Image.Height);
                            break;
                        case ContentAlignment.BottomLeft:
                            imgLoc = new Point(clientRect.Left,
                                clientRect.Bottom - Image.Height);
                            break;
                        case ContentAlignment.BottomRight:
                            imgLoc = new Point(clientRect.Right - Image.Width,
                                clientRect.Bottom - Image.Height);
                            break;
                        case ContentAlignment.MiddleCenter:
                            imgLoc = new Point(clientRect.Left +
                                (clientRect.Width - Image.Width) / 2,
                                clientRect.Top +
                                (clientRect.Height - Image.Height) / 2);
                            break;
                        case ContentAlignment.MiddleLeft:
                            imgLoc = new Point(clientRect.Left,
                                clientRect.Top +
                                (clientRect.Height - Image.Height) / 2);
                            break;
                        case ContentAlignment.MiddleRight:
                            imgLoc = new Point(clientRect.Right - Image.Width,
                                clientRect.Top +
                                (clientRect.Height - Image.Height) / 2);
                            break;
                        case ContentAlignment.TopCenter:
                            imgLoc = new Point(clientRect.Left +
                                (clientRect.Width - Image.Width) / 2,
                                clientRect.Top);
                            break;
                        case ContentAlignment.TopLeft:
                            imgLoc = new Point(clientRect.Left,
                                clientRect.Top);
                            break;
                        case ContentAlignment.TopRight:
                            imgLoc = new Point(clientRect.Right - Image.Width,
                                clientRect.Top);
                            break;
                    }
                    // A disabled button draws the image greyed out against BackColor rather than
                    // hiding it.
                    if (Enabled)
                    {
                        e.Graphics.DrawImage(Image, imgLoc );
                    }
                    else
                    {
                        ControlPaint.DrawImageDisabled(
                            e.Graphics, Image, imgLoc.X, imgLoc.Y, BackColor);
                    }
                }

                // Maps TextAlign onto StringFormat: LineAlignment controls the vertical position
                // and Alignment controls the horizontal one.
                StringFormat format = new StringFormat();
                switch (TextAlign)
                {
                    case ContentAlignment.BottomCenter:
                        format.LineAlignment = StringAlignment.Far;
                        format.Alignment = StringAlignment.Center;
                        break;
                    case ContentAlignment.BottomLeft:
                        format.LineAlignment = StringAlignment.Far;
                        format.Alignment = StringAlignment.Near;
                        break;
                    case ContentAlignment.BottomRight:
                        format.LineAlignment = StringAlignment.Far;
                        format.Alignment = StringAlignment.Far;
                        break;
                    case ContentAlignment.MiddleCenter:
                        format.LineAlignment = StringAlignment.Center;
                        format.Alignment = StringAlignment.Center;
                        break;
                    case ContentAlignment.MiddleLeft:
                        format.LineAlignment = StringAlignment.Center;
                        format.Alignment = StringAlignment.Near;
                        break;
                    case ContentAlignment.MiddleRight:
                        format.LineAlignment = StringAlignment.Center;
                        format.Alignment = StringAlignment.Far;
                        break;
                    case ContentAlignment.TopCenter:
                        format.LineAlignment = StringAlignment.Near;
                        format.Alignment = StringAlignment.Center;
                        break;
                    case ContentAlignment.TopLeft:
                        format.LineAlignment = StringAlignment.Near;
                        format.Alignment = StringAlignment.Near;
                        break;
                    case ContentAlignment.TopRight:
                        format.LineAlignment = StringAlignment.Near;
                        format.Alignment = StringAlignment.Far;
                        break;
                }
                // TextMargin moves only the text's left edge right, and the width shrinks to
                // match. The image has already been placed, so it is not affected.
                clientRect.X += _textMargin;
                clientRect.Width -= _textMargin;
                // Text stays on one line and is cut with an ellipsis when it does not fit the
                // remaining width.
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.FormatFlags = StringFormatFlags.NoWrap;
                // A disabled button draws its text in the system's disabled style relative to
                // BackColor instead of using ForeColor.
                if (Enabled)
                    e.Graphics.DrawString(Text, Font, fgBrush, clientRect, format);
                else
                    ControlPaint.DrawStringDisabled(
                        e.Graphics, Text, Font,
                        BackColor, clientRect, format);
            }
        }
    }
}

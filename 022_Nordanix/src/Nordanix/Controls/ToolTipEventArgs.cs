/*
 * Event data for the three ToolTipManager events. ToolTipEventArgs lets a handler adjust a tip's
 * text, placement and valid area before it is shown. SizeToolTipEventArgs carries a proposed size
 * that a handler can replace. PaintToolTipEventArgs adds the control and text to the Graphics and
 * clip of a paint.
 */
namespace Nordanix.Controls {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;

    /// <summary>
    /// ShowToolTip builds one of these for each show attempt from the stored text, raises it, and
    /// then reads back every settable field except Tag.
    /// </summary>
    public class ToolTipEventArgs : EventArgs {
        ContentAlignment _Alignment;
        Point _Location;
        Rectangle _Bounds;
        Control _Control;
        string _ToolTip;
        bool _ShowAtCursor;
        object _Tag;

        [Description("Gets or sets the location for this tooltip.")]
        public Point Location {
            get { return _Location; }
            set { _Location = value; }
        }

        [Description("Gets or sets the placement of the tooltip relative to its Location.")]
        public ContentAlignment Alignment {
            get { return _Alignment; }
            set { _Alignment = value; }
        }

        /// <summary>
        /// Checked against the cursor in the control's client coordinates before showing and, while
        /// the tip is shown, on each move and leave.
        /// </summary>
        [Description("Gets or sets the bounds (in client coordinates) that this tooltip will be valid.\r\nOnce the mouse leaves this rectangle, the tooltip will be hidden.")]
        public Rectangle Bounds {
            get { return _Bounds; }
            set { _Bounds = value; }
        }

        [Description("Gets the control that this tooltip is for.")]
        public Control Control {
            get { return _Control; }
        }

        [Description("Gets or sets the tooltip to display for this control.")]
        public string ToolTip {
            get { return _ToolTip; }
            set { _ToolTip = value; }
        }

        /// <summary>
        /// When true, Location is an offset added to the cursor position plus 16 pixels in each
        /// axis; when false, Location is used directly as the client point.
        /// </summary>
        [Description("Gets or sets the value indicating whether to offset the tooltip from the mouse position or the client origin.")]
        public bool ShowAtCursor {
            get { return _ShowAtCursor; }
            set { _ShowAtCursor = value; }
        }

        [Description("Gets or sets the application-defined tag for this tooltip.")]
        public object Tag {
            get { return _Tag; }
            set { _Tag = value; }
        }

        /// <summary>
        /// control must not be null, since its ClientRectangle is read. The defaults show the tip
        /// at the cursor, top-left aligned, valid over the whole client area.
        /// </summary>
        public ToolTipEventArgs(Control control, string toolTip) {
            _Alignment = ContentAlignment.TopLeft;
            _Location = Point.Empty;
            _Control = control;
            _Bounds = control.ClientRectangle;
            _ToolTip = toolTip;
            _ShowAtCursor = true;
        }
    }
    
    public class SizeToolTipEventArgs : EventArgs {
        Control _Control;
        string _ToolTip;
        Size _Size;
        object _Tag;

		public Control Control {
			get { return _Control; }
		}
		public string ToolTip {
			get { return _ToolTip; }
			set { _ToolTip = value; }
		}
		/// <summary>
		/// Starts as the size the tip window proposed; whatever a handler leaves here is copied
		/// back to the window's request.
		/// </summary>
		public Size Size {
			get { return _Size; }
			set { _Size = value; }
		}
		public object Tag {
			get { return _Tag; }
			set { _Tag = value; }
		}
		public SizeToolTipEventArgs(Control control, string toolTip, Size size) {
            _Control = control;
			_ToolTip = toolTip;
			_Size = size;
		}
	}

	public class PaintToolTipEventArgs : PaintEventArgs {
        Control _Control;
        string _ToolTip;
        object _Tag;

        public Control Control {
            get { return _Control; }
        }
        public string ToolTip {
            get { return _ToolTip; }
            set { _ToolTip = value; }
        }
        public object Tag {
            get { return _Tag; }
            set { _Tag = value; }
        }
        /// <summary>
        /// Graphics and clip come straight from the tip window's paint; the control and text are
        /// the ones recorded when the tip was last shown.
        /// </summary>
        public PaintToolTipEventArgs(Graphics graphics, Rectangle clipRect, Control control, string toolTip) : base(graphics, clipRect) {
            _Control = control;
            _ToolTip = toolTip;
        }
    }
}

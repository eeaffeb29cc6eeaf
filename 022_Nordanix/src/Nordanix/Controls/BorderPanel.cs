/*
 * Paints a Border3DStyle border around the panel's frame and shrinks the client area by a width
 * that depends on the style. GetOffset supplies that width to both AdjustClientRect and
 * SetClientSizeCore, so the outer size and the client rectangle agree.
 */
using Nordanix;
using Nordanix.Controls;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Nordanix.Controls
{
	[Designer(typeof(System.Windows.Forms.Design.ParentControlDesigner))]
	[System.Drawing.ToolboxBitmap(typeof(BorderPanel), "Panels.BorderPanel.bmp")]
	public class BorderPanel : FramedUserControl
	{
		public BorderPanel() : base()
		{
			borderStyle = Border3DStyle.Raised;
		}

		private Border3DStyle borderStyle;

		[DefaultValue(Border3DStyle.Raised)]
		public Border3DStyle Border3DStyle
		{
			get { return borderStyle; }
			set
			{
				// Before the handle exists, only the field is stored; once it exists, the frame is
				// repainted and the layout is refreshed around the change.
				if (value != borderStyle)
					if (!IsHandleCreated)
						borderStyle = value;
					else
					{
						SuspendLayout();
						try
						{
							InvalidateFrame(true);
							borderStyle = value;
							FrameSizeChanged();
							InvalidateFrame(true);
						}
						finally
						{
							ResumeLayout(true);
						}
					}
			}
		}


		protected override void OnPaintFrame(PaintEventArgs e)
		{
			if (borderStyle == Border3DStyle.Adjust)
			{
				using (Pen p = new Pen(BackColor))
				{
					Rectangle R = e.ClipRectangle;
					// DrawRectangle covers one pixel more than the given width and height, so both
					// are reduced to keep the outline inside the clip rectangle.
					R.Width--;
					R.Height--;
					e.Graphics.DrawRectangle(p, R);
				}
			}
			else
				ControlPaint.DrawBorder3D(e.Graphics, e.ClipRectangle, borderStyle);
		}

		protected override void SetClientSizeCore(int x, int y)
		{
			int offset = GetOffset();
			// For example, with Raised (offset 2), a client size of 100×50 gives an outer Size of
			// 104×54.
			Size = new Size(x + 2 * offset, y + 2 * offset);
		}

		/// <summary>
		/// Determines the offset of the frame to the client area.
		/// </summary>
		protected int GetOffset()
		{
			int offset;
			switch (borderStyle)
			{
				case Border3DStyle.Raised:
				case Border3DStyle.Etched:
				case Border3DStyle.Bump:
				case Border3DStyle.Sunken:
					offset = 2;
					break;
				case Border3DStyle.RaisedOuter:
				case Border3DStyle.SunkenOuter:
				case Border3DStyle.RaisedInner:
				case Border3DStyle.SunkenInner:
				case Border3DStyle.Flat:
					offset = 1;
					break;
				default:
					// Adjust and any unlisted style get no inset.
					offset = 0;
					break;
			}
			return offset;
		}


		protected override void AdjustClientRect(ref System.Drawing.Rectangle R)
		{
			int offset = GetOffset();
			// A negative inflate removes the offset from every side, so a 100-pixel width becomes
			// 96 when the offset is 2.
			R.Inflate(-offset, -offset);
		}
	}
}

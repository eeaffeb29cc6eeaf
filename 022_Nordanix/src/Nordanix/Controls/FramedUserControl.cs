using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace Nordanix.Controls
{
	/// <summary>
	/// Lets subclasses shrink the client area in AdjustClientRect and draw the remaining non-client
	/// frame in OnPaintFrame.
	/// </summary>
	public class FramedUserControl : ContainerControlBase
	{
		public FramedUserControl() : base()
		{}
	
		#region Painting
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(BackColor);
			base.OnPaint(e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			e.Graphics.Clear(BackColor);
			base.OnPaintBackground(e);
		}
		#endregion

		#region Frame-related Members

		private Rectangle windowRect = new Rectangle();

		protected Rectangle WindowRect
		{
			get 
			{
				NativeMethods.RECT r;
				NativeMethods.GetWindowRect(Handle, out r);
				return r.ToRectangle();
			}
		}
		#endregion

		#region Overridable Methods

		protected virtual void AdjustClientRect(ref Rectangle R) {
			// Do nothing here.
		}

		#endregion

		#region Public Accessors

		/// <summary>
		/// Indicates that the frame, (or non-client area) of the control should be repainted,
		/// as the result of some event.
		/// </summary>
		public void FrameSizeChanged()
		{
			// Without a handle there is no frame to recalculate; the new size is picked up when
			// the handle is created.
			if (!IsHandleCreated) {
				return;
			}

			// 0x0200: SWP_NOOWNERZORDER
			NativeMethods.SetWindowPos(Handle, (IntPtr)0, 0, 0, 0, 0,
				NativeMethods.SWP_FRAMECHANGED | NativeMethods.SWP_DRAWFRAME |
				0x0200 | NativeMethods.SWP_NOZORDER | NativeMethods.SWP_NOMOVE | NativeMethods.SWP_NOSIZE | NativeMethods.SWP_NOACTIVATE);
		}

		/// <summary>
		/// Repaints the frame.  Should be quicker than using user32::InvalidateRect.
		/// </summary>
		/// <param name="UpdateNow"></param>
		public void InvalidateFrame(bool UpdateNow)
		{
			if (!IsHandleCreated) {
				return;
			}

			// The region is the whole window minus the client area, both in window-relative
			// coordinates, so only the frame is redrawn.
			uint Flags = NativeMethods.RDW_INVALIDATE | NativeMethods.RDW_FRAME;
			Rectangle R = WindowRect;
			Point p = PointToScreen(Point.Empty);
			// Turns the client origin from screen coordinates into an offset from the window's
			// top-left corner.
			p.Offset(-R.X, -R.Y);
			R.Offset(-R.X, -R.Y);

			using (Region Rgn = new Region(R))
			{
				using (Graphics g = CreateGraphics())
				{
					R = ClientRectangle;
					R.Offset(p);
					Rgn.Exclude(R);
					if (UpdateNow)
					{
						Flags |= NativeMethods.RDW_UPDATENOW;
					}
					IntPtr hRgn = Rgn.GetHrgn(g);
					try {
						NativeMethods.RedrawWindow(Handle, IntPtr.Zero, hRgn, Flags);
					} finally {
						Rgn.ReleaseHrgn(hRgn);
					}
				}
			}
		}

		protected virtual void OnPaintFrame(PaintEventArgs e) {
			// Default implementation.
		}
		#endregion

		#region Message Pump

		protected override void WndProc(ref  Message m)
		{
			switch (m.Msg) {
				case NativeMethods.WM_NCCALCSIZE: {
					// Have to call base WndProc once to get the window rect.
					base.WndProc (ref m);

					// Determine the widths of the non-client area
					NativeMethods.NCCalcSizeParams csp = default(NativeMethods.NCCalcSizeParams);
					Rectangle r;
					if (m.WParam != IntPtr.Zero) {
						csp = (NativeMethods.NCCalcSizeParams) m.GetLParam(typeof(NativeMethods.NCCalcSizeParams));
						r = NativeMethods.RECT.ToRectangle(csp.rgrc0);
					} else {
						r = NativeMethods.RECT.ToRectangle((NativeMethods.RECT) m.GetLParam(typeof(NativeMethods.RECT)));
					}

					// Store window rect for later.
					windowRect = r;
					windowRect.Offset(-windowRect.Left, -windowRect.Top);

					// Adjust client area as necessary.
					AdjustClientRect(ref r);
					if (m.WParam != IntPtr.Zero) {
						csp.rgrc0 = NativeMethods.RECT.ToRect(r);
						Marshal.StructureToPtr(csp, m.LParam, true);
					} else {
						Marshal.StructureToPtr(NativeMethods.RECT.ToRect(r), m.LParam, true);
					}
					break;
				}

				case 0x0317: { // WM_PRINT
					// Bit 0x2 requests the non-client area, which is drawn here because the
					// default drawing does not know the custom frame.
					if (((int)m.LParam & 0x2) != 0) {
						// Draw the non-client area into the supplied device context.
						using (Graphics g = Graphics.FromHdc(m.WParam)) {
							Rectangle r = WindowRect;
							r.Offset(-r.Left, -r.Top);
							PaintEventArgs e = new PaintEventArgs(g, r);
							OnPaintFrame(e);
						}
					}

					// Now allow the base class to draw the client area.
					base.WndProc (ref m);
					break;
				}

				case NativeMethods.WM_NCPAINT: {
					// Default non-client painting runs first, so the custom frame is drawn over
					// it.
					base.WndProc (ref m);
					// Draw the non-client area.
					IntPtr hDC;
					hDC = NativeMethods.GetWindowDC(Handle);
					try	{
						using (Graphics g = Graphics.FromHdc(hDC)) {
							Rectangle r = WindowRect;
							r.Offset(-r.Left, -r.Top);
							PaintEventArgs e = new PaintEventArgs(g, r);
							OnPaintFrame(e);
						}
					} finally {
						// A DC from GetWindowDC must be released with ReleaseDC even if painting
						// throws.
						NativeMethods.ReleaseDC(Handle, hDC);
					}
					break;
				}
				default:
					// Allow the base to do more processing.
					base.WndProc (ref  m);
					break;
			}
		}
		#endregion
	}
}

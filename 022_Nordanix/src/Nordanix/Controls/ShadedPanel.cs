/*
 * A panel whose frame is a gradient shadow drawn by a GradientPainter along the chosen edges. The
 * client area is shrunk by Steps pixels on each of those edges. Changing Edges or Steps calls
 * FrameSizeChanged because the frame size changes; changing colors only repaints the frame.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace Nordanix.Controls
{
	/// <summary>
	/// This class implements a panel with a shadow along some of its edges
	/// </summary>
	[ToolboxBitmap(typeof(ShadedPanel), "Panels.ShadedPanel.bmp")]
	public class ShadedPanel : FramedUserControl
	{
		int FSteps;
		GradientPainter FGradients;
		Edges FEdges;
		Color FLightColor, FDarkColor;
		public ShadedPanel() : base()
		{
			FSteps = 8;
			FGradients = new GradientPainter();
			FLightColor = SystemColors.Control;
			FDarkColor = SystemColors.ControlDarkDark;
			FEdges = Edges.BottomRight;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				FGradients.Dispose();
			base.Dispose (disposing);
		}
		/// <summary>
		/// The painter caches its gradient by comparing colors, so it is invalidated here to pick
		/// up new system color values.
		/// </summary>
		protected override void OnSystemColorsChanged(EventArgs e)
		{
			FGradients.InvalidateGradients();
			InvalidateFrame(false);
			base.OnSystemColorsChanged (e);
		}
		/// <summary>
		/// Example: with the default BottomRight and 8 steps, the client rectangle loses 8 pixels
		/// of width and 8 of height.
		/// </summary>
		protected override void AdjustClientRect(ref Rectangle R)
		{
			FGradients.AdjustRectForGradient(ref R, FEdges, FSteps);
		}
		protected override void OnPaintFrame(PaintEventArgs e)
		{
			FGradients.DrawGradientShadow(e.Graphics,  e.ClipRectangle, FEdges, FLightColor, FDarkColor, false, FSteps);
		}

		[DefaultValue(Edges.BottomRight)]
		public Edges Edges
		{
			get
			{
				return FEdges;
			}
			set
			{
				if (value != FEdges)
				{
					FEdges = value;
					FrameSizeChanged();
				}
			}
		}

		[DefaultValue(8)]
		public int Steps
		{
			get
			{
				return FSteps;
			}
			set
			{
				if (value != FSteps)
				{
					FSteps = value;
					FrameSizeChanged();
				}
			}
		}
		[DefaultValue(typeof(Color), "SystemColors.Control")]
		public Color LightColor
		{
			get
			{
				return FLightColor;
			}
			set
			{
				if (value != FLightColor)
				{
					FLightColor = value;
					InvalidateFrame(false);
				}
			}
		}
		[DefaultValue(typeof(Color), "SystemColors.ControlDarkDark")]
		public Color DarkColor
		{
			get
			{
				return FDarkColor;
			}
			set
			{
				if (value != FDarkColor)
				{
					FDarkColor = value;
					InvalidateFrame(false);
				}
			}
		}
	}
}

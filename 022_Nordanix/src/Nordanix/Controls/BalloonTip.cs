/*
 * Draws a tooltip-like window as a rounded rectangle with a triangular callout whose tip (the hot
 * spot) sits on one chosen side at a fractional position along it. The geometry is built as a
 * GraphicsPath that also records the hot spot and the balloon rectangle in fields. UpdateRegion
 * turns that path into the window Region, and OnPaint strokes the same path and then draws an
 * optional icon and the text. When the tip is hidden, region rebuilds are deferred through a flag
 * until just before it is shown. LocationSniffer attaches to another control's window handle and
 * raises events when that control moves, resizes, is shown or changes position, and when the
 * application is activated or deactivated.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace Nordanix.Controls
{
	/// <summary>
	/// A Tip that is drawn as a balloon.
	/// </summary>
	public class BalloonTip: Tip
	{
		#region Members

		/// <summary>
		/// The path used to draw the balloon.
		/// </summary>
		private GraphicsPath path;

		/// <summary>
		/// The imagelist used to draw a custom icon.
		/// </summary>
		private ImageList _ImageList;

		/// <summary>
		/// The standard icon to draw.
		/// </summary>
		private MessageBoxIcon _StandardIcon = MessageBoxIcon.None;
		#endregion

		/// <summary>
		/// Constructs a new BalloonTip.
		/// </summary>
		public BalloonTip()
		{
		}

		/// <summary>
		/// Gets the HotSpot for this balloon tip.
		/// </summary>
		override protected Point HotSpot
		{
			// Returns the callout tip as last computed by UpdatePath or NewUpdatePath, so it stays
			// Point.Empty until the region has been built once.
			get
			{
				return _HotSpot;
			}
		}

		/// <summary>
		/// Updates the GraphicsPath used for drawing the background.
		/// </summary>
		protected GraphicsPath UpdatePath()
		{
			GraphicsPath gr = new GraphicsPath();

			// Equals the length of the two corner radii along one edge; the callout is only placed
			// in the span of the edge between them.
			int diameter = radius * 2;

			// Centered uses exact float equality, which the 0.5F values set by OnAlignmentChanged
			// match. Otherwise a position below half draws the callout with its straight side on
			// the hot spot's left (or upper) side and its slanted side toward the far end, and a
			// position above half mirrors that.
			bool centered = this.CalloutPosition == 0.5F;
			bool top = this.CalloutPosition < 0.5F;

			// The balloon area.
			Rectangle rcBalloon = new Rectangle(0, 0, Width - 1, Height - 1);
			// The callout side loses radius pixels from the balloon rectangle to make room for the
			// callout. Example with Width 100, Height 50, radius 7, Bottom, position 0.25:
			// rcBalloon becomes (0,0,99,42) and the hot spot X is (int)(7 + (99 - 14) * 0.25) =
			// 28, with Y = 49.
			switch (this.CalloutSide)
			{
				case CalloutSide.Left:
					rcBalloon.X += radius;
					rcBalloon.Width -= radius;
					// The position maps 0 to radius and 1 to rcBalloon.Height - radius, so the
					// callout never starts inside a rounded corner.
					_HotSpot = new Point(0, (int)(radius + (rcBalloon.Height - diameter) * CalloutPosition));
					break;

				case CalloutSide.Top:
					rcBalloon.Y += radius;
					rcBalloon.Height -= radius;
					_HotSpot = new Point((int)(radius + (rcBalloon.Width - diameter) * CalloutPosition), 0);
					break;

				case CalloutSide.Right:
					rcBalloon.Width -= radius;
					_HotSpot = new Point(Width - 1, (int)(radius + (rcBalloon.Height - diameter) * CalloutPosition));
					break;

				case CalloutSide.Bottom:
					rcBalloon.Height -= radius;
					_HotSpot = new Point((int)(radius + (rcBalloon.Width - diameter) * CalloutPosition), Height - 1);
					break;
			}

			// The content area.
			_BalloonContents = rcBalloon;

			// Inflating by -radius gives the inner rectangle whose edges mark where each corner
			// curve begins and ends; in the example above it is (7,7,85,28).
			Rectangle rcContents = rcBalloon;
			rcContents.Inflate(-radius, -radius);

			// The outline starts at the left edge, curves round the top-left corner, and each
			// later segment begins where the previous one ended, so all of them join into one
			// figure.
			gr.AddCurve(new Point[] { new Point(rcBalloon.Left, rcContents.Top), new Point(rcBalloon.Left + 2, rcBalloon.Top + 3), new Point(rcBalloon.Left + 3, rcBalloon.Top + 2), new Point(rcContents.Left, rcBalloon.Top) });
			if (CalloutSide == CalloutSide.Top)
			{
				// When the straight part of the edge is narrower than radius, a full callout does
				// not fit, so a single triangle spans the whole straight part and points to the
				// middle of it.
				if (rcContents.Width < radius)
				{
					gr.AddLines(new Point[] { new Point(rcContents.Left, rcBalloon.Top), new Point(rcContents.Left + rcContents.Width / 2, _HotSpot.Y), new Point(rcContents.Right, rcBalloon.Top) });
				}
				else if (centered)
				{
					gr.AddLines(new Point[] { new Point(rcContents.Left, rcBalloon.Top), new Point(_HotSpot.X - radius / 2, rcBalloon.Top), _HotSpot, new Point(_HotSpot.X + radius / 2, rcBalloon.Top), new Point(rcContents.Right, rcBalloon.Top) });
				}
				else if (top)
				{
					// For the example numbers moved to the top side, this adds (28,7), up to the
					// hot spot (28,0), back to (35,7), and on to the right corner.
					gr.AddLines(new Point[] { new Point(rcContents.Left, rcBalloon.Top), new Point(_HotSpot.X, rcBalloon.Top), _HotSpot, new Point(_HotSpot.X + radius, rcBalloon.Top), new Point(rcContents.Right, rcBalloon.Top) });
				}
				else
				{
					gr.AddLines(new Point[] { new Point(rcContents.Left, rcBalloon.Top), new Point(_HotSpot.X - radius, rcBalloon.Top), _HotSpot, new Point(_HotSpot.X, rcBalloon.Top), new Point(rcContents.Right, rcBalloon.Top) });
				}
			}
			else
			{
				// Sides without the callout are a straight segment between the two corner curves.
				gr.AddLine(rcContents.Left, rcBalloon.Top, rcContents.Right, rcBalloon.Top);
			}
			// The top-right corner curve; the middle two points sit two and three pixels in from
			// the corner to give the rounded look.
			gr.AddCurve(new Point[] { new Point(rcContents.Right, rcBalloon.Top), new Point(rcBalloon.Right - 3, rcBalloon.Top + 2), new Point(rcBalloon.Right - 2, rcBalloon.Top + 3), new Point(rcBalloon.Right, rcContents.Top) });
			if (CalloutSide == CalloutSide.Right)
			{
				if (rcContents.Height < radius)
				{
					gr.AddLines(new Point[] { new Point(rcBalloon.Right, rcContents.Top), new Point(_HotSpot.X, rcContents.Top + rcContents.Height / 2), new Point(rcBalloon.Right, rcContents.Bottom) });
				}
				else if (centered)
				{
					gr.AddLines(new Point[] { new Point(rcBalloon.Right, rcContents.Top), new Point(rcBalloon.Right, _HotSpot.Y - radius / 2), _HotSpot, new Point(rcBalloon.Right, _HotSpot.Y + radius / 2), new Point(rcBalloon.Right, rcContents.Bottom) });
				}
				else if (top)
				{
					gr.AddLines(new Point[] { new Point(rcBalloon.Right, rcContents.Top), new Point(rcBalloon.Right, _HotSpot.Y), _HotSpot, new Point(rcBalloon.Right, _HotSpot.Y + radius), new Point(rcBalloon.Right, rcContents.Bottom) });
				}
				else
				{
					gr.AddLines(new Point[] { new Point(rcBalloon.Right, rcContents.Top), new Point(rcBalloon.Right, _HotSpot.Y - radius), _HotSpot, new Point(rcBalloon.Right, _HotSpot.Y), new Point(rcBalloon.Right, rcContents.Bottom) });
				}
			}
			else
			{
				gr.AddLine(rcBalloon.Right, rcContents.Top, rcBalloon.Right, rcContents.Bottom);
			}
			// The bottom-right corner, traced in reverse direction because the outline runs
			// clockwise.
			gr.AddCurve(new Point[] { new Point(rcBalloon.Right, rcContents.Bottom), new Point(rcBalloon.Right - 2, rcBalloon.Bottom - 3), new Point(rcBalloon.Right - 3, rcBalloon.Bottom - 2), new Point(rcContents.Right, rcBalloon.Bottom) });
			if (CalloutSide == CalloutSide.Bottom)
			{
				if (rcContents.Width < radius)
				{
					gr.AddLines(new Point[] { new Point(rcContents.Right, rcBalloon.Bottom), new Point(rcContents.Left + rcContents.Width / 2, _HotSpot.Y), new Point(rcContents.Left, rcBalloon.Bottom) });
				}
				else if (centered)
				{
					gr.AddLines(new Point[] { new Point(rcContents.Right, rcBalloon.Bottom), new Point(_HotSpot.X + radius / 2, rcBalloon.Bottom), _HotSpot, new Point(_HotSpot.X - radius / 2, rcBalloon.Bottom), new Point(rcContents.Left, rcBalloon.Bottom) });
				}
				else if (top)
				{
					// With the example numbers this adds (92,42), (35,42), the hot spot (28,49),
					// (28,42) and (7,42), so the bottom callout is slanted on its right side.
					gr.AddLines(new Point[] { new Point(rcContents.Right, rcBalloon.Bottom), new Point(_HotSpot.X + radius, rcBalloon.Bottom), _HotSpot, new Point(_HotSpot.X, rcBalloon.Bottom), new Point(rcContents.Left, rcBalloon.Bottom) });
				}
				else
				{
					gr.AddLines(new Point[] { new Point(rcContents.Right, rcBalloon.Bottom), new Point(_HotSpot.X, rcBalloon.Bottom), _HotSpot, new Point(_HotSpot.X - radius, rcBalloon.Bottom), new Point(rcContents.Left, rcBalloon.Bottom) });
				}
			}
			else
			{
				gr.AddLine(rcContents.Right, rcBalloon.Bottom, rcContents.Left, rcBalloon.Bottom);
			}
			// The last corner ends at (rcBalloon.Left, rcContents.Top), the same point where the
			// first curve began, which closes the outline.
			gr.AddCurve(new Point[] { new Point(rcContents.Left, rcBalloon.Bottom), new Point(rcBalloon.Left + 3, rcBalloon.Bottom - 2), new Point(rcBalloon.Left + 2, rcBalloon.Bottom - 3), new Point(rcBalloon.Left, rcContents.Bottom) });
			if (CalloutSide == CalloutSide.Left)
			{
				if (rcContents.Height < radius)
				{
					gr.AddLines(new Point[] { new Point(rcBalloon.Left, rcContents.Bottom), new Point(_HotSpot.X, rcContents.Top + rcContents.Height / 2), new Point(rcBalloon.Left, rcContents.Top) });
				}
				else if (centered)
				{
					gr.AddLines(new Point[] { new Point(rcBalloon.Left, rcContents.Bottom), new Point(rcBalloon.Left, _HotSpot.Y + radius / 2), _HotSpot, new Point(rcBalloon.Left, _HotSpot.Y - radius / 2), new Point(rcBalloon.Left, rcContents.Top) });
				}
				else if (top)
				{
					gr.AddLines(new Point[] { new Point(rcBalloon.Left, rcContents.Bottom), new Point(rcBalloon.Left, _HotSpot.Y + radius), _HotSpot, new Point(rcBalloon.Left, _HotSpot.Y), new Point(rcBalloon.Left, rcContents.Top) });
				}
				else
				{
					gr.AddLines(new Point[] { new Point(rcBalloon.Left, rcContents.Bottom), new Point(rcBalloon.Left, _HotSpot.Y), _HotSpot, new Point(rcBalloon.Left, _HotSpot.Y - radius), new Point(rcBalloon.Left, rcContents.Top) });
				}
			}
			else
			{
				gr.AddLine(rcBalloon.Left, rcContents.Bottom, rcBalloon.Left, rcContents.Top);
			}

			// The caller owns the returned path and is responsible for disposing it; UpdateRegion
			// keeps it in the path field and disposes it on the next rebuild.
			return gr;
		}

		/// <summary>
		/// Updates the hot spot and balloon contents and returns the GraphicsPath used for drawing the background.
		/// </summary>
		protected GraphicsPath NewUpdatePath()
		{
			// Writes the hot spot and balloon rectangle straight into the fields through the out
			// parameters, with the same results as UpdatePath.
			return GetBalloonPath(Width, Height, radius, CalloutPosition, CalloutSide, out _HotSpot, out _BalloonContents);
		}

		/// <summary>
		/// A static copy of the UpdatePath geometry that works from explicit sizes, so a balloon
		/// outline can be computed without a control instance.
		/// </summary>
		public static GraphicsPath GetBalloonPath(int width, int height, int radius, float calloutPosition, CalloutSide calloutSide, out Point hotSpot, out Rectangle contents)
		{
			// An out parameter must be assigned on every path, and a calloutSide value outside the
			// four cases skips the switch entirely, leaving this default.
			hotSpot = new Point();
			GraphicsPath gr = new GraphicsPath();

			int diameter = radius * 2;

			bool centered = calloutPosition == 0.5F;
			bool top = calloutPosition < 0.5F;

			// The balloon area.
			Rectangle rcBalloon = new Rectangle(0, 0, width - 1, height - 1);
			switch (calloutSide)
			{
				case CalloutSide.Left:
					rcBalloon.X += radius;
					rcBalloon.Width -= radius;
					hotSpot = new Point(0, (int)(radius + (rcBalloon.Height - diameter) * calloutPosition));
					break;

				case CalloutSide.Top:
					rcBalloon.Y += radius;
					rcBalloon.Height -= radius;
					hotSpot = new Point((int)(radius + (rcBalloon.Width - diameter) * calloutPosition), 0);
					break;

				case CalloutSide.Right:
					rcBalloon.Width -= radius;
					hotSpot = new Point(width - 1, (int)(radius + (rcBalloon.Height - diameter) * calloutPosition));
					break;

				case CalloutSide.Bottom:
					rcBalloon.Height -= radius;
					hotSpot = new Point((int)(radius + (rcBalloon.Width - diameter) * calloutPosition), height - 1);
					break;
			}

			// The content area.
			contents = rcBalloon;

			Rectangle rcContents = rcBalloon;
			rcContents.Inflate(-radius, -radius);

			gr.AddCurve(new Point[] { new Point(rcBalloon.Left, rcContents.Top), new Point(rcBalloon.Left + 2, rcBalloon.Top + 3), new Point(rcBalloon.Left + 3, rcBalloon.Top + 2), new Point(rcContents.Left, rcBalloon.Top) });

			if (calloutSide == CalloutSide.Top)
			{
				if (rcContents.Width < radius)
				{
					gr.AddLines(new Point[] { new Point(rcContents.Left, rcBalloon.Top), new Point(rcContents.Left + rcContents.Width / 2, hotSpot.Y), new Point(rcContents.Right, rcBalloon.Top) });
				}
				else if (centered)
				{
					gr.AddLines(new Point[] { new Point(rcContents.Left, rcBalloon.Top), new Point(hotSpot.X - radius / 2, rcBalloon.Top), hotSpot, new Point(hotSpot.X + radius / 2, rcBalloon.Top), new Point(rcContents.Right, rcBalloon.Top) });
				}
				else if (top)
				{
					gr.AddLines(new Point[] { new Point(rcContents.Left, rcBalloon.Top), new Point(hotSpot.X, rcBalloon.Top), hotSpot, new Point(hotSpot.X + radius, rcBalloon.Top), new Point(rcContents.Right, rcBalloon.Top) });
				}
				else
				{
					gr.AddLines(new Point[] { new Point(rcContents.Left, rcBalloon.Top), new Point(hotSpot.X - radius, rcBalloon.Top), hotSpot, new Point(hotSpot.X, rcBalloon.Top), new Point(rcContents.Right, rcBalloon.Top) });
				}
			}
			else
			{
				gr.AddLine(rcContents.Left, rcBalloon.Top, rcContents.Right, rcBalloon.Top);
			}

			gr.AddCurve(new Point[] { new Point(rcContents.Right, rcBalloon.Top), new Point(rcBalloon.Right - 3, rcBalloon.Top + 2), new Point(rcBalloon.Right - 2, rcBalloon.Top + 3), new Point(rcBalloon.Right, rcContents.Top) });

			if (calloutSide == CalloutSide.Right)
			{
				if (rcContents.Height < radius)
				{
					gr.AddLines(new Point[] { new Point(rcBalloon.Right, rcContents.Top), new Point(hotSpot.X, rcContents.Top + rcContents.Height / 2), new Point(rcBalloon.Right, rcContents.Bottom) });
				}
				else if (centered)
				{
					gr.AddLines(new Point[] { new Point(rcBalloon.Right, rcContents.Top), new Point(rcBalloon.Right, hotSpot.Y - radius / 2), hotSpot, new Point(rcBalloon.Right, hotSpot.Y + radius / 2), new Point(rcBalloon.Right, rcContents.Bottom) });
				}
				else if (top)
				{
					gr.AddLines(new Point[] { new Point(rcBalloon.Right, rcContents.Top), new Point(rcBalloon.Right, hotSpot.Y), hotSpot, new Point(rcBalloon.Right, hotSpot.Y + radius), new Point(rcBalloon.Right, rcContents.Bottom) });
				}
				else
				{
					gr.AddLines(new Point[] { new Point(rcBalloon.Right, rcContents.Top), new Point(rcBalloon.Right, hotSpot.Y - radius), hotSpot, new Point(rcBalloon.Right, hotSpot.Y), new Point(rcBalloon.Right, rcContents.Bottom) });
				}
			}
			else
			{
				gr.AddLine(rcBalloon.Right, rcContents.Top, rcBalloon.Right, rcContents.Bottom);
			}

			gr.AddCurve(new Point[] { new Point(rcBalloon.Right, rcContents.Bottom), new Point(rcBalloon.Right - 2, rcBalloon.Bottom - 3), new Point(rcBalloon.Right - 3, rcBalloon.Bottom - 2), new Point(rcContents.Right, rcBalloon.Bottom) });

			if (calloutSide == CalloutSide.Bottom)
			{
				if (rcContents.Width < radius)
				{
					gr.AddLines(new Point[] { new Point(rcContents.Right, rcBalloon.Bottom), new Point(rcContents.Left + rcContents.Width / 2, hotSpot.Y), new Point(rcContents.Left, rcBalloon.Bottom) });
				}
				else if (centered)
				{
					gr.AddLines(new Point[] { new Point(rcContents.Right, rcBalloon.Bottom), new Point(hotSpot.X + radius / 2, rcBalloon.Bottom), hotSpot, new Point(hotSpot.X - radius / 2, rcBalloon.Bottom), new Point(rcContents.Left, rcBalloon.Bottom) });
				}
				else if (top)
				{
					gr.AddLines(new Point[] { new Point(rcContents.Right, rcBalloon.Bottom), new Point(hotSpot.X + radius, rcBalloon.Bottom), hotSpot, new Point(hotSpot.X, rcBalloon.Bottom), new Point(rcContents.Left, rcBalloon.Bottom) });
				}
				else
				{
					gr.AddLines(new Point[] { new Point(rcContents.Right, rcBalloon.Bottom), new Point(hotSpot.X, rcBalloon.Bottom), hotSpot, new Point(hotSpot.X - radius, rcBalloon.Bottom), new Point(rcContents.Left, rcBalloon.Bottom) });
				}
			}
			else
			{
				gr.AddLine(rcContents.Right, rcBalloon.Bottom, rcContents.Left, rcBalloon.Bottom);
			}

			gr.AddCurve(new Point[] { new Point(rcContents.Left, rcBalloon.Bottom), new Point(rcBalloon.Left + 3, rcBalloon.Bottom - 2), new Point(rcBalloon.Left + 2, rcBalloon.Bottom - 3), new Point(rcBalloon.Left, rcContents.Bottom) });

			if (calloutSide == CalloutSide.Left)
			{
				if (rcContents.Height < radius)
				{
					gr.AddLines(new Point[] { new Point(rcBalloon.Left, rcContents.Bottom), new Point(hotSpot.X, rcContents.Top + rcContents.Height / 2), new Point(rcBalloon.Left, rcContents.Top) });
				}
				else if (centered)
				{
					gr.AddLines(new Point[] { new Point(rcBalloon.Left, rcContents.Bottom), new Point(rcBalloon.Left, hotSpot.Y + radius / 2), hotSpot, new Point(rcBalloon.Left, hotSpot.Y - radius / 2), new Point(rcBalloon.Left, rcContents.Top) });
				}
				else if (top)
				{
					gr.AddLines(new Point[] { new Point(rcBalloon.Left, rcContents.Bottom), new Point(rcBalloon.Left, hotSpot.Y + radius), hotSpot, new Point(rcBalloon.Left, hotSpot.Y), new Point(rcBalloon.Left, rcContents.Top) });
				}
				else
				{
					gr.AddLines(new Point[] { new Point(rcBalloon.Left, rcContents.Bottom), new Point(rcBalloon.Left, hotSpot.Y), hotSpot, new Point(rcBalloon.Left, hotSpot.Y - radius), new Point(rcBalloon.Left, rcContents.Top) });
				}
			}
			else
			{
				gr.AddLine(rcBalloon.Left, rcContents.Bottom, rcBalloon.Left, rcContents.Top);
			}

			return gr;
		}

		/// <summary>
		/// Radius of the rounded corners in pixels; it is also the depth of the callout and the
		/// factor in the minimum size of radius * 3.
		/// </summary>
		private int radius = 7;
		/// <summary>
		/// The callout tip in client coordinates, set only as a side effect of building the path.
		/// </summary>
		private Point _HotSpot = Point.Empty;
		/// <summary>
		/// The balloon body without the callout strip; OnPaint and the corner exclusions in
		/// UpdateRegion position everything from it.
		/// </summary>
		private Rectangle _BalloonContents = Rectangle.Empty;

		/// <summary>
		/// Updates the region containing the outside of the balloon and the contents area.
		/// </summary>
		protected void UpdateRegion(bool force)
		{
			// While the tip is hidden and not forced, the rebuild is only flagged; OnBeforeShow
			// and OnSizeChanged later call it with force set.
			if (!force && !Visible)
			{
				NeedToUpdateRegion = true;
				return;
			}

			// The previous Region is kept so it can be disposed only after the new one has
			// replaced it on the control.
			Region old = Region;

			if (path != null)
			{
				path.Dispose();
			}
			path = UpdatePath();  // This also sets _HotSpot and _BalloonContents

			// The filled path alone does not cover the one-pixel outline OnPaint strokes along it,
			// so a widened copy made with a pen of the same color is unioned in to keep that
			// outline inside the window region.
			Region tipRegion = new Region(path);
			GraphicsPath gp2 = (GraphicsPath)path.Clone();
			using (Pen widen = new Pen(SystemColors.InfoText))
			{
				gp2.Widen(widen);
			}
			tipRegion.Union(gp2);
			gp2.Dispose();

			// These four 3x3 squares sit at the corners of the balloon rectangle, outside the
			// rounded corner curves, and are cut out of the region.
			tipRegion.Exclude(new Rectangle(_BalloonContents.Left, _BalloonContents.Top, 3, 3));
			tipRegion.Exclude(new Rectangle(_BalloonContents.Right - 2, _BalloonContents.Top, 3, 3));
			tipRegion.Exclude(new Rectangle(_BalloonContents.Left, _BalloonContents.Bottom - 2, 3, 3));
			tipRegion.Exclude(new Rectangle(_BalloonContents.Right - 2, _BalloonContents.Bottom - 2, 3, 3));
			// A single pixel on the right edge, six pixels below the top of the balloon rectangle,
			// is also removed from the region.
			tipRegion.Exclude(new Rectangle(_BalloonContents.Right, _BalloonContents.Top + 6, 1, 1));

			Region = tipRegion;

			if (old != null)
			{
				old.Dispose();
			}

			// Cleared last, so the flag stays set if any step above throws.
			NeedToUpdateRegion = false;
		}

		/// <summary>
		/// Updates the region and invalidates the
		/// balloontip on any size changes.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			// A hidden tip only marks the region stale, because rebuilding it needs the new Width
			// and Height and is postponed until the tip is shown.
			if (Visible)
			{
				UpdateRegion(true);
			}
			else
			{
				NeedToUpdateRegion = true;
			}

			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Starts true so the first call to OnBeforeShow always builds the region and the path that
		/// OnPaint strokes.
		/// </summary>
		private bool NeedToUpdateRegion = true;

		/// <summary>
		/// Draws the background and content of the balloon tip.
		/// </summary>
		override protected void OnPaint(PaintEventArgs e)
		{
			// When CustomPaint is false this method does all the drawing itself; when it is true,
			// painting is left entirely to the base class.
			if (!CustomPaint)
			{
				using (Pen pen = new Pen(SystemColors.InfoText))
				{
					e.Graphics.DrawPath(pen, path);
				}
				// Content starts 8 pixels in from the balloon's left edge, matching the 16 pixels
				// of horizontal padding that DefaultSize adds.
				int imagePos = _BalloonContents.Left + 8;
				if (HasImage)
				{
					Size iconSize = ImageSize;
					// The icon is centered vertically in the balloon rectangle; for a height of 42
					// and a 16-pixel icon the top is 0 + (42 - 16) / 2 = 13.
					int imageTop = _BalloonContents.Top + (_BalloonContents.Height - iconSize.Height) / 2;
					// An image list entry takes priority; otherwise HasImage means a standard icon
					// is set, so GetStandardIcon returns a non-null icon here.
					if (ImageList != null && ImageIndex >= 0)
					{
						ImageList.Draw(e.Graphics, imagePos, imageTop, ImageIndex);
					}
					else
					{
						e.Graphics.DrawIcon(GetStandardIcon(), new Rectangle(imagePos, imageTop, iconSize.Width, iconSize.Height));
					}
					// The text then starts after the image plus a 4-pixel gap, the same gap
					// DefaultSize reserves.
					imagePos += ImageSize.Width + 4;
				}
				using (Brush brush = new SolidBrush(ForeColor))
				{
					// GenericTypographic is used here and in DefaultSize, so the measured text
					// size matches the space the text actually takes when drawn.
					e.Graphics.DrawString(Text, Font, brush, new PointF(imagePos, _BalloonContents.Top + 8), StringFormat.GenericTypographic);
				}
			}
			else
			{
				base.OnPaint(e);
			}
		}

		/// <summary>
		/// Offsets the balloon tip to be horizontally centered with the control.
		/// </summary>
		override protected Point OffsetForControl(Control c)
		{
			// Places the tip at half the control's width and at its top edge.
			return new Point(c.Width / 2, 0);
		}

		/// <summary>
		/// Gets the default size for the balloon tip.
		/// </summary>
		override protected Size DefaultSize
		{
			get
			{
				// A Graphics object from the control is created only to measure the text and is
				// disposed before the size is returned.
				using (Graphics gr = CreateGraphics())
				{
					SizeF contentSize = gr.MeasureString(Text, Font, new PointF(0, 0), StringFormat.GenericTypographic);

					Size imageSize = ImageSize;
					if (imageSize.Width > 0)
					{
						// The 4-pixel gap between the image and the text is counted only when
						// there is an image.
						imageSize.Width += 4;
					}

					// Example: text measuring 60 x 14 with a 16 x 16 icon gives width 60 + 16 + 20
					// = 96 and height max(14, 16) + 16 = 32.
					Size size = new Size((int)contentSize.Width + 16 + imageSize.Width, Math.Max((int)contentSize.Height, imageSize.Height) + 16);

					// The callout strip is added across the side that carries it; for Bottom the
					// example becomes 96 x 39.
					if (CalloutSide == CalloutSide.Left || CalloutSide == CalloutSide.Right)
					{
						size.Width += radius;
					}
					else
					{
						size.Height += radius;
					}

					// Both dimensions are kept at least radius * 3 (21 with the default radius of
					// 7), so the corner curves and the callout always fit.
					size.Width = Math.Max(size.Width, radius * 3);
					size.Height = Math.Max(size.Height, radius * 3);

					return size;
				}
			}
		}

		public static SizeF CalculateBalloonSize(SizeF contentSize, CalloutSide calloutSide, int radius)
		{
			// The same sizing rule as DefaultSize but without an image: 16 pixels of padding, plus
			// radius on the axis that carries the callout, and at least radius * 3 on each axis.
			bool callout = calloutSide == CalloutSide.Left || calloutSide == CalloutSide.Right;
			return new SizeF(Math.Max(radius * 3, contentSize.Width + 16 + (callout ? radius : 0)),
							 Math.Max(radius * 3, contentSize.Height + 16 + (callout ? 0 : radius)));
		}

		#region Balloon Properties

		/// <summary>
		/// Selecting a standard icon resets ImageIndex to -1, so a standard icon and an image list
		/// entry are never both active.
		/// </summary>
		[DefaultValue(MessageBoxIcon.None)]
		public MessageBoxIcon StandardIcon
		{
			get
			{
				return _StandardIcon;
			}
			set
			{
				if (value != _StandardIcon)
				{
					_StandardIcon = value;
					_ImageIndex = -1;
					// The image size changes the content size, so UpdateSize is called, which is
					// defined in the base class.
					UpdateSize(false);
				}
			}
		}

		protected bool HasImage
		{
			get
			{
				// True when an image list entry can be drawn or a standard icon is chosen; OnPaint
				// and the image setters use it.
				return (_ImageList != null && _ImageIndex >= 0) || _StandardIcon != MessageBoxIcon.None;
			}
		}

		protected Size ImageSize
		{
			get
			{
				if (_ImageList != null && _ImageIndex >= 0)
				{
					return _ImageList.ImageSize;
				}
				else if (_StandardIcon != MessageBoxIcon.None)
				{
					// Standard icons are drawn at half their native size, so a 32 x 32 icon takes
					// 16 x 16 in both layout and painting.
					Size iconSize = GetStandardIcon().Size;
					iconSize.Width /= 2;
					iconSize.Height /= 2;
					return iconSize;
				}
				return Size.Empty;
			}
		}

		protected Icon GetStandardIcon()
		{
			// Every named MessageBoxIcon value except None maps to a system icon here, because the
			// aliases share values with the four cases.
			switch (_StandardIcon)
			{
				case MessageBoxIcon.Hand: // Same as MessageBoxIcon.Error 
					return SystemIcons.Error;

				case MessageBoxIcon.Asterisk: // Same as MessageBoxIcon.Information
					return SystemIcons.Information;

				case MessageBoxIcon.Question:
					return SystemIcons.Question;

				case MessageBoxIcon.Exclamation: // Same as MessageBoxIcon.Warning
					return SystemIcons.Warning;
			}
			// Reached for None; callers first check that _StandardIcon is not None.
			return null;
		}

		/// <summary>
		/// -1 means no image list entry is selected.
		/// </summary>
		private int _ImageIndex = -1;
		[DefaultValue(-1)]
		public int ImageIndex
		{
			get
			{
				return _ImageIndex;
			}
			set
			{
				if (value != _ImageIndex)
				{
					// A valid index clears the standard icon so the image list entry is the one
					// drawn; setting -1 leaves the standard icon as it is.
					if (value >= 0)
					{
						_StandardIcon = MessageBoxIcon.None;
					}
					_ImageIndex = value;
					UpdateSize(false);
					// Invalidate is called only when the tip is visible and has an image to show
					// after the change.
					if (Visible && HasImage)
					{
						Invalidate();
					}
				}
			}
		}

		[DefaultValue(null)]
		public ImageList ImageList
		{
			get
			{
				return _ImageList;
			}
			set
			{
				if (value != _ImageList)
				{
					// Assigning any list clears the standard icon, even while ImageIndex is still
					// -1, and in that case no image is drawn at all.
					if (value != null)
					{
						_StandardIcon = MessageBoxIcon.None;
					}
					_ImageList = value;
					UpdateSize(false);
					if (Visible && HasImage)
					{
						Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Defaults to a callout on the bottom edge at a quarter of its length.
		/// </summary>
		private CalloutSide _CalloutSide = CalloutSide.Bottom;
		public CalloutSide CalloutSide
		{
			get
			{
				return _CalloutSide;
			}
			set
			{
				if (value != _CalloutSide)
				{
					_CalloutSide = value;
					// Passing false lets a hidden tip only mark its region stale instead of
					// rebuilding it now.
					UpdateRegion(false);
				}
			}
		}

		private float _CalloutPosition = 0.25F;
		public float CalloutPosition
		{
			get
			{
				return _CalloutPosition;
			}
			set
			{
				// The range is checked before the equality test, so an out-of-range value always
				// throws, even when nothing would change.
				if (value < 0.0F || value > 1.0F)
				{
					throw new ArgumentOutOfRangeException("value", value, "CalloutPosition must be between 0 and 1, inclusive.");
				}
				if (value != _CalloutPosition)
				{
					_CalloutPosition = value;
					UpdateRegion(false);
				}
			}
		}

		#endregion

		protected override void AdjustLocation(ref Point location)
		{
		}

		/// <summary>
		/// Sets the backing fields directly instead of the properties, so the region is rebuilt
		/// only once, after both side and position have been chosen.
		/// </summary>
		protected override void OnAlignmentChanged()
		{
			switch (TipAlignment)
			{
				case ContentAlignment.TopLeft:
					_CalloutPosition = 0.0F;
					_CalloutSide = CalloutSide.Top;
					break;

				case ContentAlignment.TopCenter:
					_CalloutPosition = 0.5F;
					_CalloutSide = CalloutSide.Top;
					break;

				case ContentAlignment.TopRight:
					_CalloutPosition = 1.0F;
					_CalloutSide = CalloutSide.Top;
					break;

				case ContentAlignment.MiddleLeft:
					_CalloutPosition = 0.5F;
					_CalloutSide = CalloutSide.Left;
					break;

				// MiddleCenter has no side of its own and is given a centered callout on the
				// bottom edge, the same as BottomCenter.
				case ContentAlignment.MiddleCenter:
					_CalloutPosition = 0.5F;
					_CalloutSide = CalloutSide.Bottom;
					break;

				case ContentAlignment.MiddleRight:
					_CalloutPosition = 0.5F;
					_CalloutSide = CalloutSide.Right;
					break;

				case ContentAlignment.BottomLeft:
					_CalloutPosition = 0;
					_CalloutSide = CalloutSide.Bottom;
					break;

				case ContentAlignment.BottomCenter:
					_CalloutPosition = 0.5F;
					_CalloutSide = CalloutSide.Bottom;
					break;

				case ContentAlignment.BottomRight:
					_CalloutPosition = 1.0F;
					_CalloutSide = CalloutSide.Bottom;
					break;
			}
			// Hidden tips only flag the change; the real rebuild happens in OnBeforeShow.
			UpdateRegion(false);
		}

		protected override void OnBeforeShow()
		{
			// The base class runs first, then a stale region is rebuilt with force set, since the
			// tip is not yet visible at this point.
			base.OnBeforeShow();
			if (NeedToUpdateRegion)
			{
				UpdateRegion(true);
			}
		}
	}

	/// <summary>
	/// LocationSniffer provides an interface to detect when a control's location changes. Setting the ControlToSniff property
	/// starts watching the control even if the value doesn't change (i.e. sniffs for WM_WINDOWPOSCHANGED). The LocationChanged
	/// event can then be used to react to any changes, including WM_MOVE, DragMove, etc.
	/// </summary>
	public class LocationSniffer : NativeWindow
	{
		/// <summary>
		/// Each event is raised with the watched control as sender, not the sniffer.
		/// </summary>
		public event EventHandler LocationChanged;
		public event EventHandler Activated;
		public event EventHandler Deactivated;

		public LocationSniffer(Control toSniff)
		{
			// Goes through the property, so the handle is attached right away if the control
			// already has one.
			ControlToSniff = toSniff;
		}

		private Control _ControlToSniff = null;
		public Control ControlToSniff
		{
			get
			{
				return _ControlToSniff;
			}
			set
			{
				// Setting the same control again is ignored; a different control first has its
				// handle and event handlers released from the old one.
				if (value != _ControlToSniff)
				{
					ReleaseControl();
					_ControlToSniff = value;
					AssignControl();
				}
			}
		}

		private void AssignControl()
		{
			if (_ControlToSniff == null) return;
			// Without a handle yet, the HandleCreated subscription attaches it later, and the pair
			// of subscriptions re-attaches after the control recreates its handle.
			if (_ControlToSniff.IsHandleCreated)
			{
				AssignHandle(_ControlToSniff.Handle);
			}
			_ControlToSniff.HandleDestroyed += ControlHandleDestroyed;
			_ControlToSniff.HandleCreated += ControlHandleCreated;
		}

		private void ReleaseControl()
		{
			if (_ControlToSniff == null) return;
			// Releasing the handle stops message interception before the handlers are
			// unsubscribed.
			ReleaseHandle();

			_ControlToSniff.HandleDestroyed -= ControlHandleDestroyed;
			_ControlToSniff.HandleCreated -= ControlHandleCreated;
		}

		private void ControlHandleCreated(object sender, EventArgs e)
		{
			AssignHandle(_ControlToSniff.Handle);
		}

		private void ControlHandleDestroyed(object sender, EventArgs e)
		{
			ReleaseHandle();
		}

		protected override void WndProc(ref Message m)
		{
			// The message is processed by the control first, so handlers see the control's state
			// after the change.
			base.WndProc(ref m);
			if (_ControlToSniff != null)
			{
				// The empty catch below discards any exception from the switch or from an event
				// handler, so it never escapes this method.
				try
				{
					switch (m.Msg)
					{
						// WM_MOVE=3, WM_SIZE=5, WM_SHOWWINDOW=24, WM_WINDOWPOSCHANGED=71
						case 3:
						case 5:
						case 24:
						case 71:
							// Every one of these messages raises the same LocationChanged event,
							// so resizes and show or hide changes trigger it as well.
							if (LocationChanged != null)
							{
								LocationChanged(_ControlToSniff, EventArgs.Empty);
							}
							break;

						case NativeMethods.WM_ACTIVATEAPP:
							// A nonzero wParam on WM_ACTIVATEAPP means the application is being
							// activated, and zero means it is being deactivated.
							if (m.WParam != IntPtr.Zero)
							{
								if (Activated != null)
								{
									Activated(_ControlToSniff, EventArgs.Empty);
								}
							}
							else
							{
								if (Deactivated != null)
								{
									Deactivated(_ControlToSniff, EventArgs.Empty);
								}
							}
							break;
					}
				}
				catch { }
			}
		}
	}
}

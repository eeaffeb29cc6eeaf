using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using static System.Math;

namespace Nordanix.Controls
{
	/// <summary>
	/// Draws an edge shadow as a gradient from a dark to a light colour, caching the corner and
	/// line bitmaps until levels, colours or inversion change.
	/// </summary>
	public class GradientPainter : IDisposable
	{
		int FLevels; // sets the size of the rounded corners and limits the height of the shadow lines
		Bitmap FGradientBmp; // contains the rounded corners
		Bitmap _vertBmp; // contains the vertical line parts
		Bitmap _horzBmp; // contains the horizontal line parts
		Color FDarkColor, FLightColor;
		Color[] FGradientColors;
		bool FInverted;
		TextureBrush _horzBrush;
		TextureBrush _vertBrush;

		public GradientPainter()
		{
			// Default gradient parameters
			FDarkColor = SystemColors.ControlDarkDark;
			FLightColor = SystemColors.Control;
			// has not yet been initialized, so make sure that they are empty bitmaps
			FGradientBmp = null;
			_horzBmp = null;
			_vertBmp = null;
			// Invalidate levels so the bitmap will be calculated on next call to DrawGradientShadow
			FLevels = -1;
			FGradientColors = null;
		}

		public void Dispose()
		{
			if (FGradientBmp!= null) FGradientBmp.Dispose();
			if (_vertBmp != null) _vertBmp.Dispose();
			if (_horzBmp != null) _horzBmp.Dispose();
			if(_horzBrush != null) _horzBrush.Dispose();
			if(_vertBrush != null) _vertBrush.Dispose();
		}
		
		private void CreateBrushes()
		{
			if(_horzBrush == null)
				_horzBrush = new TextureBrush(_horzBmp);
			if(_vertBrush == null)
				_vertBrush = new TextureBrush(_vertBmp);			
		}
		
		private void InitializeGradientBmp(int Levels)
		{
			// Clean up old bitmaps if any
			if (FGradientBmp != null) FGradientBmp.Dispose();
			if (_vertBmp != null) _vertBmp.Dispose();
			if (_horzBmp != null) _horzBmp.Dispose();
			
			if(_vertBrush != null)
			{
				_vertBrush.Dispose();
				_vertBrush = null;
			}
			if(_horzBrush != null)
			{
				_horzBrush.Dispose();
				_horzBrush = null;
			}

			// Create corner bitmap
			FGradientBmp = new Bitmap(Levels*2+1, Levels*2+1, PixelFormat.Format32bppArgb);
			// Create vertical line
			_horzBmp = new Bitmap(1, Levels, PixelFormat.Format32bppArgb);
			// Create horizontal line
			_vertBmp = new Bitmap(Levels, 1, PixelFormat.Format32bppArgb);
			
			int i;
			// Create graphics
			Graphics g = Graphics.FromImage(FGradientBmp);
			Graphics hg = Graphics.FromImage(_horzBmp);
			Graphics vg = Graphics.FromImage(_vertBmp);
			SolidBrush br = new SolidBrush(FGradientColors[0]);
			Pen pen = new Pen(FLightColor);
			// Set background, to avoid strenge behavior near edges
			g.Clear(FLightColor);
			// Make sure we don't have any traces of old gradients
			g.CompositingMode = CompositingMode.SourceCopy;

			// Make the gradient bitmap
			// We could make a better effect by making the upper-left color lighter and the
			// lower-right color darker, as to simulate that the corner is rounded.
			// This would give the effect that there is a light shining from the upper-left
			// corner. However, we do not want to create any false illusion that light sources
			// exist and then completely ignore them in the other drawing methods. Nordanix will
			// be used in sitautaions where it may be benificial to have a consisten light
			// source (for instance dockable panels that can be toggled open and closed), but
			// in other situations (other user controls) we cannot make any assumption about
			// where the (invisble) light source is located.
			for(i = Levels-1; i>=0; i--)
			{
				br.Color = FGradientColors[Levels-i-1];
				pen.Color = FGradientColors[Levels-i-1];
				// Rings are painted from the outside inwards; each smaller, later circle
				// overwrites the centre of the one before.
				g.FillEllipse(br, Levels-i-2, Levels-i-2, i*2+1.6f, i*2+1.6f);
				hg.DrawLine(pen, 0, i, 1, i);
				vg.DrawLine(pen, i, 0, i, 1);
			}
			// Clean up
			br.Dispose();
			pen.Dispose();
			hg.Dispose();
			vg.Dispose();
			g.Dispose();
			FLevels = Levels;
		}

		private void InitializeGradient(Color lightColor, Color darkColor, int levels, bool inverted)
		{
			// No changes since last time, we don't have to do anything
			if ((levels == FLevels) && (darkColor == FDarkColor) && (lightColor == FLightColor) && (inverted == FInverted) || (levels == 0))
				return;
			// Re-initialize the levels array

			if (levels != FLevels) FGradientColors = new Color[levels];
			// Store gradient values
			FDarkColor = darkColor;
			FLightColor = lightColor;
			FInverted = inverted;
			double beta;
			double alpha;
			// Critical damping of parabolic solution:
			// R''(x) = c^2 R(x);   -- x: distance of a pixel from the edge towards the inside of the shape
			// where c = 1/beta. At x=0, the color will be the same as the edges of the shape.
			// At x=inf, the color will be the same as the background.
			// The solution to the above differential equation is
			// R(x) = A exp(cx) + B exp(-cx)
			// c is selected such that c*levels = 1. That is, as to come fuly close to its
			// background at the last pixel.
			// In the critical case, B=0, and A=1, hence
			// R(x) = exp(-x/beta) - a;  where a = -exp(-levels/beta)
			//
			// Ful saturation occurs when alpha is 1, which is equivalent to the differential
			// equation
			// R''(x) = 2 c R'(x),  with solution
			// R(x) = R0 + (Rinf-R0)(1-exp(-2 x/beta))
			//
			int i;
			byte R;
			// Total number of levels
			int l0 = levels;
			byte G, B;
			// Names do not match channels: Gcb/Gcd are red, Bcb/Bcd green, Acb/Acd blue and
			// Ccb/Ccd alpha, per the darkColor fields read.
			byte Gcb = darkColor.R, Bcb = darkColor.G, Acb = darkColor.B, Ccb = darkColor.A;
			int Gcd = (int)(lightColor.R - Gcb), Bcd = (int)(lightColor.G - Bcb), Acd = (int)(lightColor.B - Acb), Ccd = (int)(lightColor.A - Ccb);
			// With levels 8, beta is about 2.94 and alpha is 1 - e^-e, about 0.934, so the curve
			// covers the full colour difference by the last level.
			beta = levels / Exp(1);
			alpha = -Exp(-(int)l0/beta)+1;
			double cr = Gcd / alpha;
			double R0, Ri, dRdx;
			if (cr != 0)
			{
				dRdx = Sign(cr);
				// Folding the scale into the exponent as -log|c| lets every channel use the same
				// exp(-i/beta) form.
				R0 = -Log(Abs(cr));
			}
			else
			{
				dRdx = 1;
				R0 = 0;
			}
			double Ci = Gcb + cr;

			double cg = Bcd / alpha;
			double G0, dGdx;
			if (cg != 0)
			{
				dGdx = Sign(cg);
				G0 = -Log(Abs(cg));
			}
			else
			{
				dGdx = 1;
				G0 = 0;
			}
			double Cj = Bcb + cg;

			double cb = Acd / alpha;
			double B0, dBdx;
			if (cb != 0)
			{
				dBdx = Sign(cb);
				B0 = -Log(Abs(cb));
			}
			else
			{
				dBdx =1;
				B0 = 0;
			}
			double Ck = Acb + cb;

			double ca = Ccd / alpha;
			double A0, dAdx;
			if (ca != 0)
			{
				dAdx = Sign(ca);
				A0 = -Log(Abs(ca));
			}
			else
			{
				dAdx = 1;
				A0 = 0;
			}
			double Cl = Ccb + ca;
			for (i=0; i<levels; i++)
			{
				R = (byte)((Gcd == 0) ? Gcb : Round(Ci - dRdx*Exp(-(int)i/beta-R0)));  // Red component
				G = (byte)((Bcd == 0) ? Bcb : Round(Cj - dGdx*Exp(-(int)i/beta-G0)));  // Green component
				B = (byte)((Acd == 0) ? Acb : Round(Ck - dBdx*Exp(-(int)i/beta-B0)));  // Blue component
				byte A = (byte)((Ccd == 0) ? Ccb : Round(Cl - dAdx*Exp(-(int)i/beta-A0)));  // Alpha component
				if (inverted)
					FGradientColors[i] = Color.FromArgb(A, R, G, B);
				else
					FGradientColors[l0-i-1] = Color.FromArgb(A, R, G, B);
			}

			// Initialize lookup table
			InitializeGradientBmp(levels);
		}

		private void DrawRoundedCorner(Graphics g, int Left, int Top, CornerType cornerType)
		{
			int SX=0, SY=0;
			switch (cornerType)
			{
				case CornerType.UpperRight: SX = FLevels-1; break;
				case CornerType.LowerLeft: SY = FLevels-1; break;
				case CornerType.LowerRight: SX = FLevels-1; SY = FLevels-1; break;
			}
			Rectangle srcRect = new Rectangle(Left, Top, FLevels, FLevels);
			g.DrawImage(FGradientBmp, srcRect, SX,SY, FLevels,FLevels, GraphicsUnit.Pixel);
		}
		
		private void DrawRoundedCorner(Graphics g, float Left, float Top, CornerType cornerType)
		{
			float SX=0, SY=0;
			switch (cornerType)
			{
				case CornerType.UpperRight: SX = FLevels-1; break;
				case CornerType.LowerLeft: SY = FLevels-1; break;
				case CornerType.LowerRight: SX = FLevels-1; SY = FLevels-1; break;
			}
			RectangleF srcRect = new RectangleF(SX, SY, FLevels, FLevels);
			g.DrawImage(FGradientBmp, Left, Top, srcRect, GraphicsUnit.Pixel);
		}
		
		/// <summary>
		/// Insets r by Levels on each chosen edge; with Levels 8 and Left|Right, a width of 100
		/// becomes 84 and X moves by 8.
		/// </summary>
		public void AdjustRectForGradient(ref Rectangle r, Edges edges, int Levels)
		{
			if ((edges & Edges.Left) != 0)
			{
				r.Offset(Levels, 0);
				r.Width = r.Width-Levels;
			}

			if ((edges & Edges.Top) != 0)
			{
				r.Offset(0, Levels);
				r.Height = r.Height-Levels;
			}

			if ((edges & Edges.Right) != 0) r.Width = r.Width-Levels;
			if ((edges & Edges.Bottom) != 0) r.Height = r.Height-Levels;
		}

		public void AdjustRectForGradient(ref RectangleF r, Edges edges, int Levels)
		{
			if ((edges & Edges.Left) != 0)
			{
				r.Offset(Levels, 0);
				r.Width = r.Width-Levels;
			}

			if ((edges & Edges.Top) != 0)
			{
				r.Offset(0, Levels);
				r.Height = r.Height-Levels;
			}

			if ((edges & Edges.Right) != 0) r.Width = r.Width-Levels;
			if ((edges & Edges.Bottom) != 0) r.Height = r.Height-Levels;
		}
		
		/// <summary>
		/// Use this method to turn off caching of shadows
		/// </summary>
		public void InvalidateGradients()
		{
			// Invalidate levels so the colors will be recalculated on next call to DrawGradientShadow
			FLevels = -1;
		}

		public void DrawGradientShadow(Graphics g, Rectangle r, Edges edges, Color LightColor, Color DarkColor, bool Inverted, int Levels)
		{
			DrawGradientShadow(g, new RectangleF(r.X, r.Y, r.Width, r.Height), edges, LightColor, DarkColor, Inverted, Levels);
		}
		
		public void DrawGradientShadow(Graphics g, ref Rectangle r, Edges edges, Color LightColor, Color DarkColor, bool Inverted, int Levels)
		{
			DrawGradientShadow(g, r, edges, LightColor, DarkColor, Inverted, Levels);
			AdjustRectForGradient(ref r, edges, Levels);
		}

		public void DrawGradientShadow(Graphics g, RectangleF r, Edges edges, Color LightColor, Color DarkColor, bool Inverted, int Levels)
		{
			// Zero levels means no shadow to draw
			if (Levels == 0) return;
			// Initialize gradient colors
			InitializeGradient(LightColor, DarkColor, Levels, Inverted);
			CreateBrushes();

			bool top = (edges & Edges.Top) != 0;
			bool left = (edges & Edges.Left) != 0;
			bool right = (edges & Edges.Right) != 0;
			bool bottom = (edges & Edges.Bottom) != 0;
			if (left)
			{
				// Rotating the one-pixel texture by 180 degrees mirrors it, so the dark end faces
				// outward on the left and top edges.
				_vertBrush.TranslateTransform(r.Left, 0);
				_vertBrush.RotateTransform(180);
				_vertBrush.TranslateTransform(1, 0);
				g.FillRectangle(_vertBrush, r.Left, r.Top+Levels, Levels, r.Height-2*Levels);
				_vertBrush.ResetTransform();
			}
			if (right)
			{
				_vertBrush.TranslateTransform((int)Round(r.Right-Levels), 0);
				g.FillRectangle(_vertBrush, (int)Round(r.Right-Levels), r.Top+Levels, Levels, r.Height-2*Levels);
				_vertBrush.ResetTransform();
			}
			if (top)
			{
				_horzBrush.TranslateTransform(0, r.Top);
				_horzBrush.RotateTransform(180);
				_horzBrush.TranslateTransform(0, 1);
				g.FillRectangle(_horzBrush, r.Left+Levels, r.Top, r.Width-2*Levels, Levels);
				_horzBrush.ResetTransform();
			}
			if (bottom)
			{
				_horzBrush.TranslateTransform(0, (int)Round(r.Bottom-Levels));
				g.FillRectangle(_horzBrush, r.Left+Levels, (int)Round(r.Bottom-Levels), r.Width-2*Levels, Levels);
				_horzBrush.ResetTransform();
			}
			// A corner is drawn when either adjacent edge is shaded, which rounds the ends of a
			// single shaded edge.
			if (left | top)
				DrawRoundedCorner(g, r.Left, r.Top, CornerType.UpperLeft);
			if (top | right)
				DrawRoundedCorner(g, r.Right-Levels, r.Top, CornerType.UpperRight);
			if (bottom | left)
				DrawRoundedCorner(g, r.Left, r.Bottom-Levels, CornerType.LowerLeft);
			if (bottom | right)
				DrawRoundedCorner(g, r.Right-Levels, r.Bottom-Levels, CornerType.LowerRight);
		}

		public void DrawGradientShadow(Graphics g, ref RectangleF r, Edges edges, Color LightColor, Color DarkColor, bool Inverted, int Levels)
		{
			DrawGradientShadow(g, r, edges, LightColor, DarkColor, Inverted, Levels);
			AdjustRectForGradient(ref r, edges, Levels);
		}
	}
}

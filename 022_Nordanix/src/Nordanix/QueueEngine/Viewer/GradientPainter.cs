/*
 * Paints soft shadow borders around rectangles from cached bitmaps. InitializeGradient turns a
 * light and a dark color into a ramp of Levels colors along an exponential curve.
 * InitializeGradientBmp renders that ramp into a square of concentric ellipses for the corners
 * plus one-pixel strips for the sides, which CreateBrushes wraps in texture brushes on demand.
 * DrawGradientShadow rebuilds this state only when colors, level count or inversion change, fills
 * each enabled edge with a strip brush and copies a quadrant of the square to each corner. The ref
 * overloads then shrink the rectangle past the shadow, and Dispose frees the bitmaps and brushes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Nordanix.QueueEngine.Viewer
{
    /// This class draws various gradient effects. It hosts one gradient in a small bitmap
    /// and copies from that bitmap when painting gradients. Gradients that have different
    /// size only use different amounts of the hosting bitmap. (It sel-adapts X gradient are  Y gradients).
    public class GradientPainter : IDisposable
    {
        /// <summary>
        /// Level count the current bitmaps were built for; -1 until the first build, so the first
        /// non-zero request never matches the cache.
        /// </summary>
        private int FLevels;
        private Bitmap FGradientBmp; // 1 bitmap with a rounded quarter circle gradient
        /// <summary>
        /// Levels wide and one pixel tall, so tiling it down the left or right strip repeats the
        /// ramp across the strip's width.
        /// </summary>
        private Bitmap _vertBmp; // At the right side
        /// <summary>
        /// One pixel wide and Levels tall, tiled along the top and bottom strips.
        /// </summary>
        private Bitmap _horzBmp; // At the bottom
        private Color FDarkColor;
        private Color FLightColor;
        /// <summary>
        /// Ramp of Levels colors; index 0 goes to the outermost ellipse and to row or column Levels
        /// - 1 of each strip bitmap, the last index to the centre of the square and to row or
        /// column 0.
        /// </summary>
        private Color[] FGradientColors;
        private bool FInverted;
        private TextureBrush _horzBrush;
        private TextureBrush _vertBrush;

        public GradientPainter()
        {
            FDarkColor = SystemColors.ControlDarkDark;
            FLightColor = SystemColors.Control;
            FGradientBmp = null;
            _horzBmp = null;
            _vertBmp = null;
            FLevels = -1;
            FGradientColors = null;
        }

        public void Dispose()
        {
            if (FGradientBmp != null) FGradientBmp.Dispose();

            if (_vertBmp != null) _vertBmp.Dispose();

            if (_horzBmp != null) _horzBmp.Dispose();

            if (_horzBrush != null) _horzBrush.Dispose();

            if (_vertBrush != null) _vertBrush.Dispose();
        }
        /// <summary>
        /// Builds brushes only when none exist, so it relies on InitializeGradientBmp clearing them
        /// whenever the strip bitmaps are replaced.
        /// </summary>
        private void CreateBrushes()
        {
            if (_horzBrush == null)
            {
                _horzBrush = new TextureBrush(_horzBmp);
            }

            if (_vertBrush == null)
            {
                _vertBrush = new TextureBrush(_vertBmp);
            }
        }
        private void InitializeGradientBmp(int Levels)
        {
            if (FGradientBmp != null) FGradientBmp.Dispose();

            if (_vertBmp != null) _vertBmp.Dispose();

            if (_horzBmp != null) _horzBmp.Dispose();

            // Brushes are disposed and cleared so CreateBrushes makes new ones from the new strip
            // bitmaps instead of reusing the old ones.
            if (_vertBrush != null)
            {
                _vertBrush.Dispose();
                _vertBrush = null;
            }
            if (_horzBrush != null)
            {
                _horzBrush.Dispose();
                _horzBrush = null;
            }
            // The corner square is 2 * Levels + 1 pixels across, so each corner can copy a
            // Levels-sized quadrant from it; 4 levels give a 9 by 9 bitmap.
            FGradientBmp = new Bitmap(Levels * 2 + 1, Levels * 2 + 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            _horzBmp = new Bitmap(1, Levels, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            _vertBmp = new Bitmap(Levels, 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            int level;
            Graphics g = Graphics.FromImage(FGradientBmp);
            Graphics gHorzBmp = Graphics.FromImage(_horzBmp);
            Graphics gVertBmp = Graphics.FromImage(_vertBmp);
            SolidBrush br = new SolidBrush(FGradientColors[0]);
            Pen pen = new Pen(FLightColor);
            // The light color fills everything outside the largest ellipse, and SourceCopy makes
            // each ellipse replace the pixels beneath, alpha included, instead of blending over
            // them.
            g.Clear(FLightColor);
            g.CompositingMode = CompositingMode.SourceCopy;
            // Draws from the largest ellipse inward, each smaller one on top, so level Levels - 1
            // takes ramp index 0 and level 0 the last index; the same color goes to row level of
            // the horizontal strip and column level of the vertical one.
            for (level = Levels - 1; level >= 0; level--)
            {
                br.Color = FGradientColors[Levels - level - 1];
                pen.Color = FGradientColors[Levels - level - 1];
                g.FillEllipse(br, Levels - (float)level - 2, Levels - (float)level - 2, level * 2 + 1.6F, level * 2 + 1.6F);
                gHorzBmp.DrawLine(pen, 0, level, 1, level);
                gVertBmp.DrawLine(pen, level, 0, level, 1);
            }
            br.Dispose();
            pen.Dispose();
            gHorzBmp.Dispose();
            gVertBmp.Dispose();
            g.Dispose();
            FLevels = Levels;
        }

        private void InitializeGradient(Color lightColor, Color darkColor, int levels, bool inverted)
        {
            // Nothing is rebuilt when the request matches the cached one or asks for zero levels.
            if ((levels == FLevels) && (darkColor == FDarkColor) && (lightColor == FLightColor) && (inverted == FInverted)
            || (levels == 0))
            {
                return;
            }
            else
            {
                // The color array is reallocated only when the count changes; otherwise it is
                // overwritten in place.
                if (levels != FLevels) FGradientColors = new Color[levels];
                FDarkColor = darkColor;
                FLightColor = lightColor;
                FInverted = inverted;
                double Ae;
                double x;
                int i;
                int levelsMinus1 = levels;
                int R, G, B, A;
                int R1;
                int G1;
                int B1;
                int A1;
                byte newr, newg, newb, newa;
                // Cr, Cg, Cb and Ca hold the dark channels and R, G, B and A the light-minus-dark
                // differences, which may be negative.
                byte Cr = darkColor.R;
                R = lightColor.R - Cr;
                byte Cg = darkColor.G;
                G = lightColor.G - Cg;
                byte Cb = darkColor.B;
                B = lightColor.B - Cb;
                byte Ca = darkColor.A;
                A = lightColor.A - Ca;
                // With x = levels / e and Ae = 1 - exp(-e), the loop below works out to dark +
                // (difference / Ae) * (1 - exp(-i / x)): dark at i = 0, rising toward light, which
                // it would reach at i = levels.
                x = levels / Math.Exp(1);
                Ae = -Math.Exp(-(levelsMinus1 / x)) + 1;
                double BR;
                // A zero difference is special-cased so the logarithm never sees zero; the loop
                // then keeps that channel at its dark value.
                if (R / Ae != 0)
                {
                    R1 = Math.Sign(R / Ae);
                    BR = -Math.Log(Math.Abs(R / Ae));
                }
                else
                {
                    R1 = 1;
                    BR = 0d;
                }
                double RR = Cr + R / Ae;
                double BG;
                if (G / Ae != 0)
                {
                    G1 = Math.Sign(G / Ae);
                    BG = -Math.Log(Math.Abs(G / Ae));
                }
                else
                {
                    G1 = 1;
                    BG = 0d;
                }
                double RG = Cg + G / Ae;
                double BB;
                if (B / Ae != 0)
                {
                    B1 = Math.Sign(B / Ae);
                    BB = -Math.Log(Math.Abs(B / Ae));
                }
                else
                {
                    B1 = 1;
                    BB = 0d;
                }
                double RB = Cb + B / Ae;
                double BA;
                if (A / Ae != 0)
                {
                    A1 = Math.Sign(A / Ae);
                    BA = -Math.Log(Math.Abs(A / Ae));
                }
                else
                {
                    A1 = 1;
                    BA = 0d;
                }
                double RA = Ca + A / Ae;
                // For one channel from 0 to 255 with 4 levels, the difference over Ae is about
                // 273, giving 0, 135, 203 and 237.
                for (i = 0; i < levels; i++)
                {
                    newr = (byte)(R == 0 ? Cr : Math.Round(RR - R1 * Math.Exp(-i / x - BR)));
                    newg = (byte)(G == 0 ? Cg : Math.Round(RG - G1 * Math.Exp(-i / x - BG)));
                    newb = (byte)(B == 0 ? Cb : Math.Round(RB - B1 * Math.Exp(-i / x - BB)));
                    newa = (byte)(A == 0 ? Ca : Math.Round(RA - A1 * Math.Exp(-i / x - BA)));

                    // Without inversion the order is reversed, so the dark value lands at the last
                    // index, beside the box, and the near-light value at index 0 on the outer
                    // edge; inverted puts dark outside.
                    if (inverted)
                    {
                        FGradientColors[i] = System.Drawing.Color.FromArgb(newa, newr, newg, newb);
                    }
                    else
                    {
                        FGradientColors[levelsMinus1 - i - 1] = System.Drawing.Color.FromArgb(newa, newr, newg, newb);
                    }
                }
                InitializeGradientBmp(levels);
            }
        }
        /// <summary>
        /// Copies an FLevels-square quadrant of the corner bitmap; right and lower corners start at
        /// offset FLevels - 1, so with 4 levels the upper-right corner uses columns 3 to 6.
        /// </summary>
        private void DrawRoundedCorner(Graphics g, int Left, int Top, CornerType cornerType)
        {
            int sourceLeft;
            int sourceTop;
            sourceLeft = 0; sourceTop = 0;
            switch (cornerType)
            {
                case CornerType.UpperRight:
                    sourceLeft = FLevels - 1;
                    break;
                case CornerType.LowerLeft:
                    sourceTop = FLevels - 1;
                    break;
                case CornerType.LowerRight:
                    sourceLeft = FLevels - 1;
                    sourceTop = FLevels - 1;
                    break;
            }
            Rectangle r = new Rectangle(Left, Top, FLevels, FLevels);
            g.DrawImage(FGradientBmp, r, sourceLeft, sourceTop, FLevels, FLevels, GraphicsUnit.Pixel);
        }
        private void DrawRoundedCorner(Graphics g, float Left, float Top, CornerType cornerType)
        {
            DrawRoundedCorner(g, (int)Left, (int)Top, cornerType);
        }
        /// <summary>
        /// Shrinks the rectangle by the gradient width on the given edges.
        /// </summary>
        public void AdjustRectForGradient(ref Rectangle r, Edges edges, int Levels)
        {
            // Left and top move the origin inward as well as shrinking; right and bottom only
            // shrink. (10, 10, 100, 50) with all edges and 5 levels becomes (15, 15, 90, 40).
            if ((edges & Edges.Left) != 0)
            {
                r.Offset(Levels, 0);
                r.Width -= Levels;
            }
            if ((edges & Edges.Top) != 0)
            {
                r.Offset(0, Levels);
                r.Height -= Levels;
            }
            if ((edges & Edges.Right) != 0)
            {
                r.Width -= Levels;
            }
            if ((edges & Edges.Bottom) != 0)
            {
                r.Height -= Levels;
            }
        }
        /// <summary>
        /// Shrinks the rectangle by the gradient width on the given edges.
        /// </summary>
        public void AdjustRectForGradient(ref RectangleF r, Edges edges, int Levels)
        {
            if ((edges & Edges.Left) != 0)
            {
                r.Offset(Levels, 0);
                r.Width -= Levels;
            }
            if ((edges & Edges.Top) != 0)
            {
                r.Offset(0, Levels);
                r.Height -= Levels;
            }
            if ((edges & Edges.Right) != 0)
            {
                r.Width -= Levels;
            }
            if ((edges & Edges.Bottom) != 0)
            {
                r.Height -= Levels;
            }
        }
        public void DrawGradientShadow(Graphics g, Rectangle r, Edges edges, Color LightColor, Color DarkColor, bool Inverted, int Levels)
        {
            DrawGradientShadow(g, new RectangleF(r.X, r.Y, r.Width, r.Height), edges, LightColor, DarkColor, Inverted, Levels);
        }
        public void DrawGradientShadow(Graphics g, ref Rectangle r, Edges edges, Color LightColor, Color DarkColor, bool Inverted, int Levels)
        {
            // Draws at the incoming rectangle, then shrinks it so the caller gets the area inside
            // the shadow.
            DrawGradientShadow(g, r, edges, LightColor, DarkColor, Inverted, Levels);
            AdjustRectForGradient(ref r, edges, Levels);
        }
        /// <summary>
        /// Draws a gradient-shadow box efficiently. Based on two bitmaps: a gradient corner bitmap
        /// and a gradient fill for all sides.
        /// </summary>
        /// <param name="g">Graphics context to draw on</param>
        /// <param name="r">Rectangle outlining the box</param>
        /// <param name="edges">Which edges are visible</param>
        /// <param name="LightColor">Color of lightest gradient color</param>
        /// <param name="DarkColor">Color of darkest gradient color</param>
        /// <param name="Inverted">Whether to start with light or dark colors</param>
        /// <param name="Levels">How many levels of steps in the gradient</param>
        public void DrawGradientShadow(Graphics g, RectangleF r, Edges edges, Color LightColor, Color DarkColor, bool Inverted, int Levels)
        {
            // Zero levels means no shadow to draw
            if (Levels == 0) return;
            // Must run before CreateBrushes, which wraps whatever strip bitmaps
            // InitializeGradientBmp left behind.
            InitializeGradient(LightColor, DarkColor, Levels, Inverted);
            CreateBrushes();
            bool topOn = (edges & Edges.Top) != 0;
            bool leftOn = (edges & Edges.Left) != 0;
            bool rightOn = (edges & Edges.Right) != 0;
            bool bottomOn = (edges & Edges.Bottom) != 0;
            if (leftOn)
            {
                // Draw one vertical line, the gradient strip
                _vertBrush.TranslateTransform(r.Left, 0);
                // The 180 degree turn mirrors the ramp so the left strip runs opposite to the
                // right one, and the one-pixel shift realigns the mirrored tile; the top strip
                // does the same with the horizontal brush.
                _vertBrush.RotateTransform(180f);
                _vertBrush.TranslateTransform(1, 0);
                // Side strips stop Levels short of each end, leaving the corner squares to
                // DrawRoundedCorner.
                g.FillRectangle(_vertBrush, r.Left, r.Top + Levels, Levels, r.Height - 2 * Levels);
                // The brushes persist between calls, so every transform is reset before the next
                // strip or call uses them.
                _vertBrush.ResetTransform();
            }
            if (rightOn)
            {
                // Draw one vertical line, the gradient strip
                _vertBrush.TranslateTransform(r.Right - Levels, 0);
                g.FillRectangle(_vertBrush, r.Right - Levels, r.Top + Levels, Levels, r.Height - 2 * Levels);
                _vertBrush.ResetTransform();
            }
            if (topOn)
            {
                // Draw one horizontal line, the gradient strip
                _horzBrush.TranslateTransform(0, r.Top);
                _horzBrush.RotateTransform(180);
                _horzBrush.TranslateTransform(0, 1);
                g.FillRectangle(_horzBrush, r.Left + Levels, r.Top, r.Width - 2 * Levels, Levels);
                _horzBrush.ResetTransform();
            }
            if (bottomOn)
            {
                // Draw one horizontal line, the gradient strip
                _horzBrush.TranslateTransform(0, r.Bottom - Levels);
                g.FillRectangle(_horzBrush, r.Left + Levels, r.Bottom - Levels, r.Width - 2 * Levels, Levels);
                _horzBrush.ResetTransform();
            }
            // A corner is drawn when either adjacent edge is on, so a single bottom edge still
            // gets both lower corners.
            if (leftOn | topOn)
            {
                DrawRoundedCorner(g, r.Left, r.Top, CornerType.UpperLeft);
            }
            if (topOn | rightOn)
            {
                DrawRoundedCorner(g, r.Right - Levels, r.Top, CornerType.UpperRight);
            }
            if (bottomOn | leftOn)
            {
                DrawRoundedCorner(g, r.Left, r.Bottom - Levels, CornerType.LowerLeft);
            }
            if (bottomOn | rightOn)
            {
                DrawRoundedCorner(g, r.Right - Levels, r.Bottom - Levels, CornerType.LowerRight);
            }
        }

        public void DrawGradientShadow(Graphics g, ref RectangleF r, Edges edges, Color LightColor, Color DarkColor, bool Inverted, int Levels)
        {
            DrawGradientShadow(g, r, edges, LightColor, DarkColor, Inverted, Levels);
            AdjustRectForGradient(ref r, edges, Levels);
        }
    }
}

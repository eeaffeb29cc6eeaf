/*
 * Converts rectangles between pixel and physical coordinates using separate horizontal and
 * vertical resolutions in units per pixel. FromScreenArea multiplies and rounds to two decimals,
 * optionally applying an aspect correction. ToScreenArea divides and truncates to whole pixels.
 * Resolutions start at 1, and SetResolution rejects values that are not positive.
 */
using System;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using Size = System.Windows.Size;

namespace SoftMaxPro.ParadigmPlugIn
{
	internal class ReadAreaConverter
	{
		internal ReadAreaConverter()
		{
			HorizontalResolution = VerticalResolution = 1;
		}

		internal ReadAreaConverter(double horizontalRes, double verticalRes)
		{
			SetResolution(horizontalRes, verticalRes);
		}

		public double HorizontalResolution { get; private set; }

		public double VerticalResolution { get; private set; }

		public Rect FromScreenArea(Rect areaInPixels, bool correctAspectRatio)
		{
			if ((areaInPixels.Width * areaInPixels.Height) <= 0)
				throw new InvalidOperationException("Area to convert must be greater than zero");

			double horCorr, vertCorr;
			if (correctAspectRatio)
				GetAspectCorrectionFactors(out horCorr, out vertCorr);
			else
				horCorr = vertCorr = 1;

			return new Rect(Math.Round(areaInPixels.X * HorizontalResolution * horCorr, 2), Math.Round(areaInPixels.Y * VerticalResolution * vertCorr, 2),
				Math.Round(areaInPixels.Width * HorizontalResolution * horCorr, 2), Math.Round(areaInPixels.Height * VerticalResolution * vertCorr, 2));
		}

		public Rect ToScreenArea(Rect area)
		{
			if ((area.Width * area.Height) <= 0)
				throw new InvalidOperationException("Area to convert must be greater than zero");

			// The int casts truncate toward zero; for example, width 2.0 at 0.45 per pixel is
			// 4.44, which becomes 4 pixels.
			return new Rect((int)(area.X / HorizontalResolution), (int)(area.Y / VerticalResolution), (int)(area.Width / HorizontalResolution), (int)(area.Height / VerticalResolution));
		}

		private void GetAspectCorrectionFactors(out double horCorr, out double vertCorr)
		{
			// For example, 0.9 over 0.225 is 4, so horizontal values are divided by 4; 0.45 over
			// 0.9 is 0.5, whose rounded reciprocal 2 halves vertical values.
			var aspectCorrection = HorizontalResolution / VerticalResolution;
			if (aspectCorrection > 1)
			{
				horCorr = 1 / (Math.Round(aspectCorrection));
				vertCorr = 1;
			}
			else
			{
				vertCorr = 1 / Math.Round(1 / aspectCorrection, 0);
				horCorr = 1;
			}
		}

		internal void SetResolution(double horizontalRes, double verticalRes)
		{
			if (horizontalRes <= 0 || verticalRes <= 0)
				throw new InvalidOperationException("Resolution must be a positive value greater than zero");

			HorizontalResolution = horizontalRes;
			VerticalResolution = verticalRes;
		}
	}
}

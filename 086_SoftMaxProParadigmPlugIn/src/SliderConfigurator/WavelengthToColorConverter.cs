/*
 * Converts an integer wavelength to an RGB colour, and returns black outside 350..780.
 * GetColorForWavelength first calls SetIndividualColorValues, which writes the shared static
 * channel fields mRed, mGreen and mBlue. It then gets a brightness factor from
 * CalculateColorFactor, and ApplyColorFactor scales each channel to 0..255. That call order
 * matters because the channel values pass between the steps only through those static fields.
 * GetTwoColorsForWavelength builds a top and bottom header pair on top of this.
 */
namespace SoftMaxPro.ParadigmPlugIn.SliderConfigurator
{
	using System;
	using System.Windows.Media;

	public static class WavelengthToColorConverter
	{
		#region Data

		/// <summary>
		/// With a gamma of 1.00, Math.Pow leaves the product unchanged, so each channel scales
		/// linearly.
		/// </summary>
		private const double Gamma = 1.00;
		private const int IntensityMax = 255;
		private const int constUltraViolet = 350;
		private const int constInfrared = 780;
		/// <summary>
		/// Channel intensities in 0..1, written by SetIndividualColorValues and read straight
		/// afterwards by GetColorForWavelength.
		/// </summary>
		private static double mBlue;
		private static double mGreen;
		private static double mRed;

		#endregion

		#region Implementation

		/// <summary>
		/// Return color for wavelength. Black if the wavelength is outside the visible range.
		/// </summary>
		public static Color GetColorForWavelength(int wavelength)
		{
			if (WavelengthIsOutsideVisibleRange(wavelength))
			{
				return Colors.Black;
			}

			SetIndividualColorValues(wavelength);
			double colorFactor = CalculateColorFactor(wavelength);

			int r = ApplyColorFactor(mRed, colorFactor);
			int g = ApplyColorFactor(mGreen, colorFactor);
			int b = ApplyColorFactor(mBlue, colorFactor);

			return Color.FromRgb((byte)r, (byte)g, (byte)b);
		}

		/// <summary>
		/// Return array of two colors per wavelength. One for top header, another for bottom header.
		/// if wavelength not in range one of the two colors is black.
		/// </summary>
		/// <returns>Colors[2]</returns>
		public static Color[] GetTwoColorsForWavelength(int wavelength)
		{
			Color[] colors = new Color[2];

			// For example, 800 gives the colour of 765 on top and black below, and 300 gives black
			// on top and the colour of 365 below.
			if (wavelength > constInfrared) // above 780
			{
				colors[0] = GetColorForWavelength(765);
				colors[1] = Colors.Black;
			}
			else if (wavelength < constUltraViolet) // below 350
			{
				colors[0] = Colors.Black;
				colors[1] = GetColorForWavelength(365);
			}
			else
			{
				colors[0] = GetColorForWavelength(wavelength);
				colors[1] = colors[0];
			}
			return colors;
		}

		private static void SetIndividualColorValues(int wavelength)
		{
			if (wavelength >= constUltraViolet && wavelength <= 439)
			{
				// Red falls as the wavelength rises toward 440. For example, 400 gives 40 / 90 ≈
				// 0.444 red with full blue.
				mRed = -(wavelength - 440) / 90.0;
				mGreen = 0.0f;
				mBlue = 1.0f;
			}
			else if (wavelength >= 440 && wavelength <= 489)
			{
				mRed = 0.0f;
				mGreen = (wavelength - 440) / 50.0;
				mBlue = 1.0f;
			}
			else if (wavelength >= 490 && wavelength <= 509)
			{
				mRed = 0.0f;
				mGreen = 1.0f;
				mBlue = -(wavelength - 510) / 20.0;
			}
			else if (wavelength >= 510 && wavelength <= 579)
			{
				mRed = (wavelength - 510) / 70.0;
				mGreen = 1.0f;
				mBlue = 0.0f;
			}
			else if (wavelength >= 580 && wavelength <= 644)
			{
				mRed = 1.0f;
				mGreen = -(wavelength - 645) / 65.0;
				mBlue = 0.0f;
			}
			else if (wavelength >= 645 && wavelength <= constInfrared)
			{
				mRed = 1.0f;
				mGreen = 0.0f;
				mBlue = 0.0f;
			}
		}

		private static double CalculateColorFactor(int wavelength)
		{
			if (wavelength >= constUltraViolet && wavelength <= 419)
			{
				// Brightness ramps from 0.3 at 350 up toward 1.0 near 420. For example, 385 gives
				// 0.3 + 0.7 * 35 / 70 = 0.65.
				return 0.3 + 0.7 * (wavelength - 350) / (420 - 350);
			}
			if (wavelength >= 420 && wavelength <= 700)
			{
				return 1.0f;
			}
			if (wavelength >= 701 && wavelength <= constInfrared)
			{
				// Brightness falls from 0.3 + 0.7 = 1.0 at 700 down to 0.3 at 780.
				return 0.3 + 0.7 * (780.0 - wavelength) / (780.0 - 700.0);
			}
			return 0.0;
		}

		private static int ApplyColorFactor(double Color, double colorFactor)
		{
			// For example, a red channel of 1.0 with factor 0.65 gives 255 * 0.65 = 165.75, which
			// rounds to 166.
			return (int)Math.Round(IntensityMax * Math.Pow(Color * colorFactor, Gamma));
		}

		private static bool WavelengthIsOutsideVisibleRange(int wavelength)
		{
			return wavelength < constUltraViolet || wavelength > constInfrared;
		}

		#endregion
	}
}

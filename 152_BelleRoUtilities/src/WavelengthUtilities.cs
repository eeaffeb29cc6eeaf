using System;
using System.Globalization;

namespace BelleRo.Utilities
{
	/// <summary>
	/// Compares channel wavelengths in nanometres. A wavelength of 0 stands for transmitted
	/// light (TL); any other is a fluorescence channel.
	/// </summary>
	public static class WavelengthUtilities
	{
		/// <summary>
		/// Wavelengths closer than this are the same channel wavelength.
		/// </summary>
		private const double _Tolerance = 0.5;

		public static bool DoesWavelengthMatch(double firstWavelength, double secondWavelength)
		{
			return Math.Abs(firstWavelength - secondWavelength) < _Tolerance;
		}

		public static bool IsTLWavelength(double wavelength)
		{
			return DoesWavelengthMatch(wavelength, 0);
		}

		/// <summary>
		/// True when both wavelengths are transmitted light or both are fluorescence.
		/// </summary>
		public static bool DoesIlluminationModeMatch(double firstWavelength, double secondWavelength)
		{
			return IsTLWavelength(firstWavelength) == IsTLWavelength(secondWavelength);
		}

		/// <summary>
		/// "TL" for transmitted light, else the wavelength in whole nanometres, e.g. "460".
		/// </summary>
		public static string GetNameFromWavelength(double wavelength)
		{
			return IsTLWavelength(wavelength) ? "TL" : Math.Floor(wavelength).ToString(CultureInfo.InvariantCulture);
		}
	}
}

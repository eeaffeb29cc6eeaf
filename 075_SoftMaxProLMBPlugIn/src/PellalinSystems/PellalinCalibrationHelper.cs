/*
 * Works out the focus offset, in whole micrometres, for one emission wavelength and one well
 * bottom thickness. It adds the user's fine offset and the calibrated offset for that wavelength
 * to a correction for how far the thickness differs from the calibration thickness.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;
using Pellalin.Analysis.Logic;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal static class PellalinCalibrationHelper
	{
		/// <summary>
		/// The thickness difference is divided by this index to get the optical shift.
		/// </summary>
		private const double NominalWellBottomIndexOfRefraction = 1.5;

		[SuppressMessage("Microsoft.Mobility", "CA1305:SpecifyIFormatProvider", Justification = "This is diagnostic trace.")]
		public static int GetFocusOffsetUM(double userFineFocusOffsetUM, ISmmWavelength emWavelength, double wellBottomThicknessUM)
		{
			var cal = SmmCalibrationFactory.Instance.GetMiniMaxCal();
			double calibratedFocusOffsetUM = cal.GetFocusOffsetUM(emWavelength);
			double theoreticalFocusOffsetUMForWellBottomThickness = (wellBottomThicknessUM - cal.FocusOffsetWellBottomThicknessUM) /
													NominalWellBottomIndexOfRefraction;
			double theoreticalFocusOffsetDeltaUM = wellBottomThicknessUM - cal.FocusOffsetWellBottomThicknessUM;

			string fmt = "PellalinCalibrationHelper-GetFocusOffsetUM - emWavelength.ID - {0}, calibratedFocusOffsetUM - {1}, wellBottomThicknessUM - {2}, cal.FocusOffsetWellBottomThicknessUM - {3}, NominalWellBottomIndexOfRefraction - {4} - userFineFocusOffsetUM - {5}";
			LoggerFactory.Logger.Debug(String.Format(CultureInfo.InvariantCulture, 
				fmt, emWavelength.ID, calibratedFocusOffsetUM, wellBottomThicknessUM, cal.FocusOffsetWellBottomThicknessUM, 
				NominalWellBottomIndexOfRefraction, userFineFocusOffsetUM));

			// The thickness terms combine to delta/1.5 - delta, which is -delta/3. Example: user
			// 10, calibrated 50, thickness 1200, calibration thickness 900. Delta is 300, the
			// theoretical term is 200, so 10 + 50 + 200 - 300 = -40. The int cast truncates toward
			// zero, so -40.7 would also give -40.
			return (int)(userFineFocusOffsetUM + calibratedFocusOffsetUM + theoreticalFocusOffsetUMForWellBottomThickness
				- theoreticalFocusOffsetDeltaUM);
		}
	}
}

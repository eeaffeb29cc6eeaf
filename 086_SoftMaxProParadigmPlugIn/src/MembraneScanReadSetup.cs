/*
 * Configures a membrane-scan detection method from plugin settings. It builds the plate's readable
 * area from the microplate specification, then builds a region of interest and a
 * ReadAreaConverter, and nests the region inside the plate area. Next it converts the resolved
 * region to pixels at the converter's final resolution. Last, it writes resolution, centre and
 * pixel size into the method's DetectionArea. Scan modes map to fixed step resolutions, and the
 * horizontal and vertical tables differ.
 */
using ExternalArgs = SoftMaxPro.ReaderInterface.IExternalDataReadArgs;
using PMTSettings = SoftMaxPro.ParadigmPlugIn.Settings.ParadigmMembranePMTSettings;
using ReadAreaSettings = SoftMaxPro.ParadigmPlugIn.Settings.ParadigmMembraneReadAreaSettings;

namespace SoftMaxPro.ParadigmPlugIn
{
	internal class MembraneScanReadSetup
    {
		private const double OneStepResolution = 0.225;
		private const double TwoStepsResolution = 0.45;
		private const double FourStepsResolution = 0.9;
		private const double EightStepsResolution = 1.8;
		internal static void SetupMembraneScanProtocol(IParadigmSettings settings, Apex.Extensibility.Interfaces.IDetectMethod method, ExternalArgs externalDataReadArgs)
		{ 
			var readAreaSettings = settings.TimeBasedSettings as ReadAreaSettings;
			var pmtSettings = settings.SensitivitySettings as PMTSettings;
			// Nothing is changed unless both settings are the membrane-specific types.
			if (readAreaSettings == null || pmtSettings == null)
				return;

			var moreSettings = settings.MoreSettings as Settings.ParadigmMoreSettings;
			if (moreSettings != null)
				moreSettings.ReadOrder = Apex.Extensibility.Interfaces.ProcModes.allSpectra;

			var plateSpecifications = settings.Plate.Microplate.PlateSpecification;

			// Plate values are divided by 1000; the left and top edges are the first well's centre
			// minus half a well.
			var wholeReadableArea = new MembraneReadArea(GetReadAreaLeftEdge(plateSpecifications), GetReadAreaTopEdge(plateSpecifications),
						plateSpecifications.WellWidth / 1000, plateSpecifications.WellLength / 1000);

			ReadAreaConverter converter;
			var roiArea = CreateReadAreaAndConverterForMembrane(externalDataReadArgs, readAreaSettings, pmtSettings, out converter);

			// The nested result is plate origin plus the settings' location plus any selection
			// offset, with the innermost size.
			wholeReadableArea.ApplyRoi(roiArea);

			var roiRectInMembrane = converter.ToScreenArea(wholeReadableArea.Roi);
			SetupDetectionMethod(method, roiRectInMembrane, wholeReadableArea, converter);
		}

		private static MembraneReadArea CreateReadAreaAndConverterForMembrane(ExternalArgs externalDataReadArgs, ReadAreaSettings scanSettings, PMTSettings pmtSettings, out ReadAreaConverter converter)
		{
			// This starts from the location and size chosen in the read-area settings and is
			// returned unchanged when no usable external selection exists.
			var wholeReadableArea = new MembraneReadArea(scanSettings.GetSelectedLocationandSize);
			converter = new ReadAreaConverter();

			// When there are no external args or the selected region is empty, only the scan-mode
			// resolution is set.
			if (externalDataReadArgs == null || externalDataReadArgs.SelectedRegion.IsZeroArea())
			{
				converter.SetResolution(GetHorizontalResolution(pmtSettings.ScanMode), GetVerticalResolution(pmtSettings.ScanMode));
			}
			else
			{
				// Apply pixel-to-mm ratio in order to get the ROI
				var horizontalRes = (wholeReadableArea.Width) / externalDataReadArgs.WholeArea.Width;
				// This gives units per displayed pixel; for example, an area 90 wide shown 900
				// pixels wide gives 0.1.
				var verticalRes = (wholeReadableArea.Height) / externalDataReadArgs.WholeArea.Height;
				converter.SetResolution(horizontalRes, verticalRes);

				// Passing true scales the selection by the rounded aspect correction computed in
				// ReadAreaConverter.
				var selectedAreaInMm = converter.FromScreenArea(externalDataReadArgs.SelectedRegion, true);

				wholeReadableArea.ApplyRoi(new MembraneReadArea(selectedAreaInMm));

				// Apply ROI-mode scanning to get the measurement area size
				converter.SetResolution(GetHorizontalResolution(pmtSettings.RoiScanMode), GetVerticalResolution(pmtSettings.RoiScanMode));

				// The resolved selection is passed back to the read-area settings.
				scanSettings.SelectTemporaryMembrane(wholeReadableArea.Roi);
			}
			return wholeReadableArea;
		}

		private static void SetupDetectionMethod(Apex.Extensibility.Interfaces.IDetectMethod method, System.Windows.Rect pixelRoiInRoiScanMode, MembraneReadArea wholeReadableArea, ReadAreaConverter converter)
		{
			method.DetectionArea.XRes.Value = converter.HorizontalResolution;
			method.DetectionArea.YRes.Value = converter.VerticalResolution;
			method.DetectionArea.XCenter.Value = wholeReadableArea.RoiCenter.X;
			method.DetectionArea.YCenter.Value = wholeReadableArea.RoiCenter.Y;
			// The size is clamped to at least one pixel, because ToScreenArea truncates and a
			// small region could become zero.
			method.DetectionArea.X.Value = System.Math.Max(pixelRoiInRoiScanMode.Width, 1);
			method.DetectionArea.Y.Value = System.Math.Max(pixelRoiInRoiScanMode.Height, 1);
		}

		internal static double GetReadAreaLeftEdge(PlateLibrary.MicroplateSpecification microplateSpecification)
		{
			return (microplateSpecification.CenterOfFirstWellX - microplateSpecification.WellWidth / 2) / 1000;
		}

		internal static double GetReadAreaTopEdge(PlateLibrary.MicroplateSpecification microplateSpecification)
		{
			return (microplateSpecification.CenterOfFirstWellY - microplateSpecification.WellLength / 2) / 1000;
		}

		internal static double GetHorizontalResolution(SoftMaxPro.ParadigmPlugIn.Settings.MembraneScanMode scanMode)
		{
			// For example, High gives 0.45 horizontally but 0.225 vertically, and any unlisted
			// mode falls through to 1.8.
			switch (scanMode)
			{
				case Settings.MembraneScanMode.High:
					return TwoStepsResolution;
				case Settings.MembraneScanMode.Normal:
					return FourStepsResolution;
				case Settings.MembraneScanMode.ExtraHigh:
					return OneStepResolution;
				case Settings.MembraneScanMode.Default:
				default:
					return EightStepsResolution;
			}
		}

		internal static double GetVerticalResolution(SoftMaxPro.ParadigmPlugIn.Settings.MembraneScanMode scanMode)
		{
			switch (scanMode)
			{
				case Settings.MembraneScanMode.High:
					return OneStepResolution;
				case Settings.MembraneScanMode.Normal:
					return TwoStepsResolution;
				case Settings.MembraneScanMode.ExtraHigh:
					return OneStepResolution;
				case Settings.MembraneScanMode.Default:
				default:
					return EightStepsResolution;
			}
		}
	}
}

/*
 * Maps a well-scan pattern name to a new fill provider by exact, case-sensitive string match. Any
 * other name, including null, raises an ImportException whose message includes the name.
 */
using GALRARIX.Import.Interfaces;
using GALRARIX.FileImport.Xml.Properties;

namespace GALRARIX.FileImport.Xml.PlateData.WellScanFill
{
	/// <summary>
	/// Wellscan factory class
	/// </summary>
	internal static class WellScanFillProviderFactory
	{
		public static IWellScanFillProvider Build(string name)
		{
			switch (name)
			{
				case "Fill":
					return new WellScanFillPattern();
				case "Cross":
					return new WellScanCrossPattern();
				case "HorizontalLine":
					return new WellScanHorizontalLinePattern();
				case "VerticalLine":
					return new WellScanVerticalLinePattern();
				default:
					throw 
						new ImportException
						(
							string.Format(Resources.WellscanPatternNotSupportedError, name)
						);
			}
		}
	}
}

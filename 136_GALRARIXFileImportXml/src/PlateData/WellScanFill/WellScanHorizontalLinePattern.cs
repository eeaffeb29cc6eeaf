/*
 * Produces a single line of density points. The first coordinate runs from 0 to density - 1 while
 * the second stays at density / 2; for example, density 5 gives (0,2) to (4,2). Densities below 1
 * raise ImportException, and the cross pattern reuses this line.
 */
using System.Collections.Generic;
using GALRARIX.Import.Interfaces;
using GALRARIX.Import.Interfaces.Utility;
using GALRARIX.FileImport.Xml.Properties;

namespace GALRARIX.FileImport.Xml.PlateData.WellScanFill
{
	internal class WellScanHorizontalLinePattern : IWellScanFillProvider
	{
		public virtual IEnumerable<XYPair> FillPoints(int wellScanDensity)
		{
			if (wellScanDensity <= 0)
			{
				throw new ImportException(Resources.WellScanDensityLessThanOneError);
			}

			var resultPointsList = new List<XYPair>();

			var vertialntercept = wellScanDensity / 2;
			for (var index = 0; index < wellScanDensity; index++)
			{
				var point = new XYPair(index, vertialntercept);
				resultPointsList.Add(point);
			}

			return resultPointsList;
		}
	}
}

/*
 * Produces a single line of density points. The first coordinate stays at density / 2 while the
 * second runs from 0 to density - 1; for example, density 5 gives (2,0) to (2,4). Densities below
 * 1 raise ImportException.
 */
using System.Collections.Generic;
using GALRARIX.Import.Interfaces;
using GALRARIX.Import.Interfaces.Utility;
using GALRARIX.FileImport.Xml.Properties;

namespace GALRARIX.FileImport.Xml.PlateData.WellScanFill
{
	internal sealed class WellScanVerticalLinePattern : IWellScanFillProvider
	{
		public IEnumerable<XYPair> FillPoints(int wellScanDensity)
		{
			if (wellScanDensity <= 0)
			{
				throw new ImportException(Resources.WellScanDensityLessThanOneError);
			}

			var resultPointsList = new List<XYPair>();

			var vertialntercept= wellScanDensity / 2;
			for (var index = 0; index < wellScanDensity; index++)
			{
				var point = new XYPair(vertialntercept, index);
				resultPointsList.Add(point);
			}

			return resultPointsList;
		}
	}
}

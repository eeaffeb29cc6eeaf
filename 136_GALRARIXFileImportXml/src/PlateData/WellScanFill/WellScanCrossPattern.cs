/*
 * Produces the points of a cross: the full line of the base pattern at second coordinate density /
 * 2, plus the line whose first coordinate is density / 2. For density 3 this gives (1,0), (0,1),
 * (1,1), (2,1), (1,2), which is 2n - 1 points with the centre listed once.
 */
using System.Collections.Generic;
using GALRARIX.Import.Interfaces;
using GALRARIX.Import.Interfaces.Utility;
using GALRARIX.FileImport.Xml.Properties;

namespace GALRARIX.FileImport.Xml.PlateData.WellScanFill
{
	internal class WellScanCrossPattern : WellScanHorizontalLinePattern
	{
		public override IEnumerable<XYPair> FillPoints(int wellScanDensity)
		{
			if (wellScanDensity <= 0)
			{
				throw new ImportException(Resources.WellScanDensityLessThanOneError);
			}

			var resultPointsList = new List<XYPair>();
			
			var vertialntercept = wellScanDensity / 2;
			for (var index = 0; index < wellScanDensity; index++)
			{
				if (index == wellScanDensity / 2) // if vertical intercept
				{
					resultPointsList.AddRange(base.FillPoints(wellScanDensity));
					continue;
				}

				var point = new XYPair(vertialntercept, index);
				resultPointsList.Add(point);
			}

			return resultPointsList;
		}
	}
}

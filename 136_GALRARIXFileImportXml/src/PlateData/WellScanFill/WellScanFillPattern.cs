/*
 * Produces the points of an n by n grid that lie inside a circle centred on the grid. Each cell's
 * offset from the centre is scaled by a spacing and compared against a fixed radius. A density of
 * 1 uses zero spacing, so its single point is always kept. For density 3 all nine points remain;
 * for density 4 the centre is at 1.5, the four corners fall outside, and 12 points are left.
 */
using System;
using System.Collections.Generic;
using GALRARIX.Import.Interfaces;
using GALRARIX.Import.Interfaces.Utility;
using GALRARIX.FileImport.Xml.Properties;

namespace GALRARIX.FileImport.Xml.PlateData.WellScanFill
{
	internal sealed class WellScanFillPattern : IWellScanFillProvider
	{
		public IEnumerable<XYPair> FillPoints(int wellScanDensity)
		{
			if (wellScanDensity <= 0)
			{
				throw new ImportException(Resources.WellScanDensityLessThanOneError);
			}

			var metricSpacing = GetPointSpacingForDensity(2147483647.0, wellScanDensity);
			var origin = (wellScanDensity - 1) / 2.0;

			var resultPointsList = new List<XYPair>();

			for (var rowIndex = 0; rowIndex < wellScanDensity; rowIndex++)
			{
				for (var columnIndex = 0; columnIndex < wellScanDensity; columnIndex++)
				{

					// if out of the radius, don't fill the point.
					if (Math.Pow((origin - columnIndex) * metricSpacing, 2) + Math.Pow((origin - rowIndex) * metricSpacing, 2) > Math.Pow(1073741823.0, 2))
					{
						continue;
					}

					var point = new XYPair(rowIndex, columnIndex);
					resultPointsList.Add(point);
				}
			}

			return resultPointsList;
		}

		private double GetPointSpacingForDensity(double diameter, int density)
		{
			var result = 0.0;
			if (density == 1)
			{
				result = 0.0;
			}
			else
			{
				result = diameter/density;
			}

			return result;
		}
	}
}

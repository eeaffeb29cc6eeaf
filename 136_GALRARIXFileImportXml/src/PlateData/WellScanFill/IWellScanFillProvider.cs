/*
 * Contract for producing the XY points that fill a well for a given scan density.
 */
using System.Collections.Generic;
using GALRARIX.Import.Interfaces.Utility;

namespace GALRARIX.FileImport.Xml.PlateData.WellScanFill
{
	internal interface IWellScanFillProvider
	{
		IEnumerable<XYPair> FillPoints(int wellScanDensity);
	}
}

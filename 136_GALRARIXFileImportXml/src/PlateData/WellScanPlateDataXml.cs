/*
 * Builds raw data for well-scan plates, where each well is read at several points inside it. Every
 * RawData value under each Well of each Wavelength element becomes one raw point. The value's
 * position in its list gives the well-point index, and the WavelengthIndex attribute gives the
 * wavelength. The scan pattern and density from the instrument settings choose a fill provider,
 * which sets both the number of well points and their positions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GALRARIX.Import.Interfaces;
using GALRARIX.Import.Interfaces.Utility;
using GALRARIX.FileImport.Xml.MetaData;
using GALRARIX.FileImport.Xml.Utilities;
using GALRARIX.FileImport.Xml.PlateData.WellScanFill;

namespace GALRARIX.FileImport.Xml.PlateData
{

	internal sealed class WellScanPlateDataXml : PlateDataBase
	{
		/// <summary>
		/// metadata
		/// </summary>
		private readonly IWellScanMetaData _wellScanMetadata;
		/// <summary>
		/// the container of raw data
		/// </summary>
		private readonly List<RawDataPoint> _rawDataContainer;

		/// <summary>
		/// data provider
		/// </summary>
		private readonly IWellScanFillProvider _fillProviderPoint;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="element"></param>
		public WellScanPlateDataXml(XElement element)
			: base(element)
		{
			_wellScanMetadata = new WellScanMetaDataXml(element.TryGetElement("InstrumentSettings"));

			var temperature = element.TryGetElementValues<double>("TemperatureData").ToList();
			// Temperature is looked up by the value's position, so TemperatureData needs at least
			// as many entries as a well has RawData values, or the List indexer throws.
			var rawDataContainer = (
				from wavelengths in element.TryGetElement("Wavelengths").TryGetElements("Wavelength").Select((wavelength, index) => new { wavelength, wavelengthIndex = wavelength.TryGetAttributeValue<int>("WavelengthIndex") })
					from well in wavelengths.wavelength.TryGetElement("Wells").TryGetElements("Well")
					let rowIndex = well.TryGetAttributeValue<int>("Row")
					let colIndex = well.TryGetAttributeValue<int>("Col")
					from rawDataValue in well.TryGetElementValues<double>("RawData").Select((data, index) => new { data, index })
					select new RawDataPoint
					{
						ColIndex = colIndex,
						RowIndex = rowIndex,
						RawValue = rawDataValue.data,
						Temperature = temperature[rawDataValue.index],
						WellPointIndex = rawDataValue.index + 1, //base with 0
						WavelengthIndex = wavelengths.wavelengthIndex,
					}
			).ToList();

			_rawDataContainer = rawDataContainer;

			_fillProviderPoint = WellScanFillProviderFactory.Build(_wellScanMetadata.GetWellScanPattern());
			// The well-point count is the size of the generated pattern, not the number of RawData
			// values per well; for example, Cross at density 3 gives 5.
			_numWellPoints = _fillProviderPoint.FillPoints(_wellScanMetadata.GetWellPointsDensity()).Count();
		}

		protected override IEnumerable<IRawDataPoint> GetRawData()
		{
			return _rawDataContainer;
		}

		public override IEnumerable<XYPair> GetWellPointPositions()
		{
		    // The positions are generated afresh on each call rather than stored.
		    return _fillProviderPoint.FillPoints(_wellScanMetadata.GetWellPointsDensity());
		}
	}
}

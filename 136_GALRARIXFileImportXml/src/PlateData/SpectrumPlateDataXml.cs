/*
 * Builds raw data for spectrum-sweep plates. Every RawData value under each Well of each
 * Wavelength element becomes one point, and the value's position in the well's list becomes its
 * wavelength index. The wavelength count is recomputed from the sweep range in the metadata,
 * replacing the count the base constructor read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GALRARIX.Import.Interfaces;
using GALRARIX.FileImport.Xml.Utilities;

namespace GALRARIX.FileImport.Xml.PlateData
{
	internal class SpectrumPlateDataXml : PlateDataBase
	{
		/// <summary>
		/// the container of raw data
		/// </summary>
		private readonly List<RawDataPoint> _rawDataContainer;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="element"></param>
		/// <param name="meta"></param>
		public SpectrumPlateDataXml(XElement element, IWavelengthMetaData meta)
			: base(element)
		{

			var temperature = element.TryGetElementValues<double>("TemperatureData").ToList();
			var spectrumBegin   = meta.GetSpectrumSweepStartWavelength();
			var spectrumEnd     = meta.GetSpectrumSweepEndWavelength();
			var spectrumStep    = meta.GetSpectrumSweepStepValue();

			// The sweep's point count, with any fraction truncated; for example, start 400, stop
			// 500 and step 10 give 100 / 10 + 1 = 11.
			_numWavelengths = (int)((spectrumEnd - spectrumBegin) / spectrumStep + 1);

			// Temperature is looked up by the value's position, so TemperatureData needs at least
			// as many entries as any well has RawData values, or the List indexer throws. The
			// well-point and time-point indices keep their default of 1.
			_rawDataContainer =
			(
				from wavelengths in element.TryGetElement("Wavelengths").TryGetElements("Wavelength")
					.Select((wavelength, index) => new { wavelength, wavelengthIndex = wavelength.TryGetAttributeValue<int>("WavelengthIndex") })
					from well in wavelengths.wavelength.TryGetElement("Wells").TryGetElements("Well")
					let rowIndex = well.TryGetAttributeValue<int>("Row")
					let colIndex = well.TryGetAttributeValue<int>("Col")
					from rawDataValue in well.TryGetElementValues<double>("RawData").Select((data, index) => new { data, index })
					select new RawDataPoint
					{
						WavelengthIndex = rawDataValue.index + 1, //base with 0
						ColIndex = colIndex,
						RowIndex = rowIndex,
						RawValue = rawDataValue.data,
						Temperature = temperature[rawDataValue.index],
					}
			).ToList();
		}

		protected override IEnumerable<IRawDataPoint> GetRawData()
		{
			return _rawDataContainer;
		}
	}
}

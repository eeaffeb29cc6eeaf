/*
 * Reads fluorescence polarization endpoint data from an XML element into one RawDataPoint per well
 * per wavelength. Each well gives two values, PerpData as RawValue and ParaData as RawValueB, and
 * every point shares the element's single TemperatureData value.
 */
using GALRARIX.Import.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GALRARIX.FileImport.Xml.Utilities;

namespace GALRARIX.FileImport.Xml.PlateData
{
    /// <summary>
    /// Implementation of an Endpoint <see cref="PlateDataBase"/> object for FP xml datasource.
    /// </summary>
    internal class FpEndPointPlateDataXml : PlateDataBase
    {
        #region Fields

        private readonly IEnumerable<RawDataPoint> _rawData;

        #endregion Fields

        #region Constructors

        public FpEndPointPlateDataXml(XElement element) : base(element)
        {
            var temperature = element.TryGetElementValue<double>("TemperatureData");

            // Each Well under a Wavelength becomes a point that carries that wavelength's
            // WavelengthIndex and the well's Row and Col attributes.
            var rawData = element.TryGetElement("Wavelengths")
                .TryGetElements("Wavelength")
                .Select(wavelength => new
                {
                    wavelength,
                    wavelengthIndex = wavelength.TryGetAttributeValue<int>("WavelengthIndex")
                })
                .SelectMany(d => d.wavelength.TryGetElement("Wells")
                    .TryGetElements("Well"), (d, well) => new RawDataPoint
                {
                    WavelengthIndex = d.wavelengthIndex,
                    ColIndex = well.TryGetAttributeValue<int>("Col"),
                    RowIndex = well.TryGetAttributeValue<int>("Row"),
                    RawValue = well.TryGetElementValue<double>("PerpData"),
                    RawValueB = well.TryGetElementValue<double>("ParaData"),
                    Temperature = temperature
                });

            // ToList materializes the deferred query here, so GetRawData returns a fixed list.
            _rawData = rawData.ToList();
        }
        #endregion Constructors

        #region Protected Methods

        /// <inheritdoc />
        protected override IEnumerable<IRawDataPoint> GetRawData() => _rawData;

        #endregion Protected Methods
    }
}

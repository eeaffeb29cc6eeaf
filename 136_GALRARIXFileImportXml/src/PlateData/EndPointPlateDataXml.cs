/*
 * Reads endpoint plate data from an XML element into one RawDataPoint per well per wavelength. The
 * list is built once in the constructor and returned unchanged by GetRawData.
 */
using GALRARIX.Import.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GALRARIX.FileImport.Xml.Utilities;

namespace GALRARIX.FileImport.Xml.PlateData
{
    /// <summary>
    /// Implementation of an Endpoint <see cref="PlateDataBase"/> object for xml datasource.
    /// </summary>
    internal class EndPointPlateDataXml : PlateDataBase
    {
        #region Fields

        private readonly IEnumerable<RawDataPoint> _rawData;

        #endregion Fields

        #region Constructors

        public EndPointPlateDataXml(XElement element) : base(element)
        {
            // This value is read once and copied onto every point built below.
            var temperature = element.TryGetElementValue<double>("TemperatureData");
            
            // Walks Wavelength, then Wells, then Well, and tags each well's point with its
            // parent's WavelengthIndex; for example, 2 wavelengths over 96 wells give 192 points.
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
                            RawValue = well.TryGetElementValue<double>("RawData"),
                            Temperature = temperature
                        });
            
            // ToList runs the deferred query once, so later enumerations of GetRawData do not walk
            // the XML again.
            _rawData = rawData.ToList();
        }
        #endregion Constructors

        #region Protected Methods

        /// <inheritdoc />
        protected override IEnumerable<IRawDataPoint> GetRawData() => _rawData;

        #endregion Protected Methods
    }
}

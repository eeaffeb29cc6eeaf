/*
 * Reads fluorescence polarization kinetic data from an XML element into one RawDataPoint per well,
 * wavelength and time point. Each well's PerpData list becomes RawValue, and its ParaData and
 * TimeData lists are matched to it by position. The plate-level TemperatureData list supplies the
 * per-point temperatures and sets the time-point count. Short per-well lists are padded with NaN
 * up to GetNumTimePoints before they are flattened.
 */
using GALRARIX.Import.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GALRARIX.FileImport.Xml.Utilities;

namespace GALRARIX.FileImport.Xml.PlateData
{
    /// <summary>
    /// Implementation of a <see cref="PlateDataBase"/> object for FP xml datasource.
    /// </summary>
    internal class FpKineticPlateDataXml : PlateDataBase
    {
        #region Fields

        private readonly IEnumerable<IRawDataPoint> _rawDataContainer;

        #endregion Fields

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="FpKineticPlateDataXml"/> class.
        /// </summary>
        /// <param name="element">The root element containing the plate data.</param>
        public FpKineticPlateDataXml(XElement element) : base(element)
        {
            // Holds one temperature per time point, and its count becomes the plate's time-point
            // count; for example, 5 values mean 5 expected points per well.
            var temperature = element.TryGetElementValues<double> ("TemperatureData").ToList();
            _numTimePoints = temperature.Count;
            // Each PerpData value is paired with its zero-based position, and that position later
            // selects the matching ParaData, TimeData and temperature entries.
            var rawData = element.TryGetElement("Wavelengths")
                .TryGetElements("Wavelength")
                .Select(wavelength => new
                {
                    wavelength,
                    wavelengthIndex = wavelength.TryGetAttributeValue<int>("WavelengthIndex")
                })
                .SelectMany(d => d.wavelength.TryGetElement("Wells")
                    .TryGetElements("Well"), (d, well) => new
                {
                    wI = d.wavelengthIndex,
                    row = well.TryGetAttributeValue<int>("Row"),
                    col = well.TryGetAttributeValue<int>("Col"),
                    timeData = well.TryGetElementValues<double>("TimeData").ToList(),
                    parallelData = well.TryGetElementValues<double>("ParaData").ToList(),
                    rawDataValue = well.TryGetElementValues<double>("PerpData").Select((e,i) => new {data = e, index = i}).ToList()
                }).ToList();
            // The anonymous objects are read-only, but the lists they hold can still be grown in
            // place.
            foreach (var dataRow in rawData)
            {
                while (GetNumTimePoints() > dataRow.timeData.Count)
                {
                    dataRow.timeData.Add(double.NaN);
                }
                while (GetNumTimePoints() > dataRow.parallelData.Count)
                {
                    dataRow.parallelData.Add(double.NaN);
                }
                while (GetNumTimePoints() > dataRow.rawDataValue.Count)
                {
                    // The index is taken before Add, so padding continues the sequence; for
                    // example, with 2 values and 4 time points it adds (NaN,2) and then (NaN,3).
                    dataRow.rawDataValue.Add(new {data=double.NaN, index=dataRow.rawDataValue.Count});
                }
            }
            // One point per perpendicular value. Values beyond the temperature, time or parallel
            // lists get NaN for those fields.
            var allRows =  rawData.SelectMany(dataRow => dataRow.rawDataValue, 
                (dataRow, data) => new RawDataPoint
                {
                    WavelengthIndex = dataRow.wI,
                    ColIndex = dataRow.col,
                    RowIndex = dataRow.row,
                    RawValue = data.data,
                    RawValueB = data.index < dataRow.parallelData.Count ? dataRow.parallelData[data.index] : double.NaN,
                    Temperature = data.index < temperature.Count ? temperature[data.index] : double.NaN,
                    TimePointIndex = (data.index + 1),
                    Time = data.index < dataRow.timeData.Count ? dataRow.timeData[data.index] : double.NaN
                });
            // ToList fixes the result, and TimePointIndex is one-based, so a well with 3 PerpData
            // values yields TimePointIndex 1, 2 and 3.
            _rawDataContainer = allRows.ToList();
        }
        #endregion Public Methods

        #region Protected Methods

        /// <inheritdoc />
        protected override IEnumerable<IRawDataPoint> GetRawData()
        {
            return _rawDataContainer;
        }
        #endregion Protected Methods
    }
}

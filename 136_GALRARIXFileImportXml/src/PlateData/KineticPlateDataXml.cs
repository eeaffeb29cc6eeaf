/*
 * Reads kinetic time-series data from an XML element into one RawDataPoint per well, wavelength
 * and time point. Each well's RawData values set RawValue, and the well's TimeData list and the
 * plate-level TemperatureData list are matched to them by position. The temperature count sets the
 * time-point count, and short per-well lists are padded with NaN up to GetNumTimePoints before
 * they are flattened.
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
    /// Implementation of a kinetic <see cref="PlateDataBase"/> object for xml datasource.
    /// </summary>
    internal class KineticPlateDataXml : PlateDataBase
    {
        #region Fields

        private readonly IEnumerable<IRawDataPoint> _rawDataContainer;

        #endregion Fields

        #region Public Methods

        public KineticPlateDataXml(XElement element) : base(element)
        {
            var temperature = element.TryGetElementValues<double> ("TemperatureData").ToList();
            // This is assigned before the padding loops below, which compare list lengths against
            // GetNumTimePoints.
            _numTimePoints = temperature.Count;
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
                    WavelengthIndex = d.wavelengthIndex,
                    row = well.TryGetAttributeValue<int>("Row"),
                    col = well.TryGetAttributeValue<int>("Col"),
                    timeData = well.TryGetElementValues<double>("TimeData").ToList(),
                    rawDataValue = well.TryGetElementValues<double>("RawData").Select((e,i) => new {data = e, index = i}).ToList()
                }).ToList();

            // Take a GetNumTimePoints of 3 and a well with 2 TimeData values and 1 RawData value:
            // timeData becomes [t0, t1, NaN] and rawDataValue gains (NaN,1) and (NaN,2), so the
            // well yields 3 points.
            foreach (var dataRow in rawData)
            {
                while (GetNumTimePoints() > dataRow.timeData.Count)
                {
                    dataRow.timeData.Add(double.NaN);
                }
                while (GetNumTimePoints() > dataRow.rawDataValue.Count)
                {
                    dataRow.rawDataValue.Add(new {data=double.NaN, index=dataRow.rawDataValue.Count});
                }
            }
            // RawData values beyond the temperature or time lists get NaN for those fields.
            var allRows =  rawData.SelectMany(dataRow => dataRow.rawDataValue, 
                (dataRow, data) => new RawDataPoint
                {
                    WavelengthIndex = dataRow.WavelengthIndex,
                    ColIndex = dataRow.col,
                    RowIndex = dataRow.row,
                    RawValue = data.data,
                    Temperature = data.index < temperature.Count ? temperature[data.index] : double.NaN,
                    TimePointIndex = (data.index + 1),
                    Time = data.index < dataRow.timeData.Count ? dataRow.timeData[data.index] : double.NaN
                });
            // ToList runs the query once, so GetRawData returns the same fixed list on each call.
            _rawDataContainer = allRows.ToList();
        }
        #endregion Public Methods

        #region Protected Methods

        protected override IEnumerable<IRawDataPoint> GetRawData() => _rawDataContainer;

        #endregion Protected Methods
    }
}

/*
 * Produces a summary value giving the percentage of the calibrated total area covered by one
 * classification, taken from a summed source column.
 */
using System;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Analysis.Logic
{
    internal class PercentCoverageSummaryMeasurement : ISummaryMeasurement
    {
        public PercentCoverageSummaryMeasurement(string displayName, string sourceColumnName, string classificationName)
        {
            if (string.IsNullOrWhiteSpace(displayName))
            {
                throw new ArgumentNullException("displayName");
            }

            if (string.IsNullOrWhiteSpace(sourceColumnName))
            {
                throw new ArgumentNullException("sourceColumnName");
            }

            _displayName = displayName;
            _sourceColumnName = sourceColumnName;
            _classificationName = classificationName;
        }

        /// <summary>
        /// Divides the classification's column sum by total pixel count times calibrated pixel
        /// area; e.g. a sum of 500, 1000 pixels and a calibration of 2 give 500 * 100 / 2000 = 25.
        /// The sum must be a boxed double and both factors positive, otherwise the value is 0 and
        /// marked unavailable.
        /// </summary>
        public ValueParameter CalculateValue(ISourceValueCallback callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            var rawValue = callback.Summarize(_sourceColumnName, SummaryStatisticType.Sum, _classificationName);
            double areaTotal = callback.TotalPixelCount;
            double areaCalibration = callback.CalibratedPixelArea;
            var isAvailable = (rawValue is double) && (areaTotal > 0) && (areaCalibration > 0);
            var calculatedValue = isAvailable ? ((double) rawValue * 100.0) / (areaTotal * areaCalibration) : 0;
            var value = ValueParameter<double>.Create(null, Guid.NewGuid().ToString(), _displayName, _displayName, calculatedValue);
            value.SetIsAvailable(isAvailable);
            return value;
        }

        private readonly string _displayName;
        private readonly string _sourceColumnName;
        private readonly string _classificationName;
    }
}

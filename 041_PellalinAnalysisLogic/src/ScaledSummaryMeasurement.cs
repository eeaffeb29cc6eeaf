/*
 * Produces a summary value by asking the callback for the sum of a source column, optionally
 * limited to one classification, and dividing it by a fixed scale factor. The result goes into a
 * new double parameter with no owner and a fresh GUID id. That parameter is marked unavailable
 * when no value could be computed.
 */
using System;

using BelleRo.Utilities.Parameters;

namespace Pellalin.Analysis.Logic
{
    internal class ScaledSummaryMeasurement : ISummaryMeasurement
    {
        private readonly string _displayName;
        private readonly string _sourceColumnName;
        private readonly string _classificationName;
        private readonly double _scaleFactor;

        public ScaledSummaryMeasurement(string displayName, string sourceColumnName, string classificationName, double scaleFactor)
        {
            // Whitespace-only names are rejected as well, though the exception raised is
            // ArgumentNullException.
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
            _scaleFactor = scaleFactor;
        }

        public ValueParameter CalculateValue(ISourceValueCallback callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            const SummaryStatisticType summaryStatisticType = SummaryStatisticType.Sum;
            var summaryValue = callback.Summarize(_sourceColumnName, summaryStatisticType, _classificationName);

            // The boxed summary must be a double, so a boxed int fails this test. A zero scale
            // factor also gives an unavailable 0.0 instead of dividing. For example, a sum of
            // 2500.0 with a factor of 100 gives 25.0.
            bool hasValue = summaryValue is double && !_scaleFactor.Equals(0.0);
            double scaledValue = hasValue ? (double)summaryValue / _scaleFactor : 0.0;

            var valueParameter = ValueParameter<double>.Create(null, Guid.NewGuid().ToString(), _displayName, _displayName, scaledValue);
            valueParameter.SetIsAvailable(hasValue);
            return valueParameter;
        }
    }
}

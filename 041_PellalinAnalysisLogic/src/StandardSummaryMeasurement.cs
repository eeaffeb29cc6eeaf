/*
 * Produces one summary value by asking the callback for a chosen statistic of a source column,
 * optionally for one classification. The value goes into a new parameter typed double or int,
 * depending on the configured data type. The parameter gets a fresh GUID id. It is marked
 * unavailable, holding 0 or 0.0, when the callback's result is not of that type.
 */
using System;

using BelleRo.Utilities.Parameters;

namespace Pellalin.Analysis.Logic
{
    internal class StandardSummaryMeasurement : ISummaryMeasurement
    {
        private readonly string _displayName;
        private readonly SummaryDataType _dataType;
        private readonly string _sourceColumnName;
        private readonly SummaryStatisticType _summaryStatisticType;
        private readonly string _classificationName;

        public StandardSummaryMeasurement(string displayName, SummaryDataType dataType, string sourceColumnName, SummaryStatisticType summaryStatisticType, string classificationName)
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
            _dataType = dataType;
            _sourceColumnName = sourceColumnName;
            _summaryStatisticType = summaryStatisticType;
            _classificationName = classificationName;
        }

        public ValueParameter CalculateValue(ISourceValueCallback callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            var summaryValue = callback.Summarize(_sourceColumnName, _summaryStatisticType, _classificationName);
            // Any data type other than Double picks int through the literal 0. For example, Double
            // with a boxed 3.5 gives an available 3.5, while an int type with a boxed long gives
            // an unavailable 0.
            return _dataType != SummaryDataType.Double
                       ? _CreateSummaryValueParameter(summaryValue, 0)
                       : _CreateSummaryValueParameter(summaryValue, 0.0);
        }

        private ValueParameter _CreateSummaryValueParameter<T>(object summaryValue, T defaultValue) where T : IComparable
        {
            // The is test checks the exact boxed type: a boxed int is not a double, and null fails
            // the test.
            bool valueAvailable = summaryValue is T;
            var realValue = valueAvailable ? (T)summaryValue : defaultValue;

            // A new GUID is used as the id on every call, so each calculation yields a distinct
            // parameter with no owner.
            var valueParameter = ValueParameter<T>.Create(null, Guid.NewGuid().ToString(), _displayName, _displayName, realValue);
            valueParameter.SetIsAvailable(valueAvailable);
            return valueParameter;
        }
    }
}

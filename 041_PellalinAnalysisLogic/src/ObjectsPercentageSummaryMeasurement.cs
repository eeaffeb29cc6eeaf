/*
 * Produces a summary value giving the objects of one classification as a percentage of all objects
 * counted in a source column.
 */
using System;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Analysis.Logic
{
    internal class ObjectsPercentageSummaryMeasurement : ISummaryMeasurement
    {
        public ObjectsPercentageSummaryMeasurement(string displayName, string sourceColumnName, string classificationName)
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
            // classificationName is not checked; when it is null, both Summarize calls below use
            // the same arguments.
            _classificationName = classificationName;
        }

        /// <summary>
        /// Counts the column twice, once filtered by the classification and once with null for all
        /// objects; e.g. 30 of 120 gives 30 * 100.0 / 120 = 25.0. If either count is not a boxed
        /// Int32, or the total is 0, the value is 0 and marked unavailable. Each call returns a new
        /// parameter with a fresh GUID ID.
        /// </summary>
        public ValueParameter CalculateValue(ISourceValueCallback callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            // calculate specified classification count as a percentage of total count
            var classificationPartial = callback.Summarize(_sourceColumnName, SummaryStatisticType.Count, _classificationName);
            var classificationTotal = callback.Summarize(_sourceColumnName, SummaryStatisticType.Count, null);

            var isAvailable = (classificationPartial is Int32) && (classificationTotal is Int32) && ((int) classificationTotal > 0);
            var calculatedValue = isAvailable ? ((int) classificationPartial * 100.0) / (int) classificationTotal : 0;
            var value = ValueParameter<double>.Create(null, Guid.NewGuid().ToString(), _displayName, _displayName, calculatedValue);
            value.SetIsAvailable(isAvailable);
            return value;
        }

        private readonly string _displayName;
        private readonly string _sourceColumnName;
        private readonly string _classificationName;
    }
}

using System;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Represents the data needed to update Aggregate Analysis Data in an Experiment.
    /// </summary>
    [Serializable]
    public class AnalysisAggregateData
    {
        /// <summary>
        /// Gets or sets the identifier (of the aggregate analysis result to be updated).
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Analysis data type id that is not presented in data types table(fields with that id will not be inserted).
        /// </summary>
        /// <value>
        /// The analysis data type id .
        /// </value>
        public Guid DataTypeId { get; set; }

        /// <summary>
        /// Minimum value of the range. Values smaller than the specified limit are represented with the limit value.
        /// Introduced for performance reasons.
        /// </summary>
        /// <value>
        /// The minimum value.
        /// </value>
        public float MinValue { get; set; }

        /// <summary>
        /// Maximum value of the range. Values greater than the specified limit are represented with the limit value.
        /// Introduced for performance reasons.
        /// </summary>
        /// <value>
        /// The maximum value.
        /// </value>
        public float MaxValue { get; set; }

        /// <summary>
        /// Mean value.
        /// Introduced for performance reasons.
        /// </summary>
        /// <value>
        /// The mean value.
        /// </value>
        public float MeanValue { get; set; }
    }
}

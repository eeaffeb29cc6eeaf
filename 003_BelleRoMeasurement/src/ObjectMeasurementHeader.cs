#region using statements

#endregion // using statements

namespace BelleRo.Measurement
{
    /// <summary>
    /// A description of a single measurement
    /// </summary>
    public class ObjectMeasurementHeader
    {
        /// <summary>
        /// Gets the name of the measurement
        /// </summary>
        public string MeasurementName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this measurement is a classifier
        /// </summary>
        public bool IsClassifier { get; private set; }

        /// <summary>
        /// Initializes a new instance of the ObjectMeasurementHeader class
        /// </summary>
        /// <param name="name">The name of the new measurement</param>
        /// <param name="isClassifier">Whether the measurement is a classifier</param>
        public ObjectMeasurementHeader(string name, bool isClassifier)
        {
            // No validation happens here; callers such as the column adders reject null or empty
            // names before building a header.
            MeasurementName = name;
            IsClassifier = isClassifier;
        }
    }
}

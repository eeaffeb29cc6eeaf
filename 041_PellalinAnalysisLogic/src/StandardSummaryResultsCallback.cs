namespace Pellalin.Analysis.Logic
{
    using System;
    using System.Data;
    using System.Linq;

    /// <summary>
    ///     Calculates summary statistics from a table of measurements.
    /// </summary>
    internal class StandardSummaryResultsCallback : ISourceValueCallback
    {
        /// <summary>
        ///     Gets the total number of pixels possible for this summary set.
        /// </summary>
        public double TotalPixelCount
        {
            get
            {
                return _totalPixelCount;
            }
        }

        /// <summary>
        ///     Gets the area of a calibrated pixel.
        /// </summary>
        public double CalibratedPixelArea
        {
            get
            {
                return _calibratedPixelArea;
            }
        }


        /// <summary>
        ///     Initializes a new instance of the <see cref="StandardSummaryResultsCallback" /> class.
        /// </summary>
        /// <param name="data">
        ///     Retrieve the measurements by column name from this data.
        /// </param>
        /// <param name="totalPixelCount">
        ///     Enable calculations relying on a pixel count.
        /// </param>
        /// <param name="calibratedPixelArea">
        ///     Enable calculations relying on pixel size.
        /// </param>
        public StandardSummaryResultsCallback(DataTable data, double totalPixelCount, double calibratedPixelArea)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Both values are validated although Summarize never reads them; they are exposed
            // through the properties for callers that compute fractions or calibrated sizes.
            if (totalPixelCount < 1)
            {
                throw new ArgumentOutOfRangeException("totalPixelCount");
            }
            if (calibratedPixelArea <= 0)
            {
                throw new ArgumentOutOfRangeException("calibratedPixelArea");
            }
            _data = data;
            _totalPixelCount = totalPixelCount;
            _calibratedPixelArea = calibratedPixelArea;
        }

        /// <summary>
        ///     Calculate a single summarized measurement.
        /// </summary>
        /// <param name="sourceColumnName">
        ///     The measurement whose values are summarized.
        /// </param>
        /// <param name="summaryStatisticType">
        ///     The summary statistic being calculated.
        /// </param>
        /// <param name="classificationName">
        ///     Only calculate statistics on measured objects classified as this; omit to include classification-free objects.
        /// </param>
        /// <returns>
        ///     The summarized value as a primitive.
        /// </returns>
        public object Summarize(string sourceColumnName, SummaryStatisticType summaryStatisticType, string classificationName)
        {
            if (String.IsNullOrWhiteSpace(sourceColumnName))
            {
                throw new ArgumentNullException("sourceColumnName");
            }

            // An unknown measurement column yields null instead of an exception, so a missing
            // measurement shows up as an empty result.
            int columnIndex = _data.Columns.IndexOf(sourceColumnName);
            if (columnIndex < 0)
            {
                return null;
            }

            int excludeIndex = -1;
            int classificationIndex = -1;

            // With a classification, only rows whose boolean column of that name is true are used;
            // without one, rows flagged by the exclude column are dropped if that column exists.
            if (classificationName != null)
            {
                classificationIndex = _data.Columns.IndexOf(classificationName);
                if (classificationIndex < 0)
                {
                    return null;
                }
            }
            else
            {
                excludeIndex = _data.Columns.IndexOf(ClassificationStep.ClassificationExcludeLabel);
            }

            double[] sourceValues;

            if (excludeIndex >= 0)
            {
                // Field<bool> and Field<double> throw on DBNull or a differently typed column, so
                // every row must have a value in both columns.
                sourceValues = _data.Rows.Cast<DataRow>().Where(row => !row.Field<Boolean>(excludeIndex)).Select(row => row.Field<double>(columnIndex)).ToArray();
            }
            else if (classificationIndex >= 0)
            {
                sourceValues = _data.Rows.Cast<DataRow>().Where(row => row.Field<Boolean>(classificationIndex)).Select(row => row.Field<double>(columnIndex)).ToArray();
            }
            else
            {
                sourceValues = _data.Rows.Cast<DataRow>().Select(row => row.Field<double>(columnIndex)).ToArray();
            }

            int validValueCount = sourceValues.Length;

            switch (summaryStatisticType)
            {
                case SummaryStatisticType.Count:
                    // Count of zero rows is 0; Min, Max and Average also return 0 for an empty set
                    // rather than letting Min or Max throw.
                    return sourceValues.Length;

                case SummaryStatisticType.Min:
                    // The empty branch returns the int 0 while the other branch is a double, so
                    // the boxed result type depends on whether any rows matched.
                    return validValueCount > 0 ? sourceValues.Min() : 0;

                case SummaryStatisticType.Max:
                    return validValueCount > 0 ? sourceValues.Max() : 0;

                case SummaryStatisticType.Sum:
                    // Sum of an empty array is 0.0, so no guard is needed.
                    return sourceValues.Sum();

                case SummaryStatisticType.Average:
                    // Example: values 2, 4 and 9 give 15 / 3 = 5.
                    return validValueCount > 0 ? sourceValues.Sum() / validValueCount : 0;

                default:
                    // An unrecognised statistic yields null, the same as a missing column.
                    return null;
            }
        }

        /// <summary>
        ///     Data table from a mesaurement set query used to calculate the measurements.
        /// </summary>
        private readonly DataTable _data;

        /// <summary>
        ///     The total number of pixels for the purposes of fraction-based results.
        /// </summary>
        private readonly double _totalPixelCount;

        /// <summary>
        ///     The real world measurement of a pixel.
        /// </summary>
        private readonly double _calibratedPixelArea;
    }
}

namespace Pellalin.Analysis.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;

    using BelleRo.Measurement;
    using BelleRo.Utilities;
    using BelleRo.Utilities.Transforms;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    ///     Static routines for calculating summary results.
    /// </summary>
    internal static class SummaryResultsUtilities
    {
        /// <summary>
        ///     Create a data table from a set of parameters.
        /// </summary>
        /// <param name="measurements">
        ///     Values to be contained in the table.
        /// </param>
        /// <returns>
        ///     A DataTable containing the given values.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        private static DataTable _CreateSummaryTableFromSummaryParameters(ICollection<ValueParameter> measurements)
        {
            // The table always has exactly one row, with one column per non-null measurement in
            // the given order.
            var returnValue = new DataTable("Analysis Results") { Locale = CultureInfo.CurrentCulture };

            // First filter out measurements with no value I.E. provided null to our results.
            foreach (ValueParameter measurement in measurements.Where(m => m != null))
            {
                // Value must be non-null here, since its runtime type becomes the column type.
                Type valueType = measurement.Value.GetType();

                var column = new DataColumn { DataType = valueType, ColumnName = measurement.DisplayName };
                if (valueType == typeof(int) || valueType == typeof(double))
                {
                    // A boxed int 0 is given even for double columns; DataColumn converts the
                    // default to the column type.
                    column.DefaultValue = 0;
                }
                else
                {
                    column.DefaultValue = null;
                }

                returnValue.Columns.Add(column);
            }

            DataRow row = returnValue.NewRow();
            var columnIndex = 0;
            // Uses the same null filter and order as the column loop, so the column index here
            // matches the one created above.
            foreach (ValueParameter measurement in measurements.Where(m => m != null))
            {
                // Ignore any measurements that should not be shown.
                row[columnIndex++] = measurement.GetIsAvailable() ? measurement.GetValueAsObject() : DBNull.Value;
            }

            returnValue.Rows.Add(row);

            return returnValue;
        }

        /// <summary>
        ///     Create a table of user-defined summary results.
        /// </summary>
        /// <param name="analysis">
        ///     The analysis for which the summary results should be constructed.
        /// </param>
        /// <param name="manager">
        ///     The data manager which can construct a query for the analysis's data.
        /// </param>
        /// <param name="measurementId">
        ///     The data query to process.
        /// </param>
        /// <param name="totalWellPixelCount">
        ///     Enable the calculation of result fractions.
        /// </param>
        /// <param name="calibratedPixelArea">
        ///     Enable the calculation of object properties which
        ///     are defined relative to scan resolution.
        /// </param>
        /// <returns>
        ///     A table with a column for each of the user defined results.
        /// </returns>

        public static DataTable CreateSummaryTable(IMiniMaxAnalysis analysis, DatasetMeasurementManager manager, int measurementId, double totalWellPixelCount, double calibratedPixelArea)
        {
            // A missing analysis or manager yields no table rather than an exception.
            if (analysis == null || manager == null)
            {
                return null;
            }

            IEnumerable<ISummaryMeasurement> summaryMeasurements = analysis.BuildCollectionOfSummaryMeasurements();

            ICollection<ValueParameter> summaryParameters = _CalculateSummaryData(analysis, manager, measurementId, summaryMeasurements, totalWellPixelCount, calibratedPixelArea);

            DataTable returnValue = _CreateSummaryTableFromSummaryParameters(summaryParameters);

            return returnValue;
        }

        /// <summary>
        ///     Create a table of user-defined summary results.
        /// </summary>
        /// <param name="dataset">
        ///     The dataset for which the summary results should be constructed.
        /// </param>
        /// <param name="analysis">
        ///     The analysis for which the summary results should be constructed.
        /// </param>
        /// <param name="totalWellPixelCount">
        ///     Enable the calculation of result fractions.
        /// </param>
        /// <param name="calibratedPixelArea">
        ///     Enable the calculation of object properties which
        ///     are defined relative to scan resolution.
        /// </param>
        /// <returns>
        ///     A table with a column for each of the user defined results.
        /// </returns>
        public static DataTable CreateSummaryTable(IDataset dataset, IMiniMaxAnalysis analysis, double totalWellPixelCount, double calibratedPixelArea)
        {
            if (dataset == null)
            {
                return null;
            }

            var manager = dataset.MeasurementManager as DatasetMeasurementManager;
            if (manager == null)
            {
                throw new PellalinAnalysisAppLogicFailureException("Unable to retrieve measurement manager");
            }

            // The last entry of the measurement set dictionary is taken as the current set; Last
            // throws if it is empty.
            int measurementId = manager.MeasurementSetDictionary.Last().MeasurementSetId.GetValue();
            // An id of 0 means no measurement set was registered, so no table is built.
            if (measurementId == 0)
            {
                // Something has gone very wrong. AddDataset should have set all of this up.
                return null;
            }

            DataTable returnValue = CreateSummaryTable(analysis, manager, measurementId, totalWellPixelCount, calibratedPixelArea);

            return returnValue;
        }

        /// <summary>
        ///     Calculate the result measurements for an analysis.
        /// </summary>
        /// <param name="analysis">
        ///     The source of the call to this method.
        /// </param>
        /// <param name="manager">
        ///     The data store containing measurements.
        /// </param>
        /// <param name="measurementId">
        ///     The ID of the desired measurement.
        /// </param>
        /// <param name="measurementItems">
        ///     The measurements to be calculated.
        /// </param>
        /// <param name="totalWellPixelCount">
        ///     Ennable the calculation of result fraction values.
        /// </param>
        /// <param name="calibratedPixelArea">
        ///     Enable the calculation of measurements which require real world distances.
        /// </param>
        /// <returns>
        ///     The calculated measurements.
        /// </returns>
        private static ICollection<ValueParameter> _CalculateSummaryData(IMiniMaxAnalysis analysis, DatasetMeasurementManager manager, int measurementId, IEnumerable<ISummaryMeasurement> measurementItems, double totalWellPixelCount, double calibratedPixelArea)
        {
            DataTable data = _RunQuery(analysis, manager, measurementId);

            var callback = new StandardSummaryResultsCallback(data, totalWellPixelCount, calibratedPixelArea);

            // The selection is deferred; ToList runs every CalculateValue once, while the query
            // table is in scope.
            IEnumerable<ValueParameter> calculateMeasurements = measurementItems.Select(i => i.CalculateValue(callback));
            return calculateMeasurements.ToList();
        }

        /// <summary>
        ///     Run a query on a given manager for data sets measured from an analysis.
        /// </summary>
        /// <param name="analysis">
        ///     The source of the request.
        /// </param>
        /// <param name="manager">
        ///     The store of measurements.
        /// </param>
        /// <param name="measurementId">
        ///     The specific records to be returned.
        /// </param>
        /// <returns>
        ///     A data table of measurements from the manager.
        /// </returns>
        private static DataTable _RunQuery(IMiniMaxAnalysis analysis, DatasetMeasurementManager manager, int measurementId)
        {
            MeasurementSetQuery query = manager.GetMeasurementSetQuery(measurementId);
            // Classification columns are switched on because the callback filters rows by boolean
            // columns named after classifications and the exclude label.
            query.EnableDefaultColumns();
            query.SetColumnSourceEnableState(ColumnSource.Classification, true);

            var configuration = analysis as AnalysisConfigurationSuite;
            // Only non-custom assays get the area filter; custom assays and analyses that are not
            // AnalysisConfigurationSuite summarize every object.
            if ((configuration != null) && (configuration.SelectedAssay.GetValueAsEnum() != Assay.Custom))
            {
                // Only add filters when we have standard assays chosen
                query.AddRangeFilter(
                    "Area",
                    configuration.AbsoluteMinimumObjectSize.GetValue(),
                    configuration.AbsoluteMaximumObjectSize.GetValue(),
                    true);
            }

            DataTable returnValue = manager.RunQuery(query);

            return returnValue;
        }
    }
}

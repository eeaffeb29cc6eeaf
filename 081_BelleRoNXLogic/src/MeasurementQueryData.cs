namespace BelleRo.NX.Logic
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;

    using BelleRo.ErrorHandling;
    using BelleRo.Globals;
    using BelleRo.Measurement;
    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
    using BelleRo.Utilities.Parameters;

    using Microsoft.Practices.Composite.Events;

    #endregion

    /// <summary>
    /// A wrapper for a measurement database's query and result.
    /// </summary>
    public class MeasurementQueryData : IMeasurementQueryData, INotifyPropertyChanged
    {
        /// <summary>
        /// The dataset the query belongs to.
        /// </summary>
        private IDataset _dataset;

        /// <summary>
        /// The current query.
        /// </summary>
        private MeasurementSetQuery _query;

        /// <summary>
        /// The cached result data.
        /// </summary>
        private DataTable _resultData;

        /// <summary>
        /// The cached summary data.
        /// </summary>
        private DataTable _summaryData;

        /// <summary>
        /// Gets the transform ID.
        /// </summary>
        /// <value>
        /// The transform ID.
        /// </value>
        public string TransformID { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementQueryData"/> class.
        /// </summary>
        public MeasurementQueryData()
        {
            this.TransformID = string.Empty;
        }

        /// <summary>
        /// Gets or sets the query.
        /// </summary>
        /// <value>
        /// The query.
        /// </value>
        [Scriptable]
        public MeasurementSetQuery Query
        {
            get
            {
                // Reading Query before any dataset is set leaves it null, because SetDefaultQuery
                // returns early on a null dataset. Even with a dataset, the query is assigned
                // later through BeginInvoke, so this getter can still return null right away.
                if (this._query == null)
                {
                    this.SetDefaultQuery(this._dataset);
                }

                return this._query;
            }

            set
            {
                this._query = value;

                // Both caches are cleared first, so the change notifications below make readers
                // rebuild the result and summary from the new query.
                this.ResultData = null;
                this.SummaryData = null;

                this._RaisePropertyChangedEvent("Query");
                this._NotifyDataChange();

                // Sends a refresh-only selection change to the UI, so views bound to the table
                // reload without changing the selection.
                var param = DataTableSelectionChangedParameters.CreateRefreshOnlyParameters(this, null);
                GlobalEvents.PublishUI<DataTableSelectionChanged, DataTableSelectionChangedParameters>(param);
            }
        }

        /// <summary>
        /// Notifies the data change.
        /// </summary>
        private void _NotifyDataChange()
        {
            this._RaisePropertyChangedEvent("ResultData");
            this._RaisePropertyChangedEvent("SummaryData");
        }

        /// <summary>
        /// Gets the result data.
        /// </summary>
        /// <value>
        /// The result data.
        /// </value>
        [Scriptable]
        public DataTable ResultData
        {
            get
            {
                if (this._dataset == null)
                {
                    return null;
                }

                var dic = this._dataset.MeasurementManager as DatasetMeasurementManager;

                if (dic == null)
                {
                    return null;
                }

                if (this._resultData == null)
                {
                    // A cached table is built only while the dataset's selected measurement set is
                    // the one this query targets. Otherwise null is returned and nothing is
                    // cached, so a later read can still build it.
                    bool isCorrectResult = this._query == null ||
                        dic.MeasurementSetDictionary.SelectedParameter.MeasurementSetId.GetValue() == this._query.MeasurementSetId;

                    if (isCorrectResult)
                    {
                        this._resultData = this._CreateResultTable();
                    }
                }

                return this._resultData;
            }

            private set
            {
                this._resultData = value;
            }
        }

        /// <summary>
        /// Creates the result table.
        /// </summary>
        /// <returns>The result table.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reporting exception is enough here because error can occur but it will not affect the application")]
        private DataTable _CreateResultTable()
        {
            // A null query returns null, even though the ResultData getter treats a null query as
            // a correct result.
            if (this._query == null)
            {
                return null;
            }

            DataTable resultData;

            try
            {
                resultData = this._query.RunQuery();
            }
            catch (Exception exception)
            {
                // A failing query is reported and replaced by an empty table, so a view shows no
                // rows instead of failing.
                ExceptionReporter.Reporter.HandleException(exception);
                s_notification.Error(1006, exception.ToString());
                resultData = new DataTable { Locale = System.Globalization.CultureInfo.InvariantCulture };
            }

            return this._AddResultMetadataToTable(resultData);
        }

        /// <summary>
        /// Adds the result metadata to table.
        /// </summary>
        /// <param name="resultData">The result data.</param>
        /// <returns>The result datatable with selected flag column added.</returns>
        private DataTable _AddResultMetadataToTable(DataTable resultData)
        {
            if (resultData == null)
            {
                return null;
            }

            // The table name comes from the transform of the query's own measurement set, which is
            // also what the summary's TableName matches against.
            int id = this._query.MeasurementSetId;
            var setDictionary = this._query.MeasurementManager.MeasurementSetDictionary;
            int resultIndex = this._query.MeasurementManager.GetMeasurementSetIndex(id);

            resultData.TableName = setDictionary[resultIndex].TransformName.GetValue();

            // The row-id column is expected at index 0, because the loop below writes the 1-based
            // row number into row[0].
            DataTableUtilities.AddRowIdColumn(resultData);

            var selectedColumn = resultData.Columns.Add(DataTableColumnName.IsSelected, typeof(bool));
            // IsSelected is moved to index 1 and hidden; every row starts unselected.
            selectedColumn.SetOrdinal(1);
            selectedColumn.ExtendedProperties.Add(DataTableColumnProperty.IsHidden, true);
            int i = 0;
            foreach (DataRow row in resultData.Rows)
            {
                // The numbering is 1-based: a table with 3 rows gets the ids 1, 2 and 3.
                row[0] = ++i;
                row[1] = false;
            }

            DataColumnCollection columns = resultData.Columns;
            for (int j = 0; j < columns.Count; j++)
            {
                // Columns marked hidden are also left out of XML output by MappingType.Hidden.
                bool hideColumn = _VerifyColumnProperty(columns[j], DataTableColumnProperty.IsHidden, true);
                columns[j].ColumnMapping = hideColumn ? MappingType.Hidden : MappingType.Element;
            }

            return resultData;
        }

        /// <summary>
        /// Gets the summary data.
        /// </summary>
        /// <value>
        /// The summary data.
        /// </value>
        [Scriptable]
        public DataTable SummaryData
        {
            get
            {
                // The summary is built lazily and cached. When ResultData is null the result is
                // null, so nothing is cached and the build is tried again on the next read.
                return this._summaryData ?? (this._summaryData = GenerateSummaryData(this.ResultData));
            }

            private set
            {
                this._summaryData = value;
            }
        }

        /// <summary>
        /// The facility name used for notifications.
        /// </summary>
        private const string _ResourceFacilityName = "Measurement Query Data";

        /// <summary>
        /// The maximum data item's name in the summary data.
        /// </summary>
        private const string _SummaryDataMaximum = "Maximum";

        /// <summary>
        /// The minimum data item's name in the summary data.
        /// </summary>
        private const string _SummaryDataMinimum = "Minimum";

        /// <summary>
        /// The summary data item's name in the summary data.
        /// </summary>
        private const string _SummaryDataAverage = "Average";

        /// <summary>
        /// The total data item's name in the summary data.
        /// </summary>
        private const string _SummaryDataTotal = "Total";

        /// <summary>
        /// The count data item's name in the summary data.
        /// </summary>
        private const string _SummaryDataCount = "Count";

        /// <summary>
        /// The standard derivation data item's name in the summary data.
        /// </summary>
        private const string _SummaryDataStd = "Standard Deviation";

        /// <summary>
        /// Gets the maximum value from the data summary by column name.
        /// </summary>
        /// <param name="summary">The summary data.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>If the data is not available, returns double.NaN.</returns>
        public static double GetMaximumByColumnName(DataTable summary, string columnName)
        {
            // For the row-id column the maximum is the count of rows, taken from column 1
            // (IsSelected). Column 1 is bool and so counted in every row; for example, 5 rows give
            // a maximum id of 5.
            if (columnName == "Row ID")
            {
                var count = _GetSummaryDataByColumnName(summary, summary == null ? null : summary.Columns[1].ColumnName, _SummaryDataCount);
                // A count of 0 means an empty table, so there is no defined range.
                if (!count.Equals(0.0d))
                {
                    return count;
                }

                return double.NaN;
            }

            return _GetSummaryDataByColumnName(summary, columnName, _SummaryDataMaximum);
        }

        /// <summary>
        /// Gets the minimum value from the data summary by column name.
        /// </summary>
        /// <param name="summary">The summary data.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>If the data is not available, returns double.NaN.</returns>
        public static double GetMinimumByColumnName(DataTable summary, string columnName)
        {
            // Row ids always start at 1, so the minimum is 1 whenever the table has rows.
            if (columnName == "Row ID")
            {
                var count = _GetSummaryDataByColumnName(summary, summary == null ? null : summary.Columns[1].ColumnName, _SummaryDataCount);
                if (!count.Equals(0.0d) && !double.IsNaN(count))
                {
                    return 1.0d;
                }

                return double.NaN;
            }

            return _GetSummaryDataByColumnName(summary, columnName, _SummaryDataMinimum);
        }

        /// <summary>
        /// Gets the summary data by column name.
        /// </summary>
        /// <param name="summary">The summary.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="dataName">Name of the data.</param>
        /// <returns>If the data is not available, returns double.NaN.</returns>
        static double _GetSummaryDataByColumnName(DataTable summary, string columnName, string dataName)
        {
            // A missing table or column reports notification 1005 and returns NaN instead of
            // throwing.
            if (summary == null || !summary.Columns.Contains(columnName))
            {
                s_notification.Error(1005);

                return double.NaN;
            }

            int columnIndex = summary.Columns.IndexOf(columnName);

            var result =
                summary.Rows.Cast<DataRow>()
                    .Where(row => (row[0] as string) == dataName)
                    .Select(row => row[columnIndex])
                    .FirstOrDefault();

            // Cells that were never filled, such as the minimum of a column with no values, hold
            // DBNull and map to NaN.
            if (result == DBNull.Value)
            {
                return double.NaN;
            }

            return Convert.ToDouble(result, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the default query.
        /// </summary>
        /// <param name="activeDataset">The active dataset.</param>
        public void SetDefaultQuery(IDataset activeDataset)
        {
            this.SetDefaultQuery(activeDataset, null);
        }

        /// <summary>
        /// Sets the default query.
        /// </summary>
        /// <param name="activeDataset">The active dataset.</param>
        /// <param name="callbackForSetDefaultQuery">The callback for set default query.</param>
        public void SetDefaultQuery(IDataset activeDataset, Action<IDataset, MeasurementSetQuery> callbackForSetDefaultQuery)
        {
            if (activeDataset == null)
            {
                return;
            }

            // The dataset is stored before the manager check, so it stays set when the manager has
            // the wrong type. It is cleared only when no set is selected.
            this._dataset = activeDataset;
            var manager = this._dataset.MeasurementManager as DatasetMeasurementManager;

            if (manager == null)
            {
                return;
            }

            if (manager.MeasurementSetDictionary.SelectedParameter == null)
            {
                this._dataset = null;
                return;
            }

            int measurementSetId = manager.MeasurementSetDictionary.SelectedParameter.MeasurementSetId.GetValue();
            var query = manager.GetMeasurementSetQuery(measurementSetId);

            this.TransformID = manager.MeasurementSetDictionary.SelectedParameter.TransformName.GetValue();

            // Saved per-transform column defaults replace the query's columns only while the
            // measurement component is active and a setting exists for this transform.
            if (ApplicationLogic.Measurement.IsComponentActive)
            {
                QuerySetting querySetting = ApplicationLogic.Measurement.TransformQuerySettings.GetTransformQuerySetting(this.TransformID);

                if (querySetting != null)
                {
                    query.DisableAllColumns();
                    querySetting.GetDefaultPlaneInfoColumns(query.PlaneInfoColumns);
                    querySetting.GetDefaultInputColumns(query.MeasurementInputColumns);
                    querySetting.GetDefaultMeasurementColumns(query.MeasurementColumns);
                    querySetting.GetDefaultClassificationColumns(query.ClassificationColumns);
                }
            }

            // classification outputs are disabled by default.
            foreach (ValueParameter<bool> item in query.ClassificationColumns)
            {
                item.SetValue(false);
            }

            // The callback can still adjust the query after the defaults, before it is published.
            if (callbackForSetDefaultQuery != null)
            {
                callbackForSetDefaultQuery(activeDataset, query);
            }

            Action<MeasurementSetQuery> queryChange = (q =>
            {
                this.Query = q;
            });

            // The assignment is posted to the application context, so Query, its events and the UI
            // publish run there later and not within this call.
            AppContext.BeginInvoke(queryChange, query);
        }

        #region Implementation of INotifyPropertyChanged

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void _RaisePropertyChangedEvent(string name)
        {
            var notifyPropertyChanged = this.PropertyChanged;

            if (notifyPropertyChanged == null)
            {
                return;
            }

            notifyPropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        
        #endregion

        /// <summary>
        /// Generates the summary data.
        /// </summary>
        /// <param name="sourceData">The source data.</param>
        /// <returns>Summary data.</returns>
        public static DataTable GenerateSummaryData(DataTable sourceData)
        {
            // Only tables whose first column is an Int32 row id are summarized; any other layout
            // returns null.
            if (sourceData == null || sourceData.Columns.Count <= 0)
            {
                return null;
            }

            string firstColumnTypeName = sourceData.Columns[0].DataType.Name;
            if (!firstColumnTypeName.Equals("int32") && !firstColumnTypeName.Equals("Int32"))
            {
                return null;
            }

            int columnsCount = sourceData.Columns.Count;

            var isColumnNumericType = new bool[columnsCount];
            var max = new double[columnsCount];
            var min = new double[columnsCount];
            var sum = new double[columnsCount];
            var square = new double[columnsCount];
            var count = new double[columnsCount];
            var hidden = new bool[columnsCount];

            for (int i = 0; i < columnsCount; i++)
            {
                // Column 0 is skipped even though it is numeric; it becomes the label column of
                // the summary.
                if (!_IsNumericType(sourceData.Columns[i].DataType) || i == 0)
                {
                    isColumnNumericType[i] = false;
                }
                else
                {
                    isColumnNumericType[i] = true;

                    // The starting values are the extremes, so the first value read replaces both
                    // the maximum and the minimum.
                    max[i] = double.MinValue;
                    min[i] = double.MaxValue;
                    sum[i] = 0.0;
                    square[i] = 0.0;
                    count[i] = 0.0;
                }

                hidden[i] = _VerifyColumnProperty(sourceData.Columns[i], DataTableColumnProperty.IsHidden, true);
            }

            foreach (DataRow row in sourceData.Rows)
            {
                for (int i = 0; i < columnsCount; i++)
                {
                    if (isColumnNumericType[i])
                    {
                        object item = row[i];

                        // Convert everything to double for calculating later
                        double? boxedItem = null;
                        if (item is double)
                        {
                            boxedItem = (double)item;
                        }
                        else if (item is long)
                        {
                            boxedItem = Convert.ToDouble((long)item);
                        }
                        else if (item is int)
                        {
                            boxedItem = Convert.ToDouble((int)item);
                        }
                        else if (item is bool)
                        {
                            // A bool counts as 1 or 0, so for the IsSelected column the total is
                            // the number of selected rows and the average is the share selected.
                            boxedItem = (bool)item ? 1.0d : 0.0d;
                        }

                        // Null and DBNull cells are not counted, so each column's count can be
                        // lower than the row count.
                        if (boxedItem != null)
                        {
                            double convertedItem = (double)boxedItem;

                            // Find maximum and minimum
                            if (convertedItem > max[i])
                            {
                                max[i] = convertedItem;
                            }

                            if (convertedItem < min[i])
                            {
                                min[i] = convertedItem;
                            }

                            // Calculate sum and square
                            sum[i] += convertedItem;
                            square[i] += convertedItem * convertedItem;
                            count[i] += 1.0d;
                        }
                    }
                }
            }

                // Clone copies the schema and extended properties but no rows, so hidden flags
                // carry over to the summary.
                var data = sourceData.Clone();
                // Column types can be changed here because the cloned table has no rows yet.
                data.Columns[0].DataType = typeof(string);
                for (int i = 1; i < data.Columns.Count; i++)
                {
                    data.Columns[i].DataType = typeof(double);
                }

                data.TableName = "Summary Data";

                // Finalize the data
                DataRow minRow = data.NewRow();
                minRow[0] = _SummaryDataMinimum;
                DataRow maxRow = data.NewRow();
                maxRow[0] = _SummaryDataMaximum;
                DataRow sumRow = data.NewRow();
                sumRow[0] = _SummaryDataAverage;
                DataRow totalRow = data.NewRow();
                totalRow[0] = _SummaryDataTotal;
                DataRow countRow = data.NewRow();
                countRow[0] = _SummaryDataCount;
                DataRow stdRow = data.NewRow();
                stdRow[0] = _SummaryDataStd;

                for (int i = 0; i < columnsCount; i++)
                {
                    if (isColumnNumericType[i])
                    {
                        double localCount = count[i];
                        countRow[i] = localCount;
                        // A column with no values gets only its count of 0; its other cells stay
                        // DBNull, which the getters read as NaN.
                        if (localCount > 0.0d)
                        {
                            minRow[i] = min[i];
                            maxRow[i] = max[i];
                            totalRow[i] = sum[i];

                            var averageData = sum[i] / localCount;
                            sumRow[i] = averageData;
                            // This is the population deviation. For the values 2, 4 and 6: the
                            // mean is 4, E(X^2) is 56/3, and the variance is 56/3 - 16 = 8/3, so
                            // the deviation is about 1.63.
                            var squareDev = square[i] / localCount - averageData * averageData; // Use algebra: Var(X) = E(X^2) - E(X)^2

                            // In case it becomes negative, which is some mathematical error.
                            stdRow[i] = squareDev >= 0 ? Math.Sqrt(squareDev) : 0.0;
                        }
                    }

                    data.Columns[i].ColumnMapping = _VerifyColumnProperty(data.Columns[i], DataTableColumnProperty.IsHidden, true) ? MappingType.Hidden : MappingType.Element;
                }

                // The rows are added in this display order, not the order they were created in;
                // lookups go by the label, not by position.
                data.Rows.Add(stdRow);
                data.Rows.Add(sumRow);
                data.Rows.Add(totalRow);
                data.Rows.Add(maxRow);
                data.Rows.Add(minRow);
                data.Rows.Add(countRow);

                return data;
        }

        /// <summary>
        /// Verifies the column property.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if [has column key of value] [the specified column]; otherwise, <c>false</c>.</returns>
        static bool _VerifyColumnProperty(DataColumn column, object key, object value)
        {
            PropertyCollection properties = column.ExtendedProperties;
            // The value is compared with Equals on the stored object, so a flag stored as the
            // string "true" does not count as boolean true.
            if (properties.ContainsKey(key) && properties[key].Equals(value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if the type of a object is a numeric type.
        /// </summary>
        /// <param name="type">The type of the object.</param>
        /// <returns><c>true</c> if it is a numeric type; otherwise, <c>false</c>.</returns>
        static bool _IsNumericType(Type type)
        {
            // Only these four types are summarized; float, decimal, short and the other integer
            // types are treated as not numeric.
            return type == typeof(double) ||
                type == typeof(int) ||
                type == typeof(long) ||
                type == typeof(bool);
        }

        /// <summary>
        /// Represents the notification helper.
        /// </summary>
        static readonly NotificationHelper s_notification = new NotificationHelper(_ResourceFacilityName);
    }
}

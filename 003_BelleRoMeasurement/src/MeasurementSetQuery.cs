using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using BelleRo.ErrorHandling;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.Measurement
    {
    /// <summary>A MeasurementSetQuery object is used to run queries against a MeasurementSet.</summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MeasurementSetQuery : ParameterSuite
        {
        /// <summary>The dataset measurement manager.</summary>
        public DatasetMeasurementManager MeasurementManager
            {
            get;
            private set;
            }

        /// <summary>Gets the measurement set id.</summary>
        public int MeasurementSetId
            {
            get;
            private set;
            }

        /// <summary>Gets a collection of Input columns.</summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public CollectionParameter<ValueParameter<bool>> MeasurementInputColumns
            {
            get;
            private set;
            }

        /// <summary>Gets collection of Measurement columns.</summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public CollectionParameter<ValueParameter<bool>> MeasurementColumns
            {
            get;
            private set;
            }

        /// <summary>Gets a collection of Plane Info columns.</summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public CollectionParameter<ValueParameter<bool>> PlaneInfoColumns
            {
            get;
            private set;
            }

        /// <summary>Gets a collection of Classification columns.</summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public CollectionParameter<ValueParameter<bool>> ClassificationColumns
            {
            get;
            private set;
            }

        /// <summary>A read-only list of all column names.</summary>
        public ReadOnlyCollection<ColumnNamePair> AllColumnNames
            {
            get;
            private set;
            }

        private readonly DataTable _inputColumnsTable;
        private readonly DataTable _measurementsColumnsTable;
        private readonly DataTable _planeInfoColumnsTable;
        private readonly DataTable _classificationColumnsTable;

        /// <summary>The first plane location.</summary>
        public PlaneLocation FirstPlaneLocation
            {
            get;
            private set;
            }

        /// <summary>The last plane location.</summary>
        public PlaneLocation LastPlaneLocation
            {
            get;
            private set;
            }

        private readonly List<string> _planeLocationsFilterIds;

        /// <summary>The list of filters for this query.</summary>
        public CollectionParameter<QueryFilter> Filters
            {
            get;
            private set;
            }

        /// <summary>
        /// The four tables must each have a string "ColumnName" column, and a "Type" column where
        /// types are looked up. A null table makes population throw MeasurementFailureException.
        /// </summary>
        internal MeasurementSetQuery(DatasetMeasurementManager datasetMeasurementManager, int measurementSetId, string id, DataTable inputColumnsTable, DataTable measurementsColumnsTable, DataTable planeInfoColumnsTable, DataTable classificationColumnsTable)
            : base(id)
            {
            // Only the manager is checked for null here. Null column tables are caught later, when
            // columns are populated.
            if(datasetMeasurementManager == null)
                throw new ArgumentNullException("datasetMeasurementManager");

            MeasurementManager = datasetMeasurementManager;
            MeasurementSetId = measurementSetId;

            MeasurementInputColumns = CollectionParameter<ValueParameter<bool>>.Create(this, "Inputs", "Measurement Input Columns", "List of flags for enabling or disabling different columns");
            MeasurementColumns = CollectionParameter<ValueParameter<bool>>.Create(this, "Measurements", "Measurement Columns", "List of flags for enabling or disabling different columns");
            PlaneInfoColumns = CollectionParameter<ValueParameter<bool>>.Create(this, "Plane Info", "Plane Info Columns", "List of flags for enabling or disabling different columns");
            ClassificationColumns = CollectionParameter<ValueParameter<bool>>.Create(this, "Classifications", "Classification Columns", "List of flags for enabling or disabling different columns");
            Filters = CollectionParameter<QueryFilter>.Create(this, "Filters", "Filters", "Filters");

            _inputColumnsTable = inputColumnsTable;
            _measurementsColumnsTable = measurementsColumnsTable;
            _planeInfoColumnsTable = planeInfoColumnsTable;
            _classificationColumnsTable = classificationColumnsTable;

            // Collections must be filled before AllColumnNames is built below and before default
            // columns are enabled. Both steps read the column IDs.
            _PopulateColumnNames();

            // -1 in every field means "unset". ConvertPlaneLocationsToFilters treats -1 as an open
            // end, so a fresh query adds no plane filters.
            FirstPlaneLocation = new PlaneLocation(-1, -1, -1, -1);
            LastPlaneLocation = new PlaneLocation(-1, -1, -1, -1);
            _planeLocationsFilterIds = new List<string>();

            // AllColumnNames lists sources in the order inputs, measurements, plane info,
            // classifications. It is fixed at construction.
            List<ColumnNamePair> allColumnNames = new List<ColumnNamePair>();
            allColumnNames.AddRange(MeasurementInputColumns.Select(column => new ColumnNamePair(column.ID, ColumnSource.Input)));
            allColumnNames.AddRange(MeasurementColumns.Select(column => new ColumnNamePair(column.ID, ColumnSource.Measurement)));
            allColumnNames.AddRange(PlaneInfoColumns.Select(column => new ColumnNamePair(column.ID, ColumnSource.PlaneInfo)));
            allColumnNames.AddRange(ClassificationColumns.Select(column => new ColumnNamePair(column.ID, ColumnSource.Classification)));
            AllColumnNames = new ReadOnlyCollection<ColumnNamePair>(allColumnNames);

            // Runs last, because enabling needs the populated collections. A new query therefore
            // starts with all measurement columns and the four plane-step columns enabled.
            EnableDefaultColumns();
            }

        /// <summary>Gets collection of columns of the given type (Meta/Input/PlaneInfo/Measurement...).</summary>
        /// <param name="columnSource">Column source type (Meta/Input/PlaneInfo/Measurement...).</param>
        /// <returns>Collection of Columns of type Column Source</returns>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public CollectionParameter<ValueParameter<bool>> GetColumnCollection(ColumnSource columnSource)
            {
            // Unknown sources return null. Callers check for null rather than expecting an
            // exception.
            switch(columnSource)
                {
                case ColumnSource.Input:
                    return MeasurementInputColumns;
                case ColumnSource.Measurement:
                    return MeasurementColumns;
                case ColumnSource.PlaneInfo:
                    return PlaneInfoColumns;
                case ColumnSource.Classification:
                    return ClassificationColumns;
                default:
                    return null;
                }
            }

        private DataTable _GetColumnDataTable(ColumnSource columnSource)
            {
            switch(columnSource)
                {
                case ColumnSource.Input:
                    return _inputColumnsTable;
                case ColumnSource.Measurement:
                    return _measurementsColumnsTable;
                case ColumnSource.PlaneInfo:
                    return _planeInfoColumnsTable;
                case ColumnSource.Classification:
                    return _classificationColumnsTable;
                default:
                    return null;
                }
            }

        /// <summary>
        /// Returns null when the source has no collection, the name is not a column of that source,
        /// or no row in the source table has that ColumnName. In the last case FirstOrDefault
        /// supplies the null.
        /// </summary>
        private string _GetColumnTypeName(ColumnSource columnSource, string columnName)
            {
            CollectionParameter<ValueParameter<bool>> columnCollection = GetColumnCollection(columnSource);

            if(columnCollection != null && columnCollection.ContainsId(columnName))
                {
                DataTable columnDataTable = _GetColumnDataTable(columnSource);
                if(columnDataTable != null)
                    return (from row in columnDataTable.AsEnumerable() where row.Field<string>("ColumnName") == columnName select row.Field<string>("Type")).FirstOrDefault();
                }

            return null;
            }

        /// <summary>Gets the type of the specified column.</summary>
        /// <param name="columnSource">The column source.</param>
        /// <param name="columnName">The column name.</param>
        /// <returns>The type</returns>
        public Type GetColumnType(ColumnSource columnSource, string columnName)
            {
            // Null and empty type names both give a null Type instead of being passed to
            // DbConstants.
            string columnTypeName = _GetColumnTypeName(columnSource, columnName);
            if(!string.IsNullOrEmpty(columnTypeName))
                return DbConstants.GetColumnDataType(columnTypeName);

            return null;
            }

        /// <summary>
        /// Turns the ArgumentException from an unknown column name into a
        /// MeasurementFailureException naming the column and set. The original exception is
        /// reported as user input first.
        /// </summary>
        private ColumnSource _GetFilterColumnSource(string columnName)
            {
            try
                {
                return GetColumnSource(columnName);
                }
            catch(ArgumentException e)
                {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.UserInput);
                StringBuilder errMsg = new StringBuilder();
                errMsg.Append("A query filter cannot be added for measurement ");
                errMsg.Append(columnName);
                errMsg.Append(" because the measurement does not exist in measurement set ");
                errMsg.Append(MeasurementSetId);
                throw new MeasurementFailureException(errMsg.ToString());
                }
            }

        /// <summary>
        /// Rejects a filter whose value type differs from the query type for the column's stored
        /// type name. If the column has no type name, the check is skipped and the filter is
        /// accepted.
        /// </summary>
        private void _CheckColumnTypeForQuery<T>(ColumnSource columnSource, string columnName) where T : IComparable
            {
            string columnTypeName = _GetColumnTypeName(columnSource, columnName);
            if(!string.IsNullOrEmpty(columnTypeName))
                {
                Type columnType = DbConstants.GetColumnDataTypeForQuery(columnTypeName);
                // The match must be exact, with no widening between numeric types. A double filter
                // on a column whose query type is long is rejected, as is the reverse.
                if(typeof(T) != columnType)
                    {
                    StringBuilder errMsg = new StringBuilder();
                    errMsg.Append("A query filter cannot be added for measurement ");
                    errMsg.Append(columnName);
                    errMsg.Append(" because the data type is ");
                    errMsg.Append(columnType.ToString());
                    errMsg.Append(" but the query type is ");
                    errMsg.Append(typeof(T).ToString());
                    throw new MeasurementFailureException(errMsg.ToString());
                    }
                }
            }

        /// <summary>Gets the type of the specified column assuming only the column name is known.</summary>
        /// <param name="columnName">The name of the column.</param>
        /// <returns>The type.</returns>
        public Type GetColumnType(string columnName)
            {
            Type columnType = GetColumnType(ColumnSource.Input, columnName);
            if(null != columnType)
                return columnType;

            columnType = GetColumnType(ColumnSource.Measurement, columnName);
            if(null != columnType)
                return columnType;

            columnType = GetColumnType(ColumnSource.PlaneInfo, columnName);
            if(null != columnType)
                return columnType;

            columnType = GetColumnType(ColumnSource.Classification, columnName);

            return columnType;
            }

        /// <summary>Gets the column source from the specified column name assuming only the column name is known.</summary>
        /// <param name="columnName">The column name.</param>
        /// <returns>The column source.</returns>
        public ColumnSource GetColumnSource(string columnName)
            {
            if(MeasurementInputColumns.ContainsId(columnName))
                return ColumnSource.Input;
            if(MeasurementColumns.ContainsId(columnName))
                return ColumnSource.Measurement;
            if(PlaneInfoColumns.ContainsId(columnName))
                return ColumnSource.PlaneInfo;
            if(ClassificationColumns.ContainsId(columnName))
                return ColumnSource.Classification;

            throw new ArgumentException("Column name does not exist");
            }

        private void _PopulateColumnNamesForColumnSource(ColumnSource columnSource)
            {
            DataTable dataTable = _GetColumnDataTable(columnSource);
            CollectionParameter<ValueParameter<bool>> columnCollection = GetColumnCollection(columnSource);

            // Both the table and the collection are required. Otherwise the query would have no
            // column flags for that source.
            if(columnCollection == null || dataTable == null)
                throw new MeasurementFailureException("Unable to populate columns");

            // Rows are added in table order, so AllColumnNames follows the same order within each
            // source.
            IEnumerable<string> columnNames = (from row in dataTable.AsEnumerable() select row.Field<string>("ColumnName"));

            foreach(string columnName in columnNames)
                {
                // Each flag uses the column name as its ID, display name and description, and
                // starts disabled. The constructor enables the defaults afterwards.
                var columnParam = ValueParameter<bool>.Create(null, columnName, columnName, columnName, false);

                columnCollection.Add(columnParam);
                }
            }

        private void _PopulateColumnNames()
            {
            // Input Columns
            _PopulateColumnNamesForColumnSource(ColumnSource.Input);

            // Measurement Columns
            _PopulateColumnNamesForColumnSource(ColumnSource.Measurement);

            // Plane Info Columns
            _PopulateColumnNamesForColumnSource(ColumnSource.PlaneInfo);

            // Classification Columns
            _PopulateColumnNamesForColumnSource(ColumnSource.Classification);
            }

        /// <summary>Sets the column enabled state.</summary>
        /// <param name="columnSource">Column source type (Meta/Input/PlaneInfo/Measurement...).</param>
        /// <param name="columnName">Name of the column (unique within type).</param>
        /// <param name="enable"><c>true</c> if you want the specified column to be enabled.</param> 
        public void SetColumnEnableState(ColumnSource columnSource, string columnName, bool enable)
            {
            CollectionParameter<ValueParameter<bool>> columnCollection = GetColumnCollection(columnSource);
            // An unknown source or column name is ignored without error.
            if(columnCollection != null && columnCollection.ContainsId(columnName))
                columnCollection[columnName].SetValue(enable);
            }

        /// <summary>Sets the column enabled state (without knowing it's type).</summary>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="enable"><c>true</c> if you want the specified column to be enabled.</param>
        public void SetColumnEnableState(string columnName, bool enable)
            {
            // An unknown name is reported as a configuration error and swallowed, so the caller
            // gets no exception and nothing changes.
            try
                {
                ColumnSource columnSource = GetColumnSource(columnName);
                CollectionParameter<ValueParameter<bool>> columnCollection = GetColumnCollection(columnSource);
                if(columnCollection != null && columnCollection.ContainsId(columnName))
                    columnCollection[columnName].SetValue(enable);
                }
            catch(ArgumentException e)
                {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.ConfigurationError);
                }
            }

        /// <summary>Sets the column source enabled state.</summary>
        /// <param name="columnSource">Column source type (Meta/Input/PlaneInfo/Measurement...).</param>
        /// <param name="enable"><c>true</c> if you want the specified column to be enabled.</param> 
        public void SetColumnSourceEnableState(ColumnSource columnSource, bool enable)
            {
            CollectionParameter<ValueParameter<bool>> columnCollection = GetColumnCollection(columnSource);
            // Sources without a collection are ignored.
            if(columnCollection != null)
                {
                foreach(ValueParameter<bool> columnEnableFlag in columnCollection)
                    columnEnableFlag.SetValue(enable);
                }
            }

        /// <summary>Resets the current set of columns to the default set of columns.</summary>
        public void EnableDefaultColumns()
            {
            // Enable only the measurement columns
            SetColumnSourceEnableState(ColumnSource.Input, false);
            SetColumnSourceEnableState(ColumnSource.Measurement, true);
            SetColumnSourceEnableState(ColumnSource.PlaneInfo, false);
            SetColumnSourceEnableState(ColumnSource.Classification, false);

            // Enable Default Columns
            SetColumnEnableState(ColumnSource.PlaneInfo, DbConstants.ZStep.Name, true);
            SetColumnEnableState(ColumnSource.PlaneInfo, DbConstants.TimeStep.Name, true);
            SetColumnEnableState(ColumnSource.PlaneInfo, DbConstants.ChannelStep.Name, true);
            SetColumnEnableState(ColumnSource.PlaneInfo, DbConstants.StagePositionStep.Name, true);
            }

        /// <summary>Sets all columns to enabled state.</summary>
        public void EnableAllColumns()
            {
            SetColumnSourceEnableState(ColumnSource.Input, true);
            SetColumnSourceEnableState(ColumnSource.Measurement, true);
            SetColumnSourceEnableState(ColumnSource.PlaneInfo, true);
            SetColumnSourceEnableState(ColumnSource.Classification, true);
            }

        /// <summary>Sets all columns to disabled state.</summary>
        public void DisableAllColumns()
            {
            SetColumnSourceEnableState(ColumnSource.Input, false);
            SetColumnSourceEnableState(ColumnSource.Measurement, false);
            SetColumnSourceEnableState(ColumnSource.PlaneInfo, false);
            SetColumnSourceEnableState(ColumnSource.Classification, false);
            }

        /// <summary>
        /// Removes only the filters whose IDs were recorded by plane-location conversion. Filters
        /// the caller added directly are kept.
        /// </summary>
        private void _RemovePlaneLocationsFilters()
            {
            List<QueryFilter> removeFilterList = new List<QueryFilter>();

            List<string> removeFilterIdList = new List<string>();

            // If several filters share a recorded ID, all of them are collected.
            foreach(string planeLocationsFilterId in _planeLocationsFilterIds)
                {
                foreach(QueryFilter queryFilter in Filters)
                    {
                    if(queryFilter.ID == planeLocationsFilterId)
                        {
                        removeFilterList.Add(queryFilter);
                        removeFilterIdList.Add(planeLocationsFilterId);
                        }
                    }
                }

            // Removal happens after the scan because changing Filters or the ID list while
            // enumerating them would break the enumeration.
            foreach(QueryFilter queryFilter in removeFilterList)
                Filters.Remove(queryFilter);

            foreach(string removeFilterId in removeFilterIdList)
                _planeLocationsFilterIds.Remove(removeFilterId);
            }

        /// <summary>
        /// Turns one plane axis into at most one filter, with -1 meaning no bound. For example,
        /// first 2 and last 5 give an inclusive range 2..5. First 3 and last 3 give a match on 3.
        /// First 4 and last -1 give an inclusive minimum of 4. First -1 and last 6 give an
        /// inclusive maximum of 6. Both -1 add nothing. The filter ID is recorded so the next
        /// conversion can find and remove it.
        /// </summary>
        private void _ConvertPlateLocationToFilter(string columnName, int firstValue, int lastValue)
            {
            if(firstValue != -1)
                {
                if(lastValue != -1)
                    {
                    // An equal first and last becomes a match rather than a one-value range.
                    if(firstValue == lastValue)
                        {
                        MatchFilter<int> planeInfoFilter = new MatchFilter<int>(columnName, ColumnSource.PlaneInfo, firstValue, true);
                        Filters.Add(planeInfoFilter);
                        _planeLocationsFilterIds.Add(planeInfoFilter.ID);
                        }
                    else
                        {
                        RangeFilter<int> planeInfoFilter = new RangeFilter<int>(columnName, ColumnSource.PlaneInfo, firstValue, lastValue, true);
                        Filters.Add(planeInfoFilter);
                        _planeLocationsFilterIds.Add(planeInfoFilter.ID);
                        }
                    }
                else
                    {
                    // Min Filter
                    MinFilter<int> planeInfoFilter = new MinFilter<int>(columnName, ColumnSource.PlaneInfo, firstValue, true);
                    Filters.Add(planeInfoFilter);
                    _planeLocationsFilterIds.Add(planeInfoFilter.ID);
                    }
                }
            else
                {
                if(lastValue != -1)
                    {
                    // Max Filter
                    MaxFilter<int> planeInfoFilter = new MaxFilter<int>(columnName, ColumnSource.PlaneInfo, lastValue, true);
                    Filters.Add(planeInfoFilter);
                    _planeLocationsFilterIds.Add(planeInfoFilter.ID);
                    }
                }
            }

        /// <summary>Convert plane locations to filters.</summary>
        public void ConvertPlaneLocationsToFilters()
            {
            // Earlier plane-location filters are removed first, so calling this again replaces
            // them instead of stacking a second set that would narrow results further.
            _RemovePlaneLocationsFilters();

            _ConvertPlateLocationToFilter(DbConstants.ZStep.Name, FirstPlaneLocation.ZStep, LastPlaneLocation.ZStep);
            _ConvertPlateLocationToFilter(DbConstants.TimeStep.Name, FirstPlaneLocation.TimeStep, LastPlaneLocation.TimeStep);
            _ConvertPlateLocationToFilter(DbConstants.ChannelStep.Name, FirstPlaneLocation.ChannelStep, LastPlaneLocation.ChannelStep);
            _ConvertPlateLocationToFilter(DbConstants.StagePositionStep.Name, FirstPlaneLocation.StageStep, LastPlaneLocation.StageStep);
            }

        /// <summary>
        /// Validation order is source lookup, then type check, then add. A failure in either check
        /// leaves Filters unchanged.
        /// </summary>
        private void _AddMinFilter<T>(string columnName, T value, bool useInclusive) where T : IComparable
            {
            ColumnSource columnSource = _GetFilterColumnSource(columnName);

            _CheckColumnTypeForQuery<T>(columnSource, columnName);

            var filter = new MinFilter<T>(columnName, columnSource, value, useInclusive);
            Filters.Add(filter);
            }

        private void _AddMaxFilter<T>(string columnName, T value, bool useInclusive) where T : IComparable
            {
            ColumnSource columnSource = _GetFilterColumnSource(columnName);

            _CheckColumnTypeForQuery<T>(columnSource, columnName);

            var filter = new MaxFilter<T>(columnName, columnSource, value, useInclusive);
            Filters.Add(filter);
            }

        /// <summary>
        /// The range ends are passed on as given. Their order is not checked here.
        /// </summary>
        private void _AddRangeFilter<T>(string columnName, T minValue, T maxValue, bool useInclusive) where T : IComparable
            {
            ColumnSource columnSource = _GetFilterColumnSource(columnName);

            _CheckColumnTypeForQuery<T>(columnSource, columnName);

            var filter = new RangeFilter<T>(columnName, columnSource, minValue, maxValue, useInclusive);
            Filters.Add(filter);
            }

        private void _AddMatchFilter<T>(string columnName, T value) where T : IComparable
            {
            ColumnSource columnSource = _GetFilterColumnSource(columnName);

            _CheckColumnTypeForQuery<T>(columnSource, columnName);

            // Match filters are always created inclusive. There is no exclusive exact match.
            var filter = new MatchFilter<T>(columnName, columnSource, value, true);
            Filters.Add(filter);
            }

        /// <summary>
        /// Adds a rule that will filter out any rows where the specified column is less than the specified value.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="value">The minimum value.</param>
        /// <param name="useInclusive">Include matches for value when true.</param>
        public void AddMinFilter(string columnName, int value, bool useInclusive)
            {
            // Int values are widened to long so the filter is checked and stored as a long filter,
            // the same as the long overload. Keeping int here would fail the exact type check
            // whenever the column's query type is long.
            long longValue = value;
            _AddMinFilter<long>(columnName, longValue, useInclusive);
            }

        /// <summary>
        /// Adds a rule that will filter out any rows where the specified column is less than the specified value.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="value">The minimum value.</param>
        /// <param name="useInclusive">Include matches for value when true.</param>
        public void AddMinFilter(string columnName, long value, bool useInclusive)
            {
            _AddMinFilter<long>(columnName, value, useInclusive);
            }

        /// <summary>
        /// Adds a rule that will filter out any rows where the specified column is less than the specified value.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="value">The minimum value.</param>
        /// <param name="useInclusive">Include matches for value when true.</param>
        public void AddMinFilter(string columnName, double value, bool useInclusive)
            {
            _AddMinFilter<double>(columnName, value, useInclusive);
            }

        /// <summary>
        /// Adds a rule that will filter out any rows where the specified column is less than the specified value.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="value">The minimum value.</param>
        /// <param name="useInclusive">Include matches for value when true.</param>
        public void AddMinFilter(string columnName, DateTime value, bool useInclusive)
            {
            _AddMinFilter<DateTime>(columnName, value, useInclusive);
            }

        /// <summary>
        /// Adds a rule that will filter out any rows where the specified column is greater than the specified value.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="value">The maximum value.</param>
        /// <param name="useInclusive">Include matches for value when true.</param>
        public void AddMaxFilter(string columnName, int value, bool useInclusive)
            {
            // Widened to long for the same exact type check as the int minimum filter.
            long longValue = value;
            _AddMaxFilter<long>(columnName, longValue, useInclusive);
            }

        /// <summary>
        /// Adds a rule that will filter out any rows where the specified column is greater than the specified value.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="value">The maximum value.</param>
        /// <param name="useInclusive">Include matches for value when true.</param>
        public void AddMaxFilter(string columnName, long value, bool useInclusive)
            {
            _AddMaxFilter<long>(columnName, value, useInclusive);
            }

        /// <summary>
        /// Adds a rule that will filter out any rows where the specified column is greater than the specified value.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="value">The maximum value.</param>
        /// <param name="useInclusive">Include matches for value when true.</param>
        public void AddMaxFilter(string columnName, double value, bool useInclusive)
            {
            _AddMaxFilter<double>(columnName, value, useInclusive);
            }

        /// <summary>
        /// Adds a rule that will filter out any rows where the specified column is greater than the specified value.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="value">The maximum value.</param>
        /// <param name="useInclusive">Include matches for value when true.</param>
        public void AddMaxFilter(string columnName, DateTime value, bool useInclusive)
            {
            _AddMaxFilter<DateTime>(columnName, value, useInclusive);
            }

        /// <summary>
        /// Adds a rule that will filter out any rows where the specified column is outside a specified range of values.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="minValue">The low end of the range of values.</param>
        /// <param name="maxValue">The high end of the range of values.</param>
        /// <param name="useInclusive">Include matches for min and max when true.</param>
        public void AddRangeFilter(string columnName, int minValue, int maxValue, bool useInclusive)
            {
            // Both ends are widened to long so the range is checked and stored like the long
            // overload.
            long longMinValue = minValue;
            long longMaxValue = maxValue;
            _AddRangeFilter<long>(columnName, longMinValue, longMaxValue, useInclusive);
            }

        /// <summary>
        /// Adds a rule that will filter out any rows where the specified column is outside a specified range of values.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="minValue">The low end of the range of values.</param>
        /// <param name="maxValue">The high end of the range of values.</param>
        /// <param name="useInclusive">Include matches for min and max when true.</param>
        public void AddRangeFilter(string columnName, long minValue, long maxValue, bool useInclusive)
            {
            _AddRangeFilter<long>(columnName, minValue, maxValue, useInclusive);
            }

        /// <summary>
        /// Adds a rule that will filter out any rows where the specified column is outside a specified range of values.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="minValue">The low end of the range of values.</param>
        /// <param name="maxValue">The high end of the range of values.</param>
        /// <param name="useInclusive">Include matches for min and max when true.</param>
        public void AddRangeFilter(string columnName, double minValue, double maxValue, bool useInclusive)
            {
            _AddRangeFilter<double>(columnName, minValue, maxValue, useInclusive);
            }

        /// <summary>
        /// Adds a rule that will filter out any rows where the specified column is outside a specified range of values.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="minValue">The low end of the range of values.</param>
        /// <param name="maxValue">The high end of the range of values.</param>
        /// <param name="useInclusive">Include matches for min and max when true.</param>
        public void AddRangeFilter(string columnName, DateTime minValue, DateTime maxValue, bool useInclusive)
            {
            _AddRangeFilter<DateTime>(columnName, minValue, maxValue, useInclusive);
            }

        /// <summary>
        /// Adds a rule that will only include rows where the specified column matches the specified value.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="value">The value</param>
        public void AddMatchFilter(string columnName, int value)
            {
            // Widened to long for the same exact type check as the other int overloads.
            long longValue = value;
            _AddMatchFilter<long>(columnName, longValue);
            }

        /// <summary>
        /// Adds a rule that will only include rows where the specified column matches the specified value.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="value">The value</param>
        public void AddMatchFilter(string columnName, long value)
            {
            _AddMatchFilter<long>(columnName, value);
            }

        /// <summary>
        /// Adds a rule that will only include rows where the specified column matches the specified value.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="value">The value</param>
        public void AddMatchFilter(string columnName, double value)
            {
            _AddMatchFilter<double>(columnName, value);
            }

        /// <summary>
        /// Adds a rule that will only include rows where the specified column matches the specified value.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="value">The value</param>
        public void AddMatchFilter(string columnName, DateTime value)
            {
            _AddMatchFilter<DateTime>(columnName, value);
            }

        /// <summary>
        /// Adds a rule that will only include rows where the specified column matches the specified value.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="value">The value</param>
        public void AddMatchFilter(string columnName, string value)
            {
            _AddMatchFilter<string>(columnName, value);
            }

        /// <summary>
        /// Adds a rule that will only include rows where the specified column matches the specified value.
        /// The specified column must implement IComparable.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <param name="value">The value</param>
        public void AddMatchFilter(string columnName, bool value)
            {
            _AddMatchFilter<bool>(columnName, value);
            }

        /// <summary>Adds a rule that will add a query that specifies non null data for the specified measurement.</summary>
        /// <param name="columnName">Measurement column name.</param>
        /// <param name="nonNullData">Whether the data should be nonNullData.</param>
        public void AddNullDataFilter(string columnName, bool nonNullData)
            {
            ColumnSource columnSource;
            try
                {
                columnSource = GetColumnSource(columnName);
                }
            catch(ArgumentException e)
                {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.UserInput);
                string errMsg = string.Format(CultureInfo.CurrentCulture, 
                    "A query filter cannot be added for measurement {0} because the measurement does not exist in measurement set {1}", columnName, MeasurementSetId);
                throw new MeasurementFailureException(errMsg);
                }

            NullDataFilter filter = new NullDataFilter(columnName, columnSource, nonNullData);
            Filters.Add(filter);
            }

        /// <summary>Runs the query on the MeasurementSet.</summary>
        /// <returns>The results of the query as a DataTable.</returns>
        public DataTable RunQuery()
            {
            try
                {
                return MeasurementManager.RunQuery(this);
                }
            catch(NoColumnsEnabledException e)
                {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Warning);
                return new DataTable { Locale = CultureInfo.InvariantCulture };
                }
            }
        }
    }

namespace BelleRo.Utilities.Transforms
{
    using System;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// Base class for filters that can be attached to Query transforms
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.CLSCompliant(true)]
    public class QueryFilter : ParameterSuite
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryFilter" /> class.
        /// </summary>
        public QueryFilter()
            : base(Guid.NewGuid().ToString())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryFilter" /> class for an derived class that defines its own Id.
        /// </summary>
        /// <param name="id">Overridden id for derived class.</param>
        protected QueryFilter(string id)
            : base(id)
        {
        }
    }

    /// <summary>
    /// Abstract simple filter object for query result columns.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.CLSCompliant(true)]
    public class SimpleFilter : QueryFilter
    {
        /// <summary>
        /// Gets the type of the filter.
        /// </summary>
        public ConfigureFilterType FilterType { get; private set; }

        /// <summary>
        /// Gets the name of the column.
        /// </summary>
        public ValueParameter<string> ColumnName { get; private set; }

        /// <summary>
        /// Gets the source of the column.
        /// </summary>
        public ColumnSource ColumnSource { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleFilter" /> class.
        /// </summary>
        /// <param name="filterType">The filter type.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="source">The source of the column data.</param>
        protected SimpleFilter(ConfigureFilterType filterType, string columnName, ColumnSource source)
            : base(Guid.NewGuid().ToString())
        {
            this.FilterType = filterType;
            this.ColumnSource = source;
            // The column name is created with persistent, modifiable and shared facets, and no
            // limit, so any string is accepted.
            this.ColumnName = ValueParameter<string>.Create(this, "ColumnName", UserStrings.MeasurementQueryFilterColumnNameName, UserStrings.MeasurementQueryFilterColumnNameDescription, Facets.Persistent | Facets.Modifiable | Facets.Visible | Facets.Available, columnName, null, null);
        }
    }

    /// <summary>
    /// Query transform filter to require that column data in a row must be non-empty (i.e. non-null).
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.CLSCompliant(true)]
    public class NullDataFilter : SimpleFilter
    {
        /// <summary>
        /// Gets the a flag that determines whether to keep rows with, or without, non-null data in the selected column.
        /// </summary>
        /// <value>
        /// The non null data flag.
        /// </value>
        public ValueParameter<bool> NonNullData { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NullDataFilter" /> class.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="source">The source of the column data.</param>
        /// <param name="nonNullData">if set to <c>true</c> keep rows with non-null data, otherwise, reject those rows..</param>
        public NullDataFilter(string columnName, ColumnSource source, bool nonNullData)
            : base(ConfigureFilterType.NullDataFilter, columnName, source)
        {
            // The parameter starts at true and then receives the caller's flag, so the created
            // default is not what the filter keeps.
            this.NonNullData = ValueParameter<bool>.Create(this, "NonNullData", UserStrings.MeasurementQueryFilterNonNullDataName, UserStrings.MeasurementQueryFilterNonNullDataDescription, (true));
            this.NonNullData.SetIsPersistent(true);
            // When true, rows with non-null data in the column are kept. When false, those rows
            // are rejected.
            this.NonNullData.Value = nonNullData;
        }
    }

    /// <summary>
    /// Template query transform filter to require that the data in a column in a row must be in a certain universal range - large enough, or small enough.
    /// </summary>
    /// <typeparam name="T">Type that must be comparable to itself, but also implement the System.IComparable interface (hence the double negative).</typeparam>
    [System.CLSCompliant(true)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MinFilter<T> : SimpleFilter where T : IComparable
    {
        /// <summary>
        /// Gets the minimum value to accept.
        /// </summary>
        /// <value>
        /// The minimum value to accept.
        /// </value>
        public ValueParameter<T> MinValue { get; private set; }

        /// <summary>
        /// Gets a flag that determines whether to accept values that are exactly equal to the minimum value.
        /// </summary>
        /// <value>
        /// The use inclusive range flag.
        /// </value>
        public ValueParameter<bool> UseInclusiveRange { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MinFilter{T}" /> class.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="source">The source of the column data.</param>
        /// <param name="useInclusiveRange">if set to <c>true</c> accept values equal to the minimum.</param>
        public MinFilter(string columnName, ColumnSource source, T minValue, bool useInclusiveRange)
            : base(ConfigureFilterType.MinFilter, columnName, source)
        {
            // The parameter is created with default(T) and then set from the argument, so its
            // declared default differs from the value held.
            this.MinValue = ValueParameter<T>.Create(this, "MinValue", UserStrings.MeasurementQueryFilterMinValueName, UserStrings.MeasurementQueryFilterMinValueDescription, default(T));
            this.MinValue.SetIsPersistent(true);
            this.UseInclusiveRange = ValueParameter<bool>.Create(this, "UseInclusiveRange", UserStrings.MeasurementQueryFilterUseInclusiveRangeName, UserStrings.MeasurementQueryFilterUseInclusiveRangeDescription, (false));
            this.UseInclusiveRange.SetIsPersistent(true);
            // Values are assigned only after SetIsPersistent, so the caller's settings are the
            // persisted ones.
            this.MinValue.Value = minValue;
            this.UseInclusiveRange.Value = useInclusiveRange;
        }
    }

    /// <summary>
    /// Template query transform filter to require that the data in a column in a row must be in a certain universal range - large enough, or small enough.
    /// </summary>
    /// <typeparam name="T">Type that must be comparable to itself, but also implement the System.IComparable interface (hence the double negative).</typeparam>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.CLSCompliant(true)]
    public class MaxFilter<T> : SimpleFilter where T : IComparable
    {
        /// <summary>
        /// Gets the maximum value to accept.
        /// </summary>
        /// <value>
        /// The maximum value to accept.
        /// </value>
        public ValueParameter<T> MaxValue { get; private set; }

        /// <summary>
        /// Gets a flag that determines whether to accept values that are exactly equal to the maximum value.
        /// </summary>
        /// <value>
        /// The use inclusive range flag.
        /// </value>
        public ValueParameter<bool> UseInclusiveRange { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxFilter{T}" /> class.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="source">The source of the column data.</param>
        /// <param name="maxValue">The maximum value.</param>
        /// <param name="useInclusiveRange">if set to <c>true</c> accept values equal to the maximum.</param>
        public MaxFilter(string columnName, ColumnSource source, T maxValue, bool useInclusiveRange)
            : base(ConfigureFilterType.MaxFilter, columnName, source)
        {
            // Created with default(T) as the parameter default, then overwritten with the caller's
            // maximum below.
            this.MaxValue = ValueParameter<T>.Create(this, "MaxValue", UserStrings.MeasurementQueryFilterMaxValueName, UserStrings.MeasurementQueryFilterMaxValueDescription, default(T));
            this.MaxValue.SetIsPersistent(true);
            this.UseInclusiveRange = ValueParameter<bool>.Create(this, "UseInclusiveRange", UserStrings.MeasurementQueryFilterUseInclusiveRangeName, UserStrings.MeasurementQueryFilterUseInclusiveRangeDescription, (false));
            this.UseInclusiveRange.SetIsPersistent(true);
            this.MaxValue.Value = maxValue;
            this.UseInclusiveRange.Value = useInclusiveRange;
        }
    }

    /// <summary>
    /// Template query transform filter to require that the data in a column in a row must be in a certain range - not too small, and not too large
    /// </summary>
    /// <typeparam name="T">Type that must be comparable to itself, but also implement the System.IComparable interface (hence the double negative).</typeparam>
    [System.CLSCompliant(true)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class RangeFilter<T> : SimpleFilter where T : IComparable
    {
        /// <summary>
        /// Gets the minimum value to accept.
        /// </summary>
        /// <value>
        /// The minimum value to accept.
        /// </value>
        public ValueParameter<T> MinValue { get; private set; }

        /// <summary>
        /// Gets the maximum value to accept.
        /// </summary>
        /// <value>
        /// The maximum value to accept.
        /// </value>
        public ValueParameter<T> MaxValue { get; private set; }

        /// <summary>
        /// Gets a flag that determines whether to accept values that are exactly equal to the minimum and maximum values.
        /// </summary>
        /// <value>
        /// The use inclusive range flag.
        /// </value>
        public ValueParameter<bool> UseInclusiveRange { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeFilter{T}" /> class.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="source">The source of the column data.</param>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        /// <param name="useInclusiveRange">if set to <c>true</c> accept values equal to the minimum or maximum.</param>
        public RangeFilter(string columnName, ColumnSource source, T minValue, T maxValue, bool useInclusiveRange)
            : base(ConfigureFilterType.RangeFilter, columnName, source)
        {
            // Nothing here checks that the minimum is at most the maximum, so an inverted range is
            // stored as given.
            this.MinValue = ValueParameter<T>.Create(this, "MinValue", UserStrings.MeasurementQueryFilterMinValueName, UserStrings.MeasurementQueryFilterMinValueDescription, default(T));
            this.MinValue.SetIsPersistent(true);
            this.MaxValue = ValueParameter<T>.Create(this, "MaxValue", UserStrings.MeasurementQueryFilterMaxValueName, UserStrings.MeasurementQueryFilterMaxValueDescription, default(T));
            this.MaxValue.SetIsPersistent(true);
            this.UseInclusiveRange = ValueParameter<bool>.Create(this, "UseInclusiveRange", UserStrings.MeasurementQueryFilterUseInclusiveRangeName, UserStrings.MeasurementQueryFilterUseInclusiveRangeDescription, (false));
            this.UseInclusiveRange.SetIsPersistent(true);
            this.MinValue.Value = minValue;
            this.MaxValue.Value = maxValue;
            // One inclusive flag governs both ends of the range together.
            this.UseInclusiveRange.Value = useInclusiveRange;
        }
    }

    /// <summary>
    /// Template query transform filter to require that the data in a column in a row must be near a certain exact value.
    /// </summary>
    /// <typeparam name="T">Type that must be comparable to itself, but also implement the System.IComparable interface (hence the double negative).</typeparam>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.CLSCompliant(true)]
    public class MatchFilter<T> : SimpleFilter where T : IComparable
    {
        /// <summary>
        /// Gets the value to match.
        /// </summary>
        /// <value>
        /// The value to match.
        /// </value>
        public ValueParameter<T> MatchValue { get; private set; }

        /// <summary>
        /// Gets a flag that determines whether to accept values that are exactly equal to the minimum and maximum values.
        /// </summary>
        /// <value>
        /// The use inclusive range flag.
        /// </value>
        public ValueParameter<bool> UseInclusiveRange { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MatchFilter{T}" /> class.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="source">The source of the column data.</param>
        /// <param name="matchValue">The match value.</param>
        /// <param name="useInclusiveRange">if set to <c>true</c> the what is accepted depends of the ID used.</param>
        public MatchFilter(string columnName, ColumnSource source, T matchValue, bool useInclusiveRange)
            : base(ConfigureFilterType.MatchFilter, columnName, source)
        {
            // The value to match is created with default(T) and then replaced by the caller's
            // value.
            this.MatchValue = ValueParameter<T>.Create(this, "MatchValue", UserStrings.MeasurementQueryFilterMatchValueName, UserStrings.MeasurementQueryFilterMaxValueDescription, default(T));
            this.MatchValue.SetIsPersistent(true);
            this.UseInclusiveRange = ValueParameter<bool>.Create(this, "UseInclusiveRange", UserStrings.MeasurementQueryFilterUseInclusiveRangeName, UserStrings.MeasurementQueryFilterUseInclusiveRangeDescription, (false));
            this.UseInclusiveRange.SetIsPersistent(true);
            this.MatchValue.Value = matchValue;
            // How this flag affects matching is decided by the code that applies the filter, not
            // here.
            this.UseInclusiveRange.Value = useInclusiveRange;
        }
    }
}

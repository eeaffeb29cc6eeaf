/*
 * Links one UI filter row to the SimpleFilter objects that the Filter Mask transform takes.
 * Choosing a column through ColumnInfo builds a FilterData<T> parameter suite typed on that
 * column's type, which holds the values for every filter kind at once. SetFilterSpecification
 * copies a stored SimpleFilter's kind and values into that suite. CreateSimpleFilter goes the
 * other way, building a new SimpleFilter of the kind that FilterType selects. Changes to the
 * column, and to any value inside the suite, are raised as PropertyChanged, which is how listeners
 * learn they must rebuild.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Holds logic related to setting up and creating filters for the Filter Mask transform.
    /// It manages simple filters used by the FilterMask transform.  It is based upon the SimpleFilter class, and the types defined within it.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [CLSCompliant(true)]
    public class FilterSpecification : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// This is null until a non-null column is assigned, and Filter is null exactly when this
        /// is null.
        /// </summary>
        private ColumnConfigurationInfo _columnInfo;

        /// <summary>
        /// Implements the <see cref="System.ComponentModel.INotifyPropertyChanged"/> interface.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Associates a simple filter (used by the transform) with a FilterSpecification (usually used by the UI.)
        /// </summary>
        /// <typeparam name="T">The type associated with the filter.</typeparam>
        /// <param name="simpleFilter">A simple filter (used by the transform.)</param>
        /// <param name="specification">A filter which specifies a set of criteria that a value must match</param>
        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "Did not want to re-factor existing code and did not evaluate modifying to follow rule")]
        public static void SetFilterSpecification<T>(IEnumerable<IParameterBase> simpleFilter, FilterSpecification specification) where T : IComparable
        {
            // Returns unchanged when Filter is not a FilterData of the same T, for example when
            // the column is Int32 but T is double, or when Filter is null.
            var filterData = specification.Filter as FilterData<T>;
            if (filterData == null)
            {
                return;
            }

            // The casts are checked in the order min, max, match, range, null-data, and the first
            // one that succeeds decides. If none succeeds, the suite is left unchanged.
            var minFilter = simpleFilter as MinFilter<T>;
            var maxFilter = simpleFilter as MaxFilter<T>;
            var matchFilter = simpleFilter as MatchFilter<T>;
            var rangeFilter = simpleFilter as RangeFilter<T>;
            var nullDataFilter = simpleFilter as NullDataFilter;

            if (minFilter != null)
            {
                filterData.FilterType.SetValue((int)ConfigureFilterType.MinFilter);
                filterData.MinValue.SetValue(minFilter.MinValue.GetValue());
                filterData.UseInclusiveRange.SetValue(minFilter.UseInclusiveRange.GetValue());
            }
            else if (maxFilter != null)
            {
                filterData.FilterType.SetValue((int)ConfigureFilterType.MaxFilter);
                filterData.MaxValue.SetValue(maxFilter.MaxValue.GetValue());
                filterData.UseInclusiveRange.SetValue(maxFilter.UseInclusiveRange.GetValue());
            }
            else if (matchFilter != null)
            {
                // Match filters also carry UseInclusiveRange, which is copied like the other
                // kinds.
                filterData.FilterType.SetValue((int)ConfigureFilterType.MatchFilter);
                filterData.MatchValue.SetValue(matchFilter.MatchValue.GetValue());
                filterData.UseInclusiveRange.SetValue(matchFilter.UseInclusiveRange.GetValue());
            }
            else if (rangeFilter != null)
            {
                // A range fills both bounds, and MatchValue keeps whatever it held before.
                filterData.FilterType.SetValue((int)ConfigureFilterType.RangeFilter);
                filterData.MaxValue.SetValue(rangeFilter.MaxValue.GetValue());
                filterData.MinValue.SetValue(rangeFilter.MinValue.GetValue());
                filterData.UseInclusiveRange.SetValue(rangeFilter.UseInclusiveRange.GetValue());
            }
            else if (nullDataFilter != null)
            {
                // Null-data filters set only NonNullData, and the value fields and
                // UseInclusiveRange keep their earlier values.
                filterData.FilterType.SetValue((int)ConfigureFilterType.NullDataFilter);
                filterData.NonNullData.SetValue(nullDataFilter.NonNullData.GetValue());
            }
        }

        /// <summary>
        /// A null column leaves both ColumnInfo and Filter null, because the setter sees no change.
        /// No listener can be attached yet, so any notifications raised here reach nobody.
        /// </summary>
        public FilterSpecification(ColumnConfigurationInfo columnInfo)
        {
            ColumnInfo = columnInfo;
        }

        public ColumnConfigurationInfo ColumnInfo
        {
            get
            {
                return _columnInfo;
            }
            set
            {
                // The first two tests catch a change between null and non-null. When both are
                // null nothing changes, and setting null over a non-null value clears the filter.
                // A new FilterData is built only when
                // the name, source or column type differs, so re-assigning an equal column keeps
                // the user's values.
                if ((((value == null) && (_columnInfo != null))) || 
                    ((value != null) && (_columnInfo == null)) || 
                    ((value != null) && (_columnInfo != null) && ((value.Name != _columnInfo.Name) || 
                    (value.Source != _columnInfo.Source) || 
                    (value.ColumnType != _columnInfo.ColumnType))))
                {
                    // Unhooks from the old suite first, so edits to a discarded FilterData no
                    // longer raise events here.
                    var parmSuite = Filter as ParameterSuite;
                    if (parmSuite != null)
                    {
                        parmSuite.ValuePropertyChanged -= _FilterValuePropertyChanged;
                    }

                    _columnInfo = value;
                    // For example, switching from a Double column to an Int32 column replaces
                    // FilterData<double> with a fresh FilterData<int>, so the earlier values and
                    // the chosen filter type reset to their defaults.
                    Filter = (_columnInfo == null) ? null : _CreateFilterData(_columnInfo);

                    // Both names are raised because Filter has a private setter and changes only
                    // here.
                    _RaiseNotifyPropertyChanged("ColumnInfo");
                    _RaiseNotifyPropertyChanged("Filter");

                    // The new suite is hooked after the notifications, and from then on its value
                    // changes surface as FilterParameterValue.
                    var parmSuite2 = Filter as ParameterSuite;
                    if (parmSuite2 != null)
                    {
                        parmSuite2.ValuePropertyChanged += _FilterValuePropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// This is not the best implementation, but gets the job done.
        /// Only through ColumnInfo setter can the Filter be created, and if the column type doesn't change
        /// it has no reason to be recreated.  The work around is to listen to sub parameter's change
        /// events and update the Filter's own value.
        /// </summary>
        private void _FilterValuePropertyChanged(object sender, ValuePropertyChangedEventArgs e)
        {
            // FilterParameterValue is not a property of this class. Listeners that react to any
            // name still respond to it.
            _RaiseNotifyPropertyChanged("FilterParameterValue");
        }

        /// <summary>
        /// Typed as object because T depends on ColumnInfo.ColumnType. It holds a FilterData for
        /// that type, or null when there is no column.
        /// </summary>
        public object Filter
        {
            get; 
            private set;
        }

        private void _RaiseNotifyPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Holds one suite per column, named "Filter", with the fields of every filter kind.
        /// FilterType picks which fields _CreateSimpleFilter reads, and the rest are carried along
        /// unused.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        internal class FilterData<T> : BelleRo.Utilities.Parameters.ParameterSuite where T : IComparable
        {
            public FilterData() : base("Filter")
            {
                // The default kind is MinFilter. UseInclusiveRange starts false and NonNullData
                // starts true.
                FilterType = FixedEnumParameter<ConfigureFilterType>.Create(
                    this,
                    "QueryFilterType",
                    BelleRo.Utilities.Transforms.UserStrings.MeasurementQueryFilterTypeName,
                    BelleRo.Utilities.Transforms.UserStrings.MeasurementQueryFilterTypeDescription,
                    (int)ConfigureFilterType.MinFilter);
                FilterType.Value = ConfigureFilterType.MinFilter;

                // The value fields start at default(T): 0 for the numeric types, false for bool
                // and null for string.
                MinValue = ValueParameter<T>.Create(
                    this,
                    "MinValue",
                    BelleRo.Utilities.Transforms.UserStrings.MeasurementQueryFilterMinValueName,
                    BelleRo.Utilities.Transforms.UserStrings.MeasurementQueryFilterMinValueDescription,
                    default(T));

                MaxValue = ValueParameter<T>.Create(
                    this,
                    "MaxValue",
                    BelleRo.Utilities.Transforms.UserStrings.MeasurementQueryFilterMaxValueName,
                    BelleRo.Utilities.Transforms.UserStrings.MeasurementQueryFilterMaxValueDescription,
                    default(T));

                MatchValue = ValueParameter<T>.Create(
                    this,
                    "MatchValue",
                    BelleRo.Utilities.Transforms.UserStrings.MeasurementQueryFilterMatchValueName,
                    BelleRo.Utilities.Transforms.UserStrings.MeasurementQueryFilterMatchValueDescription,
                    default(T));

                UseInclusiveRange = ValueParameter<bool>.Create(
                    this,
                    "UseInclusiveRange",
                    BelleRo.Utilities.Transforms.UserStrings.MeasurementQueryFilterUseInclusiveRangeName,
                    BelleRo.Utilities.Transforms.UserStrings.MeasurementQueryFilterUseInclusiveRangeDescription,
                    false);

                NonNullData = ValueParameter<bool>.Create(
                    this,
                    "NonNullData",
                    BelleRo.Utilities.Transforms.UserStrings.MeasurementQueryFilterNonNullDataName,
                    BelleRo.Utilities.Transforms.UserStrings.MeasurementQueryFilterNonNullDataDescription,
                    true);
            }

            public FixedEnumParameter<ConfigureFilterType> FilterType
            {
                get; 
                private set;
            }

            public ValueParameter<T> MinValue
            {
                get; 
                private set;
            }

            public ValueParameter<T> MaxValue
            {
                get;
                private set;
            }

            public ValueParameter<T> MatchValue
            {
                get;
                private set;
            }

            public ValueParameter<bool> UseInclusiveRange
            {
                get; 
                private set;
            }

            public ValueParameter<bool> NonNullData
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// Builds the suite by reflection because T is known only at run time, so a ColumnType of
        /// Int64 yields FilterData&lt;long&gt;. MakeGenericType throws ArgumentException when the
        /// type does not implement IComparable, and Activator needs the public parameterless
        /// constructor.
        /// </summary>
        private static object _CreateFilterData(ColumnConfigurationInfo columnInfo)
        {
            var genericType = typeof(FilterData<>).MakeGenericType(columnInfo.ColumnType);
            var instance = Activator.CreateInstance(genericType);
            return instance;
        }

        /// <summary>
        /// Needs Filter to be a FilterData of the same T. CreateSimpleFilter picks T from
        /// ColumnInfo.ColumnType, the same type _CreateFilterData used, so for the supported types
        /// the two agree.
        /// </summary>
        private SimpleFilter _CreateSimpleFilter<T>() where T : IComparable
        {
            var filterData = Filter as FilterData<T>;
            if (filterData == null)
            {
                // Reached when Filter is null or typed on a different T.
                throw new ArgumentException("Invalid filter data.");
            }

            SimpleFilter simpleFilter;

            // Each kind reads only its own fields plus the column's name and source. For example,
            // a range kind with MinValue 10, MaxValue 50 and inclusive true becomes a RangeFilter
            // over 10 to 50 with inclusive true, and MatchValue is ignored.
            switch (filterData.FilterType.GetValueAsEnum())
            {
                case ConfigureFilterType.MatchFilter:
                    simpleFilter = new MatchFilter<T>(
                        ColumnInfo.Name,
                        ColumnInfo.Source,
                        filterData.MatchValue.GetValue(),
                        filterData.UseInclusiveRange.GetValue());
                    break;
                case ConfigureFilterType.MinFilter:
                    simpleFilter = new MinFilter<T>(
                        ColumnInfo.Name,
                        ColumnInfo.Source,
                        filterData.MinValue.GetValue(),
                        filterData.UseInclusiveRange.GetValue());
                    break;
                case ConfigureFilterType.MaxFilter:
                    simpleFilter = new MaxFilter<T>(
                        ColumnInfo.Name,
                        ColumnInfo.Source,
                        filterData.MaxValue.GetValue(),
                        filterData.UseInclusiveRange.GetValue());
                    break;
                case ConfigureFilterType.RangeFilter:
                    simpleFilter = new RangeFilter<T>(
                        ColumnInfo.Name,
                        ColumnInfo.Source,
                        filterData.MinValue.GetValue(),
                        filterData.MaxValue.GetValue(),
                        filterData.UseInclusiveRange.GetValue());
                    break;
                // NullDataFilter is not generic, so it ignores T and all the value fields.
                case ConfigureFilterType.NullDataFilter:
                    simpleFilter = new NullDataFilter(
                        ColumnInfo.Name,
                        ColumnInfo.Source,
                        filterData.NonNullData.GetValue());
                    break;
                // Reached for any enum value outside the five handled kinds.
                default:
                    throw new InvalidOperationException("Unknown simple filter type");
            }

            return simpleFilter;
        }

        /// <summary>
        /// The step card calls this for each row on every rebuild, so a single unsupported row
        /// makes the whole rebuild fail.
        /// </summary>
        public SimpleFilter CreateSimpleFilter()
        {
            SimpleFilter filter;

            // Dispatch is on the type's full name, so only Int32, Int64, Double, String and
            // Boolean columns are supported. For example, typeof(double) gives "System.Double" and
            // selects _CreateSimpleFilter<double>. Any other column type throws
            // InvalidOperationException before the FilterData is read.
            switch (ColumnInfo.ColumnType.ToString())
            {
                case "System.Int32":
                    filter = _CreateSimpleFilter<Int32>();
                    break;
                case "System.Int64":
                    filter = _CreateSimpleFilter<Int64>();
                    break;
                case "System.Double":
                    filter = _CreateSimpleFilter<double>();
                    break;
                case "System.String":
                    filter = _CreateSimpleFilter<string>();
                    break;
                case "System.Boolean":
                    filter = _CreateSimpleFilter<bool>();
                    break;
                default:
                    throw new InvalidOperationException("Unknown filter data type");
            }

            return filter;
        }
    }
}

namespace BelleRo.ImageAnalysis.Transforms
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Transforms;

    /// <summary>
    /// Defines input parameters for some filter mask class
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class FilterMaskInputParameters : InputParametersBase
    {
        /// <summary>
        /// Gets or sets the column names that can be filtered
        /// </summary>
        public IList<string> ColumnNames { get; private set; }

        /// <summary>
        /// Gets or sets the column information associated with the filterable columns
        /// </summary>
        public IList<ColumnConfigurationInfo> ColumnInfo { get; private set; }

        private void _CreateColumnInfo()
        {
            ColumnInfo = new List<ColumnConfigurationInfo>();

            // Column names are copied from the morphometry column list in the same order. Filters
            // look up columns by this position, so it must match the order of the measurement
            // rows.
            ColumnNames = MorphometryCalculations.ColumnNames.ToList();

            foreach (var name in ColumnNames)
            {
                var filterColumnInfo = new ColumnConfigurationInfo
                            {
                                ColumnType = typeof(double), Name = name, Source = ColumnSource.Measurement
                            };

                this.ColumnInfo.Add(filterColumnInfo);
            }
        }

        /// <summary>
        /// Creates a sample filter (which gets adjusted by the UI - one of those things you don't need to do and shouldn't...)
        /// </summary>
        private void _AddFilter()
        {
            // This sample filter uses the second column, so the column list must contain at least
            // two entries.
            var sample = new RangeFilter<double>(ColumnInfo[1].Name, ColumnInfo[1].Source, 100.0, 200.0, true);

            // Add some filters 
            this.Filters.Add(sample);
        }

        /// <summary>
        /// FilterMaskTransform reads the filters from here; only SimpleFilter entries take part in
        /// filtering.
        /// </summary>
        public FilterSuite Filters { get; private set; }

        /// <summary>
        /// The order matters: the column info must exist before the sample filter is built from it.
        /// </summary>
        public FilterMaskInputParameters()
        {
            this._CreateColumnInfo();

            this.Filters = new FilterSuite();
            this.AddParameter(Filters);

            this._AddFilter();
        }
    }
}

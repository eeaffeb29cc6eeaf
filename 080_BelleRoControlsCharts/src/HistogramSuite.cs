namespace BelleRo.Controls.Charts
{
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// A suite of parameters that are specific to histograms.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class HistogramSuite : ParameterSuite
    {
        /// <summary>
        /// Identifier for this suite.
        /// </summary>
        private const string _SuiteID = "Histogram";

        /// <summary>
        /// Identifier for number of bins parameter.
        /// </summary>
        private const string _NumberOfBinsID = "NumberOfBins";

        /// <summary>
        /// Initializes a new instance of the HistogramSuite class.
        /// </summary>
        public HistogramSuite()
            : base(_SuiteID, UserStrings.ChartHistogramChartSettingsDisplayName)
        {
            this._Initialize();
        }
      
        /// <summary>
        /// Gets the number of bins to use.
        /// </summary>
        /// <value>The number of bins.</value>
        [Scriptable]
        public ValueParameter<int> NumberOfBins
        { get; private set; }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void _Initialize()
        {
            // This overload passes no facets argument, unlike the other parameters here. The
            // default is 10 bins and no limiter is given, so zero or negative values are not
            // rejected by this code.
            this.NumberOfBins = ValueParameter<int>.Create(
                this,
                _NumberOfBinsID,
                UserStrings.ChartHistogramChartSettingsNumberOfBinsDisplayName,
                UserStrings.ChartHistogramChartSettingsNumberOfBinsDescription,
                10);

            // The bin count is persisted explicitly so that it survives save and reload.
            this.NumberOfBins.SetIsPersistent(true);
        }
    }
}

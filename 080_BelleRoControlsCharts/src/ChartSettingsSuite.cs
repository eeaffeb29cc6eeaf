namespace BelleRo.Controls.Charts
{
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// A suite for common chart settings. If a diagram doesn't allow something, it won't be changeable by the user.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ChartSettingsSuite : ParameterSuite
    {
        /// <summary>
        /// ID of this suite.
        /// </summary>
        private const string _SuiteId = "ChartSettings";

        /// <summary>
        /// ID of x-axis suite.
        /// </summary>
        private const string _XAxisId = "XAxis";

        /// <summary>
        /// ID of y-axis suite.
        /// </summary>
        private const string _YAxisId = "YAxis";

        /// <summary>
        /// Initializes a new instance of this object.
        /// </summary>
        public ChartSettingsSuite()
            : this(_SuiteId)
        {
        }

        /// <summary>
        /// Initializes a new instance of this object.
        /// </summary>
        /// <param name="id">ID for this suite.</param>
        public ChartSettingsSuite(string id)
            : base(id)
        {
            this._Initialize();
        }

        /// <summary>
        /// Gets a utility suite for display parameters.
        /// </summary>
        [Scriptable]
        public DataDisplaySuite DataDisplay { get; private set; }

        /// <summary>
        /// Gets a utility suite for the display parameters of the X-Axis.
        /// </summary>
        [Scriptable]
        public AxisSuite XAxis { get; private set; }

        /// <summary>
        /// Gets a utility suite for the display parameters of the Y-Axis.
        /// </summary>
        [Scriptable]
        public AxisSuite YAxis { get; private set; }

        /// <summary>
        /// Gets a utility suite for scatter plot specific parameters.
        /// </summary>
        [Scriptable]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ScatterPlot")]
        public ScatterPlotSuite ScatterPlot { get; private set; }

        /// <summary>
        /// Gets a utility suite for line graph specific parameters.
        /// </summary>
        [Scriptable]
        public LineGraphSuite LineGraph { get; private set; }

        /// <summary>
        /// Gets a utility suite for histogram specific parameters.
        /// </summary>
        [Scriptable]
        public HistogramSuite Histogram { get; private set; }

        /// <summary>
        /// Updates the dependencies within the suite after loading settings
        /// from xml.
        /// </summary>
        public void UpdateDependencies()
        {
           // Auto-scale gates whether Minimum and Maximum are modifiable, but loading values from
           // XML need not raise the change handlers, so each axis range re-derives that state
           // here.
           this.XAxis.AxisLine.Range.UpdateDependencies();
           // The Y axis range is a separate RangeSuite instance and needs its own refresh;
           // refreshing only the X axis would leave Y gated by stale state.
           this.YAxis.AxisLine.Range.UpdateDependencies();
        }

        /// <summary>
        /// Initializes the suite.
        /// </summary>
        private void _Initialize()
        {
            // Each child suite is created and then registered with AddParameter, so it becomes
            // part of this suite's parameter tree and is reached by scripting and persistence.
            this.DataDisplay = new DataDisplaySuite();
            this.AddParameter(this.DataDisplay);

            // The flag true selects the X-axis column strings and the XDisplaySelector position
            // enum inside AxisSuite and AxisLineSuite.
            this.XAxis = new AxisSuite(
                _XAxisId, UserStrings.ChartXAxisDisplayName, true);
            this.AddParameter(this.XAxis);

            // The flag false selects the Y-axis column strings and the YDisplaySelector position
            // enum.
            this.YAxis = new AxisSuite(
                _YAxisId, UserStrings.ChartYAxisDisplayName, false);
            this.AddParameter(this.YAxis);

#pragma warning disable 612
            // Warning 612 (use of an obsolete member) is suppressed for the scatter, histogram and
            // line graph suites created from here on.
            this.ScatterPlot = new ScatterPlotSuite();
            this.AddParameter(this.ScatterPlot);

            this.Histogram = new HistogramSuite();
            this.AddParameter(this.Histogram);

            this.LineGraph = new LineGraphSuite();
            this.AddParameter(this.LineGraph);
#pragma warning restore 612
        }
    }
}

namespace BelleRo.Controls.Charts
{
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// A suite of parameters that are relevant to scatter plots.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ScatterPlot")]
    public class ScatterPlotSuite : ParameterSuite
    {
        /// <summary>
        /// Identifier for this suite.
        /// </summary>
        private const string _SuiteID = "ScatterPlot";

        /// <summary>
        /// Initializes a new instance of the ScatterPlotSuite class.
        /// </summary>
        public ScatterPlotSuite()
            : base(_SuiteID, UserStrings.ChartScatterPlotSettingsDisplayName)
        {
            // The marker suite is built with its defaults, separately from the highlight marker in
            // DataDisplaySuite.
            this._Initialize();
        }

        /// <summary>
        /// Gets a suite with marker parameters in it.
        /// </summary>
        [Scriptable]
        public MarkerSuite Marker { get; private set; }

        /// <summary>
        /// Initializes this suite.
        /// </summary>
        /// <remarks>
        /// Called from the constructor.
        /// </remarks>
        private void _Initialize()
        {
            // This is a new MarkerSuite instance, so scatter markers share no state with the
            // highlight marker.
            this.Marker = new MarkerSuite();
            this.AddParameter(this.Marker);
        }
    }
}

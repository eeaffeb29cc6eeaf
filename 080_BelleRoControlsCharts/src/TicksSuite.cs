namespace BelleRo.Controls.Charts
{
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// A user settings suite that exposes parameters to control axis tick behavior
    /// and appearance.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class TicksSuite : ParameterSuite
    {
        /// <summary>
        /// ID of suite.
        /// </summary>
        private const string _SuiteID = "Ticks";

        /// <summary>
        /// ID of parameter that indicates whether ticks should have tick labels.
        /// </summary>
        private const string _ShowTickLabelsID = "ShowTickLabels";

        /// <summary>
        /// Initializes a new instance of the TicksSuite class.
        /// </summary>
        public TicksSuite()
            : base(_SuiteID)
        {
            // This suite is built with its ID only, using the base overload without a display
            // name.
            this._Initialize();
        }

        /// <summary>
        /// Gets the parameter that determines if we should show labels for each tick.
        /// </summary>
        [Scriptable]
        public ValueParameter<bool> ShowTickLabels { get; private set; }

        /// <summary>
        /// Create the necessary parameters.
        /// </summary>
        private void _Initialize()
        {
            // Tick labels are shown by default and are not gated by any other parameter.
            this.ShowTickLabels = ValueParameter<bool>.Create(
                this,
                _ShowTickLabelsID,
                UserStrings.ChartShowTickLabelsDisplayName,
                UserStrings.ChartShowTickLabelsDescription,
                Facets.DefaultFlags,
                true);
        }
    }
}

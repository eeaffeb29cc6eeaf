namespace BelleRo.Controls.Charts
{
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// A user settings suite that exposes parameters to control axis line behavior
    /// and appearance.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class AxisLineSuite : ParameterSuite
    {
        /// <summary>
        /// ID of this suite.
        /// </summary>
        private const string _AxisLineId = "AxisLine";

        /// <summary>
        /// ID of x-axis specific parameter.
        /// </summary>
        private const string _XDisplayId = "XDisplay";

        /// <summary>
        /// ID of y-axis specific parameter.
        /// </summary>
        private const string _YDisplayId = "YDisplay";

        /// <summary>
        /// Properties that are supported by the parameters.
        /// </summary>
        private const Facets _Properties = Facets.DefaultFlags;

        /// <summary>
        /// Initializes a new instance of the AxisLineSuite class.
        /// </summary>
        /// <param name="xAxis">if set to <c>true</c> [x axis].</param>
        public AxisLineSuite(bool xAxis)
            : base(_AxisLineId, UserStrings.ChartAxisLineDisplayName)
        {
            this._Initialize(xAxis);
        }

        #region Scriptable Parameters

        /// <summary>
        /// Gets the parameter that determines how the axis line is presented to the user.
        /// </summary>
        [Scriptable]
        public ValueParameter DisplayPosition { get; private set; }

        /// <summary>
        /// Gets the suite of parameters for the axis range.
        /// </summary>
        [Scriptable]
        public RangeSuite Range { get; private set; }

        #endregion

        /// <summary>
        /// Sets up the parameters in this suite.
        /// </summary>
        /// <param name="xAxis">if set to <c>true</c> [x axis].</param>
        private void _Initialize(bool xAxis)
        {
            // The X and Y selectors are distinct enum types with distinct IDs, so a stored setting
            // never crosses axes.
            if (xAxis)
            {
                // X uses the facets with the changes property, while Y uses the facets without
                // persisting. Both default to index 1 of their enum.
                this.DisplayPosition = FixedEnumParameter<XDisplaySelector>.Create(
                    this,
                    _XDisplayId,
                    UserStrings.ChartAxisLineDisplaySelectorDisplayName,
                    UserStrings.ChartAxisLineDisplaySelectorDescription,
                    Facets.DefaultFlags,
                    1);
            }
            else
            {
                this.DisplayPosition = FixedEnumParameter<YDisplaySelector>.Create(
                    this,
                    _YDisplayId,
                    UserStrings.ChartAxisLineDisplaySelectorDisplayName,
                    UserStrings.ChartAxisLineDisplaySelectorDescription,
                    Facets.DefaultFlags,
                    1);
            }

            // Every axis line owns its own RangeSuite, whose UpdateDependencies ChartSettingsSuite
            // calls after loading.
            this.Range = new RangeSuite();
            this.AddParameter(this.Range);
        }
    }
}

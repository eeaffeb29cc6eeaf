namespace BelleRo.Controls.Charts
{
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Parameters.Windows;

    /// <summary>
    /// A suite of parameters related to data display.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class DataDisplaySuite : ParameterSuite
    {
        /// <summary>
        /// ID of this suite.
        /// </summary>
        private const string _SuiteID = "DataDisplay";

        /// <summary>
        /// Whether to show the title.
        /// </summary>
        private const string _ShowTitleID = "ShowTitle";

        /// <summary>
        /// Title of diagram.
        /// </summary>
        private const string _TitleID = "Title";

        /// <summary>
        /// Whether to show the legend.
        /// </summary>
        private const string _ShowLegendID = "ShowLegend";

        /// <summary>
        /// Whether to show gridlines.
        /// </summary>
        private const string _ShowGridLinesID = "ShowGridLines";

        /// <summary>
        /// Identifier of the background color parameter.
        /// </summary>
        private const string _BackgroundColorID = "BackgroundColor";

        /// <summary>
        /// Name of state parameter used to enable access to other parameters.
        /// </summary>
        private const string _EnableStateAccessID = "EnableStateAccess";

        /// <summary>
        /// Gets or sets a value indicating whether to enable state access.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [enable state access]; otherwise, <c>false</c>.
        /// </value>
        private StateAccessParameter _EnableStateAccess { get; set; }

        /// <summary>
        /// Initializes a new instance of the DataDisplaySuite class.
        /// </summary>
        public DataDisplaySuite()
            : base(_SuiteID, UserStrings.ChartDataDisplayDisplayName)
        {
            // Parameter creation is deferred to _Initialize after the base has the suite ID.
            this._Initialize();
        }

        /// <summary>
        /// Gets the suite of parameters to do with the background colour of the graph.
        /// </summary>
        [Scriptable]
        public ColorSuite BackgroundColor { get; private set; }

        /// <summary>
        /// Gets a parameter denoting whether a title should be displayed.
        /// </summary>
        /// <value>The display settings title.</value>
        [Scriptable]
        public ValueParameter<bool> ShowTitle { get; private set; }

        /// <summary>
        /// Gets a parameter denoting the actual title.
        /// </summary>
        /// <value>The diagram title.</value>
        [Scriptable]
        public ValueParameter<string> Title { get; private set; }

        /// <summary>
        /// Gets a parameter controling whether to show legends.
        /// </summary>
        [Scriptable]
        public ValueParameter<bool> ShowLegend { get; private set; }

        /// <summary>
        /// Gets a parameter to hide/show gridlines.
        /// </summary>
        [Scriptable]
        public ValueParameter<bool> ShowGridLines { get; private set; }

        /// <summary>
        /// Gets a suite representing the display settings for highlighting a data point in the graph.
        /// </summary>
        public MarkerSuite HighlightingDataPointMarker { get; private set; }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void _Initialize()
        {
            // The title is hidden by default, so Title starts out not modifiable once the gating
            // below is wired.
            this.ShowTitle = ValueParameter<bool>.Create(
                this,
                _ShowTitleID,
                UserStrings.ChartShowTitleDisplayName,
                UserStrings.ChartShowTitleDescription,
                Facets.DefaultFlags,
                false);

            this.Title = ValueParameter<string>.Create(
                this,
                _TitleID,
                UserStrings.ChartTitleDisplayName,
                UserStrings.ChartTitleDescription,
                Facets.DefaultFlags,
                string.Empty);

            this.ShowGridLines = ValueParameter<bool>.Create(
                this,
                _ShowGridLinesID,
                UserStrings.ChartShowGridLinesDisplayName,
                UserStrings.ChartShowGridLinesDescription,
                Facets.DefaultFlags,
                true);

            this.ShowLegend = ValueParameter<bool>.Create(
                this,
                _ShowLegendID,
                UserStrings.ChartShowLegendDisplayName,
                UserStrings.ChartShowLegendDescription,
                Facets.DefaultFlags,
                false);

            // The background defaults to white and is marked persistent as a whole suite, unlike
            // the sibling flags.
            this.BackgroundColor = new ColorSuite(
                _BackgroundColorID,
                UserStrings.ChartBackgroundColorDisplayName,
                System.Drawing.Color.White);

            this.BackgroundColor.SetIsPersistent(true);
            this.AddParameter(this.BackgroundColor);

            // The object initializer sets values on the marker's existing sub-parameters rather
            // than replacing them, giving the highlight an orange, medium diamond by default.
            this.HighlightingDataPointMarker = new MarkerSuite
                                               {
                                                   Color =
                                                   {
                                                       DrawingColor =
                                                       System.Drawing.Color.Orange
                                                   },
                                                   Style =
                                                   {
                                                       EnumValue = MarkerStyle.Diamond
                                                   },
                                                   Size =
                                                   {
                                                       EnumValue = MarkerSize.Medium
                                                   },
                                               };
            // The highlight marker is registered like the others but its property lacks
            // [Scriptable], so it is only exposed if the parameter tree itself makes it reachable.
            this.AddParameter(this.HighlightingDataPointMarker);

            // Only enable other parameters if show title is enabled.
            this._EnableStateAccess = StateAccessParameter.Create(
                this,
                _EnableStateAccessID,
                Facets.Modifiable);
            // Unlike the label and range suites, this state parameter is created with this suite
            // as owner.
            this._EnableStateAccess.AddDependencyOn(
                this.ShowTitle,
                this._HandleShowTitleChanged);
            // Nothing calls the handler at construction, so Title keeps its initial modifiability
            // until ShowTitle first changes.
            this.Title.AddModifiableDependencyOn(
                this._EnableStateAccess);
        }

        /// <summary>
        /// Handles the show title changed.
        /// </summary>
        /// <param name="facets">The facets.</param>
        private void _HandleShowTitleChanged(Facets facets)
        {
            // Only value or availability changes of ShowTitle affect whether Title is editable.
            if ((facets == Facets.Value) ||
                (facets == Facets.Available))
            {
                // Title is editable only when ShowTitle is both available and true.
                this._EnableStateAccess.SetIsModifiable(
                    this.ShowTitle.GetIsAvailable() && this.ShowTitle.GetValue());
            }
        }
    }
}

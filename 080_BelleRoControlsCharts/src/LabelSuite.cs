namespace BelleRo.Controls.Charts
{
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// A user settings suite that exposes parameters to control label behavior and appearance.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class LabelSuite : ParameterSuite
    {
        /// <summary>
        /// ID of parameters related to label.
        /// </summary>
        private const string _LabelID = "Label";

        /// <summary>
        /// ID of parameters related to whether we should show a label.
        /// </summary>
        private const string _ShowLabelID = "ShowLabel";

        /// <summary>
        /// Name of enumerated parameter that selects which label to display if labels
        /// are displayed.
        /// </summary>
        private const string _LabelDisplayID = "LabelDisplay";

        /// <summary>
        /// Name of parameters related to text of label.
        /// </summary>
        private const string _LabelTextID = "LabelText";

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
        /// Initializes a new instance of the LabelSuite class.
        /// Label suites can be used as needed for including labels
        /// on plot axes, titles, data series, etc.
        /// </summary>
        public LabelSuite()
            : base(_LabelID, UserStrings.ChartAxisLabelDisplayName)
        {
            // The base constructor runs before this, so the parameters are created only after the
            // suite's identity is set.
            this._Initialize();
        }

        #region Scriptable Parameters

        /// <summary>
        /// Gets the parameter that stores whether we should show the label.
        /// </summary>
        [Scriptable]
        public ValueParameter<bool> ShowLabel { get; private set; }

        /// <summary>
        /// Gets the enumerated parameter that stores which label we should show.
        /// </summary>
        [Scriptable]
        public FixedEnumParameter<LabelDisplaySelector> NameToDisplay
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the parameter containing text of the label.
        /// </summary>
        [Scriptable]
        public ValueParameter<string> CustomText { get; private set; }

        #endregion

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void _Initialize()
        {
            // The label is shown by default. The gating below leaves the text and selector
            // editable until ShowLabel turns false.
            this.ShowLabel = ValueParameter<bool>.Create(
                this,
                _ShowLabelID,
                UserStrings.ChartShowLabelDisplayName,
                UserStrings.ChartShowLabelDescription,
                Facets.DefaultFlags,
                true);

            // The default 0 selects the first LabelDisplaySelector entry.
            this.NameToDisplay = FixedEnumParameter<LabelDisplaySelector>
                .Create(this, _LabelDisplayID,
                UserStrings.ChartLabelNameToDisplaySelectorDisplayName,
                UserStrings.ChartLabelNameToDisplaySelectorDescription,
                Facets.DefaultFlags, 0);

            this.CustomText = ValueParameter<string>.Create(
                this,
                _LabelTextID,
                UserStrings.ChartTextDisplayName,
                UserStrings.ChartTextDescription,
                Facets.DefaultFlags,
                string.Empty);

            // Only enable other parameters if show label is enabled.
            this._EnableStateAccess = StateAccessParameter.Create(
                null,
                _EnableStateAccessID,
                Facets.Modifiable);
            // The state parameter is recomputed whenever ShowLabel changes value or availability,
            // and NameToDisplay and CustomText follow it.
            this._EnableStateAccess.AddDependencyOn(
                this.ShowLabel,
                this._HandleShowLabelChanged);
            // The selector and the text are only modifiable while _EnableStateAccess is, so
            // editing is blocked while the label is hidden.
            this.NameToDisplay.AddModifiableDependencyOn(
                this._EnableStateAccess);
            this.CustomText.AddModifiableDependencyOn(
                this._EnableStateAccess);
        }

        /// <summary>
        /// Enables/disables and shows other relevant parameters when a label is turned on/off.
        /// </summary>
        /// <param name="facets">Facets of change to show label parameter.</param>
        private void _HandleShowLabelChanged(Facets facets)
        {
            // Other facet changes on ShowLabel are ignored because they cannot alter whether the
            // label is both available and on.
            if ((facets == Facets.Value) ||
                (facets == Facets.Available))
            {
                // Both conditions are required: an unavailable ShowLabel disables the dependent
                // parameters even if its stored value is true.
                this._EnableStateAccess.SetIsModifiable(
                    this.ShowLabel.GetIsAvailable() && this.ShowLabel.GetValue());
            }
        }
    }
}

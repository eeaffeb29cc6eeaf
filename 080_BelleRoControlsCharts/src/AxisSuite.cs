namespace BelleRo.Controls.Charts
{
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// A user settings suite that exposes parameters for setting the appearance
    /// of a chart axis.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class AxisSuite : ParameterSuite
    {
        /// <summary>
        /// Parameter ID for column name.
        /// </summary>
        private const string _ColumnNameID = "ColumnName";

        /// <summary>
        /// Initializes a new instance of the AxisSuite class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="axisDisplayName">Name of the axis display.</param>
        /// <param name="xAxis">if set to <c>true</c> [x axis].</param>
        public AxisSuite(string id, string axisDisplayName, bool xAxis)
            : base(id, axisDisplayName)
        {
            // The display name and description are both chosen by the same flag, so X and Y axes
            // show different column prompts while sharing one parameter ID.
            string columnDisplayName = xAxis ?
                UserStrings.ChartXAxisColumnDisplayName :
                UserStrings.ChartYAxisColumnDisplayName;
            string columnDescription = xAxis ?
                UserStrings.ChartXAxisColumnDescription :
                UserStrings.ChartYAxisColumnDescription;

            // The constructor passes the flag through so that AxisLineSuite can pick the matching
            // position selector.
            this._Initialize(xAxis, columnDisplayName, columnDescription);
        }

        /// <summary>
        /// Gets a suite with axis label parameters.
        /// </summary>
        [Scriptable]
        public LabelSuite Label { get; private set; }

        /// <summary>
        /// Gets a suite with axis line parameters.
        /// </summary>
        [Scriptable]
        public AxisLineSuite AxisLine { get; private set; }

        /// <summary>
        /// Gets a suite for the ticks on the axis.
        /// </summary>
        [Scriptable]
        public TicksSuite Ticks { get; private set; }

        /// <summary>
        /// Gets the name of the properties's column.
        /// </summary>
        /// <value>The name of the column.</value>
        [Scriptable]
        public ValueParameter<string> ColumnName { get; private set; }

        /// <summary>
        /// Creates the parameters that go in the suite.
        /// </summary>
        /// <param name="xAxis">Indicates suite is for settign properties of an x-axis.</param>
        /// <param name="columnDisplayName">Display name for column name</param>
        /// <param name="columnDescription">Description for column name.</param>
        private void _Initialize(
            bool xAxis,
            string columnDisplayName,
            string columnDescription)
        {
            // ColumnName is created with an empty-string default, and the handler below keeps it
            // from ever holding null.
            this.ColumnName = ValueParameter<string>.Create(
                this,
                _ColumnNameID,
                columnDisplayName,
                columnDescription,
                string.Empty);
            // ColumnName is marked persistent even though many sibling parameters use the facets
            // without persisting, so the chosen column survives save and load.
            this.ColumnName.SetIsPersistent(true);
            // The handler must be attached after creation; a null set before this point would not
            // be normalised.
            this.ColumnName.ValuePropertyChanged += this._HandleColumnNameChanged;

            this.Label = new LabelSuite();
            this.AddParameter(this.Label);

            this.AxisLine = new AxisLineSuite(xAxis);
            this.AddParameter(this.AxisLine);

            this.Ticks = new TicksSuite();
            this.AddParameter(this.Ticks);
        }

        /// <summary>
        /// Updates associated parameters when the column name is changed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="BelleRo.Utilities.Parameters.ValuePropertyChangedEventArgs" /> instance containing the event data.</param>
        private void _HandleColumnNameChanged(
            object sender,
            ValuePropertyChangedEventArgs e)
        {
            // Only a null value is replaced. SetValue re-raises this event with an empty string,
            // which fails the null test, so the handler does not loop.
            if ((e.ParameterId == _ColumnNameID) && (e.NewValue == null))
            {
                this.ColumnName.SetValue(string.Empty);
            }
        }
    }
}

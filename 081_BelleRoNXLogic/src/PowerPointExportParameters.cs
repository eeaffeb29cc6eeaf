namespace BelleRo.NX.Logic
{
    #region Using Directives

    using System;
    using System.Diagnostics.CodeAnalysis;

    using BelleRo.StatusOutput;
    using BelleRo.Utilities;
    using BelleRo.Utilities.Parameters;

    #endregion

    /// <summary>
    /// Stores the settings used when exporting to PowerPoint.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class PowerPointExportParameters : ParameterSuite
    {
        /// <summary>
        /// The slide title parameter id.
        /// </summary>
        private const string WorksheetTitleId = "SlideTitle";

        /// <summary>
        /// Gets the slide title.
        /// </summary>
        public ValueParameter<string> SlideTitle { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PowerPointExportParameters"/> class.
        /// </summary>
        public PowerPointExportParameters()
            : base(Guid.NewGuid().ToString())
        {
            // The suite name is a fresh Guid, so each instance registers under its own unique
            // name; the title starts empty, and the constant name differs from the property name
            // but its value is "SlideTitle".
            SlideTitle = ValueParameter<string>.Create(this, WorksheetTitleId, string.Empty, string.Empty, string.Empty);
        }
    }
}

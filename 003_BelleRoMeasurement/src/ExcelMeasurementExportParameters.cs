using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Measurement
{
    /// <summary>
    /// Concrete suite of parameters for exporting uom measurments to excel.
    /// </summary>
    [Scriptable]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ExcelMeasurementExportParameters : ParameterSuite
    {
        #region private constants

        private const string WorksheetTitleId = "WorksheetTitle";

        #endregion // private constants

        #region constructor

        /// <summary>
        /// Constructs a new parameter suite instance
        /// </summary>
        public ExcelMeasurementExportParameters()
            : base(Guid.NewGuid().ToString())
        {
            // Defaults to an empty title; the exporter passes whatever value this holds straight
            // to the data exporter without checking it.
            WorksheetTitle = ValueParameter<string>.Create(
                this,
                WorksheetTitleId,
                UserStrings.ExcelExportParameterWorksheetDisplayName,
                UserStrings.ExcelExportParameterWorksheetDescription,
                string.Empty);
        }

        #endregion // constructor

        #region public properties

        /// <summary>
        /// Gets the title of the worksheet that the measurements are exported to
        /// </summary>
        public ValueParameter<string> WorksheetTitle { get; private set; }

        #endregion // public properties
    }
}

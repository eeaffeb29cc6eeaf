#define CODE_ANALYSIS
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Parameters;
using System.Diagnostics.Contracts;
using System.Drawing;
using BelleRo.Utilities.Parameters.Windows;
using System.Linq;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Controls.Charts
{
    /// <summary>
    /// Defines a set of parameters for controlling the behavior of a line.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class LineSuite : ParameterSuite
    {
        #region Private Fields
        private const string _SuiteID = "Line";
        private const string _LineStyleID = "LineStyle";
        private const string _LineThicknessID = "LineThickness";
        private const string _LineColorID = "LineColor";
        #endregion Private Fields

        #region Constructors

        public LineSuite() : this(_SuiteID)
        {
        }

        /// <summary>
        /// suiteID names this suite, while the display name is the same UserStrings entry for every
        /// line.
        /// </summary>
        public LineSuite(string suiteID) : base(suiteID, UserStrings.ChartLineDisplayName)
        {
            _Initialize();
        }

        #endregion Constructors

        #region Public Properties

        [Scriptable]
        public FixedEnumParameter<LineStyle> Style { get; private set; }

        [Scriptable]
        public FixedEnumParameter<LineThickness> Thickness { get; private set; }

        [Scriptable]
        public ColorSuite Color { get; private set; }

        [Scriptable]
        public MarkerSuite Marker { get; private set; }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Enum defaults are passed as int casts of the enum members. Color and Marker are attached
        /// through AddParameter after they are constructed.
        /// </summary>
        private void _Initialize()
        {
            Style = FixedEnumParameter<LineStyle>.Create(
                this,
                _LineStyleID,
                UserStrings.ChartLineStyleDisplayName,
                UserStrings.ChartLineStyleDescription,
                Facets.All,
                (int)LineStyle.Solid,
                null);
            Thickness = FixedEnumParameter<LineThickness>.Create(
                this,
                _LineThicknessID,
                UserStrings.ChartLineThicknessDisplayName,
                UserStrings.ChartLineThicknessDescription,
                Facets.All,
                (int)LineThickness.Normal,
                null);

            // System.Drawing.Color is written out in full because, inside this class, Color names
            // the property.
            Color = new ColorSuite(_LineColorID, UserStrings.ChartLineColorDisplayName, System.Drawing.Color.Black);
            Color.SetIsPersistent(true);
            AddParameter(Color);

            // Each line builds its own MarkerSuite, so each line keeps separate marker settings.
            Marker = new MarkerSuite();
            AddParameter(Marker);
        }

        #endregion Private Methods
    }
}

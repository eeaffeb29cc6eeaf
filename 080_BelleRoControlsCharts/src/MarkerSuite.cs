/*
 * Sets up the marker parameters of a chart line under suite ID "Marker": a style defaulting to
 * Circle, a size defaulting to Medium, and a persistent colour suite defaulting to black.
 */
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
    /// Defines a set of parameters for controlling the behavior of a marker.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class MarkerSuite : ParameterSuite
    {
        #region Private Fields
        /// <summary>
        /// These IDs carry no prefix, unlike LineSuite's. Every MarkerSuite uses the same suite ID
        /// "Marker", and each owning line has one.
        /// </summary>
        private const string _MarkerSuiteID = "Marker";
        private const string _MarkerSizeID = "Size";
        private const string _MarkerStyleID = "Style";
        private const string _MarkerColorID = "Color";
        #endregion Private Fields

        #region Constructors

        public MarkerSuite() : base(_MarkerSuiteID, UserStrings.ChartMarkerDisplayName)
        {
            _Initialize();
        }

        #endregion Constructors

        #region Public Properties

        [Scriptable]
        public FixedEnumParameter<MarkerStyle> Style { get; private set; }

        [Scriptable]
        public FixedEnumParameter<MarkerSize> Size { get; private set; }

        [Scriptable]
        public ColorSuite Color { get; private set; }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Style and Size are created with this suite as owner and with int-cast enum defaults;
        /// only Color is attached through AddParameter.
        /// </summary>
        private void _Initialize()
        {
            Style = FixedEnumParameter<MarkerStyle>.Create(
                this,
                _MarkerStyleID,
                UserStrings.ChartMarkerStyleDisplayName,
                UserStrings.ChartMarkerStyleDescription,
                Facets.All,
                (int)MarkerStyle.Circle,
                null);
            Size = FixedEnumParameter<MarkerSize>.Create(
                this,
                _MarkerSizeID,
                UserStrings.ChartMarkerSizeDisplayName,
                UserStrings.ChartMarkerSizeDescription,
                Facets.All,
                (int)MarkerSize.Medium,
                null);

            // System.Drawing.Color is written out in full because, inside this class, Color names
            // the property.
            Color = new ColorSuite(_MarkerColorID, UserStrings.ChartMarkerColorDisplayName, System.Drawing.Color.Black);
            Color.SetIsPersistent(true);
            AddParameter(Color);
        }

        #endregion Private Methods
    }
}

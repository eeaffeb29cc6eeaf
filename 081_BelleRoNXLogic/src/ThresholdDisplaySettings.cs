using System.Drawing;
using BelleRo.Utilities.Parameters.Windows;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Settings for the threshold display.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ThresholdDisplaySettings : ParameterSuite
    {
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ThresholdDisplaySettings"/> class.
        /// </summary>
        /// <param name="id">The ID of this suite.</param>
        public ThresholdDisplaySettings(string id) : base(id)
        {
            // Transparency starts at 0 and is limited to the range 0 to 100 by the
            // FixedLimitDouble.
            Transparency = ValueParameter<double>.Create(
                this,
                "Transparency",
                UserStrings.ThresholdTransparencyDisplayName,
                UserStrings.ThresholdTransparencyDescription,
                Facets.DefaultFlags | Facets.Operational,
                0,
                new FixedLimitDouble(0, 100));

            // The colour suite is added as a child parameter and marked persistent, so the chosen
            // overlay colour is saved along with this suite.
            ThresholdColor = new ColorSuite("ThresholdDisplayColor", UserStrings.ThresholdColorDisplayName, Color.Orange);
            ThresholdColor.SetIsPersistent(true);
            AddParameter(ThresholdColor);
            // Only a change to "DrawingColor" is forwarded from the colour suite, under the same
            // property name, so listeners on this suite see colour changes without subscribing to
            // the child. Other property changes on the colour suite are not forwarded.
            ThresholdColor.PropertyChanged += _HandleColorChanged;
        }

        /// <summary>
        /// Gets the transparency.
        /// </summary>
        /// <value>The transparency.</value>
        public ValueParameter<double> Transparency
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the color used to mask the threshold overlay.
        /// </summary>
        /// <value>Color of the threshold.</value>
        public ColorSuite ThresholdColor
        {
            get;
            private set;
        }

        private void _HandleColorChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DrawingColor")
            {
                RaisePropertyChangedEvent("DrawingColor");
            }
        }
    }
}

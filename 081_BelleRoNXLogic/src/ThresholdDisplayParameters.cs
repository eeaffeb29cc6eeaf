/*
 * Holds the settings for a threshold overlay as scriptable, persistent child parameters of a named
 * suite: an intensity range, whether its bounds are inclusive, the source channel, and whether the
 * overlay is shown. ThresholdColor is a plain property, not a parameter.
 */
namespace BelleRo.NX.Logic
{
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using BelleRo.Utilities.Parameters;

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ThresholdDisplayParameters : ParameterSuite
    {
        public ValueParameter<bool> Inclusive { get; private set; }

        public ValueParameter<int> LowThreshold { get; private set; }

        public ValueParameter<int> HighThreshold { get; private set; }

        public ValueParameter<int> SourceChannelStep { get; private set; }

        public ValueParameter<bool> IsThresholdDisplayed { get; private set; }

        /// <summary>
        /// The render operation maps pixels that pass the threshold to this ARGB color in its
        /// output.
        /// </summary>
        public Color ThresholdColor { get; set; }

        public ThresholdDisplayParameters(string id, string displayName)
            : base(id, displayName)
        {
            LowThreshold = ValueParameter<int>.Create(
                this,
                "LowThreshold",
                string.Empty,
                string.Empty,
                Facets.Scriptable | Facets.Persistent,
                10000);

            // The default of 65535 is the largest 16-bit value, so by default the range has no
            // upper cut for 8- or 16-bit images.
            HighThreshold = ValueParameter<int>.Create(
                this,
                "HighThreshold",
                string.Empty,
                string.Empty,
                Facets.Scriptable | Facets.Persistent,
                65535);

            Inclusive = ValueParameter<bool>.Create(
                this,
                "InclusiveThreshold",
                string.Empty,
                string.Empty,
                Facets.Scriptable | Facets.Persistent,
                true);

            // The default of -1 is rejected by the render operation as an invalid source, so a
            // channel must be set before an overlay renders.
            SourceChannelStep = ValueParameter<int>.Create(
                this,
                "SourceChannelStep",
                string.Empty,
                string.Empty,
                Facets.Scriptable | Facets.Persistent,
                -1);

            IsThresholdDisplayed = ValueParameter<bool>.Create(
                this,
                "IsThresholdDisplayed",
                string.Empty,
                string.Empty,
                Facets.Scriptable | Facets.Persistent,
                false);
        }
    }
}

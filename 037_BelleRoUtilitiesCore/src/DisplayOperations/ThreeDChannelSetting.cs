using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Utilities.Core.DisplayOperations
{
    /// <summary>
    /// Class to hold various settings for rendering a 3D image.
    /// </summary>
    /// <version> 1.0.0.0 </version>
    [CLSCompliant(true)]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ThreeDChannelSetting : ParameterSuite
    {
        /// <summary>
        /// Minimum threshold used to view the 3D image.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public ValueParameter<Int32> MinimumThreshold { get; private set; }
        /// <summary>
        /// Maximum threshold used to view the 3D image.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public ValueParameter<Int32> MaximumThreshold { get; private set; }
        /// <summary>
        /// Rendering mode type to be applied to view the 3D image.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public FixedEnumParameter<RenderType> RenderingMode { get; private set; }
        /// <summary>
        /// Mode to render the 3D image.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public FixedEnumParameter<StackMode> Mode { get; private set; }
        /// <summary>
        /// Opacity of color.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public ValueParameter<Int32> Opacity { get; private set; }
        /// <summary>
        /// Smoothing interval.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public ValueParameter<Double> Smoothing { get; private set; }
        /// <summary>
        /// Decimation percentage.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public ValueParameter<Double> Decimation { get; private set; }
        /// <summary>
        /// Initializes an instance of the ThreeDChannelSetting class.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public ThreeDChannelSetting() : base(Guid.NewGuid().ToString())
        {
            // Each instance gets a fresh GUID as its suite name, so two settings objects never
            // share an identifier even with identical values.
            _InitializeParameters();
        }
        private void _InitializeParameters()
        {
            // Both thresholds only enforce a lower bound of 1; nothing here keeps MinimumThreshold
            // at or below MaximumThreshold, so callers must not assume that ordering.
            MinimumThreshold = ValueParameter<Int32>.Create(
                this,
                "MinimumThreshold",
                UserStrings.ThreeDChannelMinimumThresholdDisplayName,
                UserStrings.ThreeDChannelMinimumThresholdDescription,
                Facets.DefaultFlags,
                100,
                new FixedLimitInt(1, Int32.MaxValue)
                );

            MaximumThreshold = ValueParameter<Int32>.Create(
                this,
                "MaximumThreshold",
                UserStrings.ThreeDChannelMaximumThresholdDisplayName,
                UserStrings.ThreeDChannelMaximumThresholdDescription,
                Facets.DefaultFlags,
                255,
                new FixedLimitInt(1, Int32.MaxValue)
                );

            // The default 0 is the first declared value of RenderType; reordering that enum
            // changes which rendering mode a new setting starts in.
            RenderingMode = FixedEnumParameter<RenderType>.Create(
                this,
                "RenderingMode",
                UserStrings.ThreeDChannelRenderingModeDisplayName,
                UserStrings.ThreeDChannelRenderingModeDescription,
                Facets.DefaultFlags,
                0);

            // As with RenderingMode, the default is whichever StackMode member has the value 0.
            Mode = FixedEnumParameter<StackMode>.Create(
                this,
                "Mode",
                UserStrings.ThreeDChannelStackModeDisplayName,
                UserStrings.ThreeDChannelStackModeDescription,
                Facets.DefaultFlags,
                0);

            // Opacity is a percentage from 0 to 100, starting fully opaque.
            Opacity = ValueParameter<Int32>.Create(
                this,
                "Opacity",
                UserStrings.ThreeDChannelOpacityDisplayName,
                UserStrings.ThreeDChannelOpacityDescription,
                Facets.DefaultFlags,
                100,
                new FixedLimitInt(0, 100)
                );

            // Smoothing is limited to 0.0 through 3.0 and starts at 0.0.
            Smoothing = ValueParameter<Double>.Create(
                this,
                "Smoothing",
                UserStrings.ThreeDSmoothingDisplayName,
                UserStrings.ThreeDSmoothingDescription,
                Facets.DefaultFlags,
                0.0,
                new FixedLimitDouble(0.0, 3.0)
                );

            // Decimation is a fraction from 0.0 to 1.0 rather than a 0 to 100 percentage; 0.25
            // means a quarter.
            Decimation = ValueParameter<Double>.Create(
                this,
                "Decimation",
                UserStrings.ThreeDDecimationDisplayName,
                UserStrings.ThreeDDecimationDescription,
                Facets.DefaultFlags,
                0.0,
                new FixedLimitDouble(0.0, 1.0)
                );           
        }
    }
}

/*
 * Keeps a list of channel render settings and two percent parameters, LowRangePercent and
 * HighRangePercent, which map to fixed-range minimum and maximum pixel values across the parent
 * controller's selected wavelength range. When a percent changes, it is converted to a pixel value
 * and written into every setting that uses Fixed scaling. Only the first setting in the list is
 * observed. Its limit changes are converted back into the percents, and its other changes are
 * re-raised as tooltip and color notifications. Both conversions read the parent's
 * ImageDisplayLayers minimum and maximum each time they run.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities.Parameters;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// Controls the scaling mode, 16 bit scale bar, and colormap for a <see cref="IScaledDataDisplay"/>.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class IntensityScaleController : ParameterSuite
    {
        /// <summary>
        /// Stored without a null check, yet both percent conversions dereference it.
        /// </summary>
        private readonly IScaleController _parentController;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IntensityScaleController"/> class.
        /// </summary>
        /// <param name="parentController">The parentController.</param>
        public IntensityScaleController(IScaleController parentController)
        {
            _parentController = parentController;

            // Starts empty. Index 0 is the only setting whose events are handled and whose values
            // drive ColorFunction, RepresentativeColor and the tooltips.
            RenderSettings = new List<ChannelRenderSettings>();

            #region Histogram Ranges

            // The percent parameters default to 5 and 95 and have no owner or display text. Their
            // handlers do nothing until a setting is added.
            LowRangePercent = ValueParameter<double>.Create(null, "LowRangePercentId", string.Empty, string.Empty, 5);
            LowRangePercent.PropertyChanged += _HandleLowPercentChanged;

            HighRangePercent = ValueParameter<double>.Create(null, "HighRangePercentId", string.Empty, string.Empty, 95);
            HighRangePercent.PropertyChanged += _HandleHighPercentChanged;

            #endregion

            HistogramData = new int[256];
            // Default histogram created so that something can be displayed before the scaling is initialized.
            // Look mostly black, but with a tiny amount of white.
            for (int i = 0; i < 256; ++i)
            {
                HistogramData[i] = 1;
            }
            // Bin 0 holds 100 counts and each of the other 255 bins holds 1, giving 355 counts in
            // all.
            HistogramData[0] = 100;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The array itself is returned, so callers can change its bins in place.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1819:PropertiesShouldNotReturnArrays")]
        public int[] HistogramData { get; private set; }

        /// <summary>
        /// Settings should be added and removed through AddRenderSettings and RemoveRenderSettings
        /// so that the first entry stays hooked up.
        /// </summary>
        public IList<ChannelRenderSettings> RenderSettings { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Adds to the render settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public void AddRenderSettings(ChannelRenderSettings settings)
        {
            // Forcing Fixed scaling means the percent handlers, which skip non-Fixed settings,
            // will update this setting.
            settings.SelectedScalingFunction.EnumValue = ScalingFunction.Fixed;
            RenderSettings.Add(settings);
            // If this is the first setting added to the list, hook up some handlers.
            if (RenderSettings.Count == 1)
            {
                // Settings added later follow percent changes, but their own changes are not
                // observed.
                _HookUpFirstRenderSettings(settings);
            }
        }

        private void _HookUpFirstRenderSettings(ChannelRenderSettings settings)
        {
            settings.PropertyChanged += _HandleRenderSettingsChanged;
            settings.FixedRangeScaleFunction.PropertyChanged +=
                _HandleScalingLimitsChanged;
            // Called directly so that bindings see the new first setting's tooltips and colors at
            // once. The handler ignores its arguments.
            _HandleRenderSettingsChanged(null, null);
        }

        /// <summary>
        /// Reset the scaling values for one prepared wavelength.
        /// </summary>
        /// <param name="renderSetting">The render setting.</param>
        /// <param name="minimumValue">The minimum value.</param>
        /// <param name="maximumValue">The maximum value.</param>
        internal static void ResetScaling(ChannelRenderSettings renderSetting, int minimumValue, int maximumValue)
        {
            // The bit depth is set to 16 before both limits are written. If this setting is the
            // first one in a controller, any limit notifications it raises reach that controller's
            // limit handler.
            renderSetting.SelectedScalingFunction.EnumValue = ScalingFunction.Fixed;
            renderSetting.FixedRangeScaleFunction.UpdateBitDepth(16);
            renderSetting.FixedRangeScaleFunction.MinimumPixelValue.SetValue(minimumValue);
            renderSetting.FixedRangeScaleFunction.MaximumPixelValue.SetValue(maximumValue);
        }

        /// <summary>
        /// Removes the render settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public void RemoveRenderSettings(ChannelRenderSettings settings)
        {
            // Unsubscribing is done for every setting. For a setting that was never hooked up,
            // removing the handlers has no effect.
            settings.PropertyChanged -= _HandleRenderSettingsChanged;
            settings.FixedRangeScaleFunction.PropertyChanged -=
                _HandleScalingLimitsChanged;
            // Checked before Remove, because afterwards index 0 holds the next setting. If the
            // list becomes empty, nothing stays hooked and the color properties return null.
            bool wasFirst = RenderSettings.Count > 0 && ReferenceEquals(RenderSettings[0], settings);
            RenderSettings.Remove(settings);
            // If the first setting was removed, hook up the handlers on the new first setting.
            if (wasFirst && RenderSettings.Count > 0)
            {
                _HookUpFirstRenderSettings(RenderSettings[0]);
            }
        }

        /// <summary>
        /// Each unit-suffixed name maps to the same update as the plain name. The value is read
        /// from the first setting, which is the only one subscribed, and any other property name is
        /// ignored.
        /// </summary>
        private void _HandleScalingLimitsChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "MinimumPixelValue24":
                case "MinimumPixelValue16":
                case "MinimumPixelValue8":
                case "MinimumPixelValue":
                    // For example, with a range of 0 to 4095, a minimum of 1024 gives 1024 × 100 /
                    // 4095 ≈ 25.01 percent.
                    int low = RenderSettings[0].FixedRangeScaleFunction.MinimumPixelValue.GetValue();
                    double lowPercent = _ConvertScaleIntensityToRangePercent(low);
                    LowRangePercent.SetValue(lowPercent);
                    break;
                case "MaximumPixelValue24":
                case "MaximumPixelValue16":
                case "MaximumPixelValue8":
                case "MaximumPixelValue":
                    int high = RenderSettings[0].FixedRangeScaleFunction.MaximumPixelValue.GetValue();
                    double highPercent = _ConvertScaleIntensityToRangePercent(high);
                    HighRangePercent.SetValue(highPercent);
                    break;
            }
        }

        /// <summary>
        /// Any change on the first setting is forwarded as four notifications, whichever property
        /// changed.
        /// </summary>
        private void _HandleRenderSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChangedEvent("ToolTipLow");
            RaisePropertyChangedEvent("ToolTipHigh");
            RaisePropertyChangedEvent("ColorFunction");
            RaisePropertyChangedEvent("RepresentativeColor");
        }

        /// <summary>
        /// Gets the color function.
        /// </summary>
        public Gray8ToRgb ColorFunction
        {
            get
            {
                return (RenderSettings != null && RenderSettings.Count > 0) ?
                    RenderSettings[0].ColorFunction : null;
            }
        }

        /// <summary>
        /// Gets the representative color.
        /// </summary>
        public ValueParameter<int> RepresentativeColor
        {
            get
            {
                return (RenderSettings != null && RenderSettings.Count > 0) ?
                    RenderSettings[0].ColorFunction.RepresentativeColor : null;
            }
        }

        public ValueParameter<double> LowRangePercent { get; private set; }
        public ValueParameter<double> HighRangePercent { get; private set; }

        /// <summary>
        /// The value is recomputed from the current percent, whichever property changed. Settings
        /// that are not using Fixed scaling keep their limits.
        /// </summary>
        private void _HandleLowPercentChanged(object obj, PropertyChangedEventArgs e)
        {
            if (RenderSettings == null)
            {
                return;
            }

            foreach (var renderSetting in RenderSettings)
            {
                ScalingFunction scalingFunction = renderSetting.SelectedScalingFunction.GetValueAsEnum();
                if (scalingFunction == ScalingFunction.Fixed)
                {
                    int newValue = _ConvertRangePercentToScaleIntensity(LowRangePercent.GetValue());
                    renderSetting.FixedRangeScaleFunction.MinimumPixelValue.SetValue(newValue);
                }
            }
        }

        private void _HandleHighPercentChanged(object obj, PropertyChangedEventArgs e)
        {
            if (RenderSettings == null)
            {
                return;
            }

            foreach (var renderSetting in RenderSettings)
            {
                ScalingFunction scalingFunction = renderSetting.SelectedScalingFunction.GetValueAsEnum();
                if (scalingFunction == ScalingFunction.Fixed)
                {
                    int newValue = _ConvertRangePercentToScaleIntensity(HighRangePercent.GetValue());
                    renderSetting.FixedRangeScaleFunction.MaximumPixelValue.SetValue(newValue);
                }
            }
        }

        private double _ConvertScaleIntensityToRangePercent(int scaleIntensity)
        {
            // The span is clamped to at least 1, so an equal minimum and maximum cannot divide by
            // zero. For example, with both at 100, a value of 150 gives 5000 percent. The result
            // is not limited to 0 to 100.
            int maxToMin = Math.Max(1,
                _parentController.ImageDisplayLayers.SelectedWavelengthMaximumValue -
                                    _parentController.ImageDisplayLayers.SelectedWavelengthMinimumValue);
            return (scaleIntensity - _parentController.ImageDisplayLayers.SelectedWavelengthMinimumValue) * 100.0 / maxToMin;
        }

        private int _ConvertRangePercentToScaleIntensity(double rangePercent)
        {
            // The span is not clamped, so an equal minimum and maximum maps every percent to the
            // minimum. The cast truncates. For example, with a minimum of 100 and a maximum of
            // 4195, 5 percent gives 204.75, then 204, then 304. Converting 304 back gives about
            // 4.98 percent, so a round trip can shift the percent slightly.
            return (int)(rangePercent / 100.0 * (_parentController.ImageDisplayLayers.SelectedWavelengthMaximumValue - _parentController.ImageDisplayLayers.SelectedWavelengthMinimumValue))
                + _parentController.ImageDisplayLayers.SelectedWavelengthMinimumValue;
        }

        /// <summary>
        /// Returns a boxed 0 when the list is empty or the scaling function is neither Fixed nor
        /// ByPercent. For Fixed it returns the minimum pixel value. For ByPercent it returns the
        /// low percent as text with two decimals in the current culture, so 5 becomes "5.00" or
        /// "5,00".
        /// </summary>
        public object ToolTipLow
        {
            get
            {
                if (RenderSettings.Count == 0)
                {
                    return 0;
                }

                var scalingFunction = RenderSettings[0].SelectedScalingFunction.GetValueAsEnum();
                switch (scalingFunction)
                {
                    case ScalingFunction.Fixed:
                        return RenderSettings[0].FixedRangeScaleFunction.MinimumPixelValue.Value;
                    case ScalingFunction.ByPercent:
                        return string.Format(CultureInfo.CurrentCulture, "{0:0.00}",
                                             RenderSettings[0].
                                                 PercentRangeScaleFunction.LowPixelPercent.Value);
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Mirrors ToolTipLow, using the maximum pixel value and the high percent instead.
        /// </summary>
        public object ToolTipHigh
        {
            get
            {
                if (RenderSettings.Count == 0)
                {
                    return 0;
                }

                var scalingFunction = RenderSettings[0].SelectedScalingFunction.GetValueAsEnum();
                switch (scalingFunction)
                {
                    case ScalingFunction.Fixed:
                        return RenderSettings[0].FixedRangeScaleFunction.MaximumPixelValue.Value;
                    case ScalingFunction.ByPercent:
                        return string.Format(CultureInfo.CurrentCulture, "{0:0.00}",
                                             RenderSettings[0].
                                                 PercentRangeScaleFunction.HighPixelPercent.Value);
                    default:
                        return 0;
                }
            }
        }
        #endregion
    }
}

/*
 * Wraps one channel's acquisition settings for editing exposure and fine focus as text. Each text
 * field keeps whatever the user typed, while its setter writes a value into ChannelAcquisitionInfo
 * only when the text parses as an integer. Range checks happen in the IDataErrorInfo indexer
 * against the minimum and maximum exposed here, and Error joins both messages so IsSettingsInError
 * can tell whether any field is invalid. The channel label and brush are fixed at construction
 * from the wavelength pair.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    /// <summary>
    /// The view model behind the channel image setup settings UI.
    /// </summary>
    public class ChannelImageAcquisitionSettingsViewModel : NotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Static cache shared by all instances and keyed by color, so channels that resolve to the
        /// same color reuse one brush object.
        /// </summary>
        private static readonly Dictionary<Color, SolidColorBrush> ChannelColorBrushes =
            new Dictionary<Color, SolidColorBrush>();

        private readonly MiniMaxImagingChannelAcquisitionSettings _channelImageSetupSettings;
        private readonly bool _simulated;

        /// <summary>
        /// Text as typed, which may be invalid; the underlying settings keep the last value that
        /// parsed.
        /// </summary>
        private string _exposureMsTextValue;
        private string _fineFocusUmTextValue;

        internal ChannelImageAcquisitionSettingsViewModel(
            MiniMaxImagingChannelAcquisitionSettings channelImageSetupSettings, bool simulated)
        {
            _channelImageSetupSettings = channelImageSetupSettings;
            // Both text fields start from the stored values formatted with the invariant culture,
            // so they open matching the settings.
            _exposureMsTextValue =
                channelImageSetupSettings.ChannelAcquisitionInfo.ExposureMs.ToString(
                    CultureInfo.InvariantCulture);
            _fineFocusUmTextValue =
                channelImageSetupSettings.ChannelAcquisitionInfo.FineFocusUm.ToString(
                    CultureInfo.InvariantCulture);
            ChannelText = GetChannelText(_channelImageSetupSettings.WavelengthPair);
            ChannelColorBrush = GetChannelColor(_channelImageSetupSettings.WavelengthPair);
            _simulated = simulated;
        }

        /// <summary>
        /// The underlying channel image setup settings
        /// </summary>
        public MiniMaxImagingChannelAcquisitionSettings ChannelImageSetupSettings
        {
            get { return _channelImageSetupSettings; }
        }

        /// <summary>
        /// The visibility of the auto-expose button
        /// </summary>
        public Visibility AutoExposeButtonVisibility
        {
            get
            {
                // Pairs that IsWavelengthPairForTL accepts get no auto-expose button; every other
                // channel shows it.
                if (!ExcitationEmissionWavelengthPair.IsWavelengthPairForTL(ChannelImageSetupSettings.WavelengthPair))
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Whether the auto-expose button is enabled
        /// </summary>
        public bool IsAutoExposeButtonEnabled
        {
            // Auto-expose is disabled whenever the view model was built for a simulated device.
            get { return !_simulated; }
        }

        /// <summary>
        /// Text showing the wavelengths for this camera.
        /// </summary>
        public string ChannelText { get; private set; }

        /// <summary>
        /// The brush to use to represent the channel.
        /// </summary>
        public SolidColorBrush ChannelColorBrush { get; private set; }

        /// <summary>
        /// The maximum exposure for this channel.
        /// </summary>
        public int ExposureMaxMs
        {
            // The maximum comes from the settings object, while the minimum and the fine focus
            // limits come from ChannelAcquisitionInfo.
            get { return _channelImageSetupSettings.ExposureMaxMs; }
        }

        /// <summary>
        /// The minimum exposure for this channel.
        /// </summary>
        public int ExposureMinMs
        {
            get { return _channelImageSetupSettings.ChannelAcquisitionInfo.ExposureMinMs; }
        }

        /// <summary>
        /// The text value for the exposure.
        /// </summary>
        public string ExposureMsTextValue
        {
            get { return _exposureMsTextValue; }
            set
            {
                // The text is stored even when it fails to parse, e.g. "12a" stays visible,
                // ExposureMs keeps its previous value and the indexer reports the error.
                _exposureMsTextValue = value;
                int exposureValueInMs;
                if (int.TryParse(value, out exposureValueInMs))
                {
                    // No range check happens here, so a parsed value above ExposureMaxMs is still
                    // written; only the indexer flags it.
                    _channelImageSetupSettings.ChannelAcquisitionInfo.ExposureMs = exposureValueInMs;
                }
                // Raised on every set, valid or not, so a bound view re-queries the indexer and
                // refreshes the error display.
                OnPropertyChanged(() => ExposureMsTextValue);
            }
        }

        /// <summary>
        /// The maximum fine focus for this channel.
        /// </summary>
        public int FineFocusMaxUm
        {
            get { return _channelImageSetupSettings.ChannelAcquisitionInfo.FineFocusMaxUm; }
        }

        /// <summary>
        /// The minimum fine focus for this channel.
        /// </summary>
        public int FineFocusMinUm
        {
            get { return _channelImageSetupSettings.ChannelAcquisitionInfo.FineFocusMinUm; }
        }

        /// <summary>
        /// The text value for fine focus.
        /// </summary>
        public string FineFocusUmTextValue
        {
            get { return _fineFocusUmTextValue; }
            set
            {
                // Same pattern as exposure: text always kept, FineFocusUm updated only on a
                // successful integer parse.
                _fineFocusUmTextValue = value;
                int fineFocusUm;
                if (int.TryParse(value, out fineFocusUm))
                {
                    _channelImageSetupSettings.ChannelAcquisitionInfo.FineFocusUm = fineFocusUm;
                }
                OnPropertyChanged(() => FineFocusUmTextValue);
            }
        }

        /// <summary>
        /// Derives the channel text.
        /// </summary>
        /// <param name="excitationEmissionWavelengthPair">The wavelength pair to derive the channel text from.</param>
        /// <returns>String indicating the channel.</returns>
        private static string GetChannelText(ExcitationEmissionWavelengthPair excitationEmissionWavelengthPair)
        {
            // Transmitted-light pairs get the resource text instead of a wavelength, because the
            // label is built from the emission wavelength otherwise.
            if (ExcitationEmissionWavelengthPair.IsWavelengthPairForTL(excitationEmissionWavelengthPair))
            {
                return Properties.Resources.TransmittedLightText;
            }
            return StringUtils.WavelengthToString(excitationEmissionWavelengthPair.EmissionWavelength);
        }

        /// <summary>
        /// Gets the channel text color.
        /// </summary>
        /// <param name="excitationEmissionWavelengthPair">The wavelength pair to use to derive the color.</param>
        /// <returns>The <see cref="SolidColorBrush"/> to use to draw the channel text.</returns>
        private static SolidColorBrush GetChannelColor(
            ExcitationEmissionWavelengthPair excitationEmissionWavelengthPair)
        {
            Color gradiantColor;
            // Gray is used for transmitted light and as a fallback when the converter returns no
            // colors; otherwise the first of the converter's colors is taken.
            if (ExcitationEmissionWavelengthPair.IsWavelengthPairForTL(excitationEmissionWavelengthPair))
            {
                gradiantColor = Colors.Gray;
            }
            else
            {
                var colors = WavelengthToColorConverter.GetTwoColorsForWavelength(
                    excitationEmissionWavelengthPair.EmissionWavelength);
                gradiantColor = colors.Any() ? colors[0] : Colors.Gray;
            }

            // Adds a brush only the first time a color is seen, then returns the cached one.
            if (!ChannelColorBrushes.ContainsKey(gradiantColor))
            {
                ChannelColorBrushes.Add(gradiantColor, new SolidColorBrush(gradiantColor));
            }
            return ChannelColorBrushes[gradiantColor];
        }

        #region IDataErrorInfo implementation

        public string this[string propertyName]
        {
            get
            {
                // Null means no error; property names other than the two checked below always
                // return null.
                string errMsg = null;

                if (propertyName.Equals("ExposureMsTextValue"))
                {
                    int exposureValue;
                    // Fails on empty text, non-integer text, or a value outside the inclusive
                    // range, e.g. with limits 1 and 2000, "0" fails and "2000" passes.
                    if (string.IsNullOrEmpty(ExposureMsTextValue) ||
                        !(int.TryParse(ExposureMsTextValue, out exposureValue)) ||
                        exposureValue < ExposureMinMs || exposureValue > ExposureMaxMs)
                    {
                        errMsg =
                            string.Format(CultureInfo.InvariantCulture, Properties.Resources.ExposureValueWithinLimitErrorText, ExposureMinMs, ExposureMaxMs);
                    }
                }

                if (propertyName.Equals("FineFocusUmTextValue"))
                {
                    int fineFocusValue;
                    // Same inclusive check for fine focus against FineFocusMinUm and
                    // FineFocusMaxUm.
                    if (string.IsNullOrEmpty(FineFocusUmTextValue) ||
                        !(int.TryParse(FineFocusUmTextValue, out fineFocusValue)) ||
                        fineFocusValue < FineFocusMinUm || fineFocusValue > FineFocusMaxUm)
                    {
                        errMsg =
                            string.Format(CultureInfo.InvariantCulture, Properties.Resources.FineFocusValueWithinLimitErrorText, FineFocusMinUm, FineFocusMaxUm);    
                    }
                }
                
                //return the error or null if everything is ok
                return errMsg;
            }
        }

        public string Error
        {
            get
            {
                // A null result from the indexer concatenates as empty, so when both fields are
                // valid only the separator remains and the trim leaves an empty string.
                var concatenatedErrors = this["ExposureMsTextValue"] + "\r\n" + this["FineFocusUmTextValue"];
                var concatenatedErrorsTrimmed = concatenatedErrors.TrimEnd('\r', '\n');
                
                return concatenatedErrorsTrimmed;
            } 
        }

        public bool IsSettingsInError
        {
            get
            {
                // True as soon as either field fails validation, because Error is empty only when
                // both pass.
                return (!String.IsNullOrEmpty(Error));
            }
        }

        #endregion
    }

}

/*
 * Represents one selectable entry in the channel overlay picker, for a real emission wavelength or
 * for a sentinel meaning overlay or transmitted light. The label and brush are derived once from
 * the wavelength at construction. Setting IsSelected to true passes the channel index to the
 * handler supplied by the owner, and any exception from that handler is logged instead of being
 * thrown out of the setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.LMBPlugIn.Utilities;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    /// <summary>
    /// The view model behind the channel image overlay selection UI.
    /// </summary>
    public class ChannelImageOverlaySelectionViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Sentinel wavelengths compared with the stored double: -1 marks the overlay entry and 0
        /// the transmitted-light entry.
        /// </summary>
        public static readonly int EmissionWavelengthValueForOverlaySelection = -1;
        public static readonly int EmissionWavelengthValueForTlChannelSelection = 0;
        
        /// <summary>
        /// A separate static brush cache from the one in the acquisition view model, shared by
        /// every overlay entry and keyed by color.
        /// </summary>
        private static readonly Dictionary<Color, SolidColorBrush> ChannelColorBrushes = new Dictionary<Color, SolidColorBrush>();
        
        private bool _isSelected;
        private readonly Action<int> _selectedActionHandler;
        private readonly double _emissionWavelength;
        private readonly int _channelIndex;

        internal ChannelImageOverlaySelectionViewModel(double emissionWavelength, int channelIndex, Action<int> selectedActionHandler)
        {
            _emissionWavelength = emissionWavelength;
            _channelIndex = channelIndex;
            _selectedActionHandler = selectedActionHandler;
            ChannelText = GetSelectionText();
            ChannelColorBrush = GetChannelColor();
        }

        private string GetSelectionText()
        {
            string channelText;
            // The int sentinel converts to double here, so only an emission wavelength of exactly
            // 0.0 takes this branch.
            if (_emissionWavelength.Equals(EmissionWavelengthValueForTlChannelSelection))
            {
                channelText = Properties.Resources.TLShortText;
            }
            else if (_emissionWavelength.Equals(EmissionWavelengthValueForOverlaySelection))
            {
                channelText = Properties.Resources.ChannelOverlayText;
            }
            else
            {
                channelText = StringUtils.WavelengthToString(_emissionWavelength);
            }
            return channelText;
        }


        /// <summary>
        /// The index of the channel that this UI is representing.
        /// </summary>
        public int ChannelIndex
        {
            get { return _channelIndex; }
        }

        /// <summary>
        /// The brush to use to draw the channel.
        /// </summary>
        public SolidColorBrush ChannelColorBrush { get; private set; }

        /// <summary>
        /// The channel text.
        /// </summary>
        public string ChannelText { get; private set; }

        /// <summary>
        /// Whether this UI should show itself as selected.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Acts only on a change, so setting true twice calls the handler once; deselecting
                // raises the notification but never calls the handler.
                if (_isSelected != value)
                {
                    _isSelected = value; 
                    OnPropertyChanged(() => IsSelected);
                    // The handler is optional; a null handler just means selection updates the
                    // flag without any callback.
                    if (_isSelected && _selectedActionHandler != null)
                    {
                        // A failing handler is logged and swallowed, so the new selected state
                        // still stands and the setter never throws into the binding.
                        try
                        {
                            _selectedActionHandler(_channelIndex);
                        }
                        catch (Exception ex)
                        {
                            LoggerHelper.Error(ex.Message + ex.StackTrace, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the color to draw the channel.
        /// </summary>
        /// <returns></returns>
        private SolidColorBrush GetChannelColor()
        {
            Color gradiantColor;
            // Transmitted light is gray and the overlay entry dark slate gray; a real wavelength
            // uses the converter's first color, or gray if it returns none.
            if (_emissionWavelength.Equals(EmissionWavelengthValueForTlChannelSelection))
            {
                gradiantColor = Colors.Gray;
            }
            else if (_emissionWavelength.Equals(EmissionWavelengthValueForOverlaySelection))
            {
                gradiantColor = Colors.DarkSlateGray;
            }
            else
            {
                var colors = WavelengthToColorConverter.GetTwoColorsForWavelength(_emissionWavelength);
                gradiantColor = colors.Any() ? colors[0] : Colors.Gray;
            }

            // Adds a brush only for a color not yet cached, then returns the shared instance.
            if (!ChannelColorBrushes.ContainsKey(gradiantColor))
            {
                ChannelColorBrushes.Add(gradiantColor, new SolidColorBrush(gradiantColor));
            }
            return ChannelColorBrushes[gradiantColor];
        }
    }
}

/*
 * Keeps a set of per-channel thumb tabs, a channel drop-down and a shared intensity scale bar in
 * step with a list of channel render settings. The constructor only builds the parameters. Setup
 * must then run once, after RenderSettings has been filled: it turns each render setting into a
 * channel layer that goes into both collections, appends the two overlay layers to the tabs only,
 * and hooks the change events that Close later removes. Tab visibility flows into each setting's
 * IsDisplayed by channel name. The drop-down selection decides which single setting sits on the
 * scale bar and drives the palette and the low/high range percentages. _oldSelectedIndex remembers
 * which setting is currently on the scale bar so it can be swapped out when the selection moves.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using BelleRo.Globals;
using BelleRo.Utilities;
using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;
using BelleRo.Utilities.Image;

namespace Pellalin.NX.ViewModels
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ImageDisplayLayersViewModel : ParameterSuite
    {
        //*********************************************************************
        // Constructor
        //*********************************************************************
        public ImageDisplayLayersViewModel(OverlayDisplayLayer objectOverlay, OverlayDisplayLayer regionDrawing, IScaleController parentController)
        {
            // The parent controller is required because it supplies both the shared scale bar and
            // the per-channel minimum/maximum scaling lists read throughout.
            if (parentController == null)
            {
                throw new ArgumentNullException("parentController", "parentController can't be null");
            }
            AutoScaleAction = CommandParameter.Create(this, _AutoScaleActionId, UserStrings.ImageDisplayLayers_AutoScaleDisplayName, UserStrings.ImageDisplayLayers_AutoScaleDescription,_AutoScale);
            // The palette starts at enum value 0. Changes to it are acted on only after Setup
            // subscribes _HandleImageColorPropertyChanged.
            ImageColor = FixedEnumParameter<ImagePalette>.Create(null, _ImageColorId, UserStrings.MultiWell_ImageColorDisplayName, UserStrings.MultiWell_ImageColorDescription, 0);
            // A missing layer is replaced by an empty overlay layer, so Setup can always append
            // two non-null overlay tabs after the channel tabs.
            ObjectOverlay = objectOverlay ?? new OverlayDisplayLayer();
            RegionDrawing = regionDrawing ?? new OverlayDisplayLayer();
            // The scale bar belongs to the parent; this view model only swaps which render setting
            // is attached to it.
            IntensityScaleBar = parentController.IntensityScaleBar;
            _parentController = parentController;
            // The bottom bar stays hidden until Setup shows it and _UpdateDropDownList keeps it in
            // step with channel visibility.
            IsBottomBarVisible = ValueParameter<bool>.Create(this, _BottomBarVisibilityId, string.Empty, string.Empty, false);
            ThumbTabsCollection = SelectableCollectionParameter<DisplayLayerBase>.Create(this, _ThumbTabsCollectionId, string.Empty, string.Empty);
            DropDownListCollection = SelectableCollectionParameter<DisplayLayerBase>.Create(this, _ThumbTabsDropDownListId, string.Empty, UserStrings.ImageDisplayLayers_ThumbTabDropDownListDescription);
            RenderSettings = SelectableCollectionParameter<ChannelRenderSettings>.Create(this, _RenderSettingId, string.Empty, string.Empty);

            // Index 0 is treated as the setting first attached to the scale bar;
            // _UpdateIntensityScaleBar removes RenderSettings[_oldSelectedIndex] before adding the
            // newly selected one.
            _oldSelectedIndex = 0;
        }

        //*********************************************************************
        // Property:  ObjectOverlay
        //*********************************************************************
        public OverlayDisplayLayer ObjectOverlay { get; private set; }

        //*********************************************************************
        // Property:  RegionDrawing
        //*********************************************************************
        public OverlayDisplayLayer RegionDrawing { get; private set; }

        #region  Channel Tab And Drop Down List
        //*********************************************************************
        // Property:  ThumbTabsCollection
        //*********************************************************************
        public SelectableCollectionParameter<DisplayLayerBase> ThumbTabsCollection { get; private set; }
        //*********************************************************************
        // Property:  DropDownListCollection
        //*********************************************************************
        public SelectableCollectionParameter<DisplayLayerBase> DropDownListCollection { get; private set; }
        //*********************************************************************
        // Property:  SelectedWavelengthMaximumValue
        //*********************************************************************
        public int SelectedWavelengthMaximumValue { get; private set; }
        //*********************************************************************
        // Property:  SelectedWavelengthMinimumValue
        //*********************************************************************
        public int SelectedWavelengthMinimumValue { get; private set; }
        #endregion

        //*********************************************************************
        // Property:  IntensityScaleBar
        //*********************************************************************
        public IntensityScaleController IntensityScaleBar { get; private set; }

        //*********************************************************************
        // Property:  ImageColor
        //*********************************************************************
        public FixedEnumParameter<ImagePalette> ImageColor { get; private set; }

        //*********************************************************************
        // Property:  AutoScaleAction
        //*********************************************************************
        public CommandParameter AutoScaleAction { get; private set; }

        //*********************************************************************
        // Property:  AreAllWavelengthsHidden
        //*********************************************************************
        public bool AreAllWavelengthsHidden
        {
            get
            {
                // Before Setup there are no tabs, and the property reports false rather than "all
                // hidden".
                if (ThumbTabsCollection.Count == 0)
                {
                    return false;
                }
                // Only channel tabs are checked, because OfType skips the overlay tabs; the result
                // is true only when every channel tab is off. Example: channel values false, true,
                // false make Any true, so the property returns false.
                var areWavelengthsHidden = ThumbTabsCollection.OfType<ChannelDisplayLayer>().Any(tab => tab.Layer.GetValue());
                return !areWavelengthsHidden;
            }
        }

        //*********************************************************************
        // Property:  RenderSettings
        //*********************************************************************
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public SelectableCollectionParameter<ChannelRenderSettings> RenderSettings { get; private set; }

        //*********************************************************************
        // Property:  IsBottomBarVisible
        //*********************************************************************
        public ValueParameter<bool> IsBottomBarVisible { get; private set; }

        //*********************************************************************
        // Method:  UpdateSelectedWavelength
        //*********************************************************************
        public void UpdateSelectedWavelength(double selectedWavelengthForFind)
        {
            // Each wavelength is floored and compared exactly with the argument, so a stored 488.7
            // matches 488 but an argument of 488.5 matches nothing. When nothing matches,
            // FirstOrDefault gives null and the check below expects IndexOf to report -1.
            int index = RenderSettings.IndexOf(RenderSettings.FirstOrDefault(s => Math.Floor(s.ColorFunction.Wavelength.GetValue()).Equals(selectedWavelengthForFind)));

            // The wavelength doesn't exist 
            if (index == -1)
            {
                return;
            }

            foreach (var thumbTabBase in ThumbTabsCollection.OfType<ChannelDisplayLayer>())
            {
                // The tab's position in the whole collection is compared with the RenderSettings
                // position. These agree because Setup adds the channel tabs first, in
                // RenderSettings order. As a result only the matching channel is shown, and every
                // other channel is hidden.
                bool isVisible = ThumbTabsCollection.IndexOf(thumbTabBase) == index;
                thumbTabBase.Layer.SetValue(isVisible);
                // Each tab's new visibility is copied into the render settings that share its
                // channel name.
                _SetChannelIsDisplayed(thumbTabBase.Layer.DisplayName, isVisible);
            }

            // The tab values were set directly here, so listeners must be told that the all-hidden
            // state may have changed.
            RaisePropertyChangedEvent("AreAllWavelengthsHidden");
        }

        //*********************************************************************
        // Method:  UpdateThumbTab
        //*********************************************************************
        private void _UpdateThumbTab()
        {
            // This relies on the channel tabs occupying positions 0 to RenderSettings.Count-1 of
            // ThumbTabsCollection in RenderSettings order, which holds only after Setup.
            for (int i = 0; i < RenderSettings.Count; i++)
            {
                ThumbTabsCollection[i].Layer.SetValue(RenderSettings[i].IsDisplayed.GetValue());
            }
            RaisePropertyChangedEvent("AreAllWavelengthsHidden");
        }

        //*********************************************************************
        // Method:  UpdateUiSettings
        //*********************************************************************
        public void UpdateUiSettings()
        {
            // With no render settings there is nothing to sync. The order that follows matters:
            // tabs are synced first so the drop-down sees current visibility, then the scale bar,
            // and finally the palette is written back into the selected setting.
            if (RenderSettings.Count == 0)
            {
                return;
            }
            _UpdateThumbTab();
            _UpdateDropDownList();
            _UpdateIntensityScaleBar();
            _SetPlaneColorMode(ImageColor.EnumValue);
        }

        //*********************************************************************
        // Method:  Setup
        //*********************************************************************
        public void Setup()
        {
            // Channel tabs are built from RenderSettings, so it must be filled before Setup.
            if (RenderSettings.Count == 0)
            {
                throw new PellalinNXViewModelsFailureException("The RenderSettings should be set up first.");
            }
            // After a first Setup the tab collection is non-empty, so any second call ends here.
            if (ThumbTabsCollection.Count != 0)
            {
                throw new PellalinNXViewModelsFailureException("Should only call setup once.");
            }
            IsBottomBarVisible.SetValue(true);
            // The same ChannelDisplayLayer instance is added to both collections, so a change made
            // through the tab or the drop-down is the same object change. Its own change events
            // feed visibility back into RenderSettings.
            foreach (var channelDisplayLayer in RenderSettings.Select(ChannelDisplayLayer.Create))
            {
                ThumbTabsCollection.Add(channelDisplayLayer);
                DropDownListCollection.Add(channelDisplayLayer);
                channelDisplayLayer.PropertyChanged += _HandleThumbTabChannelSettingPropertyChanged;
            }
            // Overlays go only into the tabs, and after the channels, which keeps channel tab
            // positions equal to RenderSettings positions.
            ThumbTabsCollection.Add(ObjectOverlay);
            ThumbTabsCollection.Add(RegionDrawing);
            DropDownListCollection.PropertyChanged += _HandleDropDownListCollectionPropertyChanged;
            ImageColor.PropertyChanged += _HandleImageColorPropertyChanged;
            // If either scaling list is too short for the selected index, the min/max properties
            // keep their previous values (0 on first use).
            if (_parentController.MinimumScalingValueList.Count > DropDownListCollection.SelectedIndex &&
                 _parentController.MaximumScalingValueList.Count > DropDownListCollection.SelectedIndex)
            {
                SelectedWavelengthMinimumValue = _parentController.MinimumScalingValueList[DropDownListCollection.SelectedIndex];
                SelectedWavelengthMaximumValue = _parentController.MaximumScalingValueList[DropDownListCollection.SelectedIndex];
            }
        }

        //*********************************************************************
        // Method:  _AutoScale
        //*********************************************************************
        private void _AutoScale(object obj)
        {
            var minimumValueList = _parentController.MinimumScalingValueList;
            var maximumValueList = _parentController.MaximumScalingValueList;

            int index = DropDownListCollection.SelectedIndex;
            // Because they start as sentinels, Math.Min/Math.Max simply adopt the list values.
            // When a list is too short, int.MaxValue and int.MinValue are passed on unchanged to
            // the adjustment.
            int rangeMin = int.MaxValue;
            int rangeMax = int.MinValue;
            if ((minimumValueList.Count > index) && (maximumValueList.Count > index))
            {
                rangeMin = Math.Min(rangeMin, minimumValueList[index]);
                rangeMax = Math.Max(rangeMax, maximumValueList[index]);
            }

            var scaleRange = WellImageDisplayViewModel.CalculateAutoScaleAdjustment(rangeMin, rangeMax);
            // The computed range is applied to the scale bar's first render setting, which
            // _UpdateIntensityScaleBar keeps set to the selected channel's setting.
            var renderSetting = IntensityScaleBar.RenderSettings[0];
            IntensityScaleController.ResetScaling(renderSetting, scaleRange.Min, scaleRange.Max);
        }

        //*********************************************************************
        // Method:  _HandleDropDownListCollectionPropertyChanged
        //*********************************************************************
        private void _HandleDropDownListCollectionPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // The scale bar is swapped only when the selection actually moved, but the colour
            // property is refreshed on every change of the drop-down collection.
            if (_oldSelectedIndex != DropDownListCollection.SelectedIndex)
            {
                _UpdateIntensityScaleBar();
            }
            RaisePropertyChangedEvent("ByWavelengthSettingColor");
        }

        //*********************************************************************
        // property: ByWavelengthSettingColor
        //*********************************************************************
        public double ByWavelengthSettingColor
        {
            get
            {
                // This returns 0 when there is no valid selection, for example with SelectedIndex
                // -1 or an index past the end of RenderSettings.
                return DropDownListCollection == null || DropDownListCollection.SelectedIndex < 0 || DropDownListCollection.SelectedIndex >= RenderSettings.Count
                    ? 0
                    : RenderSettings[DropDownListCollection.SelectedIndex].ColorFunction.Wavelength.GetValue();
            }
        }

        //*********************************************************************
        // Method:  _UpdateIntensityScaleBar
        //*********************************************************************
        private void _UpdateIntensityScaleBar()
        {
            // This uses the same length guard as Setup; when the lists are too short, the previous
            // min/max values remain.
            if (_parentController.MinimumScalingValueList.Count > DropDownListCollection.SelectedIndex &&
                                    _parentController.MaximumScalingValueList.Count > DropDownListCollection.SelectedIndex)
            {
                SelectedWavelengthMinimumValue = _parentController.MinimumScalingValueList[DropDownListCollection.SelectedIndex];
                SelectedWavelengthMaximumValue = _parentController.MaximumScalingValueList[DropDownListCollection.SelectedIndex];
            }

            // The old setting is removed before the new one is added. _oldSelectedIndex is updated
            // afterwards, so the next swap removes the setting added here.
            IntensityScaleBar.RemoveRenderSettings(RenderSettings[_oldSelectedIndex]);
            IntensityScaleBar.AddRenderSettings(RenderSettings[DropDownListCollection.SelectedIndex]);

            _oldSelectedIndex = DropDownListCollection.SelectedIndex;
            // The palette follows the colour mode stored in the newly selected channel's setting.
            _SetImageColor(RenderSettings[DropDownListCollection.SelectedIndex].ColorFunction.PlaneColorMode);
            // This runs last, so the percentages use the newly selected channel's pixel limits and
            // scaling range.
            _SetScaleControllerRange();
        }

        //*********************************************************************
        // Method:  _SetImageColor
        //*********************************************************************
        private void _SetImageColor(FixedEnumParameter<ColorMode> colorMode)
        {
            ImageColor.EnumValue = ImagePaletteExtensions.ToImagePalette(colorMode.EnumValue);
        }

        //*********************************************************************
        // Method:  _ConvertScaleIntensityToRangePercent
        //*********************************************************************
        private double _ConvertScaleIntensityToRangePercent(int intensity)
        {
            // This gives the intensity as a percent of the selected channel's scaling range.
            // Example: min 100, max 4100 and intensity 1100 give 100*1000/4000 = 25. A value
            // outside the range yields a percent below 0 or above 100.
            if (_parentController.MinimumScalingValueList.Count > DropDownListCollection.SelectedIndex
                && _parentController.MaximumScalingValueList.Count > DropDownListCollection.SelectedIndex)
            {
                int scalingRange = _parentController.MaximumScalingValueList[DropDownListCollection.SelectedIndex] -
                                   _parentController.MinimumScalingValueList[DropDownListCollection.SelectedIndex];
                // A zero-width range, or scaling lists too short for the selection, yields 0
                // instead of dividing by zero.
                if (scalingRange == 0)
                {
                    return 0;
                }

                return 100.0 * (intensity - _parentController.MinimumScalingValueList[DropDownListCollection.SelectedIndex]) / scalingRange;
            }
            return 0;
        }

        //*********************************************************************
        // Method:  _SetScaleControllerRange
        //*********************************************************************
        private void _SetScaleControllerRange()
        {
            // The selected setting's fixed-range pixel limits become the scale bar's low and high
            // percentages.
            int minimumPixelValue = RenderSettings[DropDownListCollection.SelectedIndex].FixedRangeScaleFunction.MinimumPixelValue.GetValue();
            int maximumPixelValue = RenderSettings[DropDownListCollection.SelectedIndex].FixedRangeScaleFunction.MaximumPixelValue.GetValue();

            double minimumValuePercent = _ConvertScaleIntensityToRangePercent(minimumPixelValue);
            double maxiumValuePercent = _ConvertScaleIntensityToRangePercent(maximumPixelValue);
            IntensityScaleBar.LowRangePercent.SetValue(minimumValuePercent);
            IntensityScaleBar.HighRangePercent.SetValue(maxiumValuePercent);
        }

        //*********************************************************************
        // Method:  _HandleThumbTabChannelSettingPropertyChanged
        //*********************************************************************
        private void _HandleThumbTabChannelSettingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A sender that is not a display layer skips the render-setting update, but still
            // triggers the all-hidden notification and the drop-down check.
            var displayLayer = sender as DisplayLayerBase;
            if (displayLayer != null)
            {
                _SetChannelIsDisplayed(displayLayer.Layer.DisplayName, displayLayer.Layer.GetValue());
                // This raises the internal event name so listeners can react specifically to a tab
                // visibility change.
                RaisePropertyChangedEvent(ThumbTabChannelSettingChanged);
            }

            RaisePropertyChangedEvent("AreAllWavelengthsHidden");
            // A tab change may have hidden the channel currently selected in the drop-down, so the
            // selection is re-checked.
            _UpdateDropDownList();
        }

        //*********************************************************************
        // Method:  _UpdateDropDownList
        //*********************************************************************
        private void _UpdateDropDownList()
        {
            IEnumerable<DisplayLayerBase> channelLayers = ThumbTabsCollection.Where(t => t is ChannelDisplayLayer);

            // This picks the first visible channel in tab order, or null when every channel is
            // hidden.
            var selectedTab = channelLayers.FirstOrDefault(t => t.Layer.GetValue());

            // The bottom bar is shown only while at least one channel is visible.
            IsBottomBarVisible.SetValue(selectedTab != null);
            // The current selection is kept while it is still visible; otherwise it moves to the
            // first visible channel. If none is visible, the selection stays where it is.
            if (DropDownListCollection.SelectedParameter.Layer.GetValue())
            {
                return;
            }

            if (selectedTab != null)
            {
                DropDownListCollection.SelectedParameter = selectedTab;
            }
        }

        //*********************************************************************
        // Method:  _SetChannelIsDisplayed
        //*********************************************************************
        private void _SetChannelIsDisplayed(string channelName, bool? isDisplayed)
        {
            // A null value means there is nothing to apply, so the settings are left unchanged.
            if (!isDisplayed.HasValue)
            {
                return;
            }
            // Every setting with that channel name is updated; an unknown name updates nothing.
            foreach (var item in RenderSettings.Where(chanelRenderSetting => chanelRenderSetting.ChannelName.GetValue() == channelName))
            {
                item.IsDisplayed.SetValue(isDisplayed.Value);
            }
        }

        //*********************************************************************
        // Method:  Close
        //*********************************************************************
        public void Close()
        {
            // Close reverses the subscriptions made in Setup. Removing the handler from the
            // overlay tabs has no effect, since removing a handler that was never added does
            // nothing.
            IsBottomBarVisible.SetValue(false);
            DropDownListCollection.PropertyChanged -= _HandleDropDownListCollectionPropertyChanged;
            ImageColor.PropertyChanged -= _HandleImageColorPropertyChanged;
            foreach (var thumbTabBase in ThumbTabsCollection)
            {
                thumbTabBase.PropertyChanged -= _HandleThumbTabChannelSettingPropertyChanged;
            }
            if (IntensityScaleBar != null && IntensityScaleBar.RenderSettings != null)
            {
                // This clears all of the shared scale bar's render settings, not only the one this
                // view model attached.
                IntensityScaleBar.RenderSettings.Clear();
            }
        }

        //*********************************************************************
        // Method:  _HandleImageColorPropertyChanged
        //*********************************************************************
        private void _HandleImageColorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A user's palette choice is written into the selected channel's plane colour mode.
            _SetPlaneColorMode(ImageColor.EnumValue);
        }

        //*********************************************************************
        // Method:  _SetPlaneColorMode
        //*********************************************************************
        private void _SetPlaneColorMode(ImagePalette color)
        {
            // With no render settings there is no selected setting to write into.
            if (RenderSettings.Count <= 0)
            {
                return;
            }

            // The palette is converted back to a ColorMode; this is the reverse of the conversion
            // in _SetImageColor.
            var fixedEnumParameter = RenderSettings[DropDownListCollection.SelectedIndex].ColorFunction.PlaneColorMode;
            fixedEnumParameter.EnumValue = color.ToColorMode();
        }

        #region Fields
        const string _AutoScaleActionId = "AutoScaleActionId";
        const string _ImageColorId = "ImageColorId";
        const string _RenderSettingId = "RenderSettingId";
        const string _ThumbTabsCollectionId = "_ThumbTabsCollectionId";
        const string _ThumbTabsDropDownListId = "ThumbTabsDropDownListId";
        const string _BottomBarVisibilityId = "BottomBarVisibilityId";
        /// <summary>
        /// This is the property name raised from _HandleThumbTabChannelSettingPropertyChanged.
        /// </summary>
        internal const string ThumbTabChannelSettingChanged = "ThumbTabChannelSettingChanged";

        /// <summary>
        /// This is the drop-down index whose render setting is currently attached to the scale bar.
        /// </summary>
        private int _oldSelectedIndex;
        private readonly IScaleController _parentController;

        #endregion
    }
}

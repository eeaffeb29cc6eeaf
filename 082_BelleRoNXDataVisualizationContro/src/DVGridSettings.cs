/*
 * Holds an image grid's display settings as parameters of one suite: render settings for each
 * channel, a shared scaling mode, single and split view flags, grid size, and the current time, Z
 * and stage steps. UpdateRenderSettingsUsingChannels fits the channel list to a channel dictionary
 * while keeping earlier values, rewires the change handlers and reapplies the scaling mode, then
 * writes each channel's name, wavelength and mask flag. Once a resize has attached the handlers,
 * changes to a channel are raised again from this suite with the channel's index, and the
 * displayed-channel count is recounted. A chosen scaling mode is applied later to every channel
 * that is not a binary mask.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Linq;
using BelleRo.Globals;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

namespace BelleRo.NX.DataVisualizationControls
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class DVGridSettings : ParameterSuite
    {
        /// <summary>
        /// Id under which IsInSingleMode is created, so stored settings refer to that flag by this
        /// string.
        /// </summary>
        private const string _ToggleSingleParameterName = "ToggleSingle";
        /// <summary>
        /// Id under which IsInSplitView is created.
        /// </summary>
        private const string _ToggleSplitViewName = "ToggleSplitView";
        public MultiChannelRenderSettings RenderSettingsForAll { get; private set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public SelectableCollectionParameter<ChannelRenderSettings> RenderSettings { get; set; }
        
        public FixedEnumParameter<ScalingMode> SelectedScalingMode { get; private set; }

        public ValueParameter<bool> IsInSplitView { get; private set; }
        public ValueParameter<bool> IsInSingleMode { get; private set; }
        public CommandParameter SetToSingleMode { get; private set; }
        public CommandParameter SetToMultipleViewMode { get; private set; }
        public ValueParameter<int> DisplayedRows { get; private set; }
        public ValueParameter<int> DisplayedColumns { get; private set; }

        public FixedEnumParameter<DisplayViewMode> CurrentViewMode { get; private set; }

        public ValueParameter<int> CurrentTimeStep { get; private set; }

        public ValueParameter<int> CurrentZStep { get; private set; }

        public ValueParameter<int> CurrentStagePosition { get; private set; }

        public CommandParameter SetScalingMode { get; private set; }

        public ValueParameter<int> DisplayedChannelCount { get; private set; }

        /// <summary>
        /// Scratch copy that holds the channel values while RenderSettings is resized, so they can
        /// be written back afterwards.
        /// </summary>
        private CollectionParameter<ChannelRenderSettings> _PreservedRenderSettings { get; set; }

        public DVGridSettings(string id)
            : base(id, UserStrings.GridRenderSettingsDisplayName)
        {
            RenderSettingsForAll = new MultiChannelRenderSettings(new SaturationMarkerProcessor());
            
            RenderSettings = SelectableCollectionParameter<ChannelRenderSettings>.Create(this, "RenderSettings", "Render Settings", "Render Settings");
            RenderSettings.GetDefaultCollectionView();
            _PreservedRenderSettings = CollectionParameter<ChannelRenderSettings>.Create(this, "PreservedRenderSettings", "Preserved Render Settings", "Preserved Render Settings");
            // Starts at Fixed; _OnSetScalingMode runs on changes and pushes the mode to the
            // channel settings.
            SelectedScalingMode = FixedEnumParameter<ScalingMode>.Create(this, "SelectedScalingMode", "Mode", "mode", Facets.DefaultFlags, (int) ScalingMode.Fixed, _OnSetScalingMode);
            // Command form of the scaling choice: its argument is a mode name string that
            // _SetScalingMode maps to SelectedScalingMode.
            SetScalingMode = CommandParameter.Create(this, "SetScalingMode", string.Empty, string.Empty, _SetScalingMode);

            IsInSingleMode = ValueParameter<bool>.Create(this, _ToggleSingleParameterName, UserStrings.SingleModeDisplayName, UserStrings.SingleModeDescription, Facets.DefaultFlags, false);
        
            SetToSingleMode = CommandParameter.Create(this, "SetToSingle", "Set to single view", "Set the image grid view mode to single image", _SetToSingleMode);

            IsInSplitView = ValueParameter<bool>.Create(this, _ToggleSplitViewName, UserStrings.ViewIsInSplitViewName, UserStrings.ViewIsInSplitViewDescription, false);
            // Keeps IsInSingleMode following the split-view flag.
            IsInSplitView.ValuePropertyChanged += _HandleIsInSplitViewValuePropertyChanged;
            SetToMultipleViewMode = CommandParameter.Create(this, "SetToMultipleView", "Set to multiple view mode", "Set the image grid view mode to display multiple images", _SetToMultipleViewMode);
            // Unlike the other parameters, this one is created with a null owner rather than this
            // suite; it is filled by _HandleChannelIsDisplayedChanged.
            DisplayedChannelCount = ValueParameter<int>.Create(null, "DisplayedChannelCount", string.Empty,
                                                               string.Empty, 0);
            // Rows and columns start at 3 and are held to at least 1.
            DisplayedRows = ValueParameter<int>.Create(this, "DisplayedRows", UserStrings.DisplayedRowsDisplayName, UserStrings.DisplayedRowsDescription, Facets.DefaultFlags, 3, new FixedLimitInt(1, int.MaxValue));
            DisplayedColumns = ValueParameter<int>.Create(this, "DisplayedColumns", UserStrings.DisplayedColumnsDisplayName, UserStrings.DisplayedColumnsDescription, Facets.DefaultFlags, 3, new FixedLimitInt(1, int.MaxValue));

            // Step indices start at 0 and cannot go negative.
            CurrentTimeStep = ValueParameter<int>.Create(this, "CurrentTimeStep", UserStrings.DisplayedRowsDisplayName, UserStrings.DisplayedRowsDescription, Facets.DefaultFlags, 0, new FixedLimitInt(0, int.MaxValue));
            CurrentZStep = ValueParameter<int>.Create(this, "CurrentZStep", UserStrings.DisplayedRowsDisplayName, UserStrings.DisplayedRowsDescription, Facets.DefaultFlags, 0, new FixedLimitInt(0, int.MaxValue));
            CurrentStagePosition = ValueParameter<int>.Create(this, "CurrentStagePosition", UserStrings.DisplayedRowsDisplayName, UserStrings.DisplayedRowsDescription, Facets.DefaultFlags, 0, new FixedLimitInt(0, int.MaxValue));
            CurrentViewMode = FixedEnumParameter<DisplayViewMode>.Create(this, "ViewMode", UserStrings.ViewModeDisplayName, UserStrings.ViewModeDescription, Facets.DefaultFlags, (int)DisplayViewMode.Blended);
            // Any change to CurrentViewMode calls _SetViewMode, which clears single mode when the
            // value itself changed.
            IsInSingleMode.AddDependencyOn(CurrentViewMode, _SetViewMode);
        }

        private void _HandleIsInSplitViewValuePropertyChanged(object sender, ValuePropertyChangedEventArgs e)
        {
            if (e.NewValue!=null && e.NewValue != e.OldValue)
            {
                // The new split-view value is passed to IsInSingleMode unchanged.
                bool invertedVal = (bool) e.NewValue;
                IsInSingleMode.SetValue(invertedVal);
            }
        }

        private void _SetScalingMode(object obj)
        {
            string param = obj as string;
            // A null, non-string or unknown argument matches no case and leaves the mode as it
            // was.
            switch (param)
            {
            case "Fixed":
                SelectedScalingMode.EnumValue = ScalingMode.Fixed;
                break;
            case "ByPercent":
                SelectedScalingMode.EnumValue = ScalingMode.ByPercent;
                break;
            case "ByCamera":
                SelectedScalingMode.EnumValue = ScalingMode.ByCamera;
                break;

            }
        }

        private void _OnSetScalingMode(ValueParameter<int> obj)
        {
            // Queues the update through AppContext.BeginInvoke, so it runs later and not inside
            // the parameter's change callback.
            AppContext.BeginInvoke(new System.Action<ValueParameter<int>>(_SetScalingModes), obj);
        }

        private void _SetScalingModes(ValueParameter<int> obj)
        {
            FixedEnumParameter<ScalingMode> scalingMode = obj as FixedEnumParameter<ScalingMode>;
            // The callback may pass a parameter of another type; then, or with no render settings
            // yet, nothing changes.
            if (scalingMode == null || RenderSettings == null)
            {
                return;
            }
            // Channels marked BinaryMask are skipped so a mask keeps its mask scaling.
            foreach (
                ChannelRenderSettings renderSettings in
                    RenderSettings.Where(
                        setting => setting.SelectedScalingFunction.EnumValue != ScalingFunction.BinaryMask))
            {
                renderSettings.SelectedScalingFunction.EnumValue =
                    ChannelRenderSettings.ScalingModeToScalingFunction(scalingMode.EnumValue);
            }    
        }

        private void _SetViewMode(Facets facets)
        {
            // Only a change to the value facet leaves single mode; changes to other facets of the
            // view mode are ignored.
            if (facets == Facets.Value)
            {
                IsInSingleMode.SetValue(false);
            }
        }
        
        private void _SetToSingleMode( object obj)
        {
            IsInSingleMode.Value = true;
        }

        private void _SetToMultipleViewMode(object obj)
        {
            IsInSingleMode.Value = false;
        }
        private void _UpdateNumberOfRenderSettings(int desiredChannelCount)
        {

            // The current values are saved first because Resize replaces the collection's
            // contents; ExactSize makes the saved copy match the current count.
            _PreservedRenderSettings.CopyValuesFrom(RenderSettings, DestinationResizeMode.ExactSize);
            foreach (
                ChannelRenderSettings renderSettings in RenderSettings
                )
            {
                // Handlers are removed before the resize and added again to every item afterwards,
                // so a channel that survives the resize is not subscribed twice.
                renderSettings.PropertyChanged -= _HandleChannelChanged;
                renderSettings.IsDisplayed.PropertyChanged -= _HandleChannelIsDisplayedChanged;
            }
            RenderSettings.Resize(desiredChannelCount);
            // Writes the saved values back onto the resized list, so existing channels keep their
            // settings after a change in count.
            RenderSettings.CopyValuesFrom(_PreservedRenderSettings, DestinationResizeMode.None);
            foreach (
                ChannelRenderSettings renderSettings in RenderSettings
                )
            {
                renderSettings.PropertyChanged += _HandleChannelChanged;
                renderSettings.IsDisplayed.PropertyChanged += _HandleChannelIsDisplayedChanged;
            }
            foreach (
                ChannelRenderSettings renderSettings in
                    RenderSettings
                )
            {
                // Unlike _SetScalingModes, this applies the mode to every channel, masks included;
                // UpdateRenderSettingsUsingChannel sets BinaryMask again for mask channels later.
                renderSettings.SelectedScalingFunction.EnumValue =
                    ChannelRenderSettings.ScalingModeToScalingFunction(SelectedScalingMode.EnumValue);
            }
            // Recounts the displayed channels for the new list; with a null sender the reported
            // channel index is 0.
            _HandleChannelIsDisplayedChanged(null, new System.ComponentModel.PropertyChangedEventArgs("Value"));
        }

        private void _HandleChannelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // If the sender is not found the index stays 0; if it appears twice, the last match
            // wins.
            int channelNum = 0;
            for (int i = 0; i < RenderSettings.Count; i++)
            {
                if(RenderSettings[i] == sender)
                {
                    channelNum = i;
                }
            }
            RaisePropertyChangedEvent(new ChannelChangedPropertyChangedEventArgs("RenderSettings", channelNum));
        }

        private void _HandleChannelIsDisplayedChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to the IsDisplayed value count; other property changes are ignored.
            if (e.PropertyName == "Value")
            {
                 int Displayed = 0;
                 int channelNum = 0;
                 for (int i = 0; i < RenderSettings.Count; i++)
                 {
                   if (RenderSettings[i].IsDisplayed == sender)
                     {
                    	channelNum = i;
                     }
                   // Example: with IsDisplayed flags true, false, true, true, Displayed ends at 3.
                   if (RenderSettings[i].IsDisplayed.GetValue())
                   {
                     Displayed++;
                   }
                 }
                DisplayedChannelCount.SetValue(Displayed);
                RaisePropertyChangedEvent(new ChannelChangedPropertyChangedEventArgs("DisplayedChannelCount", channelNum));
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public int VisibleChannelToDatasetChannel(int visibleChannelIndex)
        {
            // -1 passes through as meaning no channel.
            if (visibleChannelIndex == -1)
            {
                return -1;
            }
            // Counts down once for each displayed channel and returns the index where the count
            // goes below zero. Example: flags true, false, true, true and a visible index of 1
            // give 0 at index 0 and -1 at index 2, so 2 is returned. Any other negative input
            // returns the first displayed channel.
            for (int currentDatasetChannelIndex = 0; currentDatasetChannelIndex < RenderSettings.Count; currentDatasetChannelIndex++)
            {
               
                BelleRo.Utilities.Parameters.ValueParameter<bool> isDisplayedParameter = RenderSettings[currentDatasetChannelIndex].IsDisplayed;
                if (isDisplayedParameter != null && isDisplayedParameter.GetValue())
                {
                    visibleChannelIndex--;
                    if (visibleChannelIndex < 0)
                    {
                        return currentDatasetChannelIndex;
                    }
                }
            }
            // This is an error condition - the function should have returned by now, but if we reach this line, the caller attempted
            //   to pass too large a visibleChannelIndex
           throw new System.ArgumentOutOfRangeException("visibleChannelIndex", "visible channel index has no Dataset equivalent");
        }

        public void UpdateRenderSettingsUsingChannel(Channel channel)
        {
            // The channel's Step is used directly as the list index, so it must be within the
            // current count; a null channel throws.
            int channelIndex = channel.Step;
            RenderSettings[channelIndex].ColorFunction.Wavelength.SetValue(channel.Wavelength);
            if (channel.Name == null)
            {
                // A missing name becomes "Channel" plus the index, for example "Channel2".
                RenderSettings[channelIndex].ChannelName.SetValue(string.Concat("Channel", channelIndex));
            }
            else
            {
                RenderSettings[channelIndex].ChannelName.SetValue(channel.Name);
            }
            // A channel that is not a mask keeps its current scaling function.
            if (channel.IsMask)
            {
                RenderSettings[channelIndex].SelectedScalingFunction.EnumValue = ScalingFunction.BinaryMask;
            }
        }

        public void UpdateRenderSettingsUsingChannels(IDictionary<int, Channel> channels)
        {
            // A null dictionary leaves all settings unchanged.
            if (channels == null)
            {
                return;
            }
            // The list is sized to the number of entries, but each channel is placed by its Step,
            // not by its dictionary key.
            _UpdateNumberOfRenderSettings(channels.Count);
            foreach (var channel in channels.Keys)
            {
                UpdateRenderSettingsUsingChannel(channels[channel]);
            }
            // If no channel is shown after the update, the first channel is made visible so the
            // grid has something to display.
            if (DisplayedChannelCount.GetValue() == 0 && channels.Count > 0)
            {
                RenderSettings[0].IsDisplayed.Value = true;
            }
        }

        public override void FromXml(XElement xmlElement)
        {
            // Runs after the base load so that the value read back is the loaded one.
            base.FromXml(xmlElement);

            //Setting this value forces that the ViewMode will be set correctly
            IsInSingleMode.SetValue(IsInSingleMode.GetValue());
        }

    }

    /// <summary>
    /// Event arguments that also carry the index of the channel that changed, so listeners can
    /// update that channel alone.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class ChannelChangedPropertyChangedEventArgs : System.ComponentModel.PropertyChangedEventArgs
    {
        public int ChannelNumber { get; private set; }
        
        public ChannelChangedPropertyChangedEventArgs(string propertyName, int channelNumber) : base(propertyName)
        {
            ChannelNumber = channelNumber;
        }
    }
}

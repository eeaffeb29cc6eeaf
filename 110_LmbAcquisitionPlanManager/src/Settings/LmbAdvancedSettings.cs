/*
 * Groups a collection of on/off items into one displayable setting. Any item's property change is
 * re-raised as a change of SettingsItems, so watchers of the group see item edits. The summary
 * lists one row per non-null item, with its display name and "On" or "Off".
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;

namespace LmbAcquisitionPlanManager.Settings
{
    public class LmbAdvancedSettings : IDisplayableSetting
    {
        public LmbAdvancedSettings(ObservableCollection<LmbAdvancedSettingsItem> settings, string displayName = "Advanced Settings")
        {
            SettingsItems = settings;
            mDisplayName = displayName;
            // Only items present at construction are subscribed; items added to the collection
            // later do not forward their changes. Null entries are skipped here and in the
            // summary.
            foreach (var item in settings)
            {
                if (item != null)
                {
                    item.PropertyChanged += ItemPropertyChanged;
                }
            }
        }

        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("SettingsItems");
        }

        public ObservableCollection<LmbAdvancedSettingsItem> SettingsItems { get; private set; }
        
        public override string DisplayName
        {
            get { return mDisplayName; }
        }
        
        public override IParameterBase ParameterSummary
        {
            get
            {
                // The suite is always named "DisplayName"; the group's own display name, which
                // defaults to "Advanced Settings", is set separately on it.
                var displayNameSuite = new ParameterSuite("DisplayName") { DisplayName = DisplayName };
                foreach (var setting in SettingsItems)
                {
                    if (setting != null)
                    {
                        displayNameSuite.AddParameter(new ValueParameter(null, setting.DisplayName, setting.DisplayName, setting.ShortSummary, string.Empty));
                    }
                }
                return displayNameSuite;
            }
        }

        private readonly string mDisplayName;
    }
}

/*
 * Represents one named on/off option whose selection can be pushed elsewhere through an optional
 * setter callback. Its summaries report "On" or "Off".
 */
using System;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;

namespace LmbAcquisitionPlanManager.Settings
{
    public class LmbAdvancedSettingsItem : IDisplayableSetting
    {
        private readonly string mDisplayName;

        private bool mSelected;
        /// <summary>
        /// Receives every new IsSelected value. The two shorter constructors leave it null, and
        /// then only the local flag changes.
        /// </summary>
        private Action<bool> mSetter;

        public LmbAdvancedSettingsItem(string name)
            : this(name, false)
        {
        }

        public LmbAdvancedSettingsItem(string name, bool isSelected)
        {
            mSelected = isSelected;
            mDisplayName = name;
        }

        public LmbAdvancedSettingsItem(string name, bool isSelected, Action<bool> setter)
            : this(name, isSelected)
        {
            mSetter = setter;
        }

        public bool IsSelected
        {
            get { return mSelected; }
            // Raises the notification before calling the setter, and does both even when the value
            // is unchanged. An enclosing group therefore reports a SettingsItems change every
            // time.
            set
            {
                mSelected = value;
                OnPropertyChanged("IsSelected");
                if (mSetter != null)
                {
                    mSetter(value);
                }
            }
        }

        public override string DisplayName
        {
            get { return mDisplayName; }
        }

        public string ShortSummary
        {
            get
            {
                return IsSelected ? "On" : "Off";
            }
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                // One-row suite keyed by the item's display name; a selected item named "Shake"
                // gives a row "Shake" with value "On".
                var suite = new ParameterSuite(DisplayName) { DisplayName = DisplayName };
                suite.AddParameter(new ValueParameter(null, mDisplayName, mDisplayName, IsSelected ? "On" : "Off", string.Empty));
                return suite;
            }
        }
    }
}

/*
 * Wraps one advanced settings item for a view, passing its selection flag through in both
 * directions and raising a change notification when it is set.
 */
using System;
using LmbAcquisitionPlanManager.Settings;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace LmbAcquisitionPlanManager.SettingsViewModel
{
    public class LmbAdvancedSettingsItemViewModel : NotifyPropertyChanged
    {
		private readonly LmbAdvancedSettingsItem mSettings;

		public LmbAdvancedSettingsItemViewModel(LmbAdvancedSettingsItem settings)
		{
			mSettings = settings;
		}

		public Boolean IsSelected
		{
			get => mSettings.IsSelected;
			set
			{
				mSettings.IsSelected = value;
				OnPropertyChanged("IsSelected");
			}
		}

        public String DisplayName => mSettings.DisplayName;
    }
}

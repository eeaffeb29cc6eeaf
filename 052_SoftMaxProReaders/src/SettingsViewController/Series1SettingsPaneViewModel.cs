/*
 * Builds the settings pane navigation list for plate reads: wavelength settings first, then the
 * time-based entries added by the base, then automix when the settings report shake support, and
 * finally More settings when present.
 */
using System.Collections.ObjectModel;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers.SettingsViewController
{
	public class Series1SettingsPaneViewModel : MaxlineSettingsPaneViewModel
	{
		public Series1SettingsPaneViewModel(VmaxSettings vmaxSettings) : base(vmaxSettings)
		{
		}

		protected override Collection<NavigationObject> GetNavigationListForPlateSettings()
		{
			Collection<NavigationObject> navigationItems = new Collection<NavigationObject>();
			navigationItems.Add(new NavigationObject
			{
				DisplayName = mSettings.WavelengthSettings.DisplayName,
				Tag = mSettings.WavelengthSettings.GetUIClassType()
			});

			AddTimeBasedSettings(navigationItems);

			VmaxSettings vmaxSettings = mSettings as VmaxSettings;
			// Automix is listed only for VmaxSettings with shake enabled, so Emax settings and
			// settings of any other type leave it out.
			if (vmaxSettings != null && vmaxSettings.IsShakeSupported)
			{
				navigationItems.Add(new NavigationObject
				{
					DisplayName = mSettings.AutomixSettings.DisplayName,
					Tag = mSettings.AutomixSettings.GetUIClassType()
				});
			}

			if (mSettings.MoreSettings != null)
			{
				navigationItems.Add(new NavigationObject
				{
					DisplayName = mSettings.MoreSettings.DisplayName,
					Tag = mSettings.MoreSettings.GetUIClassType()
				});
			}
			return navigationItems;
		}
	}
}

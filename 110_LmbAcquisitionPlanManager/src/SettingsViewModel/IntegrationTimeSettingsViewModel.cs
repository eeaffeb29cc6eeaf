/*
 * Exposes an IntegrationTimeSettings object to a view, reading and writing its IntegrationTime
 * directly as a number or as current-culture text, and passing the summary through from the
 * settings. Unlike setters that go through PropertyHasChanged, the integration time setters only
 * raise a change notification and do not ask the pane wrapper to check timing.
 */
using System;
using System.Globalization;
using LmbAcquisitionPlanManager.Settings;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace LmbAcquisitionPlanManager.SettingsViewModel
{
	public class IntegrationTimeSettingsViewModel : NotifyPropertyChanged
	{
		private readonly IntegrationTimeSettings mSettings;
		private readonly ISettingsPaneViewModelWrapper mPaneViewModel;

		public IntegrationTimeSettingsViewModel(IntegrationTimeSettings settings, ISettingsPaneViewModelWrapper paneViewModel)
		{
			mSettings = settings;
			mPaneViewModel = paneViewModel;
		}

		public String ShortSummary() => mSettings.GetShortSummary();

		public Double IntegrationTime
		{
			get => mSettings.IntegrationTime;
			set
			{
				mSettings.IntegrationTime = value;
				OnPropertyChanged("IntegrationTime");
			}
		}

		public String IntegrationTimeString
		{
			get => mSettings.IntegrationTime.ToString(CultureInfo.CurrentCulture);
			set
			{
				// Float style accepts decimals and exponents, so "2.5" or "1e3" parse in an en-US
				// culture; unparsed text keeps the old time but still notifies.
				if (Double.TryParse(
					value,
					NumberStyles.Float,
					CultureInfo.CurrentCulture,
					out var d))
				{
					mSettings.IntegrationTime = d;
				}

				OnPropertyChanged("IntegrationTimeString");
			}
		}

	    public String IntegrationTimeMaxString => "10000";

	    public String IntegrationTimeMinString => "1";

        public Boolean HasError { get; private set; }

		public void SetErrorState(Boolean isError)
		{
			HasError = isError;
			OnPropertyChanged("HasError");
			PropertyHasChanged("SelectedInjector");
		}

		private void PropertyHasChanged(String name)
		{
			OnPropertyChanged(name);
			mPaneViewModel.CheckTiming();
		}

		public void Dispose()
		{
		}
	}
}

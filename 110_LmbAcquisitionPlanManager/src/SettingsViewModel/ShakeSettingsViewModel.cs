/*
 * Connects a view to an IShakeSettings object: mode, intensity, duration and the selection flag
 * are read from and written to it directly, and the available modes and intensities are its own
 * collections. Every setter here goes through PropertyHasChanged, so each edit raises a change
 * notification and then asks the pane wrapper to check timing.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ParadigmPlugIn.Settings;

namespace LmbAcquisitionPlanManager.SettingsViewModel
{
	public class ShakeSettingsViewModel : NotifyPropertyChanged
	{
		private readonly IShakeSettings mShakeSettings;
		private readonly ISettingsPaneViewModelWrapper mPaneViewModel;

		public ShakeSettingsViewModel(IShakeSettings settings, ISettingsPaneViewModelWrapper paneViewModel)
		{
			mPaneViewModel = paneViewModel;
			mShakeSettings = settings;
			OnPropertyChanged("ShowShakeProperties");
		}

		public ObservableCollection<Intensity> Intensities => mShakeSettings.Intensities;

		public ObservableCollection<Mode> Modes => mShakeSettings.Modes;

		public Mode Mode
		{
			get => mShakeSettings.SelectedMode;
			set
			{
				mShakeSettings.SelectedMode = value;
				PropertyHasChanged("Mode");
			}
		}

		public Intensity Intensity
		{
			get => mShakeSettings.SelectedIntensity;
			set
			{
				mShakeSettings.SelectedIntensity = value;
				PropertyHasChanged("Intensity");
			}
		}

		public Int32 Duration
		{
			get => mShakeSettings.Duration;
			set
			{
				mShakeSettings.Duration = value;
				PropertyHasChanged("Duration");
			}
		}

		public String DurationString
		{
			// The "0" format prints the whole number with no group separators, so 1200 reads as
			// "1200".
			get => mShakeSettings.Duration.ToString("0");
			set
			{
				// Text that is not an integer, such as "5.5", leaves Duration unchanged.
				if (Int32.TryParse(
					value,
					NumberStyles.Integer,
					CultureInfo.CurrentCulture,
					out var i))
				{
					mShakeSettings.Duration = i;
				}
				// Notifies with a timing check, like the Duration setter.
				PropertyHasChanged("DurationString");
			}
		}

	    public String DurationMaxString => "999";

	    public String DurationMinString => "1";

        public Boolean HasError { get; private set; }

		public void SetErrorState(Boolean isError)
		{
			HasError = isError;
			OnPropertyChanged("HasError");
			PropertyHasChanged("SelectedInjector");
		}


		public Boolean IsSelected
		{
            get => mShakeSettings.IsSelected;
            set
			{
				mShakeSettings.IsSelected = value;
				PropertyHasChanged("IsSelected");
				// Selecting or clearing the shake switches ShowShakeProperties between Visible and
				// Collapsed, so its dependents are notified too; this runs the timing check a
				// second time.
				PropertyHasChanged("ShowShakeProperties");
			}
		}

		public Visibility ShowShakeProperties => !IsSelected ? Visibility.Collapsed : Visibility.Visible;

		public Visibility IsSelectedVisibility => mShakeSettings.ShowIsSelected ? Visibility.Visible : Visibility.Collapsed;


		private void PropertyHasChanged(String name)
		{
			OnPropertyChanged(name);
			mPaneViewModel.CheckTiming();
		}
	}
}

/*
 * Binds a view to a fluidic settings object for an injector: each property reads from and writes
 * straight into the shared IFluidicSettings, and only the volume bound strings are held as the
 * view model's own state. Setters for the injector, volume and speed raise a change notification
 * and then ask the pane wrapper to re-check timing through PropertyHasChanged. The smart shake
 * flag and the volume bounds only notify. Text properties convert between numbers and strings and
 * keep the old value when the input does not parse.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using LmbAcquisitionPlanManager.Properties;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ParadigmPlugIn.Fluidics;

namespace LmbAcquisitionPlanManager.SettingsViewModel
{
	public class InjectSettingsViewModel : NotifyPropertyChanged
	{
		private readonly IFluidicSettings mSettings;
		private readonly ISettingsPaneViewModelWrapper mPaneViewModel;

		private string mVolumeMaxString = "300";
		private string mVolumeMinString = "0";

		public InjectSettingsViewModel(IFluidicSettings settings, ISettingsPaneViewModelWrapper paneViewModel)
		{
			mSettings = settings;
			mPaneViewModel = paneViewModel;
		}

		public String HeaderText => IsSmartShakeEnabled
			? Resources.Header_SmartInjectorSettings
			: Resources.Header_InjectorSettings;

		/// <summary>
		/// Builds a new collection on every read, so the view gets a fresh two-item list each time
		/// it re-reads the binding.
		/// </summary>
		public ObservableCollection<String> Injectors => new ObservableCollection<String>
		{
			"1",
			"2"
		};

		public Boolean IsSmartShakeEnabled
		{
			get => mSettings.Shake.IsSmartShakeSelected;
			set
			{
				mSettings.Shake.IsSmartShakeSelected = value;
				OnPropertyChanged("IsSmartShakeEnabled");
			}
		}

		public String SelectedInjector
		{
			get => mSettings.InjectorNumber.ToString(CultureInfo.InvariantCulture);
			set
			{
				// Parse throws for text that is not an invariant-culture integer, such as "A", so
				// nothing is stored or notified in that case.
				mSettings.InjectorNumber = Int32.Parse(value, CultureInfo.InvariantCulture);
				PropertyHasChanged("SelectedInjector");
			}
		}

		public Double Volume
		{
			get => mSettings.InjectVolume;
			set
			{
				mSettings.InjectVolume = value;
				PropertyHasChanged("Volume");
			}
		}

		public String VolumeString
		{
			get => mSettings.InjectVolume.ToString(CultureInfo.CurrentCulture);
			set
			{
				// Integer style rejects a fraction: "12.5" fails and leaves InjectVolume
				// unchanged, while the notification and timing check below still run.
				if (Double.TryParse(
					value,
					NumberStyles.Integer,
					CultureInfo.CurrentCulture,
					out var d))
				{
					mSettings.InjectVolume = d;
				}

				PropertyHasChanged("VolumeString");
			}
		}

		public String SpeedString
		{
			get => mSettings.InjectSpeed.ToString(CultureInfo.CurrentCulture);
			set
			{
				if (Int32.TryParse(value, out var speed))
				{
					mSettings.InjectSpeed = speed;
				}

				PropertyHasChanged("SpeedString");
			}
		}


		public Visibility IsSpeedSelectionSupported => mSettings.IsSpeedSelectionSupported
			? Visibility.Visible
			: Visibility.Collapsed;

		public Boolean HasError { get; private set; }

		public void SetErrorState(Boolean isError)
		{
			HasError = isError;
			OnPropertyChanged("HasError");
			PropertyHasChanged("SelectedInjector");
		}

	    public String VolumeMaxString
	    {
	        get => mVolumeMaxString;
	        set
	        {
	            mVolumeMaxString = value;
                OnPropertyChanged("VolumeMaxString");
                OnPropertyChanged("Volume");
	        }
	    }

	    public String VolumeMinString
	    {
	        get => mVolumeMinString;
	        set
	        {
	            mVolumeMinString = value;
	            OnPropertyChanged("VolumeMinString");
	        }
	    }

	    public String SpeedMaxString => "3";

	    public String SpeedMinString => "1";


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

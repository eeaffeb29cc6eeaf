/*
 * Binds a view to a TemperaturSettings object, reading and writing its Temperature as a number or
 * as current-culture text, along with the wait-for-temperature flag. Its setters raise only a
 * change notification. The pane wrapper's timing check runs through PropertyHasChanged, which only
 * SetErrorState uses. Bounds are fixed strings.
 */
using LmbAcquisitionPlanManager.Properties;
using LmbAcquisitionPlanManager.Settings;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System;
using System.Globalization;

namespace LmbAcquisitionPlanManager.SettingsViewModel
{
    public class TemperatureSettingsViewModel : NotifyPropertyChanged
    {
        private readonly TemperaturSettings mSettings;
        private readonly ISettingsPaneViewModelWrapper mPaneViewModel;

        public TemperatureSettingsViewModel(TemperaturSettings settings, ISettingsPaneViewModelWrapper paneViewModel)
        {
            mSettings = settings;
            mPaneViewModel = paneViewModel;
        }

        public Double TargetTemperature
        {
            get => mSettings.Temperature;
            set
            {
                mSettings.Temperature = value;
                OnPropertyChanged("TargetTemperature");
            }
        }

        public String TemperatureString
        {
            get => mSettings.Temperature.ToString(CultureInfo.CurrentCulture);
            set
            {
                // Float style takes decimals in the current culture: in de-DE "37,5" parses to
                // 37.5. Text that fails leaves Temperature as it was but still notifies.
                if (Double.TryParse(
                    value,
                    NumberStyles.Float,
                    CultureInfo.CurrentCulture,
                    out var d))
                {
                    mSettings.Temperature = d;
                }
                OnPropertyChanged("TemperatureString");
            }
        }

        public Boolean WaitForTemperature
        {
            get => mSettings.WaitForTemperature;
            set
            {
                mSettings.WaitForTemperature = value;
                OnPropertyChanged("WaitForTemperature");
            }
        }

        public String ShortSummary()
        {
            // Uses the invariant culture, unlike TemperatureString, so 37.5 always reads
            // "Temperature: 37.5" whatever the current culture.
            return String.Format(CultureInfo.InvariantCulture, "Temperature: {0}", TargetTemperature);
        }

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

        /// <summary>
        /// Fixed bounds of 0 to 45 are returned as strings; they are not applied to Temperature in
        /// this class.
        /// </summary>
        public String MaximumTemperature => "45";

        public String MinimumTemperature => "0";
    }
}

/*
 * Binds the delay time for editing as a number and as current-culture text, storing accepted
 * values in the shared delay settings. An error flag set by SetErrorState triggers a timing
 * recheck on the settings pane. Bounds of 0.001 and 100 are given as strings.
 */
using System;
using System.Globalization;
using SoftMaxPro.Readers;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using LmbAcquisitionPlanManager.Settings;

namespace LmbAcquisitionPlanManager.SettingsViewModel
{
    public class DelaySettingsViewModel : NotifyPropertyChanged
    {
        private readonly DelaySettings mSettings;
        private readonly ISettingsPaneViewModelWrapper mPaneViewModel;
    
        public DelaySettingsViewModel(DelaySettings settings, ISettingsPaneViewModelWrapper paneViewModel)
        {
            mSettings = settings;
            mPaneViewModel = paneViewModel;
        }

        public string ShortSummary()
        {
            return mSettings.GetShortSummary();
        }

        public double DelayTime
        {
            get
            {
                return mSettings.Duration;
            }
            set
            {
                mSettings.Duration = value;
                OnPropertyChanged("DelayTime");
            }
        }

        public string DelayTimeString
        {
            get
            {
                return mSettings.Duration.ToString(CultureInfo.CurrentCulture);
            }
            set
            {
                double floatValue;
                // Float style accepts a decimal separator and an exponent but no group separators,
                // so under a comma-decimal culture "1,5" stores 1.5. Unparsable text keeps the old
                // delay, and the change is still raised so the display reverts.
                if (Double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out floatValue))
                {
                    mSettings.Duration = floatValue;
                }
                OnPropertyChanged("DelayTimeString");
            }
        }

        public string DelayMaxString
        {
            get
            {
                return "100";
            }
        }

        public string DelayMinString
        {
            get
            {
                return "0.001";
            }
        }

        public bool HasError { get; private set; }

        /// <summary>
        /// Same order as the baseline view model: HasError first, then SelectedInjector, then the
        /// pane's timing check.
        /// </summary>
        public void SetErrorState(bool isError)
        {
            HasError = isError;
            OnPropertyChanged("HasError");
            PropertyHasChanged("SelectedInjector");
        }

        private void PropertyHasChanged(string name)
        {
            OnPropertyChanged(name);
            mPaneViewModel.CheckTiming();
        }

        public void Dispose()
        {       
        }
    }
}

/*
 * Binds the baseline read count for editing, both as a number and as current-culture text. Every
 * accepted value is written into the shared baseline settings. It also carries an error flag whose
 * changes make the settings pane recheck timing, and it supplies fixed bounds as strings.
 */
using System.Globalization;
using SoftMaxPro.Readers;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using LmbAcquisitionPlanManager.Settings;

namespace LmbAcquisitionPlanManager.SettingsViewModel
{
    public class BaselineSettingsViewModel : NotifyPropertyChanged
    {
        private readonly BaselineSettings mSettings;
        private readonly ISettingsPaneViewModelWrapper mPaneViewModel;

        public BaselineSettingsViewModel(BaselineSettings settings, ISettingsPaneViewModelWrapper paneViewModel)
        {
            mSettings = settings;
            mPaneViewModel = paneViewModel;
        }
       
        public string ShortSummary()
        {
            return mSettings.GetShortSummary();
        }
                
        public int NumberOfReads
        {
            get
            {
                return mSettings.NumberOfReads;
            }
            set
            {
                mSettings.NumberOfReads = value;
                OnPropertyChanged("NumberOfReads");
            }
        }

        public string BaselineString
        {
            get
            {
                return mSettings.NumberOfReads.ToString(CultureInfo.CurrentCulture);
            }
            // Unparsable text leaves the stored count unchanged, but the change is still raised,
            // so the bound control rereads the stored value: typing "abc" with 5 stored shows "5"
            // again. The bounds below are not enforced here.
            set
            {
                int numberValue;
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.CurrentCulture, out numberValue))
                {
                    mSettings.NumberOfReads = numberValue;
                }
                OnPropertyChanged("BaselineString");
            }
        }

        public string BaselineMaxString
        {
            get
            {
                return "999";
            }
        }

        public string BaselineMinString
        {
            get
            {
                return "1";
            }
        }

        public bool HasError { get; private set; }
        /// <summary>
        /// Raises HasError, then raises SelectedInjector and asks the pane to recheck timing
        /// through PropertyHasChanged.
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

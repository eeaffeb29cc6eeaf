/*
 * Builds the wavelength panel for a fluorescence read with a user-chosen number of wavelengths,
 * one ExcitationEmissionUI child per wavelength. The combo box offers counts from one to the
 * settings' maximum. Changing it resizes the wavelength settings, adds or removes children at the
 * end, and keeps the shared read-mode parameter suite in step. Each child's IsError changes and
 * ValueChanged events funnel into one refresh that rebuilds the view model's settings summary and
 * recomputes its error flag. The auto cut-off check box rewrites the suite's Title and passes its
 * state to every child.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Utilities;
using GALRARIX.Utilities;
using AutoError = SoftMaxPro.ReadersCommon.Properties.Resources;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Interaction logic for MaxlineFluorescenceWavelengthSettingsUI.xaml
    /// </summary>
    public partial class MaxlineFluorescenceWavelengthSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        private MaxlineFluorescenceWavelengthSettings mMaxlineFluorescenceWavelengthSettings;
        /// <summary>
        /// Read-mode entry of the settings summary, shared with every child. Parameters are
        /// appended here or trimmed from it as wavelengths are added or removed.
        /// </summary>
        private ParameterSuite mFluorescenceWavelengthParameterSuite;
        private ParameterSuite mHelpInformationParameterSuite;
        MaxlineSettingsPaneViewModel mViewModel;

        public MaxlineFluorescenceWavelengthSettingsUI(MaxlineSettingsPaneViewModel settingsModel)
        {            
            // Assigned before InitializeComponent, so handlers that test mViewModel for null find
            // it set if they run while the XAML is loading.
            mViewModel = settingsModel;
            InitializeComponent();
            mMaxlineFluorescenceWavelengthSettings = settingsModel.Settings.WavelengthSettings as MaxlineFluorescenceWavelengthSettings;
            // Makes the wavelength settings object the binding source for this control's XAML.
            this.DataContext = mMaxlineFluorescenceWavelengthSettings;

            IParameterBase readMode;

            if (settingsModel.SettingsSummary.TryGetValue(AutoError.ReadModeTitle, out readMode))
            {
                mFluorescenceWavelengthParameterSuite = readMode as ParameterSuite;
            }

            InitializeWavelengthControls();

            HelpInformationParameterSuite = GetHelpInformation();
        }

        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;

                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        /// <summary>
        /// Items are the integers 1 through the maximum, so an item's index is one less than its
        /// value. With three wavelengths in the list, SelectedIndex becomes 2 and the selected item
        /// is 3. The child panel is then rebuilt to match the list count.
        /// </summary>
        private void InitializeWavelengthControls()
        {
            for (int wavelengthIndex = 1; wavelengthIndex <= MaxlineFluorescenceWavelengthSettings.GetMaxWavelengths(); ++wavelengthIndex)
                comboWaveLength.Items.Add(wavelengthIndex);

            comboWaveLength.SelectedIndex = mMaxlineFluorescenceWavelengthSettings.WavelengthList.Count - 1;

            AddInitialExcitationEmissionUI(mMaxlineFluorescenceWavelengthSettings.WavelengthList.Count);
        }

        /// <summary>
        /// Clears the panel, unsubscribing each old child first, then creates one child per
        /// wavelength in list order using the settings' excitation and emission ranges. Unlike the
        /// resize path, it adds no parameters to the read-mode suite.
        /// </summary>
        private void AddInitialExcitationEmissionUI(int numberofwavelengths)
        {
            foreach (var item in excitationEmission.Children)
                UnSubscribeValueChanged(item as ExcitationEmissionUI);

            excitationEmission.Children.Clear();

            for (int index = 0; index < numberofwavelengths; index++)
            {
                ExcitationEmissionUI ucExcitationEmission = new ExcitationEmissionUI(
                    mMaxlineFluorescenceWavelengthSettings.WavelengthList[index], index,
                    mMaxlineFluorescenceWavelengthSettings.ExcitationMinRange, 
                    mMaxlineFluorescenceWavelengthSettings.ExcitationMaxRange,
                    mMaxlineFluorescenceWavelengthSettings.EmissionMinRange, 
                    mMaxlineFluorescenceWavelengthSettings.EmissionMaxRange,
                    mFluorescenceWavelengthParameterSuite, mViewModel);
                
                TypeDescriptor.GetProperties(ucExcitationEmission)["IsError"].AddValueChanged(ucExcitationEmission, OnTextChangedEvent);
                ucExcitationEmission.ValueChanged += excitationEmissionUI_ValueChanged;
                excitationEmission.Children.Add(ucExcitationEmission);
            }
        }

        private void OnTextChangedEvent(object sender, EventArgs e)
        {
            RefreshSummaryAndCheckForErrors();
        }

        private void excitationEmissionUI_ValueChanged(object sender, EventArgs e)
        {
            RefreshSummaryAndCheckForErrors();
        }

        /// <summary>
        /// Resizes both the settings and the panel, reading the previous count before
        /// SetNumberOfWavelengths changes it. Growing from 2 to 4 adds children for indices 2 and
        /// 3. Shrinking from 4 to 1 removes indices 3, 2 and 1 and then trims 3 parameters from the
        /// suite. The indices line up only while the panel holds one child per previous wavelength.
        /// </summary>
        private void AddRemoveExcitationEmissionUC(int numberOfWaveLengths)
        {
            int prevWavelengthCount = mMaxlineFluorescenceWavelengthSettings.NumberOfSpectralSamples;
            mMaxlineFluorescenceWavelengthSettings.SetNumberOfWavelengths(numberOfWaveLengths);

            int countDifference = numberOfWaveLengths - prevWavelengthCount;
            if (countDifference > 0)
            {
                for (int index = prevWavelengthCount; index < numberOfWaveLengths; ++index)
                {
                    ExcitationEmissionUI ucExcitationEmission = new ExcitationEmissionUI(
                        mMaxlineFluorescenceWavelengthSettings.WavelengthList[index], index, 
                        mMaxlineFluorescenceWavelengthSettings.ExcitationMinRange, 
                        mMaxlineFluorescenceWavelengthSettings.ExcitationMaxRange,
                        mMaxlineFluorescenceWavelengthSettings.EmissionMinRange,
                        mMaxlineFluorescenceWavelengthSettings.EmissionMaxRange,
                        mFluorescenceWavelengthParameterSuite, mViewModel);

                    TypeDescriptor.GetProperties(ucExcitationEmission)["IsError"].AddValueChanged(ucExcitationEmission, OnTextChangedEvent);
                    ucExcitationEmission.ValueChanged += excitationEmissionUI_ValueChanged;
                    excitationEmission.Children.Add(ucExcitationEmission);
                    // A new child takes the current auto cut-off state, and a null IsChecked
                    // converts to false.
                    ucExcitationEmission.CutOffFilterChanged(Convert.ToBoolean(mAutoCutOff.IsChecked, System.Globalization.CultureInfo.CurrentCulture));
                    // Each added wavelength also gets a summary parameter, named by the child's
                    // wavelength name and holding its filter values.
                    ValueParameter exciatationEmission = new ValueParameter(null, ucExcitationEmission.mWavelengthName, ucExcitationEmission.mWavelengthName, ucExcitationEmission.GetExEmFilterValues(), "");
                    mFluorescenceWavelengthParameterSuite.AddParameter(exciatationEmission);
                }
            }
            else if (countDifference < 0)
            {
                // Walks down from the last index, so each RemoveAt leaves the lower indices still
                // to be visited unchanged.
                for (int index = prevWavelengthCount - 1; index >= numberOfWaveLengths; --index)
                {
                    ExcitationEmissionUI excitationEmissiontoRemove = excitationEmission.Children[index] as ExcitationEmissionUI;
                    UnSubscribeValueChanged(excitationEmissiontoRemove);

                    excitationEmission.Children.RemoveAt(index);
                }
                mFluorescenceWavelengthParameterSuite.RemoveParameters(-countDifference);
            }
        }

        private void UnSubscribeValueChanged(ExcitationEmissionUI uiElement)
        {
            if (uiElement != null)
            {
                uiElement.ValueChanged -= excitationEmissionUI_ValueChanged;
                TypeDescriptor.GetProperties(uiElement)["IsError"].RemoveValueChanged(uiElement, OnTextChangedEvent);
            }
        }

        /// <summary>
        /// Events with no added item, such as a cleared selection, are ignored. The selected item
        /// is cast straight to int because InitializeWavelengthControls fills the combo with int
        /// values. Marking the event handled stops it bubbling to enclosing selectors.
        /// </summary>
        private void comboWaveLength_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count <= 0)
                return;

            int numberOfWaveLengths = (int) comboWaveLength.SelectedItem;   
            AddRemoveExcitationEmissionUC(numberOfWaveLengths);

            if (mViewModel != null)
            {
                // Timing is re-checked after the count changes and before the summary refresh.
                mViewModel.CheckTimingIsInError();
            }

            RefreshSummaryAndCheckForErrors();            

            e.Handled = true;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshSummaryAndCheckForErrors();
        }

        /// <summary>
        /// Shared by all child notifications and by the Loaded event. The children's error message
        /// is discarded, and only the flag reaches the view model.
        /// </summary>
        private void RefreshSummaryAndCheckForErrors()
        {
            if (mViewModel != null)
            {
                mViewModel.RefreshSettingsSummary();
                mViewModel.ErrorNavigationObjectName = AutoError.WavelengthSettings;
                string string1;
                mViewModel.IsError = IsUserControlInErrorState(out string1);
            }
        }        

        /// <summary>
        /// Returns at the first child in error, passing back its message. An empty panel gives
        /// false and an empty string.
        /// </summary>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            foreach (UserControl oUserControl in excitationEmission.Children)
            {
                if ((oUserControl as ISettingsUserControl).IsUserControlInErrorState(out errorString))
                    return true;
            }
            return false;
        }        

        private void mAutoCutOff_CheckedUnchecked(object sender, RoutedEventArgs e)
        {
            CutOffFilterChanged(Convert.ToBoolean(mAutoCutOff.IsChecked));
        }

        /// <summary>
        /// Builds the suite title from resource strings as excitation, then the auto cut-off or
        /// cut-off label, then emission, separated by commas. It then passes the new state to every
        /// child.
        /// </summary>
        private void CutOffFilterChanged(bool checkedState)
        {
            string title = AutoError.ExcitationDisplayTitle + ", " +  (checkedState ? AutoError.AutoCutoff : AutoError.CutoffDisplayTitle) + ", ";
            title += AutoError.EmissionDisplaytitle;

            ParameterSuite.UpdateParameterValue(mFluorescenceWavelengthParameterSuite, "Title", title);
            foreach (var item in excitationEmission.Children)
            {
                (item as ExcitationEmissionUI).CutOffFilterChanged(checkedState);
            }
        }
       
        private ParameterSuite GetHelpInformation()
        {
            return mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.Wavelength], mViewModel.Settings);
        }

        #region IDisposable Members
        bool disposed;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Children are unsubscribed only on the explicit Dispose path, and later calls do nothing
        /// further.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    UnsubscribeEvents();
                }
            }
            disposed = true;
        }

        private void UnsubscribeEvents()
        {
            foreach (var item in excitationEmission.Children)
                UnSubscribeValueChanged(item as ExcitationEmissionUI);
        }
        #endregion IDisposable Members
    }
}

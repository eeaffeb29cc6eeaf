/*
 * Builds the luminescence wavelength tab, with one child control per luminescence wavelength in
 * the tab view model, and reports validation errors to the shared settings pane view model. The
 * combo box, the filter check box and the radio buttons all route through AddRemoveLumiUI, which
 * works out how many children to add or remove. It also rebuilds them all as ParadigmLumiBoxUi or
 * ParadigmLumiUI whenever FilterSelected flips. Each child's IsError changes are watched through a
 * property descriptor, so that any edit re-runs CheckForError. Those watches are removed when a
 * child is dropped or the control is disposed.
 */
using System;
using Microsoft.VisualBasic;
using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.ParadigmPlugIn.Settings;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;

#region Using Directives
using System.Windows;
using SoftMaxPro.Constants;

#endregion Using Directives

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for ParadigmTuneLumiWavelengthSettingsUI.xaml
    /// </summary>
    public partial class ParadigmTuneLumiWavelengthSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        private ParadigmTuneLumiWavelengthSettingsViewModel mTuneWLSettingsViewModel;
        private ParadigmSettingsPaneViewModel mViewModel;
        private ParadigmTuneLumiWavelengthSettings mSettings;
        private ParameterSuite mHelpInformationParameterSuite;
        /// <summary>
        /// Holds the FilterSelected value the current children were built for, so a change can be
        /// detected; it starts as false.
        /// </summary>
        private bool FilterSelectedOldState;

        public ParadigmTuneLumiWavelengthSettingsUI(ParadigmSettingsPaneViewModel settingsModel)
        {
            InitializeComponent();

            mViewModel = settingsModel;
            mTuneWLSettingsViewModel = new ParadigmTuneLumiWavelengthSettingsViewModel(settingsModel);
            mSettings = settingsModel.Settings.WavelengthSettings as ParadigmTuneLumiWavelengthSettings;
            DataContext = mTuneWLSettingsViewModel;
            // The bandwidth sub-control gets its own view model over the same settings'
            // BandwidthSettings, separate from the tab's DataContext.
            BandwidthControl.DataContext = new ParadigmBandwidthSettingsViewModel(mSettings.BandwidthSettings, mViewModel);

            HelpInformationParameterSuite = GetHelpInformation();
        }

        /// <summary>
        /// Write-only; setting it also publishes the suite to the pane view model, which holds the
        /// help content that is shown.
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        private ParameterSuite GetHelpInformation()
        {
            return mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.Wavelength], mViewModel.Settings);
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Children are synced before the error check, so the check sees the new set of
            // children.
            AddRemoveLumiUI();
            if (mViewModel != null)
            {
                CheckForError();
            }
            // Marks the routed SelectionChanged event as handled so it does not bubble to ancestor
            // selectors.
            e.Handled = true;
        }


        private void AddRemoveLumiUI()
        {

            // Positive means children are missing and negative means there are surplus children;
            // it is taken before any removal.
            int Add = mTuneWLSettingsViewModel.LuminescenceWavelengths.Count - spWavelength.Children.Count;
            int x = mTuneWLSettingsViewModel.LuminescenceWavelengths.Count;

            if (FilterSelectedOldState != mTuneWLSettingsViewModel.FilterSelected)
            {
                // A filter toggle forces x to 0, so every existing child is removed and the set is
                // rebuilt with the other control type.
                x = 0;
                FilterSelectedOldState = mTuneWLSettingsViewModel.FilterSelected;
            }

            if (Add < 0 || x == 0)
            {
                FilterSelectedOldState = mTuneWLSettingsViewModel.FilterSelected;
                // Removes from the end down to index x. Example: 3 wavelengths and 5 children with
                // the filter unchanged give Add = -2 and x = 3, so indices 4 and 3 are removed.
                for (int i = spWavelength.Children.Count - 1; i >= x; i--)
                {
                    if (FilterSelectedOldState)
                        UnsubscribeValueChanged(spWavelength.Children[i] as ParadigmLumiBoxUi);
                    else
                        UnsubscribeValueChanged(spWavelength.Children[i] as ParadigmLumiUI);

                    spWavelength.Children.RemoveAt(i);
                }
            }
            // After a full clear, Count is 0, so this block rebuilds every child even when Add was
            // 0.
            if (Add > 0 || spWavelength.Children.Count == 0)
            {
                for (int i = spWavelength.Children.Count; i < mTuneWLSettingsViewModel.LuminescenceWavelengths.Count; i++)
                {
                    UserControl checkBox;
                    if (!mTuneWLSettingsViewModel.FilterSelected)
                        checkBox = new ParadigmLumiUI(mTuneWLSettingsViewModel.LuminescenceWavelengths[i]);
                    else
                        checkBox = new ParadigmLumiBoxUi(mTuneWLSettingsViewModel.LuminescenceWavelengths[i]);

                    checkBox.HorizontalContentAlignment = HorizontalAlignment.Left;
                    checkBox.Margin = new Thickness(55, 0, 0, 0);
                    // Watches the child's IsError property so that any change to it re-runs
                    // CheckForError. Each watch is removed through UnsubscribeValueChanged.
                    System.ComponentModel.PropertyDescriptor descriptor = System.ComponentModel.TypeDescriptor.GetProperties(checkBox)["IsError"];
                    descriptor.AddValueChanged(checkBox, OnTextChangedEvent);
                    spWavelength.Children.Add(checkBox);
                }

            }

        }

        private void UnsubscribeValueChanged(ParadigmLumiUI lumiUi)
        {
            // Null arrives when the child is of the other control type, because the caller casts
            // with as.
            if (lumiUi != null)
            {
                System.ComponentModel.PropertyDescriptor descriptor = System.ComponentModel.TypeDescriptor.GetProperties(lumiUi)["IsError"];
                descriptor.RemoveValueChanged(lumiUi, OnTextChangedEvent);
            }
        }

        private void UnsubscribeValueChanged(ParadigmLumiBoxUi lumiUi)
        {
            if (lumiUi != null)
            {
                System.ComponentModel.PropertyDescriptor descriptor = System.ComponentModel.TypeDescriptor.GetProperties(lumiUi)["IsError"];
                descriptor.RemoveValueChanged(lumiUi, OnTextChangedEvent);
            }
        }

        void OnTextChangedEvent(object sender, EventArgs e)
        {
            CheckForError();
        }

        private void CheckForError()
        {
            mViewModel.ErrorNavigationObjectName = Readers.ReadersCommonResourceHelper.GetString("WavelengthSettings");
            string errorMessage;
            mViewModel.IsError = IsUserControlInErrorState(out errorMessage);
        }

        /// <summary>
        /// Returns false at once in unknown-wavelength mode, however the children stand. Otherwise
        /// it returns the first child in error and that child's message. It relies on every child
        /// implementing ISettingsUserControl.
        /// </summary>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            if (mTuneWLSettingsViewModel.UnknownWavelengths)
            {
                return false;
            }
            foreach (object item in spWavelength.Children)
            {
                ISettingsUserControl exCheckBoxUi = item as ISettingsUserControl;
                if (exCheckBoxUi.IsUserControlInErrorState(out errorString))
                {
                    return true;
                }
            }
            return false;
        }

        private void RadioButtonUnknown_Checked(object sender, RoutedEventArgs e)
        {
            mTuneWLSettingsViewModel.UnknownWavelengths = true;
            // Resetting the combo raises SelectionChanged when the index actually changes, which
            // resyncs the children.
            comboWaveLength.SelectedIndex = 0;
            string errorMessage;
            // The result goes to the tab view model's IsError here, unlike CheckForError, which
            // sets the pane's.
            mTuneWLSettingsViewModel.IsError = IsUserControlInErrorState(out errorMessage);
        }

        private void RadioButtonKnown_Checked(object sender, RoutedEventArgs e)
        {
            mTuneWLSettingsViewModel.KnownWavelengths = true;
            string errorMessage;
            mTuneWLSettingsViewModel.IsError = IsUserControlInErrorState(out errorMessage);
        }

        #region IDisposable Support

        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // This code added to correctly implement the disposable pattern.
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    UnsubscribeEvents();
                }
            }
            // Set outside the check, so repeated calls are harmless no-ops.
            disposed = true;
        }
        private void UnsubscribeEvents()
        {
            foreach (object item in spWavelength.Children)
            {
                // Both casts are tried because a child is one of the two types; the cast that does
                // not match yields null and is skipped.
                UnsubscribeValueChanged(item as ParadigmLumiUI);
                UnsubscribeValueChanged(item as ParadigmLumiBoxUi);
            }
        }

        #endregion IDisposable Support

        private void UseFilter_Checked(object sender, RoutedEventArgs e)
        {
            AddRemoveLumiUI();
            CheckForError();
        }

        private void UseFilter_Unchecked(object sender, RoutedEventArgs e)
        {
            AddRemoveLumiUI();
            CheckForError();
        }
    }
}

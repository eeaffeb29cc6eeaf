/*
 * Exposes the pane's "more settings" to a WPF view: attenuation, normalization, interlaced
 * reading, read order, dark adapt and barcode naming. Values are read from and written to a
 * ParadigmMoreSettings taken from the pane view model's Settings. Setters that affect measurement
 * go through SetMethodOnProperties. That method copies the values onto the detect method's
 * parameters, pushes the read order into ParadigmSettings, runs the pane's timing and well-scan
 * checks, then refreshes the summary. The detect method is found by reflection, so the code that
 * depends on it does nothing when it is absent.
 */
using System;
using System.Collections.Generic;
using GALRARIX.ExceptionLogging;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Readers.SettingsModel;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using System.Windows;
using Nordanix.ResourceReader;
using SoftMaxPro.ParadigmPlugIn.Settings;
using Apex.Extensibility.Device;
using System.Reflection;

namespace SoftMaxPro.ParadigmPlugIn.SettingsViewController
{
    public class ParadigmMoreSettingsViewModel : NotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Owning pane view model; summary refreshes, error state and the consistency checks all go
        /// through it.
        /// </summary>
        private MaxlineSettingsPaneViewModel mViewModel = null;
        /// <summary>
        /// Taken with "as", so a MoreSettings of another type leaves this null, and the constructor
        /// dereferences it at once.
        /// </summary>
        private ParadigmMoreSettings mMoreSettings = null;

        private bool mIsError = false;

        #endregion Fields

        public ParadigmMoreSettingsViewModel(MaxlineSettingsPaneViewModel model)
        {	
            mViewModel = model;
            mMoreSettings = mViewModel.Settings.MoreSettings as ParadigmMoreSettings;
            // Assigning through the property runs SetMethodOnProperties, so construction already
            // writes the current values onto the detect method, sets the read order, runs both
            // checks and refreshes the summary.
            ReadOrderSelectedItem = mMoreSettings.ReadOrder;
            // Without a barcode reader, both barcode options are cleared in the stored settings
            // themselves, not only hidden in the view.
            if (!mMoreSettings.IsBarcodeAvailable)
            {
                mMoreSettings.AppendBarcodeToSectionName = false;
                mMoreSettings.BarcodeFileNameOptionSelected = false;
            }
            // Must follow the clearing above, since visibility is derived from
            // BarcodeFileNameOptionSelected.
            UpdateFileOptionsVisibility();
            // The two file-name choices act as a radio pair held in local fields; if neither is
            // stored, "append" is checked so the view always shows one choice. Nothing is written
            // back to the settings here.
            mAppendBarcodeToFileName = mMoreSettings.AppendBarcodeToFileName;
            mReplaceFilenameWithBarcode = mMoreSettings.ReplaceFilenameWithBarcode;
            if(!mAppendBarcodeToFileName && !mReplaceFilenameWithBarcode)
                mAppendBarcodeToFileName = true;
            // Raised by hand because the backing fields were set directly, bypassing the setters'
            // notifications.
            OnPropertyChanged("AppendBarcodeToFileName");    
            OnPropertyChanged("ReplaceFilenameWithBarcode");
        }

        #region More settings

        public bool Attenuation
        {
            get 
            { 
                return mMoreSettings.Attenuation; 
            }
            set 
            { 
                mMoreSettings.Attenuation = value;
                // The method-affecting setters raise no change notification for their own
                // property; they rely on SetMethodOnProperties, which also refreshes the summary.
                SetMethodOnProperties();
            }
        }

        public Visibility AttenuationVisibility
        {
            get
            {
                return mMoreSettings.AttenuationIsSupported ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool Normalization
        {
            get
            {
                return mMoreSettings.Normalization;
            }
            set
            {
                mMoreSettings.Normalization = value;
                SetMethodOnProperties();
            }
        }

        public Visibility NormalizationVisibility
        {
            get
            {
                return mMoreSettings.NormalizationIsSupported ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool InterlacedReading // if supported cross talk suppression
        {
            get
            {
                return mMoreSettings.InterlacedReading;
            }
            set
            {
                mMoreSettings.InterlacedReading = value;
                SetMethodOnProperties();
            }
        }

        public Visibility InterlacedReadingVisibility
        {
            get
            {
                // A missing detect method counts as "not a scan", so only the supported flag
                // decides in that case.
                return mMoreSettings.InterlacedReadingIsSupported && !(GetDetectionMethod?.IsScan ?? false) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility ReadOrderVisibility
        {
            get
            {
                return mViewModel.Settings.MoreSettings.IsReadOrderDisplayed ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool ShowOptimizationDialog
        {
            get
            {
                return mMoreSettings.ShowOptimizationDialog;
            }
            set
            {
                mMoreSettings.ShowOptimizationDialog = value;
                mViewModel.RefreshSettingsSummary();
            }
        }

        public Visibility ShowOptimizationDialogVisibility
        {
            get
            {
                return mMoreSettings.ShowOptimizationDialogIsSupported ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Dictionary<string, ProcModes> ReadOrderItems
        {
            get 
            {
                // With a method, the list is rebuilt on every read; without one, the last stored
                // list is returned unchanged.
                IDetectMethod method = GetDetectionMethod;
                if (method != null)
                {
                    Dictionary<string, ProcModes> readOrderItems = new Dictionary<string, ProcModes>();
                    foreach (ProcModes mode in Enum.GetValues(typeof(ProcModes)))
                    {
                        if (!IsReadModeCompatibleWithSettings(mode))
                            continue;

                        // AllModes is a flag mask and a mode is kept if it shares any bit with it;
                        // ProcModes.None always ANDs to None, so it is never listed.
                        if ((method.AllModes & mode) != ProcModes.None)
                        {
                            // WellScan is left out while path check is selected; for example,
                            // AllModes containing WellScan with path check on yields every other
                            // supported mode but not WellScan.
                            if (!mViewModel.Settings.PathCheckSettings.IsPathCheckSelected ||
                                (mViewModel.Settings.PathCheckSettings.IsPathCheckSelected && mode != ProcModes.WellScan))
                                readOrderItems.Add(mode.ToString(), mode);
                        }
                    }
                    // Stored through the setter, so the getter's return value comes from the
                    // settings object.
                    ReadOrderItems = readOrderItems;
                }
                return mMoreSettings.ReadOrderItems; 
            }
            set 
            { 
                mMoreSettings.ReadOrderItems = value; 
            }
        }

        /// <summary>
        /// Any pane that is not a ParadigmSettingsPaneViewModel applies no compatibility filter, so
        /// every mode passes.
        /// </summary>
        private bool IsReadModeCompatibleWithSettings(ProcModes mode)
        {
            ParadigmSettingsPaneViewModel model = mViewModel as ParadigmSettingsPaneViewModel;
            if (model == null)
                return true;

            return model.IsReadOrderCompatibleWithCurrentSettings(mode);
        }

        public ProcModes ReadOrderSelectedItem
        {
            get 
            {
                return mMoreSettings.ReadOrder; 
            }
            set 
            { 
                mMoreSettings.ReadOrder = value;
                SetMethodOnProperties();
                // SetMethodOnProperties may have just cleared InterlacedReadingIsSupported, for
                // example when WellScan is chosen, so the view must re-read this visibility.
                OnPropertyChanged("InterlacedReadingVisibility");
            }
        }

        public bool IsDarkAdaptOn
        {
            get
            {
                return mMoreSettings.DarkAdaptOn;
            }
            set
            {
                // Stored as true only when dark adapt is supported; the notification below makes
                // the view re-read it, so an unsupported request shows as unchecked.
                mMoreSettings.DarkAdaptOn = mMoreSettings.DarkAdaptSupported & value;
                OnPropertyChanged("IsDarkAdaptOn");
                if (!value)
                {
                    OnPropertyChanged("DarkAdaptDelayInSeconds");
                }

                RefreshSettingsLegend();
            }
        }

        public Visibility IsDarkAdaptSupported
        {
            get => 
                mMoreSettings.DarkAdaptSupported ? Visibility.Visible : Visibility.Collapsed;
        }

        public int DarkAdaptDelayInMinutes
        {
            get
            {
                // The cast applies before the division, so this is whole minutes rounded down: 150
                // seconds gives 2.
                return (int)mMoreSettings.DarkAdaptDelayInSeconds / 60;
            }
            set
            {
                // No range check; 3 minutes is stored as 180 seconds.
                mMoreSettings.DarkAdaptDelayInSeconds = value * 60;
                OnPropertyChanged("DarkAdaptDelayInMinutes");
                RefreshSettingsLegend();
            }
        }

        /// <summary>
        /// Writes the pair as opposites, so exactly one is set in the stored settings; the local
        /// fields behind AppendBarcodeToFileName and ReplaceFilenameWithBarcode are not touched
        /// here.
        /// </summary>
        public void UpdateAppendBarcodeToFileName(bool appendToFileName)
        {
            mMoreSettings.AppendBarcodeToFileName = appendToFileName;
            mMoreSettings.ReplaceFilenameWithBarcode = !appendToFileName;
        }

        public bool IsBarcodeAvailable
        {
            get => mMoreSettings.IsBarcodeAvailable;
        }

        public Visibility BarcodeSettingsVisibility
        {
            // Hidden, unlike Collapsed used elsewhere, keeps the controls' layout space.
            get => mMoreSettings.IsBarcodeAvailable ? Visibility.Visible : Visibility.Hidden;
        }
        /// <summary>
        /// Written only through UpdateFileOptionsVisibility.
        /// </summary>
        private Visibility _mIsBarcodeFileOptionsVisible;
        public Visibility IsBarcodeFileOptionsVisible
        {
            get
            {
                return _mIsBarcodeFileOptionsVisible;
            }
            set
            {
                _mIsBarcodeFileOptionsVisible = value;
                OnPropertyChanged("IsBarcodeFileOptionsVisible");
            }
        }
        public bool AppendBarcodeToSectionName
        {
            get
            {
                return mMoreSettings.AppendBarcodeToSectionName;
            }
            set
            {

                mMoreSettings.AppendBarcodeToSectionName = value;
                OnPropertyChanged("AppendBarcodeToSectionName");
                RefreshSettingsLegend();
            }
        }
        public bool BarcodeFileNameOptionSelected
        {
            get
            {
                return mMoreSettings.BarcodeFileNameOptionSelected;
            }
            set
            {
                mMoreSettings.BarcodeFileNameOptionSelected = value;
                OnPropertyChanged("BarcodeFileNameOptionSelected");
                UpdateFileOptionsVisibility();
                RefreshSettingsLegend();
            }
        }
        /// <summary>
        /// View-only state for the radio pair; this setter and the next one do not persist
        /// anything, so storing goes through UpdateAppendBarcodeToFileName.
        /// </summary>
        private bool mAppendBarcodeToFileName = false;
        public bool AppendBarcodeToFileName
        {
            get
            {
                return mAppendBarcodeToFileName;
            }
            set
            {
                mAppendBarcodeToFileName = value;
                OnPropertyChanged("AppendBarcodeToFileName");
            }
        }
        private bool mReplaceFilenameWithBarcode = false;
        public bool ReplaceFilenameWithBarcode
        {
            get
            {
                return mReplaceFilenameWithBarcode;
            }
            set
            {
                mReplaceFilenameWithBarcode = value;
                OnPropertyChanged("ReplaceFilenameWithBarcode");
            }
        }

        private void UpdateFileOptionsVisibility()
        {
            IsBarcodeFileOptionsVisible = mMoreSettings.BarcodeFileNameOptionSelected ? Visibility.Visible : Visibility.Hidden;
        }

        #region Finishing touches
        public void RefreshSettingsLegend()
        {
            mViewModel.RefreshSettingsSummary();
        }
        #endregion

        #endregion More settings

        #region Error handling

        public bool IsError
        {
            get
            {
                return mIsError;
            }
            set
            {
                mIsError = value;
                // The navigation name is overwritten on every assignment, including false, before
                // the pane's flag is set.
                mViewModel.ErrorNavigationObjectName = Nordanix.ResourceReader.Resources.Text.GetText("MoreSettings");
                mViewModel.IsError = mIsError;
            }
        }

        #endregion Error handling

        /// <summary>
        /// Brings the detect method and pane in line with the current values; callers depend on the
        /// summary refresh at its end.
        /// </summary>
        private void SetMethodOnProperties()
        {
            IDetectMethod method = GetDetectionMethod;
            // Without a method nothing happens: no read order update, no checks and no summary
            // refresh.
            if (method == null)
                return;;

            foreach (MethodParameter param in method.Parameters)
            {
                if (param.Name == "Attenuation")
                    param.Value = Attenuation;
                if (param.Name == "Normalization")
                {
                    // Finding a Normalization parameter is what marks normalization as supported.
                    mMoreSettings.NormalizationIsSupported = true;
                    param.Value = Normalization;
                }
                if (param.Name == "CrosstalkSuppr")
                {
                    // Crosstalk suppression is switched off and hidden for scan or kinetic methods
                    // and for the WellScan read order; because the stored flag is cleared first,
                    // the parameter below receives false.
                    if (method.IsScan || method.IsKinetic || ReadOrderSelectedItem == ProcModes.WellScan)
                    {
                        mMoreSettings.InterlacedReading = false;
                        mMoreSettings.InterlacedReadingIsSupported = false; // not visible
                    }
                    else
                        mMoreSettings.InterlacedReadingIsSupported = true;

                    param.Value = InterlacedReading;
                }
            }

            if (mViewModel.Settings is ParadigmSettings settings)
            {
                settings.SetReadOrder(ReadOrderSelectedItem);
            }

            // The checks run only after parameters and read order are updated, and before the
            // summary refresh, so the summary reflects their outcome.
            CheckTimingIsInError();
            CheckWellScanIsInError();
            mViewModel.RefreshSettingsSummary();
        }

        private void CheckTimingIsInError()
        {
            // I must use reflection because otherwise I would have to 
            // rewrite the call signature of this method in overridden methods in ViewModel
            mViewModel.GetType().GetMethod("CheckTimingIsInError").Invoke(mViewModel, null);
        }

        private void CheckWellScanIsInError()
        {
            // I must use reflection because otherwise I would have to 
            // rewrite the call signature of this method in overridden methods in ViewModel
            mViewModel.GetType().GetMethod("CheckWellScanIsInError").Invoke(mViewModel, null);
        }

        /// <summary>
        /// Looks up a public DetectMethod property on the runtime settings type; gives null when
        /// there is no pane or no such property, and a value that is not an IDetectMethod fails the
        /// cast.
        /// </summary>
        private IDetectMethod GetDetectionMethod
        {
            get
            {
                if (mViewModel != null)
                {
                    IMaxlineSettings settings = mViewModel.Settings;
                    PropertyInfo pi = settings.GetType().GetProperty("DetectMethod");

                    if (pi != null)
                    {
                        object detectMethod = pi.GetValue(settings, null);

                        return (IDetectMethod)detectMethod;
                    }
                }
                return null;
            }
        }
    }
}

/*
 * Connects aperture, dark-adapt and barcode naming options to WPF bindings. The constructor takes
 * IMoreSettings from the editor's settings and caches the dark-adapt text. It also builds the
 * aperture list, sets visibility, turns barcode options off when no barcode is available, and
 * copies the two file-name flags into fields. A dark-adapt change reruns the range check: IsError
 * then passes the error and this page's navigation name to the editor. The other setters only
 * redraw the summary. The file-name flags reach the settings object only through
 * UpdateAppendBarcodeToFileName.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Readers.CommonSettingsComponents.Properties;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI;
using SoftMaxPro.ReadersCommon.Interfaces;
using SoftMaxPro.ReadersSpecLResourceHelper;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using GALRARIX.Utilities;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    /// <summary>
    /// MoreSettingsViewModel is the ViewModel class for the MoreSettingsUI class.
    /// </summary>
    public class MoreSettingsViewModel : NotifyPropertyChanged
    {
        #region Members
        /// <summary>
        /// Owning editor: it supplies the settings and receives help, summary refreshes and error
        /// state.
        /// </summary>
        private readonly ISettingsEditorViewModel _mViewModel;
        // reference to SettingsBase:
        private readonly IMoreSettings _mSettings;

        private Visibility _mIsApertureVisible;

        private string _mDarkAdaptString;

        private Visibility _mIsBarcodeFileOptionsVisible;
        private bool _mAppendBarcodeToFileName;
        private bool _mReplaceFilenameWithBarcode;

        #endregion Members


        /// <summary>
        /// MoreSettingsViewModel
        /// </summary>
        public MoreSettingsViewModel(ISettingsEditorViewModel model)
        {
            _mViewModel = model;

            // Edits made here change the settings object the editor holds, not a copy made by this
            // class.
            _mSettings = model.Settings.GetMoreSettings();

            // The editable text is formatted in the current culture, so 2.5 shows as "2,5" under a
            // comma-decimal culture.
            _mDarkAdaptString = _mSettings.DarkAdaptDelayInMinutes.ToString(CultureInfo.CurrentCulture);

            // The list must exist before ApertureItems is bound; it is built once and never
            // rebuilt.
            CreateApertureItems();

            IsApertureVisible = _mSettings.IsApertureAvailable ? Visibility.Visible : Visibility.Collapsed;

            ////////////Hide this if Barcode not available/////////////////
            if (!_mSettings.IsBarcodeAvailable)
            {
                // With no barcode the options are cleared in the settings object itself, not just
                // hidden.
                _mSettings.AppendBarcodeToSectionName = false;
                _mSettings.BarcodeFileNameOptionSelected = false;
            }

            // Worked out after the clearing above, so a forced-off option also hides the file
            // options.
            UpdateFileOptionsVisibility();
            // These two fields are copied once; their setters below never write back to the
            // settings object.
            _mAppendBarcodeToFileName = _mSettings.AppendBarcodeToFileName;
            _mReplaceFilenameWithBarcode = _mSettings.ReplaceFilenameWithBarcode;

            // notify all file auto naming properties
            OnPropertyChanged("AppendBarcodeToFileName");
            OnPropertyChanged("ReplaceFilenameWithBarcode");

            // get help information to define context sensitive help
            _mViewModel.HelpParameterSuite = GetHelpInformation();
        }

        public string MinimumDarkAdaptDelay
        {
            // The limits use the invariant culture, while the editable delay text uses the current
            // culture.
            get { return _mSettings.MinimumDarkAdaptDelay.ToString(CultureInfo.InvariantCulture); }
        }

        public string MaximumDarkAdaptDelay
        {
            get { return _mSettings.MaximumDarkAdaptDelay.ToString(CultureInfo.InvariantCulture); }
        }


        public Visibility IsApertureVisible
        {
            get { return _mIsApertureVisible; }
            set
            {
                _mIsApertureVisible = value;
                OnPropertyChanged("IsApertureVisible");
            }
        }

        /// <summary>
        /// Keyed by the enum name, so the list shows "Standard", "High" and "Highest".
        /// </summary>
        private Dictionary<string, ApertureType> _mApertureItems;
        public Dictionary<string, ApertureType> ApertureItems
        {
            get { return _mApertureItems; }
        }

        public ApertureType ApertureSelectedItem
        {
            get { return _mSettings.Aperture; }
            set
            {
                // The aperture is not validated; it just goes to the settings and the summary.
                _mSettings.Aperture = value;

                // notify other properties:
                OnPropertyChanged("ApertureSelectedItem");
                RefreshSettingsLegend();
            }
        }

        public bool IsDarkAdaptOn
        {
            get { return _mSettings.DarkAdaptOn; }

            set
            {
                _mSettings.DarkAdaptOn = value;

                // notify other properties:
                OnPropertyChanged("IsDarkAdaptOn");

                // Turning dark adapt off re-raises the text notice so the box's style can follow
                // the off state.
                if (value == false)
                {
                    OnPropertyChanged("DarkAdaptDelayInMinutesString"); // update the text box color grey if false
                }

                // Turning it on makes the delay range count, so validation has to rerun either
                // way.
                CheckForErrorAndRefreshLegend();
            }
        }

        public string DarkAdaptDelayInMinutesString
        {
            get
            {
                return _mDarkAdaptString;
            }

            set
            {
                double value1;
                // Parsed with NumberStyles.Float in the current culture, so "1e1" gives 10. Text
                // that fails, such as "abc", returns early: the cached text, the settings value
                // and the error state all stay as they were.
                if (!double.TryParse(value, System.Globalization.NumberStyles.Float, CultureInfo.CurrentCulture, out value1))
                {
                    return;
                }

                // The text is kept as typed and not reformatted, so "05" stays "05" while the
                // settings get 5.
                _mDarkAdaptString = value;

                // update Settings object:
                _mSettings.DarkAdaptDelayInMinutes = value1;
                // notify other properties:
                OnPropertyChanged("DarkAdaptDelayInMinutesString");

                // Text that parses can still be out of range, so the range check runs after every
                // accepted edit.
                CheckForErrorAndRefreshLegend();
            }
        }

        public bool IsBarcodeAvailable
        {
            get { return _mSettings.IsBarcodeAvailable; }
        }


        // Hide this panel, if Barcode is not available:
        public Visibility BarcodeSettingsVisibility
        {
            // Hidden keeps the panel's layout space, unlike the aperture row, which uses
            // Collapsed.
            get { return _mSettings.IsBarcodeAvailable ? Visibility.Visible : Visibility.Hidden; }
        }

        // Set this is appendToFileName option has been selected
        public Visibility IsBarcodeFileOptionsVisible
        {
            get { return _mIsBarcodeFileOptionsVisible; }

            set
            {
                _mIsBarcodeFileOptionsVisible = value;
                OnPropertyChanged("IsBarcodeFileOptionsVisible");
            }
        }

        public bool AppendBarcodeToSectionName
        {
            get { return _mSettings.AppendBarcodeToSectionName; }

            set
            {

                _mSettings.AppendBarcodeToSectionName = value;

                // notify other properties:
                OnPropertyChanged("AppendBarcodeToSectionName");
                RefreshSettingsLegend();
            }
        }

        public bool BarcodeFileNameOptionSelected
        {
            get { return _mSettings.BarcodeFileNameOptionSelected; }

            set
            {
                _mSettings.BarcodeFileNameOptionSelected = value;

                // notify other properties:
                OnPropertyChanged("BarcodeFileNameOptionSelected");
                // The file-option visibility follows this flag, so it is updated before the
                // summary is redrawn.
                UpdateFileOptionsVisibility();
                RefreshSettingsLegend();
            }
        }

        public bool AppendBarcodeToFileName
        {
            get { return _mAppendBarcodeToFileName; }

            set
            {
                // Only the local field changes; the settings object is not written here.
                _mAppendBarcodeToFileName = value;

                // notify other properties:
                OnPropertyChanged("AppendBarcodeToFileName");
            }

        }

        public bool ReplaceFilenameWithBarcode
        {
            get { return _mReplaceFilenameWithBarcode; }

            set
            {
                _mReplaceFilenameWithBarcode = value;

                OnPropertyChanged("ReplaceFilenameWithBarcode");
            }
        }

        /// <summary>
        /// Set visibility property of IsBarcodeFileOptionsVisible based on BarcodeFileNameOptionSelected option:
        /// </summary>
        private void UpdateFileOptionsVisibility()
        {
            IsBarcodeFileOptionsVisible = _mSettings.BarcodeFileNameOptionSelected ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Check if all user settings have valid values:
        /// </summary>
        /// <returns>
        /// returns true If any other property for this settings has a wrong value; if any other property is OK, return false.
        /// </returns>
        public bool IsSettingValuesInError(out string errorString)
        {
            // Reset first so callers get an empty message whenever there is no error.
            errorString = "";

            // While dark adapt is off, any delay is accepted.
            if (!_mSettings.DarkAdaptOn)
                return false;

            // The range is inclusive: with limits 0 and 10, a delay of 10 passes and 10.5 fails.
            bool value = _mSettings.DarkAdaptDelayInMinutes < _mSettings.MinimumDarkAdaptDelay ||
                _mSettings.DarkAdaptDelayInMinutes > _mSettings.MaximumDarkAdaptDelay;

            errorString = value ? Resources.MoreSettingsError : "";
            return value;
        }

        private bool mIsError;

        /// <summary>
        /// Property to notify if these settings are in error state
        /// </summary>
        public bool IsError
        {
            get
            {
                return mIsError;
            }
            set
            {
                // The navigation name is set before the flag so that the editor puts the error on
                // this page; no change notice is raised.
                mIsError = value;

                _mViewModel.ErrorNavigationObjectName = MoreSettingsUI.NavigationName;
                _mViewModel.IsError = mIsError;
            }
        }

        /// <summary>
        /// Create Items to be used in List for the aperture selection.
        /// </summary>
        private void CreateApertureItems()
        {
            // Dictionary.Add would throw on a repeated key; the three enum names are distinct.
            _mApertureItems = new Dictionary<string, ApertureType>();
            _mApertureItems.Add(ApertureType.Standard.ToString(), ApertureType.Standard);
            _mApertureItems.Add(ApertureType.High.ToString(), ApertureType.High);
            _mApertureItems.Add(ApertureType.Highest.ToString(), ApertureType.Highest);
        }

        public void UpdateAppendBarcodeToFileName(bool appendToFileName)
        {
           // The two settings flags are always written as opposites. The local fields and their
           // notices are left unchanged, so bound checkboxes keep their current state.
           _mSettings.AppendBarcodeToFileName = appendToFileName;
           _mSettings.ReplaceFilenameWithBarcode = !appendToFileName;
        }

        /// <summary>
        /// Check for error and refresh the settings legend.
        /// </summary>
        private void CheckForErrorAndRefreshLegend()
        {
            // Only the flag is used; the message is dropped, and this class has no ErrorMessage.
            string dummy;
            IsError = IsSettingValuesInError(out dummy);
            RefreshSettingsLegend();
        }

        /// <summary>
        /// Refresh the settings legend
        /// </summary>
        public void RefreshSettingsLegend()
        {
            // Only the summary is redrawn; unlike the injector page, there is no timing check.
            _mViewModel.RefreshSettingsSummary();
        }

        private ParameterSuite GetHelpInformation()
        {
            return ReadersSpecLResourceHelper.ResourceHelper.HelpParameterSuiteForSettingsTab("MoreTab", "_More");
        }
    }
}

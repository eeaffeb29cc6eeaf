/*
 * Backs the extra-options panel of a settings editor: pre-read, calibrate, settling time, carriage
 * speed and read order, all stored in the editor's MoreSettings object. The constructor builds
 * maps from display text to enum values for the two drop-downs, sends the help topic to the editor
 * and fixes each option's visibility once from the settings and read type. Setters write the
 * settings and refresh the editor's summary. Most of them also re-run the editor's timing check
 * before notifying. Validation is pulled through IsSettingValuesInError, which reports problems to
 * the editor through the IsError property.
 */
using System.Collections.Generic;
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersCommon.Properties;
using CarriageSpeed = SoftMaxPro.Readers.SettingsModel.CarriageSpeed;

namespace SoftMaxPro.Readers.SettingsViewController
{
    public class MoreSettingsViewModel : NotifyPropertyChanged
    {
        #region ================ Field ===================================================================================
        private readonly MoreSettings mMoreSettings = null;
        private readonly IMaxlineSettingsEditorViewModel mViewModel = null;
        /// <summary>
        /// These map display text to enum values for the carriage speed and read order drop-downs;
        /// the keys come from MoreSettings.GetStringValue.
        /// </summary>
        private readonly Dictionary<string, CarriageSpeed> mCarriageSpeedItems = null;
        private readonly Dictionary<string, ReadOrder> mReadOrderItems = null;
        /// <summary>
        /// Local copy of the error flag; the IsError setter also pushes it to the editor.
        /// </summary>
        private bool mIsError = false;
        #endregion

        #region ================ Constructor ===================================================================================
        public MoreSettingsViewModel(IMaxlineSettingsEditorViewModel model)
        {
            mViewModel = model;
            mMoreSettings = model.Settings.MoreSettings;
            mCarriageSpeedItems = new Dictionary<string, CarriageSpeed>();
            // Dictionary.Add throws ArgumentException on a duplicate key, so the two speeds, and
            // the two read orders below, must map to distinct display strings.
            mCarriageSpeedItems.Add(MoreSettings.GetStringValue(CarriageSpeed.Normal), CarriageSpeed.Normal);
            mCarriageSpeedItems.Add(MoreSettings.GetStringValue(CarriageSpeed.Slow), CarriageSpeed.Slow);

            mReadOrderItems = new Dictionary<string, ReadOrder>();
            mReadOrderItems.Add(MoreSettings.GetStringValue(ReadOrder.Column), ReadOrder.Column);
            mReadOrderItems.Add(MoreSettings.GetStringValue(ReadOrder.Wavelength), ReadOrder.Wavelength);

            mViewModel.HelpParameterSuite = GetHelpInformation();
            // Visibility is computed only here, and the visibility properties raise no change
            // notification, so bindings see the values set at construction.
            SetPreReadVisibility();
            SetReadOrderVisibility();
            SetSettlingTimeVisibility();
            SetCarriageSpeedVisibility();
        }
        #endregion

        #region ==========IsError Event ============

        /// <summary>
        /// Settling time is checked only when it is both displayed and switched on. It is flagged
        /// when outside MinimumSettlingTime..MaximumSettlingTime inclusive: with bounds 1..100, a
        /// value of 0 or 101 fails and 100 passes. On failure the method also sets IsError, which
        /// pushes the error to the editor. This method only ever sets IsError to true; clearing
        /// happens elsewhere, such as when settling time is switched off. Messages are joined with
        /// CRLF, but with a single check the first message gets no prefix.
        /// </summary>
        public bool IsSettingValuesInError(out string errorString)
        {
            bool isError = false;
            errorString = "";
            if (mMoreSettings.IsSettlingTimeDisplayed)
            {
                if (mMoreSettings.IsSettlingTimeOn)
                {
                    if (mMoreSettings.SettlingTime < mMoreSettings.MinimumSettlingTime || mMoreSettings.SettlingTime > mMoreSettings.MaximumSettlingTime)
                    {
                        errorString += (isError ? "\r\n" : "") + Resources.SettlingTime;
                        isError = true;
                        IsError = true;
                    }
                }
            }
            return isError;
        }
        #endregion
        #region ================ Property =========================================================================

        #region Handler
        public bool PreRead
        {
            get
            {
                return this.mMoreSettings.PreRead;
            }

            set
            {
                mMoreSettings.PreRead = value;
                mViewModel.RefreshSettingsSummary();
                OnPropertyChanged(nameof(PreRead));
            }
        }
        /// <summary>
        /// Setting this names the more-settings tab as the editor's error target and copies the
        /// flag to the editor, whether the flag is true or false.
        /// </summary>
        public bool IsError
        {
            get
            {
                return mIsError;
            }
            set
            {
                mIsError = value;
                mViewModel.ErrorNavigationObjectName = Resources.MoreSettings;
                mViewModel.IsError = mIsError;
            }
        }

        private void SetPreReadVisibility()
        {
            this.PreReadVisibility = mMoreSettings.CanPreRead ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetReadOrderVisibility()
        {
            // Read order is offered only for kinetic or endpoint reads, and then only when the
            // settings say it should be displayed.
            this.ReadOrderVisibility = (mViewModel.Settings.ReadType == ReadType.Kinetic || mViewModel.Settings.ReadType == ReadType.Endpoint) && mMoreSettings.IsReadOrderDisplayed ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetSettlingTimeVisibility()
        {
            this.SettlingTimeVisibility = mMoreSettings.IsSettlingTimeDisplayed ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetCarriageSpeedVisibility()
        {
            this.CarriageSpeedVisibility = mMoreSettings.IsCarriageSpeedDisplayed ? Visibility.Visible : Visibility.Collapsed;
        }

        public Visibility PreReadVisibility { get; protected set; }
        public Visibility ReadOrderVisibility { get; protected set; }
        public Visibility SettlingTimeVisibility { get; protected set; }
        public Visibility CarriageSpeedVisibility { get; protected set; }

        public bool Calibrate
        {
            get
            {
                return mMoreSettings.Calibrate;
            }

            set
            {
                mMoreSettings.Calibrate = value;
                mViewModel.RefreshSettingsSummary();
                // This setter, and the settling-time, carriage-speed and read-order setters, call
                // the editor's timing check after refreshing the summary and before notifying.
                mViewModel.CheckTimingIsInError();
                OnPropertyChanged(nameof(Calibrate));
            }
        }

        public bool IsSettlingTimeOn
        {
            get
            {
                return mMoreSettings.IsSettlingTimeOn;
            }
            set
            {
                mMoreSettings.IsSettlingTimeOn = value;
                mViewModel.RefreshSettingsSummary();
                mViewModel.CheckTimingIsInError();

                OnPropertyChanged(nameof(IsSettlingTimeOn));
                // Switching settling time off resets the value to its minimum through the
                // SettlingTime setter, which refreshes the summary and re-checks timing again. It
                // then clears the editor's error flag under the more-settings name, since an off
                // setting is not validated by IsSettingValuesInError.
                if (!mMoreSettings.IsSettlingTimeOn)
                {
                    SettlingTime = MinimumSettlingTime;
                    mViewModel.ErrorNavigationObjectName = Resources.MoreSettings;
                    mViewModel.IsError = false;
                }
            }
        }

        public int MinimumSettlingTime
        {
            get
            {
                return mMoreSettings.MinimumSettlingTime;
            }
        }

        public int SettlingTime
        {
            get
            {
                return mMoreSettings.SettlingTime;
            }
            set
            {
                mMoreSettings.SettlingTime = value;
                mViewModel.RefreshSettingsSummary();
                mViewModel.CheckTimingIsInError();
                OnPropertyChanged(nameof(SettlingTime));
            }
        }

        public CarriageSpeed CarriageSpeedSelectedItem
        {
            get
            {
                return mMoreSettings.CarriageSpeed;
            }

            set
            {
                mMoreSettings.CarriageSpeed = value;
                mViewModel.RefreshSettingsSummary();
                mViewModel.CheckTimingIsInError();
                OnPropertyChanged(nameof(CarriageSpeedSelectedItem));
            }
        }

        public ReadOrder ReadOrderSelectedItem
        {
            get
            {
                return mMoreSettings.ReadOrder;
            }

            set
            {
                mMoreSettings.ReadOrder = value;
                mViewModel.RefreshSettingsSummary();
                mViewModel.CheckTimingIsInError();
                OnPropertyChanged(nameof(ReadOrderSelectedItem));
            }
        }

        /// <summary>
        /// Bound as drop-down item sources: each key is the text shown, and each value is the enum
        /// written to the settings.
        /// </summary>
        public Dictionary<string, CarriageSpeed> CarriageSpeedItems
        {
            get
            {
                return mCarriageSpeedItems;
            }
        }
        public Dictionary<string, ReadOrder> ReadOrderItems
        {
            get
            {
                return mReadOrderItems;
            }
        }
        #endregion
        #endregion

        #region ==================== Private methods =====================================

        private ParameterSuite GetHelpInformation()
        {
            string helpTopicResourceKey = ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.MoreSettings];
            return mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(helpTopicResourceKey, mViewModel.Settings);

        }
        #endregion
    }
}

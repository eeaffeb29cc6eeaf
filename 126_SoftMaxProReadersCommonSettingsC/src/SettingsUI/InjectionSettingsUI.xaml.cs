/*
 * Builds the injection settings page from two InjectorSettingsViewModel instances, one for the P
 * injector and one for the M injector. Each is backed by injector settings taken from the shared
 * reader settings and bound to its own child InjectorSettingsUI control. Changes raised by either
 * view model run CheckAndUpdateErrorStatus, which pushes a combined error flag to the editor view
 * model. A change to DoInjection recomputes the M injector's minimum number of baseline reads. For
 * ISpectraMaxLSettings with a bottom read, the M delay field is relabeled and disabled, and
 * Dispose detaches the handlers attached during setup.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.Readers.CommonSettingsComponents.Properties;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersSpecLSettings.Interface;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI
{
    /// <summary>
    /// Interaction logic for InjectionSettingsUI.xaml
    /// </summary>
    public sealed partial class InjectionSettingsUI : ISettingsUserControl
    {
        #region private variables

        /// <summary>
        /// Editor view model shared with both injector view models; this page writes the error flag
        /// and navigation name into it.
        /// </summary>
        ISettingsEditorViewModel mViewModel;
        /// <summary>
        /// Taken once from mViewModel.Settings; supplies the injection settings and, when it is
        /// ISpectraMaxLSettings, the read type.
        /// </summary>
        ISettingsWithPlate _mReaderSettings;
        /// <summary>
        /// Null until SetUpPInjectorUserControl runs; UpdateMBaselineMinimumReads reads its
        /// DoInjection, so it must exist before the M setup finishes.
        /// </summary>
        InjectorSettingsViewModel _mPInjectorViewModel;
        InjectorSettingsViewModel _mMInjectorViewModel;

        /// <summary>
        /// Set by Dispose so a second call does not try to unsubscribe again.
        /// </summary>
        bool disposed = false;

        #endregion

        #region		Public Properties.

        /// <summary>
        /// Gets the Navigation Name.
        /// </summary>
        public static string NavigationName
        {
            // Static so it can be written as the error navigation name in
            // CheckAndUpdateErrorStatus without any other lookup.
            get { return Properties.Resources.NavigationInjectionName; }
        }
        #endregion

        #region		Constructor.

        /// <summary>
        /// Initializes a new instance of the <see cref="InjectionSettingsUI" /> class.
        /// </summary>
        public InjectionSettingsUI(ISettingsEditorViewModel settingsModel)
        {
            // Must run before the setup methods, which call SetViewModel on the child controls
            // declared in XAML.
            InitializeComponent();
           
            mViewModel = settingsModel;
            _mReaderSettings = mViewModel.Settings;

            // P must be set up before M, because the M setup ends with
            // UpdateMBaselineMinimumReads, which reads _mPInjectorViewModel.DoInjection for
            // SpectraMax L top and bottom reads.
            SetUpPInjectorUserControl();
            SetUpMInjectorUserControl();

        }

        #endregion

        #region private method

        /// <summary>
        /// Setting up P injector User Control
        /// </summary>
        private void SetUpPInjectorUserControl()
        {
            IInjectorSettings pInjectorSettings = _mReaderSettings.GetInjectionSettings().GetPInjectorSettings();
            // The P injector always keeps its delay enabled and labeled as a post-injection delay,
            // unlike the M injector.
            _mPInjectorViewModel = new InjectorSettingsViewModel(mViewModel, pInjectorSettings)
            {
                InjectorNameLabel = Properties.Resources.PInjectionName,
                InjectorVolumeLabel = Properties.Resources.PInjectorVolumeLabel ,
                InjectorDelayLabel = Properties.Resources.PostInjectionDelayLabel,
                IsInjectorDelayEnabled = true
            };
            // Handlers are attached after SetViewModel, so events raised while the child computes
            // its initial error state do not reach this page.
            mPInjectorSettingsUserControl.SetViewModel(_mPInjectorViewModel);
            _mPInjectorViewModel.InjectorSettingsChanged += OnInjectorSettingsChanged;
            _mPInjectorViewModel.PropertyChanged += OnInjectorViewModelPropertyChanged;
            
        }

        
        /// <summary>
        /// Setting up M injector User Control
        /// </summary>
        private void SetUpMInjectorUserControl()
        {
            ISpectraMaxLSettings spectraMaxLSettings = _mReaderSettings as ISpectraMaxLSettings;
            // Settings that are not ISpectraMaxLSettings make the cast yield null and count as not
            // bottom.
            bool isSpectraMaxLBottom = spectraMaxLSettings != null &&
               spectraMaxLSettings.ReadTypeSpecL == ReadTypeSpecL.Bottom;

            // A bottom read gives the M delay the baseline read delay label and disables it; any
            // other case matches the P injector.
            var baselineDelayLabel = isSpectraMaxLBottom
                ? Properties.Resources.BaselineReadDelayLabel
                : Properties.Resources.PostInjectionDelayLabel;

            IInjectorSettings injectorSettings = _mReaderSettings.GetInjectionSettings().GetMInjectorSettings();
            _mMInjectorViewModel = new InjectorSettingsViewModel(mViewModel, injectorSettings)
            {
                InjectorNameLabel = Properties.Resources.MInjectionName,
                InjectorVolumeLabel = Properties.Resources.MInjectorVolumeLabel,
                InjectorDelayLabel = baselineDelayLabel,
                IsInjectorDelayEnabled = !isSpectraMaxLBottom
            };
            mMInjectorSettingsUserControl.SetViewModel(_mMInjectorViewModel);
            _mMInjectorViewModel.InjectorSettingsChanged += OnInjectorSettingsChanged;
            _mMInjectorViewModel.PropertyChanged += OnInjectorViewModelPropertyChanged;

            // Applies the initial baseline minimum now that both view models exist.
            UpdateMBaselineMinimumReads();
            
        }
        

        #endregion

        #region	Methods 

        /// <summary>
        /// Indicates whether the User control is in Error state,  
        /// </summary>
        /// <param name="errorString">error string information for the user control</param>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            // Short-circuits in order P control, M control, then the whole injection settings;
            // errorString holds the message from the last check that ran, and IsSettingsInError
            // only runs, and only updates the text block, when both controls pass.
            return (( ISettingsUserControl )mPInjectorSettingsUserControl).IsUserControlInErrorState(out errorString)
                || (( ISettingsUserControl )mMInjectorSettingsUserControl).IsUserControlInErrorState(out errorString)
                || IsSettingsInError(out errorString);
        }

        /// <summary>
        /// Is one of the values in the settings in error?
        /// </summary>
        /// <param name="errorString">error string information</param>
        /// <returns>true if setings are in error state</returns>
        private bool IsSettingsInError(out string errorString)
        {
            
            // Asks the injection settings object for its own error, beyond what either child
            // control reports.
            bool isSettingsInError = _mReaderSettings.GetInjectionSettings().IsSettingsInError(out errorString);
            // Hidden rather than Collapsed, so the text block keeps its layout space when there is
            // no error.
            errorMessageTextBlock.Text = isSettingsInError ? errorString : "";
            errorMessageTextBlock.Visibility = isSettingsInError ? Visibility.Visible : Visibility.Hidden;
            return isSettingsInError;

        }

        /// <summary>
        /// Checking for Error and update the status to the viewmodel.
        /// </summary>
        private void CheckAndUpdateErrorStatus()
        {
            // Hidden first so a stale message disappears when a child error short-circuits the
            // check below and IsSettingsInError never runs.
            errorMessageTextBlock.Visibility = Visibility.Hidden;

            mViewModel.ErrorNavigationObjectName = NavigationName;
            string errorString;
            // Uses the child view models' stored IsError flags rather than asking the child
            // controls again; the error text is not used here.
            mViewModel.IsError = _mPInjectorViewModel.IsError || _mMInjectorViewModel.IsError || IsSettingsInError(out errorString);
        }
        #endregion		// End Methods.

        #region Event Handlers
        /// <summary>
        /// This event handler will be called if there is a change in either P or M settings
        /// </summary>
        /// <param name="sender">Object that sends event to us. We don't care about it really</param>
        /// <param name="eventArgs">Event arguments</param>
        private void OnInjectorSettingsChanged(object sender, System.EventArgs eventArgs)
        {
            CheckAndUpdateErrorStatus();
        }

        private void OnInjectorViewModelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only DoInjection changes from either injector matter; every other property name
            // returns early.
            if(!propertyChangedEventArgs.PropertyName.Equals("DoInjection", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            UpdateMBaselineMinimumReads();
            
        }

        void UpdateMBaselineMinimumReads()
        {
            // Only SpectraMax L settings get this rule; other readers keep the minimum set from
            // the view model limits.
            var spectraMaxLSettings = _mReaderSettings as ISpectraMaxLSettings;
            if (spectraMaxLSettings == null)
            {
                return;
            }

            // Read types other than top and bottom leave the minimum unchanged.
            if(spectraMaxLSettings.ReadTypeSpecL == ReadTypeSpecL.Bottom ||
                spectraMaxLSettings.ReadTypeSpecL == ReadTypeSpecL.Top)
            {
                // Example: both injectors enabled gives the M control a minimum of 1 baseline
                // read; if either is disabled, 0 reads are allowed. Only the M control is changed.
                if (_mPInjectorViewModel.DoInjection && _mMInjectorViewModel.DoInjection)
                {
                    mMInjectorSettingsUserControl.SetMinimumNumberOfBaselineReads(1);
                }
                else
                {
                    mMInjectorSettingsUserControl.SetMinimumNumberOfBaselineReads(0);
                }
            }
        }

        #endregion		// Event Handlers.

        #region IDisposable Members

        /// <summary>
        /// Dispose Method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Cleaning Managed and unmanaged resources
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {

            // The flag is set even when disposing is false, so each path runs at most once.
            if (!disposed)
            {
                if (disposing)
                {
                    // Removes the handlers attached in the setup methods so later events from the
                    // injector view models no longer reach this page.
                    _mPInjectorViewModel.InjectorSettingsChanged -= OnInjectorSettingsChanged;
                    _mMInjectorViewModel.InjectorSettingsChanged -= OnInjectorSettingsChanged;

                    _mPInjectorViewModel.PropertyChanged -= OnInjectorViewModelPropertyChanged;
                    _mMInjectorViewModel.PropertyChanged -= OnInjectorViewModelPropertyChanged;
                }
               
            }
            disposed = true;
        }

        #endregion
    }
}

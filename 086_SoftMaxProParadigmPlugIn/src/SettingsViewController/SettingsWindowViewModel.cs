/*
 * Hosts either the standard or the acquisition settings view inside the Paradigm settings window
 * and swaps between them. Every switch builds a new ParadigmSettingsPaneViewModel from the latest
 * settings and subscribes to its property changes. It then disposes the previous control and asks
 * the view factory for the new one. Cartridge or read-type changes reported by that pane update
 * which views the factory offers. When OK is checked, the pane's current settings are captured, so
 * GetEditedSettings returns the edited copy.
 */
namespace SoftMaxPro.ParadigmPlugIn.SettingsViewController
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    using Nordanix.Controls.IInteractionServices;
    using Nordanix.Controls.InteractionServices;

    using Apex.Extensibility.Interfaces;

    using GALRARIX.ExceptionLogging;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

    using SoftMaxPro.ParadigmPlugIn.Properties;
    using SoftMaxPro.ParadigmPlugIn.Settings;
    using SoftMaxPro.ParadigmPlugIn.Utilities;
    using SoftMaxPro.Readers.SettingsViewController;
    using SoftMaxPro.Readers.SettingsUI;
    using SoftMaxPro.ReaderInterface;

    /// <summary>
    /// View model of the settings window
    /// </summary>
    public class SettingsWindowViewModel : NotifyPropertyChanged, IDisposable
    {
        #region Members
        /// <summary>
        /// Static, so it is shared by every instance for the confirmation and warning dialogs shown
        /// below.
        /// </summary>
        public static IInteractionService MInteractionService = InteractionService.Generate();
        private const string SelectedCartridgeProperty = "SelectedCartridge";
        private const string SelectedReadType = "SelectedReadType";
        private IParadigmSettings mSettings;
        private ParadigmSettingsPaneViewModel mPaneViewModel;
        private readonly ISettingsUI mSettingsUi;
        /// <summary>
        /// Captured once at construction and copied back onto each settings object before a new
        /// pane is built from it.
        /// </summary>
        private readonly bool mIsLoadedFromDisk;
        /// <summary>
        /// Gate set by IsAcquisitionViewSelected. While it is false, IsStandardViewSelected ignores
        /// every assignment until the next acquisition toggle resets it.
        /// </summary>
        private bool mIsAllowed = true;
        private UserControl mCurrentViewControl;
        private readonly ISettingsViewFactory mViewFactory;
        private bool mIsStandardSelected;
        private bool mDisposed;
        #endregion

        #region Construction
        public SettingsWindowViewModel(IParadigmSettings settings, ISettingsUI settingsUi, ISettingsViewFactory viewFactory)
        {
            mViewFactory = viewFactory;
            mSettings = settings;
            mIsLoadedFromDisk = settings.IsLoadedFromDisk;
            mSettingsUi = settingsUi;
            mViewFactory.UpdateViewAvailability(mSettings);
            // With the acquisition view not the default and no fluidics in use, the standard view
            // is preferred; otherwise the acquisition view is preferred. Each case falls back to
            // the other view. When neither is available, no pane or control is created.
            if (!mViewFactory.IsAcquisitionViewDefault && !mSettings.Fluidics.IsUsed)
            {
                if (mViewFactory.IsStandardViewAvailable)
                {
                    SelectInitialState(true);
                }
                else if (mViewFactory.IsAcquisitionViewAvailable)
                {
                    SelectInitialState(false);
                }
            }
            else
            {
                if (mViewFactory.IsAcquisitionViewAvailable)
                {
                    SelectInitialState(false);
                }
                else if (mViewFactory.IsStandardViewAvailable)
                {
                    SelectInitialState(true);
                }
            }
        }

        private void SelectInitialState(bool selectStandardView)
        {
            // The field is set to the opposite value first, so the property setter sees a change
            // and runs ToggleView. For example, true stores false, then the setter stores true and
            // builds the standard view.
            mIsStandardSelected = !selectStandardView;
            IsStandardViewSelected = selectStandardView;
        }
        #endregion

        #region Properties
        public UserControl CurrentViewControl
        {
            get
            {
                return mCurrentViewControl;
            }
            set
            {
                mCurrentViewControl = value;
                OnPropertyChanged("CurrentViewControl");
            }
        }

        public Visibility ToggleViewVisibility
        {
            get
            {
                if (mViewFactory.SupportsViewToggle)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public bool IsStandardViewAvailable
        {
            get
            {
                return mViewFactory.IsStandardViewAvailable;
            }
        }

        public bool IsAcquisitionViewAvailable
        {
            get
            {
                return mViewFactory.IsAcquisitionViewAvailable;
            }
        }

        public bool IsStandardViewSelected
        {
            get
            {
                return mIsStandardSelected;
            }
            set
            {
                // An unchanged value returns early, so no view is rebuilt when the same view is
                // selected again.
                if ((mIsStandardSelected == value) || !mIsAllowed)
                {
                    return;
                }

                mIsStandardSelected = value;
                OnPropertyChanged("IsStandardViewSelected");
                ToggleView();
            }
        }

        public bool IsAcquisitionViewSelected
        {
            get
            {
                return !mIsStandardSelected;
            }
            set
            {
                // Selecting acquisition is always allowed. Deselecting it, which means moving to
                // the standard view, needs CanChangeToStandardView, and a refusal leaves the gate
                // closed.
                mIsAllowed = true;
                if (!value)
                {
                    mIsAllowed = CanChangeToStandardView();
                }

                if (mIsAllowed)
                {
                    IsStandardViewSelected = !value;
                }
            }
        }

        /// <summary>
        /// Only asks the user when the pane exists and fluidics are in use, because those settings
        /// are lost in the standard view. A confirmed prompt allows the switch; otherwise the
        /// switch is blocked.
        /// </summary>
        private bool CanChangeToStandardView()
        {
            if (SettingsPaneViewModel is null)
            {
                return true;
            }

            if (!SettingsPaneViewModel.CurrentSettings.Fluidics.IsUsed)
            {
                return true;
            }

            if (MInteractionService.NotifyUserAndGetAcknowledgeOkCancel(
                    Resources.QuestionFluidicSettingsAreLostOnStandardView,
                    Resources.MessageboxTitle,
                    false))
            {
                return true;
            }

            return false;
        }
        #endregion

        #region public methods
        public bool CheckCanOkExecute()
        {
            // A control that does not implement ISettingsUserControl never allows OK. On success,
            // the pane's current settings replace mSettings, which is what GetEditedSettings hands
            // back.
            if (CurrentViewControl is ISettingsUserControl settingsUserControl)
            {
                var canOk = !settingsUserControl.IsUserControlInErrorState(out _);
                if (!canOk)
                {
                    return false;
                }

                mSettings = mPaneViewModel.CurrentSettings;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if the current UserInterface has valid values to push to the instrument.
        /// </summary>
        /// <param name="navigationObject">passed on to the current view</param>
        /// <returns>Returns false when the values can be send to the reader, true when not</returns>
        public bool IsUserInterfaceInErrorState(NavigationObject navigationObject, out string errorMessage)
        {
            errorMessage = string.Empty;
            // A control without IUserInterfaceErrorSupport is treated as not in error.
            return CurrentViewControl is IUserInterfaceErrorSupport currentView
                   && currentView.IsUserInterfaceInErrorState(navigationObject, out errorMessage);
        }

        /// <summary>
        /// Gets the help topic ID for the current settings, falling back to the table of contents.
        /// </summary>
        /// <returns>Returns the Help Topic ID.</returns>
        public string GetTopicIdForSelectedReadMode()
        {
            var topic = mPaneViewModel.GetResourceHelper.GetResourceKeyPrefixForInstrumentSettings(mPaneViewModel.CurrentSettings);
            //then use the default one - table of contents
            if (string.IsNullOrEmpty(topic))
            {
                topic = mPaneViewModel.GetResourceHelper.ContextSensitiveTopicHelperGetString("TopicIdOfTableOfContents");
            }

            System.Diagnostics.Trace.WriteLine(
                $"Topic: {topic}, ID:{mPaneViewModel.GetResourceHelper.ContextSensitiveTopicHelperGetString(topic)}");
            return mPaneViewModel.GetHelpTopicID(topic);
        }

        public ReaderSettingsBase GetEditedSettings()
        {
            return mSettings;
        }
        #endregion

        #region Implementation of IDispose

        /// <summary>
        /// Releases the current view control
        /// </summary>
        public void Dispose()
        {
            // The flag makes a second call skip disposing the control again.
            if (!mDisposed)
            {
                DisposeControl(CurrentViewControl);
            }

            mDisposed = true;
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// SettingsPane and SettingsPaneViewModel return the same pane, which is replaced on every
        /// view switch. Only SettingsPane raises a change notification.
        /// </summary>
        public ParadigmSettingsPaneViewModel SettingsPane
        {
            get
            {
                return mPaneViewModel;
            }
        }

        internal ParadigmSettingsPaneViewModel SettingsPaneViewModel
        {
            get
            {
                return mPaneViewModel;
            }
        }

        private void PaneViewModelOnPropertyChanged(
            object sender,
            PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only cartridge and read-type changes matter here. They refresh the factory's view
            // availability and both availability bindings.
            if (propertyChangedEventArgs.PropertyName.Equals(SelectedCartridgeProperty)
                || propertyChangedEventArgs.PropertyName.Equals(SelectedReadType))
            {
                mViewFactory.UpdateViewAvailability(mPaneViewModel.SelectedCartridge, mPaneViewModel.SelectedReadType);
                OnPropertyChanged("IsStandardViewAvailable");
                OnPropertyChanged("IsAcquisitionViewAvailable");
                // An injector cartridge in the standard view only triggers a message; the view is
                // not switched here.
                if (mPaneViewModel.SelectedCartridge?.CartridgeType == Apex.Device.Cartridges.CartridgeType.Injector
                    && IsStandardViewSelected)
                {
                    MInteractionService.NotifyUser(
                        Resources.InjectorCartridgeInvalidInClassicView_DoYouWantToSwitchNowMessage,
                        Resources.InjectorCartridgeInvalidInClassicView_DoYouWantToSwitchNowCaption);
                }
            }
        }

        /// <summary>
        /// Toggles between the standard and advanced view
        /// </summary>
        private void ToggleView()
        {
            // Sets the helper's loading flag before the pane and control are rebuilt.
            SettingsWindowHelper.LoadingSettingsWindow = true;
            if (CurrentViewControl != null)
            {
                // The old pane's current settings are taken over and its handler is removed before
                // the control is disposed, so the discarded pane no longer updates view
                // availability.
                mSettings = mPaneViewModel.CurrentSettings;
                mPaneViewModel.PropertyChanged -= PaneViewModelOnPropertyChanged;
                DisposeControl(CurrentViewControl);
            }

            mSettings.IsLoadedFromDisk = mIsLoadedFromDisk;
            // A new pane is built from the settings each time. SettingsPane listeners are notified
            // before the new control is created for it.
            mPaneViewModel = (ParadigmSettingsPaneViewModel)mSettings.GetSettingsViewModel();
            mPaneViewModel.PropertyChanged += PaneViewModelOnPropertyChanged;
            mPaneViewModel.SettingsUi = mSettingsUi;

            OnPropertyChanged("SettingsPane");
            if (IsStandardViewSelected)
            {
                // Before the standard view is built, the helper resets the method when injecting
                // is used. The acquisition view is created from the pane's current settings
                // instead.
                SettingsWindowHelper.ResetMethodIfInjectingIsUsed(mPaneViewModel);
                CurrentViewControl = mViewFactory.CreateStandardView(mPaneViewModel);
            }
            else
            {
                mSettings.IsLoadedFromDisk = mIsLoadedFromDisk;
                CurrentViewControl = mViewFactory.CreateAcquisitionView(mPaneViewModel.CurrentSettings);
            }

            // Window size and position follow the selected view.
            SettingsWindowHelper.SetWindowSizeAndPosition(mPaneViewModel, IsStandardViewSelected);
        }

        private void DisposeControl(UserControl control)
        {
            if (control is IDisposable dispose)
            {
                dispose.Dispose();
            }
        }
    }
}

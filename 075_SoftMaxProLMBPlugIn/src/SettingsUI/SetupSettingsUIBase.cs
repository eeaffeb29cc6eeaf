/*
 * Serves as the shared base for imaging settings tabs, linking a pane view model, an image view
 * model supplied by a subclass, and the shared plate-selection popup. The constructor stores the
 * pane view model, casts its settings to IMiniMaxSettings, asks the virtual GenerateViewModel for
 * the image view model, subscribes to its events, and then sets the help content. Subclasses start
 * acquisitions through the Process*ImageButtonClick methods. These run the settings and instrument
 * validation hooks, execute the action under a progress dialog, and refresh the matching image
 * display. The well-browse methods share one popup resource and switch the view model between
 * max-intensity and min-intensity selection. Dispose clears the DataContext and then calls the
 * overridable view-model cleanup and the DoDispose hook, in that order.
 */
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.LMBPlugIn.PellalinControls;
using SoftMaxPro.LMBPlugIn.SettingsViewController;
using GALRARIX.PlateControl;
using GALRARIX.Utilities;
using BelleRo.Utilities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.Properties;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Point = System.Windows.Point;

namespace SoftMaxPro.LMBPlugIn.SettingsUI
{
    public class SetupSettingsUIBase : UserControl, ISettingsUserControl, IDisposable
    {
        private readonly LMBSettingsPaneViewModel mSettingsPaneViewModel;
        private readonly ParadigmImageSettingViewModelBase mViewModel;
        private readonly IMiniMaxSettings _miniMaxSettings;

        #region Constructors

        /// <summary>
        /// An instance built with this constructor has no pane view model, image view model or
        /// settings, so members that use SettingsViewModel or SettingsPaneViewModel cannot be used
        /// on it.
        /// </summary>
        public SetupSettingsUIBase()
        {
            
        }
        protected SetupSettingsUIBase(LMBSettingsPaneViewModel settingsModel)
        {
            mSettingsPaneViewModel = settingsModel;

            // The as cast yields null when the settings object does not implement
            // IMiniMaxSettings. GenerateViewModel and the MiniMaxSettings property then see null.
            _miniMaxSettings = settingsModel.Settings as IMiniMaxSettings;

            try
            {
                // This virtual call runs the subclass override before the subclass constructor
                // body, so the override can depend only on the two fields assigned above.
                mViewModel = GenerateViewModel(_miniMaxSettings);
            }
            catch (Exception)
            {
                if (mViewModel != null)
                {
                    DisposeViewModel();
                }

                mViewModel = null;
                // The bare throw rethrows the original exception with its stack trace intact.
                throw;
            }
            
            // Subscribing dereferences mViewModel, so a subclass must override GenerateViewModel
            // to return a non-null view model; the base default returns null.
            SubscribeForViewModelEvents();

            // Help is set last, after the view model and its event wiring are in place.
            SettingsPaneViewModel.HelpParameterSuite = GetHelpInformation();
        }

       

        protected virtual ParameterSuite GetHelpInformation()
        {
            return null;
        }

        private void SubscribeForViewModelEvents()
        {
            if (mSettingsPaneViewModel != null)
            {
                // Image updates are forwarded to the pane view model only when one exists.
                mViewModel.ImagesUpdatedEvent += mSettingsPaneViewModel.OnImagesUpdatedEvent;
            }
            mViewModel.OperationCompleted += _ViewModelOperationDone;
            mViewModel.TimeOutEvent += mViewModel_TimeOutEvent;
        }

        /// <summary>
        /// Mirrors SubscribeForViewModelEvents handler for handler. Removing a delegate that is not
        /// attached has no effect on a C# event.
        /// </summary>
        protected void UnsubscribeForViewModelEvents()
        {
            if (mSettingsPaneViewModel != null)
            {
                mViewModel.ImagesUpdatedEvent -= mSettingsPaneViewModel.OnImagesUpdatedEvent;
            }
            mViewModel.OperationCompleted -= _ViewModelOperationDone;
            mViewModel.TimeOutEvent -= mViewModel_TimeOutEvent;
        }

        private bool mViewModel_TimeOutEvent(string message)
        {
            // Returns true only when the user answers Yes in a topmost Yes/No question box.
            return MessageBoxResult.Yes == SafeMessageBox.MessageBoxTopMost(message, SoftMaxPro.LMBPlugIn.Properties.Resources.TimeOutDialogTitle,
                                                                            MessageBoxButton.YesNo,
                                                                            System.Windows.Forms.MessageBoxIcon.
                                                                                Question);
        }

        private void _ViewModelOperationDone(IOperationState state)
        {
            // Successful states show nothing, and error states that are not IOperationStateError
            // are ignored.
            if (!state.IsError)
                return;

            var errorState = state as IOperationStateError;
            if (errorState != null)
            {
                // On the UI thread the modal error box is shown directly. Otherwise it is
                // marshalled to the dispatcher, and Wait blocks the calling thread until the
                // dialog closes. The box is owned by the containing window, falling back to
                // FindParentWindow, and shows the first and last error descriptions.
                if (Dispatcher.CheckAccess())
                {
                    ProgressDialogUtility.ShowMessageErrorBoxModal((Window.GetWindow(this) ?? this.FindParentWindow()), ErrorFormatting.GetFirstAndLastErrorDescription((errorState).Error),
                                               SoftMaxPro.LMBPlugIn.Properties.Resources.SoftMaxProErrorDlgTitle, MessageBoxButton.OK);
                }
                else
                {
                    Dispatcher.BeginInvoke(new EventHandler((a, e) =>
                                                            {
                                                                ProgressDialogUtility.ShowMessageErrorBoxModal((Window.GetWindow(this) ?? this.FindParentWindow()), ErrorFormatting.GetFirstAndLastErrorDescription((errorState).Error),
                                               SoftMaxPro.LMBPlugIn.Properties.Resources.SoftMaxProErrorDlgTitle, MessageBoxButton.OK);
                                                            }), null, null).Wait();
                }
            }
        }

        #endregion

        #region Accessors
        protected LMBSettingsPaneViewModel SettingsPaneViewModel { get { return mSettingsPaneViewModel; } }
        /// <summary>
        /// Exposes the same object as mViewModel, typed as IImageSettingViewModel.
        /// </summary>
        protected IImageSettingViewModel SettingsViewModel { get {return mViewModel;} }
        #endregion

        /// <summary>
        /// Subclasses override this to supply the view model; see the constructor for the non-null
        /// requirement.
        /// </summary>
        internal virtual ParadigmImageSettingViewModelBase GenerateViewModel(IMiniMaxSettings settings)
        {
            return null;
        }

        protected virtual bool ValidateSettingsBeforeImagingOperation()
        {
            return true;
        }

        protected virtual bool ValidateInstrumentStateBeforeImagingOperation()
        {
            return true;
        }

        /// <summary>
        /// Subclasses can override this to change the progress dialog text used for both image
        /// buttons.
        /// </summary>
        protected virtual string ProgressDialogMessage()
        {
            return SoftMaxPro.LMBPlugIn.Properties.Resources.ImageRetrievalInProgressDialogText;
        }

        protected void OnUserCancel()
        {
            SettingsViewModel.SetCancel();
        }

        private void HandleImageAcquire(Action action, string message)
        {
            // The action runs inside the settings UI's progress dialog with the given message.
            SettingsPaneViewModel.SettingsUi.InvokeActionWithProgressDialog(message, action, null);
        }

        private bool ValidateBeforeImagingOperation()
        {
            // Settings are checked first; the instrument is queried only when the settings pass.
            if (!ValidateSettingsBeforeImagingOperation())
                return false;

            if (!ValidateInstrumentStateBeforeImagingOperation())
                return false;

            return true;
        }

        protected void ProcessLeftImageButtonClick(Action action)
        {
            if (!ValidateBeforeImagingOperation())
                return;

            // The max (left) display is refreshed only after HandleImageAcquire returns.
            // ProcessRightImageButtonClick does the same for the min (right) display.
            HandleImageAcquire(action, ProgressDialogMessage());
            SettingsViewModel.RefreshMaxImageDisplay();
        }

        protected void ProcessRightImageButtonClick(Action action)
        {
            if (!ValidateBeforeImagingOperation())
                return;

            HandleImageAcquire(action, ProgressDialogMessage());
            SettingsViewModel.RefreshMinImageDisplay();
        }

        

        protected void ProcessLeftImageDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Window parentWindow = (sender as FrameworkElement).GetParentWindow();

            // With the overlay selected, every channel's wavelength is passed, for example three
            // channels give three wavelengths. Otherwise a one-element list holds the wavelength
            // of the channel keyed by SelectedLeftImageChannel. The right-image version below
            // follows the same rule using the min data set.
            if (SettingsViewModel.IsLeftImageOverlaySelected())
            {
                double[] iWaveLengths = (SettingsViewModel.MaxImageDataSet).Channels.Select(it => it.Value.Wavelength).ToArray();
                PellalinUIControlsHelper.ShowViewWellDialog(SettingsViewModel.MaxImageDataSet, parentWindow,
                                                        iWaveLengths);
            }
            else
            {
                PellalinUIControlsHelper.ShowViewWellDialog(SettingsViewModel.MaxImageDataSet, parentWindow,
                                                        new System.Collections.Generic.List<double> (1)
                                                        {
                                                            SettingsViewModel.MaxImageDataSet.Channels[
                                                                SettingsViewModel.SelectedLeftImageChannel].Wavelength
                                                        });
            }
        }

        protected void ProcessRightImageDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Window parentWindow = (sender as FrameworkElement).GetParentWindow();

            if (SettingsViewModel.IsRightImageOverlaySelected())
            {
                double[] iWaveLengths = (SettingsViewModel.MinImageDataSet).Channels.Select(it => it.Value.Wavelength).ToArray();
                PellalinUIControlsHelper.ShowViewWellDialog(SettingsViewModel.MinImageDataSet, parentWindow, iWaveLengths);
            }
            else
            {
                PellalinUIControlsHelper.ShowViewWellDialog(SettingsViewModel.MinImageDataSet, parentWindow,
                                                        new System.Collections.Generic.List<double> (1)
                                                        {
                                                            SettingsViewModel.MinImageDataSet.Channels[
                                                                SettingsViewModel.SelectedRightImageChannel].Wavelength
                                                        });
            }
        }

        protected void OnLeftWellBrowse(System.Windows.RoutedEventArgs e)
        {
            // The popup is looked up by name in this control's resources; without it, nothing
            // happens.
            var plateControlPopup = Resources["plateControlPopup"] as Popup;
            if (plateControlPopup != null)
            {
                // When switching from min to max selection, the popup is closed first so that
                // opening it again below starts a fresh open.
                if (!SettingsViewModel.IsMaxIntensitySelected)
                {
                    plateControlPopup.IsOpen = false;
                }
                // Clears every well selection and marks the max (left) side as the one being
                // chosen.
                SettingsViewModel.PlateControlViewModel.SelectDeselectAllWells(false);
                SettingsViewModel.IsMaxIntensitySelected = true;
                SettingsViewModel.IsMinIntensitySelected = false;
                plateControlPopup.IsOpen = true;
                plateControlPopup.PlacementTarget = e.Source as UIElement;
                plateControlPopup.DataContext = SettingsViewModel.PlateControlViewModel;

            }
        }

        protected void OnRightWellBrowse(System.Windows.RoutedEventArgs e)
        {
            var plateControlPopup = Resources["plateControlPopup"] as Popup;
            if (plateControlPopup != null)
            {
                if (!SettingsViewModel.IsMinIntensitySelected)
                {
                    plateControlPopup.IsOpen = false;
                }
                SettingsViewModel.PlateControlViewModel.SelectDeselectAllWells(false);
                SettingsViewModel.IsMinIntensitySelected = true;
                SettingsViewModel.IsMaxIntensitySelected = false;
                plateControlPopup.IsOpen = true;
                // Only the right-side browse attaches PopUpOnClosed, which detaches itself, so it
                // runs once per opening.
                plateControlPopup.Closed += PopUpOnClosed;
                plateControlPopup.PlacementTarget = e.Source as UIElement;
                plateControlPopup.DataContext = SettingsViewModel.PlateControlViewModel;
            }
        }

        private void PopUpOnClosed(object sender, EventArgs eventArgs)
        {
            var plateControlPopup = Resources["plateControlPopup"] as Popup;
            if (plateControlPopup != null)
            {
                plateControlPopup.Closed -= PopUpOnClosed;
            }

            // Clears all well selections each time the popup opened from the right side closes.
            SettingsViewModel.PlateControlViewModel.SelectDeselectAllWells(false);
        }

        protected void ClsBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var plateControlPopup = Resources["plateControlPopup"] as Popup;
            if (plateControlPopup != null)
            {
                // Closing the popup raises its Closed event, which runs any attached close
                // handlers.
                plateControlPopup.IsOpen = false;
            }
        }

        protected void OnChannelGotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            // The channel's settings view model is carried in the element's Tag. If the Tag holds
            // another type, the as cast passes null to HandleChannelElementSelected.
            if (element != null && element.Tag != null)
            {
                var model = element.Tag as ChannelImageAcquisitionSettingsViewModel;
                SettingsViewModel.HandleChannelElementSelected(model);
            }
        }

        /// <summary>
        /// Virtual so a subclass can act before the popup opens, as the ROI tab does to record the
        /// selected well.
        /// </summary>
        protected virtual void MaxWellChoose_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            OnLeftWellBrowse(e);
        }

        protected virtual void MinWellChoose_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            OnRightWellBrowse(e);
        }

        #region IDisposable
        
        /// <summary>
        /// By default the control never reports an error and returns an empty message.
        /// </summary>
        public virtual bool IsUserControlInErrorState(out string errorString)
        {
           errorString = string.Empty;
            return false;
        }

        private bool _disposed;

        public void Dispose()
        {
            // Runs the managed cleanup path, then tells the garbage collector not to finalize this
            // object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The default detaches the handlers and disposes the view model. Overrides can skip
        /// disposal when the view model belongs elsewhere.
        /// </summary>
        protected virtual void DisposeViewModel()
        {
            if(SettingsViewModel != null)
                SettingsViewModel.Dispose();

            if (mViewModel != null)
            {
                UnsubscribeForViewModelEvents();
                mViewModel.Dispose();
            }
        }

        /// <summary>
        /// A hook for subclass cleanup that runs after the view model has been handled.
        /// </summary>
        protected virtual void DoDispose()
        {
            
        }

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.
        /// If disposing equals false, the method has been called by the 
        /// runtime from inside the finalizer and you should not reference 
        /// other objects. Only unmanaged resources can be disposed.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!_disposed)
            {
                // If disposing equals true, dispose all managed and unmanaged resources.
                if (disposing)
                {
                    // The DataContext is cleared before the view model is disposed, so bindings
                    // stop reading it first.
                    DataContext = null;

                    DisposeViewModel();

                    DoDispose();
                }

                // Note disposing has been done.
                _disposed = true;
            }
        }
        #endregion
        /// <summary>
        /// Holds the value cast in the constructor, which is null when the settings did not
        /// implement IMiniMaxSettings.
        /// </summary>
        protected IMiniMaxSettings MiniMaxSettings
        {
            get
            {
                return _miniMaxSettings;
            }
        }
    }
}

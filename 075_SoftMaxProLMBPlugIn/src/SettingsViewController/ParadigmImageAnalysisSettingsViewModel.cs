/*
 * Connects a settings object to an image-analysis setup wizard. It builds the wizard from the
 * stored analysis configuration and gives it the positive and negative well image datasets. It
 * keeps a navigation view model's selected step, sub-tabs and error flags in line with the wizard.
 * The wizard reports back through the callback methods, and each configuration change is written
 * back to the settings as a configuration string and announced through SettingsModifiedEvent. When
 * the analysis image data set is flagged invalid, images are rebuilt from the channel acquisition
 * settings and the wizard is either refreshed or closed and recreated. Close drops the settings
 * references, so the settings-reading members need AssignSettingsModelAndInitialize again before
 * further use.
 */
using Pellalin.Analysis.Logic;
using Pellalin.NX.ViewModels;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using System.Runtime.CompilerServices;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.LMBPlugIn.PellalinControls;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.SettingsUI;


namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    public class ParadigmImageAnalysisSettingsViewModel : NotifyPropertyChanged, IAnalysisWizardCallback, IProgressDialog, INavigationTabClientViewModel  , ISettingsEditorViewModel
    {
        private IMiniMaxSettings _lmbSettings;
        private ISettingsImages _imageSettings;
        private Action<ImageType> _showWellZoomViewCallback = null;

        /// <summary>
        /// Runs once, before the first instance is created or a static member is used, so the
        /// imaging runtime is initialised before any wizard is built.
        /// </summary>
        static ParadigmImageAnalysisSettingsViewModel()
        {
            ImagingAPIRuntimeController.Instance.Init();
        }
        /// <summary>
        /// Constructor providing SoftMaxPro SettingsModel to get the assay settings from and load up
        /// PELLALIN settings for display
        /// </summary>
        public ParadigmImageAnalysisSettingsViewModel(IMaxlineSettings settings, NavigationObject imageAnalysisNavigationObject)
        {
            // The navigation object is handed over first because AssignSettingsModelAndInitialize
            // calls SelectActiveStep, which asks the navigation view model for the active step.
            _imageAnalysisSettingsNavigationViewModel.UpdateSettings(imageAnalysisNavigationObject);
            AssignSettingsModelAndInitialize(settings);
        }


        /// <summary>
        /// Starts with an empty delegate, so UpdateAnalysisSettings can raise it without a null
        /// check even when nothing has subscribed.
        /// </summary>
        public event EventHandler SettingsModifiedEvent = delegate { };

        /// <summary>
        /// A null argument, or settings that are not IMiniMaxSettings, returns early and leaves the
        /// previous settings and wizard untouched. Otherwise the old wizard is closed before a new
        /// one is built, and the step selection is synced afterwards.
        /// </summary>
        public void AssignSettingsModelAndInitialize(IMaxlineSettings settings)
        {
            if (settings == null)
            {
                return;
            }
            IMiniMaxSettings lmbSettings = settings as IMiniMaxSettings;
            if (lmbSettings == null)
            {
                return;
            }
            _lmbSettings = lmbSettings;
            // The field is passed by ref, so the factory is able to reassign _lmbSettings as well
            // as derive the image settings from it.
            _imageSettings = SettingsImagesFactory.CreateSettingImages(ref _lmbSettings);
            CloseAnalysisSetupViewModel();
            CreateAnalysisSetupViewModel();
            SelectActiveStep();
            _imageAnalysisSettingsNavigationViewModel.SetSelectedNavigationObject(AnalysisSetupViewModel.StepViewModels, AnalysisSetupViewModel.ActiveStepNumber);
            
        }

        private readonly ImageAnalysisSettingsNavigationObjectViewModel _imageAnalysisSettingsNavigationViewModel = new ImageAnalysisSettingsNavigationObjectViewModel();

        public ImageAnalysisSettingsNavigationObjectViewModel ImageAnalysisSettingsNavigationViewModel
        {
            get
            {
                return _imageAnalysisSettingsNavigationViewModel;
            }
        }

        public void HandleNavigationSelectionChanged()
        {
            SelectActiveStep();
        }
        
        /// <summary>
        /// If the stored suite settings make the constructor throw, the exception is logged and the
        /// wizard is built again with null suite settings, so a wizard object still exists.
        /// </summary>
        private void CreateAnalysisSetupViewModel()
        {
            AnalysisSetupWizardViewModel setupWizardViewModel;
            try
            {
                setupWizardViewModel = new AnalysisSetupWizardViewModel(_lmbSettings.ImageAnalysisSettings.AnalysisSuiteSettings, new AnalysisInputParameters(_lmbSettings), this);
            }
            catch (Exception exc)
            {
                LoggerHelper.Error(exc.ToString(), true);
                setupWizardViewModel = new AnalysisSetupWizardViewModel(null, new AnalysisInputParameters(_lmbSettings), this);
            }

            AnalysisSetupViewModel = setupWizardViewModel;
            if (AnalysisSetupViewModel != null)
            {
                AnalysisSetupViewModel.IsStepSelectionVisible = false;

                // The image data set is rebuilt here first, because SetAnalysisImagesOnViewModel
                // needs both the positive and negative datasets to be non-null.
                if (_lmbSettings.ImageAnalysisSettings.IsAnalysisImageDataSetInvalid)
                {
                    IPlateImageExperiment plateImages = _lmbSettings.ImageSetupSettings.ChannelAcquisitionSettings.CreateFromImages();
                    _lmbSettings.ImageAnalysisSettings.RefreshAnalysisImagesDataSet(plateImages);
                }
                SetAnalysisImagesOnViewModel();
                SelectActiveStep();
                _imageAnalysisSettingsNavigationViewModel.SetSelectedNavigationObject(AnalysisSetupViewModel.StepViewModels, AnalysisSetupViewModel.ActiveStepNumber);
                UpdateNavigationSubTabs();
                UpdateErrorState();
            }
        }
        /// <summary>
        /// Registers the callback used for displaying the Well Zoom view.
        /// </summary>
        /// <param name="showWellZoomViewCallback">Sets the callback for showing the Well Zoom view.</param>
        public void SetShowZoomWellCallback(Action<ImageType> showWellZoomViewCallback)
        {
            this._showWellZoomViewCallback = showWellZoomViewCallback;
        }

        /// <summary>
        /// Does nothing unless the image data set is flagged invalid. If the rebuilt datasets can
        /// be set on the current wizard, only the step selection is resynced. If there is no wizard
        /// or either dataset is null, the wizard is closed and recreated.
        /// </summary>
        public void UpdateAnalysisImages()
        {

            if (_lmbSettings.ImageAnalysisSettings.IsAnalysisImageDataSetInvalid)
            {
                IPlateImageExperiment plateImages = _lmbSettings.ImageSetupSettings.ChannelAcquisitionSettings.CreateFromImages();
                _lmbSettings.ImageAnalysisSettings.RefreshAnalysisImagesDataSet(plateImages);

                if (SetAnalysisImagesOnViewModel())
                {
                    SelectActiveStep();
                    _imageAnalysisSettingsNavigationViewModel.SetSelectedNavigationObject(AnalysisSetupViewModel.StepViewModels, AnalysisSetupViewModel.ActiveStepNumber);
                }
                else
                {
                    CloseAnalysisSetupViewModel();
                    CreateAnalysisSetupViewModel();
                }

            }
        }

        /// <summary>
        /// Returns false when there is no wizard or either dataset is missing. Returns true only
        /// after SetWells has received both datasets.
        /// </summary>
        private bool SetAnalysisImagesOnViewModel()
        {
            if (AnalysisSetupViewModel == null)
            {
                return false;
            }

            if (_lmbSettings.ImageAnalysisSettings.PositiveImageDataSet == null || _lmbSettings.ImageAnalysisSettings.NegativeImageDataSet == null)
            {
                return false;
            }

            AnalysisSetupViewModel.SetWells(_lmbSettings.ImageAnalysisSettings.PositiveImageDataSet,
                _lmbSettings.ImageAnalysisSettings.NegativeImageDataSet);
            return true;
        }

        private void SelectActiveStep()
        {
            if (AnalysisSetupViewModel == null)
            {
                return;
            }
            // The navigation view model decides which step is active, and the wizard's step number
            // is written only when it differs from that choice.
            int activeStep = _imageAnalysisSettingsNavigationViewModel.GetActiveStep(AnalysisSetupViewModel.StepViewModels);
            if (AnalysisSetupViewModel.ActiveStepNumber != activeStep)
            {
                AnalysisSetupViewModel.ActiveStepNumber = _imageAnalysisSettingsNavigationViewModel.GetActiveStep(AnalysisSetupViewModel.StepViewModels);
            }

        }
       
        /// <summary>
        /// PositiveWellImage selects the positive dataset with MaxImageName. Any other ImageType
        /// value selects the negative dataset with MinImageName.
        /// </summary>
        internal PellalinControls.WellZoomWindowViewModel CreateWellZoomWindowVM(ImageType imageType, string config)
        {
            var dataset = imageType == ImageType.PositiveWellImage ? PositiveWellDataset : NegativeWellDataset;
            var imageNames = new List<string> { imageType == ImageType.PositiveWellImage ? _imageSettings.MaxImageName : _imageSettings.MinImageName };
            return new WellZoomWindowViewModel(new List<WellDataset> { dataset }, imageNames, config);
        }

        internal WellDataset PositiveWellDataset
        {
            get
            {
                return _lmbSettings.ImageAnalysisSettings.PositiveImageDataSet;
            }
        }
        internal WellDataset NegativeWellDataset
        {
            get
            {
                return _lmbSettings.ImageAnalysisSettings.NegativeImageDataSet;
            }
        }

        /// <summary>
        /// The wizard is closed while the settings are still referenced. After this call the
        /// settings-reading members would dereference null fields.
        /// </summary>
        public void Close()
        {
            CloseAnalysisSetupViewModel();
            this._showWellZoomViewCallback = null;
            _imageSettings = null;
            _lmbSettings = null;
        }
        private void CloseAnalysisSetupViewModel()
        {
            if (AnalysisSetupViewModel != null)
            {
                AnalysisSetupViewModel.Close();
                AnalysisSetupViewModel = null;
            }
        }

#region IAnalysisSettingsVM

        /// <summary>
        /// Holds the wizard. It is null before a wizard is created and after each close.
        /// </summary>
        private AnalysisSetupWizardViewModel _AnalysisSetupViewModel;
        public AnalysisSetupWizardViewModel AnalysisSetupViewModel
        {
            get { return _AnalysisSetupViewModel; }
            // The private setter raises a property change notification, so bound views pick up a
            // rebuilt wizard or its removal.
            private set
            {
                _AnalysisSetupViewModel = value;
                OnPropertyChanged("AnalysisSetupViewModel");
            }
        }

        /// <summary>
        /// The wizard's current configuration string is stored in the settings. Sub-tabs and error
        /// state are then refreshed, and listeners are notified with null event args.
        /// </summary>
        public void UpdateAnalysisSettings()
        {
            if (AnalysisSetupViewModel == null)
            {
                return;
            }

            _lmbSettings.ImageAnalysisSettings.SetAnalysisSettings(AnalysisSetupViewModel.GetConfigurationString());
            UpdateNavigationSubTabs();
            UpdateErrorState();
            SettingsModifiedEvent(this, null); 
        }

        private void UpdateNavigationSubTabs()
        {
            if (AnalysisSetupViewModel == null)
            {
                return;
            }
            _imageAnalysisSettingsNavigationViewModel.UpdateAnalysisSettingsSubtabs(AnalysisSetupViewModel.StepViewModels);
        }

        private void UpdateErrorState()
        {

            var errorStates = GetErrorStates();
            bool settingsError = _imageAnalysisSettingsNavigationViewModel.CheckAndUpdateErrorStates(errorStates);

            // The text is either the fixed message or an empty string, depending on the flag
            // returned by the navigation view model.
            AnalysisSettingsErrorText = settingsError ? "Analysis in Error" : string.Empty;

        }

        public string AnalysisSettingsErrorText
        {
            get;
            private set;
        }

        // Pellalin Callbacks
        #region //// ---- implement the PELLALIN  IAnalysisWizardCallback interface ---- ////

        // IAnalysisWizardCallback
        public void ValidationStateChanged(string stepName, string errorText)
        {
            UpdateErrorState();
        }

        // IAnalysisWizardCallback
        public void AnalysisConfigurationChanged()
        {
            // Each configuration change is persisted to the settings straight away, rather than
            // when the editor closes.
            UpdateAnalysisSettings();
        }

        // IAnalysisWizardCallback
        public void ImageWasDoubleClicked(ImageType imageType)
        {
            // The request is ignored when no callback has been registered, or after Close has
            // cleared it.
            if (_showWellZoomViewCallback != null)
            {
                // request to show the well zoom window
                _showWellZoomViewCallback(imageType);
            }
        }

        #endregion //// ---- IAnalysisWizardCallback ----

        /// <summary>
        /// The navigation selection is taken from the wizard's current ActiveStepNumber, not from
        /// newStep. Equal step numbers are ignored.
        /// </summary>
        public void ActiveStepChanged(int oldStep, int newStep)
        {
            if (AnalysisSetupViewModel == null)
            {
                return;
            }
            if (oldStep != newStep)
            {
                _imageAnalysisSettingsNavigationViewModel.SetSelectedNavigationObject(AnalysisSetupViewModel.StepViewModels, AnalysisSetupViewModel.ActiveStepNumber);
            }
           
        }

        /// <summary>
        /// Used as the owner of the progress dialog. It stays null until SetParentWindow is called.
        /// </summary>
        private Window _window;

        public void SetParentWindow(Window window)
        {
            _window = window;
        }

        public void CreateProgressDialog(string title, string displayText)
        {
            Window window = this._window;
            ProgressDialogUtility.ShowProgressDialog(title, displayText, null, window);
        }

        public void CloseProgressDialog()
        {
            ProgressDialogUtility.CloseProgressDialog();
        }

        #endregion //// ---- IAnalysisSettingsVM ----

        #region //// ---- Tab-EditorList ----

        /// <summary>
        /// Acts only when some image is not yet acquired. The image data set is invalidated first,
        /// so the recreated wizard rebuilds the images from the acquisition settings before
        /// receiving them.
        /// </summary>
        public void HandleWavelengthSelectionChanged()
        {
            if (_lmbSettings.ImageSetupSettings.ChannelAcquisitionSettings.IsAnyImageNotAcquired())
            {
                _lmbSettings.ImageAnalysisSettings.InvalidateAnalysisImageDataSet();
                CloseAnalysisSetupViewModel();
                CreateAnalysisSetupViewModel();
            }
        }

        /// <summary>
        /// Unlike UpdateErrorState, the returned flag is discarded and AnalysisSettingsErrorText is
        /// not changed.
        /// </summary>
        public void CheckAndUpdateErrorStates()
        {
            var errorStates = GetErrorStates();
            ImageAnalysisSettingsNavigationViewModel.CheckAndUpdateErrorStates(errorStates);
        }

        public bool IsNavigationObjectInError(NavigationObject navigationObject)
        {
            var errorStates = GetErrorStates();
            return ImageAnalysisSettingsNavigationViewModel.IsNavigationObjectInError(navigationObject, errorStates);
        }

        /// <summary>
        /// Without a wizard, an empty dictionary is returned, so callers receive no validation
        /// results instead of a null.
        /// </summary>
        private Dictionary<string, IValidationResponse> GetErrorStates()
        {
            AnalysisSetupWizardViewModel setupWizardViewModel = AnalysisSetupViewModel;
            if (setupWizardViewModel == null)
            {
                return new Dictionary<string, IValidationResponse>();
            }
            return setupWizardViewModel.ValidateAnalysisSteps();
        }


        #endregion

    }

}

/*
 * Drives a setup wizard whose first step chooses the analysis type and wavelength, and whose later
 * steps are rebuilt from the active analysis's steps. The constructor turns input channels into
 * names and wavelengths, loads the analysis from the configuration, then restores the wavelength
 * and type. Changes on the selection step trigger analysis switching, step rebuilding, well
 * propagation and measurement-set deletion. Step changes and configuration changes reach the
 * callback handler asynchronously through AppContext.BeginInvoke. Close detaches handlers and
 * closes every step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Linq;
using GALRARIX.CommonComponents.ErrorHandling;
using Pellalin.Analysis.Logic;
using GALRARIX.ImagingDeviceInterface;
using BelleRo.ExperimentManager;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

namespace Pellalin.NX.ViewModels
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class AnalysisSetupWizardViewModel : ParameterSuite
    {
        /// <summary>
        /// Receives every notification; Close sets it to null, after which the notify methods post
        /// nothing.
        /// </summary>
        private IAnalysisWizardCallback _callbackHandler;
        /// <summary>
        /// Stays the first entry of StepViewModels across rebuilds, which replace only the entries
        /// after it; Close removes it too.
        /// </summary>
        private readonly AnalysisSelectionStepViewModel _analysisSelectionStepViewModel;
        /// <summary>
        /// Index into StepViewModels; the setter accepts only values below the current count.
        /// </summary>
        private int _activeStepNumber;
        /// <summary>
        /// Positive and negative wells are pushed to every step on SetWells and after each rebuild.
        /// Their measurement sets are deleted on type and wavelength changes.
        /// </summary>
        private WellDataset _positiveDataset;
        private WellDataset _negativeDataset;
        /// <summary>
        /// Switching analysis type replaces the manager's ActiveAnalysis, so the code reads
        /// ActiveAnalysis each time instead of caching it.
        /// </summary>
        private readonly MiniMaxAnalysisManager _miniMaxAnalysisManager;
        /// <summary>
        /// This field and the one below are tracked so their handlers can be detached before the
        /// next rebuild or on Close.
        /// </summary>
        private ClassificationStep _classificationStep;
        private SegmentationStepViewModel _segmentationStepViewModel;

        public static IErrorHandling ErrorHandler { get; private set; }

        /// <summary>
        /// Runs once before any use of the type, so ErrorHandler is set before the first instance
        /// exists.
        /// </summary>
        static AnalysisSetupWizardViewModel()
        {
            ErrorHandler = new ErrorHandlingImp();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisSetupWizardViewModel"/> class.
        /// </summary>
        /// <param name="analysisConfiguration"></param>
        /// <param name="inputParameters"> </param>
        /// <param name="callbackHandler"> </param>
        public AnalysisSetupWizardViewModel(string analysisConfiguration, IAnalysisInputParameters inputParameters, IAnalysisWizardCallback callbackHandler)
            : base("AnalysisSetupWizard")
        {
            _classificationStep = null;
            _callbackHandler = callbackHandler;
            _miniMaxAnalysisManager = new MiniMaxAnalysisManager();

            // Filled in parallel, so the same index in both lists describes one channel;
            // transmitted light is listed under wavelength 0 and that wavelength's name.
            var analysisNames = new List<string>();
            var wavelengths = new List<double>();
            if (inputParameters != null)
            {
                foreach (ChannelInfo channel in inputParameters.Channels)
                {
                    if (channel.IsTransmittedLight)
                    {
                        analysisNames.Add(WavelengthUtilities.GetNameFromWavelength(0));
                        wavelengths.Add(0);
                    }
                    else
                    {
                        analysisNames.Add(channel.ChannelName);
                        // The emission wavelength is truncated, e.g. 520.7 is stored as 520, which
                        // matches the floored value later written to the analysis.
                        wavelengths.Add((int) channel.EmissionWavelength);
                    }
                }
                // These initializer assignments run before the PropertyChanged subscription, so
                // they trigger no rebuild. With channels present the type starts at
                // FindBrightestPixel; without input parameters it starts at None with no
                // wavelength lists.
                _analysisSelectionStepViewModel = new AnalysisSelectionStepViewModel(_miniMaxAnalysisManager, wavelengths, analysisNames)
                                                     {
                                                         SelectedAnalysisType = AnalysisType.FindBrightestPixel
                                                     };
            }
            else
            {
                _analysisSelectionStepViewModel = new AnalysisSelectionStepViewModel(_miniMaxAnalysisManager, null, null)
                                                      {
                                                          SelectedAnalysisType = AnalysisType.None
                                                      };
            }

            _analysisSelectionStepViewModel.PropertyChanged += _HandleAnalysisSelectionStepPropertyChanged;
            HandleImageDoubleClick = CommandParameter.Create(this, "ImageDoubleClick", string.Empty, string.Empty, _HandleImageDoubleClick);

            // The selection step is the only entry until the analysis type is set below.
            StepViewModels = new ObservableCollection<IAnalysisStepViewModel> {_analysisSelectionStepViewModel};

            // Configure active analysis
            _miniMaxAnalysisManager.CreateAnalysis(analysisConfiguration, inputParameters);

            // Deserialize shared values in display settings
            SharedDisplaySettings.Deserialize(_miniMaxAnalysisManager.ActiveAnalysis.SharedDisplaySettings.GetValue());
            
            // Gives 0 when there are no channels, which is also the transmitted-light wavelength.
            double firstWavelength = wavelengths.FirstOrDefault();
            if (!_miniMaxAnalysisManager.ActiveAnalysis.HasWavelengthSelection)
            {
                // Analysis does not have wavelength selection.  We need to set the wavelength
                // combo box to the first channel, update the the analysis type here, and update 
                // the StepViewModels.  This only occurs for advanced GAS.

                //NOTE: We are setting this first! to avoid a lengthy update of StepViewModels
                //      that would occur if we set SelectedWavelengthForFind and then back to
                //      analysis none
                _analysisSelectionStepViewModel.SelectedWavelengthForFind = firstWavelength;
                _analysisSelectionStepViewModel.SelectedAnalysisType =
                    _miniMaxAnalysisManager.ActiveAnalysis.AnalysisType.GetValueAsEnum();
            }
            else
            {
                // Contains uses exact double equality, so a stored 520 matches only a channel
                // whose truncated wavelength is 520.
                double wavelength = _miniMaxAnalysisManager.ActiveAnalysis.SelectedWavelengthForFind.GetValue();

                // This is necessary in case the selected wavelength is not found in the new experiment,
                // we set a valid spot anyway, and change the type back to None.  Finally, we must update
                // the StepViewModels again to match.
                if (wavelengths.Contains(wavelength) == false)
                {
                    //NOTE: We are setting this first! to avoid a lengthy update of StepViewModels
                    //      that would occur if we set SelectedWavelengthForFind and then back to
                    //      analysis none
                    _analysisSelectionStepViewModel.SelectedAnalysisType = AnalysisType.None;
                    _analysisSelectionStepViewModel.SelectedWavelengthForFind = firstWavelength;

                }
                else
                {
                    _analysisSelectionStepViewModel.SelectedWavelengthForFind = wavelength;
                    _analysisSelectionStepViewModel.SelectedAnalysisType =
                        _miniMaxAnalysisManager.ActiveAnalysis.AnalysisType.GetValueAsEnum();
                }
            }
        }

        /// <summary>
        /// Events from any other sender are ignored. When the analysis has wavelength selection,
        /// the write-back and segmentation update below run for every property from the selection
        /// step, not only the two named ones.
        /// </summary>
        private void _HandleAnalysisSelectionStepPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (sender != _analysisSelectionStepViewModel)
            {
                return;
            }

            if (propertyChangedEventArgs.PropertyName == "SelectedAnalysisType")
            {
                // Order matters: the manager switches analysis before steps are rebuilt from it,
                // and the new steps receive wells before the change is reported.
                _UpdateActiveAnalysis(_analysisSelectionStepViewModel.SelectedAnalysisType);
                _UpdateStepViewModels();
                _UpdateWellDataForAllSteps();
                _NotifyConfigurationChange();

                // After every type change, the positive and negative wells' measurement sets are
                // deleted.
                MiniMaxAnalysisManager.DeleteAllPositiveAndNegativeMeasurementSets(new IDataset[] {_positiveDataset, _negativeDataset});
            }

            if (propertyChangedEventArgs.PropertyName == "SelectedWavelengthForFind")
            {
                _NotifyConfigurationChange();
            }

            if (_miniMaxAnalysisManager.ActiveAnalysis.HasWavelengthSelection)
            {
                // Cast double values to integers
                _miniMaxAnalysisManager.ActiveAnalysis.SelectedWavelengthForFind.SetValue(
                    Math.Floor(_analysisSelectionStepViewModel.SelectedWavelengthForFind));

                // Image/Well data does not need to be set.  The wavelength selection
                // is found in the SegmentationStepViewModel only. This code
                // needed to be added for the case where we have multiple channels
                // with same length but different names. 
                var stepVM = StepViewModels.FirstOrDefault(s => s is SegmentationStepViewModel) as SegmentationStepViewModel;
                // Only the first segmentation step found is updated. Its measurement sets are
                // deleted first, and its image pair is written to shared storage afterward.
                if (stepVM != null)
                {
                    MiniMaxAnalysisManager.DeleteAllPositiveAndNegativeMeasurementSets(
                        new IDataset[] {_positiveDataset, _negativeDataset});
                    stepVM.UpdateSelectedWavelength(_analysisSelectionStepViewModel.SelectedWavelengthForFind);
                    stepVM.ImagePairDisplay.WriteDataToSharedStorage();
                }
            }

            if (propertyChangedEventArgs.PropertyName == "SelectedWavelengthForFind" ||
                propertyChangedEventArgs.PropertyName == "SelectedAnalysisType")
            {
                // Update output nodes for classification to output options to wizard.
                _miniMaxAnalysisManager.ActiveAnalysis.UpdateAvailableSummaryMeasurements(_miniMaxAnalysisManager.InputParameters);
            }
        }

        /// <summary>
        /// Detaches handlers from the old classification and segmentation steps before the manager
        /// switches, so those objects stop calling back into this wizard.
        /// </summary>
        private void _UpdateActiveAnalysis(AnalysisType selectedAnalysisType)
        {
            if (_classificationStep != null)
            {
                _classificationStep.IsEnabled.ValuePropertyChanged -= _HandleIsClassificationEnabledChanged;
            }

            if (_segmentationStepViewModel != null)
            {
                _segmentationStepViewModel.SegmentationCompleted -= _HandleSegmentationCompleted;
            }

            _miniMaxAnalysisManager.SetActiveAnalysis(selectedAnalysisType);
        }

        private void _UpdateStepViewModels()
        {
            // Close and remove all but the first step view model.
            _CloseAndRemoveStepViewModels(StepViewModels.Skip(1));

            // With no active analysis only the selection step remains.
            if (_miniMaxAnalysisManager.ActiveAnalysis == null)
            {
                return;
            }

            // When no handler was given, or Close has cleared it, a handler that ignores every
            // call is used so the factory always receives one.
            IAnalysisWizardCallback callbackHandler = _callbackHandler ?? new PassThroughCallbackHandler();
            // Steps for which the factory returns null get no view model; the lazy query runs
            // once, in the loop below.
            IEnumerable<IAnalysisStepViewModel> viewModels = _miniMaxAnalysisManager.ActiveAnalysis.Steps
                .Select(s => AnalysisStepsViewModelFactory.Create(callbackHandler, s))
                .Where(vm => vm != null);

            // If several segmentation view models are created, the last one is the one tracked.
            _segmentationStepViewModel = null;
            foreach (IAnalysisStepViewModel viewModel in viewModels)
            {
                StepViewModels.Add(viewModel);
                var segmentationStepVM = viewModel as SegmentationStepViewModel;
                if (segmentationStepVM != null)
                {
                    _segmentationStepViewModel = segmentationStepVM;
                }
            }

            // The classification step is read from the analysis itself, not from the view models;
            // toggling its IsEnabled refreshes the summary measurements.
            _classificationStep = _miniMaxAnalysisManager.ActiveAnalysis.GetStep<ClassificationStep>();
            if (_classificationStep != null)
            {
                _classificationStep.IsEnabled.ValuePropertyChanged += _HandleIsClassificationEnabledChanged;
            }

            if (_segmentationStepViewModel != null)
            {
                _segmentationStepViewModel.SegmentationCompleted += _HandleSegmentationCompleted;
            }
        }

        private void _HandleSegmentationCompleted(object o, EventArgs e)
        {
            _NotifyConfigurationChange();
        }

        /// <summary>
        /// Removes steps in reverse order, clearing each step's wells before closing it. The
        /// argument can be a lazy view over StepViewModels itself, such as Skip(1); Reverse buffers
        /// it first, so removing items during the loop does not disturb enumeration.
        /// </summary>
        private void _CloseAndRemoveStepViewModels(IEnumerable<IAnalysisStepViewModel> viewModels)
        {
            if (_segmentationStepViewModel != null)
            {
                _segmentationStepViewModel.SegmentationCompleted -= _HandleSegmentationCompleted;
            }

            foreach (IAnalysisStepViewModel viewModel in viewModels.Reverse())
            {
                if (viewModel != null)
                {
                    viewModel.SetWells(null, null);
                    viewModel.Close();
                }

                // Null entries are still removed from the collection.
                StepViewModels.Remove(viewModel);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the step selection is visible.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsStepSelectionVisible
        {
            get { return _isStepSelectionVisible; }
            set
            {
                _isStepSelectionVisible = value;
                RaisePropertyChangedEvent("IsStepSelectionVisible");
            }
        }

        /// <summary>
        /// Gets the step view models.
        /// </summary>
        public ObservableCollection<IAnalysisStepViewModel> StepViewModels { get; private set; }

        /// <summary>
        /// Gets or sets the active step number.
        /// </summary>
        /// <value>The active step number.</value>
        public int ActiveStepNumber
        {
            get { return _activeStepNumber; }
            set
            {
                // Out-of-range values are ignored, leaving the current step and raising nothing.
                if (value >= 0 && value < StepViewModels.Count)
                {
                    int oldStepNumber = _activeStepNumber;
                    _activeStepNumber = value;
                    RaisePropertyChangedEvent("ActiveStepNumber");

                    // The broadcast to every step and the callback happen only for accepted
                    // values.
                    _NotifyActiveStepChanged(oldStepNumber, _activeStepNumber);
                }
            }
        }


        private bool _isStepSelectionVisible;

        /// <summary>
        /// Gets the handle image double click.
        /// </summary>
        /// <value>The handle image double click.</value>
        public CommandParameter HandleImageDoubleClick { get; private set; }

        /// <summary>
        /// Closes this view model.
        /// </summary>
        public void Close()
        {
            // Handlers are detached only when an analysis exists, but steps are closed in either
            // case.
            if (_miniMaxAnalysisManager.ActiveAnalysis != null)
            {
                if (_classificationStep != null)
                {
                    _classificationStep.IsEnabled.ValuePropertyChanged -= _HandleIsClassificationEnabledChanged;
                }

                if (_segmentationStepViewModel != null)
                {
                    _segmentationStepViewModel.SegmentationCompleted -= _HandleSegmentationCompleted;
                }
            }

            // Closes every step, including the selection step, leaving StepViewModels empty.
            _CloseAndRemoveStepViewModels(StepViewModels);
            _callbackHandler = null;
            _positiveDataset = null;
            _negativeDataset = null;
        }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public void SetWells(WellDataset positiveDataset, WellDataset negativeDataset)
        {
            _positiveDataset = positiveDataset;
            _negativeDataset = negativeDataset;
            _UpdateWellDataForAllSteps();
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public string GetConfigurationString()
        {
            // Re-broadcasts deactivation and activation of the current step before the
            // configuration is read.
            ForceActiveStepChangeNotifications();

            // add the shared display settings to the configuration
            string sharedDisplaySettingsConfig = SharedDisplaySettings.Serialize();
            // Shared display settings are stored in the analysis before it serializes, mirroring
            // the Deserialize call in the constructor.
            _miniMaxAnalysisManager.ActiveAnalysis.SharedDisplaySettings.SetValue(sharedDisplaySettingsConfig);
            return _miniMaxAnalysisManager.ActiveAnalysis.GetConfigurationString();
        }

        public void ForceActiveStepChangeNotifications()
        {
            // With the same index as old and new, the current step gets ViewIsDeactivating and
            // then ViewIsActivating, and the callback receives an unchanged step number.
            _NotifyActiveStepChanged(ActiveStepNumber, ActiveStepNumber);
        }

        /// <summary>
        /// Called from SetWells and after each rebuild, so every step, including newly created
        /// ones, holds the current wells.
        /// </summary>
        private void _UpdateWellDataForAllSteps()
        {
            foreach (IAnalysisStepViewModel stepViewModel in StepViewModels)
            {
                stepViewModel.SetWells(_positiveDataset, _negativeDataset);
            }
        }

        private void _HandleImageDoubleClick(object o)
        {
            // Command arguments that are not an ImageType are ignored.
            if (o is ImageType)
            {
                _NotifyImageWasDoubleClicked((ImageType) o);
            }
        }

        private void _HandleIsClassificationEnabledChanged(object sender, ValuePropertyChangedEventArgs e)
        {
            // Update output nodes for classification to output options to wizard.
            _miniMaxAnalysisManager.ActiveAnalysis.UpdateAvailableSummaryMeasurements(_miniMaxAnalysisManager.InputParameters);
            _NotifyConfigurationChange();
        }

        private void _NotifyConfigurationChange()
        {
            // The field is read once into a local, so the null check and the queued call use the
            // same handler; the callback runs later, not inline.
            IAnalysisWizardCallback callbackHandler = _callbackHandler;
            if (callbackHandler != null)
            {
                var action = new Action(callbackHandler.AnalysisConfigurationChanged);
                AppContext.BeginInvoke(action);
            }
        }

        private void _NotifyImageWasDoubleClicked(ImageType imageType)
        {
            IAnalysisWizardCallback callbackHandler = _callbackHandler;
            if (callbackHandler != null)
            {
                var action = new Action<ImageType>(callbackHandler.ImageWasDoubleClicked);
                AppContext.BeginInvoke(action, imageType);
            }
        }

        /// <summary>
        /// Each broadcast is skipped when its index is out of range, e.g. with no steps both are
        /// skipped, but the callback is still queued.
        /// </summary>
        private void _NotifyActiveStepChanged(int oldStepNumber, int activeStepNumber)
        {
            if (oldStepNumber >= 0 && oldStepNumber < StepViewModels.Count)
            {
                IAnalysisStepViewModel oldActiveStep = StepViewModels[oldStepNumber];
                foreach (IAnalysisStepViewModel stepViewModel in StepViewModels)
                {
                    stepViewModel.ViewIsDeactivating(oldActiveStep);
                }
            }

            if (activeStepNumber >= 0 && activeStepNumber < StepViewModels.Count)
            {
                IAnalysisStepViewModel activeStep = StepViewModels[activeStepNumber];
                foreach (IAnalysisStepViewModel stepViewModel in StepViewModels)
                {
                    stepViewModel.ViewIsActivating(activeStep);
                }
            }

            IAnalysisWizardCallback callbackHandler = _callbackHandler;
            if (callbackHandler != null)
            {
                var action = new Action<int, int>(callbackHandler.ActiveStepChanged);
                AppContext.BeginInvoke(action, oldStepNumber, activeStepNumber);
            }
        }

        public Dictionary<string, IValidationResponse> ValidateAnalysisSteps()
        {
            return _miniMaxAnalysisManager.GetValidationStates();
        }

        #region Golden Standards Pipeline

        /// <summary>
        /// Parses the XML and loads WellRois from it; XElement.Parse throws on malformed text, and
        /// nothing happens when there is no analysis or no ROI collection.
        /// </summary>
        public void SetWellRoi(string wellRoiConfiguration)
        {
            IMiniMaxAnalysis analysis = _miniMaxAnalysisManager.ActiveAnalysis;

            if (analysis != null && analysis.WellRois != null)
            {
                XElement wellRoiConfig = XElement.Parse(wellRoiConfiguration);
                analysis.WellRois.FromXml(wellRoiConfig);
            }
        }

        public void ClearWellRoi()
        {
            IMiniMaxAnalysis analysis = _miniMaxAnalysisManager.ActiveAnalysis;

            // Clears only the current analysis's ROIs and does nothing when no analysis exists.
            if (analysis != null && analysis.WellRois != null)
            {
                analysis.WellRois.Clear();
            }
        }

        #endregion

        /// <summary>
        /// Used when the wizard has no callback handler; every member, including the
        /// progress-dialog ones, ignores its call.
        /// </summary>
        private class PassThroughCallbackHandler : IAnalysisWizardCallback, IProgressDialog
        {
            public void CreateProgressDialog(string title, string displayText)
            {
                // do nothing. assume no progress dialog needed when
                // callbackhandler not explicitly specified
            }

            public void CloseProgressDialog()
            {
                // do nothing. assume no progress dialog needed when
                // callbackhandler not explicitly specified
            }

            public void AnalysisConfigurationChanged()
            {
                // do nothing
            }

            public void ImageWasDoubleClicked(ImageType imageType)
            {
                // do nothing
            }

            public void ActiveStepChanged(int oldStep, int newStep)
            {
                // do nothing
            }

            public void ValidationStateChanged(string stepName, string errorText)
            {
                // do nothing
            }
        }
    }
}

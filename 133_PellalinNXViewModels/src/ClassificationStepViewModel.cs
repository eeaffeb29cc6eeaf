/*
 * Runs the classification step of an analysis wizard. It wraps a ClassificationStep in UI
 * parameters, sends each image's object selections to that step, and runs either training or a
 * stored model on a background task. SetWells supplies the positive and negative datasets, builds
 * one selection manager per image display entry and redraws the segmentation overlay. The apply
 * command copies the labels into the step, opens a progress dialog, runs the work off the UI
 * thread and finishes in a continuation on the captured synchronization context. Flags for
 * datasets, label validity, selection changes and a running classification feed
 * _UpdateEnableStates, which sets the apply, restart and tool enable states through
 * AppContext.BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Pellalin.Analysis.Logic;
using Pellalin.Transforms;
using GALRARIX.CommonComponents.ErrorHandling;
using BelleRo.Globals;
using BelleRo.NX.DataVisualizationControls;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

namespace Pellalin.NX.ViewModels
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ClassificationStepViewModel : ParameterSuite, IAnalysisStepViewModel
    {
        #region Parameter identifiers
        /// <summary>
        /// Keys passed to the parameter factory calls in the constructor; each one identifies a
        /// single parameter within this suite.
        /// </summary>
        private const string _NameId = "ClassificationStepName";
        private const string _ImagePairDisplayId = "ImagePairDisplay";
        private const string _ApplyClassificationId = "ApplyClassificationId";
        private const string _ClassificationWarningId = "ClassificationWarningId";
        private const string _IsClassificationInErrorId = "IsClassificationInErrorId";
        private const string _ClassifyModeId = "_ClassificationModeId";
        private const string _ClassifyTypeId = "_ClassificationTypeId";
        private const string _AreToolsEnableId = "AreToolsEnableId";
        private const string _IsRunStoredClassificationAvailableId = "IsRunStoredClassificationAvailableId";
        private const string _RestartId = "RestartId";
        private const string _ClassificationLabel1Id = "_ClassificationLabel1Id";
        private const string _ClassificationLabel2Id = "_ClassificationLabel2Id";
        #endregion

        #region Measurement set and error identifiers
        /// <summary>
        /// Measurement set IDs on the image display. _UpdateSegmentation draws set 2
        /// (classification survivors) when it exists and falls back to set 1 (outlined objects).
        /// The error numbers separate a failed run (2001) from a failure while refreshing after a
        /// run (2002).
        /// </summary>
        private const int _OutlinedObjectsSetId = 1;
        private const int _ClassificationSurvivorsSetId = 2;
        private const int _ClassificationErrorNumber = 2001;
        private const int _UpdateClassificationErrorNumber = 2002;
        #endregion

        #region Private fields
        private readonly IAnalysisWizardCallback _analysisWizardCallback;
        private readonly ClassificationStep _classificationStep;
        
        /// <summary>
        /// Holds one manager per image display entry and is rebuilt in
        /// _SetupRegionManagerForClassification. _RunClassificationAction pairs these managers with
        /// datasets by position, so their order must follow GetImageDisplayData.
        /// </summary>
        private readonly List<ClassificationSelectionManager> _selectionManagers;
        
        /// <summary>
        /// Captured once at construction, before any mode change can replace the step's parameters.
        /// UseModelFromSettings restores these parameters, and a non-training run uses them.
        /// </summary>
        private readonly ClassificationTrainingParameters _preexistTrainingParameters;
        /// <summary>
        /// Set while a background run is in progress so that selection callbacks during the run
        /// don't mark the selection as changed.
        /// </summary>
        private bool _isRunningClassification;
        private bool _datasetsExist;
        private bool _areLabelsValid;
        /// <summary>
        /// Together with changed labels, this flag decides whether Apply is offered in
        /// NewClassification mode.
        /// </summary>
        private bool _hasObjectSelectionChanged;
        
        #endregion

        /// <summary>
        /// Every change to the selection flag goes through here so that the enable states are
        /// recomputed with it.
        /// </summary>
        private void _SetObjectSelectionChangedState(bool isChanged)
        {
            _hasObjectSelectionChanged = isChanged;
            _UpdateEnableStates();
        }

        internal ClassificationStepViewModel(ClassificationStep step, IAnalysisWizardCallback callbackHandler)
            : base("ClassificationStepViewModel")
        {
            if (step == null)
            {
                throw new ArgumentNullException("step");
            }

            if (callbackHandler == null)
            {
                throw new ArgumentNullException("callbackHandler");
            }

            _selectionManagers = new List<ClassificationSelectionManager>();

            _analysisWizardCallback = callbackHandler;
            _classificationStep = step;

            // Captured before the mode parameter exists. If its callback replaced the step's
            // parameters first, this snapshot would lose the stored model.
            _preexistTrainingParameters = _classificationStep.ClassificationTrainingParameters;

            ImagePairDisplay = new ImagePairDisplayViewModel(_ImagePairDisplayId,
                                                             UserStrings.ImagePairDisplayDisplayName,
                                                             UserStrings.ImagePairDisplayDescription,
                                                             false,
                                                             UserStrings.ImagePairDisplay_ClassificationShowRegionsDisplayName,
                                                             UserStrings.ImagePairDisplay_ClassificationShowRegionsDescription,
                                                             UserStrings.ImagePairDisplay_ClassificationShowObjectOverlayDisplayName,
                                                             UserStrings.ImagePairDisplay_ClassificationShowObjectOverlayDescription);
            // Any region change on the display can affect whether Apply is possible, so the enable
            // states are recomputed.
            ImagePairDisplay.RegionsUpdatedCallback = _RegionsUpdatedCallback;

            AreToolsEnable = StateAccessParameter.Create(this, _AreToolsEnableId);

            IsRunStoredClassificationAvailable = StateAccessParameter.Create(this, _IsRunStoredClassificationAvailableId);
            
            StepName = ValueParameter<string>.Create(this, _NameId, _classificationStep.Name.DisplayName,
                                             _classificationStep.Name.Description, string.Empty);
            // The step name is shown for display only and can't be edited.
            StepName.SetIsModifiable(false);

            ClassificationWarning = ValueParameter<string>.Create(this, _ClassificationWarningId, string.Empty, 
            	string.Empty, UserStrings.ClassficationWarningText);
            // The error flag follows the warning parameter but reads the step's
            // ClassificationError rather than the warning text.
            ClassificationWarning.ValuePropertyChanged += _OnClassificationWarningOnValuePropertyChanged;

            IsClassificationInError = ValueParameter<bool>.Create(this, _IsClassificationInErrorId, string.Empty,
                string.Empty, false);

            ApplyClassification = CommandParameter.Create(this, _ApplyClassificationId,
                                                          UserStrings.ApplyClassificationDisplayName,
                                                          UserStrings.ApplyClassificationDescription,
                                                          _OnApplyClassificationCommand);

            Restart = CommandParameter.Create(this, _RestartId,
                                              UserStrings.RestartClassificationDisplayName,
                                              UserStrings.RestartClassificationDescription,
                                              _OnRestartCommand);

            // The mode starts at SkipClassify. Its change callback queues the parameter, warning
            // and enable-state updates.
            ClassificationMode = FixedEnumParameter<MiniMaxClassificationMode>.Create(this,
                                                                                      _ClassifyModeId,
                                                                                      string.Empty,
                                                                                      UserStrings.ClassificationModeDescription,
                                                                                      Facets.DefaultFlags,
                                                                                      (int)MiniMaxClassificationMode.SkipClassify,
                                                                                      _HandleClassificationModeChanged);

            // The category starts at NonCentered. Changes are pushed to every selection manager.
            ClassificationCategory = FixedEnumParameter<ObjectSelectionCategory>.Create(this,
                                                                                        _ClassifyTypeId,
                                                                                        string.Empty,
                                                                                        string.Empty,
                                                                                        Facets.DefaultFlags,
                                                                                        (int)ObjectSelectionCategory.NonCentered,
                                                                                        _HandleClassificationTypeChanged);
            // The first limiter starts with no sibling because label 2 doesn't exist yet. It is
            // linked to label 2 further down, so each label's limiter is given the other label.
            var limiter1 = new ClassificationLabelLimiter(null);
            ClassificationLabel1 = ValueParameter<string>.Create(this, _ClassificationLabel1Id, string.Empty,
                                                                _classificationStep.ClassificationLabel1.Description,
                                                                Facets.DefaultFlags,
                                                                _classificationStep.ClassificationLabel1.GetValue(),
                                                                limiter1);

            ClassificationLabel1.ValuePropertyChanged += _HandleLabelChange;

            var limiter2 = new ClassificationLabelLimiter(ClassificationLabel1);
            ClassificationLabel2 = ValueParameter<string>.Create(this, _ClassificationLabel2Id, string.Empty,
                                                                 _classificationStep.ClassificationLabel2.Description,
                                                                 Facets.DefaultFlags,
                                                                 _classificationStep.ClassificationLabel2.GetValue(),
                                                                 limiter2);
            limiter1.SetSiblingParameter(ClassificationLabel2);

            ClassificationLabel2.ValuePropertyChanged += _HandleLabelChange;
            
            // The label change handler fires only on later edits, so the starting values are
            // checked here.
            _areLabelsValid = ClassificationLabel1.IsValueWithinLimits() &&
                              ClassificationLabel2.IsValueWithinLimits();

            // Sets the first enable states once all parameters exist, since _UpdateEnableStates
            // reads most of them.
            _UpdateEnableStates();
        }

        private void _OnClassificationWarningOnValuePropertyChanged(object sender, ValuePropertyChangedEventArgs args)
        {
            // Because this reads the step's error, a warning caused only by missing datasets or a
            // missing model leaves the error flag false. For example, an empty ClassificationError
            // gives false even when the warning text is the standard warning.
            IsClassificationInError.SetValue(!string.IsNullOrEmpty(_classificationStep.ClassificationError));
        }

        private void _HandleLabelChange(object sender, ValuePropertyChangedEventArgs e)
        {
            // Labels count as valid only when both are within their limits. One label out of range
            // turns the flag false and disables Apply.
            if (!ClassificationLabel1.IsValueWithinLimits() || !ClassificationLabel2.IsValueWithinLimits())
            {
                _areLabelsValid = false;
            }
            else
            {
                _areLabelsValid = true;
            }

            _UpdateEnableStates();
        }

        private void _HandleObjectSelectionChanged()
        {
            // Selections reported while a classification runs are ignored, so the run can't
            // re-enable Apply by itself.
            if (!_isRunningClassification)
            {
                _SetObjectSelectionChangedState(true);
            }
        }

        /// <summary>
        /// The argument is ignored, which lets ViewIsActivating call this with null to push the
        /// current category to all managers.
        /// </summary>
        private void _HandleClassificationTypeChanged(ValueParameter<int> obj)
        {
            foreach (var selectionManager in _selectionManagers)
            {
                selectionManager.SelectionCategory = ClassificationCategory.EnumValue;
            }
        }

        private bool _AreAnyObjectsSelected()
        {
            // Returns true if at least one manager holds a selection, and false when the list is
            // empty.
            return _selectionManagers.Any(objectClickHandler => objectClickHandler.ObjectSelections.Count > 0);
        }
        #region Interface to images
        public ImagePairDisplayViewModel ImagePairDisplay
        {
            get;
            private set;
        }
        #endregion

        #region ClassificationWarning
        public ValueParameter<string> ClassificationWarning
        {
            get;
            private set;
        }
        #endregion

        #region IsClassificationInError
        public ValueParameter<bool> IsClassificationInError
        {
            get;
            private set;
        }
        #endregion

        #region ClassificationLabel1
        public ValueParameter<string> ClassificationLabel1
        {
            get;
            private set;
        }
        #endregion

        #region ClassificationLabel2
        public ValueParameter<string> ClassificationLabel2
        {
            get;
            private set;
        }
        #endregion

        #region ClassificationExcludeLabel
        public string ClassificationExcludeLabel
        {
            get
            {
                // Read from the ClassificationStep type rather than from the wrapped step
                // instance.
                return ClassificationStep.ClassificationExcludeLabel;
            }
        }
        #endregion

        #region IAnalysisStepViewModel

        public void ViewIsActivating(IAnalysisStepViewModel viewModel)
        {
            // Every step view receives the activation call, so only the activation of this view is
            // handled.
            if (viewModel == this)
            {
                // If the step reports that its stored selections are no longer valid, the
                // selections and the survivors set are discarded before the overlay is redrawn.
                if (!_classificationStep.AreClassificationSelectionsValid)
                {
                    _Reset();
                }

                _UpdateSegmentation();

                // Re-applies the category to the managers, which may have been rebuilt since the
                // last activation.
                _HandleClassificationTypeChanged(null);

                _UpdateClassificationWarning();

                // Display settings are loaded from shared storage only when another view has
                // changed the layers. This pairs with the write in ViewIsDeactivating.
                if (ImagePairDisplay.HaveImageDisplayLayerBeenUpdated)
                {
                    ImagePairDisplay.ReadDataFromSharedStorage();
                    ImagePairDisplay.ImageDisplayLayers.UpdateUiSettings();
                }
            }
        }

        public void ViewIsDeactivating(IAnalysisStepViewModel viewModel)
        {
            if (viewModel == this)
            {
                // Saves this view's display state so that other steps can read it.
                ImagePairDisplay.WriteDataToSharedStorage();
            }
        }

        public void Close()
        {
            ClassificationWarning.ValuePropertyChanged -= _OnClassificationWarningOnValuePropertyChanged;

            // Closing in NewClassification mode with no selection change falls back to
            // SkipClassify. The direct call applies the empty training parameters and disables the
            // step immediately, instead of waiting for the queued mode callback.
            if ((!_hasObjectSelectionChanged) &&
                (ClassificationMode.EnumValue == MiniMaxClassificationMode.NewClassification))
            {
                ClassificationMode.EnumValue =
                    MiniMaxClassificationMode.SkipClassify;
                _UpdateClassificationTrainingParameters();
            }

            if (ImagePairDisplay != null)
            {
                ImagePairDisplay.Close();
            }

            // IsClosed makes queued enable-state actions, later SetWells calls and background runs
            // return early. ImagePairDisplay is null from here on.
            ImagePairDisplay = null;
            IsClosed = true;
        }

        public bool IsClosed { get; private set; }

        #endregion

        #region Private methods
        /// <summary>
        /// Builds the warning from up to two parts. For example, if validation is needed and the
        /// error is "E", with no datasets, the warning is "E", a newline, then the standard warning
        /// text. With datasets and a model the warning is just "E". With no error but no model it
        /// is the standard text alone.
        /// </summary>
        private void _UpdateClassificationWarning()
        {
            string warningText = string.Empty;
            if (_classificationStep.IsValidationNeeded())
            {
                warningText = _classificationStep.ClassificationError;
            }

            // A missing dataset pair or an empty model name both add the standard warning.
            if (!_datasetsExist ||
                string.IsNullOrEmpty(_classificationStep.ClassificationTrainingParameters.ClassificationModel))
            {
                if (!string.IsNullOrEmpty(warningText))
                {
                    warningText = string.Format(CultureInfo.CurrentCulture, "{0}\n{1}", warningText, UserStrings.ClassficationWarningText);
                }
                else
                {
                    warningText = UserStrings.ClassficationWarningText;
                }
            }

            ClassificationWarning.SetValue(warningText);

            _UpdateEnableStates();
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void SetWells(WellDataset positiveDataset, WellDataset negativeDataset)
        {
            if (IsClosed)
            {
                return;
            }
            
            try
            {           
                // Both datasets must be present. A single null leaves selection tools and
                // segmentation updates off.
                _datasetsExist = (positiveDataset != null) && (negativeDataset != null);           

                // A model in the stored settings switches the mode to UseModelFromSettings and
                // enables the step. The mode callback then runs later through BeginInvoke.
                if (!string.IsNullOrEmpty(_preexistTrainingParameters.ClassificationModel))
                {
                    ClassificationMode.SetValue((int)MiniMaxClassificationMode.UseModelFromSettings);
                    _classificationStep.IsEnabled.SetValue(true);
                }
                _UpdateClassificationWarning();

                _UpdateEnableStates();
                // The display must receive the wells before the managers are built, because
                // _SetupRegionManagerForClassification enumerates its image display data.
                ImagePairDisplay.SetWells(positiveDataset, negativeDataset);
                if (_datasetsExist)
                {
                    _SetupRegionManagerForClassification();
                }
                
                // Lets clicks reach the selection callbacks even when no region is selected.
                ImagePairDisplay.IsClickNotifyingWithoutSelection = true;

                if (_datasetsExist)
                {
                    _UpdateSegmentation();
                }
            }
            catch (Exception ex)
            {
                AnalysisSetupWizardViewModel.ErrorHandler.SetLastError(new PellalinComponentError("MiniMax Classification", ex, _ClassificationErrorNumber));
            }
        }

        private void _SetupRegionManagerForClassification()
        {
            // Cleared so that repeated SetWells calls replace the managers rather than adding
            // more.
            _selectionManagers.Clear();

            foreach (var idd in ImagePairDisplay.GetImageDisplayData())
            {
                // Each manager reports selection changes to this view model and uses the step's
                // key-to-colour dictionary.
                var selectionManager = new ClassificationSelectionManager(_HandleObjectSelectionChanged, _classificationStep.ClassificationKeyToColorDictionary);
                _selectionManagers.Add(selectionManager);

                idd.SetObjectClickCallback(selectionManager.ObjectClickCallback);

                if (idd.RegionManager != null)
                {
                    // Region editing is turned off for every display entry that has a region
                    // manager.
                    idd.RegionManager.AreRegionsEditable = false;
                }
            }
        }

        #endregion

        #region StepName
        public ValueParameter<string> StepName
        {
            get;
            private set;
        }
        #endregion

        #region Restart
        public CommandParameter Restart
        {
            get;
            private set;
        }
        #endregion

        #region AreToolsEnable
        public StateAccessParameter AreToolsEnable
        {
            get;
            private set;
        }
        #endregion

        #region IsRunStoredClassificationAvailable
        public StateAccessParameter IsRunStoredClassificationAvailable
        {
            get;
            private set;
        }
        #endregion

        #region ApplyClassification
        public CommandParameter ApplyClassification
        {
            get;
            private set;
        }
        #endregion

        #region ClassificationMode
        public FixedEnumParameter<MiniMaxClassificationMode> ClassificationMode
        {
            get;
            private set;
        }
        #endregion

        #region ClassificationCategory
        public FixedEnumParameter<ObjectSelectionCategory> ClassificationCategory
        {
            get;
            private set;
        }
        #endregion

        #region Private Methods

        private void _OnRestartCommand(object obj)
        {
            _Reset();
        }

        /// <summary>
        /// Clears all selections and deletes the survivors set. Deleting that set first means the
        /// outlined-object set is the one redrawn. Finally the selection-changed flag is cleared.
        /// </summary>
        private void _Reset()
        {
            _ClearSelections();
            if (ImagePairDisplay.DoesMeasurementSetExist(_ClassificationSurvivorsSetId))
            {
                ImagePairDisplay.DeleteMeasurementSet(_ClassificationSurvivorsSetId);
            }

            if (ImagePairDisplay.DoesMeasurementSetExist(_OutlinedObjectsSetId))
            {
                ImagePairDisplay.UpdateSegmentation(_OutlinedObjectsSetId, true);
            }

            _SetObjectSelectionChangedState(false);
        }

        private void _OnApplyClassificationCommand(object obj)
        {
            // Only UseModelFromSettings runs the stored model. Both SkipClassify and
            // NewClassification take the training path.
            bool isTraining = ClassificationMode.EnumValue != MiniMaxClassificationMode.UseModelFromSettings;
            
            // Marks the selections as valid so that the next activation of this view doesn't reset
            // them.
            _classificationStep.AreClassificationSelectionsValid = true;
            
            // The current UI labels are written into the step before the run starts.
            _classificationStep.ClassificationLabel1.SetValue(ClassificationLabel1.GetValue());
            _classificationStep.ClassificationLabel2.SetValue(ClassificationLabel2.GetValue());

            // The dialog is opened through BeginInvoke and closed in the continuation's finally
            // block, whatever the outcome.
            AppContext.BeginInvoke(new Action(() => _analysisWizardCallback.CreateProgressDialog(UserStrings.ProgressDialogTitle, UserStrings.ClassificationTrainingProgressDisplayMessage)));

            if (isTraining)
            {
                // Training is started as a long-running task. The continuation is scheduled on the
                // synchronization context of the calling thread, so this command must be invoked
                // on a thread that has one.
                Task.Factory.StartNew(() => _RunClassificationAction(true), TaskCreationOptions.LongRunning)
                            .ContinueWith(_UpdateClassificationContinuationAction, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                Task.Factory.StartNew(() => _RunClassificationAction(false))
                            .ContinueWith(_UpdateClassificationContinuationAction, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void _RunClassificationAction(bool isTrainingAction)
        {
            // A view closed before the task started does nothing. The continuation then still
            // closes the dialog.
            if (IsClosed)
            {
                return;
            }

            // Cleared in the continuation's finally block, not here, so it stays set until the UI
            // side has finished.
            _isRunningClassification = true;
            ImagePairDisplay.ResetImageText();
            var displayData = ImagePairDisplay.GetImageDisplayData();
            if (null == displayData)
            {
                throw new PellalinNXViewModelsFailureException("dataset for training must not be null");
            }
            // Clears the changed flag before the run, so Apply stays disabled until the user
            // changes something again.
            _SetObjectSelectionChangedState(false);

            // Datasets are taken in display order, matching the order of _selectionManagers used
            // for the selections.
            var datasets = displayData.Select(i => i.Dataset).ToList();
            
            if (isTrainingAction)
            {
                // One selection collection per manager, passed along with the datasets for
                // training.
                var selections = _selectionManagers.Select(m => m.ObjectSelections).ToList();
                _classificationStep.CreateAndApplyClassification(datasets, selections);
            }
            else
            {
                // The non-training path runs the model from the parameters captured at
                // construction.
                _classificationStep.RunClassification(datasets, _preexistTrainingParameters);
            }

            // The warning is recomputed on the background thread and again in the continuation.
            _UpdateClassificationWarning();
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void _UpdateClassificationContinuationAction(Task task)
        {
            try
            {
                // A faulted task is reported with its first inner exception under number 2001, and
                // the refresh is skipped.
                if (task.IsFaulted)
                {
                    AnalysisSetupWizardViewModel.ErrorHandler.SetLastError(new PellalinComponentError("MiniMax Classification", task.Exception.InnerException, _ClassificationErrorNumber));
                    return;
                }

                if (IsClosed)
                {
                    return;
                }

                try
                {
                    // A finished run refreshes the warning so the UI shows it with the new
                    // result.
                    _UpdateClassificationWarning();
                    _UpdateSegmentation();
                }
                catch (Exception ex)
                {
                    // Failures while refreshing after a successful run are reported under number
                    // 2002 and don't propagate.
                    AnalysisSetupWizardViewModel.ErrorHandler.SetLastError(new PellalinComponentError("MiniMax Classification", ex, _UpdateClassificationErrorNumber));
                }
            }
            finally
            {
                // Runs on every path, including the early returns, so the dialog is always closed
                // and selection callbacks are counted again.
                _analysisWizardCallback.CloseProgressDialog();
                _isRunningClassification = false;
            }
        }

        /// <summary>
        /// Does nothing once the view is closed. For example, after a run that created set 2, the
        /// survivors are drawn and the selections are kept. With only set 1, the outlines are drawn
        /// and all selections are cleared.
        /// </summary>
        private void _UpdateSegmentation()
        {
            if (ImagePairDisplay != null)
            {
                var areClassificationSurvivorsDisplayed = false;
                if (ImagePairDisplay.DoesMeasurementSetExist(_ClassificationSurvivorsSetId))
                {
                    areClassificationSurvivorsDisplayed = true;
                    ImagePairDisplay.UpdateSegmentation(_ClassificationSurvivorsSetId, true);
                }
                else if (ImagePairDisplay.DoesMeasurementSetExist(_OutlinedObjectsSetId))
                {
                    ImagePairDisplay.UpdateSegmentation(_OutlinedObjectsSetId, true);
                }

                // Selections survive only while a classification result is displayed.
                if (!areClassificationSurvivorsDisplayed)
                {
                    _ClearSelections();
                }
            }
        }

        private void _ClearSelections()
        {
            // Clears the regions on the display and then each manager's selections.
            ImagePairDisplay.ClearAllRegions();

            foreach (var selectionManager in _selectionManagers)
            {
                selectionManager.ObjectSelections.Clear();
            }
        }

        private void _HandleClassificationModeChanged(ValueParameter<int> valueParameter)
        {
            // Queued through BeginInvoke rather than run inside the parameter's change callback.
            Action modeChangedAction = () =>
            {
                _UpdateClassificationTrainingParameters();
                _UpdateClassificationWarning();
                _UpdateEnableStates();
            };

            AppContext.BeginInvoke(modeChangedAction);
        }

        private void _RegionsUpdatedCallback(RegionsUpdatedEventArgs regionsUpdatedEventArgs)
        {
            _UpdateEnableStates();
        }

        /// <summary>
        /// SkipClassify and NewClassification both start from fresh training parameters.
        /// UseModelFromSettings restores the snapshot taken at construction. Each mode then sets
        /// the step's enabled state and the selection category.
        /// </summary>
        private void _UpdateClassificationTrainingParameters()
        {
            switch (ClassificationMode.EnumValue)
            {
                case MiniMaxClassificationMode.SkipClassify:
					_classificationStep.UpdateClassificationTrainingParameters(new ClassificationTrainingParameters());
                    // Skipping disables the step and resets the category to NonCentered.
                    _classificationStep.IsEnabled.SetValue(false);
                    ClassificationCategory.SetValue((int) ObjectSelectionCategory.NonCentered);

                    break;
                
                case MiniMaxClassificationMode.NewClassification:
                    _classificationStep.UpdateClassificationTrainingParameters(new ClassificationTrainingParameters());
                    // After the fresh parameters are applied, the step is enabled only if they
                    // report a model name.
                    _classificationStep.IsEnabled.SetValue(
                        !string.IsNullOrEmpty(_classificationStep.ClassificationTrainingParameters.ClassificationModel));
                    ClassificationCategory.SetValue((int)ObjectSelectionCategory.StrictlyCentered);
                    // Recomputed from the current selections so that selections made earlier still
                    // enable Apply after switching modes.
                    _SetObjectSelectionChangedState(_AreAnyObjectsSelected());

                    break;

                case MiniMaxClassificationMode.UseModelFromSettings:
                    // The stored model is restored and the step is enabled unconditionally.
                    _classificationStep.UpdateClassificationTrainingParameters(_preexistTrainingParameters);
                    _classificationStep.IsEnabled.SetValue(true);
                    ClassificationCategory.SetValue((int)ObjectSelectionCategory.StrictlyCentered);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Compares the UI labels with the first two key infos in the order of their Values. It
        /// returns false in SkipClassify mode or with fewer than two key infos. For example, stored
        /// labels "A" and "B" against UI labels "A" and "C" give true.
        /// </summary>
        private bool _HaveLabelsChanged()
        {
            bool haveLabelsChanged = false;
            bool isClassificationSkipped = (ClassificationMode.EnumValue ==
                                            MiniMaxClassificationMode.SkipClassify);
            if (!isClassificationSkipped &&
                _classificationStep.ClassificationTrainingParameters.ClassificationKeyInfoCollection.Count >= 2)
            {
                var keyInfos = _classificationStep.ClassificationTrainingParameters.ClassificationKeyInfoCollection.Values.ToArray();
                
                var label1 = keyInfos[0].LabelName;
                var label2 = keyInfos[1].LabelName;

                haveLabelsChanged = ((ClassificationLabel1.GetValue() != label1) || (ClassificationLabel2.GetValue() != label2));
            }
            return haveLabelsChanged;
        }

        /// <summary>
        /// Stored-model runs are offered only when a stored model exists and the step has no error.
        /// In addition, either no survivors set may exist yet or the labels must have changed. For
        /// example, after a successful run with unchanged labels the option becomes unavailable.
        /// </summary>
        private void _SetIsStoredClassificationAvailable()
        {
            var haveLabelsChanged = _HaveLabelsChanged();
            var isAvailable = ((!string.IsNullOrEmpty(_preexistTrainingParameters.ClassificationModel)) &&
                               (string.IsNullOrEmpty(_classificationStep.ClassificationError)) &&
                               ((!ImagePairDisplay.DoesMeasurementSetExist(_ClassificationSurvivorsSetId)) ||
                                (haveLabelsChanged)));
            IsRunStoredClassificationAvailable.SetIsModifiable(isAvailable);
        }

        /// <summary>
        /// The whole computation is queued through BeginInvoke and skipped once the view is closed.
        /// </summary>
        private void _UpdateEnableStates()
        {
            Action enableStatesAction = () =>
                {
                    if (IsClosed)
                    {
                        return;
                    }

                    bool isUseModelFromSettings = 
                        (ClassificationMode.EnumValue ==
                         MiniMaxClassificationMode.UseModelFromSettings);
                    bool isNewClassification = (ClassificationMode.EnumValue ==
                                                MiniMaxClassificationMode.NewClassification);
                    bool haveLabelsChanged = _HaveLabelsChanged();
                    // Apply needs datasets, valid labels and the outlined-object set. This is
                    // required in every mode.
                    bool isApplyClassificationPossible = (_datasetsExist &&
                                                      _areLabelsValid &&
                                                      ImagePairDisplay.DoesMeasurementSetExist(_OutlinedObjectsSetId));
                    
                    // Must run before the modifiable state is read on the next line.
                    _SetIsStoredClassificationAvailable();
                    bool isApplyButtonEnabledForRunningClassification = (isUseModelFromSettings &&
                                                                         IsRunStoredClassificationAvailable.GetIsModifiable());
                    // In NewClassification mode, Apply is offered only after a selection or label
                    // change. For example, with no new selections and unchanged labels Apply stays
                    // disabled, and selecting one object enables it.
                    isApplyButtonEnabledForRunningClassification = (isApplyButtonEnabledForRunningClassification ||
                                                                    (isNewClassification &&
                                                                      (_hasObjectSelectionChanged ||
                                                                       haveLabelsChanged)));
                    ApplyClassification.SetIsModifiable((isApplyClassificationPossible &&
                                                         (isApplyButtonEnabledForRunningClassification)));


                    // Selection tools are enabled only in NewClassification mode, and only when
                    // both datasets exist.
                    bool areClassificationToolsEnabled = (!_datasetsExist)
                                                             ? false
                                                             : isNewClassification;
                    
                    // When the tools are off, the category is forced back to NonCentered if it can
                    // still be edited.
                    if (!areClassificationToolsEnabled && ClassificationCategory.GetIsModifiable())
                    {
                        ClassificationCategory.EnumValue = ObjectSelectionCategory.NonCentered;
                    }

                    AreToolsEnable.SetIsModifiable(areClassificationToolsEnabled);

                    // The region drawing layer is switched on or off with the tools, but only
                    // while that layer is modifiable.
                    if ((ImagePairDisplay != null)
                        && ImagePairDisplay.RegionDrawing.Layer.GetIsModifiable())
                    {
                        ImagePairDisplay.RegionDrawing.Layer.SetValue(areClassificationToolsEnabled);
                    }

                    // Restart follows the tool state, so it is available only in NewClassification
                    // mode with datasets.
                    Restart.SetIsModifiable(areClassificationToolsEnabled);
                };

            AppContext.BeginInvoke(enableStatesAction);
        }


        #endregion
    }
}

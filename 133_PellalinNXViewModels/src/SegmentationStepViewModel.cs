/*
 * Provides the view model for a segmentation step in an analysis wizard, wrapping a
 * SegmentationStep and its settings manager as bindable parameters and commands. The user draws
 * regions or clicks to find thresholds on a positive and negative image pair. The Train or
 * ApplyThreshold command then runs segmentation on a long-running task, and a continuation on the
 * caller's synchronization context shows the results and raises SegmentationCompleted. Three dirty
 * flags (regions, grow distance, method) and Train's own enabled state together decide in
 * _UpdateEnableStates whether results are stale. Datasets come from SetWells, and after Close most
 * entry points return early through IsClosed.
 */
namespace Pellalin.NX.ViewModels
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Diagnostics.CodeAnalysis;
   using System.Linq;
   using System.Threading.Tasks;
   using Pellalin.Analysis.Logic;
   using Pellalin.Transforms;
   using GALRARIX.CommonComponents.ErrorHandling;
   using BelleRo.NX.DataVisualizationControls;
   using BelleRo.Utilities;
   using BelleRo.Utilities.BaseTypes;
   using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
   using BelleRo.Utilities.Core.DisplayOperations;
   using BelleRo.Utilities.Image;
   using BelleRo.Utilities.Parameters;
   using BelleRo.Utilities.Parameters.Windows;

   /// <summary>
   /// Parameters, commands and the display created in the constructor use this suite as their
   /// owner, so the class is both the parameter container and the wizard step.
   /// </summary>
   [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
   public class SegmentationStepViewModel : ParameterSuite, IAnalysisStepViewModel
   {
      private const string _NameId = "SegmentationStepName";
      private const string _ImagePairDisplayId = "ImagePairDisplay";
      private const string _TrainId = "TrainId";
      private const string _TrainingWarningId = "TrainingWarningId";
      private const string _TrainingNeededWarningId = "TrainingNeededWarningId";
      private const string _IsSegmentationInErrorId = "IsSegmentationInErrorId";
      private const string _IsTrainingToolsEnableId = "IsTrainingToolsEnableId";
      private const string _IsClickToFindActiveId = "IsClickToFindActiveId";
      private const string _RestartId = "RestartId";
      private const string _UndoId = "UndoId";
      private const string _RedoId = "RedoId";
      private const string _ApplyThresholdId = "ApplyThresholdId";
      /// <summary>
      /// Min width is clamped to 0..1999 and max width to 1..2000, so max can always sit at least 1
      /// above min.
      /// </summary>
      private const int _ThresholdWidthLimit = 2000;

      #region SegmentationStep

      /// <summary>
      /// Raised only after a run succeeds and the display has been refreshed on the UI
      /// continuation; a failed run or a closed view does not raise it.
      /// </summary>
      public event EventHandler SegmentationCompleted;

      /// <summary>
      /// Taken from the step and shared with it; it supplies the setting list, the selected
      /// setting, the active training parameters and whether training is editable.
      /// </summary>
      private readonly SegmentationSettingsManager _settingsManager;
      /// <summary>
      /// Set by region edits, undo, redo and failed runs, and cleared at the end of
      /// _UpdateEnableStates once it has been read, so it forces Train on for one evaluation only.
      /// </summary>
      private bool _regionsChangedState;
      /// <summary>
      /// Starts true so the first evaluation treats results as stale; cleared when a run begins.
      /// </summary>
      private bool _growSizeChanged;
      private bool _segmentationMethodChanged;
      private bool _datasetsExist;
      private readonly IAnalysisWizardCallback _analysisWizardCallback;


      public SegmentationStep SegmentationStep { get; private set; }

      /// <summary>
      /// Set only by SetWells: true when both the positive and negative dataset are non-null.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Datasets")]
      public bool DatasetsExist
      {
         get
         {
            return _datasetsExist;
         }

         private set
         {
            _datasetsExist = value;
            this.RaisePropertyChangedEvent("DatasetsExist");
         }
      }

      /// <summary>
      /// Recomputed from DatasetsExist, training editability and whether the find wavelength is
      /// displayed.
      /// </summary>
      public ValueParameter<bool> IsTrainingToolsEnable { get; private set; }

      /// <summary>
      /// Toggling it switches the drawing mode between FindThresholds and None through
      /// _OnIsClickToFindActiveChanged.
      /// </summary>
      public ValueParameter<bool> IsClickToFindActive { get; private set; }

      /// <summary>
      /// Assigned only in the constructor; it picks the overlay labels, pen description and drawing
      /// action for the lifetime of this view model.
      /// </summary>
      public bool IsSplittingEnabled { get; private set; }

      public ICollection<ISegmentationSettingInfo> SegmentationSettings
      {
         get { return _settingsManager.SettingsDisplayInfo; }
      }

      /// <summary>
      /// A different value first deletes the measurement sets of every dataset and resets the
      /// display, and only then stores the new setting. After that it turns drawing off, recomputes
      /// enable states and tells the wizard that validation may have changed. Setting the same
      /// value again leaves existing results untouched.
      /// </summary>
      public ISegmentationSettingInfo SelectedSettingInfo
      {
         get { return _settingsManager.SelectedSettingInfo; }
         set
         {
            if (value != _settingsManager.SelectedSettingInfo)
            {
               MiniMaxAnalysisManager.DeleteAllPositiveAndNegativeMeasurementSets(ImagePairDisplay.Datasets.ToArray());
               _UpdateDisplay();
               _settingsManager.SelectedSettingInfo = value;
               DrawingControls.DrawingMode.SetValue((int)MiniMaxDrawingMode.None);
               _UpdateEnableStates();
               _analysisWizardCallback.ValidationStateChanged(this.StepName.DisplayName, string.Empty);
            }
         }
      }

      /// <summary>
      /// With a single setting there is nothing to choose, so the selector is hidden; two or more
      /// show it.
      /// </summary>
      public bool IsSettingSelectionVisible
      {
         get
         {
            return SegmentationSettings.Count > 1;
         }
      }

      public bool IsObjectGrowDistanceVisible
      {
         get
         {
            return IsSplittingEnabled;
         }
      }

      /// <summary>
      /// The value lives on the step; its changes arrive through _HandleObjectGrowDistanceChanged.
      /// </summary>
      public ValueParameter<int> ObjectGrowDistance
      {
         get
         {
            return SegmentationStep.ObjectGrowDistance;
         }
      }

      public CommandParameter Restart { get; private set; }
      public CommandParameter Undo { get; private set; }
      public CommandParameter Redo { get; private set; }
      public CommandParameter ApplyThreshold { get; private set; }

      /// <summary>
      /// Clamps first and rounds afterwards; the bounds are whole numbers, so rounding cannot push
      /// a value back out of range. Example with min 0 and max 1999: 2500 becomes 1999, -3 becomes
      /// 0, and 12.3456 becomes 12.35.
      /// </summary>
      private static double _LimitValue(double value, double min, double max)
      {
         var newValue = Math.Min(value, max);

         newValue = Math.Max(newValue, min);

         // Avoid out of range values:
         newValue = Math.Round(newValue, 2);

         return newValue;
      }

      /// <summary>
      /// On the first find click all three thresholds are overwritten; later clicks only widen
      /// them. Restart and a method change set it back to true.
      /// </summary>
      private bool _isFirstAutoFindClick = true;

      public double ThresholdMinWidth
      {
         get
         {
            return SegmentationStep.ThresholdMinWidth.GetValue();
         }

         set
         {
            // Example: with max at 50, setting min to 80 stores 80 and then raises max to 81. That
            // nested setter sees 81 above 80 and stops, so the two setters do not recurse further.
            var newValue = _LimitValue(value, 0, _ThresholdWidthLimit - 1);

            _SetThresholdMinWidth(newValue);

            if (newValue >= this.ThresholdMaxWidth)
            {
               this.ThresholdMaxWidth = newValue + 1;
            }
         }
      }

      /// <summary>
      /// Writes without clamping or adjusting max, so undo and redo can restore an exact saved
      /// pair.
      /// </summary>
      private void _SetThresholdMinWidth(double newValue)
      {
         this.SegmentationStep.ThresholdMinWidth.SetValue(newValue);
         this.RaisePropertyChangedEvent("ThresholdMinWidth");
      }

      public double ThresholdMaxWidth
      {
         get
         {
            return SegmentationStep.ThresholdMaxWidth.GetValue();
         }

         set
         {
            // Example: with min at 30, setting max to 10 stores 10 and lowers min to 9.
            var newValue = _LimitValue(value, 1, _ThresholdWidthLimit);

            _SetThresholdMaxWidth(newValue);

            if (newValue <= this.ThresholdMinWidth)
            {
               this.ThresholdMinWidth = newValue - 1;
            }
         }
      }

      /// <summary>
      /// Raw write used by undo and redo, with no clamping and no cross-adjustment of min.
      /// </summary>
      private void _SetThresholdMaxWidth(double newValue)
      {
         this.SegmentationStep.ThresholdMaxWidth.SetValue(newValue);
         this.RaisePropertyChangedEvent("ThresholdMaxWidth");
      }

      /// <summary>
      /// Checks its arguments, subscribes to the step, then builds the parameters, commands, image
      /// display and drawing controls. The initial enable-state pass runs last, because it reads
      /// Train, ImagePairDisplay and the settings manager, which must all exist by then.
      /// </summary>
      internal SegmentationStepViewModel(SegmentationStep step, IAnalysisWizardCallback callbackHandler)
         : base("SegmentationStepViewModel")
      {
         if (step == null)
         {
            throw new ArgumentNullException("step");
         }

         if (callbackHandler == null)
         {
            throw new ArgumentNullException("callbackHandler");
         }

         if (step.SegmentationSettingsManager == null)
         {
            throw new ArgumentException("step is expected to supply a non null SegmentationSettingManager");
         }

         _analysisWizardCallback = callbackHandler;

         _regionsChangedState = false;
         // Both start true so results count as stale until the first run.
         _growSizeChanged = true;
         _segmentationMethodChanged = true;

         SegmentationStep = step;

         _settingsManager = step.SegmentationSettingsManager;

         // Removed again in Close.
         SegmentationStep.PropertyChanged += _HandleSegmentationStepPropertyChanged;

         IsTrainingToolsEnable = ValueParameter<bool>.Create(this, _IsTrainingToolsEnableId, string.Empty, string.Empty, false);
         IsClickToFindActive = ValueParameter<bool>.Create(this, _IsClickToFindActiveId,
                                                            UserStrings.SegmentationStep_ClickToFind_DisplayName,
                                                            UserStrings.SegmentationStep_ClickToFind_Description,
                                                            Facets.Modifiable | Facets.Visible, false, null,
                                                            _OnIsClickToFindActiveChanged);
         // Read-only; its display name identifies this step in ValidationStateChanged calls to the
         // wizard.
         StepName = ValueParameter<string>.Create(this, _NameId, this.SegmentationStep.Name.DisplayName, this.SegmentationStep.Name.Description, string.Empty);
         StepName.SetIsModifiable(false);
         TrainingWarning = ValueParameter<string>.Create(this, _TrainingWarningId, string.Empty, string.Empty, UserStrings.TrainingWarningText);
         TrainingNeededWarning = ValueParameter<string>.Create(this, _TrainingNeededWarningId, string.Empty, string.Empty, string.Empty);

         Train = CommandParameter.Create(
            this,
            _TrainId,
            UserStrings.CreateSegmentationAndApplyDisplayName,
            UserStrings.CreateSegmentationAndApplyDescription,
            _OnTrainCommand);

         Restart = CommandParameter.Create(
            this,
            _RestartId,
            UserStrings.RestartSegmentationDisplayName,
            UserStrings.RestartSegmentationDescription,
            _OnRestartCommand);

         Undo = CommandParameter.Create(
            this,
            _UndoId,
            UserStrings.UndoDisplayName,
            UserStrings.UndoDescription,
            _OnUndoCommand);

         Redo = CommandParameter.Create(
            this,
            _RedoId,
            UserStrings.RedoDisplayName,
            UserStrings.RedoDescription,
            _OnRedoCommand);

         // Shares _OnTrainCommand with Train; that handler picks training or a threshold run from
         // the current segmentation method.
         ApplyThreshold = CommandParameter.Create(
            this,
            _ApplyThresholdId,
            UserStrings.CreateSegmentationFromThresholdAndApplyDisplayName,
            UserStrings.CreateSegmentationFromThresholdAndApplyDescription,
            _OnTrainCommand);

         // Update IsSplittingEnabled upon construction:
         IsSplittingEnabled = SegmentationStep.IsCellSplittingEnabled.GetValue();

         ImagePairDisplay = new ImagePairDisplayViewModel(
            _ImagePairDisplayId,
            UserStrings.ImagePairDisplayDisplayName,
            UserStrings.ImagePairDisplayDescription,
            true,
            UserStrings.ImagePairDisplay_SegmentationShowRegionsDisplayName,
            UserStrings.ImagePairDisplay_SegmentationShowRegionsDescription,
            IsSplittingEnabled ? UserStrings.ImagePairDisplay_SegmentationShowObjectOverlayDisplayName : UserStrings.ImagePairDisplay_SegmentationShowAreasOverlayDisplayName,
            IsSplittingEnabled ? UserStrings.ImagePairDisplay_SegmentationShowObjectOverlayDescription : UserStrings.ImagePairDisplay_SegmentationShowAreasOverlayDescription)
         {
            RegionsUpdatedCallback = _RegionsUpdatedCallback
         };
         // The display calls this for each find click and stores the returned item in its undo
         // history.
         ImagePairDisplay.SetAutoFindRegionMeasurementUpdateAction(UpdateAutoRegionMeasurements);

         ImagePairDisplay.ImageDisplayLayers.PropertyChanged += this._HandleImageDisplayLayersPropertyChanged;

         // Splitting draws separate objects with borders; otherwise strokes are joined into one
         // area.
         DrawingControls = new DrawingControlsViewModel(ImagePairDisplay, IsSplittingEnabled ? UserStrings.DrawingMode_DiscreteObjectPenDescription : UserStrings.DrawingMode_ConfluentAreaPenDescription);
         DrawingControls.SetObjectDrawingAction(IsSplittingEnabled ? RegionAction.CreateObjectAndBorderRegion : RegionAction.CreateJoinRegion);

         SegmentationStep.ObjectGrowDistance.ValuePropertyChanged += this._HandleObjectGrowDistanceChanged;

         _UpdateEnableStates();
         // Also clears click-to-find, sets drawing to None and notifies the wizard, just as a
         // later method change does.
         _HandleSegmentationMethodChanged();
      }

      /// <summary>
      /// Must run on a thread with a synchronization context, because the continuation is scheduled
      /// with TaskScheduler.FromCurrentSynchronizationContext. Train is disabled first so it cannot
      /// start a second run while one is in progress. Training happens in addition to running only
      /// for CellThreshold with an editable setting. The continuation runs whether the task faults
      /// or not.
      /// </summary>
      private void _OnTrainCommand(object obj)
      {
         this.Train.SetIsModifiable(false);

         AppContext.BeginInvoke((Action)(() =>
         {
            _analysisWizardCallback.CreateProgressDialog(UserStrings.ProgressDialogTitle, UserStrings.RunSegmentationProgressDisplayMessage);
         }));
         bool trainInAdditionToRunning = (this.SegmentationStep.SegmentationMethod == MiniMaxSegmentationMethod.CellThreshold && _settingsManager.IsTrainingEditable);


         Task.Factory
            .StartNew(() => _RunSegmentationAction(trainInAdditionToRunning), TaskCreationOptions.LongRunning)
            .ContinueWith(_UpdateTestingDisplay, TaskScheduler.FromCurrentSynchronizationContext());
      }

      /// <summary>
      /// Runs on the background task. The first two display entries are treated as positive and
      /// negative, so fewer than two entries throw, and that exception faults the task for
      /// _UpdateTestingDisplay to report. CellThreshold uses the manager's active training
      /// parameters; any other method builds a local threshold configuration from the step's
      /// current min width, max width and intensity.
      /// </summary>
      [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
      private void _RunSegmentationAction(bool isTrainingAction)
      {
         if (IsClosed)
         {
            return;
         }

         ImagePairDisplay.ResetImageText();

         var displayData = ImagePairDisplay.GetImageDisplayData();
         if (displayData == null)
         {
            throw new PellalinNXViewModelsFailureException("ImageDisplayData must not be null");
         }

         var allDisplayData = displayData.ToList();

         var datasets = allDisplayData.Select(i => i.Dataset).ToList();
         var drawingMaskCollection = isTrainingAction ? allDisplayData.Select(i => i.DrawingMask) : null;

         SegmentationConfigurationBase segmentationParameter;
         if (this.SegmentationStep.SegmentationMethod == MiniMaxSegmentationMethod.CellThreshold)
         {
            segmentationParameter = _settingsManager.ActiveTrainingParameters;
         }
         else
         {
            segmentationParameter = new LocalThresholdSegmentationConfiguration
                                        {
                                           MinWidth = SegmentationStep.ThresholdMinWidth.GetValue(),
                                           MaxWidth = SegmentationStep.ThresholdMaxWidth.GetValue(),
                                           Intensity = SegmentationStep.ThresholdIntensity.GetValue()
                                        };
         }

         // Applied to whichever configuration was chosen, so both methods use the current grow
         // distance.
         segmentationParameter.ObjectGrowDistance = this.ObjectGrowDistance.GetValue();

         // Cleared before the run, so edits made while it runs count as new changes; a failed run
         // marks regions changed so Train is re-enabled.
         _growSizeChanged = false;
         _segmentationMethodChanged = false;

         // Training uses the drawn masks; otherwise the chosen configuration is run. Either call
         // yields the pair of values passed into both measurement texts.
         var trainingCriteriaValues = isTrainingAction
                                         ? SegmentationStep.TrainTransform(datasets, drawingMaskCollection)
                                         : SegmentationStep.RunSegmentation(datasets, segmentationParameter);

         var positiveMeasurementText = SegmentationStep.GetTrainingMeasurementText(datasets[0],
                                                                                   trainingCriteriaValues.Item1,
                                                                                   trainingCriteriaValues.Item2);
         var negativeMeasurementText = SegmentationStep.GetTrainingMeasurementText(datasets[1],
                                                                                   trainingCriteriaValues.Item1,
                                                                                   trainingCriteriaValues.Item2);
         ImagePairDisplay.SetImageText(positiveMeasurementText, negativeMeasurementText);

         ImagePairDisplay.ShowObjectOverlay.SetValue(true);
         SegmentationStep.RefreshClassification(datasets);
      }

      /// <summary>
      /// Runs on the UI context. A fault records the first inner exception and, if the view is
      /// still open, marks regions changed so Train becomes enabled again. On success it shows
      /// measurement set 1 and its text, refreshes settings and raises SegmentationCompleted,
      /// recording any exception from those steps. The finally block closes the progress dialog on
      /// every path, including the early returns.
      /// </summary>
      [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
      private void _UpdateTestingDisplay(Task task)
      {
         try
         {
            if (task.IsFaulted)
            {
               AnalysisSetupWizardViewModel.ErrorHandler.SetLastError(new PellalinComponentError("MiniMax Segmentation", task.Exception.InnerException, 1001));
               if (!IsClosed)
               {
                  _UpdateRegionsChangedState();
               }
               return;
            }
            if (IsClosed)
            {
               return;
            }

            try
            {
               ImagePairDisplay.UpdateSegmentation(1, false);
               ImagePairDisplay.ShowImageText();

               _RefreshDisplayBasedOnSettings();
               _RaiseSegmentationCompleted();
            }
            catch (Exception e)
            {
               AnalysisSetupWizardViewModel.ErrorHandler.SetLastError(new PellalinComponentError("MiniMax Segmentation", e, 1002));
            }
         }
         finally
         {
            _analysisWizardCallback.CloseProgressDialog();
         }
      }

      private void _RaiseSegmentationCompleted()
      {
         // Copying the handler before the null check keeps an unsubscribe between the check and
         // the call from causing a null invocation.
         var handler = this.SegmentationCompleted;
         if (handler != null)
         {
            handler.Invoke(this, EventArgs.Empty);
         }
      }

      #endregion

      #region ImagePairDisplay

      /// <summary>
      /// Any region change, whatever its arguments, marks results stale and recomputes enable
      /// states.
      /// </summary>
      private void _RegionsUpdatedCallback(RegionsUpdatedEventArgs regionsUpdatedEventArgs)
      {
         _UpdateRegionsChangedState();
      }

      private void _UpdateRegionsChangedState()
      {
         _regionsChangedState = true;
         _UpdateEnableStates();
      }

      /// <summary>
      /// Based on the training settings, determine whether regions are required in order to execute a
      /// run transform.
      /// </summary>
      /// <returns>Whether the specified setting have the required inputs</returns>
      private bool _IsSettingRunnable()
      {
         return ImagePairDisplay.HasRegions || !_settingsManager.IsTrainingEditable;
      }

      /// <summary>
      /// Invoke this method after updating grow size
      /// </summary>
      /// <returns>True indicates that the MiniMax segmentation may need to be run; false otherwise.</returns>
      private bool _HaveInputsForMeasurementChanged()
      {
         return Train.GetIsModifiable() ||
                _regionsChangedState ||
                _growSizeChanged ||
                _segmentationMethodChanged;
      }

      /// <summary>
      /// Up to date only if measurement set 1 exists and no input has changed since the last run.
      /// </summary>
      private bool _AreMeasurementUpToDate()
      {
         var isMeasurementSetIndexValid = ImagePairDisplay.DoesMeasurementSetExist(1);

         isMeasurementSetIndexValid = isMeasurementSetIndexValid && !_HaveInputsForMeasurementChanged();

         return isMeasurementSetIndexValid;
      }

      /// <summary>
      /// Defaults to true when the display, its layers or render settings are missing, and also
      /// when no render setting matches the stored find wavelength by exact equality.
      /// </summary>
      private bool _IsSelectedWavelengthDisplayed()
      {
         if (ImagePairDisplay == null || ImagePairDisplay.ImageDisplayLayers == null ||
             ImagePairDisplay.ImageDisplayLayers.RenderSettings == null)
         {
            return true;
         }

         var selectedSettings =
            ImagePairDisplay.ImageDisplayLayers.RenderSettings.FirstOrDefault(
               s => s.ColorFunction.Wavelength.GetValue().Equals(_selectedWavelengthForFind));

         return selectedSettings == null || selectedSettings.IsDisplayed.GetValue();
      }

      /// <summary>
      /// Train is enabled when datasets exist, the setting is runnable and results are stale.
      /// Example: with datasets, drawn regions, an existing set 1, no flags set and Train currently
      /// off, results count as up to date and Train stays off. The stale check reads Train's
      /// previous state before this call overwrites it. The regions flag is cleared here, after it
      /// has been read.
      /// </summary>
      private void _UpdateEnableStates()
      {
         Train.SetIsModifiable(DatasetsExist && _IsSettingRunnable() && !_AreMeasurementUpToDate());
         IsTrainingToolsEnable.SetValue(this.DatasetsExist && _settingsManager.IsTrainingEditable && _IsSelectedWavelengthDisplayed());

         this.RaisePropertyChangedEvent("DatasetsExist");

         _regionsChangedState = false;
         _UpdateUndoAndRedoEnableStates();

         TrainingNeededWarning.SetValue(SegmentationStep.IsTrainingRequired() ? UserStrings.SegmentationNotValidMessage : string.Empty);
         TrainingNeededWarning.SetIsVisible(SegmentationStep.IsTrainingRequired());
      }

      /// <summary>
      /// Clears regions, removes measurement set 1 and resets the display when that set exists,
      /// starts over, then resets the undo state and the thresholds.
      /// </summary>
      private void _OnRestartCommand(object o)
      {
         ImagePairDisplay.ClearAllRegions();
         if (ImagePairDisplay.DoesMeasurementSetExist(1))
         {
            ImagePairDisplay.DeleteMeasurementSet(1);
            _UpdateDisplay();
         }
         ImagePairDisplay.StartOver();

         _UpdateUndoAndRedoEnableStates();
         _ResetAutoFindClickValues();
      }

      /// <summary>
      /// Puts the three threshold parameters back to their defaults and arms the first-click
      /// overwrite again.
      /// </summary>
      private void _ResetAutoFindClickValues()
      {
         _isFirstAutoFindClick = true;
         SegmentationStep.ThresholdMinWidth.ResetToDefault();
         SegmentationStep.ThresholdMaxWidth.ResetToDefault();
         SegmentationStep.ThresholdIntensity.ResetToDefault();
         this.RaisePropertyChangedEvent("ThresholdMinWidth");
         this.RaisePropertyChangedEvent("ThresholdMaxWidth");
      }

      /// <summary>
      /// Shows measurement set 0 and clears the text; used after results have been deleted.
      /// </summary>
      private void _UpdateDisplay()
      {
         ImagePairDisplay.UpdateSegmentation(0, false);
         ImagePairDisplay.ResetImageText();
      }

      /// <summary>
      /// The undo may change regions, so results are marked stale and enable states recomputed.
      /// </summary>
      private void _OnUndoCommand(object o)
      {
         ImagePairDisplay.Undo();
         _UpdateUndoAndRedoEnableStates();
         _UpdateRegionsChangedState();
      }

      private void _OnRedoCommand(object o)
      {
         ImagePairDisplay.Redo();
         _UpdateUndoAndRedoEnableStates();
         _UpdateRegionsChangedState();
      }

      /// <summary>
      /// Returns without changes when the display or its history is absent.
      /// </summary>
      private void _UpdateUndoAndRedoEnableStates()
      {
         if (ImagePairDisplay == null || ImagePairDisplay.AggregateUndoAndRedoItemHistory == null)
            return;

         Undo.SetIsModifiable(ImagePairDisplay.AggregateUndoAndRedoItemHistory.IsUndoAvailable);
         Redo.SetIsModifiable(ImagePairDisplay.AggregateUndoAndRedoItemHistory.IsRedoAvailable);
      }

      private void _OnIsClickToFindActiveChanged(ValueParameter<bool> parameter)
      {
         // Drawing is set through BeginInvoke on the app context rather than directly in the
         // parameter callback.
         var drawingMode = parameter.GetValue() ? MiniMaxDrawingMode.FindThresholds : MiniMaxDrawingMode.None;
         Action<MiniMaxDrawingMode> action =
            (m) =>
            {
               this.DrawingControls.DrawingMode.SetValue((int) m);
            };

         AppContext.BeginInvoke(action, drawingMode);
      }

      private void _HandleSegmentationStepPropertyChanged(object sender, PropertyChangedEventArgs args)
      {
         // Ignores events from other senders and every property other than SegmentationMethod; the
         // UI update is posted to the app context.
         if (sender != this.SegmentationStep || args.PropertyName != "SegmentationMethod")
         {
            return;
         }

         Action updateUiState = _HandleSegmentationMethodChanged;
         AppContext.BeginInvoke(updateUiState);
      }

      public ImagePairDisplayViewModel ImagePairDisplay { get; private set; }
      public DrawingControlsViewModel DrawingControls { get; private set; }

      /// <summary>
      /// Re-arms the first find click, marks results stale, switches off click-to-find and drawing,
      /// then recomputes enable states and notifies the wizard.
      /// </summary>
      private void _HandleSegmentationMethodChanged()
      {
         _isFirstAutoFindClick = true;

         _segmentationMethodChanged = true;
         IsClickToFindActive.SetValue(false);
         this.DrawingControls.DrawingMode.SetValue((int)MiniMaxDrawingMode.None);

         _UpdateEnableStates();
         _analysisWizardCallback.ValidationStateChanged(this.StepName.DisplayName, string.Empty);
      }

      /// <summary>
      /// Returns null for null input, so no undo item is recorded. Example on a first click with
      /// breadth 4.56, length 20.1 and intensity 300: min becomes 4.5 (floored to one decimal), max
      /// 20.1 and intensity 300. A later click with 3.0, 15 and 400 only lowers min to 3.0. Min and
      /// max go through the property setters, so they are clamped and may push each other.
      /// </summary>
      internal IUndoAndRedoItem UpdateAutoRegionMeasurements(RegionMeasurementData regionMeasurementData)
      {
         if (regionMeasurementData == null)
         {
            return null;
         }

         var oldData = _GetCurrentRegionMeasurementData();

         var breadth = Math.Floor(regionMeasurementData.RegionBreadth * 10) / 10.0;
         if (breadth < this.ThresholdMinWidth || _isFirstAutoFindClick)
         {
            this.ThresholdMinWidth = breadth;
         }

         breadth = Math.Round(regionMeasurementData.RegionLength, 2);
         if (breadth > this.ThresholdMaxWidth || _isFirstAutoFindClick)
         {
            this.ThresholdMaxWidth = breadth;
         }

         var intensity = regionMeasurementData.IntensityAboveBackground;
         var thresholdIntensity = this.SegmentationStep.ThresholdIntensity;
         if (intensity < thresholdIntensity.GetValue() || _isFirstAutoFindClick)
         {
            thresholdIntensity.SetValue(intensity);
         }

         _isFirstAutoFindClick = false;

         var newData = _GetCurrentRegionMeasurementData();

         // The undo item holds the thresholds from before and after this click, plus
         // UpdateThresholdData to apply either snapshot.
         return new ThresholdUndoRedoData(oldData, newData, UpdateThresholdData);
      }

      /// <summary>
      /// Method that allows looking at changes to the thresholds being used in the segmentation.
      /// Use this method for all Undo and Redo operations. Make sure to hook up the appropriate
      /// UndoRedo methods along with this.
      /// </summary>
      /// <param name="thresholdData"></param>
      internal void UpdateThresholdData(RegionMeasurementData thresholdData)
      {
         if (thresholdData == null)
         {
            throw new ArgumentNullException("thresholdData");
         }

         this._SetThresholdMinWidth(thresholdData.RegionBreadth);
         this._SetThresholdMaxWidth(thresholdData.RegionLength);
         this.SegmentationStep.ThresholdIntensity.SetValue(thresholdData.IntensityAboveBackground);
      }

      /// <summary>
      /// Snapshot of the current max width, min width and intensity, used for undo records.
      /// </summary>
      private RegionMeasurementData _GetCurrentRegionMeasurementData()
      {
         return new RegionMeasurementData(
            this.ThresholdMaxWidth,
            this.ThresholdMinWidth,
            this.SegmentationStep.ThresholdIntensity.GetValue());
      }

      #endregion

      /// <summary>
      /// Called for every step being activated; only this one does work. It redraws set 1 when it
      /// exists, reloads layer state that other steps may have written to shared storage, then
      /// refreshes settings and enable states.
      /// </summary>
      public void ViewIsActivating(IAnalysisStepViewModel viewModel)
      {
         if (viewModel != this)
         {
            // The view that is about to be activated is not the one we are interested in;
            // just return.
            return;
         }

         if (ImagePairDisplay.DoesMeasurementSetExist(1))
         {
            ImagePairDisplay.UpdateSegmentation(1, true);
         }
         if (ImagePairDisplay.HaveImageDisplayLayerBeenUpdated)
         {
            ImagePairDisplay.ReadDataFromSharedStorage();
            ImagePairDisplay.ImageDisplayLayers.UpdateUiSettings();
         }

         _RefreshDisplayBasedOnSettings();
      }

      public void ViewIsDeactivating(IAnalysisStepViewModel viewModel)
      {
         if (viewModel == this)
         {
            // Saves the display state that ViewIsActivating reads back when the layers have been
            // updated.
            ImagePairDisplay.WriteDataToSharedStorage();
         }
      }

      /// <summary>
      /// Tells bindings that the settings list, the selection and the selector visibility may have
      /// changed, then recomputes enable states.
      /// </summary>
      private void _RefreshDisplayBasedOnSettings()
      {
         RaisePropertyChangedEvent(new PropertyChangedEventArgs("SegmentationSettings"));
         RaisePropertyChangedEvent(new PropertyChangedEventArgs("SelectedSettingInfo"));
         RaisePropertyChangedEvent(new PropertyChangedEventArgs("IsSettingSelectionVisible"));

         _UpdateEnableStates();
      }

      /// <summary>
      /// Reacts only to ThumbTabChannelSettingChanged, and only when a render setting is selected.
      /// </summary>
      private void _HandleImageDisplayLayersPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         var settings = sender as ImageDisplayLayersViewModel;
         if (settings == null || settings.RenderSettings == null || settings.RenderSettings.SelectedParameter == null)
         {
            return;
         }

         switch (e.PropertyName)
         {
            case "ThumbTabChannelSettingChanged":
               IsTrainingToolsEnable.SetValue(_IsSelectedWavelengthDisplayed() && _settingsManager.IsTrainingEditable);
               break;
         }
      }

      /// <summary>
      /// A second call returns at once. It unsubscribes from the step, grow distance and display
      /// layers, closes the display and drawing controls, and sets IsClosed last so a background
      /// run or its continuation can skip work.
      /// </summary>
      public void Close()
      {
         if (IsClosed)
         {
            return;
         }

         SegmentationStep.PropertyChanged -= _HandleSegmentationStepPropertyChanged;
         SegmentationStep.ObjectGrowDistance.ValuePropertyChanged -= this._HandleObjectGrowDistanceChanged;
         ImagePairDisplay.ImageDisplayLayers.PropertyChanged -= this._HandleImageDisplayLayersPropertyChanged;

         if (ImagePairDisplay != null)
         {
            ImagePairDisplay.Close(); // will clean up displayer in this call
            ImagePairDisplay = null;
         }

         DrawingControls.Close();

         IsClosed = true;
      }

      public bool IsClosed { get; private set; }

      /// <summary>
      /// Ignored after Close. A missing dataset shows the acquisition warning; with both present
      /// and an editable setting, the training warning depends on whether the method selector is
      /// visible. Otherwise the warning is empty and hidden.
      /// </summary>
      public void SetWells(WellDataset positiveDataset, WellDataset negativeDataset)
      {
         if (IsClosed)
         {
            return;
         }

         DatasetsExist = positiveDataset != null && negativeDataset != null;

         // Update warning:
         var newMessage = string.Empty;

         if (positiveDataset == null || negativeDataset == null)
         {
            newMessage = UserStrings.AcquisitionWarningText;
         }
         else if (_settingsManager.IsTrainingEditable)
         {
            newMessage = SegmentationStep.IsSegmentationMethodVisible
               ? UserStrings.TrainingWarningAlternativeText
               : UserStrings.TrainingWarningText;
         }

         TrainingWarning.SetValue(newMessage);
         TrainingWarning.SetIsVisible(!string.IsNullOrEmpty(newMessage));

         ImagePairDisplay.SetWells(positiveDataset, negativeDataset);
         ImagePairDisplay.IsClickNotifyingWithoutSelection = true;

         _UpdateEnableStates();
      }

      /// <summary>
      /// Zero until UpdateSelectedWavelength is called; it is compared against the render settings'
      /// wavelengths.
      /// </summary>
      private double _selectedWavelengthForFind;

      /// <summary>
      /// Stores the wavelength for the displayed check and forwards it to the display and drawing
      /// controls.
      /// </summary>
      internal void UpdateSelectedWavelength(double selectedWavelengthForFind)
      {
         this._selectedWavelengthForFind = selectedWavelengthForFind;
         ImagePairDisplay.SetSegmentationWavelength(selectedWavelengthForFind);
         DrawingControls.UpdateSelectedWavelengthForFind(selectedWavelengthForFind);
      }

      public ValueParameter<string> StepName { get; private set; }
      public CommandParameter Train { get; private set; }
      public ValueParameter<string> TrainingWarning { get; private set; }
      public ValueParameter<string> TrainingNeededWarning { get; private set; }

      private void _HandleObjectGrowDistanceChanged(object sender, ValuePropertyChangedEventArgs e)
      {
         // Marks results stale; the enable-state pass is posted to the app context instead of
         // running inside the value-change event.
         _growSizeChanged = true;

         // We don't want to evaluate the wells here; instead, revaluate when and idle occurs
         Action updateEnableState = _UpdateEnableStates;
         AppContext.BeginInvoke(updateEnableState);
      }
   }
}

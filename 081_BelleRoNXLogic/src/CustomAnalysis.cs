/*
 * Builds an interactive editor model for a custom transform, meaning a chain of image-processing
 * steps that runs on one or more source images. The constructors clone or create the transform,
 * create a private AnalysisExperiment and wire up event handlers. InitializeCustomAnalysis then
 * adds a sources card and one StepCard per step, and loads the source planes. Those planes arrive
 * through UpdateSourceImages, either directly or through an asynchronous monitor, and end in
 * _CompleteInitialization, which builds the source dataset and refreshes every step. Card indices
 * are step indices plus one, because card 0 is the sources card. Run requests go to the
 * interactive runner, and its completion event re-enables the editor and refreshes the affected
 * cards.
 */
namespace BelleRo.NX.Logic
{
	#region Using directives

	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Collections.ObjectModel;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using System.Text.RegularExpressions;
	using System.Linq;

	using BelleRo.CacheManager;
	using BelleRo.ErrorHandling;
	using BelleRo.ExperimentManager;
	using BelleRo.ImageAnalysis.Core;
	using BelleRo.FileEngine;
	using BelleRo.Globals;
	using BelleRo.Measurement;
	using BelleRo.Utilities;
	using BelleRo.Utilities.BaseTypes;
	using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
	using BelleRo.Utilities.Image;
	using BelleRo.Utilities.Image.Arithmetic;
	using BelleRo.Utilities.Parameters;
	using BelleRo.Utilities.Parameters.Windows;
	using BelleRo.Utilities.Transforms;

	#endregion

	/// <summary>
	/// ViewModel that wraps a CustomTransform to provide all the visual parameters
	/// that will be needed by a custom transform editor.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class CustomAnalysis : ExperimentLogicBase, IParameterLimit
	{
        #region Static methods, fields, and properties

		/// <summary>
		/// Facility identifier given to the shared NotificationHelper, so that warnings from this
		/// class are posted under one facility.
		/// </summary>
		private const string _FacilityID = "CustomAnalysisFacility";

	    /// <summary>
	    /// Notification number posted by Delete when the experiment files cannot be removed.
	    /// </summary>
	    private const int _CannotDeleteAllFilesInExperiment = 1050;

	    /// <summary>
	    /// Regex character class built from every character Path.GetInvalidFileNameChars returns,
	    /// each escaped, so that characters with regex meaning are matched literally.
	    /// </summary>
	    private static readonly string s_fileNameCleanerExpression =
			  "[" + string.Join(string.Empty,
			Array.ConvertAll<char, string>(Path.GetInvalidFileNameChars(),
			x => Regex.Escape(x.ToString()))) + "]";

	    /// <summary>
	    /// Used by _GetUniqueOutputName to strip invalid file-name characters from a proposed
	    /// transform name.
	    /// </summary>
	    private static readonly Regex s_fileNameCleaner = new Regex(s_fileNameCleanerExpression, RegexOptions.Compiled);

	    private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(_FacilityID);

        #endregion

        #region Fields

        /// <summary>
        /// Callback that SelectNewSourceImage invokes with the current template dataset and the
        /// time, stage and Z positions. It may be null, in which case SelectNewSourceImage does
        /// nothing.
        /// </summary>
        private readonly SelectNewImageCallback _selectNewImageCallback;
		/// <summary>
		/// Set by RunAllTransformSteps and cleared by RunTransformToStep. When the run completes,
		/// the completion handler moves the active card to the last step run only if this flag is
		/// set.
		/// </summary>
		private bool _setActiveCardAfterRunTransform;

		/// <summary>
		/// Primary Custom Transform that we will be editing.
		/// </summary>
		private readonly CustomTransform _transform;
		/// <summary>
		/// True while UpdateSourceImages is loading source planes, and reset to false at the end of
		/// _CompleteInitialization. While it is set, _HandleSourceStepParametersChanged ignores
		/// changes to the Time, Z and Stage parameters.
		/// </summary>
		private bool _disableStepParameterUpdates;
		/// <summary>
		/// Caller-supplied callback from InitializeCustomAnalysis. _CompleteInitialization invokes
		/// it each time a set of source planes has been turned into a dataset.
		/// </summary>
		private Action _initializationComplete;
		/// <summary>
		/// Dataset whose planes were last used as the source. It is cleared when that dataset is
		/// removed, when the experiment closes, or when source images are loaded from files
		/// instead.
		/// </summary>
		private IDataset _templateDataset;

        /// <summary>
        /// Object that runs custom transform steps in and interactive fashion.
        /// </summary>
        private InteractiveCustomTransformRunner _customTransformRunner;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor when creating a new user transform, creates new dataset, measurements, and masks...but no images.
        /// </summary>
		internal CustomAnalysis(int numberOfInputs, SelectNewImageCallback selectNewImageCallback)
		{
            // Holds a new transform with the requested number of inputs; it is not marked as
            // editing an existing transform.
            _selectNewImageCallback = selectNewImageCallback;
			_transform = CustomTransform.CreateNewTransform(numberOfInputs);
			IsEditingExistingTransform = false;
            _Initialize();
        }

        /// <summary>
        /// Constructor when initializing from a template transform loaded from disk.
        /// </summary>
        internal CustomAnalysis(int newNumberOfInputs, CustomTransform existingTransform, SelectNewImageCallback selectNewImageCallback)
		{
            _selectNewImageCallback = selectNewImageCallback;
            // Works on a clone, so edits and the input-count change below do not touch the
            // transform the caller passed in.
            _transform = existingTransform.Clone();
			IsEditingExistingTransform = true;
			_transform.Definition.SetNumberOfInputImages(newNumberOfInputs);
            _Initialize();
        }

		/// <summary>
		/// Wiring order matters here. The experiment must exist before the runner and the
		/// measurement managers use it, Refresh must exist before it is made dependent on
		/// ActiveCardIndex, and the name parameter must exist before its change handler is
		/// attached.
		/// </summary>
		private void _Initialize()
		{
			ActiveExperiment = new AnalysisExperiment();
			UpdateExperimentDatasetMeasurementManagers(ActiveExperiment, true);

			// Chooses which plane each dataset's representative thumbnail shows; see
			// _DatasetThumbnailFilter.
			RepresentativeThumbnailCollection.DatasetThumbnailFilter = _DatasetThumbnailFilter;

			TransformStepCards = CollectionParameter<StepCard>.Create(this, "StepCards", string.Empty, string.Empty);

            // Set up our interactive Transform runner.
            _customTransformRunner = new InteractiveCustomTransformRunner(ActiveExperiment as AnalysisExperiment);
            // Every run request in this class completes through this handler, which is what makes
            // the editor modifiable again.
            _customTransformRunner.RunningCustomTransformStepsCompleted += _HandleCustomTransformStepsCompleted;

            // monitor for dramatic changes like active experiment changing or experiment closing.
            ApplicationLogic.ExperimentComponent.ActiveExperimentClosing += _HandleExperimentClosing;

            // Only the experiment active at construction time is subscribed here.
            // _HandleExperimentClosing and Delete detach it from whatever experiment is active
            // then.
            if (ApplicationLogic.ExperimentComponent.ActiveExperiment != null)
			{
				ApplicationLogic.ExperimentComponent.ActiveExperiment.ExperimentDatasetCollectionChanged += _HandleDatasetCollectionChanged;
			}

            // Created with a null owner and hidden. SetRefreshVisibility shows it only when an
            // earlier step has changed inputs that the active step uses.
            Refresh = CommandParameter.Create(null,
				"refresh",
				UserStrings.CustomAnalysisRefreshButtonText,
				UserStrings.CustomAnalysisRefreshButtonDescription,
				_HandleRefresh);

			Refresh.SetIsVisible(false);

            ApplicationLogic.ExperimentComponent.ActiveExperimentChanged += _HandleExperimentChanged;

            // Gates editing while a run is in progress. The run methods clear modifiability and
            // the completion handler sets it again.
            TransformEditorEnabled = StateAccessParameter.Create(this, "transformEditorEnabled");

			TransformEditorEnabled.SetIsModifiable(true);
			
			// Holds a card index, not a step index, and starts at -1. Changes go to
			// _HandleActiveCardChanged.
			ActiveCardIndex = ValueParameter<int>.Create(this, "activeCardNumber", string.Empty, string.Empty, Facets.All, -1, null, _HandleActiveCardChanged);

			// Re-evaluates Refresh visibility whenever the active card changes.
			Refresh.AddDependencyOn(ActiveCardIndex, SetRefreshVisibility);

			// Starts from the transform's display name. This instance is passed as the final
			// argument and implements IParameterLimit through IsValid and LimitValue.
			MeasurementName = ValueParameter<string>.Create(this, "MeasurementName", string.Empty, UserStrings.CustomMeasurementNameDescription,
				Facets.Modifiable | Facets.Visible, CustomTransform.Properties.DisplayName, this);

			// By default, this parameter is not configured for our environment.  
			// Only the custom analysis editor, will configure access to this parameter.
			CustomModuleSettingName =
				ValueParameter<string>.Create(this, "CustomModuleSettingName", string.Empty, UserStrings.CustomMeasurementSettingNameDescription,
				Facets.None, CustomTransform.Properties.DisplayName, this);

			// Inside the custom module editor the setting name becomes visible and editable but is
			// not persisted; SaveTransform passes it to the save delegate.
			if (ApplicationLogic.IsCustomModuleEditor)
			{
				CustomModuleSettingName.SetIsAvailable(true);
				CustomModuleSettingName.SetIsModifiable(true);
				CustomModuleSettingName.SetIsPersistent(false);
				CustomModuleSettingName.SetIsVisible(true);
			}

			// Exposes the transform definition's own icon parameter rather than a copy.
			IconIndex = CustomTransform.Definition.IconIndex;

			// The icon index is not shown in the custom module editor.
			if (ApplicationLogic.IsCustomModuleEditor)
			{
				IconIndex.SetIsVisible(false);
			}

			MeasurementName.PropertyChanged += _HandleMeasurementNameChanged;
		}

		/// <summary>
		/// Checks if transform name is in use
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private bool _IsNameInUse(string name)
		{
			// Only transforms that are not custom count as taken, so a custom transform may share
			// its name with another custom transform.
			return TransformCatalog.Catalog.Transforms.Any(transformName => transformName.Properties.DisplayName == name && !transformName.Properties.IsCustomTransform);
		}

		/// <summary>
		/// Accepts a value only if it is a non-empty string, does not collide with a built-in
		/// transform name, and contains none of Path.GetInvalidPathChars. Any value that is not a
		/// string fails the first test.
		/// </summary>
		public bool IsValid(IComparable testValue)
		{
			var rawName = testValue as string;
			return (!string.IsNullOrEmpty(rawName) && !_IsNameInUse(rawName) && rawName.IndexOfAny(Path.GetInvalidPathChars()) == -1);
		}

		/// <summary>
		/// Makes transform name unique
		/// </summary>
		/// <param name="initialName"></param>
		/// <returns></returns>
		private string _GetUniqueOutputName(string initialName)
		{
			initialName = s_fileNameCleaner.Replace(initialName, string.Empty);
			var uniqueName = initialName;
			var ordinal = 0;

			while (_IsNameInUse(uniqueName))
			{
				ordinal++;
				uniqueName = initialName + ordinal.ToString(System.Globalization.CultureInfo.CurrentCulture);
			}

			return uniqueName;
		}

		/// <summary>
		/// Values that are not strings, including null, are returned unchanged. Strings are cleaned
		/// and made unique.
		/// </summary>
		public object LimitValue(object testValue)
		{
			var rawName = testValue as string;
			if (rawName == null)
			{
				return testValue;
			}

			return _GetUniqueOutputName(rawName);
		}

		/// <summary>
		/// Keeps the transform's display name in step with the edited parameter.
		/// _CompleteInitialization later uses that name for the source dataset.
		/// </summary>
		private void _HandleMeasurementNameChanged(object obj, PropertyChangedEventArgs args)
		{
			CustomTransform.Properties.ChangeDisplayName(MeasurementName.GetValue());
		}

		/// <summary>
		/// Re-runs only the steps before the active one. For example, card 3 is step 2, so steps 0
		/// to 1 run. With card 0 or card 1 active, nothing runs.
		/// </summary>
		private void _HandleRefresh(object obj)
		{
			var startStep = StepCardIndexToTransformStepIndex(ActiveCardIndex.GetValue());
			if (startStep > 0)
			{
				RunTransformToStep(startStep - 1);
			}
		}

		/// <summary>
		/// The argument is ignored, so _FinishInsertStepCard can call this with null. The work is
		/// queued through AppContext.BeginInvoke, and the step index is captured before queuing.
		/// </summary>
		private void _HandleActiveCardChanged(ValueParameter<int> obj)
		{
			var activeTransformIndex = StepCardIndexToTransformStepIndex(ActiveCardIndex.GetValue());
			Action action = () =>
			{

				// Card 0 maps to step -1, which is the sources card's step number.
				SourcesStepCard.IsSelected.SetValue(activeTransformIndex == -1);

				foreach (StepCard stepCard in TransformStepCards)
				{
					stepCard.IsSelected.SetValue(stepCard.StepNumber.GetValue() == activeTransformIndex);
				}

				// updates the dataset associated with the new active step being viewed.
				if (activeTransformIndex >= 0 && activeTransformIndex < TransformStepCards.Count)
				{
					// Only a real step card gets its dataset refreshed. The sources card (index
					// -1) and out-of-range indices skip this.
					TransformStepCards[activeTransformIndex].CreateOrRefreshStepDataset(false);
				}
			};
			AppContext.BeginInvoke(action);
		}

		/// <summary>
		/// Appends each name's current value unless the list already holds it. Because the filter
		/// is evaluated while adding, duplicates within namesToAdd are skipped as well.
		/// </summary>
		private void _AddNamesToList(ICollection<string> list, IEnumerable<ValueParameter<string>> namesToAdd)
		{
			foreach (var newName in namesToAdd.Where(name => !list.Contains(name.GetValue())))
			{
				list.Add(newName.GetValue());
			}
		}

		/// <summary>
		/// Reacts only to Value facet changes. It shows Refresh when the active step's input data
		/// is stale, or when an earlier step that produces one of the names the active chain reads
		/// has HasBeenModified set.
		/// </summary>
		internal void SetRefreshVisibility(Facets facets)
		{
			if (facets == Facets.Value)
			{
				var transformIndex = StepCardIndexToTransformStepIndex(ActiveCardIndex.GetValue());
				if (transformIndex >= 0 && transformIndex < TransformStepCards.Count)
				{
					// loop to see if any previous transform inputs have been
					// updated since the currently selected step.
					var cardToCheck = TransformStepCards[transformIndex];
					var isCurrentStepModified = TransformStepCards[transformIndex].IsInputImageDataStale;
					var givenInputNames = new List<string>();
					_AddNamesToList(givenInputNames, cardToCheck.StepParameters.StepSettings.InputImageNames);
					_AddNamesToList(givenInputNames, cardToCheck.StepParameters.StepSettings.InputMaskNames);

					// Walks backwards from the step before the active one and stops at the first
					// hit. For example, if step 3 reads "A" and step 1 outputs "A" and is
					// modified, the walk stops at idx 1. After each step is checked, that step's
					// input and output image names join the set to check, which lets indirect
					// dependencies be found.
					for (var idx = (transformIndex - 1); (!isCurrentStepModified) && (idx >= 0); --idx)
					{
						var stepParameters = TransformStepCards[idx].StepParameters;
						var transformParameters = stepParameters.StepSettings;
						var outputNames = transformParameters.OutputImageNames.OfType<ValueParameter<string>>().Select(n => n.GetValue());
						var outputMaskNames = transformParameters.OutputMaskNames.OfType<ValueParameter<string>>().Select(n => n.GetValue());
						isCurrentStepModified = givenInputNames.Where(name => outputNames.Union(outputMaskNames).Contains(name)).Any(name => stepParameters.HasBeenModified.GetValue());
						_AddNamesToList(givenInputNames, transformParameters.InputImageNames);
						_AddNamesToList(givenInputNames, transformParameters.OutputImageNames);
					}


					Refresh.SetIsVisible(isCurrentStepModified);
				}
			}
		}

        private void _HandleExperimentChanged(object sender, ActiveExperimentChangedEventArgs e)
        {
            // Location parameters are always locked when the experiment switches. Image selection
            // is allowed only if the new experiment already has datasets.
            _EnableLocationModifiability(false);
            if (e.NewExperiment != null && e.NewExperiment.DatasetCount > 0)
            {
                _EnableSelectImageModifiability(true);
            }
            else
            {
                _EnableSelectImageModifiability(false);
            }
        }

		/// <summary>
		/// Removing the template dataset locks the location parameters and forgets the dataset.
		/// Removing the last dataset also disables image selection. Any addition enables image
		/// selection.
		/// </summary>
		private void _HandleDatasetCollectionChanged(object sender, ExperimentDatasetCollectionChangedEventArgs e)
		{
			switch (e.EventType)
			{
				case ExperimentDatasetCollectionChangedEventType.Remove:
					// Disable when source datatset removed
					if (e.Dataset == _templateDataset)
					{
						_EnableLocationModifiability(false);
						_templateDataset = null;
					}
					// or disable when all datasets removed.
					if ((ApplicationLogic.ExperimentComponent.ActiveExperiment != null) && ApplicationLogic.ExperimentComponent.ActiveExperiment.DatasetCount < 1)
					{
						_EnableSelectImageModifiability(false);
					}
					break;

				case ExperimentDatasetCollectionChangedEventType.Add:
					// Add when dataset added
					_EnableSelectImageModifiability(true);
					break;
			}
		}

        /// <summary>
        /// Also called directly by Delete with null arguments, so it must not use sender or e.
        /// </summary>
        private void _HandleExperimentClosing(object sender, EventArgs e)
        {
            if (ApplicationLogic.ExperimentComponent.ActiveExperiment != null)
            {
                ApplicationLogic.ExperimentComponent.ActiveExperiment.ExperimentDatasetCollectionChanged -= _HandleDatasetCollectionChanged;
            }
            _templateDataset = null;
            _EnableLocationModifiability(false);
            _EnableSelectImageModifiability(false);
        }

		/// <summary>
		/// Passes the provider straight through to the thumbnail collection.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
		public void SetDatasetLabelProvider(Func<INamedItem, string> labelProvider)
		{
			RepresentativeThumbnailCollection.DatasetLabelProvider = labelProvider;
		}

		public CommandParameter Refresh { get; private set; }

		#region Properties

        /// <summary>
        /// Steps.
        /// </summary>
        public CollectionParameter<StepCard> TransformStepCards { get; private set; }

        /// <summary>
        /// Step index of active card.  Range -1 to MaxInteger
        /// </summary>
        public ValueParameter<int> ActiveCardIndex { get; private set; }

		public ValueParameter<string> MeasurementName { get; private set; }

		public ValueParameter<int> IconIndex { get; private set; }

		/// <summary>
		/// Card index to step index: subtract one, so card 0 (sources) becomes -1 and card 3
		/// becomes step 2. int.MinValue is returned unchanged so the subtraction cannot overflow.
		/// </summary>
		public static int StepCardIndexToTransformStepIndex(int stepCardIndex)
		{
			return (stepCardIndex > int.MinValue) ? stepCardIndex - 1 : int.MinValue;
		}

		/// <summary>
		/// Inverse of StepCardIndexToTransformStepIndex: step 2 becomes card 3, and int.MaxValue is
		/// kept as is to avoid overflow.
		/// </summary>
		public static int TransformStepIndexToStepCardIndex(int transformStepIndex)
		{
			return (transformStepIndex < int.MaxValue) ? transformStepIndex + 1 : int.MaxValue;
		}

		/// <summary>
		/// StepCard that holds the ItemSelectorParameters, associated with the source images...NOT A PART OF THE TRANSFORM DEFINITION!
		/// </summary>
		public StepCard SourcesStepCard { get; private set; }

        public CustomTransform CustomTransform
        {
            get { return _transform; }
        }

        public ValueParameter<string> CustomModuleSettingName { get; private set; }

		/// <summary>
		/// Null if ActiveExperiment is not an AnalysisExperiment. Several methods check for this
		/// before building datasets.
		/// </summary>
		public AnalysisExperiment AnalysisExperiment
		{
			get { return ActiveExperiment as AnalysisExperiment; }
		}
		#endregion

		#region Events

		/// <summary>
		/// Event for notifying UI that running of transforms completed.
		/// </summary>
		public event EventHandler<RunCustomTransformEventArgs> RunStepsCompleted;

		#endregion

		/// <summary>
		/// private helper to raise an event
		/// </summary>
		private void _RaiseRunStepsCompleted(RunCustomTransformEventArgs e)
		{
			// Copied to a local so that a handler removed between the null check and the call
			// cannot cause a null invocation.
			EventHandler<RunCustomTransformEventArgs> raiseEvent = RunStepsCompleted;
			if (raiseEvent != null)
				raiseEvent(this, e);
		}

		/// <summary>
		/// Counts transform steps only. TransformStepCards excludes the sources card, so for a
		/// fully initialized editor the two counts are expected to match.
		/// </summary>
		public int NumberOfSteps { get { return _transform.NumberOfSteps; } }

		public bool IsEditingExistingTransform { get; private set; }

		/// <summary>
		/// For the first entry of AvailableDatasetsList the third PlaneLocation coordinate is -1.
		/// For every other dataset it is the last channel step (NumberOfChannelSteps - 1).
		/// </summary>
		private PlaneLocation _DatasetThumbnailFilter(IDataset dataset)
		{
			int planeIndex = dataset.NumberOfChannelSteps - 1;
			if (dataset == AvailableDatasetsList[0])
			{
				planeIndex = -1;
			}
			return new PlaneLocation(-1, -1, planeIndex, -1);
		}

		protected override void AddDatasetMeasurementManager(IDataset dataset)
		{
			// Measurement managers for this editor's datasets get an anticipatory cache hint
			// instead of the base behaviour.
			var hint = ApplicationLogic.ResponsivenessLogic.GetNewHint(CacheRequestType.Anticipatory, true);
			DatasetMeasurementManager.CreateAndLinkManager(dataset, hint, false);
		}

		/// <summary>
		/// Handlers are detached first, so no callbacks reach this object while its cards are
		/// closed and its experiment file is deleted.
		/// </summary>
		public override void Delete()
		{
			_customTransformRunner.RunningCustomTransformStepsCompleted -= _HandleCustomTransformStepsCompleted;
			MeasurementName.PropertyChanged -= _HandleMeasurementNameChanged;
			ApplicationLogic.ExperimentComponent.ActiveExperimentClosing -= _HandleExperimentClosing;
            // Reuses the closing handler to detach from the active experiment's dataset events and
            // to reset the source state.
            _HandleExperimentClosing(null, null);
            ApplicationLogic.ExperimentComponent.ActiveExperimentChanged -= _HandleExperimentChanged;

			if (SourcesStepCard != null)
			{
				SourcesStepCard.StepParameters.StepSettings.InputParameters.ValuePropertyChanged -= _HandleSourceStepParametersChanged;
				var stepParameters = SourcesStepCard.StepParameters as SourcesCustomTransformStep;
				if (stepParameters != null)
				{
					stepParameters.Close();
				}
			}


			foreach (var step in TransformStepCards)
			{
				step.Close();
			}

			// The experiment path is read after the measurement managers are removed and before
			// the files are deleted.
			UpdateExperimentDatasetMeasurementManagers(ActiveExperiment, false);

			var experimentPath = ActiveExperiment.FullPath;
			try
			{
				ExperimentBase.DeleteExperimentFile(experimentPath);
			}
			catch (ExperimentManagerFailureException exception)
			{
				// A failed file deletion becomes a warning that names the experiment's directory,
				// and a recoverable report. base.Delete still runs afterwards.
				s_notificationHelper.Post(_CannotDeleteAllFilesInExperiment, NotificationSeverity.Warning, Path.GetDirectoryName(experimentPath));

				ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Recoverable);
			}

			base.Delete();
		}

		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
		public static void SynchronousUpdateMetadata(IDataset dataset, IList<PlaneMetadata> metadataList)
		{
			var manager = dataset.MeasurementManager;
			if (manager != null)
			{
				for (var idx = 0; idx < metadataList.Count; ++idx)
				{
					PlaneLocation location = new PlaneLocation(0, 0, idx, 0);
					manager.AddMetadataToDataTable(location, metadataList[idx]);
				}

				manager.UpdateDatasetMetadata();
			}
		}

		/// <summary>
		/// Each max argument is the largest allowed index for that dimension. The card gets step
		/// number -1, which matches card index 0, and it has no run-to-here command.
		/// </summary>
		private void _CreateSourcesStepCard(int timeStep, int maxTimeStep,
			int stageStep, int maxStageStep, int zStep, int maxZStep)
		{
			var parameters = new SourcesCustomTransformStep(this, timeStep, maxTimeStep,
				stageStep, maxStageStep, zStep, maxZStep, _transform);
			SourcesStepCard = new StepCard(this, parameters, -1, false, UserStrings.AnalysisSourcesStepCardTitle);
			SourcesStepCard.StepParameters.StepSettings.InputParameters.ValuePropertyChanged += _HandleSourceStepParametersChanged;
			SourcesStepCard.RunToCurrentStep.SetIsVisible(false);
			SourcesStepCard.IsSelected.SetValue(true);
		}

		/// <summary>
		/// Reloads the source planes when the user changes the Time, Z or Stage position. Changes
		/// made while UpdateSourceImages itself sets these values are ignored through
		/// _disableStepParameterUpdates.
		/// </summary>
		private void _HandleSourceStepParametersChanged(object sender, ValuePropertyChangedEventArgs e)
		{
			// For Time Step and Z Step, need to recreate and send new dataset downstream.
			// otherwise collections will complain of wrong plane when updating ImageDisplayControls or Histogram or thumbnail, etc.
			if (!_disableStepParameterUpdates)
			{
				if (e.ParameterId == "Time Step" || e.ParameterId == "Z Step" || e.ParameterId == "Stage Step")
				{
                    // These parameter events come from the sources card, so missing sources
                    // parameters here are treated as a logic failure.
                    if (_Card0Parameters == null) throw new LogicFailureException("Unexpected null source card parameters");

					UpdateSourceImages(_templateDataset, _Card0Parameters.TimeStep.GetValue(), _Card0Parameters.StageStep.GetValue(),
						_Card0Parameters.ZStep.GetValue());
				}
			}
		}

		/// <summary>
		/// Makes the auto-find region command usable only on steps whose input parameters implement
		/// IFindBlobsTransformSizeParameters. Other cards are not changed.
		/// </summary>
		private static void _UpdateStepCardAutoFindAvailability(StepCard stepCard)
		{
			if (stepCard != null)
			{
				IFindBlobsTransformSizeParameters stepCardParameters =
					stepCard.StepParameters.StepSettings.InputParameters as IFindBlobsTransformSizeParameters;

				if (stepCardParameters != null)
				{
					stepCard.StartAutoFindRegion.SetIsAvailable(true);
					stepCard.StartAutoFindRegion.SetIsModifiable(true);
					stepCard.StartAutoFindRegion.SetIsVisible(true);
				}
			}
		}

		/// <summary>
		/// StepNumber still holds the old position throughout, because renumbering happens only
		/// afterwards. Output names are reassigned first, and then the card list, the experiment
		/// and the definition are moved in parallel so their indices stay aligned.
		/// </summary>
		public void MoveStepCard(StepCard currentStepCard, int insertIndex, int activeCardIndex)
		{
			_transform.Definition.ReassignMovedNames(currentStepCard.StepNumber.GetValue(), insertIndex);

			TransformStepCards.Move(currentStepCard.StepNumber.GetValue(), insertIndex);
			AnalysisExperiment.MoveStep(currentStepCard.StepNumber.GetValue(), insertIndex);
			_transform.Definition.Steps.Move(currentStepCard.StepNumber.GetValue(), insertIndex);

			// ensure all steps have fresh idx's, 
			// because some may have fallen into the gap...or created a new one.
			_UpdateStepCardInfo(true);

			ActiveCardIndex.SetValue(activeCardIndex);
		}

		/// <summary>
		/// Returns the step index where the card went in. InsertStepCard uses it to select the new
		/// card once the queued work runs.
		/// </summary>
		private int _InsertStepCard(CustomTransformStep stepParameters, string displayName)
		{
			// The new step goes right after the active one, clamped to the range 0 to
			// NumberOfSteps. With card 0 active it goes in at 0. With the last card of a
			// 4-step chain active (card 4, index 3), it goes in at 4.
			var curTransformIndex = StepCardIndexToTransformStepIndex(ActiveCardIndex.GetValue());
			var stepIndex = curTransformIndex + 1;
			stepIndex = Math.Min(stepIndex, _transform.NumberOfSteps);
			stepIndex = Math.Max(stepIndex, 0);
			// The definition receives the step before a card is built for it, so the card and the
			// definition agree on the index.
			_transform.Definition.AddStep(stepParameters, stepIndex);

			StepCard card;
			// FilterMask steps get their own card type. Every other step, including MeasureMask,
			// gets a plain StepCard here.
			switch (stepParameters.StepSettings.TransformId.GetValue())
			{
				case "Transform.FilterMask":
					// Special UI management for this type.
					card = new FilterMaskStepCard(this, stepParameters, stepIndex, displayName);
					break;
				default:
					card = new StepCard(this, stepParameters, stepIndex, true, displayName);
					break;
			}
			_UpdateStepCardAutoFindAvailability(card);
			// Insertion shifts later cards, so they are renumbered and their available names are
			// rebuilt right after.
			TransformStepCards.Insert(stepIndex, card);

			// ensure all steps have corrent names.
			_UpdateStepCardInfo(true);

			// set mod so step param images are available to follow-on steps.
			TransformStepCards[stepIndex].SetStepModified(true);
			TransformStepCards[stepIndex].CreateOrRefreshStepDataset(false);
			TransformStepCards[stepIndex].SetStepDefaultInputs();

			return stepIndex;
		}

		/// <summary>
		/// Card creation happens now, but selecting the new card is queued through
		/// AppContext.BeginInvoke.
		/// </summary>
		public void InsertStepCard(ITransformFunction stepFunction)
		{
			CustomTransformStep stepParameters = new CustomTransformStep(stepFunction);
			var insertIndex = _InsertStepCard(stepParameters, stepFunction.Properties.DisplayName);
			AppContext.BeginInvoke(new Action<int>(_FinishInsertStepCard), insertIndex);
		}

		/// <summary>
		/// The new card is card insertIndex + 1. If that card index is already active, assigning it
		/// again would not mark a change, so the active-card handler is called directly to select
		/// it and refresh its dataset. Otherwise, assigning Value starts the normal change
		/// handling.
		/// </summary>
		private void _FinishInsertStepCard(int insertIndex)
		{
			var newCardIdx = TransformStepIndexToStepCardIndex(insertIndex);
			if (newCardIdx == ActiveCardIndex.GetValue()) // ref 535347
			{
				_HandleActiveCardChanged(null);
			}
			else
			{
				ActiveCardIndex.Value = newCardIdx;
			}
		}

		/// <summary>
		/// A zeroed 16-bit image the size of the first source plane, or 10 by 10 when there are no
		/// sources. It is rebuilt in _CompleteInitialization.
		/// </summary>
		public Pixels EmptyPixels { get; private set; }

		public PlaneMetadata EmptyMetadata { get; private set; }

		/// <summary>
		/// Reads step.StepNumber before renumbering. Setting the active card to that number selects
		/// the card just before the removed step: removing step 2 makes card 2, which is step 1,
		/// active.
		/// </summary>
		public void RemoveStepCard(StepCard step)
		{
			_transform.Definition.RemoveStep(step.StepNumber.GetValue());
			TransformStepCards.Remove(step);
			AnalysisExperiment.RemoveStep(step.StepNumber.GetValue());

			// This will cause the UpdateExperimentDatasetMeasurementManagers
			// to be accurate via the ActiveCardIndex property change.
			ActiveCardIndex.SetValue(step.StepNumber.GetValue());
			_UpdateStepCardInfo(true);

			// Final required clean-up is done in the StepCard through message pump.
			step.Close();
		}

		public StateAccessParameter TransformEditorEnabled { get; private set; }

        /// <summary>
        /// Runs steps 0 to step and leaves the active card where it is on completion. Editing is
        /// locked until _HandleCustomTransformStepsCompleted runs.
        /// </summary>
        public void RunTransformToStep(int step)
        {
            TransformEditorEnabled.SetIsModifiable(false);
            _setActiveCardAfterRunTransform = false;
            _customTransformRunner.InteractiveRunCustomTransformStepsAsync(_transform, 0, step);
        }

        /// <summary>
        /// Runs every step and, on completion, moves the active card to the last step run.
        /// </summary>
        public void RunAllTransformSteps()
        {
            TransformEditorEnabled.SetIsModifiable(false);
            _setActiveCardAfterRunTransform = true;
            _customTransformRunner.InteractiveRunCustomTransformStepsAsync(_transform, 0, _transform.NumberOfSteps - 1);
        }

		/// <summary>
		/// e.LastStepRun is used both as a step index into TransformStepCards and, plus one, as a
		/// card index. If the active card differs from the last step run, that card is also marked
		/// modified and refreshed. Refresh visibility is then re-evaluated before listeners are
		/// told.
		/// </summary>
		private void _HandleCustomTransformStepsCompleted(object sender, RunCustomTransformEventArgs e)
		{
			TransformEditorEnabled.SetIsModifiable(true);

            // using the LastStepRun from the event args e, since the event could
            // have been raised by an external caller via UserFunctions.RunTransform
			var selectedStepCardIndex = TransformStepIndexToStepCardIndex(e.LastStepRun);
			if (ActiveCardIndex.GetValue() != selectedStepCardIndex && _setActiveCardAfterRunTransform)
				ActiveCardIndex.SetValue(selectedStepCardIndex);

			// Alert the steps that their visuals need to be updated.
			TransformStepCards[e.LastStepRun].CreateOrRefreshStepDataset(false);

			var activeCardTransformIdx = StepCardIndexToTransformStepIndex(ActiveCardIndex.GetValue());
			if (e.LastStepRun != activeCardTransformIdx && activeCardTransformIdx >= 0 && activeCardTransformIdx < TransformStepCards.Count)
			{
				TransformStepCards[activeCardTransformIdx].SetStepModified(true);
				TransformStepCards[activeCardTransformIdx].CreateOrRefreshStepDataset(false);
			}
			SetRefreshVisibility(Facets.Value);
			_RaiseRunStepsCompleted(e);
		}

		/// <summary>
		/// Saving is skipped entirely when the delegate has been set to null.
		/// </summary>
		public void SaveTransform()
		{
            if (s_saveTransformDelegate != null)
            {
                s_saveTransformDelegate(_transform,
                                        CustomModuleSettingName.GetValue());
            }
		}

        /// <summary>
        /// Shared by all instances. The default ignores the setting name and saves through
        /// ApplicationLogic.Measurement.
        /// </summary>
        private static Action<CustomTransform, string> s_saveTransformDelegate = (c, s) => ApplicationLogic.Measurement.SaveTransform(c);
        public static void SetSaveTransformDelegate(Action<CustomTransform,string> newDelegate)
        {
            s_saveTransformDelegate = newDelegate;
        }

		/// <summary>
		/// Marks every step card, but not the sources card.
		/// </summary>
		public void ForceAllStepsModified()
		{
			// ensure all steps are recreated...otherwise downstream
			// steps will complain this step doesn't exist yet!
			foreach (StepCard stepCard in TransformStepCards)
			{
				stepCard.SetStepModified(true);
			}
		}

		/// <summary>
		/// Out-of-range indices are ignored. The given step is always reset. A later step is reset
		/// only if its inputs use outputs collected from earlier reset steps, so dependencies
		/// spread through the chain: if step 1 is modified, step 2 reads step 1's output and step 3
		/// reads step 2's output, all three are reset.
		/// </summary>
		public void PropagateInputChanges(int stepModified)
        {
            if ((stepModified >= 0) && (stepModified < TransformStepCards.Count))
            {
                var modifiedImageNames = new Collection<string>();
                var modifiedImageMaskNames = new Collection<string>();

                // Propagate inputs and outputs that are modified.
                // no need to iterate over 0 to 'stepModified' steps since they are already set
                for (int idx = stepModified; idx < TransformStepCards.Count; ++idx)
                {
                    var card = TransformStepCards[idx];
                    if (idx == stepModified || card.AreInputsDependentUponOutputs(modifiedImageNames, modifiedImageMaskNames))
                    {
                        // Indicate step has been modified.
                        card.SetStepModified(false);

                        // Collect names of potential outputs that this step could generate.
                        // We collect this info even though this could be the last step reset.
                        // Next reset might depend upon this reset.
                        card.AddOutputNamesToCollection(modifiedImageNames, modifiedImageMaskNames);
                    }
                }
            }
        }

		/// <summary>
		/// Passing false refreshes the available image and mask names without renumbering. The
		/// rename methods do this because their changes do not move any step.
		/// </summary>
		private void _UpdateStepCardInfo(bool updateStepNumbers = true)
		{
			int idx;
			foreach (StepCard card in TransformStepCards)
			{
				// Provides names and descriptions of available images.
				idx = TransformStepCards.IndexOf(card);
				if (updateStepNumbers)
				{
					card.StepNumber.SetValue(idx);
				}

				card.UpdateAvailableImageNames(_transform, idx);
				card.UpdateAvailableMaskNames(_transform, idx);
			}
		}

		/// <summary>
		/// Renames in the experiment and in the definition only when both names are non-null. Card
		/// name lists are refreshed and newName is returned in every case.
		/// </summary>
		public string RenameOutputImage(string oldName, string newName)
		{
			if (oldName != null && newName != null)
			{
				AnalysisExperiment.RenameSourceName(oldName, newName);
				_transform.Definition.RenameOutputImage(oldName, newName);
			}
			_UpdateStepCardInfo(false);
			return newName;
		}

		/// <summary>
		/// Same handling as RenameOutputImage, applied to mask outputs.
		/// </summary>
		public string RenameOutputMask(string oldName, string newName)
		{
			if (oldName != null && newName != null)
			{
				AnalysisExperiment.RenameSourceName(oldName, newName);
				_transform.Definition.RenameOutputMask(oldName, newName);
			}
			_UpdateStepCardInfo(false);
			return newName;
		}

		/// <summary>
		/// Null when there is no sources card yet, or when its input parameters are not
		/// SourcesStepParameters. Every caller checks for null.
		/// </summary>
		private SourcesStepParameters _Card0Parameters
		{
			get
			{
				if (SourcesStepCard == null)
				{
					return null;
				}
				return SourcesStepCard.StepParameters.StepSettings.InputParameters as SourcesStepParameters;
			}
		}

		/// <summary>
		/// Each location parameter may be absent, so each one is checked separately.
		/// </summary>
		private void _EnableLocationModifiability(bool enabled)
		{
			if (_Card0Parameters != null)
			{
				if (_Card0Parameters.ZStep != null)
				{
					_Card0Parameters.ZStep.SetIsModifiable(enabled);
				}
				if (_Card0Parameters.StageStep != null)
				{
					_Card0Parameters.StageStep.SetIsModifiable(enabled);
				}
				if (_Card0Parameters.TimeStep != null)
				{
					_Card0Parameters.TimeStep.SetIsModifiable(enabled);
				}
			}
		}

		private void _EnableSelectImageModifiability(bool enabled)
		{
			if (_Card0Parameters != null && _Card0Parameters.SelectImageCommand != null)
			{
				_Card0Parameters.SelectImageCommand.SetIsModifiable(enabled);
			}
		}

        /// <summary>
        /// The maxima passed to the sources card are each count minus one, the highest index the
        /// dataset allows. An ArgumentException is reported as handled and stops the work, leaving
        /// any cards already added in place.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        public void InitializeCustomAnalysis(IDataset dataset, int timeStep, int stageStep, int zStep, Action initializationComplete)
        {
            // add card to represent source/input to future steps
            _initializationComplete = initializationComplete;
            _CreateSourcesStepCard(timeStep, dataset.NumberOfTimeSteps - 1,
                stageStep, dataset.NumberOfStageSteps - 1,
                zStep, dataset.NumberOfZSteps - 1);

            try
            {
                // Collect 'given' info to create each card.
                _UpdateStepCardInfo(true);

                // One card per existing step, in order. Its type depends on the step's transform
                // identifier.
                for (var idx = 0; idx < _transform.NumberOfSteps; ++idx)
                {
                    var step = _transform.GetStep(idx);
                    StepCard card;
                    switch (step.StepSettings.TransformId.GetValue())
                    {
                        case "Transform.MeasureMask":
                            // Special UI management for this type.
                            card = new MeasureMaskStepCard(this, step, idx, step.StepName);
                            break;
                        case "Transform.FilterMask":
                            // Special UI management for this type.
                            card = new FilterMaskStepCard(this, step, idx, step.StepName);
                            break;
                        default:
                            card = new StepCard(this, step, idx, true, step.StepName);
                            break;
                    }
                    _UpdateStepCardAutoFindAvailability(card);
                    TransformStepCards.Add(card);
                }

                // Loads the chosen plane of each input. When loading is done,
                // _FinalizeAllDataLoaded builds the source dataset.
                UpdateSourceImages(dataset, timeStep, stageStep, zStep);
                _EnableLocationModifiability(true);
            }
            catch (ArgumentException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Handled);
            }
        }

        /// <summary>
        /// File-based variant: the sources card is created with all maxima at 0, so only position 0
        /// is available in each dimension.
        /// </summary>
        public void InitializeCustomAnalysis(Dictionary<string, string> inputImages, int timeStep, int stageStep, int zStep, Action initializationComplete)
        {
            // add card to represent source/input to future steps
            _initializationComplete = initializationComplete;
            _CreateSourcesStepCard(timeStep, 0, stageStep, 0, zStep, 0);

            try
            {
                // Collect 'given' info to create each card.
                _UpdateStepCardInfo(true);

                for (var idx = 0; idx < _transform.NumberOfSteps; ++idx)
                {
                    var step = _transform.GetStep(idx);
                    StepCard card;
                    switch (step.StepSettings.TransformId.GetValue())
                    {
                        case "Transform.MeasureMask":
                            // Special UI management for this type.
                            card = new MeasureMaskStepCard(this, step, idx, step.StepName);
                            break;
                        case "Transform.FilterMask":
                            // Special UI management for this type.
                            card = new FilterMaskStepCard(this, step, idx, step.StepName);
                            break;
                        default:
                            card = new StepCard(this, step, idx, true, step.StepName);
                            break;
                    }
                    _UpdateStepCardAutoFindAvailability(card);
                    TransformStepCards.Add(card);
                }

                UpdateSourceImages(inputImages);
                _EnableLocationModifiability(true);
            }
            catch (ArgumentException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Handled);
            }
        }

        /// <summary>
        /// Each dictionary key becomes a channel name and each value is what the pixels and
        /// metadata are read from. Channels are numbered in enumeration order. No template dataset
        /// is kept, so location parameters stay locked.
        /// </summary>
        public void UpdateSourceImages(Dictionary<string, string> inputImages)
        {
            _disableStepParameterUpdates = true;
            _EnableLocationModifiability(false);
            _templateDataset = null;

            // update experiment templet dataset
            if (AnalysisExperiment != null)
            {
                var pixelsList = new List<Pixels>();
                var metadataList = new List<PlaneMetadata>();
                var channelList = new List<Channel>();
                int channelNumber = 0;
                foreach (var inputImage in inputImages)
                {
                    var key = inputImage.Key;
                    var value = inputImage.Value;
                    var pixels = PixelsUtilities.Factory(value, 0, 0);
                    // Held here and released in _CompleteInitialization once the source dataset
                    // has been built.
                    pixels.Hold();
                    var metadata = BelleRo.FileEngine.ImageIO.ReadPlaneMetadata(value, 0,
                                                                new PlaneTuple(), /*planeIndex*/0, 0);
                    pixelsList.Add(pixels);
                    var planeMetadata = new PlaneMetadata(metadata);
                    metadataList.Add(planeMetadata);
                    var channel = new Channel(channelNumber, key);
                    try
                    {
                        // A plane without a Wavelength entry is reported as handled, and its
                        // channel is kept without a wavelength.
                        channel.Wavelength = (double)planeMetadata.Data["Wavelength"];
                    }
                    catch (KeyNotFoundException exception)
                    {
                        ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Handled);
                    }
                    channelList.Add(channel);
                    ++channelNumber;
                }

                _CompleteInitialization(pixelsList, metadataList, channelList);
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        public void UpdateSourceImages(IDataset dataset, int timeStep, int stageStep, int zStep)
        {
            _disableStepParameterUpdates = true;
            if (dataset == null)
            {
                _EnableLocationModifiability(false);
                return;
            }
            // update references to most recently dragged dataset.
            _templateDataset = dataset;
            _customTransformRunner.UpdateTemplateDataset(_templateDataset, new PlaneLocation(zStep, timeStep, /*ignored*/-1, stageStep));

            try
            {
                _EnableLocationModifiability(true);

                // these lines update the visual parameters simulating
                // a user interactive change.
                if (_Card0Parameters != null)
                {
                    if (_Card0Parameters.ZStep != null)
                    {
                        _Card0Parameters.ZStep.SetValue(zStep);
                    }
                    if (_Card0Parameters.StageStep != null)
                    {
                        _Card0Parameters.StageStep.SetValue(stageStep);
                    }
                    if (_Card0Parameters.TimeStep != null)
                    {
                        _Card0Parameters.TimeStep.SetValue(timeStep);
                    }
                }

                // Collects one request per transform input and calls _FinalizeAllDataLoaded once
                // they are loaded.
                var requiredDataMonitor = new AsyncRequiredDataMonitor(_FinalizeAllDataLoaded);
                var numRequiredInputPlanes = _transform.Definition.TransformInputImageNames.Count;

                for (var inputPlaneIndex = 0; inputPlaneIndex < numRequiredInputPlanes; ++inputPlaneIndex)
                {
                    // Use the channel corresponding to inputPlaneIndex for required channel wavelength.
                    // If the dataset doesn't have a channel for this index, use the last channel in the dataset.
                    var requiredInputChannelIndex = Math.Min(inputPlaneIndex,
                        _templateDataset.Channels.Count - 1);

                    // Fetch channel corresponding to requiredInputChannelIndex from collection data is acquired on.
                    var acquiredChannel = _templateDataset.Channels[requiredInputChannelIndex];

                    // Construct plane matching z/t/s value to the current Sources parameters.
                    var plane = _templateDataset.GetPlaneByLocation(zStep, timeStep, 
                        /*wavelength channel index*/ requiredInputChannelIndex, stageStep);

                    // The input name is looked up by inputPlaneIndex.
                    var requiredInputImageName = _transform.Definition.TransformInputImageNames[inputPlaneIndex].GetValue();
                    // Each request is keyed by the transform's input name and carries a new
                    // channel numbered by input position, not by the dataset's own channel.
                    requiredDataMonitor.AddDataRequest(requiredInputImageName, 
                        new Channel(inputPlaneIndex, requiredInputImageName), plane);
                }

                requiredDataMonitor.LoadRequestedData();
            }
            catch (ArgumentException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Handled);
                // On failure the location parameters are locked again.
                _EnableLocationModifiability(false);
            }
        }

		/// <summary>
		/// Gathers each loaded input's pixels, metadata and channel in input order and passes them
		/// on to _CompleteInitialization.
		/// </summary>
		private void _FinalizeAllDataLoaded(AsyncRequiredDataMonitor neededImagesMonitor, bool forceDatasetReset)
		{
			AppContext.ProhibitInvokeFromThisThread();

			if (AnalysisExperiment != null)
			{
				var pixelsList = new List<Pixels>();
				var metadataList = new List<PlaneMetadata>();
				var channelList = new List<Channel>();

				for (var inputPlaneIdx = 0; inputPlaneIdx < neededImagesMonitor.NumberOfInputs; ++inputPlaneIdx)
				{
					string key;
					Channel channel;
					Pixels pixels;
					PlaneMetadata metadata;
					neededImagesMonitor.GetInputData(inputPlaneIdx, out key, out channel, out pixels, out metadata);
					try
					{
						// A missing Wavelength is reported as handled, and the input is still
						// used.
						channel.Wavelength = (double)metadata.Data["Wavelength"];
					}
					catch (KeyNotFoundException exception)
					{
						ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Handled);
					}

					pixelsList.Add(pixels);
					metadataList.Add(metadata);
					channelList.Add(channel);
				}

				_CompleteInitialization(pixelsList, metadataList, channelList);
			}
		}

		/// <summary>
		/// Order matters. The source dataset is created first, then every step is marked modified
		/// and refreshed against it, metadata is written, and the held pixels are released. Only
		/// then do the completion callback, the move to card 0 and the re-enabling of parameter
		/// updates happen.
		/// </summary>
		private void _CompleteInitialization(IList<Pixels> pixelsList, IList<PlaneMetadata> metadataList, IList<Channel> channelList)
		{
			// The dataset is named after the transform's current display name.
			var dataset = AnalysisExperiment.CreateSourceDataset(_transform.Properties.DisplayName, pixelsList, metadataList, channelList);

			EmptyPixels = pixelsList.Count > 0 ? Pixels.Factory(pixelsList[0].Width, pixelsList[0].Height, 16) : Pixels.Factory(10, 10, 16);
			PixelOperations.ZeroPixels(EmptyPixels);
			EmptyMetadata = new PlaneMetadata(new Dictionary<string, object>());

			ForceAllStepsModified();
			foreach (var stepCard in TransformStepCards)
			{
				stepCard.CreateOrRefreshStepDataset(false);
			}

			SynchronousUpdateMetadata(dataset, metadataList);

			foreach (var pixels in pixelsList)
			{
				pixels.Release();
			}

			if (_initializationComplete != null)
			{
				_initializationComplete();
			}

			// has to come after updated dataset has been sent downstream, for
			// downstream step thumbnails using rest of experiment to get first dataset.
			ActiveCardIndex.SetValue(0);

			_disableStepParameterUpdates = false;
		}

		/// <summary>
		/// Does nothing until a sources card, its parameters and a callback exist. Any absent
		/// location parameter is passed as 0.
		/// </summary>
		public void SelectNewSourceImage()
		{
			if (SourcesStepCard != null && _Card0Parameters != null && _selectNewImageCallback != null)
			{
				var zStep = 0;
				if (_Card0Parameters.ZStep != null)
				{
					zStep = _Card0Parameters.ZStep.GetValue();
				}
				var stageStep = 0;
				if (_Card0Parameters.StageStep != null)
				{
					stageStep = _Card0Parameters.StageStep.GetValue();
				}
				var timeStep = 0;
				if (_Card0Parameters.TimeStep != null)
				{
					timeStep = _Card0Parameters.TimeStep.GetValue();
				}
				_selectNewImageCallback(this, _templateDataset, timeStep, stageStep, zStep);
			}
		}

        #endregion
    }
}

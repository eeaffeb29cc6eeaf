/*
 * Represents one step of a custom analysis pipeline as a parameter suite and keeps that step's
 * dataset in the analysis experiment in line with the step's input and output names. The
 * constructor subscribes to the step's input parameters and output names, builds the name lists
 * used for selection, and creates the delete and run commands. SetStepDefaultInputs, or the first
 * CreateOrRefreshStepDataset, later subscribes to input name changes. Dataset work goes through
 * AsyncRequiredDataMonitor requests whose callback, _HandleAllDataReady, builds the channel list
 * and hands it to _SyncDataset to insert, update or reset the step dataset. The
 * _datasetHasBeenInserted flag decides which of these paths runs, and Close detaches the handlers.
 */
namespace BelleRo.NX.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using BelleRo.ExperimentManager;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Parameters.Windows;

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class StepCard : ParameterSuite
    {
        /// <summary>
        /// Starts true and is only cleared while a rename is being applied in
        /// _HandleOutputsChanged, so that change events raised during the rename are ignored.
        /// </summary>
        private bool _setValueFlag = true;
        /// <summary>
        /// Set once, in _SyncDataset, after the step dataset is first inserted. Until then, input
        /// changes are ignored and the insert path is taken rather than update or reset.
        /// </summary>
        private bool _datasetHasBeenInserted = false;
        /// <summary>
        /// Sentinel meaning no rebuild request is outstanding. It is also the lower bound the
        /// constructor uses when it checks the step number.
        /// </summary>
        private const int _NoActiveDataMonitorId = -1;
        /// <summary>
        /// Holds the RequestId of the monitor started by _RebuildStepDataset, so a second rebuild
        /// is refused until _HandleAllDataReady sees that same request finish.
        /// </summary>
        private int _dataMonitorId = _NoActiveDataMonitorId;

        public ValueParameter<int> StepNumber { get; private set; }
        public ValueParameter<string> StepTitle { get; private set; }
        public ICustomTransformStep StepParameters { get; private set; }
        public ValueParameter<bool> IsSelected { get; private set; }
        public ValueParameter<bool> StartAutoFindRegion { get; set; }

        public CommandParameter DeleteStep { get; private set; }
        public CommandParameter RunToCurrentStep { get; private set; }
        protected CustomAnalysis CustomAnalysis { get; private set; }

        public ObservableCollection<String> AvailableImageNames { get; private set; }
        public ObservableCollection<String> SetupCardImageNames { get; private set; }
        public ObservableCollection<String> AvailableMaskNames { get; private set; }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public StringParameterSuite OutputNames { get; private set; }

        public StringParameterSuite OutputMaskNames { get; private set; }

        public StepCardTab TargetTab { get; protected set; }

        public bool CanExpand { get; protected set; }
        public bool CanDelete { get; protected set; }
        
        /// <summary>
        /// The parameterless form names the suite with a fresh GUID and only marks input data as
        /// stale. It sets no step parameters, analysis or commands, so members that use them need
        /// the other constructor.
        /// </summary>
        public StepCard()
            : base(Guid.NewGuid().ToString())
        {
            IsInputImageDataStale = true;
        }

        public StepCard(CustomAnalysis customAnalysis, ICustomTransformStep stepParameters, int stepNumber, bool canDelete, string stepTitle) 
            : base(Guid.NewGuid().ToString(), "stepTitle")
        {
            // Each required argument is checked before any state is set, so a failed check leaves
            // nothing subscribed.
            if (stepParameters == null)
            {
                throw new ArgumentNullException("stepParameters");
            }

            if (customAnalysis == null)
            {
                throw new ArgumentNullException("customAnalysis");
            }

            if (string.IsNullOrEmpty(stepTitle))
            {
                throw new ArgumentNullException("stepTitle");
            }

            if (stepNumber < _NoActiveDataMonitorId)
            {
                throw new ArgumentException("step number should be greater than -1");
            }

            CanExpand = true;
            CanDelete = canDelete;
            CustomAnalysis = customAnalysis;
            TargetTab = StepCardTab.Main;

            //The control parameter should immediately start auto find if possible
            this.StartAutoFindRegion = ValueParameter<bool>.Create(this, "AutoFindRegion", String.Empty,
                BelleRo.Utilities.Transforms.UserStrings.TransformStartAutoFindControlParameterDescription, false);
            // The auto find control starts with a false value and is unavailable, read-only and
            // hidden, so it is not shown in the UI.
            this.StartAutoFindRegion.SetIsAvailable(false);
            this.StartAutoFindRegion.SetIsModifiable(false);
            this.StartAutoFindRegion.SetIsVisible(false);

            StepNumber = ValueParameter<int>.Create(this, "StepNumber", string.Empty, string.Empty, stepNumber);
            StepTitle = ValueParameter<string>.Create(this, "StepTitle", string.Empty, string.Empty, stepTitle);
            IsSelected = ValueParameter<bool>.Create(this, "IsSelected", string.Empty, string.Empty, false);

            // Marking input data as stale makes the first CreateOrRefreshStepDataset call do real
            // work even without a forced reset.
            IsInputImageDataStale = true;



            StepParameters = stepParameters;

            TransformParameters transformStepParameters = StepParameters.StepSettings;

            // Any change to an input parameter tells the analysis to propagate changes from this
            // step number onward. Close removes this subscription.
            transformStepParameters.InputParameters.ValuePropertyChanged += _HandleStepPropertyChanged;

            // Each output image and mask name gets its own handler, so a rename can be pushed to
            // the rest of the pipeline through CustomAnalysis.
            foreach (ValueParameter<string> outputName in transformStepParameters.OutputImageNames)
            {
                outputName.ValuePropertyChanged += _HandleOutputImagesChanged;
            }

            foreach (ValueParameter<string> outputMaskName in transformStepParameters.OutputMaskNames)
            {
                outputMaskName.ValuePropertyChanged += _HandleOutputMasksChanged;
            }

            OutputNames = StepParameters.StepSettings.OutputImageNames;
            OutputMaskNames = StepParameters.StepSettings.OutputMaskNames;

            // Each name list is filled from the transform's current state. The Update methods
            // below refresh them in place later, so the collection instances created here stay the
            // same for the life of the card.
            AvailableImageNames = new ObservableCollection<String>();
            foreach (string availableImage in customAnalysis.CustomTransform.GetAvailableInputImages(stepNumber))
            {
                AvailableImageNames.Add(availableImage);
            }

            SetupCardImageNames = new ObservableCollection<String>();
            foreach (string availableImage in customAnalysis.CustomTransform.TransformSourceInputImages)
            {
                SetupCardImageNames.Add(availableImage);
            }

            AvailableMaskNames = new ObservableCollection<String>();
            foreach (string availableMask in customAnalysis.CustomTransform.GetAvailableInputMasks(stepNumber))
            {
                AvailableMaskNames.Add(availableMask);
            }


            DeleteStep = CommandParameter.Create(this, "DeleteStep", string.Empty, string.Empty, _DeleteStep);
            // Whether the delete command can be used follows the step's IsDeletable flag, not the
            // canDelete argument, which only sets CanDelete.
            DeleteStep.SetIsModifiable(StepParameters.IsDeletable);

            RunToCurrentStep = CommandParameter.Create(this, "RunToCurrentStep",
                UserStrings.AnalysisStepsRunToCurrentStepDisplayName,
                UserStrings.AnalysisStepsRunToCurrentStepDescription, _RunToCurrentStep);
        }

        /// <summary>
        /// Reverses the subscriptions made by the constructor and by _SubscribeToInputImageChanged.
        /// It returns early if there are no step settings, and it checks each name collection for
        /// null before detaching from it.
        /// </summary>
        public virtual void Close()
        {
            if (StepParameters == null || StepParameters.StepSettings == null)
            {
                return;
            }

            TransformParameters transformStepParameters = StepParameters.StepSettings;
            transformStepParameters.InputParameters.ValuePropertyChanged -= _HandleStepPropertyChanged;

            if (transformStepParameters.OutputImageNames != null)
            {
                foreach (ValueParameter<string> outputName in transformStepParameters.OutputImageNames)
                {
                    outputName.ValuePropertyChanged -= _HandleOutputImagesChanged;
                }
            }

            if (transformStepParameters.OutputMaskNames != null)
            {
                foreach (ValueParameter<string> outputMaskName in transformStepParameters.OutputMaskNames)
                {
                    outputMaskName.ValuePropertyChanged -= _HandleOutputMasksChanged;
                }
            }

            if (transformStepParameters.InputImageNames != null)
            {
                transformStepParameters.InputImageNames.PropertyChanged -= _HandleStepInputPixelsChanged;
            }

            if (transformStepParameters.InputMaskNames != null)
            {
                transformStepParameters.InputMaskNames.PropertyChanged -= _HandleStepInputPixelsChanged;
            }
        }

        /// <summary>
        /// Ignores what changed and always propagates from this card's current step number.
        /// </summary>
        private void _HandleStepPropertyChanged(object sender, ValuePropertyChangedEventArgs args)
        {
            CustomAnalysis.PropagateInputChanges(StepNumber.GetValue());
        }

        /// <summary>
        /// Does nothing until the step dataset exists. If the expected channel count no longer
        /// matches the dataset, the dataset is rebuilt with a forced reset. Otherwise, only pixels
        /// are reloaded: the data is marked stale so CreateOrRefreshStepDataset does not skip its
        /// work, and the refresh runs without a forced reset.
        /// </summary>
        private void _HandleStepInputPixelsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_datasetHasBeenInserted)
            {
                if (_HasNumberOfChannelsChanged())
                {
                    _RebuildStepDataset();
                }
                else
                {
                    IsInputImageDataStale = true;    
                    CustomAnalysis.PropagateInputChanges(StepNumber.GetValue());
                    CreateOrRefreshStepDataset(false);
                    CustomAnalysis.SetRefreshVisibility(Facets.Value);        
                }
            }
        }

        private void _HandleOutputImagesChanged(object sender, ValuePropertyChangedEventArgs args)
        {
            // Image and mask renames share one handler and differ only in which CustomAnalysis
            // rename method they call.
            _HandleOutputsChanged(sender, args, (o, n) => CustomAnalysis.RenameOutputImage(o, n));
        }

        private void _HandleOutputMasksChanged(object sender, ValuePropertyChangedEventArgs args)
        {
            _HandleOutputsChanged(sender, args, (o, n) => CustomAnalysis.RenameOutputMask(o, n));
        }

        private void _HandleOutputsChanged(object sender, ValuePropertyChangedEventArgs args, Action<string,string> renameAction)
        {
            if (!_setValueFlag)
            {
                return;
            }

            // Non-string values become null here, so a null old value skips the revert below.
            string oldValue = args.OldValue as string;
            string newValue = args.NewValue as string;

            var valueParameter = sender as ValueParameter<string>;
            if (valueParameter != null)
            {
                //We don't want / don't support blank output names
                if (string.IsNullOrEmpty(newValue))
                {
                    // Example: clearing an output named "Out1" sets it back to "Out1". If that
                    // SetValue raises another change, it arrives with an empty old value and a
                    // non-empty new value, so the rename branch below is skipped.
                    if (oldValue != null)
                    {
                        valueParameter.SetValue(oldValue);
                    }
                    return;
                }

				//Changes to output names must be applied consistently to the entire pipeline
                //so that output names do not mirror input names and then be confused
                //when output of one step is used ias input to another step (All output images with same name, value for forward propagation)
                //and all copies of output image names must change together.
                if (!newValue.Equals(oldValue) && !string.IsNullOrEmpty(oldValue))
                {
                    //Because we don't process value changed events recursively 
                    //(if any the value changed event triggered during this event is ignored.)
                    //If we're putting the old value back we need to be sure to process this event.
                    //We could probably only set the outputname change flag in the two recursive cases
                    //but I chose to set the flag in both cases for safety.
                    _setValueFlag = false;
                    // The flag is restored only if renameAction returns normally. If it throws,
                    // later output name changes are ignored.
                    renameAction(oldValue, newValue);
                    _setValueFlag = true;
                }
            }
        }

        /// <summary>
        /// Runs the transform up to and including this step. A negative step number, such as the
        /// analysis input, does nothing.
        /// </summary>
        private void _RunToCurrentStep(object obj)
        {
            int runOnceToCurrStep = StepNumber.GetValue();
            if (runOnceToCurrStep >= 0)
            {
                CustomAnalysis.RunTransformToStep(runOnceToCurrStep);
            }
        }

        /// <summary>
        /// Removal, including any detaching, is left to CustomAnalysis. This method does not call
        /// Close itself.
        /// </summary>
        private void _DeleteStep(object obj)
        {
            CustomAnalysis.RemoveStepCard(this);
        }

        /// <summary>
        /// Refreshes both the per-step list of earlier outputs and the pipeline's source image
        /// list. The step number is passed in rather than read from StepNumber, so a caller can
        /// refresh for a new position.
        /// </summary>
        public void UpdateAvailableImageNames(CustomTransform customTransformParameters, int stepNumber)
        {
            Collection<string> availableNames = customTransformParameters.GetAvailableInputImages(stepNumber);
            _UpdateNamesCollection(AvailableImageNames, availableNames);

            availableNames = customTransformParameters.TransformSourceInputImages;
            _UpdateNamesCollection(SetupCardImageNames, availableNames);
        }

        public void UpdateAvailableMaskNames(CustomTransform customTransformParameters, int stepNumber)
        {
            Collection<string> availableNames = customTransformParameters.GetAvailableInputMasks(stepNumber);
            _UpdateNamesCollection(AvailableMaskNames, availableNames);
        }

        /// <summary>
        /// Updates the list in place so the same ObservableCollection raises replace, add and
        /// remove notifications rather than being swapped out. Example: current [a, b, c] and new
        /// [x, y] first becomes [x, y, c], then the trailing loop removes index 2 to give [x, y].
        /// Entries are overwritten even when they are already equal.
        /// </summary>
        private void _UpdateNamesCollection(IList<string> currentNames, IList<string> newNames)
        {
            for (int index = 0; index < newNames.Count; index++)
            {
                if (index < currentNames.Count)
                {
                    currentNames[index] = newNames[index];
                }
                else
                {
                    currentNames.Add(newNames[index]);
                }
            }

            // Removes from the end down to the new count, so the indexes still to be removed stay
            // valid.
            for (int index = currentNames.Count; index > newNames.Count; index--)
            {
                currentNames.RemoveAt(index - 1);
            }
        }

        /// <summary>
        /// Returns true as soon as any input image name appears among the given output image names,
        /// or any input mask name among the output mask names. Images are compared only with images
        /// and masks only with masks. Empty inputs give false.
        /// </summary>
        public bool AreInputsDependentUponOutputs(IEnumerable<string> outputImageNames, IEnumerable<string> outputMaskNames)
        {
            foreach (ValueParameter<string> param in StepParameters.StepSettings.InputImageNames)
            {
                if (outputImageNames.Contains(param.GetValue()))
                {
                    return true;
                }
            }
            foreach (ValueParameter<string> param in StepParameters.StepSettings.InputMaskNames)
            {
                if (outputMaskNames.Contains(param.GetValue()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Appends this step's output names to the caller's collections without clearing them
        /// first. Whether repeated names are kept depends on the collection passed in.
        /// </summary>
        public void AddOutputNamesToCollection(ICollection<string> outputImageNames, ICollection<string> outputMaskNames)
        {
            TransformParameters stepParameters = StepParameters.StepSettings;

            foreach (ValueParameter<string> param in stepParameters.OutputImageNames)
            {
                outputImageNames.Add(param.GetValue());
            }
            foreach (ValueParameter<string> param in stepParameters.OutputMaskNames)
            {
                outputMaskNames.Add(param.GetValue());
            }
        }

        /// <summary>
        /// Points every input image slot at the last image available before this step, and every
        /// mask slot at the last available mask. An empty string is used when none exist. Images
        /// are set with ForceSetValue, but masks use SetValue.
        /// </summary>
        public void SetStepDefaultInputs()
        {
            TransformParameters stepParameters = StepParameters.StepSettings;

            string availableInputImage = CustomAnalysis.CustomTransform.GetAvailableInputImages(StepNumber.GetValue()).LastOrDefault() ?? string.Empty;

            foreach (ValueParameter<string> param in stepParameters.InputImageNames)
            {
                param.ForceSetValue(availableInputImage);
            }

            string availableInputMask = CustomAnalysis.CustomTransform.GetAvailableInputMasks(StepNumber.GetValue()).LastOrDefault() ?? string.Empty;

            foreach (ValueParameter<string> param in stepParameters.InputMaskNames)
            {
                param.SetValue(availableInputMask);
            }

            //We cannot subscribe to changes in input image name until after we have properly initialized the above two values,
            //otherwise we trigger a refresh without all the actual data fully setup. The refresh is redundant and results in an exception.
            //We want a minimally invasive fix for a major stack of bugs here. A future refactoring of this code should eliminate
            //this problem at its source.
            AppContext.BeginInvokeAtLowPriority(new Action(_SubscribeToInputImageChanged));

        }

        /// <summary>
        /// Attaches the same pixels-changed handler to the input image and mask name collections.
        /// Close detaches both.
        /// </summary>
        private void _SubscribeToInputImageChanged()
        {
            TransformParameters stepParameters = StepParameters.StepSettings;
            stepParameters.InputImageNames.PropertyChanged += _HandleStepInputPixelsChanged;
            stepParameters.InputMaskNames.PropertyChanged += _HandleStepInputPixelsChanged;
        }

        /// <summary>
        /// Adds a channel with the analysis's shared empty pixels and metadata, so the dataset has
        /// a configurable channel even when there is no data.
        /// </summary>
        private void _AddPlaceHolderChannel(ICollection<Pixels> pixelList, ICollection<PlaneMetadata> metadataList, 
                                            ICollection<Channel> channelList, string name, int channelCount, bool isResult)
        {
            pixelList.Add(CustomAnalysis.EmptyPixels);
            metadataList.Add(CustomAnalysis.EmptyMetadata);
            var channel = new Channel(channelCount, name) { IsResult = isResult };
            
            channelList.Add(channel);
        }

        /// <summary>
        /// Callback for every AsyncRequiredDataMonitor created here. Inputs whose data could not be
        /// fetched are skipped, so channel indexes set when the request was made can have gaps.
        /// Each channel is renamed to its source name and flagged by which name list contains it.
        /// An output mask is marked as both mask and result, and an output image only as result.
        /// </summary>
        private void _HandleAllDataReady(AsyncRequiredDataMonitor neededDataMonitor, bool forceDatasetReset)
        {
            var datasetPixelsList = new List<Pixels>();
            var datasetMetadataList = new List<PlaneMetadata>();
            var datasetChannelsList = new List<Channel>();

            TransformParameters stepParameters = StepParameters.StepSettings;

            // These are deferred queries that read the parameter values each time Contains is
            // evaluated in the loop.
            IEnumerable<string> maskNamesList = stepParameters.InputMaskNames.OfType<ValueParameter<string>>().Select(n => n.GetValue());
            IEnumerable<string> outputMaskNames = stepParameters.OutputMaskNames.OfType<ValueParameter<string>>().Select(n => n.GetValue());
            IEnumerable<string> outputImageNames = stepParameters.OutputImageNames.OfType<ValueParameter<string>>().Select(n => n.GetValue());

            for (int index = 0; index < neededDataMonitor.NumberOfInputs; index++)
            {
                Channel channel;
                Pixels pixels;
                PlaneMetadata metadata;
                string sourceName;
                if (neededDataMonitor.GetInputData(index, out sourceName, out channel, out pixels, out metadata))
                {
                    datasetPixelsList.Add(pixels);
                    datasetMetadataList.Add(metadata);
                    channel.Name = sourceName;

                    if (maskNamesList.Contains(sourceName))
                    {
                        channel.IsMask = true;
                    }

                    if (outputMaskNames.Contains(sourceName))
                    {
                        channel.IsMask = true;
                        channel.IsResult = true;
                    }

                    if (outputImageNames.Contains(sourceName))
                    {
                        channel.IsResult = true;
                    }

                    object wavelength;
                    // Metadata without a Wavelength entry gives 0. A present value is unboxed
                    // straight to double, so it must be stored as a double.
                    channel.Wavelength = metadata.Data.TryGetValue("Wavelength", out wavelength) ? (double)wavelength : 0d;
                
                    datasetChannelsList.Add(channel);
                }
            }

            //Add a placeholder channel so that we can still allow the user to configure certain things on this channel, even though
            //it does not have any data available.
            if (neededDataMonitor.NumberOfInputs == 0 && !_datasetHasBeenInserted)
            {
                _AddPlaceHolderChannel(datasetPixelsList, datasetMetadataList, datasetChannelsList, "No Data", 0, false);
            }

            _SyncDataset(datasetPixelsList, datasetMetadataList, datasetChannelsList, forceDatasetReset);

            // The outstanding rebuild id is cleared only when this callback belongs to that
            // request, so callbacks from refresh or initial requests do not unblock a rebuild
            // early.
            if (_dataMonitorId == neededDataMonitor.RequestId)
            {
                _dataMonitorId = _NoActiveDataMonitorId;
            }
        }

        //If the forceDatasetReset flag is true we can replace or modify channel names and such.
        //Performing this action without forcing the channels could end up with channels that don't
        //show up properly (not existing in the channel list but have datasets paired to them.)
        //Currently this is a very specific pattern with very verbose calling conventions.
        private void _SyncDataset(IList<Pixels> datasetPixelsList, IList<PlaneMetadata> datasetMetadataList,
                                    IList<Channel> datasetChannelsList, bool forceDatasetReset)
        {
            // Without an active experiment nothing is stored and _datasetHasBeenInserted stays
            // false, so the next refresh tries the insert again.
            ExperimentBase experiment = CustomAnalysis.ActiveExperiment;
            if (experiment == null)
            {
                return;
            }

            // There are three outcomes: an inserted dataset with a forced reset is replaced, an
            // inserted dataset without a reset is updated, and the first call creates and inserts
            // a new dataset at this step number and then writes its metadata.
            if (_datasetHasBeenInserted)
            {
                if (forceDatasetReset)
                {
                    CustomAnalysis.AnalysisExperiment.ResetDataset(StepNumber.GetValue(), datasetPixelsList,
                                                                   datasetMetadataList, datasetChannelsList);
                    return;
                }
            }

            if (_datasetHasBeenInserted)
            {
                CustomAnalysis.AnalysisExperiment.UpdateDataset(StepNumber.GetValue(), datasetPixelsList,
                                                                 datasetMetadataList, datasetChannelsList);
            }
            else
            {
                IDataset newDataset = CustomAnalysis.AnalysisExperiment.CreateNewDataset("ResultFromRunTransform",
                    datasetPixelsList, datasetMetadataList, datasetChannelsList, false);
                CustomAnalysis.AnalysisExperiment.InsertStep(StepNumber.GetValue(), newDataset);
                // The flag is set before the metadata is written, so later data events take the
                // update or reset path even if that write throws.
                _datasetHasBeenInserted = true;
                _SynchronousUpdateMetadata(newDataset, datasetMetadataList);
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public void CreateInitialDataset(bool forceDatasetReset)
        {
            if (!_datasetHasBeenInserted)
            {
                //Even though there is no input data necessary, we need a part of the UI to hang
                //our hook so it will know that the empty dataset is ready, and the flow control will continue like normal.
                var neededDataMonitor = new AsyncRequiredDataMonitor(_HandleAllDataReady, forceDatasetReset);

                int channelCounter = 0;
                TransformParameters stepParameters = StepParameters.StepSettings;

                IEnumerable<string> availableInputImages = stepParameters.InputImageNames.OfType<ValueParameter<string>>().
                            Where(n=>n.UiIsAvailable).Select(n => n.GetValue());
                foreach (string inputName in availableInputImages)
                {
                    neededDataMonitor.AddData(inputName, new Channel(channelCounter++, inputName), CustomAnalysis.EmptyPixels, CustomAnalysis.EmptyMetadata);
                }

                IEnumerable<string> inputMaskNames =
                    stepParameters.InputMaskNames.OfType<ValueParameter<string>>().Select(n => n.GetValue());
                foreach (string inputName in inputMaskNames)
                {
                    neededDataMonitor.AddData(inputName, new Channel(channelCounter++, inputName), 
                        CustomAnalysis.EmptyPixels, CustomAnalysis.EmptyMetadata);
                }

                IEnumerable<string> outputImageNames =
                    stepParameters.OutputImageNames.OfType<ValueParameter<string>>().Select(n => n.GetValue());
                foreach (string outputName in outputImageNames)
                {
                    neededDataMonitor.AddData(outputName, new Channel(channelCounter++, outputName), 
                        CustomAnalysis.EmptyPixels, CustomAnalysis.EmptyMetadata);
                }

                IEnumerable<string> outputMaskNames =
                    stepParameters.OutputMaskNames.OfType<ValueParameter<string>>().Select(n => n.GetValue());
                foreach (string outputName in outputMaskNames)
                {
                    neededDataMonitor.AddData(outputName, new Channel(channelCounter++, outputName), 
                        CustomAnalysis.EmptyPixels, CustomAnalysis.EmptyMetadata);
                }

                // When the monitor finishes it calls _HandleAllDataReady, which goes through
                // _SyncDataset to the insert path.
                neededDataMonitor.LoadRequestedData();
            }
        }

        /// <summary>
        /// Writes each metadata entry at channel position index, with the other location parts 0,
        /// then asks the measurement manager to refresh dataset metadata. If the dataset has no
        /// measurement manager, nothing is written.
        /// </summary>
        private static void _SynchronousUpdateMetadata(IDataset dataset, IList<PlaneMetadata> metadataList)
        {
            IMeasurementManager measurementManager = dataset.MeasurementManager;
            if (measurementManager != null)
            {
                for (int index = 0; index < metadataList.Count; index++)
                {
                    var location = new PlaneLocation(0, 0, index, 0);
                    measurementManager.AddMetadataToDataTable(location, metadataList[index]);
                }

                measurementManager.UpdateDatasetMetadata();
            }
        }

        /// <summary>
        /// Looks up which dataset and channel produce the named image and requests that plane. An
        /// unknown name is queued with empty pixels instead. If the experiment is missing, or the
        /// named dataset is not found, nothing is queued for that name.
        /// </summary>
        private void _RequestPixelsAndMetadata(AsyncRequiredDataMonitor neededDataMonitor, string name, int channel)
        {
            if (CustomAnalysis.AnalysisExperiment != null)
            {
                AnalysisImageSourceInfo sourceInfo = CustomAnalysis.AnalysisExperiment.GetImageSourceInfoByName(name);
                if (sourceInfo != null)
                {
                    IDataset dataset = CustomAnalysis.AnalysisExperiment.GetDatasetByName(sourceInfo.DatasetName);
                    if (dataset != null)
                    {
                        // Clamps to the last channel. Example: a source index of 5 in a dataset
                        // with 2 channels requests channel 1.
                        int channelIndex = dataset.Channels.Count > sourceInfo.ChannelIndex ? sourceInfo.ChannelIndex : dataset.Channels.Count - 1;
                        IPlane requestedPlane = dataset.GetPlaneByLocation(0, 0, channelIndex, 0);
                        neededDataMonitor.AddDataRequest(name, new Channel(channel, name), requestedPlane);
                    }
                }
                else
                {
                    neededDataMonitor.AddData(name, new Channel(channel, name), CustomAnalysis.EmptyPixels, CustomAnalysis.EmptyMetadata);
                }
            }
        }

        /// <summary>
        /// True after construction, after input pixels change, or when SetStepModified is told the
        /// input pixels changed. CreateOrRefreshStepDataset clears it after it has issued its
        /// requests.
        /// </summary>
        public bool IsInputImageDataStale { get; private set; }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId="Dataset")]
        public void CreateOrRefreshStepDataset(bool forceDatasetReset)
        {
            if (IsInputImageDataStale || !_datasetHasBeenInserted || forceDatasetReset)
            {
                // Computed before CreateInitialDataset runs, so it reflects whether the dataset
                // existed when this call started.
                bool forceChannelReset = _datasetHasBeenInserted || forceDatasetReset;

                CreateInitialDataset(forceDatasetReset);

                var neededDataMonitor = new AsyncRequiredDataMonitor(_HandleAllDataReady, forceDatasetReset);

                int channelCounter = 0;
                foreach (ValueParameter<string> image in StepParameters.StepSettings.InputImageNames.Cast<ValueParameter<string>>().Where(image => image.UiIsAvailable))
                {
                    _RequestPixelsAndMetadata(neededDataMonitor, image.GetValue(), channelCounter++);
                }

                foreach (ValueParameter<string> image in StepParameters.StepSettings.InputMaskNames)
                {
                    _RequestPixelsAndMetadata(neededDataMonitor, image.GetValue(), channelCounter++);
                }

				//Output channels are added to the step dataset (as of Aug 2013) immediately when the step is first created. 
                //Therefore we should only request the data necessary to update existing output channels when 
                //we have created the step dataset for the first time.
                if (!forceChannelReset)
                {
                    foreach (ValueParameter<string> image in StepParameters.StepSettings.OutputImageNames)
                    {
                        _RequestPixelsAndMetadata(neededDataMonitor, image.GetValue(), channelCounter++);
                    }

                    foreach (ValueParameter<string> image in StepParameters.StepSettings.OutputMaskNames)
                    {
                        _RequestPixelsAndMetadata(neededDataMonitor, image.GetValue(), channelCounter++);
                    }
                }  
                
                neededDataMonitor.LoadRequestedData();

                if (!forceChannelReset)
                {
                    _SubscribeToInputImageChanged();
                }

                // Cleared as soon as the requests are issued, not when the asynchronous data has
                // arrived.
                IsInputImageDataStale = false;
            }
        }

        /// <summary>
        /// Compares the step dataset's channel count with the channels this step now needs.
        /// Example: 2 available input images, 1 mask, 1 output image and no output masks need 4
        /// channels, so a dataset holding 3 returns true. Steps outside the step dataset range
        /// report no change.
        /// </summary>
        private bool _HasNumberOfChannelsChanged()
        {
            int stepNumber = StepNumber.GetValue();

            //We pass negative numbers here to get Analysis input. There is no step to pull the channels from
            if (stepNumber < 0 || stepNumber >= CustomAnalysis.AnalysisExperiment.StepDatasets.Count)
            {
                return false;
            }

            //This could conceivably create some problems if we are in the middle of switching a dataset
            //because the dataset could have the right number of channels but the wrong pixels.
            int totalStepDatasetChannels = CustomAnalysis.AnalysisExperiment.StepDatasets[stepNumber].NumberOfChannelSteps;

            TransformParameters stepParameters = StepParameters.StepSettings;
            int totalStepOutputs = stepParameters.InputImageNames.OfType<ValueParameter<string>>().Where(n => n.UiIsAvailable).Count();
            totalStepOutputs += stepParameters.InputMaskNames.OfType<ValueParameter<string>>().Select(n => n).Count();
            totalStepOutputs += stepParameters.OutputImageNames.OfType<ValueParameter<string>>().Select(n => n).Count();
            totalStepOutputs += stepParameters.OutputMaskNames.OfType<ValueParameter<string>>().Select(n => n).Count();

            return totalStepDatasetChannels != totalStepOutputs;
        }

        //For now were just forcing the rebuild for step Datasets. Eventually we might want to be more selective in the cases that we choose to rebuild,
        //but only tell the analysis to rebuild if the number of inputs to analysis has changed.

        private void _RebuildStepDataset()
        {
            if (_datasetHasBeenInserted)
            {
                if (_dataMonitorId != _NoActiveDataMonitorId)
                {
                    return;
                }

                CustomAnalysis.PropagateInputChanges(StepNumber.GetValue());

                var neededDataMonitor = new AsyncRequiredDataMonitor(_HandleAllDataReady, true);
                // The id is recorded before LoadRequestedData, so if the callback runs during that
                // call, its id check still matches and clears the guard.
                _dataMonitorId = neededDataMonitor.RequestId;

                int channelCounter = 0;
                foreach (ValueParameter<string> image in StepParameters.StepSettings.InputImageNames.Cast<ValueParameter<string>>().Where(image => image.UiIsAvailable))
                {
                    _RequestPixelsAndMetadata(neededDataMonitor, image.GetValue(), channelCounter++);
                }

                foreach (ValueParameter<string> image in StepParameters.StepSettings.InputMaskNames)
                {
                    _RequestPixelsAndMetadata(neededDataMonitor, image.GetValue(), channelCounter++);
                }

                foreach (ValueParameter<string> image in StepParameters.StepSettings.OutputImageNames)
                {
                    _RequestPixelsAndMetadata(neededDataMonitor, image.GetValue(), channelCounter++);
                }

                foreach (ValueParameter<string> image in StepParameters.StepSettings.OutputMaskNames)
                {
                    _RequestPixelsAndMetadata(neededDataMonitor, image.GetValue(), channelCounter++);
                }

                neededDataMonitor.LoadRequestedData();

                CustomAnalysis.SetRefreshVisibility(Facets.Value);
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        protected void RebuildDatasetIfInserted()
        {
            if (_datasetHasBeenInserted)
            {
                CreateOrRefreshStepDataset(true);
            }
        }

        /// <summary>
        /// Flags the step as modified and removes its measurement sets. Passing false leaves the
        /// stale flag as it is rather than clearing it.
        /// </summary>
        public void SetStepModified(bool inputPixelsModified)
        {
            //Tell Core that this step has been modified
            StepParameters.HasBeenModified.SetValue(true);

            //This can turn on and off although typically only turns on.
            if (inputPixelsModified)
            {
                IsInputImageDataStale = true;    
            }
            _DeleteStepMeasurements();
        }

        /// <summary>
        /// Only acts when the step number maps to an existing step dataset whose measurement
        /// manager is a DatasetMeasurementManager.
        /// </summary>
        private void _DeleteStepMeasurements()
        {
            int step = StepNumber.GetValue();
            IList<IDataset> datasets = CustomAnalysis.AnalysisExperiment.StepDatasets;
            if (step < 0 || step >= datasets.Count)
            {
                return;
            }

            IDataset dataset = datasets[step];
            if (dataset == null)
            {
                return;
            }

            //This step should exist in some interface, because it will happen for any custom tranform step works
            var manager = dataset.MeasurementManager as BelleRo.Measurement.DatasetMeasurementManager;
            if (manager == null)
            {
                return;
            }

            //If we need to delete any analysis measurements set that exist, do so now.
            //We must do this on the main thread to allow the insertion/deletion event handlers,
            //which notify the UI of changes in the measurement sets, to function correctly.
            SelectableCollectionParameter<BelleRo.Measurement.MeasurementCatalogItem> measurementSetsDict = manager.MeasurementSetDictionary;
            // Set id 0 is kept. Each other set is deleted in a queued call on the UI context, and
            // that call checks again that the id is between 1 and the dictionary count, because
            // the dictionary can change before the call runs.
            foreach(var item in measurementSetsDict.Where(i => i.MeasurementSetId.GetValue() != 0))
            {
                AppContext.BeginInvoke((Action<BelleRo.Measurement.DatasetMeasurementManager, int>)
                    ((m, i) => { if (i >= 1 && i < m.MeasurementSetDictionary.Count) m.DeleteMeasurementSet(i); }),
                    manager, item.MeasurementSetId.GetValue());
            }
        }
    }
}

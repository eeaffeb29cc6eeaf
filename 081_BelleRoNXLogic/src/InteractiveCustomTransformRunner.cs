using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using BelleRo.Acquisition;
using BelleRo.ErrorHandling;
using BelleRo.ExperimentManager;
using BelleRo.Globals;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Measurement;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// The class that handles running the custom transform steps from the UI.
    /// </summary>
    public class InteractiveCustomTransformRunner
    {
        /// <summary>
        /// Gets the facility name to use for ResourceManager calls to retrieve the
        ///   common UserStrings.
        /// </summary>
        private const string _ResourceFacilityName = "Custom Transform Runner";

        /// <summary>
        /// The object to use for notifications.
        /// </summary>
        private static readonly NotificationHelper s_notify =
            new NotificationHelper(_ResourceFacilityName);

        /// <summary>
        /// The analysis experiment that holds the input and output images and masks.
        /// </summary>
        private readonly AnalysisExperiment _analysisExperiment;

        /// <summary>
        /// The image HINT to be used when retrieving cache information. Used so
        ///  that we can use the cache manager to re-read images and still get a
        ///  faster, cached image when re-requesting the same image.
        /// </summary>
        private readonly ApplicationHint _imageHint;

        /// <summary>
        /// A job runner for running the transform steps in the background.
        /// </summary>
        private BackgroundJobRunner _runTransformStepsJob;

        /// <summary>
        /// Index of the last transform step that was run.
        /// </summary>
        private int _lastStepRun;

        /// <summary>
        /// The template dataset from which source data is computed.
        /// </summary>
        private IDataset _templateDataset;

        /// <summary>
        /// The location to retrieve from the template dataset.
        /// </summary>
        private PlaneLocation _templateLocation;

        /// <summary>
        /// Initializes a new instance of the <see cref="InteractiveCustomTransformRunner"/> class.
        /// </summary>
        /// <param name="analysisExperiment">The analysis experiment to use when running transforms.</param>
        public InteractiveCustomTransformRunner(AnalysisExperiment analysisExperiment)
        {
            _analysisExperiment = analysisExperiment;
            _imageHint = ApplicationLogic.ResponsivenessLogic.GetNewHint(CacheRequestType.DisplayedMeasurement, true);
        }

        /// <summary>
        /// Handles running processing tasks for an interactive transform step.
        /// </summary>
        /// <param name="transformStep">transform step.</param>
        /// <param name="stepParameters"> The step parameters.</param>
        private void _RunCustomTransformStep(int transformStep, CustomTransformStep stepParameters)
        {
            // We cannot use the CustomTransform object because it does not retain its inputs
            // and outputs between runs (sources cannot be set), nor its step location.
            string matchingId = stepParameters.UniqueTransformId;
            // The transform is looked up afresh from the catalog by unique id for every run.
            var transform = TransformCatalog.Catalog.GetTransformByUniqueId(matchingId);

            // Create a name-to-index map.
            var imageNamesMap = new Dictionary<string, int>();
            // Later channels with the same name overwrite earlier ones, so each name maps to the
            // last channel index that carries it.
            foreach (var channel in _analysisExperiment.SourceDataset.Channels)
            {
                imageNamesMap[channel.Value.Name] = channel.Key;
            }

            var planeMeasurementData = new PlaneMeasurementData(
                                        imageNamesMap,
                                        transform.Properties,
                                        stepParameters.StepSettings,
                                        _GetSourcePixelsData);

            // Create a list to return the DatasetMetadata for each
            //  result image replaced of inserted dataset.
            var datasetMetadataList = new List<PlaneMetadata>();

            // The new dataset will have thepixels/metadata in the following order -
            //  - source images (including masks) - SINGLE CHANNEL!
            //  - result images (including masks)
            //  If we have masks in the selected source image channels, collect and use them first (if silent modules used in the transform)
            // Create a new dataset with the source images and masks
            var dataset = _CreateDatasetForStep(stepParameters, transform, datasetMetadataList, planeMeasurementData);

            // Place or update the step dataset.
            if (transformStep >= _analysisExperiment.StepDatasets.Count)
            {
                _analysisExperiment.InsertStep(transformStep, dataset);
            }
            else
            {
                _analysisExperiment.ReplaceStep(transformStep, dataset);
            }

            // Update its metadata.
            CustomAnalysis.SynchronousUpdateMetadata(dataset, datasetMetadataList);

            // If there are statistics, we need to create the measurement set.
            if (planeMeasurementData.ObjectMeasurementLabels.Count > 0)
            {
                var transformProperties = transform.Properties;
                _CreateMeasurementSet(planeMeasurementData, dataset, transformProperties, transform.UniqueId);
            }

            // Runs only when nothing above threw; an exception skips this cleanup.
            planeMeasurementData.CleanUp();
        }

        /// <summary>
        /// Creates the dataset for step.
        /// </summary>
        /// <param name="stepParameters">The step parameters.</param>
        /// <param name="stepFunction">The step function.</param>
        /// <param name="datasetMetadataList">The dataset metadata list.</param>
        /// <param name="planeMeasurementData">The plane measurement data.</param>
        /// <returns>The new dataset for the step.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset", Justification = "Reviewed. Suppression is OK here.")]
        private IDataset _CreateDatasetForStep(ICustomTransformStep stepParameters, ITransformFunction stepFunction, IList<PlaneMetadata> datasetMetadataList, PlaneMeasurementData planeMeasurementData)
        {
            var stepPixels = new List<Pixels>();
            var allPixels = new List<Pixels>();
            var allMetadata = new List<PlaneMetadata>();
            var allLocations = new List<SinglePlaneLocation>();
            var allChannels = new List<Channel>();
            var stepTransform = stepParameters.StepSettings;
            var uiInputImageNames = stepTransform.InputImageNames;
            var uiOutputImageNames = stepTransform.OutputImageNames;
            var uiInputMaskNames = stepTransform.InputMaskNames;
            var uiOutputMaskNames = stepTransform.OutputMaskNames;

            // Channels are numbered in one sequence across all four groups: input images, input
            // masks, result images, result masks. allPixels, datasetMetadataList and allChannels
            // are filled in that same order and must stay aligned index by index.
            int currentChannelIndex = 0;
            // Input images hidden in the UI are skipped, and their names are left out of
            // SetSourcePlanes below as well, so the name list matches the pixel list.
            foreach (var image in uiInputImageNames
                .Cast<ValueParameter<string>>()
                .Where(image => image.UiIsAvailable))
            {
                var sourceData = _GetSourceData(image);
                // Only input images go into stepPixels; input masks are added to allPixels but not
                // to the source planes.
                stepPixels.Add(sourceData.Pixels);
                allPixels.Add(sourceData.Pixels);
                allLocations.Add(sourceData.Location);
                allMetadata.Add(sourceData.Metadata);
                datasetMetadataList.Add(sourceData.Metadata);
                var wavelength = 0.0;
                try
                {
                    // A missing wavelength key is reported but does not stop the run; the channel
                    // then keeps a wavelength of 0.
                    wavelength = (double)sourceData.Metadata.Data["Wavelength"];
                }
                catch (KeyNotFoundException ex)
                {
                    ExceptionReporter.Reporter.HandleException(ex);
                }

                allChannels.Add(new Channel(currentChannelIndex, image.GetValue(), wavelength));
                ++currentChannelIndex;
            }

            // Set the source planes information for this new measurement (content of UI controls).
            if (uiInputImageNames.Count > 0)
            {
                var imageNames = uiInputImageNames.OfType<ValueParameter<string>>().Where(x => x.UiIsAvailable).Select(x => x.GetValue()).ToList();
                planeMeasurementData.SetSourcePlanes(imageNames, stepPixels, allMetadata, allLocations);
            }

            foreach (var processingMask in uiInputMaskNames)
            {
                var sourceData = _GetSourceData(processingMask);
                allPixels.Add(sourceData.Pixels);
                datasetMetadataList.Add(sourceData.Metadata);
                var currentChannel = new Channel(currentChannelIndex, processingMask.GetValue()) {IsMask = true};
                allChannels.Add(currentChannel);
                ++currentChannelIndex;

                // Each input mask is turned into a segmentation of the same size as its pixels and
                // handed to the transform as source segmentation data.
                var sourceMask = PlaneSegmentation.Create(sourceData.Pixels.Width, sourceData.Pixels.Height);
                sourceMask.AddBinaryCellMask(sourceData.Pixels);

                planeMeasurementData.AddSourceSegmentationData(processingMask.GetValue(), sourceMask, sourceData.Metadata);
            }

            // Run the transform using our data set.
            stepFunction.Run(stepParameters.StepSettings, planeMeasurementData, planeMeasurementData);

            // Mark the transform's new parameter values retrieved and used.
            stepParameters.HasBeenModified.SetValue(false);

            // Get the results.
            if (uiOutputImageNames.Count != planeMeasurementData.ResultPixelsCount)
            {
                throw new LogicFailureException("Number of result pixels from transform is not as expected");
            }

            // Each element is cast to ValueParameter<string> by the foreach; a null element passes
            // the cast and is rejected here.
            foreach (ValueParameter<string> result in uiOutputImageNames)
            {
                if (result == null)
                {
                    throw new LogicFailureException("Invalid transform output name");
                }

                Pixels resultPixels;
                PlaneMetadata itemMetadata;
                planeMeasurementData.GetResultPixelsData(result.GetValue(), out resultPixels, out itemMetadata);
                allPixels.Add(resultPixels);
                var wavelength = 0.0;
                {
                    object sourceWavelength;
                    // Result metadata may lack a wavelength; then 0 is used without reporting,
                    // unlike the input images above.
                    if (itemMetadata.Data.TryGetValue("Wavelength", out sourceWavelength))
                    {
                        wavelength = (double)sourceWavelength;
                    }
                }

                var currentChannel = new Channel(currentChannelIndex, result.GetValue(), wavelength) { IsResult = true };
                allChannels.Add(currentChannel);
                ++currentChannelIndex;
                datasetMetadataList.Add(itemMetadata);
            }

            foreach (var processingMask in uiOutputMaskNames)
            {
                PlaneSegmentation processingMaskSegmentation;
                PlaneMetadata itemMetadata;
                planeMeasurementData.GetResultSegmentationData(processingMask.GetValue(), out processingMaskSegmentation, out itemMetadata);
                // Result masks are stored in the dataset as the cell map pixels of their
                // segmentation.
                var processingMaskPixels = processingMaskSegmentation.GetCellMap();
                allPixels.Add(processingMaskPixels);
                var currentChannel = new Channel(currentChannelIndex, processingMask.GetValue()) { IsResult = true, IsMask = true };
                allChannels.Add(currentChannel);
                ++currentChannelIndex;
                datasetMetadataList.Add(itemMetadata);
            }

            // Create a new dataset with the result images
            return _analysisExperiment.CreateNewDataset("ResultFromRunTransform", allPixels, datasetMetadataList, allChannels, false);
        }

        /// <summary>
        /// Retrieves the source data.
        /// </summary>
        /// <param name="name">The name of the parameter holding the source id.</param>
        /// <returns>The source data.</returns>
        private SourceData _GetSourceData(ValueParameter<string> name)
        {
            // Both missing pixels and missing metadata are turned into LogicFailureException,
            // which the step loop catches per step.
            SourceData input = _RetrieveSourceDataFromExperiment(name);

            if (input == null || input.Pixels == null)
            {
                throw new LogicFailureException("Unable to get source image data for running custom measurement");
            }

            if (input.Metadata == null)
            {
                throw new LogicFailureException("Unable to get source metadata for running custom measurement");
            }

            return input;
        }

        /// <summary>
        /// Creates the measurement set.
        /// </summary>
        /// <param name="planeMeasurementData"> The plane measurement data.</param>
        /// <param name="dataset">The dataset.</param>
        /// <param name="transformProperties">The transform properties.</param>
        /// <param name="uniqueTransformId">The unique transform id.</param>
        private void _CreateMeasurementSet(
            PlaneMeasurementData planeMeasurementData,
            IDataset dataset,
            TransformBaseProperties transformProperties,
            string uniqueTransformId)
        {
            // make sure this datasest has a datasetMeasurementManager
            var datasetMeasurementManager = dataset.MeasurementManager as DatasetMeasurementManager;
            // Datasets without a DatasetMeasurementManager get no measurement set, and the step
            // still counts as run.
            if (datasetMeasurementManager == null)
            {
                // A non-measurments dataset.
                return;
            }

            var dataInserter = datasetMeasurementManager.GetDataInserter();

            // Set before StartMeasurementSet so the renumbering option is in place before any data
            // is inserted.
            dataInserter.RenumberObjectIdPerPlane = transformProperties.RenumberObjectIDPerPlane.GetValue();
            dataInserter.StartMeasurementSet(uniqueTransformId, transformProperties.DisplayName);
            // All measurements are written as one plane at location 0, 0, 0, 0.
            dataInserter.StartPlane(0, 0, 0, 0);

            dataInserter.AddInputParameters(planeMeasurementData.InputParameters.InputParameters);
            dataInserter.AddObjectMeasurements(planeMeasurementData.ObjectMeasurementLabels, planeMeasurementData.ObjectMeasurementResults);
            // Null entries in the result segmentations are skipped.
            foreach (var segmentation in planeMeasurementData.ResultSegmentations.Where(r => r != null))
            {
                dataInserter.AddSegmentation(segmentation);
            }

            dataInserter.EndPlane();
            dataInserter.EndMeasurementSet();

            // Not reached if an insert call throws.
            dataInserter.Dispose();
        }

        # region Run Transform Steps

        /// <summary>
        /// Runs the transform steps
        /// </summary>
        /// <param name="sender"> The sender of the event.</param>
        /// <param name="e">Information about the event.</param>
        private void _RunTransformStepsWork(object sender, DoWorkEventArgs e)
        {
            // Any argument that is not this private arguments type makes the work a no-op.
            var args = e.Argument as InteractiveRunCustomTransformStepsArguments;

            if (args != null)
            {
                _InteractiveRunCustomTransformSteps(args);
            }
        }

        /// <summary>
        /// Starts updating the interactive source images.
        /// </summary>
        /// <param name="transform">The custom transform to run.</param>
        /// <param name="startStep">Thestep to start at.</param>
        /// <param name="endStep">The last step to run.</param>
        public void InteractiveRunCustomTransformStepsAsync(CustomTransform transform, int startStep, int endStep)
        {
            // A new job runner is created on every call and the field is overwritten, so only the
            // most recent job is referenced here.
            _runTransformStepsJob = ThreadManager.CreateJobRunner("RunStepTransform");
            var arguments = new InteractiveRunCustomTransformStepsArguments
                                  {
                                      Transform = transform,
                                      StartStep = startStep,
                                      EndStep = endStep
                                  };
            _runTransformStepsJob.BeginJob(_RunTransformStepsWork, _HandleRunTransformStepsJobCompleted, arguments);
        }

        /// <summary>
        /// Handles the job completion.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Information about the event.</param>
        private void _HandleRunTransformStepsJobCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Error is set only by exceptions that escaped the step loop; per-step logic
            // failures were already posted as warnings and do not make isError true.
            if (e.Error != null)
            {
                s_notify.Error(id: 10000, fields: e.Error.Message);
            }

            _RaiseRunningCustomTransformStepsCompletedEvent(e.Error != null);
        }

        /// <summary>
        /// Occurs when running the custom transform is completed.
        /// </summary>
        public event EventHandler<RunCustomTransformEventArgs> RunningCustomTransformStepsCompleted;

        /// <summary>
        /// Raises the <see cref="RunningCustomTransformStepsCompleted" /> event.
        /// </summary>
        /// <param name="isError">if set to <c>true</c> [is error].</param>
        private void _RaiseRunningCustomTransformStepsCompletedEvent(bool isError)
        {
            // Copy to a temporary variable to be thread-safe.
            var handler = RunningCustomTransformStepsCompleted;

            if (handler != null)
            {
                handler(this, new RunCustomTransformEventArgs(isError, _lastStepRun));
            }
        }

        private void _InteractiveRunCustomTransformSteps(InteractiveRunCustomTransformStepsArguments args)
        {
            if (args.Transform == null)
            {
                return;
            }
            // Progress runs from 0 to EndStep - StartStep + 2, one unit more than the steps in the
            // range. For steps 2 to 4, totalSteps is 4 while the loop reports at most 3, so the
            // bar closes through ProgressComplete rather than by reaching the total.
            int totalSteps = args.EndStep - args.StartStep + 2;
            var progress = ProgressStatusService.ProgressBegin(
                                            s_notify.FacilityId,
                                            2101, // Run custom transform
                                            ProgressStatusOptions.Percentage,
                                            0,
                                            totalSteps);
            try
            {
                int stepCounter = 0;
                // The loop also stops at NumberOfSteps, so an EndStep beyond the transform's last
                // step is clamped instead of reaching GetStep with an index past the end. A
                // StartStep greater than EndStep runs no step at all.
                for (int step = args.StartStep; step <= args.EndStep && step < args.Transform.NumberOfSteps; step++)
                {
                    ProgressStatusService.ProgressContinue(progress, ++stepCounter, totalSteps);

                    var stepParameters = args.Transform.GetStep(step);
                    // Only steps whose parameters changed since their last run are recomputed; the
                    // others keep the dataset they already hold in the experiment. Running a step
                    // clears this flag, so a second run over the same range does no work until a
                    // setting changes.
                    if (stepParameters.HasBeenModified.GetValue())
                    {
                        try
                        {
                            _RunCustomTransformStep(step, stepParameters);
                        }
                        catch (LogicFailureException ex)
                        {
                            ExceptionReporter.Reporter.HandleException(ex);

                            // Step indices are zero-based and the step card index is converted and
                            // shifted by one so the warning names the card the user sees.
                            int stepCard = CustomAnalysis.TransformStepIndexToStepCardIndex(step) + 1;
                            s_notify.Post(
                                    2100, // RunningCustomMeasurementError.
                                    NotificationSeverity.Warning,
                                    stepParameters.StepName,
                                    stepCard.ToString(CultureInfo.CurrentCulture),
                                    ex.Message);
                        }
                    }

                    // Set for every step visited, run or skipped, so the completion event carries
                    // the last index the loop reached, not the last one that succeeded.
                    _lastStepRun = step;
                }
            }
            finally
            {
                ProgressStatusService.ProgressComplete(progress);
            }
        }
        #endregion

        /// <summary>
        /// the delegate to handle retrieving source image and metadata.
        /// </summary>
        /// <param name="location">the location.</param>
        /// <param name="pixels">the pixels.</param>
        /// <param name="metadata">the metadata.</param>
        private void _GetSourcePixelsData(SinglePlaneLocation location, out Pixels pixels, out PlaneMetadata metadata)
        {
            // Without a template dataset both outputs are null, which _GetSourceData then rejects.
            if (_analysisExperiment != null && _templateDataset != null)
            {
                // We're getting pixels and metadata from the source dataset. The z,time and stage steps stay the same,
                //  the channel step will be updated in the case of dataset channels.
                // But first, make sure the new channel step is in range of the source dataset.
                location.ChannelStep = Math.Min(_templateDataset.NumberOfChannelSteps - 1, location.ChannelStep);
                location.ZStep = Math.Min(_templateDataset.NumberOfZSteps - 1, location.ZStep);
                location.TimeStep = Math.Min(_templateDataset.NumberOfTimeSteps - 1, location.TimeStep);
                location.StageStep = Math.Min(_templateDataset.NumberOfStageSteps - 1, location.StageStep);

                pixels = SynchronousPlaneDataAccess.GetPixelsFromDataset(_templateDataset, location, _imageHint);
                metadata = SynchronousPlaneDataAccess.GetMetadataFromDataset(_templateDataset, location, _imageHint);
                return;
            }

            pixels = null;
            metadata = null;
        }

        /// <summary>
        /// Retrieves the necessary information from the experiment manager.
        /// </summary>
        /// <param name="imageParameter">The name of the parameter holding the source id.</param>
        /// <returns> The source data.</returns>
        private SourceData _RetrieveSourceDataFromExperiment(ValueParameter<string> imageParameter)
        {
            if (_analysisExperiment != null)
            {
                // Parameters with this extended data read from the template at the template
                // location, picking the first source channel whose name matches; other parameters
                // are looked up by name across the experiment's datasets at plane 0, 0, channel,
                // 0.
                if (imageParameter.GetExtendedData("RestrictToModuleInputs") != null)
                {
                    foreach (var location in _analysisExperiment.SourceDataset.Channels
                        .Where(channel => channel.Value.Name == imageParameter.GetValue())
                        .Select(channel => new SinglePlaneLocation(_templateLocation.ZStep, _templateLocation.TimeStep, channel.Key, _templateLocation.StageStep)))
                    {
                        // Retrieve the Pixels and Metadata object, the pixels are hearth of this operation
                        Pixels pixels;
                        PlaneMetadata planeMetadata;
                        _GetSourcePixelsData(location, out pixels, out planeMetadata);
                        return new SourceData(pixels, planeMetadata, location);
                    }
                }
                else
                {
                    var info = _analysisExperiment.GetImageSourceInfoByName(imageParameter.GetValue());

                    if (info != null)
                    {
                        var datasetName = info.DatasetName;
                        var channel = info.ChannelIndex;

                        var sourceDataset = _analysisExperiment.GetDatasetByName(datasetName);

                        if (sourceDataset != null)
                        {
                            var location = new SinglePlaneLocation(0, 0, channel, 0);

                            var pixels = SynchronousPlaneDataAccess.GetPixelsFromDataset(sourceDataset, location, _imageHint);
                            // Only pixels read through this path are held.
                            pixels.Hold();
                            var planeMetadata = SynchronousPlaneDataAccess.GetMetadataFromDataset(sourceDataset, location, _imageHint);

                            return new SourceData(pixels, planeMetadata, location);
                        }
                    }
                }
            }

            // Null when there is no experiment, no matching channel, no source info or no dataset
            // by that name.
            return null;
        }

        /// <summary>
        /// Updates the template dataset from which to compute a source dataset.
        /// </summary>
        /// <param name="dataset">The source dataset.</param>
        /// <param name="location">The location to retrieve from the dataset.</param>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset", Justification = "Reviewed. Suppression is OK here.")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset", Justification = "Reviewed. Suppression is OK here.")]
        public void UpdateTemplateDataset(IDataset dataset, PlaneLocation location)
        {
            // Must be called before steps using template sources are run; otherwise
            // _templateLocation is null and those sources cannot be read.
            _templateDataset = dataset;
            _templateLocation = location;
        }

        /// <summary>
        /// The internal class to retain source data parameters.
        /// </summary>
        private class SourceData
        {
            /// <summary>
            /// Gets the pixels.
            /// </summary>
            public Pixels Pixels { get; private set; }

            /// <summary>
            /// Gets the metadata.
            /// </summary>
            public PlaneMetadata Metadata { get; private set; }

            /// <summary>
            /// Gets the location of this source data.
            /// </summary>
            public SinglePlaneLocation Location { get; private set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="SourceData"/> class.
            /// </summary>
            /// <param name="pixels">The pixels.</param>
            /// <param name="metadata">The metadata.</param>
            /// <param name="location">The location.</param>
            public SourceData(Pixels pixels, PlaneMetadata metadata, SinglePlaneLocation location)
            {
                Pixels = pixels;
                Metadata = metadata;
                Location = location;
            }
        }

        /// <summary>
        /// A class to passed to the background job for executing a portion
        /// of the custom transform interactively.
        /// </summary>
        private class InteractiveRunCustomTransformStepsArguments
        {
            /// <summary>
            /// Gets or sets the transform object to run.
            /// </summary>
            /// <value>A <see cref="CustomTransform"/> object.</value>
            public CustomTransform Transform { get; set; }

            /// <summary>
            /// Gets or sets the first step to run.
            /// </summary>
            /// <value>An <see cref="int"/> representing the index of the first step to run.</value>
            public int StartStep { get; set; }

            /// <summary>
            /// Gets or sets the last step to run.
            /// </summary>
            /// <value>An <see cref="int"/> representing the index of the last step to run.</value>
            public int EndStep { get; set; }
        }
    }

    /// <summary>
    /// This class contains the event arguments to be supplied to the
    /// <see cref="InteractiveCustomTransformRunner.RunningCustomTransformStepsCompleted"/> event.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class RunCustomTransformEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RunCustomTransformEventArgs"/> class.
        /// </summary>
        /// <param name="isError">
        /// Whether the transform steps were run with or without error.</param>
        /// <param name="lastStepRun">
        /// What the last step ran was, NOT necessarily the last step that
        /// will have an error.</param>
        public RunCustomTransformEventArgs(bool isError, int lastStepRun)
        {
            IsError = isError;
            LastStepRun = lastStepRun;
        }

        /// <summary>
        /// Gets the value indicating whether the transform steps were run with or without error.
        /// </summary>
        public bool IsError { get; private set; }

        /// <summary>
        /// Gets the last step the transform ran NOT necessarily the last step
        /// that will have an error.
        /// </summary>
        public int LastStepRun { get; private set; }
    }
}

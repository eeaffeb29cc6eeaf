using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Measurement;
using BelleRo.Primitives.MachineLearning;
using Pellalin.Transforms;
using BelleRo.Utilities.Parameters;
using System.Diagnostics.CodeAnalysis;

namespace Pellalin.Analysis.Logic
{
    internal class LocalSegmentationTrainer : ISegmentationTrainer
    {
        private const string _TrainingSegmentationId = "TrainingSegmentationData";
        private const string _TrainingSegmentationDisplayName = "Training Segmentation Data";
        private const double _DefaultPixelAreaCalibration = 1.0;
        private const int _DefaultTotalPixelCount = 0;

        private int _segmentationChannelIndex;
        private double _trainingChannelWavelength;
        
        private void _SetImageFeatureHandle(IMachineLearningTransform transform, IList<SegmentationTrainingInputData> trainingInputs)
        {
            if (transform == null)
            {
                throw new ArgumentNullException("transform");
            }
            if (trainingInputs == null)
            {
                throw new ArgumentNullException("trainingInputs");
            }

            // Features are computed only from the segmentation channel of each input, and the
            // result list must line up one to one with the inputs because handles are assigned by
            // position.
            var calculatedImageFeatures = transform.CalculateImageFeatures(trainingInputs.Select(i => i.SourcePixels[_segmentationChannelIndex]).ToList(), _trainingChannelWavelength);
            // A short list or any null handle aborts the whole batch before any handle is stored
            // on an input.
            if (calculatedImageFeatures.Count != trainingInputs.Count || calculatedImageFeatures.Any(i => i == null))
            {
                throw new PellalinAnalysisAppLogicFailureException("Calculate image feature failed");
            }

            int index = 0;
            foreach (var curImageFeature in calculatedImageFeatures)
            {
                trainingInputs[index].ImageFeaturesHandle = curImageFeature;
                index++;
            }
        }
        
        /// <summary>
        /// Runs the segmentation.
        /// </summary>
        /// <param name="datasets">The datasets.</param>
        /// <param name="segmentationWavelength">The segmentation wavelength.</param>
        /// <param name="transformId">The transform id.</param>
        /// <param name="preparedConfiguration">The prepared configuration.</param>
        /// <returns></returns>
        public SegmentationTrainingResultInfo RunSegmentation(IEnumerable<IDataset> datasets, double segmentationWavelength, string transformId, SegmentationConfigurationBase preparedConfiguration)
        {
            if (datasets == null)
            {
                throw new ArgumentNullException("datasets");
            }
            if (string.IsNullOrEmpty(transformId))
            {
                throw new ArgumentNullException("transformId");
            }
            if (preparedConfiguration == null)
            {
                throw new ArgumentNullException("preparedConfiguration");
            }
            var preparedParameters = preparedConfiguration as SegmentationTrainingParameters;
            // Only a SegmentationTrainingParameters configuration is checked for a model; other
            // configuration types pass through unchecked.
            if (preparedParameters != null && string.IsNullOrEmpty(preparedParameters.SegmentationModel))
            {
                throw new PellalinAnalysisAppLogicFailureException("Trained segmentation model should not be empty or null");
            }
            if (!datasets.Any())
            {
                throw new PellalinAnalysisAppLogicFailureException("Invalid datasets");
            }

            //Note: Obtain the machine learning transform
            IMachineLearningTransform transform = _GetTransform(transformId);
            if (transform == null)
            {
                throw new ArgumentException("Invalid transform ID", "transformId");
            }

            List<SegmentationTrainingInputData> trainingInput;
            double pixelAreaCalibration;
            int totalPixelCount;
            //Note: Get the input data first
            _ObtainTrainingInputData(datasets, segmentationWavelength, null, out trainingInput, out pixelAreaCalibration, out totalPixelCount);

            //Note: Create segmentation
            _CreateSegmentation(transform, preparedConfiguration, trainingInput);

            // RunSegmentation never computes feature handles, so RunWithFeatures receives a null
            // handle for every input.
            return new SegmentationTrainingResultInfo(pixelAreaCalibration, totalPixelCount, null);
        }

        /// <summary>
        /// Train segmentation by CellXpress
        /// 
        /// The SegmentationModel and AnnotationModel will be stored in the  "DrawingMask" os SegmentationTrainingData file by CellXpress
        /// The items in the datasets and drawingMask should always have the following correspondency
        /// ---------------------------------
        /// Datasets       --    DrawingMasks 
        /// ---------------------------------
        /// Channel 0(Hoechst)  --  Channel 0
        /// Channel 1(FITC)     --  Channel 1
        /// Channel 7(CY5)      --  Channel 7
        /// ---------------------------------
        /// </summary>
        /// <param name="datasets">The datasets.</param>
        /// <param name="cellGrowDistance">The cell grow distance.</param>
        /// <param name="segmentationWavelength">The segmentation wavelength.</param>
        /// <param name="drawingMasks">The mask list corresponding to the datasets .</param>
        /// <param name="transformId">Unique ID of a transform.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        public SegmentationTrainingResultInfo Train(IEnumerable<IDataset> datasets, int cellGrowDistance, double segmentationWavelength, IEnumerable<Pixels> drawingMasks, string transformId)
        {
            if (datasets == null)
            {
                throw new ArgumentNullException("datasets");
            }
            if (drawingMasks == null)
            {
                throw new ArgumentNullException("drawingMasks");
            }
            if (string.IsNullOrEmpty(transformId))
            {
                throw new ArgumentNullException("transformId");
            }

            // Count is enumerated separately on both sequences, so lazy sequences are evaluated
            // more than once.
            if (!datasets.Any() || datasets.Count() != drawingMasks.Count())
            {
                throw new PellalinAnalysisAppLogicFailureException("Invalid datasets");
            }
            if (datasets.Any(i => i == null) || drawingMasks.Any(i => i == null))
            {
                throw new PellalinAnalysisAppLogicFailureException("Should not contain null element in the datasets and drawingMask");
            }
            
            // Train checks the transform for null here, as RunSegmentation does, before any
            // input data is collected.
            var transform = _GetTransform(transformId);
            if (transform == null)
            {
                throw new ArgumentException("Invalid transform ID", "transformId");
            }

            List<SegmentationTrainingInputData> trainingInput;
            double pixelAreaCalibration;
            int totalPixelCount;
            //Note: Get the input data first
            _ObtainTrainingInputData(datasets, segmentationWavelength, drawingMasks, out trainingInput, out pixelAreaCalibration, out totalPixelCount);

            //Note: Check whether there is at least one position for training, otherwise we will not do the training
            //This is necessary since it is possible that the user cancelled the training so there is no any information collected in the trainingData
            bool isPositionsForTrainingNotEmpty = trainingInput.Any(i => i.IsUsedForTraining);
            // When no mask has content, nothing is trained or segmented and default calibration
            // and count are returned, although measurements were already cleared during input
            // collection.
            if(!isPositionsForTrainingNotEmpty)
            {
                return new SegmentationTrainingResultInfo(1.0, 0, null);
            }

            //Get the calculated feature images
            _SetImageFeatureHandle(transform, trainingInput);

            //Note: Perform training
            var segmentationParameters = _PerformTraining(transform, trainingInput, cellGrowDistance, segmentationWavelength);
            //Note: Create segmentation
            _CreateSegmentation(transform, segmentationParameters, trainingInput);

            return new SegmentationTrainingResultInfo(pixelAreaCalibration, totalPixelCount, segmentationParameters);
        }

        private IMachineLearningTransform _GetTransform(string transformId)
        {
            ITransformFunction function = TransformCatalog.Catalog.GetTransformByUniqueId(transformId);
            return function as IMachineLearningTransform;
        }

        //Note: This function is responsible for creating segmentation ONLY. It is called by Train and RunSegmentation
        //This function will call transform.RunWithFeatures once for each training input
        private void _CreateSegmentation(IMachineLearningTransform transform, SegmentationConfigurationBase trainingParameters, IEnumerable<SegmentationTrainingInputData> trainingInputs)
        {
            var transformParameters = transform.CreateMachineLearningParameterList();
            var pellalinInputImageNames = transformParameters.PellalinInputImageNames;
            int inputAdditionalIndex = 0;

            // Input image names are configured once from the first input and reused for all
            // inputs, so every input must have the same channel count and naming as the first.
            var firstInput = trainingInputs.First();
            pellalinInputImageNames.SegmentationImage.SetValue(firstInput.SourceChannelNames[_segmentationChannelIndex]);
            for (int index = 0; index < firstInput.SourcePixels.Count; index++)
            {
                //Note: If the input channel is the same as the segmentation channel, 
                //      we do not use it as additional input since it will cause error 
                //      So we need to skip this channel when additional inputs are assigned
                if (index != _segmentationChannelIndex)
                {
                    // Slots are created on demand when the parameter list has fewer additional
                    // inputs than needed.
                    if (inputAdditionalIndex >= pellalinInputImageNames.AdditionalInputs.Count)
                    {
                        pellalinInputImageNames.AddAdditionalInput();
                    }
                    pellalinInputImageNames.AdditionalInputs[inputAdditionalIndex++].SetValue(firstInput.SourceChannelNames[index]);
                }
            }

            foreach (SegmentationTrainingInputData curInput in trainingInputs)
            {
                //Create data source/sink
                var curPlaneMeasurementData = _CreateDataSourceSink(transform, transformParameters, curInput.SourceChannelNames, curInput.SourcePixels, curInput.PlaneMetadata, curInput.PlaneLocations);
                // Parameters are set again for each input inside the try, so a failure for one
                // input surfaces as an app logic failure and stops the remaining inputs.
                try
                {                    
                    //Note: Set segmentation parameters here
                    transformParameters.MachineLearningTransformInputParameters.SetSegmentationParameters(trainingParameters);

                    //Note: The power of feature image exists here, we pass it so that it won't be calculated again
                    transform.RunWithFeatures(transformParameters, curPlaneMeasurementData, curPlaneMeasurementData, curInput.ImageFeaturesHandle);                
                    //Note: Store the results in the database
                    _StoreResultsInDatabase(curInput.TrainingDataset, curPlaneMeasurementData);
                }
                catch (TransformFunctionException)
                {
                    // Only TransformFunctionException is wrapped; other exceptions propagate
                    // unchanged, and the feature handle is still disposed in the finally block.
                    throw new PellalinAnalysisAppLogicFailureException("Machine learning analysis failed, maybe due to incompatible setting or insufficient memory");
                }
                finally
                {
                    //Release the image feature
                    if (curInput.ImageFeaturesHandle != null)
                    {
                        // The handle is disposed after each input's run, so it cannot be reused
                        // once _CreateSegmentation has processed that input.
                        curInput.ImageFeaturesHandle.Dispose();
                    }
                }
            }
        }

        #region Train the segmentation

        //Internal data type for storing segmentation training data
        private class SegmentationTrainingInputData
        {
            internal IDataset TrainingDataset;
            internal IList<string> SourceChannelNames;
            internal IList<Pixels> SourcePixels;
            internal IList<PlaneMetadata> PlaneMetadata;
            internal IList<SinglePlaneLocation> PlaneLocations;
            internal Pixels DrawingMask;
            internal ImageFeaturesHandle ImageFeaturesHandle;
            internal bool IsUsedForTraining;
        };

        //
        // This function collects and combines the information of planes
        //
        private void _ObtainTrainingInputData(IEnumerable<IDataset> datasets, double segmentationWavelength, IEnumerable<Pixels> drawingMasks, out List<SegmentationTrainingInputData> trainingInput, out double pixelAreaCalibration, out int totalPixelCount)
        {
            if (datasets == null)
            {
                throw new ArgumentNullException("datasets");
            }
            if (!datasets.Any())
            {
                throw new ArgumentException("Should contain at least one dataset");
            }
            if (datasets.Any(i => i == null))
            {
                throw new ArgumentException("Should not contain null element in the datasets");
            }
            if (drawingMasks != null)
            {
                if (datasets.Count() != drawingMasks.Count())
                {
                    throw new ArgumentException(" mask should have the same count as dataset");
                }
                if (drawingMasks.Any(i => i == null))
                {
                    throw new ArgumentException(" mask should not contain null item");
                }
            }
            
            trainingInput = new List<SegmentationTrainingInputData>();

            //Note: Initialize these values
            pixelAreaCalibration = _DefaultPixelAreaCalibration;
            totalPixelCount = _DefaultTotalPixelCount;

            int datasetIndex = 0;
            foreach (var curDataset in datasets)
            {
                // Existing measurements are deleted, except plane info, before any pixels are
                // read, so a later failure leaves the earlier datasets already cleared.
                _ClearExistingMeasurements(curDataset);

                var sourcePixels = new List<Pixels>();
                var planeMetadata = new List<PlaneMetadata>();
                var planeLocations = new List<SinglePlaneLocation>();

                var channels = curDataset.Channels;
                // The segmentation channel index is reset per dataset and ends as the last channel
                // whose wavelength matches, or 0 when none matches; later code reads it as shared
                // by all inputs, so every dataset is expected to have the same channel order.
                _segmentationChannelIndex = 0;
                for (int curChannelIndex = 0; curChannelIndex < channels.Count; curChannelIndex++)
                {
                    // Only plane 0 of each channel is read; the other coordinates are fixed at 0.
                    var planeLocation = new SinglePlaneLocation(0, 0, curChannelIndex, 0);

                    Pixels pixels = SynchronousPlaneDataAccess.GetPixelsFromDataset(curDataset, planeLocation);
                    PlaneMetadata metadata = SynchronousPlaneDataAccess.GetMetadataFromDataset(curDataset, planeLocation);
                    if (pixels == null || metadata == null)
                    {
                        throw new PellalinAnalysisAppLogicFailureException("Pixel data and metadata in the dataset should not be null");
                    }

                    sourcePixels.Add(pixels);
                    planeMetadata.Add(metadata);
                    planeLocations.Add(planeLocation);

                    //Note: Add the wavelength in the Metadata which is missing
                    double thisWavelength = channels[curChannelIndex].Wavelength;
                    metadata.Data["Wavelength"] = thisWavelength;
                    if (WavelengthUtilities.DoesWavelengthMatch(segmentationWavelength, thisWavelength))
                    {
                        _segmentationChannelIndex = curChannelIndex;
                    }

                    //Note: Only consider pixel area of the first dataset
                    if (datasetIndex == 0)
                    {
                        // This runs for every channel of the first dataset, so the reported
                        // calibration and pixel count come from its last channel, not from the
                        // segmentation channel.
                        _GetPixelsArea(metadata, pixels, out pixelAreaCalibration, out totalPixelCount);
                    }
                }

                if (datasetIndex == 0)
                {
                    // Only the first dataset sets the wavelength passed to CalculateImageFeatures,
                    // so a different channel layout in later datasets is not reflected here.
                    _trainingChannelWavelength = channels[_segmentationChannelIndex].Wavelength;
                }

                //Note: We use the Math.floor(wavelength) as the channelName here. The channelName doesn't contain .1 or .2, this is the requirements of ML transform
                //The channels are ordered so we can directly match the wavelength here in selectChannels
                var trainingData = new SegmentationTrainingInputData
                {
                    TrainingDataset = curDataset,
                    SourceChannelNames = channels.Select(c => Math.Floor(c.Value.Wavelength).ToString(CultureInfo.InvariantCulture)).ToList(),
                    SourcePixels = sourcePixels,
                    PlaneMetadata = planeMetadata,
                    PlaneLocations = planeLocations
                };

                if (drawingMasks != null)
                {
                    trainingData.DrawingMask = drawingMasks.ElementAt(datasetIndex);
                    // A dataset joins training only when its mask has a positive mean, meaning at
                    // least one nonzero pixel; an all-zero mask still gets features and
                    // segmentation but adds no training sample.
                    trainingData.IsUsedForTraining = PixelOperations.CalculateMean(drawingMasks.ElementAt(datasetIndex)) > double.Epsilon;
                }

                trainingInput.Add(trainingData);
                datasetIndex++;
            }
        }

        /// <summary>
        /// Gets the pixel area. Helper function for _ObtainTrainingInputData
        /// "Pixel" area = "XPixelSize" * "YPixelSize" * TotalPixelCount, refer to definition in "Create_Dataset_Data_Object"
        /// </summary>
        /// <param name="sourceMetadata">The source metadata.</param>
        /// <param name="sourcePixels">The source pixels.</param>
        /// <param name="pixelAreaCalibration">The pixel area (output).</param>
        /// <param name="totalPixelCount">The total pixel count (output).</param>
        private static void _GetPixelsArea(PlaneMetadata sourceMetadata, IPixels sourcePixels, out double pixelAreaCalibration, out int totalPixelCount)
        {
            //The basic assumption that the LocalSegmenter is only responsible for generating segmentation results, and no analysis results
            if (sourceMetadata == null)
            {
                throw new ArgumentNullException("sourceMetadata");
            }
            if (sourcePixels == null)
            {
                throw new ArgumentNullException("sourcePixels");
            }
            
            if (sourceMetadata.Data.ContainsKey("SpatialCalibrationX"))
            {
                // Area per pixel is X times Y calibration, e.g. 0.5 by 0.5 gives 0.25; the Y key
                // is read without a presence check and both values are cast to double.
                pixelAreaCalibration = (double)sourceMetadata.Data["SpatialCalibrationX"] * (double)sourceMetadata.Data["SpatialCalibrationY"];
            }
            else
            {
                //Set a default if there is not spatial calibration
                pixelAreaCalibration = _DefaultPixelAreaCalibration;
            }
            // For a 1024 by 1024 plane the count is 1048576; the product is computed in int.
            totalPixelCount = sourcePixels.Width * sourcePixels.Height;
        }

        private PlaneMeasurementData _CreateDataSourceSink(ITransformFunction transform, TransformParameters transformParameters, IList<string> inputNames, IList<Pixels> inputPixels, IList<PlaneMetadata> inputMetadata, IList<SinglePlaneLocation> planeLocations)
        {
            var channelNameIndex = new Dictionary<string, int>();
            for (int index = 0; index < inputPixels.Count; index++)
            {
                // Assignment rather than Add, so duplicate channel names overwrite instead of
                // throwing; the last index for a name is kept.
                channelNameIndex[inputNames[index]] = index;
            }

            var dataSourceSink = new PlaneMeasurementData(channelNameIndex, transform.Properties, transformParameters, null);
            
            dataSourceSink.SetSourcePlanes(inputNames, inputPixels, inputMetadata, planeLocations);
            return dataSourceSink;
        }

        //Note: This function only calls TrainSegmentation and returns the trained parameters, which can be used in transform.RunWithFeatures 
        private SegmentationTrainingParameters _PerformTraining(IMachineLearningTransform transform, IEnumerable<SegmentationTrainingInputData> trainingInputs, int cellGrowDistance, double segmentationWavelength)
        {
            var trainingInput = new SegmentationTrainingInputs();
            //Select the input that should be used for training
            foreach (var input in trainingInputs.Where(input => input.IsUsedForTraining))
            {
                // Each training sample uses the segmentation channel's pixels, the user's mask and
                // the feature handle computed earlier.
                trainingInput.AddInputs(input.SourcePixels[_segmentationChannelIndex], input.DrawingMask, input.ImageFeaturesHandle, cellGrowDistance, segmentationWavelength);
            }
            return transform.TrainSegmentation(trainingInput);
        }
        #endregion //Train segmentation

        #region Helpers

        private void _ClearExistingMeasurements(IDataset dataset)
        {
            var measurement = dataset.MeasurementManager as DatasetMeasurementManager;
            if (measurement == null)
            {
                throw new PellalinAnalysisAppLogicFailureException("Unable to retrieve measurement manager");
            }
            measurement.DeleteAllMeasurementSetsExceptPlaneInfo();
        }

        void _StoreResultsInDatabase(IDataset dataset, PlaneMeasurementData planeMeasurementData)
        {
            var dataMeasurement = dataset.MeasurementManager as DatasetMeasurementManager;
            if (dataMeasurement == null)
            {
                throw new PellalinAnalysisAppLogicFailureException("Unable to retrieve measurement manager");
            }

            // Each dataset's results go into one measurement set under a fixed id, stored at the
            // default plane location.
            using (var dataInserter = new ThreadSafeDataInserter(dataMeasurement))
            {
                dataInserter.StartMeasurementSet(_TrainingSegmentationId, _TrainingSegmentationDisplayName, _TrainingSegmentationDisplayName, _TrainingSegmentationDisplayName);
                dataInserter.AddPlaneMeasurements(SinglePlaneLocation.Default, planeMeasurementData.InputParameters.InputParameters, planeMeasurementData.ObjectMeasurementLabels, planeMeasurementData.ObjectMeasurementResults, planeMeasurementData.ResultSegmentations);
                dataInserter.EndMeasurementSet();
            }
        }
        #endregion //Helpers

    }
}

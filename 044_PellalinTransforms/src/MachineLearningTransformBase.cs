/*
 * Supplies the shared machinery for machine-learning transforms: running on an optional
 * region-of-interest crop, building per-object measurement tables across a segmentation channel
 * and extra fluorescence channels, classifying objects, and training segmentation through a native
 * library. Run crops the source when the segmentation metadata yields a non-empty ROI, calls
 * RunWithFeatures, then copies the results back into the full-size sink.
 * CreateMultiChannelResultData builds one row per object: segmentation-channel columns first, then
 * one block per additional channel, then one-hot classification columns. That layout has to stay
 * in step with GetOrderedMeasurementColumnNames and _CalculateTotalMeasurementCount. Subclasses
 * supply the extra channel columns, the image feature settings and the training result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Media;
using BelleRo.ImageAnalysis.Core;
using BelleRo.ImageAnalysis.Transforms;
using BelleRo.Primitives.MachineLearning;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace Pellalin.Transforms
{
    internal abstract class MachineLearningTransformBase : TransformBase, IMachineLearningTransform
    {
        #region Fields

        /// <summary>
        /// Header suffixes for each additional fluorescence channel;
        /// GetOrderedMeasurementColumnNames prefixes each one with the channel wavelength, giving
        /// one header block per channel.
        /// </summary>
        protected abstract IEnumerable<string> AdditionalFlColumnNames { get; }
        /// <summary>
        /// Positions in a morphometry result row that are copied into each additional channel's
        /// block. The data width per channel comes from this count while the header count comes
        /// from AdditionalFlColumnNames, so headers and values line up only when both lists have
        /// the same length.
        /// </summary>
        protected abstract IList<int> AdditionalFLColumnIndexes { get; }

        private static readonly String[] s_tlColumnNames = { "ObjectID", "Area", "Roundness" };
        /// <summary>
        /// Positions in a morphometry result row for the columns named in s_tlColumnNames, paired
        /// by position: ObjectID is taken from 0, Area from 3 and Roundness from 18.
        /// </summary>
        private static readonly int[] s_tlColumnIndexes = { 0, 3, 18 };
        /// <summary>
        /// Fluorescence segmentation columns extend the transmitted-light set with two intensity
        /// columns; the first three entries reuse the TL names so both layouts start with ObjectID,
        /// Area, Roundness.
        /// </summary>
        private static readonly String[] s_flSegmentationColumnNames = { s_tlColumnNames[0], s_tlColumnNames[1],
            s_tlColumnNames[2], "Average Intensity", "Intensity"
        };

        /// <summary>
        /// Paired position by position with s_flSegmentationColumnNames, so "Average Intensity" is
        /// read from morphometry column 13 and "Intensity" from column 12.
        /// </summary>
        private static readonly int[] s_flSegmentationColumnIndexes = { s_tlColumnIndexes[0], s_tlColumnIndexes[1],
            s_tlColumnIndexes[2], 13, 12,
        };

        /// <summary>
        /// Pixel value marking objects in the masks; it is used as the feature-map key, the
        /// arithmetic assign value and the intensity level handed to the morphometry calculations,
        /// so all of these must agree.
        /// </summary>
        private const int _InnerSegmentationIntensityLevel = 1;

        #endregion Fields       

        #region Ctors
        protected MachineLearningTransformBase(string id, int version)
            : base(id, version)
        {
        }
        #endregion

        #region Base Class Overrides

        /// <summary>
        /// Default implementation ignores the feature handle and runs the plain TransformBase
        /// pipeline; Run always passes null here, and subclasses override this to do the real work
        /// on the (possibly cropped) source and sink.
        /// </summary>
        public virtual void RunWithFeatures(MachineLearningTransformParameters parameters, IDataSource sourceData, IDataSink resultData, ImageFeaturesHandle imageFeaturesHandle)
        {
            base.Run(parameters, sourceData, resultData);
        }

        public virtual MachineLearningTransformParameters CreateMachineLearningParameterList()
        {
            // The "as" cast yields null when the default parameter list is not a
            // MachineLearningTransformParameters, rather than throwing.
            return (CreateDefaultParameterList() as MachineLearningTransformParameters);
        }

        public override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            base.Run(parameters, sourceData, resultData);

            // Requires the machine-learning parameter type, the Pellalin image names and non-null
            // input parameters before any pixels are read; each mismatch throws.
            MachineLearningTransformParameters machineLearningTransformParameters = parameters as MachineLearningTransformParameters;
            if (machineLearningTransformParameters == null)
                throw new ArgumentNullException("parameters");

            var inputNames = parameters.InputImageNames as PellalinInputImageNames;
            if (inputNames == null)
                throw new ArgumentException(UserStrings.Error_TransformParametersMismatch);

            MachineLearningTransformInputParameters inputParameters = machineLearningTransformParameters.MachineLearningTransformInputParameters;
            if (inputParameters == null)
                throw new ArgumentException("Invalid input parameters");

            Pixels segmentationPixels;
            PlaneMetadata segmentationMetadata;
            // The full, uncropped segmentation image is read first: its metadata supplies the ROI
            // and its width and height are needed later to copy cropped results back.
            sourceData.GetSourcePixelsData(inputNames.SegmentationImage.GetValue(), out segmentationPixels,
                out segmentationMetadata);

            SiteRoi roi = inputParameters.GetRoiFromMetadata(segmentationMetadata);

            IDataSource cropDataSource = sourceData;
            IDataSink cropDataSink = resultData;
            // A null or empty ROI means the transform runs directly on the original source and
            // sink.
            bool cropped = roi != null && !roi.IsEmpty;
            if (cropped)
            {
                // Create cropping data source and sink, and run with cropped data...
                cropDataSource = sourceData.CreateCroppedDataSource(roi.OriginX.GetValue(), roi.OriginY.GetValue(), roi.Width.GetValue(), roi.Height.GetValue());
                // Results go into a temporary sink sized to the crop; they only reach resultData
                // through CopyToUncroppedSink below.
                cropDataSink = new CroppedDataSink();
            }

            RunWithFeatures(machineLearningTransformParameters, cropDataSource, cropDataSink, null);

            if (cropped)
            {
                var cropSink = cropDataSink as CroppedDataSink;
                // Places the cropped results into the full-size sink at the ROI origin, using the
                // segmentation image's dimensions as the full frame size.
                cropSink.CopyToUncroppedSink(resultData, segmentationPixels.Width, segmentationPixels.Height, roi.OriginX.GetValue(), roi.OriginY.GetValue());
            }
        }

        // This method gets results for the transform, but it is not able to take into account
        // results for the inputparameters from the model transform (resultId), because this
        // class does not have access to that resultId.
        protected override IEnumerable<string> GetOrderedClassificationColumnNames(TransformParameters parameters)
        {
            // Returns null when classification is switched off, otherwise the label names in their
            // stored order, which matches the order of the one-hot columns written by
            // _AddClassificationData.
            if (parameters == null)
                throw new ArgumentNullException("parameters");

            var inputParameters = parameters.InputParameters as MachineLearningTransformInputParameters;
            if (inputParameters == null)
                throw new ArgumentException("Invalid input parameters");

            if (!inputParameters.UseClassification.GetValue())
                return null;

            return inputParameters.ClassificationLabelNames;
        }

        protected override IEnumerable<string> GetOrderedMeasurementColumnNames(TransformParameters parameters, IDataSource dataSource)
        {
            // Derives the column headers from the segmentation wavelength plus the wavelengths of
            // every additional source found by GetAdditionalSources.
            var segmentationWavelength = GetSegmentationWavelength(parameters, dataSource);
            var additionalSources = GetAdditionalSources(parameters, dataSource, segmentationWavelength);
            var allWavelengths = additionalSources.Keys;
            return GetOrderedMeasurementColumnNames(segmentationWavelength, allWavelengths);
        }
        #endregion

        #region IMachineLearningTransform Methods
        /// <summary>
        /// Example: segmentation at 488.7 with one extra channel at 561 and AdditionalFlColumnNames
        /// {"Area"} gives "ObjectID", "488 Area", "488 Roundness", "488 Average Intensity", "488
        /// Intensity", "561 Area". A TL segmentation gives just the three TL names, with no
        /// wavelength prefix.
        /// </summary>
        public IEnumerable<string> GetOrderedMeasurementColumnNames(double segmentationWavelength, IEnumerable<double> allWavelengths)
        {
            var orderedColumnNames = new List<string>();
            if (WavelengthUtilities.IsTLWavelength(segmentationWavelength))
                orderedColumnNames.AddRange(s_tlColumnNames.ToList());
            else
            {
                foreach (var fl in s_flSegmentationColumnNames)
                {
                    // ObjectID is kept unprefixed; every other segmentation column is prefixed
                    // with the floored segmentation wavelength.
                    if (fl == "ObjectID")
                        orderedColumnNames.Add(fl);
                    else
                    {
                        var columnName = _FormatColumnName(Math.Floor(segmentationWavelength), fl);
                        orderedColumnNames.Add(columnName);
                    }
                }
            }
            // Transmitted-light wavelengths and any wavelength matching the segmentation channel
            // are skipped, so each remaining wavelength contributes exactly one header block.
            foreach (var wavelength in allWavelengths.Where(w => !WavelengthUtilities.IsTLWavelength(w))
                                                     .Where(w => !WavelengthUtilities.DoesWavelengthMatch(w, segmentationWavelength)))
            {
                orderedColumnNames.AddRange(AdditionalFlColumnNames.Select(n => _FormatColumnName(wavelength, n)));
            }

            return orderedColumnNames;
        }

        /// <summary>
        /// Reads the "Wavelength" entry of the segmentation image's metadata; when it is absent the
        /// method returns 0.
        /// </summary>
        protected static double GetSegmentationWavelength(TransformParameters parameters, IDataSource dataSource)
        {
            PellalinInputImageNames inputNames = parameters.InputImageNames as PellalinInputImageNames;
            if (inputNames == null)
            {
                throw new ArgumentException("Machine learning transform requires transform that contain PellalinInputInputImageNames");
            }

            var segmentationImageName = inputNames.SegmentationImage.GetValue();

            Pixels segmentationPixels;
            PlaneMetadata segmentationMetadata;
            dataSource.GetSourcePixelsData(segmentationImageName, out segmentationPixels, out segmentationMetadata);
            object wavelength;
            segmentationMetadata.Data.TryGetValue("Wavelength", out wavelength);

            if (wavelength == null)
            {
                return 0;
            }
            // Invariant culture keeps string-valued wavelengths such as "488.5" parsing the same
            // regardless of the machine's locale.
            return Convert.ToDouble(wavelength, CultureInfo.InvariantCulture);
        }

        private static string _FormatColumnName(object wavelength, string baseColumnName)
        {
            // The boxed value is unboxed as double, so callers must pass a double; invariant
            // formatting keeps the decimal separator stable in column names.
            string formattedName = String.Format(CultureInfo.InvariantCulture, "{0} {1}", (double)wavelength, baseColumnName);
            return formattedName;
        }

        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "0#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        protected abstract void GetImageFeatureInformation(out ImageFeatureType[] featureInfoTypes, out double[][] featureInfoScales, double wavelength);
        
        /// <summary>
        /// Builds the segmentation result and one measurement row per object. When a grow mask is
        /// given it becomes the object outline and the inner mask is shown as a feature map;
        /// without one, the inner mask serves as both.
        /// </summary>
        protected void CreateMultiChannelResultData(MachineLearningTransformInputParameters inputParameters, PlaneMetadata sourceMetadata,
            Pixels16 transmittedLightPixels, Dictionary<double, Pixels16> additionalPixels, Pixels16 innerFeatureMask,
            Pixels16 growMask, IDataSink resultData, string resultMaskId, double segmentationWavelength)
        {
            if (transmittedLightPixels == null)
            {
                throw new ArgumentNullException("transmittedLightPixels");
            }

            if (innerFeatureMask == null)
            {
                throw new ArgumentNullException("innerFeatureMask");
            }

            // With no additional channels, the inner mask is replaced by the outline mask, so
            // segmentation measurements are taken on the same objects that are drawn.
            Pixels16 shardedMask = innerFeatureMask;
            bool addInnerFeatureMask = false;
            if (growMask != null)
            {
                shardedMask = growMask;
                addInnerFeatureMask = true;
            }

            if (additionalPixels.Count == 0)
                innerFeatureMask = shardedMask;

            _ValidateMultiChannelMeasurementInputParameters(inputParameters, sourceMetadata, transmittedLightPixels,
                additionalPixels, innerFeatureMask, resultData, resultMaskId);

            PlaneSegmentation resultSegmentation = PlaneSegmentation.Create(
                transmittedLightPixels.Width, transmittedLightPixels.Height);
            // The segmentation is held while it is filled and measured, and released only after it
            // has been handed to resultData.
            resultSegmentation.Hold();
            resultSegmentation.AddBinaryCellMask(shardedMask, false, false, false, true);
            if (addInnerFeatureMask)
            {
                var innerFeatureColorDict = new Dictionary<int, Color>
                {
                    { _InnerSegmentationIntensityLevel, Colors.Purple },
                };

                resultSegmentation.SetFeatureMap(innerFeatureMask, innerFeatureColorDict);
            }

            double calibrationX, calibrationY;
            Calibration.GetCalibration(sourceMetadata, out calibrationX, out calibrationY);

            var memoryMeasurementSink = new MemoryDataSink();

            // The dictionary is turned into a list once so that channel order stays the same for
            // the total column count and the measurement loop.
            var additionalPixelsDictionary              = additionalPixels.ToList();
            var morphometryCalculations                 = new TransformMorphometryCalculations();
            _MeasureSegmentationChannel(transmittedLightPixels, innerFeatureMask, resultSegmentation,
                morphometryCalculations, memoryMeasurementSink, calibrationX, calibrationY);

            var morphometryMeasurements = memoryMeasurementSink.ObjectMeasurementResults;

            // Example: FL segmentation (5 columns), 2 additional channels with 2 indexes each and
            // 3 labels gives 5 + 4 + 3 = 12 columns per row.
            var totalMeasurementCount   = _CalculateTotalMeasurementCount(inputParameters, segmentationWavelength, additionalPixelsDictionary.Count);

            var multiChannelMeasurements = _CreateSegmentationChannelMeasurementData(totalMeasurementCount, morphometryMeasurements, segmentationWavelength);
            // Run additional FL measurements...
            _MeasureAdditionalFLChannels(segmentationWavelength, additionalPixelsDictionary, morphometryCalculations, resultSegmentation, calibrationX, calibrationY, multiChannelMeasurements);

            // Classification has to run after all measurement columns are filled, because it reads
            // every column between ObjectID and the label columns.
            _RunClassification(inputParameters, multiChannelMeasurements, totalMeasurementCount, resultSegmentation);

            resultData.AddResultSegmentationData(resultMaskId, resultSegmentation, sourceMetadata);
            resultSegmentation.Release();

            // Add measurements to resultData...
            foreach (var measurementData in multiChannelMeasurements)
            {
                // Pass dummy indicator values...
                var indicators = new SinglePlaneLocation(0, 0, 0, 0);
                // Column 0 holds the object ID, so each row is stored under its own object.
                resultData.AddResultMeasurements(indicators, (int)measurementData[0], measurementData);
            }
        }

        private static void _MeasureSegmentationChannel(Pixels transmittedLightPixels, Pixels innerFeatureMask, PlaneSegmentation resultSegmentation,
            TransformMorphometryCalculations morphometryCalculations, IDataSink memoryMeasurementSink,
            double calibrationX, double calibrationY)
        {
            // A separate segmentation built only from the inner mask is measured here, so the
            // segmentation-channel morphometry reflects that mask, not the outline objects held in
            // resultSegmentation.
            PlaneSegmentation segmentationForMeasurement = PlaneSegmentation.Create(transmittedLightPixels.Width, transmittedLightPixels.Height);

            // Rasterises the outline objects of resultSegmentation into a cell map, which is then
            // combined with the inner mask using the inner intensity level.
            var outerFeaturePixels = SegmentationDataUtilities.CellMapFromObjectSegmentations(transmittedLightPixels.Width, transmittedLightPixels.Height, resultSegmentation.GetSegmentationObjects());

            // Mask the outerFeaturePixels with the innerFeatureMask big objects, to prepare for calculating exterior morphometry features...
            PixelOperations.PerformArithmeticOperation(outerFeaturePixels, innerFeatureMask, _InnerSegmentationIntensityLevel, 
                innerFeatureMask, ImageArithmeticOperationType.ConditionalAssign, false);

            segmentationForMeasurement.AddCellMap(innerFeatureMask);

            // Measures on the transmitted-light or segmentation-channel pixels and writes one row
            // per object into the memory sink.
            morphometryCalculations.CalculateMorphometryMeasurements(memoryMeasurementSink, segmentationForMeasurement, transmittedLightPixels,
                null, _InnerSegmentationIntensityLevel, calibrationX, calibrationY, false);
        }

        private void _RunClassification(MachineLearningTransformInputParameters inputParameters, IList<double[]> multiChannelMeasurementResults, int totalMeasurementColumnCount, PlaneSegmentation segmentationResult)
        {
            // Does nothing when classification is disabled; the label columns then stay absent
            // because _CalculateTotalMeasurementCount did not reserve them.
            if (inputParameters.UseClassification.GetValue())
            {
                // Classification...
                var classificationKeys = _AddClassificationData(inputParameters.ClassificationLabelNames, inputParameters.ClassificationKeys,
                    multiChannelMeasurementResults, inputParameters.CompressedClassificationModel.GetValue(), totalMeasurementColumnCount);

                // Object IDs are collected in row order so that they pair by index with the class
                // keys returned by _AddClassificationData.
                var objectIDs = new int[multiChannelMeasurementResults.Count];
                int index = 0;
                foreach (var measurement in multiChannelMeasurementResults)
                {
                    objectIDs[index] = (int)measurement[0];
                    index++;
                }
                segmentationResult.SetObjectsClassification(objectIDs, classificationKeys, inputParameters.CreateClassificationColorDictionary(), inputParameters.CreateClassificationTypeDictionary());
            }
        }

        /// <summary>
        /// Each additional channel is measured over the same result segmentation; the running index
        /// places that channel's values in its own column block.
        /// </summary>
        private void _MeasureAdditionalFLChannels(double segmentationWavelength, IEnumerable<KeyValuePair<double, Pixels16>> additionalPixelsDictionary, TransformMorphometryCalculations morphometryCalculations, PlaneSegmentation segmentationResult, double calibrationX, double calibrationY, IList<double[]> multiChannelMeasurementResults)
        {
            int flChannelIndex = 0;
            foreach (var additionalPixel in additionalPixelsDictionary)
            {
                MemoryDataSink memoryMeasurementSink = new MemoryDataSink();
                morphometryCalculations.CalculateMorphometryMeasurements(memoryMeasurementSink, segmentationResult, additionalPixel.Value, null, _InnerSegmentationIntensityLevel, calibrationX, calibrationY, false);
                var morphometryMeasurements = memoryMeasurementSink.ObjectMeasurementResults;
                _AddOneAdditionalMeasurementData(flChannelIndex++, segmentationWavelength, morphometryMeasurements, multiChannelMeasurementResults);
            }
        }

        /// <summary>
        /// Example: TL segmentation (3 columns) and AdditionalFLColumnIndexes of count 2 means
        /// channel 0 fills columns 3–4 and channel 1 fills columns 5–6 of each row.
        /// </summary>
        private void _AddOneAdditionalMeasurementData(int flChannelIndex, double segmentationWavelength, ICollection<double[]> morphometryMeasurements, IList<double[]> multiChannelMeasurementResults)
        {
            // Each channel must produce one row per object; otherwise rows could not be matched
            // and the method throws.
            if (multiChannelMeasurementResults.Count != morphometryMeasurements.Count)
                throw new TransformFunctionException("Invalid measurement results");

            int segmentationColumnCount = _GetSegmentationChannelMeasurementColumnNames(segmentationWavelength).Count();

            foreach (var measurement in morphometryMeasurements)
            {
                // Object IDs are treated as 1-based and contiguous: object N is written into row
                // N-1.
                int index = (int)measurement[0]; // Go through all object in morphometryMeasurements, 
                                                 // each object corresponds to a row in multiChannelMeasurementResults...
                var measurementResult = multiChannelMeasurementResults[index - 1];

                int i = segmentationColumnCount + flChannelIndex * AdditionalFLColumnIndexes.Count;
                foreach (int flChannelMeasurementIndex in AdditionalFLColumnIndexes)
                    measurementResult[i++] = measurement[flChannelMeasurementIndex];
            }
        }

        #endregion

        #region Private Methods
        //helper method
        private static void _ValidateMultiChannelMeasurementInputParameters(MachineLearningTransformInputParameters inputParameters, PlaneMetadata sourceMetadata,
            Pixels transmittedLightPixels, Dictionary<double, Pixels16> additionalPixels, Pixels resultSegmentation, IDataSink resultData, string resultMaskId)
        {
            if (inputParameters == null)
                throw new ArgumentNullException("inputParameters");

            if (sourceMetadata == null)
                throw new ArgumentNullException("sourceMetadata");

            if (transmittedLightPixels == null)
                throw new ArgumentNullException("transmittedLightPixels");

            if (additionalPixels == null)
                throw new ArgumentNullException("additionalPixels");

            if (resultSegmentation == null)
                throw new ArgumentNullException("resultSegmentation");

            if (resultData == null)
                throw new ArgumentNullException("resultData");

            if (String.IsNullOrEmpty(resultMaskId))
                throw new ArgumentNullException("resultMaskId");
        }

        private int _CalculateTotalMeasurementCount(MachineLearningTransformInputParameters inputParameters, double segmentationWavelength, int additionalChannelCount)
        {
            // Segmentation columns, plus one block per additional channel, plus one column per
            // class label when classification is on.
            return _GetSegmentationChannelMeasurementColumnNames(segmentationWavelength).Count() +
                   AdditionalFLColumnIndexes.Count * additionalChannelCount +
                   (inputParameters.UseClassification.GetValue() ? inputParameters.ClassificationLabelNames.Count : 0);
        }

        private IEnumerable<String> _GetSegmentationChannelMeasurementColumnNames(double segmentationWavelength)
        {
            return (WavelengthUtilities.IsTLWavelength(segmentationWavelength)) ? s_tlColumnNames : s_flSegmentationColumnNames;
        }

        private IEnumerable<int> _GetSegmentationChannelMeasurementColumnIndexes(double segmentationWavelength)
        {
            // Index selection checks for a zero wavelength, while the name selection above uses
            // IsTLWavelength.
            return (WavelengthUtilities.DoesWavelengthMatch(segmentationWavelength, 0)) ? s_tlColumnIndexes : s_flSegmentationColumnIndexes;
        }

        /// <summary>
        /// Feeds every measurement column except ObjectID (column 0) and the label columns to the
        /// native classifier, then writes one-hot label columns and returns the class key for each
        /// row.
        /// </summary>
        private int[] _AddClassificationData(ICollection<String> classificationLabelNames, IList<int> classificationKey, IList<double[]> multiChannelMeasurementResults,
            String classificationModel, int totalMeasurementCount)
        {
            if (classificationLabelNames == null)
                throw new ArgumentNullException("classificationLabelNames");

            if (multiChannelMeasurementResults == null)
                throw new ArgumentNullException("multiChannelMeasurementResults");

            if (classificationKey == null)
                throw new ArgumentNullException("classificationKey");

            if (String.IsNullOrEmpty(classificationModel))
                throw new ArgumentNullException("classificationModel");

            if (classificationKey.Count != classificationLabelNames.Count)
                throw new TransformFunctionException("classification labels count should match with count of classification keys");

            var labelsCount = classificationLabelNames.Count;
            var measurementCountToClassify = totalMeasurementCount - labelsCount;
            // Column 0 is the object ID, so at least two columns before the labels are needed to
            // have one real feature.
            if (measurementCountToClassify <= 1)
                throw new TransformFunctionException(" Need have at least one measurement for classification");

            var count = multiChannelMeasurementResults.Count();
            var measurementDataCollection = new List<double[]>();
            // Transposes the table into one array per feature column, each holding that column's
            // value for every object in row order.
            for (int i = 1; i < measurementCountToClassify; i++)
            {
                var measurementData = new double[count];
                for (int j = 0; j < count; j++)
                {
                    measurementData[j] = multiChannelMeasurementResults[j][i];
                }
                measurementDataCollection.Add(measurementData);
            }

            int[] className = new int[0];
            // The native call fills className with one class key per row, in the same order as the
            // rows.
            if (!MachineLearningLibraryManager.MachineLearningLibrary.PerformObjectClassification(measurementDataCollection.ToArray(), classificationModel, ref className))
                throw new TransformFunctionException("Run classification failed");

            for (int i = 0; i < count; i++)
            {
                var measurement = multiChannelMeasurementResults[i];
                var classification = className[i];
                for (int j = 0; j < labelsCount; j++)
                {
                    // Example: keys {10, 20} and a row classified as 20 sets the two label columns
                    // to 0 and 1.
                    measurement[measurementCountToClassify + j] = (classification == classificationKey[j]) ? 1 : 0;
                }
            }
            return className;
        }
        private IList<double[]> _CreateSegmentationChannelMeasurementData(int totalMeasurementColumnCount, IEnumerable<double[]> morphometryMeasurements, double segmentationWavelength)
        {
            List<double[]> multiChannelMeasurementResults = new List<double[]>();
            var morphometryMeasurementsArr = morphometryMeasurements.ToArray();

            // No objects gives an empty table, so later steps add nothing.
            if (!morphometryMeasurementsArr.Any())
                return multiChannelMeasurementResults;

            List<int> columnIndexes = _GetSegmentationChannelMeasurementColumnIndexes(segmentationWavelength).ToList();

            foreach (var measrument in morphometryMeasurementsArr)
            {
                // Each row is allocated at full width; only the segmentation columns are set here,
                // and the rest stay 0 until the channel and classification steps fill them.
                var result = new double[totalMeasurementColumnCount];
                for (int index = 0; index < columnIndexes.Count; index++)
                {
                    // Copies morphometry values into the leading columns through the index map,
                    // e.g. TL rows get m[0], m[3], m[18].
                    result[index] = measrument[columnIndexes[index]];
                }
                multiChannelMeasurementResults.Add(result);
            }

            return multiChannelMeasurementResults;
        }

        #endregion

        #region Implementation of ISegmentationTrainer
        /// <summary>
        /// Produces one native feature handle per input image, after converting each to 16-bit and
        /// using the feature types and scales the subclass chooses for the wavelength.
        /// </summary>
        public unsafe ICollection<ImageFeaturesHandle> CalculateImageFeatures(IEnumerable<IPixels> pixelList, double wavelength)
        {
            if (pixelList == null)
            {
                throw new ArgumentNullException("pixelList");
            }
            
            IPixels[] pixelIList = pixelList.ToArray();
            // A null image anywhere in the list rejects the whole call before any native work
            // starts.
            if (pixelIList.Any(i => i == null))
            {
                throw new TransformFunctionException("pixelList should not contain null pixels");
            }

            ImageFeatureType[] featureInfoTypes;
            double[][] featureInfoScales;
            GetImageFeatureInformation(out featureInfoTypes, out featureInfoScales, wavelength);

            var handles = new List<ImageFeaturesHandle>();
            foreach (var pixels in pixelIList.Select(BelleRo.Utilities.Image.Arithmetic.PixelOperations.ConvertAnyBitPixelsTo16BitPixels).OfType<Pixels16>())
            {
                if (pixels == null)
                {
                    throw new TransformFunctionException("Source image for feature calculation must be convertible to a 16-bit image");
                }
                ImageFeaturesHandle imageFeaturesHandle = null;
                // The raw pixel pointer is handed to native code along with size, bit depth and
                // the feature settings; any failure throws and stops the loop.
                if (!MachineLearningLibraryManager.MachineLearningLibrary.CreateImageFeatures(pixels.PixelData.ToPointer(), pixels.Width,
                    pixels.Height, pixels.BitDepth, featureInfoTypes, featureInfoScales, ref imageFeaturesHandle))
                    throw new TransformFunctionException("Create image features failed");
                handles.Add(imageFeaturesHandle);
            }

            // Keeps the managed arrays and source images reachable until the native calls above
            // have finished with them.
            GC.KeepAlive(featureInfoTypes);
            GC.KeepAlive(featureInfoScales);
            GC.KeepAlive(pixelIList);

            return handles;
        }

        protected abstract SegmentationTrainingParameters CreateSegmentationTrainingResult(ISegmentationTrainingInputs segmentationTrainingInputs,
            string trainedSegmentationModel);

        /// <summary>
        /// Trains a segmentation model in the native library from the masks and precomputed image
        /// feature handles, then lets the subclass wrap the model string into training parameters.
        /// </summary>
        public SegmentationTrainingParameters TrainSegmentation(ISegmentationTrainingInputs segmentationTrainingInputs)
        {
            if (segmentationTrainingInputs == null)
            {
                throw new ArgumentNullException("segmentationTrainingInputs");
            }

            ImageFeatureType[] featureInfoTypes;
            double[][] featureInfoScales;
            GetImageFeatureInformation(out featureInfoTypes, out featureInfoScales, segmentationTrainingInputs.SegmentationWavelength);

            // Mask data, widths and heights are built as parallel arrays, one entry per mask in
            // the same order.
            var segmentationMaskList = segmentationTrainingInputs.Masks.Select(mask => mask.PixelData).ToArray();
            var widths = segmentationTrainingInputs.Masks.Select(mask => mask.Width).ToArray();
            var heights = segmentationTrainingInputs.Masks.Select(mask => mask.Height).ToArray();
            string trainedSegmentationModel = null;
            try
            {
                // The masks are passed with a fixed bit depth of 16.
                if (!MachineLearningLibraryManager.MachineLearningLibrary.CreateTrainingModel(segmentationMaskList, widths, heights, 16,
                    segmentationTrainingInputs.ImageFeatures.ToArray(), ref trainedSegmentationModel))
                {
                    throw new TransformFunctionException("Machine Learning training failed");
                }
                return CreateSegmentationTrainingResult(segmentationTrainingInputs, trainedSegmentationModel);
            }
            catch (SEHException ex)
            {
                throw new TransformFunctionException("Machine Learning training failed in library", ex);
            }
            finally
            {
                // Keeps the mask data alive until the native training call has returned, even when
                // it throws.
                GC.KeepAlive(segmentationMaskList);
            }
        }

        /// <summary>
        /// Collects each input image with a wavelength that is neither 0 nor the segmentation
        /// wavelength, keyed by wavelength. Images without a wavelength are ignored, and a repeated
        /// wavelength keeps the image read last.
        /// </summary>
        protected Dictionary<double, Pixels16> GetAdditionalSources(TransformParameters transformParameters, IDataSource sourceData, double segmentationWavelength)
        {
            // Pick up additional sources...
            var additionalPixelsDictionary = new Dictionary<double, Pixels16>();
            
            foreach (var sourceName in transformParameters.InputImageNames)
            {
                Pixels16 pixels;
                PlaneMetadata sourceMetadata;
                // Every input, including the segmentation image, is read as 16-bit before its
                // wavelength is checked.
                ObtainSourceDataAs16Bit(sourceData, sourceName.GetValue(), out pixels, out sourceMetadata);
                // Assumption is that source pixels has been uncrossed already...
                object wavelength;
                sourceMetadata.Data.TryGetValue("Wavelength", out wavelength);
                if (wavelength != null)
                {
                    var wavelengthValue = Convert.ToDouble(wavelength, CultureInfo.InvariantCulture);
                    if (!WavelengthUtilities.DoesWavelengthMatch(wavelengthValue, 0) && !WavelengthUtilities.DoesWavelengthMatch(wavelengthValue, segmentationWavelength))
                    {
                        additionalPixelsDictionary[Convert.ToDouble(wavelength, CultureInfo.InvariantCulture)] = pixels;
                    }
                }
            }
            return additionalPixelsDictionary;
        }

        #endregion
    }
}

/*
 * Exported through MEF as one shared ITransformFunction, this transform thresholds a source image
 * by delegating to the catalog's PellalinSimpleSegmentationTransform, copies the resulting objects
 * into a new result mask, then measures them with morphometry and emits a chosen subset of
 * columns. Initialize must run before Run, since it fetches the delegate transform. Run turns the
 * user's offsets into thresholds, shifting them by an image-derived level when the metadata
 * records a wavelength of 1.0 or more, and reads the delegate's mask back from an in-memory sink.
 * The emitted columns are fixed once in the constructor, depending on whether a particular file
 * exists on the machine.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using BelleRo.ImageAnalysis.Core;
using BelleRo.ImageAnalysis.Transforms;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Transforms;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Transforms
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    class SegmentationTransform : TransformBase
    {
        private const int _Version = 1;
        /// <summary>
        /// This path is relative to the common application data folder, and _InitializeOutputs
        /// checks for _SpecialProductionFileName there to decide whether extra columns are
        /// reported.
        /// </summary>
        private const string _ApplicationFolderPath = @"Example Instruments\SMP622";
        private const string _SpecialProductionFileName = "OutputManufacturingParameters.txt";

        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        class MeasureUsingThresholdInputImageNames : InputImageNames
        {
            public ValueParameter<string> ThresholdImage
            {
                get
                {
                    return this[0];
                }
            }

            public MeasureUsingThresholdInputImageNames()
            {
                AddName(ThresholdImageId, UserStrings.MeasureUsingThresholdSourceImageName, UserStrings.MeasureUsingThresholdSourceImageName, UserStrings.MeasureUsingThresholdDisplayName);
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        class MeasureUsingThresholdOutputMaskNames : OutputMaskNames
        {
            public ValueParameter<string> ResultMask
            {
                get
                {
                    return this[0];
                }
            }

            public MeasureUsingThresholdOutputMaskNames()
            {
                AddName(ResultMaskId, TransformBase.DefaultResultMaskName, UserStrings.MeasureUsingThresholdDisplayName, UserStrings.MeasureUsingThresholdDisplayName);
            }
        }

        /// <summary>
        /// Run also uses this id as the key of the delegate transform's input image slot.
        /// </summary>
        public const string ThresholdImageId = "Threshold Image";

        public const string ResultMaskId = "Result Mask";

        private ITransformFunction _thresholdTransform;
        
        /// <summary>
        /// Names of the reported measurement columns, in MorphometryCalculations.ColumnNames order;
        /// they are passed to Properties and set once by _InitializeOutputs.
        /// </summary>
        private string[] _outputColumns;
        
        /// <summary>
        /// Parallel to _outputColumns: it holds each reported column's position within
        /// MorphometryCalculations.ColumnNames, and _FilterResults uses these positions to pick
        /// values from each measurement row.
        /// </summary>
        private int[] _outputIndices;
        
        /// <summary>
        /// These columns are always requested, but any name absent from
        /// MorphometryCalculations.ColumnNames is dropped by the intersection.
        /// </summary>
        private static readonly string[] s_desiredColumnNames = new[] {"ObjectID", 
                                                             "Area",                                                              
                                                             "Integrated Intensity",
                                                             "Average Intensity"}; 

        private static readonly string[] s_additionalColumnNames = new[] {"Centroid X","Centroid Y","Length","Breadth"}; 

        public SegmentationTransform()
            : base("PellalinSegmentationTransform", _Version)
        {
            _InitializeOutputs();

            Properties = new TransformBaseProperties(UserStrings.MeasureUsingThresholdDisplayName, 
                _Version, 
                false, 
                true,
                _outputColumns, 
                true,
                false, 
                false,
                true);
        }
        
        public override void Initialize(ITransformCatalog transformCatalog, IExceptionReporter exceptionReporter)
        {
            base.Initialize(transformCatalog, exceptionReporter);
             // The delegate is looked up by unique id, so a missing delegate fails initialization
             // at once instead of failing later in Run.
             _thresholdTransform = TransformCatalog.Catalog.GetTransformByUniqueId("PellalinSimpleSegmentationTransform");
             if (_thresholdTransform == null)
             {
                 throw new TransformFunctionException(UserStrings.Error_MissingSimpleSegmentationTransform);
             }
        }

        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();

            var parameters = new SegmentationTransformParameters();
            var inputImageNames = new MeasureUsingThresholdInputImageNames();
            var outputMaskNames = new MeasureUsingThresholdOutputMaskNames();

            // Overrides the parameter class's default of false, so a freshly created parameter
            // list excludes objects touching the border.
            parameters.ExcludeTouchingEdgeObjects.SetValue(true);            

            // The plain TransformParameters container carries the nested name types, which Run
            // later recovers by casting, so lists built with other name types fail those casts.
            var transformParameters = new TransformParameters(UserStrings.MeasureUsingThresholdDisplayName, UniqueId, _Version, parameters, inputImageNames, 
                new InputMaskNames(), new OutputImageNames(), outputMaskNames);
            return transformParameters;
        }

        public override void Run(TransformParameters parameters, BelleRo.ImageAnalysis.Core.IDataSource sourceData, IDataSink resultData)
        {
            base.Run(parameters, sourceData, resultData);
            
            // Each of the three casts below rejects parameters built for a different transform,
            // and a mismatch throws ArgumentException before any image is read.
            var inputParams = parameters.InputParameters as SegmentationTransformParameters;
            if (inputParams == null)
            {
                throw new ArgumentException(UserStrings.Error_TransformParametersMismatch);
            }

            var imageNames = parameters.InputImageNames as MeasureUsingThresholdInputImageNames;
            if (imageNames == null)
            {
                throw new ArgumentException(UserStrings.Error_TransformParametersMismatch);
            }

            var maskNames = parameters.OutputMaskNames as MeasureUsingThresholdOutputMaskNames;
            if (maskNames == null)
            {
                throw new ArgumentException(UserStrings.Error_TransformParametersMismatch);
            }

            Pixels sourcePixels;
            PlaneMetadata planeMetadata;
            sourceData.GetSourcePixelsData(imageNames.ThresholdImage.GetValue(), out sourcePixels, out planeMetadata);
            if (sourcePixels == null)
            {
                throw new ArgumentException("Source pixels null");
            }
            sourcePixels.Hold();
            
            double elementSize, elementAspectRatio;
            // The pixel size and aspect ratio feed the morphometry calculation at the end of Run.
            Calibration.GetCalibration(planeMetadata, out elementSize, out elementAspectRatio);

            var thresholdOutput = new MemoryDataSink();
            // Starts from the delegate's own defaults and overwrites only the fields this
            // transform controls.
            var thresholdParam = _thresholdTransform.CreateDefaultParameterList();
            var simpleThresholdDefinition = thresholdParam.InputParameters as SimpleSegmentationTransformParameters;

            if (simpleThresholdDefinition == null)
            {
                throw new TransformFunctionException(UserStrings.Error_InvalidInputsFromSimpleThreshold);
            }

            // Without a qualifying wavelength, these offsets are used directly as the thresholds.
            var lowThreshold = inputParams.LowThresholdOffset.GetValue();
            var hiThreshold = inputParams.HighThresholdOffset.GetValue();

            //when a wavelength is recorded, the thresholds are offset by the image background level
            if (planeMetadata != null && planeMetadata.Data.ContainsKey("Wavelength") &&
                Convert.ToDouble(planeMetadata.Data["Wavelength"], CultureInfo.InvariantCulture) >= 1.0)
            {
                // Both offsets are shifted by p2, the value the histogram reports for the
                // percentage argument 2.
                var histInfo = sourcePixels.GetHistogramInfo();
                int p10, p2;
                histInfo.ComputePixelValuesFromPercentages(2, 10, out p2, out p10);
                // Sums are capped at 4095. For example, an offset of 100 with p2 = 250 gives 350,
                // while the default low offset 10000 and high offset 65535 both become 4095
                // whenever p2 is 0 or more.
                lowThreshold = Math.Min(lowThreshold + p2, 4095);
                hiThreshold = Math.Min(hiThreshold + p2, 4095);
            }

            simpleThresholdDefinition.LowThreshold.SetValue(lowThreshold);
            simpleThresholdDefinition.HighThreshold.SetValue(hiThreshold);
            simpleThresholdDefinition.Inclusive.SetValue(inputParams.Inclusive.GetValue());
            simpleThresholdDefinition.ExcludeBorderObjects.SetValue(inputParams.ExcludeTouchingEdgeObjects.GetValue());            
            simpleThresholdDefinition.FillHoles.SetValue(inputParams.FillHoles.GetValue());
            // The ROI is derived from the plane metadata, and assigning it also registers it as a
            // parameter in the delegate's list (see the SiteRoi setter).
            simpleThresholdDefinition.SiteRoi = inputParams.GetRoiFromMetadata(planeMetadata);

            thresholdParam.InputImageNames[ThresholdImageId].SetValue(imageNames.ThresholdImage.GetValue());

            // The delegate writes into thresholdOutput rather than resultData, and its mask is
            // republished below under this transform's own mask name.
            _thresholdTransform.Run(thresholdParam, sourceData, thresholdOutput);
            
            string currentMaskName = thresholdParam.OutputMaskNames[0].GetValue();
            PlaneSegmentation rawPlane;
            PlaneMetadata resultMaskPmd;

            thresholdOutput.GetResultSegmentationData(currentMaskName, out rawPlane, out resultMaskPmd);
            if (rawPlane == null)
            {
                throw new TransformFunctionException(UserStrings.Error_PlaneSegmentationIsNull);
            }
            // Paired with Release at the end of Run; rawPlane is also the plane that is measured
            // below.
            rawPlane.Hold();
            var roi = simpleThresholdDefinition.SiteRoi;            
            PlaneSegmentation plane;
            // A null or empty ROI gives a full-frame segmentation; otherwise the new plane is
            // bounded by the ROI's rectangle.
            if (roi == null || roi.IsEmpty)
            {
                plane = PlaneSegmentation.Create(sourcePixels.Width, sourcePixels.Height);
            }
            else
            {
                plane = PlaneSegmentation.Create(sourcePixels.Width, sourcePixels.Height, roi.ToRectangle());
            }

            // Objects are copied one by one from the delegate's plane into the freshly sized plane
            // that gets published.
            foreach (var keyValuePair in rawPlane.GetSegmentationObjects())
            {
                plane.AddObject(keyValuePair.Value);
            }

            // Published with the source plane's metadata, not the delegate's resultMaskPmd.
            resultData.AddResultSegmentationData(maskNames.ResultMask.GetValue(), plane, planeMetadata);

            //now we do morphometry measurements.
            var morph = new TransformMorphometryCalculations();
            using (var memoryDataSink = new MemoryDataSink())
            {
                // Measures rawPlane, the delegate's segmentation, against the held source pixels,
                // using the configured standard area and the calibration read above.
                morph.CalculateMorphometryMeasurements(memoryDataSink, rawPlane, sourcePixels,
                    null, inputParams.StandardArea.GetValue(), elementSize, elementAspectRatio, false);
                // Only the selected columns are copied on to resultData; the full table stays in
                // the in-memory sink, which is disposed here.
                _FilterResults(memoryDataSink, resultData);
            }

            // Releases the two holds taken above and disposes the delegate's output sink once its
            // plane is no longer needed.
            sourcePixels.Release();
            rawPlane.Release();
            thresholdOutput.Dispose();
        }

        private void _FilterResults(MemoryDataSink unfilteredData, IDataSink resultData)
        {
            foreach (var result in unfilteredData.ObjectMeasurementResults)
            {
                // For each object row, picks values in _outputIndices order; for example, indices
                // [0, 3] would yield a two-value row holding those two columns.
                var filteredResults = (from i in _outputIndices select result[i]).ToArray();
                resultData.AddResultMeasurements(null, 0, filteredResults);
            }
        }

        private void _InitializeOutputs()
        {
            IEnumerable<string> iEnumerable = s_desiredColumnNames;

            string speciafilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                _ApplicationFolderPath, _SpecialProductionFileName);

            // Only the file's existence matters here, and its contents are not read.
            if (File.Exists(speciafilePath))
            {
                //union desired names and additional names
                iEnumerable = s_desiredColumnNames.Union(s_additionalColumnNames);
            }

            // Intersect keeps the order of MorphometryCalculations.ColumnNames and drops requested
            // names it lacks, so with the file present at most eight columns are reported.
            _outputColumns = MorphometryCalculations.ColumnNames.Intersect(iEnumerable).ToArray();

            _outputIndices = _outputColumns.Select(c => MorphometryCalculations.ColumnNames.IndexOf(c)).ToArray();
        }
    }
}

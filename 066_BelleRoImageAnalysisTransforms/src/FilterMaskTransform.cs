namespace BelleRo.ImageAnalysis.Transforms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.StatusOutput;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Transforms;

    /// <summary>
    /// Class that applies a filter to the masks
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FilterMaskTransform : TransformBase
    {
        /// <summary>
        /// StatusLog for this class
        /// </summary>
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(FilterMaskTransform));

        /// <summary>
        /// Version number of this transform
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// Id of source image input
        /// </summary>
        private const string SourceImageId = "Source Image";

        /// <summary>
        /// Id of source mask input
        /// </summary>
        private const string SourceMaskId = "Source Mask";

        /// <summary>
        /// Id of result mask output
        /// </summary>
        private const string ResultMaskId = "Filtered Mask";

        /// <summary>
        /// Initializes a new instance of the FilterMaskTransform class 
        /// </summary>
        public FilterMaskTransform()
            : base("Transform.FilterMask", _version)
        {
            // Filter settings and measurements are sent back to the UI, and the filtered mask
            // output may be removed by the user.
            Properties = new TransformBaseProperties(
                                                     UserStrings.FilterMaskDisplayName,
                                                     _version,
                                                     true,                 // AcceptsSegmentation
                                                     true,                 // ProducesSegmentation
                                                     new List<string>(),   // ObjectMeasurementColumnNames
                                                     true,                 // AcceptsPixels
                                                     false,                // ProducesPixels
                                                     false,                // IsAdditionalPlaneAllowed
                                                     false);               // RenumberObjectID
        }

        /// <summary>
        /// CreateDefaultParameterList 
        /// </summary>
        /// <returns>default set of parameters for this transform</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // The base list is built first; the parameter set returned here is assembled from this
            // transform's own name classes, so Run can cast each part back to them.
            base.CreateDefaultParameterList();

            var inputParams = new FilterMaskInputParameters();
            var inputNames = new FilterMaskInputNames();

            // Input Mask
            var inputMaskNames = new FilterMaskInputMaskNames();

            // Output Mask
            var outputMaskNames = new FilterMaskOutputMaskNames();

            // No image outputs are declared; the only result is the filtered mask.
            TransformParameters transformParameters = new TransformParameters(
                                                                              UserStrings.FilterMaskDisplayName,
                                                                              UniqueId,
                                                                              _version,
                                                                              inputParams,
                                                                              inputNames,
                                                                              inputMaskNames,
                                                                              new OutputImageNames(),
                                                                              outputMaskNames);

            return transformParameters;
        }

        /// <summary>
        /// Run method for this transform
        /// </summary>
        /// <param name="parameters">parameters for the transform</param>
        /// <param name="sourceData">input data</param>
        /// <param name="resultData">output data</param>
        /// <exception cref="ArgumentException">One or more parameters are invalid</exception>
        /// <exception cref="TransformFunctionException"><see cref="TransformFunctionException"/></exception> 
        public override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            base.Run(parameters, sourceData, resultData);
            // Each part of the parameter set must be this transform's own type, because Run reads
            // its inputs through their typed accessors.
            var filterMaskInputs = parameters.InputParameters as FilterMaskInputParameters;
            if (filterMaskInputs == null)
            {
                throw new ArgumentException("Input parameters for filter mask are not filterMaskInputs", "parameters");
            }

            var filterImageInputs = parameters.InputImageNames as FilterMaskInputNames;
            if (filterImageInputs == null)
            {
                throw new ArgumentException("Parameters do not match transform");
            }

            var filterMaskInputs2 = parameters.InputMaskNames as FilterMaskInputMaskNames;
            if (filterMaskInputs2 == null)
            {
                throw new ArgumentException("Parameters do not match transform");
            }

            var filterMaskOutputs = parameters.OutputMaskNames as FilterMaskOutputMaskNames;
            if (filterMaskOutputs == null)
            {
                throw new ArgumentException("Parameters do not match transform");
            }

            // Source image
            Pixels sourcePixels;
            PlaneMetadata sourceMetadata;
            // The source image supplies both the pixels to measure and the calibration used to
            // scale the measurements.
            sourceData.GetSourcePixelsData(filterImageInputs.SourceImage.GetValue(), out sourcePixels, out sourceMetadata);
            if (sourcePixels == null)
            {
                throw new ArgumentException("source pixels null");
            }

            double calibrationX, calibrationY;
            // The calibration factors are passed to the measurements so that filters compare
            // calibrated values, not raw pixel counts.
            Calibration.GetCalibration(sourceMetadata, out calibrationX, out calibrationY);

            // Source mask
            PlaneSegmentation sourceSegmentation;
            PlaneMetadata outputMetadata;
            // This metadata is not used; the result mask is tagged with the source image's
            // metadata instead.
            sourceData.GetSourceSegmentationData(filterMaskInputs2.SourceMask.GetValue(), out sourceSegmentation, out outputMetadata);

            // Yeah, I kindof hate throwing a TransformFunctionException, but don't know any other way to do it.
            if (sourceSegmentation == null)
            {
                throw new TransformFunctionException("Cannot run FilterMaskTransform if plane segmentation is null");
            }

            // Both inputs are held for the whole measure-and-filter pass and released in the
            // finally block, even when a step throws.
            sourcePixels.Hold();
            sourceSegmentation.Hold();

            try
            {
                s_log.DebugFormat(CultureInfo.InvariantCulture, "Run called with {0} segmentation objects", sourceSegmentation.TotalNumberOfObjects);
                var morphometryCalculations = new TransformMorphometryCalculations();
                var dataSourcePixelCount = sourceData.SourcePixelsCount;
                // A data source with no pixel inputs is rejected before any measuring work is
                // done.
                if (dataSourcePixelCount <= 0)
                {
                    throw new ArgumentException("Invalid sourceData");
                }

                // Arguments - lineLengthCollection, standardArea, calibrationX, calibrationY, isIntensityOnly
                var sink = new MemoryDataSink();
                s_log.Debug("Calling morphometryCalculations.CalculateMorphometryMeasurements");
                // A null line length collection gives every object a line length of 0, the
                // standard area is 1, and isIntensityOnly is false, so shape measurements are
                // computed as well.
                morphometryCalculations.CalculateMorphometryMeasurements(sink, sourceSegmentation, sourcePixels, null, 1, calibrationX, calibrationY, false);

                // Filter on the morphometry values and get the result planesegmentation
                var filteredOutput = this._RunFilter(parameters, sink.ObjectMeasurementResults, sourceSegmentation, sourcePixels.Width, sourcePixels.Height);

                // Convert the result planesegmentation to a mask
                var resultMask = filteredOutput.GetBinaryMask();

                // The filtered objects are flattened to one binary mask and then loaded into a
                // fresh segmentation, which is the form the output mask takes.
                var resultSegmentation = PlaneSegmentation.Create(resultMask.Width, resultMask.Height);
                resultSegmentation.AddBinaryCellMask(resultMask);

                resultData.AddResultSegmentationData(filterMaskOutputs.ResultMask.GetValue(), resultSegmentation, sourceMetadata);
            }
            finally
            {
                sourcePixels.Release();
                sourceSegmentation.Release();
            }
        }

        /// <summary>
        /// Actually execute the filter
        /// </summary>
        /// <param name="parameters">parameters for the transform</param>
        /// <param name="measurementData">2d array of measurement values (outer index loops across objects)</param>
        /// <param name="sourceSegmentation">sourceSegmentation, whose values are compared with the measurementData in order to filter the object masks</param>
        /// <param name="width">Width of the source image (and destination image)</param>
        /// <param name="height">Height of the source image (and destination image)</param>
        /// <returns> The filtered segmentation </returns>
        /// <exception cref="ArgumentException">Thrown by <see cref="PlaneSegmentation.AddObject"/> </exception>
        private PlaneSegmentation _RunFilter(TransformParameters parameters, IEnumerable<double[]> measurementData, PlaneSegmentation sourceSegmentation, int width, int height)
        {
            // Create a plane segmentation for our results
            var filteredSegmentation = PlaneSegmentation.Create(width, height);

            // Get dictionary of object segmentations (Key = cell number, value = object segmentation)
            var sourceObjectSegmentation = sourceSegmentation.GetSegmentationObjects();

            // Walk through each row of data, keeping track of the cell#
            var objIdxZeroBased = 1;
            // With no measurement rows the result is an empty segmentation of the source size, not
            // an error.
            if (measurementData != null)
            {
                foreach (var measurementRow in measurementData)
                {
                    // Column 0 of each row holds the object number and must match a key of the
                    // source segmentation; rows with no matching object are skipped.
                    var cellNumber = measurementRow[0];
                    if (sourceObjectSegmentation.ContainsKey((int)cellNumber) && this._DoesMeasurementPassFilter(parameters, measurementRow))
                    {
                        // Create a copy of the source object segmentation, using a non-gray version of the id (object number)
                        var objSegmentation = sourceObjectSegmentation[(int)cellNumber].CreateObjectSegmentationFromFeature(SegmentationType.None, objIdxZeroBased);

                        // Add it to our output
                        filteredSegmentation.AddObject(objSegmentation);
                        // Kept objects are renumbered 1, 2, 3 and so on in row order. For example,
                        // if objects 4 and 9 pass the filters, they become 1 and 2 in the output.
                        objIdxZeroBased++;
                    }
                }
            }

            return filteredSegmentation;
        }

        /// <summary>
        /// Do any of the filters reject this row (a row is a per object measurement for one object)?
        /// </summary>
        /// <param name="parameters">overall parameters that should in fact contain filters</param>
        /// <param name="row">the row of measurements that should be passed to the filters</param>
        /// <returns>true if we should use this row in our filtered result, false if we should reject this row in our filtered result</returns>
        /// <exception cref="TransformFunctionException">Issue getting parameters or simple filters from parameters</exception>
        private bool _DoesMeasurementPassFilter(TransformParameters parameters, double[] row)
        {
            // Get our parameters and filters, so we can walk through them
            var inputParams = parameters.InputParameters as FilterMaskInputParameters;
            // This method runs once per measurement row, so the parameter cast is repeated for
            // each object.
            if (inputParams == null)
            {
                throw new TransformFunctionException("Measure mask supplied with incorrect input parameter type");
            }

            // By default, we accept everything
            bool passesAllFilters = true;
            // Filters are joined with AND. After one filter rejects the row, the remaining filters
            // are not evaluated.
            foreach (var filter in inputParams.Filters)
            {
                var simpleFilter = filter as SimpleFilter;
                if (simpleFilter != null)
                {
                    // Now call the filter with the correct value from the measurement row
                    if (passesAllFilters)
                    {
                        // A filter whose column name is not in ColumnNames, or whose index is past
                        // the end of the row, is ignored and does not reject the row.
                        var pos = inputParams.ColumnNames.IndexOf(simpleFilter.ColumnName.GetValue());

                        // Find the index that corresponds to this filter's column name in the row
                        if (pos >= 0 && pos < row.GetLength(0))
                        {
                            passesAllFilters = this._DoesValuePassFilter(simpleFilter, row[pos]);
                        }
                    }
                }
            }

            return passesAllFilters;
        }

        /// <summary>
        /// Delegate to call to filter a value - based on the simple filter type
        /// </summary>
        /// <param name="simpleFilter">The filter type for which we are filtering the value</param>
        /// <param name="value">The value to filter</param>
        /// <returns>true if the value should be accepted; false if it should be rejected</returns>
        /// <exception cref="NotImplementedException">We don't support this type of filter</exception>
        private bool _DoesValuePassFilter(SimpleFilter simpleFilter, double value)
        {
            // If we have a null data filter
            var nullFilter = simpleFilter as NullDataFilter;
            if (nullFilter != null)
            {
                // When NonNullData is true, only non-NaN values pass; when it is false, only NaN
                // values pass.
                var nonNullData = nullFilter.NonNullData.GetValue();

                // Is it NaN?  We can only do NaN checks on floating point...
                if (double.IsNaN(value))
                {
                    return !nonNullData;
                }

                return nonNullData;
            }

            // For match, min, max, and range the type will always be double...
            var matchFilter = simpleFilter as MatchFilter<double>;
            if (matchFilter != null)
            {
                // This is an exact floating point equality test, so a computed value that differs
                // only by rounding does not match.
                return matchFilter.MatchValue.GetValue() == value;
            }

            var maxFilter = simpleFilter as MaxFilter<double>;
            if (maxFilter != null)
            {
                // The maximum is inclusive: a value equal to MaxValue passes.
                return maxFilter.MaxValue.GetValue() >= value;
            }

            var minFilter = simpleFilter as MinFilter<double>;
            if (minFilter != null)
            {
                // The minimum is inclusive: a value equal to MinValue passes.
                return minFilter.MinValue.GetValue() <= value;
            }

            var rangeFilter = simpleFilter as RangeFilter<double>;
            if (rangeFilter != null)
            {
                // Both ends are inclusive. For example, with a range of 100 to 200, the values 100
                // and 200 pass and 200.5 fails.
                return rangeFilter.MinValue.GetValue() <= value && rangeFilter.MaxValue.GetValue() >= value;
            }

            // Only filters with a double type argument are recognised, so a filter with any other
            // type argument reaches this line.
            throw new NotImplementedException("Filter Mask Transform does not support the specified filter type");
        }

        /// <summary>
        /// Defines input image names
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class FilterMaskInputNames : InputImageNames
        {
            /// <summary>
            /// Gets the source image
            /// </summary>
            public ValueParameter<string> SourceImage
            {
                get
                {
                    // Index 0 is the single name added in the constructor below.
                    return this[0];
                }
            }

            /// <summary>
            /// Initializes a new instance of the FilterMaskInputNames class
            /// </summary>
            public FilterMaskInputNames()
            {
                // SourceImageId is the key Run uses to look up the image, so changing it breaks
                // parameter sets that were saved with it.
                this.AddName(SourceImageId,
                                UserStrings.FilterMaskImageSourceName,
                                UserStrings.FilterMaskImageSourceName,
                                UserStrings.FilterMaskDisplayName);
            }
        }

        /// <summary>
        /// Defines input mask names
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class FilterMaskInputMaskNames : InputMaskNames
        {
            /// <summary>
            /// Gets the source mask
            /// </summary>
            public ValueParameter<string> SourceMask
            {
                get
                {
                    return this[0];
                }
            }

            /// <summary>
            /// Initializes a new instance of the FilterMaskInputMaskNames class
            /// </summary>
            public FilterMaskInputMaskNames()
            {
                this.AddName(
                                SourceMaskId,
                                UserStrings.FilterMaskMaskSourceName,
                                UserStrings.FilterMaskMaskSourceName,
                                UserStrings.FilterMaskDisplayName);
            }
        }

        /// <summary>
        /// Defines output mask names
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class FilterMaskOutputMaskNames : OutputMaskNames
        {
            /// <summary>
            /// Gets the result mask
            /// </summary>
            public ValueParameter<string> ResultMask
            {
                get
                {
                    return this[0];
                }
            }

            /// <summary>
            /// Initializes a new instance of the FilterMaskOutputMaskNames class
            /// </summary>
            public FilterMaskOutputMaskNames()
            {
                // The output uses the default result mask name as its initial value.
                this.AddName(
                                ResultMaskId,
                                DefaultResultMaskName,
                                UserStrings.FilterMaskDisplayName,
                                UserStrings.FilterMaskDisplayName);
            }
        }
    }
}

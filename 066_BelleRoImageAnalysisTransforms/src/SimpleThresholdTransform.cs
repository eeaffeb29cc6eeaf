namespace BelleRo.ImageAnalysis.Transforms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Image.Arithmetic;
    using BelleRo.Utilities.BaseTypes;
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// This data transform applies simple threshold transform
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimpleThresholdTransform : TransformBase
    {
        /// <summary>
        /// The version of this transform
        /// </summary>
        private const int _version = 1;

        // The names of the images we use, output by us and then used downstream

        /// <summary>
        /// A module input specified via the parameter settings
        /// </summary>
        public const string ThresholdSourceId = "Threshold Image";

        /// <summary>
        /// The threshold results mask ID
        /// </summary>
        public const string ThresholdResultMaskId = "Result Mask";

        /// <summary>
        /// Initializes a new instance of the SimpleThresholdTransform class
        /// </summary>
        public SimpleThresholdTransform()
            : base("Transform.SimpleThreshold", _version)
        {
            this.Properties = new TransformBaseProperties(
                UserStrings.SimpleThresholdDisplayName,
                1,
                false,
                true,
                new List<string>(),
                true,
                false,
                false,
                true);
        }

        /// <summary>
        /// This method returns a TransformParameters object for this transform, containing default 
        /// values, etc.
        /// </summary>
        /// <returns>A TransformParameters object with default values</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // Ensure that builtin names are created first
            base.CreateDefaultParameterList();

            var inputParams = new SimpleThresholdParameters();
            var inputImageNames = new SimpleThresholdInputImageNames();
            var outputMaskNames = new SimpleThresholdOutputMaskNames();

            // When we create these default settings, the user can view them in the transform settings display,
            // so we set default names for the user commands
            var result =
                new TransformParameters(
                    UserStrings.SimpleThresholdDisplayName,
                    this.UniqueId,
                    _version,
                    inputParams,
                    inputImageNames,
                    new InputMaskNames(),
                    new OutputImageNames(),
                    outputMaskNames);

            return result;
        }

        /// <summary>
        /// This method will run the transform on the given source data using the given transform parameters and, 
        /// generate the results which it will store in the given results storage object
        /// </summary>
        /// <param name="parameters">Parameters for the transform</param>
        /// <param name="sourceData">The data we should run the transform on</param>
        /// <param name="resultData">The storage for storing cached results produced from this transform</param>
        public override void Run(
            TransformParameters parameters,
            IDataSource sourceData,
            IDataSink resultData)
        {
            base.Run(parameters, sourceData, resultData);
            // Each "as" cast turns a parameter list from a different transform into an
            // ArgumentException.
            var inputParams = parameters.InputParameters as SimpleThresholdParameters;
            if (inputParams == null)
            {
                throw new ArgumentException("Input parameters do not match this transform");
            }

            var inputImageNames = parameters.InputImageNames as SimpleThresholdInputImageNames;
            if (inputImageNames == null)
            {
                throw new ArgumentException("Input parameters do not match this transform");
            }

            Pixels currentPixels;
            PlaneMetadata currentMeta;
            // A null image is rejected here, before any threshold work begins.
            sourceData.GetSourcePixelsData(inputImageNames.ThresholdSource.GetValue(), out currentPixels, out currentMeta);
            if (currentPixels == null)
            {
                throw new ArgumentException("Source pixels null");
            }

            var outputMaskNames = parameters.OutputMaskNames as SimpleThresholdOutputMaskNames;
            if (outputMaskNames == null)
            {
                throw new ArgumentException("Input parameters do not match this transform");
            }

            // Get the input parameter values
            var lowValue = inputParams.LowThreshold.GetValue();
            var hiValue = inputParams.HighThreshold.GetValue();
            var includeHoleSegmentsInObjectSegments = inputParams.Inclusive.GetValue();
            var fillHoles = inputParams.FillHoles.GetValue();
            var excludeTouchingEdgeObjects = inputParams.ExcludeBorderObjects.GetValue();
            
            // Equal values are allowed. Inclusive mode then keeps only that one value, and
            // exclusive mode keeps every other value.
            if (lowValue > hiValue)
            {
                throw new ArgumentException("low threshold is greater than high threshold");
            }

            // Create a 16 bit pixel copy of the source pixels since most of the Primitive functions require 16 bit pixels
            var pixels16 = PixelOperations.ConvertAnyBitPixelsTo16BitPixels(currentPixels) as Pixels16;
            if (pixels16 == null)
            {
                throw new TransformFunctionException(
                    "Simple threshold source image must be convertible to a 16-bit image");
            }

            // Make a mutable pixels copy
            pixels16.Hold();
            var thresholdPixels16 = new Pixels16(pixels16);
            pixels16.Release();

            // Perform the basic thresholding on thresholdPixels16 - this will set all pixels to 1 or 0 depending
            // on whether or not they are in the threshold
            thresholdPixels16.Hold();
            // This call does its own Hold and Release in addition to the Hold above. The nesting
            // assumes holds are counted, and every Hold needs a matching Release.
            _ThresholdToCreateMask(thresholdPixels16, lowValue, hiValue, includeHoleSegmentsInObjectSegments);

            // This creates a new planar segmentation that's the same size as the current image.  It also sets the
            // bit counter for the color range we need and initializes the segmentation for that bit depth.
            var stackSegmentation = PlaneSegmentation.Create(pixels16.Width, pixels16.Height);
            // The 0/1 copy is still held here and is released only once the segmentation has
            // consumed it. The booleans pass FillHoles and ExcludeBorderObjects through.
            stackSegmentation.AddBinaryCellMask(thresholdPixels16, false, fillHoles, excludeTouchingEdgeObjects, true);
            thresholdPixels16.Release();

            // The source metadata is reused for the mask, so the mask shares the source plane's
            // description.
            resultData.AddResultSegmentationData(
                outputMaskNames.ResultMask.GetValue(),
                stackSegmentation,
                currentMeta);
        }

        /// <summary>
        /// This method applies the primitive simple threshold function to the given pixels
        /// </summary>
        /// <param name="pixels">Source pixels to apply the threshold function</param>
        /// <param name="low">The low threshold value</param>
        /// <param name="high">The high threshold value</param>
        /// <param name="inclusive">If true, the range is inclusive, otherwise it is exclusive</param>
        private static unsafe void _ThresholdToCreateMask(Pixels16 pixels, int low, int high, bool inclusive)
        {
            // Every pixel is replaced in place with 1 when it is selected and 0 otherwise. Pixels
            // at or above 2 mean the pass did not run.
            pixels.Hold();
            var numRows = pixels.Height;
            var numCols = pixels.Width;

            for (var row = 0; row < numRows; row++)
            {
                // Pixels are written through the row buffer, which is why the method is unsafe.
                // Each row is walked from 0 to Width - 1.
                var buffer = pixels[row];
                for (var col = 0; col < numCols; col++)
                {
                    // The ushort widens to int, so low and high are compared as ints. Bounds above
                    // 65535 or below 0 never exclude a value in inclusive mode.
                    buffer[col] = _IsValueInThreshold(buffer[col], low, high, inclusive) ? (ushort)1 : (ushort)0;
                }
            }

            pixels.Release();
        }

        /// <summary>
        /// This method returns true if the given value is or is not in the given range according to whether or not
        /// inclusive is set
        /// </summary>
        /// <param name="value">The value to check</param>
        /// <param name="low">The low value in the range</param>
        /// <param name="high">The high value in the range</param>
        /// <param name="inclusive">whether or not the range is inclusive</param>
        /// <returns>true - if the value is or is not in the given range according to the constraint given by inclusive</returns>
        private static bool _IsValueInThreshold(int value, int low, int high, bool inclusive)
        {
            // Example with low 10 and high 20: inclusive keeps 10 through 20. Exclusive keeps 9
            // and 21 but not 10 or 20, so the two modes are exact complements.
            if (inclusive)
            {
                return value >= low && value <= high;
            }
            else
            {
                return value < low || value > high;
            }
        }

        /// <summary>
        /// Defines the input image names for this transform
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class SimpleThresholdInputImageNames : InputImageNames
        {
            /// <summary>
            /// Gets the parameter for the name of the threshold image source
            /// </summary>
            public ValueParameter<string> ThresholdSource => this[0];

            /// <summary>
            /// Initializes a new instance of the SimpleThresholdInputImageNames class
            /// </summary>
            public SimpleThresholdInputImageNames()
            {
                // ThresholdSource reads this[0], so this must stay the only name, or at least the
                // first one.
                this.AddName(
                    ThresholdSourceId,
                    DefaultSourceImageName,
                    UserStrings.SimpleThresholdDisplayName);
            }
        }

        /// <summary>
        /// Defines the output mask names for this transform
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class SimpleThresholdOutputMaskNames : OutputMaskNames
        {
            /// <summary>
            /// Gets the parameter for the name of the result mask target
            /// </summary>
            public ValueParameter<string> ResultMask => this[0];

            /// <summary>
            /// Initializes a new instance of the SimpleThresholdOutputMaskNames class
            /// </summary>
            public SimpleThresholdOutputMaskNames()
            {
                // ResultMask reads this[0], and Run writes the segmentation under that name.
                this.AddName(
                    ThresholdResultMaskId,
                    DefaultResultMaskName,
                    UserStrings.SimpleThresholdDisplayName,
                    UserStrings.SimpleThresholdDisplayName);
            }
        }
    }
}

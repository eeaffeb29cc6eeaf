using System.Collections.Generic;
using System;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{    
    /// <summary>
    /// Implements TransformBase Class for image morphology transforms
    /// </summary>
    public abstract class MorphologyTransformBase : TransformBase
    {
        /// <summary>
        /// Message used when the input pixel data is missing
        /// </summary>
        private const string DataUnavailableExceptionMessage = "The input pixel data is unavailable";

        /// <summary>
        /// Message used when the input cannot be converted
        /// </summary>
        private const string ConversionExceptionMessage = "Inputs to a morphology operation must be convertible to 16-bits";

        /// <summary>
        /// Message used when the operation fails
        /// </summary>
        private const string OperationFailedExceptionMessage = "The morphology operation failed";

        /// <summary>
        /// Initializes a new instance of the MorphologyTransformBase class.
        /// </summary>
        /// <param name="uniqueId">The unique id of the transform.</param>
        /// <param name="displayName">The display name of the transform.  This will also be used in historical information.</param>
        /// <param name="version">version</param>
        protected MorphologyTransformBase(string uniqueId, string displayName, int version)
            : base(uniqueId, version)
        {
            // An empty list: the transform declares no numeric parameters of its own.
            List<string> numericParameters = new List<string>();

            ////defining transform properties
            TransformBaseProperties properties = new TransformBaseProperties(displayName, 1, false, false, numericParameters, true, true, false, false);
            this.Properties = properties;
        }

        /// <summary>
        /// Run the transform
        /// </summary>
        /// <param name="parameters">The transform parameters.  They must pass IsValidParameterList.</param>
        /// <param name="sourceData">The data from a data source.</param>
        /// <param name="resultData">The data sink for the result.</param>
        public override unsafe void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            base.Run(parameters, sourceData, resultData);
            SingleInputImageName imageName = parameters.InputImageNames as SingleInputImageName;
            SingleOutputImageName resultImageName = parameters.OutputImageNames as SingleOutputImageName;

            if (imageName == null || resultImageName == null)
            {
                throw new ArgumentException("parameters do not match transform");
            }

            Pixels sourcePixels;
            PlaneMetadata planeMetadata;
            sourceData.GetSourcePixelsData(imageName.SourceImage.GetValue(), out sourcePixels, out planeMetadata);
            if (sourcePixels == null)
            {
                throw new TransformFunctionException(DataUnavailableExceptionMessage);
            }


            //// Check if the source is 16 bit
            Pixels16 converted;
            // Only depths other than 8 and 16 are converted; 8-bit data reaches ProtectedRun
            // unchanged despite the 16-bit remark on it.
            if (sourcePixels.BitDepth != 8 && sourcePixels.BitDepth != 16)
            {
                //// It has to be converted to 16-bit.
                sourcePixels.Hold();
                converted = PixelOperations.ConvertAnyBitPixelsTo16BitPixels(sourcePixels) as Pixels16;
                sourcePixels.Release();
                if (converted == null)
                {
                    throw new TransformFunctionException(ConversionExceptionMessage);
                }
                // Later Hold, Release and size reads now apply to the converted copy.
                sourcePixels = converted;
            }

            ///// Create thr result buffer
            Pixels16 resultPixels = new Pixels16(sourcePixels.Width, sourcePixels.Height);
            
            // Both buffers stay held while raw pointers to them are passed to ProtectedRun.
            sourcePixels.Hold();
            resultPixels.Hold();
            try
            {
                // Result size always equals source size, and the result depth is always 16.
                if (this.ProtectedRun(parameters,
                    sourcePixels.PixelData.ToPointer(), sourcePixels.Width, sourcePixels.Height, sourcePixels.BitDepth,
                    resultPixels.PixelData.ToPointer(), resultPixels.Width, resultPixels.Height, resultPixels.BitDepth))
                {
                    resultData.AddResultPixelsData(resultImageName.ResultImage.GetValue(), resultPixels, planeMetadata);
                }
                else
                {
                    // A false result, including the base default, throws instead of writing
                    // output.
                    throw new TransformFunctionException(OperationFailedExceptionMessage);
                }
            }
            finally
            {
                sourcePixels.Release();
                resultPixels.Release();
            }
        }

        /// <summary>
        /// Run the transform.  This is in addition to the transform specific processing.
        /// 16 bit images only
        /// </summary>
        /// <param name="parameters">transform parameters</param>
        /// <param name="sourcePixels">source pixels</param>
        /// <param name="sourceWidth">source width</param>
        /// <param name="sourceHeight">source height</param>
        /// <param name="sourceDepth">source bit depth</param>
        /// <param name="resultPixels">result buffer</param>
        /// <param name="resultWidth">result width</param>
        /// <param name="resultHeight">result height</param>
        /// <param name="resultDepth">result bitdpeth</param>
        /// <returns>boolean result</returns>
        [System.CLSCompliant(false)]
        protected internal unsafe virtual bool ProtectedRun(
            TransformParameters parameters,
            void* sourcePixels,
            int sourceWidth,
            int sourceHeight,
            int sourceDepth,
            void* resultPixels,
            int resultWidth,
            int resultHeight,
            int resultDepth)
        {
            return false;
        }

        /// <summary>
        /// Helper function for creating TransformParameters.
        /// </summary>
        /// <param name="inputParameters">The input parameters.</param>
        /// <param name="transformDisplayName">The output image default value.</param>
        /// <returns>The new TransformParameters class</returns>
        protected TransformParameters CreateInputParameters(InputParametersBase inputParameters, string transformDisplayName)
        {
            // The same display name is the default for both the input and the output image.
            SingleInputImageName inputImageName = new SingleInputImageName(transformDisplayName);
            SingleOutputImageName outputImageName = new SingleOutputImageName(transformDisplayName);
            return new TransformParameters(this.Properties.DisplayName, this.UniqueId, this.Version, inputParameters, inputImageName, new InputMaskNames(), outputImageName, new OutputMaskNames(), null);
        }
    }

}

using System.Collections.Generic;
using System;
using System.Globalization;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Implements TransformBase Class for image arithmetic transforms"
    /// </summary>
    public abstract class ArithmeticTransformBase : TransformBase
    {
        /// <summary>
        /// Message used when the parameters do not match the transform
        /// </summary>
        private const string TransformParametersExceptionMessage = "Transform parameters do not match transform";

        /// <summary>
        /// Message used when a source image is missing
        /// </summary>
        private const string MissingSourceImageExceptionMessage = "The specified source image [{0}] does not exist";

        /// <summary>
        /// Message used when a source image cannot be converted
        /// </summary>
        private const string ConversionExceptionMessage = "Arithmetic source image must be convertible to a 16-bit image";

        /// <summary>
        /// Message used when the source image sizes differ
        /// </summary>
        private const string SizeMismatchExceptionMessage = "The sizes of the two source images do not match";

        /// <summary>
        /// Initializes a new instance of the ArithmeticTransformBase class.
        /// </summary>
        /// <param name="uniqueId">The unique id of the transform.</param>
        /// <param name="displayName">The display name of the transform.  This will also be used in historical information.</param>
        /// <param name="version">version</param>
        protected ArithmeticTransformBase(string uniqueId, string displayName, int version)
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
        public override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            base.Run(parameters, sourceData, resultData);

            MultipleInputImageNames imageNames = parameters.InputImageNames as MultipleInputImageNames;
            SingleOutputImageName resultImageName = parameters.OutputImageNames as SingleOutputImageName;

            // One image serves constant operations and two serve image-to-image operations; any
            // other count, or the wrong name types, is rejected before any data is read.
            if (imageNames == null || resultImageName == null || imageNames.Count < 1 || imageNames.Count > 2)
            {
                throw new ArgumentException(TransformParametersExceptionMessage);
            }

            Pixels sourcePixelsA;
            Pixels sourcePixelsB = null;
            // Only the first image's metadata is kept and attached to the result.
            PlaneMetadata planeMetadata;

            string sourceImageNameOne = imageNames[0].GetValue();
            sourceData.GetSourcePixelsData(sourceImageNameOne, out sourcePixelsA, out planeMetadata);
            if (sourcePixelsA == null)
            {
                throw new TransformFunctionException(string.Format(CultureInfo.CurrentCulture, MissingSourceImageExceptionMessage, sourceImageNameOne));
            }

            PlaneMetadata discardedMetadata;
            if (imageNames.Count == 2)
            {
                string sourceImageNameTwo = imageNames[1].GetValue();
                sourceData.GetSourcePixelsData(sourceImageNameTwo, out sourcePixelsB, out discardedMetadata);
                if (sourcePixelsB == null)
                {
                    throw new TransformFunctionException(string.Format(CultureInfo.CurrentCulture, MissingSourceImageExceptionMessage, sourceImageNameTwo));
                }
                // Only width and height must match; bit depth may differ because both images are
                // brought to 8 or 16 bits below.
                if (sourcePixelsA.Width != sourcePixelsB.Width || sourcePixelsA.Height != sourcePixelsB.Height)
                {
                    throw new ArgumentException(SizeMismatchExceptionMessage);
                }
            }

            ////Convert sources to 16-bit
            sourcePixelsA = this._ConvertSourcePixels(sourcePixelsA);
            // B stays null for single-image transforms, so every later use of it is guarded.
            if (sourcePixelsB != null)
            {
                sourcePixelsB = this._ConvertSourcePixels(sourcePixelsB);
            }

            ///// Create thr result buffer
            Pixels16 resultPixels = new Pixels16(sourcePixelsA.Width, sourcePixelsA.Height);

            // Holds are taken before the try and released in reverse order in finally, so each
            // Hold pairs with exactly one Release.
            resultPixels.Hold();
            sourcePixelsA.Hold();
            if(sourcePixelsB != null)
            {
                sourcePixelsB.Hold();
            }

            try
            {
                if (this.ProtectedRun(parameters, sourcePixelsA, sourcePixelsB, resultPixels))
                {
                    // The result is added to the sink only on success, so a failed run never
                    // writes a partial image.
                    resultData.AddResultPixelsData(resultImageName.ResultImage.GetValue(), resultPixels, planeMetadata);
                }
                else
                {
                    // A false ProtectedRun, including the base default, surfaces as an exception
                    // with an empty message.
                    throw new ArgumentException(string.Empty);
                }
            }
            finally
            {
                if (sourcePixelsB != null)
                {
                    sourcePixelsB.Release();
                }
                sourcePixelsA.Release();
                resultPixels.Release();
            }
        }

        /// <summary>
        /// Converts pixels to 16 bit pixels
        /// </summary>
        /// <param name="source">The data for converting pixels.</param>
        /// <returns>Converted pixels</returns>
        private Pixels _ConvertSourcePixels(Pixels source)
        {
            // Null passes through so the optional second image needs no separate check.
            if (source == null)
            {
                return null;
            }

            // 8-bit data is returned as is, not widened, so subclasses must accept both 8- and
            // 16-bit sources.
            if (source.BitDepth == 8 || source.BitDepth == 16)
            {
                return source;
            }

            //// It has to be converted to 16-bit.
            source.Hold();
            Pixels16 converted;
            // The source is released even if the conversion throws.
            try
            {
                converted = PixelOperations.ConvertAnyBitPixelsTo16BitPixels(source) as Pixels16;
            }
            finally
            {
                source.Release();
            }

            // A null from the conversion or from the cast to Pixels16 both end here.
            if (converted == null)
            {
                throw new TransformFunctionException(ConversionExceptionMessage);
            }

            return converted;
        }

        /// <summary>
        /// Run the transform.  This is in addition to the transform specific processing.
        /// </summary>
        /// <param name="parameters">The transform parameters.  They must pass IsValidParameterList.</param>
        /// <param name="sourcePixelsA">Source pixels A.</param>
        /// <param name="sourcePixelsB">Source pixels B.</param>
        /// <param name="resultPixels">The data sink for the result pixels.</param>
        /// <returns>boolean result</returns>
        [System.CLSCompliant(false)]
        protected virtual bool ProtectedRun(TransformParameters parameters, Pixels sourcePixelsA, Pixels sourcePixelsB, Pixels16 resultPixels)
        {
            // Base default reports failure, so a subclass that does not override this always
            // throws in Run.
            return false;
        }

        /// <summary>
        /// Helper function for creating TransformParameters.
        /// </summary>
        /// <param name="inputParameters">The input parameters.</param>
        /// <param name="sourceImageDisplayName">The default value of the input image.</param>
        /// <param name="sourceImage2DisplayName">The default value of the second input image.</param>
        /// <param name="transformDisplayName">The output image default value.</param>
        /// <returns>The new TransformParameters class</returns>
        protected TransformParameters CreateInputParameters(InputParametersBase inputParameters, string sourceImageDisplayName, string sourceImage2DisplayName, string transformDisplayName)
        {
            // An empty or null second name yields a one-image list, which Run treats as a constant
            // operation.
            List<string> imageNames = new List<string> { sourceImageDisplayName };
            if (!string.IsNullOrEmpty(sourceImage2DisplayName))
            {
                imageNames.Add(sourceImage2DisplayName);
            }
            MultipleInputImageNames inputImageNames = new MultipleInputImageNames(imageNames, transformDisplayName);

            SingleOutputImageName outputImageName = new SingleOutputImageName(transformDisplayName);
            return new TransformParameters(this.Properties.DisplayName, this.UniqueId, this.Version, inputParameters, inputImageNames, new InputMaskNames(), outputImageName, new OutputMaskNames(), null);
        }
    }
}

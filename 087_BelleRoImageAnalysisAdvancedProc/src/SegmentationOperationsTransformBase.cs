using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// The abstract base class that incorporates a Segmentation transform (that takes an input image).
    /// </summary>
    public abstract class SegmentationOperationsTransformBase : TransformBase
    {
        /// <summary>
        /// A simple constructor that initializes the object with the given data.
        /// </summary>
        /// <param name="id">The id of the transform.</param>
        /// <param name="displayName">The display name of the transform.</param>
        /// <param name="version">The version of the transform.</param>
        protected SegmentationOperationsTransformBase(string id, string displayName, int version)
            : base(id, version)
        {
            // Every segmentation transform gets the same property flags and an empty name list;
            // subclasses only supply the id, display name and version.
            Properties = new TransformBaseProperties(displayName, version, false, true, new List<string>(), 
                true, false, false, false);
        }

        #region Transform Virtual Functions

        /// <summary>
        /// Runs the transform.
        /// </summary>
        /// <param name="parameters">input parameters.</param>
        /// <param name="sourceData">The source data of the transform.</param>
        /// <param name="resultData">Working data to be read and written by the transform.</param>
        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule", Justification = "Call is made in the onError lambda method.")]
        public override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            // The base run comes first so its handling of the parameters happens before the image
            // and mask names are read.
            base.Run(parameters, sourceData, resultData);

            // Only the first input image and the first output mask are used; any further names are
            // ignored.
            InputImageNames inputImageNames = parameters.InputImageNames;
            if (inputImageNames.Count < 1)
            {
                throw new ArgumentException("too few input images");
            }

            OutputMaskNames outputMaskNames = parameters.OutputMaskNames;
            if (outputMaskNames.Count < 1)
            {
                throw new ArgumentException("too few output images");
            }

            // In case the image is in floating point format, do a linear clamping to its 16-bit format.
            Pixels image;
            PlaneMetadata planeMetadata;
            // The plane metadata read here is attached to the output mask, so the mask keeps the
            // source plane's metadata.
            sourceData.GetSourcePixelsData(inputImageNames[0].GetValue(), out image, out planeMetadata);
            // 8-bit and 16-bit images go to the native routine unchanged; every other depth is
            // converted to 16-bit first.
            if (image.BitDepth != 8 && image.BitDepth != 16)
            {
                // Each of the three conversion failures is reported as recoverable and then
                // rethrown as a transform failure with the original exception as its cause.
                Action<Exception> onError = ex =>
                {
                    ExceptionReporter.HandleException(ex, ExceptionStatus.Recoverable);
                    throw new TransformFunctionException("Segmentation source image must be convertible to a 16 bit image", ex);
                };
                try
                {
                    image = PixelOperations.ConvertAnyBitPixelsTo16BitPixels(image) as Pixels16;
                }
                catch (ArgumentException ex)
                {
                    onError(ex);
                }
                catch (ImageArithmeticFailureException ex)
                {
                    onError(ex);
                }
                catch (NotSupportedException ex)
                {
                    onError(ex);
                }
            }

            // Setup the region plane
            var regionPlane = new Pixels16(image.Width, image.Height);

            // Both planes are held while native code works on their raw pixel buffers and are
            // released only after the mask is built.
            image.Hold();
            regionPlane.Hold();

            bool ret = ProtectedRun(parameters, sourceData,
                image.PixelData, image.Width, image.Height, image.BitDepth,
                regionPlane.PixelData, regionPlane.Width, regionPlane.Height, regionPlane.BitDepth);

            // Add the result to the outputImage
            if (ret)
            {
                // The mask has the region plane's size, which always matches the source image,
                // since the region plane is created from it.
                var segmentedResult = PlaneSegmentation.Create(regionPlane.Width, regionPlane.Height);

                // Held while being added to the result and released afterwards, so the result sink
                // takes its own hold if it keeps the mask.
                segmentedResult.Hold();

                segmentedResult.AddBinaryCellMask(regionPlane);

                resultData.AddResultSegmentationData(outputMaskNames[0].GetValue(), segmentedResult, planeMetadata);

                segmentedResult.Release();
            }
            else
            {
                // The native routine reports only true or false, so the message can only suggest a
                // likely cause.
                var errorString = String.Format(CultureInfo.InvariantCulture,
                    "Fail to run Transform {0}, probably due to out of memory error", Properties.DisplayName);
                throw new TransformFunctionException(errorString);
            }

            image.Release();
            regionPlane.Release();
        }
        #endregion

        #region Virtual unsafe functions

        /// <summary>

        /// Runs the transform.
        /// </summary>
        /// <param name="parameters">The input parameters.</param>
        /// <param name="sourceData">The source data to be read and written by the transform, for internal use only.</param>
        /// <param name="sourcePixels">The input pixel data to be used by the transform.</param>
        /// <param name="sourceWidth">The width of the input pixel data to be used by the transform.</param>
        /// <param name="sourceHeight">The height of the input pixel data to be used by the transform.</param>
        /// <param name="sourceDepth">The bit depth of the input pixel data to be used by the transform.</param>
        /// <param name="resultPixels">The output pixel data.</param>
        /// <param name="resultWidth">The width of the output pixel data.</param>
        /// <param name="resultHeight">The height of the output pixel data.</param>
        /// <param name="resultDepth">The bit depth of the output pixel data.</param>
        /// <returns>True if successful, false otherwise.</returns>
        [CLSCompliant(false)]
#pragma warning disable 1591
        protected virtual unsafe bool ProtectedRun(TransformParameters parameters, IDataSource sourceData,
            IntPtr sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth,
            IntPtr resultPixels, int resultWidth, int resultHeight, int resultDepth)
        {
            // Subclasses override this; the base always returns false, which makes Run throw.
            return false;
        }
#pragma warning restore 1591
        #endregion
    }
}

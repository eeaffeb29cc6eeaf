/*
 * Shading correction divides an image by a reference image with a DivideImagesTransform, then
 * multiplies the first result by 4095 into a new 16-bit image. CorrectShading takes the reference
 * from the caller. SelfCorrectShading builds its reference by median filtering a 16-bit copy of
 * the image. Both public methods check their input and then share _InternalCorrectShading, which
 * differs between them only in the Constant and Normalize values it is given.
 */
namespace Pellalin.Analysis.Logic
{
    using System;
    using System.Collections.Generic;

    using BelleRo.ImageAnalysis.AdvancedProcessing;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Image.Arithmetic;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// Helpers for shading correction of acquired images.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// Kernel size handed to the down-sample median filter that builds the background for
        /// self-correction.
        /// </summary>
        private const int _ShadingKernelSize = 101;
        /// <summary>
        /// Passed as the divide transform's Constant input during self-correction, where Normalize
        /// is turned off; CorrectShading passes 1 with Normalize on instead.
        /// </summary>
        private const double _SelfCorrectionNormalizationLevel = 2000d;

        /// <summary>
        /// Corrects the shading of an image by dividing it by a reference image.
        /// </summary>
        /// <param name="original">The image to correct.</param>
        /// <param name="reference">The reference shading image.</param>
        /// <returns>The corrected 16 bit image.</returns>
        public static Pixels CorrectShading(Pixels original, Pixels reference)
        {
            if (original == null)
            {
                throw new ArgumentNullException("original");
            }

            if (reference == null)
            {
                throw new ArgumentNullException("reference");
            }

            return _InternalCorrectShading(original, reference, 1d, true);
        }

        /// <summary>
        /// Feeds original and reference to the transform through an in-memory source, collects
        /// output 0 from the sink, and rescales it into a fresh Pixels16 of the same width and
        /// height.
        /// </summary>
        private static Pixels _InternalCorrectShading(Pixels original, Pixels reference, double inputConstant, bool inputNormalize)
        {
            var transform = new DivideImagesTransform();
            var parameters = transform.CreateDefaultParameterList();

            var normalize = (IValue)parameters.InputParameters["Normalize"];
            normalize.Value = inputNormalize;
            var constant = (IValue)parameters.InputParameters["Constant"];
            constant.Value = inputConstant;

            // These names link the parameter list to the data source: the same strings are read
            // back below, so original is always input 0 and reference is input 1.
            parameters.InputImageNames[0].SetValue("Source0");
            parameters.InputImageNames[1].SetValue("Source1");

            var source = new SimpleDataSource();
            source.AddSourcePixels((string)parameters.InputImageNames[0].Value, original, new PlaneMetadata(new Dictionary<string, object>()));
            source.AddSourcePixels((string)parameters.InputImageNames[1].Value, reference, new PlaneMetadata(new Dictionary<string, object>()));

            var sink = new SimpleDataSink();
            // The transform has to be initialized against the catalog before Run is called.
            transform.Initialize(TransformCatalog.Catalog, null);
            transform.Run(parameters, source, sink);

            var result = sink.GetResultPixels(0);
            var output = new Pixels16(result.Width, result.Height);
            // Multiplies every pixel of the divide result by 4095 and writes the product into the
            // 16-bit output.
            PixelOperations.PerformArithmeticOperation(result, null, 4095d, output, ImageArithmeticOperationType.MultiplyImage, false);
            return output;
        }

        /// <summary>
        /// Corrects the shading of an image using a median filtered copy of itself as the reference.
        /// </summary>
        /// <param name="originalPixels">The image to correct.</param>
        /// <returns>The corrected 16 bit image.</returns>
        public static unsafe Pixels SelfCorrectShading(Pixels originalPixels)
        {
            if (originalPixels == null)
            {
                throw new ArgumentNullException("originalPixels");
            }

            var width = originalPixels.Width;
            var height = originalPixels.Height;
            var background = Pixels.Factory(width, height, 16);
            // The image is converted to 16 bits whatever its depth; if the result is not a
            // Pixels16, the cast yields null and the method throws.
            var pixels16 = PixelOperations.ConvertAnyBitPixelsTo16BitPixels(originalPixels) as Pixels16;
            if (pixels16 == null)
            {
                throw new PellalinAnalysisAppLogicFailureException("Error trying to perform shading correction");
            }

            // Reads the 16-bit copy and writes a same-sized 16-bit background through raw
            // pointers; a false return falls through to the exception below.
            if (AdvancedProcessingLibraryManager.FilterLibrary.DownSampleMedianFilter(pixels16.PixelData.ToPointer(), width, height, pixels16.BitDepth, background.PixelData.ToPointer(), width, height, 16, _ShadingKernelSize))
            {
                // The 16-bit copy is corrected, not originalPixels, with the filtered background
                // as the reference.
                return _InternalCorrectShading(pixels16, background, _SelfCorrectionNormalizationLevel, false);
            }

            throw new PellalinAnalysisAppLogicFailureException("Error trying to perform shading correction");
        }
    }
}

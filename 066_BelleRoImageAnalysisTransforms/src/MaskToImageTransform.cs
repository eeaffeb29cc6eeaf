namespace BelleRo.ImageAnalysis.Transforms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// Class that converts a mask into an image
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MaskToImageTransform : TransformBase
    {
        /// <summary>
        /// Version number of this transform
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// ID of the input mask name
        /// </summary>
        private const string InputMaskId = "InputMask";

        /// <summary>
        /// Initializes a new instance of the MaskToImageTransform class
        /// </summary>
        public MaskToImageTransform()
            : base("Transform.MaskToImage", _version)
        {
            // This transform runs automatically, and its output cannot be removed.
            Properties = new TransformBaseProperties(
                                                     UserStrings.MaskToImageTransformName,
                                                     _version,
                                                     true,                 // AcceptsSegmentation
                                                     false,                // ProducesSegmentation
                                                     new List<string>(),   // ObjectMeasurementColumnNames
                                                     false,                // AcceptsPixels
                                                     true,                 // ProducesPixels
                                                     false,                // IsAdditionalPlaneAllowed
                                                     false);               // RenumberObjectID
        }

        /// <summary>
        /// CreateDefaultParameterList 
        /// </summary>
        /// <returns>default set of parameters for this transform</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // The parameter set is labelled with the simple threshold display name rather than
            // this transform's own name.
            base.CreateDefaultParameterList();

            var inputParams = new MaskToImageInputParameters();
            var inputNames = new InputImageNames();

            // InputMask
            var maskInputNames = new MaskToImageInputMask();

            // OutputImage
            var imageOutputNames = new MaskToImageOutputImage();

            var transformParameters = new TransformParameters(
                                                              UserStrings.SimpleThresholdDisplayName,
                                                              UniqueId,
                                                              _version,
                                                              inputParams,
                                                              inputNames,
                                                              maskInputNames,
                                                              imageOutputNames,
                                                              new OutputMaskNames());

            return transformParameters;
        }

        /// <summary>
        /// Run method for this transform
        /// </summary>
        /// <param name="parameters">parameters for the transform</param>
        /// <param name="sourceData">input data</param>
        /// <param name="resultData">output data</param>
        public override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            base.Run(parameters, sourceData, resultData);

            // InputMask
            var maskInputNames = parameters.InputMaskNames as MaskToImageInputMask;
            if (maskInputNames == null)
            {
                throw new ArgumentException("Parameters do not match transform");
            }

            PlaneSegmentation segmentation;
            PlaneMetadata metadata;
            sourceData.GetSourceSegmentationData(maskInputNames.InputMask.GetValue(), out segmentation, out metadata);
            if (segmentation == null)
            {
                // Should never get here, but making sure
                throw new TransformFunctionException("Cannot run MaskToImage if object segmentation is null");
            }

            // Hold is called inside the try block, so the finally block calls Release even if Hold
            // itself throws.
            try
            {
                // Hold segmentation
                segmentation.Hold();

                // Get mask that we are filling with unique values for each unique cell in the image
                Pixels mask = segmentation.GetBinaryMask();

                // Use a pixels16 to save some bitdepth, although the actual values we want to get back
                // are bit32, so we will need to pay attention to image size....
                var resultPixels = new Pixels16(mask.Width, mask.Height);
                // The binary mask is copied into 16-bit pixels; any mask values above the 16-bit
                // range depend on how CopyFrom converts them.
                resultPixels.CopyFrom(mask);
                // The result carries empty metadata, so no calibration from the input travels with
                // the image.
                resultData.AddResultPixelsData(parameters.OutputImageNames[0].GetValue(), resultPixels, new PlaneMetadata(new Dictionary<string, object>()));
            }
            finally
            {
                // Release our pin
                segmentation.Release();
            }
        }

        /// <summary>
        /// Defines input mask names
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class MaskToImageInputMask : InputMaskNames
        {
            /// <summary>
            /// Gets the source mask
            /// </summary>
            public ValueParameter<string> InputMask
            {
                get
                {
                    return this[0];
                }
            }

            /// <summary>
            /// Initializes a new instance of the MaskToImageInputMask class
            /// </summary>
            public MaskToImageInputMask()
            {
                // The mask input starts out set to the default source mask name.
                this.AddName(InputMaskId,
                             UserStrings.MaskToImageMaskName,
                             UserStrings.MaskToImageMaskName,
                             DefaultSourceMaskName);
            }
        }

        /// <summary>
        /// Defines output image names
        /// </summary>
        private class MaskToImageOutputImage : OutputImageNames
        {
            /// <summary>
            /// Image id for the result image
            /// </summary>
            private const string _resultId = "Mast to Image";

            /// <summary>
            /// Initializes a new instance of the MaskToImageOutputImage class
            /// </summary>
            public MaskToImageOutputImage()
            {
                this.AddName(
                             _resultId,
                             UserStrings.MaskToImageTransformName,
                             UserStrings.MaskToImageTransformName,
                             UserStrings.MaskToImageTransformName);
            }
        }

        /// <summary>
        /// Input parameters for this class
        /// </summary>
        private class MaskToImageInputParameters : InputParametersBase
        {
        }
    }
}

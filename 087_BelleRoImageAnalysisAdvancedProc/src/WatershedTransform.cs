#pragma warning disable 1591

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// Segment by watershed
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WatershedTransform : SegmentationOperationsTransformBase
    {
        private const int _version = 1;

        #region [Constructors]
        /// <summary>
        /// initializes a new instance of the WatershedTransform class
        /// </summary>
        public WatershedTransform()
            : base("AdvancedProcessing.WatershedId", UserStrings.WatershedTransformName, _version)
        {
            // Lets this transform take a segmentation as input, which is what the marker mask is
            // read as.
            Properties.AcceptsSegmentation.SetValue(true);
        }        
        #endregion //Constructors

        #region [Public Methods and Operators]
        /// <summary>
        /// Create the default parameters.
        /// </summary>
        /// <returns>The default parameters.</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();

            InputImageNames inputImageNames = new SingleInputImageName(
                    UserStrings.WatershedTransformInputImageName,
                    UserStrings.WatershedTransformName);
            // The marker mask gives the seeds from which the watershed grows regions.
            InputMaskNames inputMaskNames = new SingleInputMaskName(
                          UserStrings.WatershedTransformMarkerName,
                          UserStrings.WatershedTransformName);
            OutputMaskNames outputMaskNames = new SingleOutputMaskName(
                    UserStrings.WatershedTransformName);

            return new TransformParameters(
                Properties.DisplayName,
                this.UniqueId, 
                Version,
                new NoInputParameters(),
                inputImageNames, 
                inputMaskNames, 
                new OutputImageNames(),
                outputMaskNames);
        }        
        #endregion

        #region [Protected Methods]
        /// <summary>
        /// Call the specific transformation function.
        /// </summary>
        /// <param name="parameters">The transform parameters.</param>
        /// <param name="sourceData">The data source.</param>
        /// <param name="sourcePixels">The source pixels pointer.</param>
        /// <param name="sourceWidth">The source image width.</param>
        /// <param name="sourceHeight">The source image height.</param>
        /// <param name="sourceDepth">The depth of the source pixels(bit depth, eg 8)</param>
        /// <param name="resultPixels">The result pixels pointer.</param>
        /// <param name="resultWidth">The result image width.</param>
        /// <param name="resultHeight">The result image height.</param>
        /// <param name="resultDepth">The depth of the result pixels. (bit depth, eg 8).</param>
        /// <returns>A value indicating whether the transform is successful or not.</returns>
        [CLSCompliant(false)]
        protected override unsafe bool ProtectedRun(
            TransformParameters parameters,
            IDataSource sourceData,
                    IntPtr sourcePixels,
                    int sourceWidth,
                    int sourceHeight,
                    int sourceDepth,
                    IntPtr resultPixels,
                    int resultWidth,
                    int resultHeight,
                    int resultDepth)
        {
            // Src is the input names, Dst is the output names
            SingleInputMaskName inputSrcNames = parameters.InputMaskNames as SingleInputMaskName;

            // The marker must be declared as a single input mask; any other InputMaskNames type is
            // rejected.
            if (inputSrcNames == null)
            {
                throw new ArgumentException("Invalid input parameters");
            }

            PlaneMetadata metadata;
            PlaneSegmentation segmentation;

            ////  get input mask
            sourceData.GetSourceSegmentationData(
                        inputSrcNames[0].GetValue(),
                        out segmentation,
                        out metadata);

            if (segmentation == null)
            {
                throw new ArgumentException("source marker is null");
            }
            
            // The marker's cell map supplies the seed labels for the native call.
            Pixels segmentationPixels = segmentation.GetCellMap();

            if (segmentationPixels == null)
            {
                throw new ArgumentException("segmentationPixels is null");
            }

            // Held so the marker buffer stays in place during the native call; unlike the keep and
            // remove transforms, an exception in the call skips the Release.
            segmentationPixels.Hold();

            // Invoke watershed transform
            bool retVal = AdvancedProcessingLibraryManager.SegmentationLibrary.WatershedSegmentation(
                    sourcePixels.ToPointer(),
                    sourceWidth,
                    sourceHeight,
                    sourceDepth,
                    segmentationPixels.PixelData.ToPointer(),
                    sourceWidth,
                    sourceHeight,
                    sourceDepth,
                    resultPixels.ToPointer(),
                    resultWidth,
                    resultHeight,
                    resultDepth,
                    true);

            segmentationPixels.Release();

            return retVal;
        }
        #endregion
    }
}

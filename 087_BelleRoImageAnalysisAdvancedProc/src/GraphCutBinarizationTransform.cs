namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;

    #region GraphCutBinarizationTransform    
    /// <summary>
    /// Binarizes an image by graph cut.
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class GraphCutBinarizationTransform : SegmentationOperationsTransformBase
    {
        private const int _version = 1;

        #region [Constructors]
        /// <summary>
        /// Initializes a new instance of the GraphCutBinarizationTransform class.
        /// </summary>
        public GraphCutBinarizationTransform()
            : base("AdvancedProcessing.GraphCutBinarization", 
            UserStrings.GraphCutBinarizationTransformName,
            _version)
        {
        }    
        #endregion //Constructors

        #region [Public Methods and Operators]
        /// <summary>
        /// Create the default parameters.
        /// </summary>
        /// <returns>The default parameters.</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // The base call's return value is discarded; only its side effects are kept.
            base.CreateDefaultParameterList();

            InputImageNames inputImageNames = new SingleInputImageName(
                           UserStrings.GraphCutTransformInputImageName,
                           UserStrings.GraphCutBinarizationTransformName);
            OutputMaskNames outputMaskNames = new SingleOutputMaskName(
                    UserStrings.GraphCutBinarizationTransformName);

            return new TransformParameters(
                Properties.DisplayName,
                this.UniqueId, 
                Version,
                new NoInputParameters(),
                inputImageNames, 
                new InputMaskNames(),
                new OutputImageNames(),
                outputMaskNames);      
        }
        #endregion

        #region [Protected Methods]
        /// <summary>
        /// Call the specific transform function
        /// </summary>
        /// <param name="parameters">Contains all the necessary input and output parameters.</param>
        /// <param name="sourceData">Provides access to the source data.</param>
        /// <param name="sourcePixels">The source pixels pointer.</param>
        /// <param name="sourceWidth">The width of the source image, in pixels.</param>
        /// <param name="sourceHeight">The height of the source image, in pixels.</param>
        /// <param name="sourceDepth">The bit depth of the source image.</param>
        /// <param name="resultPixels">The result pixels pointer.</param>
        /// <param name="resultWidth">The width of the result image, in pixels.</param>
        /// <param name="resultHeight">The height of the result image, in pixels.</param>
        /// <param name="resultDepth">The bit depth of the result image.</param>
        /// <returns>True if the transform is successful, false if it failed.</returns>
        [CLSCompliant(false)]
        protected override unsafe bool ProtectedRun(
            TransformParameters parameters,
            IDataSource sourceData,
            System.IntPtr sourcePixels,
            int sourceWidth,
            int sourceHeight,
            int sourceDepth,
            System.IntPtr resultPixels,
            int resultWidth,
            int resultHeight,
            int resultDepth)
        {
            
            // Src is the input names, Dst is the output names
            InputImageNames inputSrcNames = parameters.InputImageNames;      
            PlaneMetadata metadata;
            Pixels imagePixels;
            // Only the input image name is looked up here; the pixels already arrive through
            // sourcePixels.
            sourceData.GetSourcePixelsData(inputSrcNames[0].GetValue(), out imagePixels, out metadata);
            
            // No parameters are passed: the binarization takes only the image and the result
            // buffer.
            return AdvancedProcessingLibraryManager.SegmentationLibrary.GraphCutBinarization(
                    sourcePixels.ToPointer(),
                    sourceWidth,
                    sourceHeight,
                    sourceDepth,
                    resultPixels.ToPointer(),
                    resultWidth,
                    resultHeight,
                    resultDepth);
        }
        #endregion           
    }
    #endregion    
}

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;

    #region GrowObjectsTransform
    /// <summary>
    /// Grow objects.
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class GrowObjectsTransform : MaskProcessingTransformBase
    {
        private const int _version = 1;

        #region [Constructors]
        /// <summary>
        /// Initializes a new instance of the GrowObjectsTransform class.
        /// </summary>
        public GrowObjectsTransform()
            : base("AdvancedProcessing.GrowObjects", UserStrings.GrowObjectsTransformName, _version)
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
            base.CreateDefaultParameterList();

            TransformParameters transformParameters = this.CreateSingleInputMaskParameters(
                    new GrowObjectsInputParameters(),
                    UserStrings.GrowObjectsTransformName);

            return transformParameters;
        }
        #endregion

        #region [Methods]
        /// <summary>
        /// Call the specific binary transform function.
        /// </summary>
        /// <param name="parameters">Contains all the necessary input and output parameters.
        /// parameters are for the entire overlay description.</param>
        /// <param name="sourceData">Provides access to the source data.</param>
        /// <param name="resultPixels">The result pixels pointer.</param>
        /// <param name="resultWidth">The width of the result image, in pixels.</param>
        /// <param name="resultHeight">The height of the result image, in pixels.</param>
        /// <param name="resultDepth">The bit depth of the result image.</param>
        /// <returns>True if the transform is successful, false if it failed.</returns>
        [CLSCompliant(false)]
        protected internal override unsafe bool ProtectedRun(
                    TransformParameters parameters,
                    IDataSource sourceData,
                    void* resultPixels,
                    int resultWidth,
                    int resultHeight,
                    int resultDepth)
        {
            GrowObjectsInputParameters inputParameters = parameters.InputParameters as GrowObjectsInputParameters;

            // Any InputMaskNames that is not a SingleInputMaskName gives null here.
            SingleInputMaskName maskNames = parameters.InputMaskNames as SingleInputMaskName;      

            // Grow distance in pixels as given, default 3; 0 is allowed.
            int distance = inputParameters.Distance.GetValue();

            // do transform
            PlaneMetadata metadata1;
            PlaneSegmentation segmentation1;
            sourceData.GetSourceSegmentationData(maskNames[0].GetValue(), out segmentation1, out metadata1);

            if (segmentation1 == null)
            {
                throw new System.ArgumentException("source segmentation is null");
            }

            // The cell map's own size and depth are passed, so the mask need not match the
            // result's size at this call.
            Pixels segmentationPixels1 = segmentation1.GetCellMap();

            // Held only for the native call and released right after; an exception in the call
            // skips the Release.
            segmentationPixels1.Hold();

            bool retVal = AdvancedProcessingLibraryManager.BinaryProcessingLibrary.BinaryGrow(
                                segmentationPixels1.PixelData.ToPointer(),
                                segmentationPixels1.Width,
                                segmentationPixels1.Height,
                                segmentationPixels1.BitDepth,
                                resultPixels,
                                resultWidth,
                                resultHeight,
                                resultDepth,
                                distance,
                                false,
                                true);

            segmentationPixels1.Release();
            return retVal;
        }
        #endregion  
        
        /// <summary>
        /// GrowObjectsTransform InputParameter
        /// </summary>
        [SuppressMessage(
            "Microsoft.Naming",
            "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class GrowObjectsInputParameters : InputParametersBase
        {
            #region [Constants]
            private const string _distanceParameterID = "Distance";
            #endregion

            #region Properties
            ///<summary>
            /// Gets the distance the object will grow.
            ///</summary>
            public ValueParameter<int> Distance
            {
                get;
                private set;
            }
           #endregion

            #region [Constructors]
            /// <summary>
            /// Initializes a new instance of the GrowObjectsInputParameters class.
            /// </summary>
            public GrowObjectsInputParameters()
            {
                this.Distance = ValueParameter<int>.Create(
                    this,
                    _distanceParameterID,
                    UserStrings.GrowObjectsDistanceDisplayName,
                    UserStrings.GrowObjectsDistanceDescription,
                    Facets.DefaultFlags,
                    3,
                    new FixedLimitInt(0, int.MaxValue));
            }
            #endregion //Constructors
        }
    }
    #endregion
}

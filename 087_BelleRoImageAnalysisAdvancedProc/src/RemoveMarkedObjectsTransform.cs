namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;

    #region RemoveMarkedObjectsTransform

    /// <summary>
    /// Remove objects in source image that overlap mask object.
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RemoveMarkedObjectsTransform : MaskProcessingTransformBase
    {
        private const int _version = 1;

        #region [Constructors]
        /// <summary>
        /// Initializes a new instance of the RemoveMarkedObjectsTransform class.
        /// </summary>
        public RemoveMarkedObjectsTransform()
            : base("AdvancedProcessing.RemoveMarkedObjects", UserStrings.RemoveMarkedObjectsTransformName, _version)
        {
            // Extra input planes are allowed beyond the source and marker masks.
            Properties.AllowAdditionalPlanes.SetValue(true);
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

            // Order matters: the first mask is the objects to filter and the second is the marker.
            List<string> names = new List<string>() { UserStrings.RemoveMarkedObjectsSourceImageName, UserStrings.RemoveMarkedObjectsMarkerImageName };
            TransformParameters transformParameters = this.CreateMultipleInputMaskParameters(
                    new NoInputParameters(),
                    names,
                    UserStrings.RemoveMarkedObjectsTransformName);

            return transformParameters;
        }
        #endregion

        #region [Methods]
        /// <summary>
        /// Call the specific binary transform function.
        /// </summary>
        /// <param name="parameters">Contains all the necessary input and output parameters.
        /// Parameters are for the entire overlay description.</param>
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
            // Src is the input names, Dst is the output names
            InputMaskNames inputSrcNames = parameters.InputMaskNames;

            // Needs at least the source and the marker mask; any masks after the second are
            // ignored.
            if (inputSrcNames.Count < 2)
            {
                throw new ArgumentException("too few input masks");
            }

            PlaneMetadata metadata1;
            PlaneSegmentation segmentation1;
            PlaneMetadata metadata2;
            PlaneSegmentation segmentation2;
            
            // get input mask
            sourceData.GetSourceSegmentationData(inputSrcNames[0].GetValue(), out segmentation1, out metadata1);
            if (segmentation1 == null)
            {
                throw new System.ArgumentException("source segmentation1 is null");
            }

            Pixels segmentationPixels1 = segmentation1.GetCellMap();

            if (segmentationPixels1 == null)
            {
                throw new System.ArgumentException("segmentationPixels is null");
            }

            // get input mask
            sourceData.GetSourceSegmentationData(inputSrcNames[1].GetValue(), out segmentation2, out metadata2);
            if (segmentation2 == null)
            {
                throw new System.ArgumentException("Marker segmentation is null");
            }

            Pixels segmentationPixels2 = segmentation2.GetCellMap();

            if (segmentationPixels2 == null)
            {
                throw new System.ArgumentException("markerSegmentationPixels is null");
            }

            bool retVal;

            // Hold the source and marker pixels during the native call
            try
            {
                // Hold and Release sit in try/finally so both buffers are released even if the
                // native call throws.
                segmentationPixels1.Hold();
                segmentationPixels2.Hold();

                // The final false removes the source objects that touch a marker object;
                // KeepMarkedObjectsTransform passes true to keep them instead.
                retVal = AdvancedProcessingLibraryManager.BinaryProcessingLibrary.KeepOrRemoveMarkerObjects(
                                    segmentationPixels1.PixelData.ToPointer(),
                                    segmentationPixels1.Width,
                                    segmentationPixels1.Height,
                                    segmentationPixels1.BitDepth,
                                    segmentationPixels2.PixelData.ToPointer(),
                                    segmentationPixels2.Width,
                                    segmentationPixels2.Height,
                                    segmentationPixels2.BitDepth,
                                    resultPixels,
                                    resultWidth,
                                    resultHeight,
                                    resultDepth,
                                    false);
            }
            finally
            {
                segmentationPixels1.Release();
                segmentationPixels2.Release();
            }
            return retVal;
        }
        #endregion     
    }
    #endregion
}

/*
 * Fills the holes inside the objects of one input segmentation mask by passing the first input
 * mask's cell map to the native morphology library's Holes routine.
 * MaskProcessingTransformBase.Run allocates the 16-bit result buffer at that cell map's size,
 * calls ProtectedRun here to fill it, and then turns the filled buffer into the output
 * segmentation. This class supplies only the default parameter list and the ProtectedRun body.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using System.ComponentModel.Composition;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.BaseTypes;

    /// <summary>
    /// Exported through MEF as an ITransformFunction with a shared creation policy, so one instance
    /// answers every request from the container; ProtectedRun reads everything it needs from its
    /// arguments and keeps no instance state.
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FillObjectHolesTransform : MaskProcessingTransformBase
    {
        private const int _version = 1;

        public FillObjectHolesTransform()
            : base("AdvancedProcessing.FillObjectHoles", UserStrings.FillObjectHolesTransformName, _version)
        {
        }

        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();
            // The transform has no tuning values, so NoInputParameters is used and the resulting
            // list holds just one input mask slot and one output mask slot.
            var parameters = CreateSingleInputMaskParameters(
                new NoInputParameters(),
                UserStrings.FillObjectHolesTransformName);
            return parameters;
        }

        [CLSCompliant(false)]
        protected internal override unsafe bool ProtectedRun(TransformParameters parameters, IDataSource sourceData, void* resultPixels, int resultWidth, int resultHeight, int resultDepth)
        {
            var inputMasks = parameters.InputMaskNames;
            // Run in the base class makes the same check, so this one only matters when
            // ProtectedRun is called by other code.
            if (inputMasks.Count < 1)
            {
                throw new ArgumentException("too few input masks");
            }

            PlaneSegmentation segmentation;
            PlaneMetadata metadata;
            // Only the first named input mask is read; any further mask names are ignored.
            sourceData.GetSourceSegmentationData(inputMasks[0].GetValue(), out segmentation, out metadata);
            if (segmentation == null)
            {
                throw new ArgumentException("source segmentation1 is null");
            }

            // We can only work with a cell map here
            var segmentationPixels = segmentation.GetCellMap();
            if (segmentationPixels == null)
            {
                throw new ArgumentException("segmentationPixels is null");
            }

            bool retval;
            try
            {
                // Hold is paired with Release in the finally block, so the hold is dropped even if
                // Holes throws.
                segmentationPixels.Hold();
                // Holes writes straight into the buffer Run supplied, and its bool result is
                // returned unchanged; a false result makes Run throw instead of publishing a mask.
                retval = AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.Holes(
                    segmentationPixels.PixelData.ToPointer(),
                    segmentationPixels.Width,
                    segmentationPixels.Height,
                    segmentationPixels.BitDepth,
                    resultPixels,
                    resultWidth,
                    resultHeight,
                    resultDepth,
                    false,
                    false);
            }
            finally
            {
                segmentationPixels.Release();
            }

            return retval;
        }
    }
}

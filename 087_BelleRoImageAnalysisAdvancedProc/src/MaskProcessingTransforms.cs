/*
 * Shared plumbing for transforms that take segmentation masks in and give one segmentation mask
 * out. The three name-list classes give each entry of a display-name sequence a numbered parameter
 * id, counting from 1. MaskProcessingTransformBase builds parameter lists with one or several
 * input masks and exactly one output mask. Its Run checks those parameters, allocates a 16-bit
 * buffer the size of the first input mask's cell map, lets the subclass's ProtectedRun fill it,
 * and stores the buffer as a binary cell mask under the single output mask name.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.BaseTypes;

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MultipleInputMaskNames : InputMaskNames
    {
        /// <summary>
        /// Input mask id format, filled with a 1-based index: three display names give "Source
        /// Mask1", "Source Mask2" and "Source Mask3".
        /// </summary>
        private const string _sourceIdBase = "Source Mask{0}";

        public MultipleInputMaskNames(IEnumerable<string> displayMaskNames, string transformDisplayName)
        {
            int imageIndex = 1;
            foreach (var displayName in displayMaskNames)
            {
                string parameterId = string.Format(CultureInfo.InvariantCulture, _sourceIdBase, imageIndex++);
                // Unlike the two output name lists below, this passes the generated id rather than
                // the display name as the third argument.
                AddName(parameterId, displayName, parameterId, transformDisplayName);
            }
        }
    }

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MultipleOutputImageNames : OutputImageNames
    {
        public MultipleOutputImageNames(IEnumerable<string> displayNames, string transformDisplayName)
        {
            int imageIndex = 1;
            foreach (var displayName in displayNames)
            {
                // Ids are DefaultResultImageName followed by the 1-based index, the same pattern
                // MultipleOutputMaskNames uses for masks.
                string parameterId = string.Format(CultureInfo.InvariantCulture, TransformBase.DefaultResultImageName + "{0}", imageIndex++);
                AddName(parameterId, displayName, displayName, transformDisplayName);
            }
        }
    }

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MultipleOutputMaskNames : OutputMaskNames
    {
        public MultipleOutputMaskNames(IEnumerable<string> displayNames, string transformDisplayName)
        {
            int imageIndex = 1;
            foreach (var displayName in displayNames)
            {
                string parameterId = string.Format(CultureInfo.InvariantCulture, TransformBase.DefaultResultImageName + "{0}", imageIndex++);
                AddName(parameterId, displayName, displayName, transformDisplayName);
            }
        }
    }

    public abstract class MaskProcessingTransformBase : TransformBase
    {
        protected MaskProcessingTransformBase(string id, string displayName, int version)
            : base(id, version)
        {
            // Passes an empty column-name list in the position where the measurement transforms
            // list their result columns.
            Properties = new TransformBaseProperties(displayName, version, true, true, new List<string>(), false, false, false, false);
        }

        /// <summary>
        /// Subclasses call this from their CreateDefaultParameterList override to get one input
        /// mask slot labelled with the transform's display name.
        /// </summary>
        protected TransformParameters CreateSingleInputMaskParameters(InputParametersBase inputParameters, string transformDisplayName)
        {
            var inputMaskNames = new SingleInputMaskName(transformDisplayName);
            return _CreateInputMaskParameters(inputMaskNames, inputParameters, transformDisplayName);
        }

        /// <summary>
        /// Common builder for the single and multiple input cases; the output side is always one
        /// SingleOutputMaskName, the exact type Run later requires.
        /// </summary>
        private TransformParameters _CreateInputMaskParameters(InputMaskNames inputMasks, InputParametersBase inputParameters, string transformDisplayName)
        {
            // Calls the base CreateDefaultParameterList for its initialization check, not the
            // subclass override that called this helper, so the calls do not recurse.
            base.CreateDefaultParameterList();
            var outputMaskNames = new SingleOutputMaskName(transformDisplayName);
            return new TransformParameters(
                    Properties.DisplayName,
                    UniqueId,
                    Version,
                    inputParameters,
                    new InputImageNames(), //needs to pass smth dummy
                    inputMasks,
                    new OutputImageNames(), //needs to pass smth dummy
                    outputMaskNames,
                    null);
        }

        /// <summary>
        /// Each display name becomes one input mask slot. An empty sequence yields no slots, and
        /// Run rejects that with "should at least have one source image".
        /// </summary>
        protected TransformParameters CreateMultipleInputMaskParameters(
            InputParametersBase inputParameters, IEnumerable<string> sourceMaskDisplayNames, string transformDisplayName)
        {
            var inputMaskNames = new MultipleInputMaskNames(sourceMaskDisplayNames, transformDisplayName);
            return _CreateInputMaskParameters(inputMaskNames, inputParameters, transformDisplayName);
        }

        public override unsafe void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            // The base Run is called before any of the mask checks below.
            base.Run(parameters, sourceData, resultData);

            var inputMasks = parameters.InputMaskNames;
            if (inputMasks.Count < 1)
            {
                throw new ArgumentException("mask processing transform should at least have one source image");
            }

            // The "as" cast gives null for any other OutputMaskNames type. Only lists built by
            // _CreateInputMaskParameters pass this check and the count check that follows.
            var outputMasks = parameters.OutputMaskNames as SingleOutputMaskName;
            if (outputMasks == null)
            {
                throw new ArgumentException("parameters do not match transform");
            }

            if (outputMasks.Count != 1)
            {
                throw new ArgumentException("mask processing transform should have one result mask");
            }

            PlaneSegmentation segmentation;
            PlaneMetadata metadata;
            // The first input mask alone sets the result size. For a 640 by 480 cell map, Run
            // allocates a 640 by 480 16-bit buffer and passes its width, height and bit depth to
            // ProtectedRun.
            sourceData.GetSourceSegmentationData(inputMasks[0].GetValue(), out segmentation, out metadata);

            // Create an empty result image
            var segmentationPixels = new Pixels16(segmentation.GetCellMap().Width, segmentation.GetCellMap().Height);
            segmentationPixels.Hold();

            // The subclass writes into the buffer through a raw pointer. The base ProtectedRun
            // returns false, so a subclass that does not override it always ends in the exception
            // branch.
            if (ProtectedRun(parameters, sourceData, segmentationPixels.PixelData.ToPointer(), segmentationPixels.Width, segmentationPixels.Height, segmentationPixels.BitDepth))
            {
                var resultSegmentation = PlaneSegmentation.Create(segmentationPixels.Width, segmentationPixels.Height);
                resultSegmentation.Hold();
                // The filled buffer is added as a binary cell mask to a new segmentation of the
                // same size. That segmentation is then stored under the output mask name together
                // with the source mask's metadata.
                resultSegmentation.AddBinaryCellMask(segmentationPixels);

                resultData.AddResultSegmentationData(outputMasks[0].GetValue(), resultSegmentation, metadata);
                resultSegmentation.Release();
            }
            else
            {
                // A false result from ProtectedRun is reported as an ArgumentException with an
                // empty message.
                throw new ArgumentException(string.Empty);
            }

            segmentationPixels.Release();
        }

        [CLSCompliant(false)]
        protected internal virtual unsafe bool ProtectedRun(TransformParameters parameters, IDataSource sourceData, void* resultPixels, int resultWidth, int resultHeight, int resultDepth)
        {
            return false;
        }
    }
}

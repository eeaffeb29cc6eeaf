/*
 * Shared base for transforms that split one source image into three 16-bit result planes. A
 * subclass's constructor passes its id, version and name here, and its CreateDefaultParameterList
 * calls BaseCreateDefaultParameterList with the three plane names. Its Run calls ColorSeparateRun
 * with a conversion delegate. ColorSeparateRun checks the parameter types, reads the source and
 * allocates three planes the size of the source. It then hands them, with the output names and
 * metadata, to the delegate, which fills them and sends them to the sink; Copy8To16 and Copy16To16
 * serve the delegates' grayscale paths.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>Separate one image into three color component images.</summary>
    /// <example><code source="..\Source\UnitTests\BelleRo.ImageAnalysis.AdvancedProcessing\ColorSeparateRgbTransformTests.cs" region="DescriptionExample"/>
    /// </example>
    public class ColorSeparateBase : TransformBase
    {
        /// <summary>
        /// Declares one input image, no masks and no measurement input, and that the transform
        /// produces both images and measurements; the display name also serves as the description.
        /// </summary>
        protected ColorSeparateBase(string id, int version, string displayName)
            : base(id, version)
        {
            Properties = new TransformBaseProperties(
                displayName, // description
                1, // numberOfInputImages
                false, // requireAllInputImages
                false, // supportsMasks
                new List<string>(), // imagingDomains
                true, // generatesImages
                true, // generatesMeasurements
                false, // usesMeasurements
                false); // generatesThumbnails
        }

        protected TransformParameters BaseCreateDefaultParameterList(
            string result1DisplayName,
            string result2DisplayName,
            string result3DisplayName)
        {
            // The list this returns is discarded; the list handed back is the one built below.
            base.CreateDefaultParameterList();

            // The order of these names is the order the delegates index: element 0 receives the
            // first plane, 1 the second and 2 the third.
            var resultImageNames = new List<string> { result1DisplayName, result2DisplayName, result3DisplayName };
            var multipleOutputImageNames = new MultipleOutputImageNames(resultImageNames, Properties.DisplayName);

            var parameters = new TransformParameters(
                Properties.DisplayName, // description
                UniqueId,
                Version,
                new ColorSeparateInputParameters(), // input parameters
                new SingleInputImageName(Properties.DisplayName), // input image
                new InputMaskNames(), // input mask (no masks)
                multipleOutputImageNames, // output image
                new OutputMaskNames()); // output mask (no masks)

            return parameters;
        }

        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        protected void ColorSeparateRun(
            TransformParameters parameters,
            IDataSource sourceData,
            IDataSink resultData,
            Action<IPixels, Pixels16, Pixels16, Pixels16, MultipleOutputImageNames, PlaneMetadata, IDataSink>
                colorSpaceFunction)
        {
            base.Run(parameters, sourceData, resultData);
            // ColorSeparateInputParameters is private to this class, so only parameter lists
            // produced by BaseCreateDefaultParameterList can pass this check.
            var colorInputParameters = parameters.InputParameters as ColorSeparateInputParameters;
            if (colorInputParameters == null)
            {
                throw new ArgumentException("Transform parameters not valid for this transform");
            }

            var singleInputImageName = parameters.InputImageNames as SingleInputImageName;
            var multipleOutputImageNames = parameters.OutputImageNames as MultipleOutputImageNames;
            if ((singleInputImageName == null) || (multipleOutputImageNames == null))
            {
                throw new ArgumentException("parameters do not match transform");
            }

            Pixels sourcePixels;
            PlaneMetadata planeMetadata;
            sourceData.GetSourcePixelsData(singleInputImageName.SourceImage.GetValue(), out sourcePixels, out planeMetadata);

            // All three planes take the source's width and height, which the copy helpers and
            // conversion loops rely on when they index results by source dimensions.
            var resultR = new Pixels16(sourcePixels.Width, sourcePixels.Height);
            var resultG = new Pixels16(sourcePixels.Width, sourcePixels.Height);
            var resultB = new Pixels16(sourcePixels.Width, sourcePixels.Height);

            colorSpaceFunction(sourcePixels, resultR, resultG, resultB, multipleOutputImageNames, planeMetadata, resultData);
        }

        /// <summary>
        /// Widens each 8-bit value into the 16-bit plane unchanged, looping over the source's size;
        /// a null source leaves the result as it was.
        /// </summary>
        [CLSCompliant(false)]
        protected unsafe void Copy8To16(Pixels8 source, Pixels16 result)
        {
            if (source != null)
            {
                for (var row = 0; row < source.Height; row++)
                {
                    var resultRow = result[row];
                    var sourceRow = source[row];
                    for (var col = 0; col < source.Width; col++)
                    {
                        resultRow[col] = sourceRow[col];
                    }
                }
            }
        }

        /// <summary>
        /// Same row-by-row copy for 16-bit sources, with values kept as they are.
        /// </summary>
        [CLSCompliant(false)]
        protected unsafe void Copy16To16(Pixels16 source, Pixels16 result)
        {
            if (source != null)
            {
                for (var row = 0; row < source.Height; row++)
                {
                    var resultRow = result[row];
                    var sourceRow = source[row];
                    for (var col = 0; col < source.Width; col++)
                    {
                        resultRow[col] = sourceRow[col];
                    }
                }
            }
        }

        /// <summary>
        /// Carries no values; its type alone marks a parameter list as belonging to a
        /// color-separation transform.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class ColorSeparateInputParameters : InputParametersBase
        {
        }
    }
}

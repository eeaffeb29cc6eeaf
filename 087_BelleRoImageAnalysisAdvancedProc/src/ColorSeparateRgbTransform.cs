/*
 * Splits an image into red, green and blue planes through ColorSeparateRun, tagging each plane's
 * metadata with a wavelength. The converter sets the wavelength on the source metadata and
 * registers the red plane with it. It then clones that metadata for green and blue and overrides
 * the wavelength in each clone. 24-bit pixels are split into their channels, 8- and 16-bit sources
 * are copied unchanged into all three planes, and any other pixel type throws.
 */
using System;
using System.ComponentModel.Composition;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>Separate one image into red, green and blue images.</summary>
    /// <example><code source="..\Documentation\TransformBaseCode.cs" region="ExportDocumentedCustomType"/>
    /// <code source="..\Source\UnitTests\BelleRo.ImageAnalysis.AdvancedProcessing\ColorSeparateRgbTransformTests.cs" region="DescriptionExample"/>
    /// </example>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ColorSeparateRgbTransform : ColorSeparateBase
    {
        /// <summary>Incremented version designation of transfom.</summary>
        private const int _version = 1;

        /// <summary>
        /// Registers the transform under its id with version 1 and its localized name.
        /// </summary>
        public ColorSeparateRgbTransform()
            : base("AdvancedProcessing.ColorSeparateRgb", _version, UserStrings.ColorSeparateRgbTransformName)
        {
        }

        /// <summary>Create a set of default parameters.</summary>
        /// <returns>default parameters for transform.</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // The red, green, blue order matches the indices 0, 1 and 2 and the wavelengths the
            // converter assigns to them.
            return BaseCreateDefaultParameterList(
                UserStrings.ColorSeparateRgbRedResultName,
                UserStrings.ColorSeparateRgbGreenResultName,
                UserStrings.ColorSeparateRgbBlueResultName);
        }

        /// <summary>Apply current settings to transform.</summary>
        /// <param name="parameters">set of custom parameters.</param>
        /// <param name="sourceData">Source Data provider.</param>
        /// <param name="resultData">Result data destination.</param>
        public override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            ColorSeparateRun(parameters, sourceData, resultData, _Convert24BitToRgb);
        }

        private unsafe void _Convert24BitToRgb(
            IPixels source,
            Pixels16 resultR,
            Pixels16 resultG,
            Pixels16 resultB,
            MultipleOutputImageNames resultImages,
            PlaneMetadata sourceMetadata,
            IDataSink resultData)
        {
            // Wavelength values for each color plane
            var rWvl = 700.0;
            var gWvl = 530.0;
            var bWvl = 470.0;

            // This writes into the source's own metadata object; the clones below are taken after
            // it, so they start with the red value and must override it.
            sourceMetadata.Data["Wavelength"] = rWvl; // update planeMetadata
            resultData.AddResultPixelsData(resultImages[0].GetValue(), resultR, sourceMetadata);

            // Each clone gets its own wavelength, set after cloning.
            var metadataG = PlaneMetadata.ClonePlaneMetadata(sourceMetadata);
            metadataG.Data["Wavelength"] = gWvl;
            resultData.AddResultPixelsData(resultImages[1].GetValue(), resultG, metadataG);

            var metadataB = PlaneMetadata.ClonePlaneMetadata(sourceMetadata);
            metadataB.Data["Wavelength"] = bWvl;
            resultData.AddResultPixelsData(resultImages[2].GetValue(), resultB, metadataB);

            // Convert image to RGB
            if (source is Pixels8)
            {
                var source8 = source as Pixels8;
                // A single-channel source has no color to split, so each plane receives an
                // identical copy of it.
                Copy8To16(source8, resultR);
                Copy8To16(source8, resultG);
                Copy8To16(source8, resultB);
            }
            else if (source is Pixels16)
            {
                var source16 = source as Pixels16;
                Copy16To16(source16, resultR);
                Copy16To16(source16, resultG);
                Copy16To16(source16, resultB);
            }
            else if (source is Pixels24)
            {
                var source24 = source as Pixels24;
                for (var row = 0; row < source24.Height; row++)
                {
                    var sourceRow = source24[row];
                    var resultRRow = resultR[row];
                    var resultGRow = resultG[row];
                    var resultBRow = resultB[row];
                    for (var col = 0; col < source24.Width; col++)
                    {
                        // Channel bytes are stored unscaled in the 16-bit planes, so each plane
                        // holds values from 0 to 255.
                        resultRRow[col] = sourceRow[col].R;
                        resultGRow[col] = sourceRow[col].G;
                        resultBRow[col] = sourceRow[col].B;
                    }
                }
            }
            else
            {
                // Thrown after all three planes have already been registered with the sink.
                throw new NotImplementedException("Can only operate on 8, 16, or 24 bit Pixels");
            }
        }
    }
}
